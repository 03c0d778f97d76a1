/*
 * Lets the player choose which bag items to carry into battle. It keeps a grid of chosen items and
 * the selection marks on the bag icons in step, and sends the choice to the server when the panel
 * closes. Refresh fills the grid from the save's using items, rebuilds the bag, focuses the first
 * bag icon already in use and hooks up sorting. Clicks on bag icons or grid slots change the grid
 * and set a dirty flag. OnReadyClick, which closing also runs, sends the list only when something
 * changed and closes once the server replies. Supply reload turns the material cost of missing
 * counts into a crystal price, asks for confirmation and then redraws the grid and icons.
 */
using ZalviMex;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UGui
{
    /// <summary>
    /// Prepare panel before battle
    /// </summary>
    public class PrepareItemPanel : BaseZalviMexPanel
    {
        public const string Name = "UGuiPrefabs/PrepareItemPanel";

        public GeneralIcon MainItemPicture;
        public Text MainItemType;
        public PrepareItemGrid ItemGrid;
        public SortUI MySort;
        public GameObject BagObject;
        public GeneralIconListUI BagListUI;
        public GeneralIcon UnitIcon;
        public Button SupplyButton;
        public Text CrystalText;

        public GameObject GoToMixObject;



        /// <summary>
        /// Set by every click that may change the carried items and cleared by Refresh;
        /// OnReadyClick uses it to decide whether the list must go to the server before closing.
        /// </summary>
        bool bDirty;
        /// <summary>
        /// The bag icon currently shown in the main item area; SetBagIconFocus unfocuses it before
        /// replacing it, so only one icon is focused at a time.
        /// </summary>
        GeneralIcon tempFocusIcon;
        /// <summary>
        /// Stored by Refresh, run once in AfterClose and then cleared, so a later close does not
        /// run it again.
        /// </summary>
        System.Action CloseCallback;

        #region Override Function
        public void Refresh(System.Action inCloseCallback = null)
        {
            bDirty = false;
            CloseCallback = inCloseCallback;
            UpdatePrepareItem();
            UpdatePlayerBag();
            // Must come after UpdatePlayerBag, because it searches the bag icons that call creates
            // for the first one in use.
            UpdateMainItem();

            MySort.Initial(ESortType.SortItem, -1);
            MySort.OnSortCallback = OnSortClicked;
            MySort.gameObject.SetActive(true);
        }
        /// <summary>
        /// Every close goes through OnReadyClick, so unsent changes reach the server first.
        /// </summary>
        protected override void OnPanelClose()
        {
            OnReadyClick();
        }
        public override void AfterClose()
        {
            if (null != CloseCallback)
                CloseCallback();
            CloseCallback = null;
        }
        #endregion

        #region On Click
        public void OnUsingItemClick(PrepareItemUnit inItem)
        {
            // A slot with no item reports ID 0 from GetDataID, so clicks on empty slots are
            // ignored.
            if (inItem == null || inItem.GetDataID().Equals(0))
            {
                return;
            }
            bDirty = true;
            // Clears the matching bag icon's mark so the bag and the grid agree.
            SetBagIconSelected(inItem.GetDataID(), false);
            ItemGrid.Remove(inItem);
            UIAudioHelper.Play(eAudioType.Cancel);
        }
        public void OnBagItemClick(GeneralIcon inIcon)
        {
            bDirty = true;
            // Focus moves to the clicked icon even when it is being deselected, so the main item
            // area always shows the last icon clicked.
            SetBagIconFocus(inIcon);
            if (inIcon.Selected == true)
            {
                inIcon.Selected = false;
                ItemGrid.Remove(inIcon.ItemData.DataID);
                UIAudioHelper.Play(eAudioType.Cancel);
            }
            else
            {
                // When the grid is full, the icon stays unselected and nothing is added, but the
                // select sound still plays.
                if (!ItemGrid.IsGridFull())
                {
                    inIcon.Selected = true;
                    ItemGrid.Add(inIcon.ItemData);
                }
                UIAudioHelper.Play(eAudioType.Select);
            }
        }

        /// <summary>
        /// 補充回道具
        /// </summary>
        public void OnSupplyClick()
        {
            UIAudioHelper.Play(eAudioType.Enter);
            if (!ManagerSave.Player.IsSupplyCountEnough)
            {
                string maxMessage = ManagerData.GameData.GetMessage("PrepareItemPanel_SupplyMax");
                // The limit shown comes from the parameter SupplyTimesPerDay, or 3 when it is
                // missing.
                maxMessage = string.Format(maxMessage, ManagerData.GameData.GetParameterInt("SupplyTimesPerDay", 3));
                MessageBox.Instance.Show(ManagerData.GameData.GetMessage("MessageBox_Title_Notice"), maxMessage);
                return;
            }
            bDirty = true;
            bool bLockMessage = false;
            string cantSupplyNames = string.Empty;
            string tempMessage = string.Empty;
            int materialCount = 0;
            int crystalRequest = 0;
            List<int> usingItemID = GetNeedSupplyItemList();
            for (int i = 0; i < usingItemID.Count; i++)
            {
                unitItem item = ManagerSave.Player.FindItem(usingItemID[i]);
                // Missing count of this item: MaxCounts 5 and OwnerCount 2 give 3; a count above
                // the maximum clamps to 0.
                int minus = Mathf.Clamp((item.MaxCounts - item.OwnerCount), 0, item.MaxCounts);
                tempMessage = tempMessage + item.Name + "\n";
                baseMix MixData = ManagerData.GameData.GetMix(item.DataID);
                for (int j = 0; j < MixData.Materials.Length; j++)
                {
                    // Only entries with a positive ID and kind Material add to the cost.
                    if (MixData.Materials[j].DataID <= 0 || MixData.Materials[j].Kind != E_OwnerKind.Material)
                    {
                        continue;
                    }
                    // Each material's CheckValue is multiplied by the missing count: 3 missing
                    // with a CheckValue of 2 adds 6.
                    materialCount += (minus * MixData.Materials[j].CheckValue);
                }
            }
            // Total materials divided by SupplyReloadCost (default 5) and rounded: 6 gives 1.2, so
            // 1 crystal. Mathf.RoundToInt sends exact halves to the even number, so 12.5 becomes
            // 12.
            crystalRequest = Mathf.RoundToInt( materialCount / (float)ManagerData.GameData.GetParameterInt("SupplyReloadCost", 5));
            Debug.Log("Supply need material count: " + materialCount);

            // This pass reads the whole grid, not only items that need supply, to name the items
            // that can never be supplied; they only add text to the question and do not stop the
            // request.
            usingItemID = ItemGrid.GetUsingItemID();
            for (int i = 0; i < usingItemID.Count; i++)
            {
                baseItem tempItem = ManagerData.GameData.GetItem(usingItemID[i]);
                if (!tempItem.IsSupplyType && tempItem.ID > 0)
                {
                    bLockMessage = true;
                    cantSupplyNames = cantSupplyNames + ("\n" + tempItem.Name);
                }
            }
            cantSupplyNames = string.Format(ManagerData.GameData.GetMessage("PrepareItemPanel_CantSupply"), cantSupplyNames);

            string message = ManagerData.GameData.GetMessage("PrepareItemPanel_RequestSupply");
            // Placeholders: {0} crystal cost, {1} names of items to refill, one per line, {2}
            // crystals owned, {3} the can't-supply notice or an empty string.
            message = string.Format(message, crystalRequest, tempMessage, ManagerSave.Player.PlayerCrystal, bLockMessage ? cantSupplyNames : string.Empty);
            MessageBox.Instance.ShowConfirm(ManagerData.GameData.GetMessage("MessageBox_Title_Question"), message, (bool ret) =>
            {
                // Nothing is bought unless the player confirms.
                if (ret)
                    SendSupplyReloadToServer();
            });
        }
        /// <summary>
        /// 已完成購買道具, 檢查是否有使用
        /// </summary>
        public void OnReadyClick()
        {
            // The save's own dirty flag lets changes made outside this panel also trigger a send.
            if (bDirty || ManagerSave.Player.IsUsingItemDirty)
            {
                // The panel stays open until the server answers; it closes in the reply handler.
                SendUsingItemToServer();
                UIAudioHelper.Play(eAudioType.Enter);
            }
            else
            {
                ClosePanel(null);
            }
        }
        public void OnMixItemClick()
        {
            UIAudioHelper.Play(eAudioType.Enter);
            // With no item focused there is nothing to mix, so the mix panel is not opened.
            if (MainItemPicture == null || MainItemPicture.ItemData == null)
            {
                return;
            }

            MixItemPanel tempPanel = CanvasControl.Instance.ShowPanel<MixItemPanel>("UGuiPrefabs/MixItemPanel");
            if (tempPanel != null)
            {
                tempPanel.Refresh(MainItemPicture.ItemData, (item) =>
                {
                    // After mixing, the grid and the bag are rebuilt because the counts may have
                    // changed; the main item area is left as it was.
                    UpdatePrepareItem();
                    UpdatePlayerBag();
                });
            }
        }
        void ProcessClosePanel()
        {
            ClosePanel(null);
        }
        #endregion

        #region *** Send To Server ***
        /// <summary>
        /// 將使用道具傳到Server
        /// </summary>
        void SendUsingItemToServer()
        {
            // Request shape: an array under "useitems" holding each grid item ID as a string, in
            // grid order.
            string FIELD_USE_ITEMS = "useitems";
            JSONObject jsonData = new JSONObject();
            jsonData.AddField(FIELD_USE_ITEMS, new JSONObject(JSONObject.Type.ARRAY));

            List<int> usingItemID = ItemGrid.GetUsingItemID();
            for (int i = 0; i < usingItemID.Count; i++)
            {
                jsonData[FIELD_USE_ITEMS].Add(usingItemID[i].ToString());
            }
            ManagerConnect.Revision.DoUseItem(jsonData, (_value) =>
            {
                string tempShowMessage = ManagerData.GameData.GetMessage("EventObj_Error");
                // If the check fails, the panel stays open and the save is not updated.
                if (!ManagerInfo.ServerCallbackCheck(tempShowMessage, _value))
                    return;
                ManagerInfo.BuhoLog("UseItem", _value.ToString(), ManagerInfo.LogType.Normal);
                ManagerSave.GameSave.SetUseItem(_value);
                ProcessClosePanel();
            });
        }
        /// <summary>
        /// 丟給Server做消費儲存
        /// </summary>
        private void SendSupplyReloadToServer()
        {
            // The list is worked out again when the request is sent, from the grid as it stands
            // now.
            List<int> usingItemID = GetNeedSupplyItemList();
            CostCrystalHelper.BuyItemSupplyReload(usingItemID, () =>
            {
                // After the purchase, the grid slots and every bag icon are redrawn from the save
                // and marked again by whether the item is in use.
                ItemGrid.RefreshUsingItem();
                var iconList = BagObject.GetComponentsInChildren<GeneralIcon>();
                unitItem iconData = null;
                for (int i = 0; i < iconList.Length; i++)
                {
                    iconData = iconList[i].ItemData;
                    if (iconData == null)
                    {
                        continue;
                    }
                    iconList[i].Refresh(ManagerSave.Player.FindItem(iconData.DataID));
                    if (ManagerSave.Player.UsingItemContains(iconData.DataID))
                    {
                        iconList[i].Selected = true;
                    }
                    else
                    {
                        iconList[i].Selected = false;
                    }
                }
            });
        }
        #endregion

        #region Refreash Data
        void UpdatePrepareItem()
        {
            if (ItemGrid == null)
            {
                return;
            }
            ItemGrid.RefreshPlayerUsingItem();
        }
        void UpdateMainItem(unitItem inItem)
        {
            // Hides the main picture when nothing is focused.
            UIHelper.SetActive(this.MainItemPicture, inItem != null);
            if (inItem != null)
            {
                this.MainItemPicture.Refresh(inItem);
                UIHelper.SetText(MainItemType,
                    inItem.IsAttackTypeIcon ? ManagerData.GameData.GetMessage("SkillBaseKind_0") : ManagerData.GameData.GetMessage("SkillBaseKind_1"));
            }
            // The mix shortcut shows only for items listed in MixtableFlags whose count is below
            // the maximum.
            bool mixActive = inItem != null ? ManagerSave.Flags.MixtableFlags.Contains(inItem.DataID) && inItem.OwnerCount < inItem.MaxCounts : false;
            UIHelper.SetActive(GoToMixObject, mixActive);
        }
        /// <summary>
        /// Focuses the first bag icon, in child order, whose item is in use; if there is none,
        /// focus is cleared and the main picture is hidden.
        /// </summary>
        void UpdateMainItem()
        {
            var iconList = BagObject.GetComponentsInChildren<GeneralIcon>();
            unitItem iconData = null;
            GeneralIcon tempIcon = null;
            for (int i = 0; i < iconList.Length; i++)
            {
                iconData = iconList[i].ItemData;
                if (iconData == null)
                {
                    continue;
                }
                if (ManagerSave.Player.UsingItemContains(iconData.DataID))
                {
                    tempIcon = iconList[i];
                    break;
                }
            }
            SetBagIconFocus(tempIcon);
        }
        /// <summary>
        /// 填入道具資料
        /// </summary>
        void UpdatePlayerBag()
        {
            List<unitItem> BagData = ManagerSave.Player.Items;
            string[] usingItems = ManagerSave.Player.UsingItems;
            BagListUI.Refresh<unitItem>(BagData);

            // Items in the using list that the player no longer owns get an extra icon built from
            // the item data, so they still appear in the bag.
            for (int i = 0; i < usingItems.Length; i++)
            {
                int tempValue = 0;
                // Entries that fail to parse become 0 and are skipped.
                int.TryParse(usingItems[i], out tempValue);
                if (!ManagerSave.Player.CheckItem(tempValue) && tempValue != 0)
                {
                    GeneralIcon ui = BagObject.AddComponentInChildren(UnitIcon);
                    unitItem tempData = new unitItem();
                    tempData.Item_SetInfo(tempValue);
                    ui.Refresh(tempData);
                }
            }

            // Marks every icon, including the extra ones, by the save's using list.
            var iconList = BagObject.GetComponentsInChildren<GeneralIcon>();
            unitItem iconData = null;
            for (int i = 0; i < iconList.Length; i++)
            {
                iconData = iconList[i].ItemData;
                if (iconData == null)
                {
                    continue;
                }
                if (ManagerSave.Player.UsingItemContains(iconData.DataID))
                {
                    iconList[i].Selected = true;
                }
                else
                {
                    iconList[i].Selected = false;
                }
            }
        }
        /// <summary>
        /// 設定背包視窗Highlight
        /// </summary>
        void SetBagIconSelected(int inID, bool bSelected)
        {
            var iconList = BagObject.GetComponentsInChildren<GeneralIcon>();
            unitItem iconData = null;
            for (int i = 0; i < iconList.Length; i++)
            {
                iconData = iconList[i].ItemData;
                if (iconData == null)
                {
                    continue;
                }
                // Only the first icon with this ID is changed.
                if (iconData.DataID.Equals(inID))
                {
                    iconList[i].Selected = bSelected;
                    break;
                }
            }
        }
        void SetBagIconFocus(GeneralIcon inIcon)
        {
            if (tempFocusIcon != null)
            {
                tempFocusIcon.Focus = false;
            }

            tempFocusIcon = inIcon;
            if (tempFocusIcon != null)
            {
                tempFocusIcon.Focus = true;
                UpdateMainItem(tempFocusIcon.ItemData);
            }
            else
            {
                UpdateMainItem(null);
            }
        }
        /// <summary>
        /// 排序後更新Icon
        /// </summary>
        /// <param name="inSortOption">Selected Option</param>
        /// <param name="inSortDir">Selected Type</param>
        public void OnSortClicked(SortOption inSortOption, ESortDirection inSortDir)
        {
            BagObject.SortChilds<GeneralIcon, unitItem>(inSortOption, inSortDir);
        }

        /// <summary>
        /// 提示玩家要使用某些道具, 推薦玩家使用
        /// </summary>
        public void OnAdviceClick()
        {
            UIAudioHelper.Play(eAudioType.Enter);
            bDirty = true;
            // Fills the using items with the recommendation for the current battle, then rebuilds
            // the grid, the bag and the main area in the same order Refresh uses.
            BattlePrepareHelper.SetAdviceUsingItem(ManagerTempInfo.Temp.NewBattleCache.BattleID, () =>
            {
                this.UpdatePrepareItem();
                this.UpdatePlayerBag();
                this.UpdateMainItem();
            });
        }


        void UpdateSupplyStatus()
        {
            if (SupplyButton == null)
            {
                return;
            }
            SupplyButton.interactable = false;
        }
        /// <summary>
        /// 取得需要補充的材料
        /// </summary>
        List<int> GetNeedSupplyItemList()
        {
            // Returns supply-type items that exist in the save and are below their maximum; an
            // item at 5 of 5 is left out, so a reload never pays for full items.
            List<int> usingItemID = ItemGrid.GetUsingItemID();
            List<int> result = new List<int>();
            //,只能儲值當前少的
            for (int i = 0; i < usingItemID.Count; i++)
            {
                unitItem tempItem = ManagerSave.Player.FindItem(usingItemID[i]);
                if (tempItem == null || !tempItem.IsSupplyType)
                {
                    continue;
                }
                if (tempItem.OwnerCount < tempItem.MaxCounts)
                {
                    result.Add(usingItemID[i]);
                }
            }
            return result;
        }

        void UpdateCrystalCount()
        {
            // Shows the count as, for example, "x 12".
            UIHelper.SetText(CrystalText, string.Format("x {0}", ManagerSave.Player.PlayerCrystal));
        }
        #endregion
    }
}
