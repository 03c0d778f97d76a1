/*
 * Runs the crafting screen. It lists one icon per recipe ID in the saved mix-table flags, works
 * out how many of the focused recipe's output the player can make, lets them pick a count and
 * sends the craft request. Refresh builds the icon list and restores focus. RefreshItemMixInfo
 * then finds the focused recipe into FocusMixTable, fills up to three material slots, and sets
 * CanMakeCount to the smallest of the coin limit and each material's owned-over-needed limit. The
 * count buttons, the scrollbar, UpdateMakeItemCostInfo and the make handlers all read
 * FocusMixTable and CanMakeCount, so RefreshItemMixInfo must have run for the current focus first.
 * ProcessMakeItemCallback applies a successful server reply to the saved inventory and coins,
 * reruns RefreshItemMixInfo and shows a summary.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using Obrivel;
using DG.Tweening;

namespace UGui
{
    /// <summary>
    /// The numbered Mat fields are per-slot display targets for recipe materials 0, 1 and 2,
    /// written by both RefreshMatData overloads and by UpdateMakeItemCostInfo.
    /// </summary>
    public class MixItemPanel : BaseUiPanel
    {
        public const string Name = "UGuiPrefabs/MixItemPanel";

        public GeneralIcon		IconPrefab;

        public Action<unitEquip> OnCloseCallback { get; protected set; }

        /// <summary>
        /// Set only by the two-argument Refresh. OnButtonCloseClicked invokes it once with null and
        /// then clears it, so a second close does not fire it again.
        /// </summary>
        private Action<unitItem> mCloseCallback;

        /// <summary>
        /// Upper bound for the chosen count. Each recomputation starts from 9999, and the material
        /// and coin checks can only lower it, so the result is their minimum. Example: 500 coins at
        /// price 100 gives 5, a material owned 7 and needed 3 gives 2, so the limit is 2. While the
        /// mix tutorial is unfinished it is forced to 1.
        /// </summary>
        int CanMakeCount = 9999;
        /// <summary>
        /// Lower bound used by every clamp and as the offset of the scrollbar mapping.
        /// </summary>
        int MinMakeCount = 1;
        /// <summary>
        /// Count the player has chosen; it is reset to MinMakeCount only when a different icon is
        /// focused, so it survives a refresh after crafting, lowered to the new limit if needed.
        /// </summary>
        int CurrectMakeCount = 1;

        public GeneralIconListUI GeneralIconListUi;
        public List<GeneralIcon> Icons
        {
            get{ return GeneralIconListUi.Icons; }
        }
        public bool Result
        {
            get;
            protected set;
        }

        public GeneralIcon FocusIcon
        {
            get
            {
                return GeneralIconListUi.FocusIcon;
            }
        }

        /// <summary>
        /// Item whose recipe is focused. Refresh uses its DataID to find the icon again after
        /// rebuilding, and the confirmation text uses its Name.
        /// </summary>
        public unitItem FocusMixItem { get; protected set; }

        public SortUI SortUi;

        public ItemInfoUI ItemInfoUi;

        /// <summary>
        /// Assigned by the recipe search in RefreshItemMixInfo and read by the count, cost and make
        /// handlers, which assume it matches the focused icon.
        /// </summary>
        public baseMix FocusMixTable = null;

        public Image MatImage1 = null;
        public Image MatImage2 = null;
        public Image MatImage3 = null;
        public Text MatName1 = null;
        public Text MatName2 = null;
        public Text MatName3 = null;
        public Text MatCostCount1 = null;
        public Text MatCostCount2 = null;
        public Text MatCostCount3 = null;
        public GameObject CountRoot = null;
        public Scrollbar SbCount = null;
        public Text TextCount = null;
        public Button ButtonDecrease = null;
        public Button ButtonIncrease = null;

        /// <summary>
        /// Set by the increase and decrease handlers just before they write SbCount.value, so the
        /// next OnScrollBarCountChanged call returns early instead of recomputing the count from
        /// the float position.
        /// </summary>
        private bool _scrollbarSkipChange = false;

        public Text TextCanMakeMaxCount = null;
        public Text TextCanMakeMinCount = null;
        public Text TextMakeItemCost = null;
        public Text TextNowOwnCoin = null;
        public Button MakeItemButton = null;
        public Text TextCountLess;

        /// <summary>
        /// While this tutorial is unfinished, RefreshItemMixInfo caps the count at 1 and
        /// OnButtonMakeItemClick skips the confirmation dialog.
        /// </summary>
        public override void AfterOpen()
        {
            Util.FrameworkManager.GetFramework<TutorialManager>().StartTutorial(E_TutorialFlag.MixItem);
        }

        /// <summary>
        /// Stores the focus and close callback before rebuilding, so the rebuild can re-select
        /// inFocus. It then scrolls the list to whichever icon ended up focused. A null inFocus
        /// makes the rebuild focus the first icon.
        /// </summary>
        public void Refresh(unitItem inFocus, Action<unitItem> inCloseCallback)
        {
            CanMakeCount = 9999;
            FocusMixItem = inFocus;
            mCloseCallback = inCloseCallback;
            Refresh();

            GeneralIconListUi.ScrollToIcon(FocusIcon);
        }

        /// <summary>
        /// Rebuilds the icon list from the saved recipe flags, sorts it with the current sort
        /// option, restores or picks the focus and then recomputes the craft panel. The limit is
        /// reset first because RefreshItemMixInfo only lowers it.
        /// </summary>
        public void Refresh()
        {
            CanMakeCount = 9999;
            List<int> list = ManagerSave.Flags.MixtableFlags;
            List<unitItem> datalist = new List<unitItem>();
            for(int i = 0; i < list.Count; i++)
            {
                unitItem item = new unitItem();
                baseMix mixtable = ManagerData.GameData.GetMix(list[i]);
                // Flags whose recipe lookup has an ID of 0 or below are skipped, so the list can
                // be shorter than the flag list.
                if(mixtable.ID <= 0)
                    continue;
                // Only the first finished output of each recipe becomes an icon.
                // RefreshItemMixInfo later matches this DataID back to a recipe.
                int itemid = mixtable.Finisheds[0].DataID;
                item.Item_SetInfo(itemid);
                unitItem itemdata = ManagerSave.Player.FindItem(itemid);

                // When the player owns none of the item, OwnerCount is left as constructed.
                if(itemdata != null)
                {
                    item.OwnerCount = itemdata.OwnerCount;
                }
                datalist.Add(item);
            }

            GeneralIconListUi.Refresh(datalist);

            // The sort UI is re-initialised and its callback reassigned on every rebuild, before
            // the current option is applied to the fresh icons.
            SortUi.Initial(ESortType.SortItem, -1);
            SortUi.OnSortCallback = OnButtonSortClicked;

            GeneralIconListUi.Sort<unitItem>(SortUi.CurrentOption, SortUi.SortDir);

            // With no remembered focus, the first icon is focused and recorded. With an empty list
            // nothing is focused here.
            if(FocusMixItem == null)
            {
                if(GeneralIconListUi.Icons.Count > 0)
                {
                    GeneralIconListUi.SetFocus(GeneralIconListUi.Icons[0]);
                    FocusMixItem = GeneralIconListUi.Icons[0].ItemData;
                }
            }
            else
            {
                // Matches by DataID rather than by reference because every rebuild creates new
                // unitItem objects. If the remembered item is no longer listed, no focus is set
                // here.
                GeneralIcon find = null;
                foreach(var icon in GeneralIconListUi.Icons)
                {
                    if(icon.ItemData.DataID == FocusMixItem.DataID)
                    {
                        find = icon;
                        break;
                    }
                }
                if(find != null)
                {
                    find.Focus = true;
                    GeneralIconListUi.SetFocus(find);
                }
            }
            RefreshItemMixInfo();
        }

        /// <summary>
        /// Shows the focused item's info and recomputes everything about crafting it. It finds the
        /// recipe whose first finished entry is an Item with the focused DataID, fills the material
        /// slots (each lowering CanMakeCount), applies the coin limit and the tutorial cap, then
        /// shows either the count controls or the shortage text. CanMakeCount is only lowered here,
        /// so callers that need a fresh limit reset it to 9999 first, as Refresh and OnIconClicked
        /// do.
        /// </summary>
        public void RefreshItemMixInfo()
        {
            ItemInfoUi.Refresh(FocusIcon == null ? null : FocusIcon.ItemData);
            // No focus means nothing can be crafted, so the make button is disabled and the rest
            // of the computation is skipped.
            if(FocusIcon == null)
            {
                MakeItemButton.interactable = false;
                return;
            }
            List<int> mixtableflags = ManagerSave.Flags.MixtableFlags;
            // On a match the loop breaks, leaving FocusMixTable on that recipe for every later
            // handler.
            for(int i = 0; i < mixtableflags.Count; i++)
            {
                FocusMixTable = ManagerData.GameData.GetMix(mixtableflags[i]);
                if(FocusMixTable.Finisheds.Length > 0
                    && FocusMixTable.Finisheds[0].Kind == E_OwnerKind.Item
                    && FocusMixTable.Finisheds[0].DataID == FocusIcon.ItemData.DataID)
                {
                    break;
                }
            }
            // Only slots 0 to 2 have UI fields, so entries past the third are ignored; a slot the
            // recipe does not use is hidden.
            int count = FocusMixTable.Materials.Length;
            for(int i = 0; i < 3; i++)
            {
                // Material and Item entries go to different RefreshMatData overloads because their
                // owned counts come from different inventories and their icons from different
                // bundles.
                if(i < count && FocusMixTable.Materials[i].Kind == E_OwnerKind.Material)
                {
                    baseMaterial materialtable = ManagerData.GameData.GetMaterial(FocusMixTable.Materials[i].DataID);
                    RefreshMatData(materialtable, i);
                }
                else if(i < count && FocusMixTable.Materials[i].Kind == E_OwnerKind.Item)
                {
                    baseItem itemtable = ManagerData.GameData.GetItem(FocusMixTable.Materials[i].DataID);
                    RefreshMatData(itemtable, i);
                }
                else
                {
                    if(i == 0) MatImage1.gameObject.SetActive(false);
                    else if(i == 1) MatImage2.gameObject.SetActive(false);
                    else if(i == 2) MatImage3.gameObject.SetActive(false);
                }
            }

            int playercoin = ManagerSave.Player.PlayerCoin;
            int costprice = FocusMixTable.Price;

            // Integer division floors, so 350 coins at price 100 allow 3 crafts.
            int affordableCount = playercoin/costprice;
            if(affordableCount < CanMakeCount)
            {
                CanMakeCount = affordableCount;
            }

            bool mixTutorialFinished = Util.FrameworkManager.GetFramework<TutorialManager>().IsTutorialFinished(E_TutorialFlag.MixItem);
            // An unfinished tutorial overrides every limit with 1, even when coins or materials
            // allow none, which keeps the make button enabled.
            if(!mixTutorialFinished)
            {
                CanMakeCount = 1;
            }

            if(CanMakeCount > 0)
            {
                CountRoot.SetActive(true);
                TextCountLess.gameObject.SetActive(false);
                MakeItemButton.interactable = true;

                // Keeps the player's choice when it still fits. Example: 5 chosen and a new limit
                // of 2 gives 2.
                CurrectMakeCount = Mathf.Clamp(CurrectMakeCount, MinMakeCount, CanMakeCount);
                // Shows only the number here, while the button and scrollbar handlers write it as
                // count/limit.
                UIHelper.SetText(TextCount, CurrectMakeCount.ToString());
                // Same MinMakeCount..CanMakeCount mapping as the buttons; a zero range shows 1.
                SbCount.value = CanMakeCount > MinMakeCount ? (float)(CurrectMakeCount - MinMakeCount) / (CanMakeCount - MinMakeCount) : 1f;

                // Total coin cost for the chosen count, for example price 100 times 3 gives 300.
                int cost = (costprice * CurrectMakeCount);
                UIHelper.SetText(TextMakeItemCost, cost.ToString());
                // White undoes the red the shortage branch may have set on an earlier refresh.
                UIHelper.SetColor(TextMakeItemCost, new Color(1f, 1f, 1f, 1f));
                UIHelper.SetColor(TextNowOwnCoin, new Color(1f, 1f, 1f, 1f));
            }
            else
            {
                CountRoot.SetActive(false);
                TextCountLess.gameObject.SetActive(true);
                MakeItemButton.interactable = false;
                // The cost and coin texts turn red only when coins are what runs out. A material
                // shortage with enough coins leaves their colors unchanged. The single-craft price
                // is shown in both cases.
                if(affordableCount == 0)
                {
                    UIHelper.SetColor(TextMakeItemCost, new Color(1f, 0f, 0f, 1f));
                    UIHelper.SetColor(TextNowOwnCoin, new Color(1f, 0f, 0f, 1f));
                }
                UIHelper.SetText(TextMakeItemCost, costprice.ToString());
            }

            // Written on both branches. The display uses ShortCoin, while the limit above was
            // computed from PlayerCoin.
            UIHelper.SetText(TextNowOwnCoin, " / " + ManagerSave.Player.ShortCoin);
        }

        /// <summary>
        /// Fills one material slot from an item entry: icon, name and needed/owned text. When the
        /// player owns fewer than needed, the count turns red and the icon is dimmed to alpha 0.3.
        /// The owned and needed counts are passed to ReCalCanMakeItemCount. An empty IconID hides
        /// the slot and skips the limit check, so that entry does not constrain CanMakeCount. The
        /// three cases differ only in which slot fields they use.
        /// </summary>
        public void RefreshMatData(baseItem mat, int index)
        {
            switch(index)
            {
                case 0:
                    if(!string.IsNullOrEmpty(mat.IconID))
                    {
                        ManagerBundle.GameBundle.GetSpriteAsync(mat.IconID, E_BundleKind.Icon_Items, MatImage1, true);
                        UIHelper.SetText(MatName1, mat.Name);
                        // CheckValue is the quantity needed per craft. UpdateMakeItemCostInfo and
                        // the confirmation text multiply it by the chosen count.
                        int needcount1 = FocusMixTable.Materials[0].CheckValue;
                        int own1 = ManagerSave.Player.FindItemCount(mat.ID);
                        if(own1 < needcount1)
                        {
                            MatCostCount1.color = new Color(1f, 0f, 0f, 1f);
                            // Only alpha changes, so any tint already on the image is kept.
                            MatImage1.color = new Color(MatImage1.color.r, MatImage1.color.g, MatImage1.color.b, 0.3f);
                        }
                        else
                        {
                            MatCostCount1.color = new Color(1f, 1f, 1f, 1f);
                            MatImage1.color = new Color(MatImage1.color.r, MatImage1.color.g, MatImage1.color.b, 1f);
                        }
                        // Text reads needed/owned for a single craft, for example "3/7".
                        MatCostCount1.text = needcount1.ToString() + "/" + own1.ToString();
                        ReCalCanMakeItemCount(own1, needcount1);
                        MatImage1.gameObject.SetActive(true);
                    }
                    else
                    {
                        MatImage1.gameObject.SetActive(false);
                    }
                    break;

                case 1:
                    if(!string.IsNullOrEmpty(mat.IconID))
                    {
                        ManagerBundle.GameBundle.GetSpriteAsync(mat.IconID, E_BundleKind.Icon_Items, MatImage2, true);
                        UIHelper.SetText(MatName2, mat.Name);
                        int needcount2 = FocusMixTable.Materials[1].CheckValue;
                        int own2 = ManagerSave.Player.FindItemCount(mat.ID);
                        if(own2 < needcount2)
                        {
                            MatCostCount2.color = new Color(1f, 0f, 0f, 1f);
                            MatImage2.color = new Color(MatImage2.color.r, MatImage2.color.g, MatImage2.color.b, 0.3f);
                        }
                        else
                        {
                            MatCostCount2.color = new Color(1f, 1f, 1f, 1f);
                            MatImage2.color = new Color(MatImage2.color.r, MatImage2.color.g, MatImage2.color.b, 1f);
                        }
                        MatCostCount2.text = needcount2.ToString() + "/" + own2.ToString();
                        ReCalCanMakeItemCount(own2, needcount2);
                        MatImage2.gameObject.SetActive(true);
                    }
                    else
                    {
                        MatImage2.gameObject.SetActive(false);
                    }
                    break;

                case 2:
                    if(!string.IsNullOrEmpty(mat.IconID))
                    {
                        ManagerBundle.GameBundle.GetSpriteAsync(mat.IconID, E_BundleKind.Icon_Items, MatImage3, true);
                        UIHelper.SetText(MatName3, mat.Name);
                        int needcount3 = FocusMixTable.Materials[2].CheckValue;
                        int own3 = ManagerSave.Player.FindItemCount(mat.ID);
                        if(own3 < needcount3)
                        {
                            MatCostCount3.color = new Color(1f, 0f, 0f, 1f);
                            MatImage3.color = new Color(MatImage3.color.r, MatImage3.color.g, MatImage3.color.b, 0.3f);
                        }
                        else
                        {
                            MatCostCount3.color = new Color(1f, 1f, 1f, 1f);
                            MatImage3.color = new Color(MatImage3.color.r, MatImage3.color.g, MatImage3.color.b, 1f);
                        }
                        MatCostCount3.text = needcount3.ToString() + "/" + own3.ToString();
                        ReCalCanMakeItemCount(own3, needcount3);
                        MatImage3.gameObject.SetActive(true);
                    }
                    else
                    {
                        MatImage3.gameObject.SetActive(false);
                    }
                    break;
            }
        }

        /// <summary>
        /// Same slot filling as the item overload, but the icon comes from the material bundle and
        /// the owned count from the material inventory.
        /// </summary>
        public void RefreshMatData(baseMaterial mat, int index)
        {
            switch(index)
            {
                case 0:
                    if(!string.IsNullOrEmpty(mat.IconID))
                    {
                        ManagerBundle.GameBundle.GetSpriteAsync(mat.IconID, E_BundleKind.Icon_Materials, MatImage1, true);
                        UIHelper.SetText(MatName1, mat.Name);
                        int needcount1 = FocusMixTable.Materials[0].CheckValue;
                        int own1 = ManagerSave.Player.FindMaterialCount(mat.ID);
                        if(own1 < needcount1)
                        {
                            MatCostCount1.color = new Color(1f, 0f, 0f, 1f);
                            MatImage1.color = new Color(MatImage1.color.r, MatImage1.color.g, MatImage1.color.b, 0.3f);
                        }
                        else
                        {
                            MatCostCount1.color = new Color(1f, 1f, 1f, 1f);
                            MatImage1.color = new Color(MatImage1.color.r, MatImage1.color.g, MatImage1.color.b, 1f);
                        }
                        MatCostCount1.text = needcount1.ToString() + "/" + own1.ToString();
                        ReCalCanMakeItemCount(own1, needcount1);
                        MatImage1.gameObject.SetActive(true);
                    }
                    else
                    {
                        MatImage1.gameObject.SetActive(false);
                    }
                    break;

                case 1:
                    if(!string.IsNullOrEmpty(mat.IconID))
                    {
                        ManagerBundle.GameBundle.GetSpriteAsync(mat.IconID, E_BundleKind.Icon_Materials, MatImage2, true);
                        UIHelper.SetText(MatName2, mat.Name);
                        int needcount2 = FocusMixTable.Materials[1].CheckValue;
                        int own2 = ManagerSave.Player.FindMaterialCount(mat.ID);
                        if(own2 < needcount2)
                        {
                            MatCostCount2.color = new Color(1f, 0f, 0f, 1f);
                            MatImage2.color = new Color(MatImage2.color.r, MatImage2.color.g, MatImage2.color.b, 0.3f);
                        }
                        else
                        {
                            MatCostCount2.color = new Color(1f, 1f, 1f, 1f);
                            MatImage2.color = new Color(MatImage2.color.r, MatImage2.color.g, MatImage2.color.b, 1f);
                        }
                        MatCostCount2.text = needcount2.ToString() + "/" + own2.ToString();
                        ReCalCanMakeItemCount(own2, needcount2);
                        MatImage2.gameObject.SetActive(true);
                    }
                    else
                    {
                        MatImage2.gameObject.SetActive(false);
                    }
                    break;

                case 2:
                    if(!string.IsNullOrEmpty(mat.IconID))
                    {
                        ManagerBundle.GameBundle.GetSpriteAsync(mat.IconID, E_BundleKind.Icon_Materials, MatImage3, true);
                        UIHelper.SetText(MatName3, mat.Name);
                        int needcount3 = FocusMixTable.Materials[2].CheckValue;
                        int own3 = ManagerSave.Player.FindMaterialCount(mat.ID);
                        if(own3 < needcount3)
                        {
                            MatCostCount3.color = new Color(1f, 0f, 0f, 1f);
                            MatImage3.color = new Color(MatImage3.color.r, MatImage3.color.g, MatImage3.color.b, 0.3f);
                        }
                        else
                        {
                            MatCostCount3.color = new Color(1f, 1f, 1f, 1f);
                            MatImage3.color = new Color(MatImage3.color.r, MatImage3.color.g, MatImage3.color.b, 1f);
                        }
                        MatCostCount3.text = needcount3.ToString() + "/" + own3.ToString();
                        ReCalCanMakeItemCount(own3, needcount3);
                        MatImage3.gameObject.SetActive(true);
                    }
                    else
                    {
                        MatImage3.gameObject.SetActive(false);
                    }
                    break;
            }
        }

        /// <summary>
        /// Material limit is owned divided by needed, floored, so 7 owned and 3 needed give 2. It
        /// only replaces CanMakeCount when smaller, which keeps the minimum across all materials
        /// and coins.
        /// </summary>
        void ReCalCanMakeItemCount(int owncount, int requestcount)
        {
            int makeableCount = owncount/requestcount;
            if(makeableCount < CanMakeCount)
            {
                CanMakeCount = makeableCount;
            }
        }

        /// <summary>
        /// Clicking the already focused icon only plays the sound. A new focus resets the chosen
        /// count to the minimum and the limit to 9999 before recomputing, because
        /// RefreshItemMixInfo only lowers the limit.
        /// </summary>
        public void OnIconClicked(GeneralIcon inIcon)
        {
            UIAudioHelper.Play(eAudioType.Select);
            if(FocusIcon == inIcon)
                return;

            CurrectMakeCount = MinMakeCount;
            CanMakeCount = 9999;
            GeneralIconListUi.SetFocus(inIcon);
            FocusMixItem = inIcon.ItemData;

            RefreshItemMixInfo();
        }

        /// <summary>
        /// Reorders the icon GameObjects under the list container for the chosen option. Focus and
        /// craft info are left as they are.
        /// </summary>
        public void OnButtonSortClicked(SortOption inOption, ESortDirection inDir)
        {
            GameObjectExtensions.SortChilds<GeneralIcon, unitItem>(GeneralIconListUi.Container.gameObject, inOption, inDir, false);
        }

        /// <summary>
        /// Closes the panel and then reports null to the opener's callback, clearing it so it fires
        /// only once.
        /// </summary>
        public void OnButtonCloseClicked()
        {
            UIAudioHelper.Play(eAudioType.Cancel);
            OnClosePanel();
            if(mCloseCallback != null)
            {
                mCloseCallback(null);
                mCloseCallback = null;
            }
        }

        void OnClosePanel()
        {
            ClosePanel( null );
        }

        /// <summary>
        /// Raises the count by one within MinMakeCount..CanMakeCount; at the limit it stays put.
        /// The scrollbar position is (count - min) / (limit - min), so min 1, limit 5 and count 2
        /// becoming 3 gives 0.5. The skip flag is set before the write so the scrollbar handler
        /// does not recompute the count.
        /// </summary>
        public void OnButtonIncreaseClicked()
        {
            UIAudioHelper.Play(eAudioType.Drag);
            float range = CanMakeCount - MinMakeCount;
            CurrectMakeCount = Mathf.Clamp(++CurrectMakeCount, MinMakeCount, CanMakeCount);
            TextCount.text = CurrectMakeCount.ToString() + "/" + CanMakeCount.ToString();
            _scrollbarSkipChange = true;
            SbCount.value = (CurrectMakeCount - MinMakeCount) / range;
            UpdateMakeItemCostInfo();
        }

        /// <summary>
        /// Mirror of the increase handler: lowers by one, clamps at MinMakeCount, moves the
        /// scrollbar with the skip flag set and refreshes costs.
        /// </summary>
        public void OnButtonDecreaseClicked()
        {
            UIAudioHelper.Play(eAudioType.Drag);
            float range = CanMakeCount - MinMakeCount;
            CurrectMakeCount = Mathf.Clamp(--CurrectMakeCount, MinMakeCount, CanMakeCount);
            TextCount.text = CurrectMakeCount.ToString() + "/" + CanMakeCount.ToString();
            _scrollbarSkipChange = true;
            SbCount.value = (CurrectMakeCount - MinMakeCount) / range;
            UpdateMakeItemCostInfo();
        }

        /// <summary>
        /// Maps the scrollbar position to a count as floor(value * range) + min, clamped. With min
        /// 1 and limit 5, value 0.6 gives floor(2.4) + 1 = 3 and value 1 gives 5. A change caused
        /// by a button handler is ignored once through the skip flag.
        /// </summary>
        public void OnScrollBarCountChanged(float inValue)
        {
            if(_scrollbarSkipChange)
            {
                _scrollbarSkipChange = false;
                return;
            }
            float range = CanMakeCount - MinMakeCount;
            CurrectMakeCount = Mathf.Clamp(Mathf.FloorToInt(inValue * range) + MinMakeCount, MinMakeCount, CanMakeCount);
            TextCount.text = CurrectMakeCount.ToString() + "/" + CanMakeCount.ToString();
            UpdateMakeItemCostInfo();
        }

        /// <summary>
        /// Rewrites each slot's cost text as per-craft quantity times chosen count over owned
        /// count, for example 3 times 2 against 7 owned gives "6/7", and rewrites the total coin
        /// cost. Colors and CanMakeCount are left unchanged. An entry whose lookup returns ID 0, or
        /// whose kind is neither Material nor Item, gets empty text. Entries past the third have no
        /// slot field and are skipped.
        /// </summary>
        public void UpdateMakeItemCostInfo()
        {
            int count = FocusMixTable.Materials.Length;
            for(int i = 0; i < count; i++)
            {
                string costinfo = string.Empty;
                if(FocusMixTable.Materials[i].Kind == E_OwnerKind.Material)
                {
                    baseMaterial materialtable = ManagerData.GameData.GetMaterial(FocusMixTable.Materials[i].DataID);
                    if(materialtable.ID != 0)
                    {
                        var c = ManagerSave.Player.FindMaterialCount(materialtable.ID);
                        costinfo = (FocusMixTable.Materials[i].CheckValue * CurrectMakeCount).ToString() + "/" + c.ToString();
                    }
                }
                else if(FocusMixTable.Materials[i].Kind == E_OwnerKind.Item)
                {
                    baseItem itemtable = ManagerData.GameData.GetItem(FocusMixTable.Materials[i].DataID);
                    if(itemtable.ID != 0)
                    {
                        var c = ManagerSave.Player.FindItemCount(itemtable.ID);
                        costinfo = (FocusMixTable.Materials[i].CheckValue * CurrectMakeCount).ToString() + "/" + c.ToString();
                    }
                }

                if(i == 0)
                {
                    UIHelper.SetText(MatCostCount1, costinfo);
                }
                else if(i == 1)
                {
                    UIHelper.SetText(MatCostCount2, costinfo);
                }
                else if(i == 2)
                {
                    UIHelper.SetText(MatCostCount3, costinfo);
                }
            }
            int cost = (FocusMixTable.Price * CurrectMakeCount);
            UIHelper.SetText(TextMakeItemCost, cost.ToString());
        }

        /// <summary>
        /// Builds a summary with one "name X quantity" line per material, the coin cost and the
        /// output item with its count. After the tutorial the craft runs only if the player accepts
        /// the confirmation. During the tutorial it runs straight away.
        /// </summary>
        public void OnButtonMakeItemClick()
        {
            UIAudioHelper.Play(eAudioType.Enter);
            string messgae = string.Empty;
            for(int i = 0; i < FocusMixTable.Materials.Length; i++)
            {
                if(FocusMixTable.Materials[i].Kind == E_OwnerKind.Material)
                {
                    baseMaterial materialtable = ManagerData.GameData.GetMaterial(FocusMixTable.Materials[i].DataID);
                    if(materialtable.ID != 0)
                    {
                        messgae += materialtable.Name + "X";
                        var c = FocusMixTable.Materials[i].CheckValue * CurrectMakeCount;
                        messgae += c.ToString() + "\n";
                    }
                }
                else if(FocusMixTable.Materials[i].Kind == E_OwnerKind.Item)
                {
                    baseItem itemtable = ManagerData.GameData.GetItem(FocusMixTable.Materials[i].DataID);
                    if(itemtable.ID != 0)
                    {
                        messgae += itemtable.Name + "X";
                        var c = FocusMixTable.Materials[i].CheckValue * CurrectMakeCount;
                        messgae += c.ToString() + "\n";
                    }
                }
            }
            var cost = FocusMixTable.Price * CurrectMakeCount;
            messgae += ManagerData.GameData.GetMessage("MixItemPanel_CostCoin") + cost.ToString() + "\n";
            messgae += ManagerData.GameData.GetMessage("MixItemPanel_Make") + FocusMixItem.Name + " X " + CurrectMakeCount.ToString();

            TutorialManager tutorialManager = Util.FrameworkManager.GetFramework<TutorialManager>();

            if (tutorialManager.IsTutorialFinished(E_TutorialFlag.MixItem))
            {
                MessageBox.ShowConfirmMessage(
					ManagerData.GameData.GetMessage("MixItemPanel_ConfirmMessage"),
                    messgae, 
                    (result)=>
                    {
                        if (result)
                        {
                            DoMakerMix();
                        }
                    }
                );
            }
            else
            {
                DoMakerMix();
            }
        }

        /// <summary>
        /// Sends the recipe ID and chosen count to the server. Nothing local changes until the
        /// reply arrives. The reply handler plays the finish sound, stops if ServerCallbackCheck
        /// rejects the reply, and otherwise applies it through ProcessMakeItemCallback.
        /// </summary>
        public void DoMakerMix()
        {
            JSONObject reqParam = new JSONObject();
            reqParam.AddField("mixid", FocusMixTable.ID);
            reqParam.AddField("mixcount", CurrectMakeCount);
            reqParam.AddField("mixfinish", true);

            ManagerConnect.Item.DoMakerMix(reqParam, (JSONObject _callback) =>
            {
				UIAudioHelper.Play(eAudioType.MixEnd);
				var Title = ManagerData.GameData.GetMessage("PageTitle_MixItem");
                if(!ManagerInfo.ServerCallbackCheck(Title, _callback))
                    return;

                ProcessMakeItemCallback(_callback);
            });
        }

        /// <summary>
        /// Applies the server's craft result: consumed entries under "materials", produced equips,
        /// items and materials under "finished", and the new "coin" and "crystal" totals. It then
        /// refreshes an open InspectPanel and this panel, and shows the message built from the
        /// produced entries.
        /// </summary>
        void ProcessMakeItemCallback(JSONObject _json)
        {
            //使用アイテム・素材情報の更新
            E_OwnerKind kind;
            for(int i = 0; i < _json["materials"].Count; i++)
            {
                // The kind arrives as an integer. Kinds other than Equip, Item and Material are
                // ignored.
                kind = (E_OwnerKind)_json["materials"][i]["kind"].IntNum;
                switch(kind)
                {
                    case E_OwnerKind.Equip:
                        ManagerSave.GameSave.DecEquip(_json["materials"][i]["uuid"].str);
                        break;

                    case E_OwnerKind.Item:
						// A positive surplus is the remaining stack size to store. Zero or less
						// removes the entry by its uuid.
						if (_json["materials"][i]["surplusNum"].IntNum > 0)
						{
							ManagerSave.GameSave.UpdateItem(
								_json["materials"][i]["uuid"].str, 
								_json["materials"][i]["surplusNum"].IntNum);
						}
						else
						{
							ManagerSave.GameSave.DecItem(_json["materials"][i]["uuid"].str);
						}
                        break;

                    case E_OwnerKind.Material:
                        if (_json["materials"][i]["surplusNum"].IntNum > 0)
                        {
							ManagerSave.GameSave.UpdateMaterial(
								_json["materials"][i]["uuid"].str, 
								_json["materials"][i]["surplusNum"].IntNum);
						}
						else
						{
							ManagerSave.GameSave.DecMaterial(_json["materials"][i]["uuid"].str);
						}
                        break;
                }
            }

            string messgae = string.Empty;
            //作成アイテム情報の更新
            if(_json["finished"]["equips"].Count > 0)
            {
				var equip = ManagerData.GameData.GetEquip(_json["finished"]["equips"][0]["equip_id"].IntNum);
                messgae = string.Format("<color=#ff0000>{0}×{1}</color>\n" + ManagerData.GameData.GetMessage("MixItemPanel_MakeDone"),
                    equip.Name, _json["finished"]["equips"].Count);
                ManagerSave.GameSave.AddEquips(_json["finished"]);
            }
            // Each produced item updates an existing stack or adds a new one, and the message is
            // rebuilt for each entry, so each later entry replaces the earlier text.
            for(int i = 0; i < _json["finished"]["items"].Count; i++)
            {
				var item = ManagerData.GameData.GetItem(_json["finished"]["items"][i]["item_id"].IntNum);
                if(ManagerSave.Player.CheckItem(_json["finished"]["items"][i]["item_uuid"].str))
                {
                    var olditem = ManagerSave.Player.FindItem(_json["finished"]["items"][i]["item_uuid"].str);
					// Computed before UpdateItem overwrites the stack, so OwnerCount is still the
					// old total. Old 4 and new 7 report 3 made.
					int c = _json["finished"]["items"][i]["item_count"].IntNum - olditem.OwnerCount;
					messgae = string.Format("<color=#ff0000>{0}×{1}</color>\n" + ManagerData.GameData.GetMessage("MixItemPanel_MakeDone"), item.Name, c);
                    ManagerSave.GameSave.UpdateItem(
						_json["finished"]["items"][i]["item_uuid"].str, 
						_json["finished"]["items"][i]["item_count"].IntNum);
                }
                else
                {
                    ManagerSave.GameSave.AddItem(_json["finished"]["items"][i]);
					messgae = string.Format("<color=#ff0000>{0}×{1}</color>\n" + ManagerData.GameData.GetMessage("MixItemPanel_MakeDone"), 
                        item.Name, _json["finished"]["items"][i]["item_count"].IntNum);
                }
                // Each produced uuid is marked new, and the marks are saved once after the loop.
                ManagerSave.Player.SetNewItem(_json["finished"]["items"][i]["item_uuid"].str);
                
                Singleton<GoogleAnalyticsSingleton>.Instance.LogEvent(
					eTrackerEvent.MixItem.ToString(), 
					_json["finished"]["items"][i]["item_id"].ToString(), 
					_json["finished"]["items"][i]["item_count"].ToString(), 
                    0L);
			}
            // Refreshes the focused icon with the player's current stack for its DataID so its
            // owned count is up to date, and clears its selected state.
            if (_json["finished"]["items"].Count > 0)
            {
                ManagerSave.Player.SaveNewItems();
                FocusIcon.Refresh(ManagerSave.Player.FindItem(FocusIcon.ItemData.DataID));
                FocusIcon.Selected = false;
            }

            for(int i = 0; i < _json["finished"]["materials"].Count; i++)
            {
				var item = ManagerData.GameData.GetMaterial(_json["finished"]["materials"][i]["material_id"].IntNum);
                if(ManagerSave.Player.CheckMaterial(_json["finished"]["materials"][i]["material_uuid"].str))
                {
                    var oldmat = ManagerSave.Player.FindMaterial(_json["finished"]["materials"][i]["material_uuid"].str);
					// Same ordering as for items: the difference is taken before UpdateMaterial
					// replaces the old count.
					int c = _json["finished"]["materials"][i]["material_count"].IntNum - oldmat.Count;
					messgae = string.Format("<color=#ff0000>{0}×{1}</color>\n" + ManagerData.GameData.GetMessage("MixItemPanel_MakeDone"), 
                        item.Name, c);
                    ManagerSave.GameSave.UpdateMaterial(
						_json["finished"]["materials"][i]["material_uuid"].str,
						_json["finished"]["materials"][i]["material_count"].IntNum);
                }
                else
                {
                    ManagerSave.GameSave.AddMaterial(_json["finished"]["materials"][i]);
					messgae = string.Format("<color=#ff0000>{0}×{1}</color>\n" + ManagerData.GameData.GetMessage("MixItemPanel_MakeDone"), 
                        item.Name, _json["finished"]["materials"][i]["material_count"].IntNum);
                }
                ManagerSave.Player.SetNewMaterial(_json["finished"]["materials"][i]["material_uuid"].str);
            }
            if (_json["finished"]["materials"].Count > 0)
            {
                ManagerSave.Player.SaveNewMaterials();
            }

            // Coins and crystals are replaced with the server's totals instead of being reduced
            // locally.
            ManagerSave.Player.PlayerCoin = _json["coin"].IntNum;
            ManagerSave.Player.PlayerCrystal = _json["crystal"].IntNum;

            // FindPanel returning a panel means an inspect view is present, and it is refreshed to
            // match the changed inventory.
            InspectPanel inspectPanel = CanvasControl.Instance.FindPanel<InspectPanel>();
            if(inspectPanel != null)
            {
                inspectPanel.Refresh(true);
            }

            // Recomputes limits against the updated inventory and coins; CurrectMakeCount keeps
            // its old value unless it exceeds the new limit.
            RefreshItemMixInfo();

			// Shown after the refresh, with whichever produced-entry message was built last.
			MessageBox.ShowMessage(ManagerData.GameData.GetMessage("PageTitle_MixItem"), messgae, null);
        }
    }
}
