/*
 * Lets the player pick other equipment as material to level up one item, then sends the
 * reinforcement to the server. Refresh reloads the target by UUID, lists every other unequipped
 * item and clears the selection. Each icon click adds or removes one material.
 * RefreshReinforceInfo then recomputes exp, count, rare flag and coin cost, and RefreshRecoverExp
 * projects the resulting level and bar fills. Confirming checks coins, material count and rare
 * materials before calling DoReinforce. Its server callback updates the save, refreshes any open
 * InspectPanel and EquipReformPanel, rebuilds this panel and plays a two-second success effect.
 * CloseCallback runs once, from AfterClose.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ZalviMex;
using Util;

namespace UGui
{
    public class EquipReinforcePanel : BaseUiPanel
    {
        public new const string Name = "UGuiPrefabs/EquipReinforcePanel";
        public GeneralIcon PrefabIcon;
        public GeneralIconListUI GeneralIconListUi;
        public Image ImageExpBarOld;
        public Image ImageExpBarNew;
        public Text TextLevelOld;
        public Text TextLevelNew;
        public Text TextLevelChanged;
        public Text TextExp;
        public Text TextMaterialCount;
        public Text TextCoin;
        public Text TextCoinCost;
        public ParticleSystem SuccessParticle;
        public SortUI SortUi;

        public string EquipUUID { get; protected set; }
        public unitEquip Equip { get; protected set; }
        public List<unitEquip> MaterialEquips { get; protected set; }
        public List<unitEquip> Equips { get; protected set; }
        public Action CloseCallback { get; protected set; }

        /// <summary>
        /// Set by RefreshRecoverExp; once the projected level reaches max, no further materials can
        /// be selected.
        /// </summary>
        public bool IsReinforceLevelMax { get; protected set; }

        /// <summary>
        /// CoinCost, MaterialCount, RecoverExp and ContainRareEquip are totals over MaterialEquips,
        /// rebuilt from zero on each RefreshReinforceInfo.
        /// </summary>
        public int CoinCost { get; protected set; }
        public int MaterialCount { get; protected set; }
        public int RecoverExp { get; protected set; }
        public bool ContainRareEquip { get; protected set; }

        public int NewLevel { get; protected set; }

        public void Refresh(string inEquipUUID, Action inCloseCallback)
        {
            UIHelper.SetActive(SuccessParticle, false);
            CloseCallback = inCloseCallback;
            EquipUUID = inEquipUUID;
            Refresh();
        }

        protected void Refresh()
        {
            // The selection starts empty on every rebuild, including the one after a successful
            // reinforce.
            MaterialEquips = new List<unitEquip>();

            Equip = ManagerSave.Player.FindEquip(EquipUUID);

            // Exclude self and equipped ones
            Equips = new List<unitEquip>(ManagerSave.Player.Equips);
            // Works on a copy, so removing the target and the equipped items leaves the player's
            // own list untouched.
            Equips.RemoveAll(x => x.IsEquiped || x.UUID == EquipUUID);

            SortUi.Initial(ESortType.SortEquip, -1);
            SortUi.OnSortCallback = OnButtonSortClicked;

            // Setup
            GeneralIconListUi.Refresh(Equips);
            GeneralIconListUi.Sort<unitEquip>(SortUi.CurrentOption, SortUi.SortDir);

            RefreshReinforceInfo();
        }

        protected void OnButtonSortClicked(SortOption inOption, ESortDirection inDir)
        {
            UIAudioHelper.Play(eAudioType.Enter);

            // Sorts with SortUi's current option and direction, not with the arguments passed in.
            GeneralIconListUi.Sort<unitEquip>(SortUi.CurrentOption, SortUi.SortDir);
        }

        protected void RefreshReinforceInfo()
        {
            RecoverExp = 0;
            MaterialCount = 0;
            ContainRareEquip = false;
            CoinCost = 0;

            foreach (var materialEquip in MaterialEquips)
            {
                RecoverExp += materialEquip.RecoverRateExp;
                ++MaterialCount;
                // Any material with two or more stars marks the selection as rare, which asks for
                // confirmation on confirm.
                ContainRareEquip |= materialEquip.Star >= 2;
                CoinCost += ManagerData.GameData.GetStarPrice(materialEquip.Star);
            }
            // Before the EquipReform tutorial is finished, reinforcing costs nothing, and the
            // confirm checks for coins, materials and rare items are skipped as well.
            bool unLockReform = Util.FrameworkManager.GetFramework<TutorialManager>().IsTutorialFinished(E_TutorialFlag.EquipReform);
            if (!unLockReform)
            {
                CoinCost = 0;
            }

            UIHelper.SetText(TextExp, RecoverExp.ToString());
            UIHelper.SetText(TextMaterialCount, MaterialCount.ToString());
            UIHelper.SetText(TextCoin, "/" + ManagerSave.Player.ShortCoin);
            UIHelper.SetText(TextCoinCost, CoinCost.ToString());
            UIHelper.SetColor(TextCoinCost,
                              CoinCost > ManagerSave.Player.PlayerCoin ? ColorSetting.Instance.GetTextColor("TextRed") : ColorSetting.Instance.GetTextColor("TextGreen"));

            RefreshRecoverExp();
        }

        /// <summary>
        /// Projects the level reached after adding RecoverExp. Each loop pass spends the GrowLine
        /// entry at index NewLevel - 1, which is the exp needed to leave level NewLevel. Example:
        /// Level 3, Exp 40, RecoverExp 100, with entries at index 2 and 3 of 80 and 120. The total
        /// of 140 drops to 60 at level 4; then 60 &lt; 120 stops the loop, so NewLevel is 4 and the
        /// new bar fills 60/120 = 0.5.
        /// </summary>
        protected void RefreshRecoverExp()
        {
            UIHelper.SetText(TextExp, RecoverExp.ToString());

            NewLevel = Equip.Level;
            int totalExp = Equip.Exp + RecoverExp;

			while (NewLevel < Equip.MaxLevel && totalExp >= Equip.GrowLine[NewLevel - 1].Exp)
            {
				totalExp -= Equip.GrowLine[NewLevel - 1].Exp;
				++NewLevel;
            }

            bool enableOld = false;
            bool enableNew = false;
            float barFillOld = 0.0f;
            float barFillNew = 0.0f;

            // At max level the new bar is full. With no material selected, both bars are hidden.
            if (NewLevel >= Equip.MaxLevel)
            {
                NewLevel = Equip.MaxLevel;

                if (RecoverExp == 0)
                {
                    barFillOld = 0.0f;
                    barFillNew = 0.0f;
                    enableOld = false;
                    enableNew = false;
                }
                else
                {
                    barFillNew = 1.0f;
                    barFillOld = (float)Equip.Exp / (float)Equip.NeedExp;
                    // The old bar stays visible when the level does not change, or when the item
                    // is one level below max.
                    enableOld = (NewLevel == Equip.Level) || (Equip.Level + 1 == Equip.MaxLevel);
                    enableNew = true;

                    
                }
            }
            else
            {
                // Below max, the new bar shows the leftover exp as a fraction of what the
                // projected level needs. The old bar is visible only when that level equals the
                // current one.
                int needExp = Equip.Info.GrowLine[NewLevel - 1].Exp;
                barFillNew = (float)totalExp / (float)needExp;
                barFillOld = (float)Equip.Exp / (float)Equip.NeedExp;
                enableOld = (NewLevel == Equip.Level);
                enableNew = true;
            }

            UIHelper.SetActive(ImageExpBarOld, enableOld);
            UIHelper.SetActive(ImageExpBarNew, enableNew);
            UIHelper.SetFillAmount(ImageExpBarOld, barFillOld);
            UIHelper.SetFillAmount(ImageExpBarNew, barFillNew);

            UIHelper.SetText(TextLevelOld, Equip.Level + "/" + Equip.MaxLevel);
            UIHelper.SetText(TextLevelNew, NewLevel + "/" + Equip.MaxLevel);
            UIHelper.SetActive(TextLevelChanged, NewLevel > Equip.Level);
            // The text is set even while hidden; going from level 3 to level 5 shows "+2".
            UIHelper.SetText(TextLevelChanged, "+" + (NewLevel - Equip.Level));

            IsReinforceLevelMax = (NewLevel >= Equip.MaxLevel);
        }

        public void OnIconClicked(GeneralIcon inIcon)
        {
            UIAudioHelper.Play(eAudioType.Select);

            if (inIcon == null)
            {
                return;
            }

            // Selecting rejects favorites, and rejects any pick once the projection already
            // reaches max level. Deselecting is always allowed.
            if (inIcon.Selected == false)
            {
                // Favorite check
                if (inIcon.Favorite)
                {
                    MessageBox.ShowMessage(MessageBox.E_MessageBoxTitle.Notice, ManagerData.GameData.GetMessage("Equip_Reinforce_Warning_Favorite"));
                    return;
                }

                if (IsReinforceLevelMax)
                {
                    MessageBox.ShowMessage(MessageBox.E_MessageBoxTitle.Notice, ManagerData.GameData.GetMessage("Equip_Reinforce_Failed_Level"));
                    return;
                }

                // Guarded so that the same item is never counted twice.
                if (!MaterialEquips.Contains(inIcon.EquipData))
                {
                    MaterialEquips.Add(inIcon.EquipData);
                }
            }
            else
            {
                MaterialEquips.Remove(inIcon.EquipData);
            }

            // The icon's selected state flips only after the list change; the early returns leave
            // it unchanged.
            inIcon.Selected = !inIcon.Selected;


            RefreshReinforceInfo();
        }

        public void OnButtonConfirmClicked()
        {
            UIAudioHelper.Play(eAudioType.Enter);
            Debug.Log("EquipReinforcePanel OnButtonConfirm Clciked");
            bool unLockReform = Util.FrameworkManager.GetFramework<TutorialManager>().IsTutorialFinished(E_TutorialFlag.EquipReform);
			if (CoinCost > ManagerSave.Player.PlayerCoin && unLockReform)
            {
                MessageBox.ShowMessage(MessageBox.E_MessageBoxTitle.Notice, ManagerData.GameData.GetMessage("Message_Coin_Not_Enough"));
                return;
            }

            if (MaterialCount <= 0 && unLockReform)
            {
                MessageBox.ShowMessage(MessageBox.E_MessageBoxTitle.Notice, ManagerData.GameData.GetMessage("Equip_Reinforce_Need_Material"));
                return;
            }

            // Rare materials need confirmation. DoReinforce runs only if the player accepts;
            // declining does nothing.
            if (ContainRareEquip && unLockReform)
            {
                MessageBox.ShowConfirmMessage(
                    MessageBox.E_MessageBoxTitle.Question, ManagerData.GameData.GetMessage("Equip_Reinforce_Question_Star"),
                    inResult =>
                        {
                            if (inResult == true)
                            {
                                DoReinforce();
                            }
                        });
                return;
            }

            DoReinforce();
        }

        public void OnButtonCancelClicked()
        {
            UIAudioHelper.Play(eAudioType.Cancel);

            ClosePanel();
        }

        public override void AfterClose()
        {
            if (CloseCallback != null)
            {
                CloseCallback();
            }

            CloseCallback = null;
        }



        protected void DoReinforce()
        {
            // Request
            JSONObject _data = new JSONObject();
            _data.AddField("equipuuid", Equip.UUID);
            // The materials are sent as an array of UUIDs in the order they were picked.
            _data.AddField("equips", new JSONObject(JSONObject.Type.ARRAY));

            foreach (var material in MaterialEquips)
            {
                _data["equips"].Add(material.UUID);
            }

            ManagerConnect.Item.DoReinforce(_data, (_callback) =>
            {
                string reqCode = "Reinforce";
                JSONObject json = ManagerInfo.CallbackCheck(reqCode, _callback);
                if (json["hasError"].b)
                {
                    // On error the panel closes after the message, so AfterClose still runs
                    // CloseCallback.
                    MessageBox.ShowMessage(MessageBox.E_MessageBoxTitle.Warning, json["message"].str);
                    ClosePanel();
                    return;
                }
                UIAudioHelper.Play(eAudioType.Equip);
                

                // Applies the server's copy of the reinforced item to the save.
                ManagerSave.GameSave.UpdateEquip(_callback["equip"]);

                // Removes each material the server reports as consumed, using the UUIDs from the
                // response rather than the local selection.
                for (int i = 0; i < _callback["equips"].Count; i++)
                {
                    ManagerSave.GameSave.DecEquip(_callback["equips"][i].str);
                }

                // Coins are set to the server's total.
                ManagerSave.Player.PlayerCoin = _callback["coin"].IntNum;

                InspectPanel onePanel = CanvasControl.Instance.FindPanel<InspectPanel>();
                if (onePanel != null)
                {
                    onePanel.Refresh(true);
                }

                // If the parent reform panel is open, it updates its info and buttons now, because
                // the item may have reached max level.
                EquipReformPanel panel = CanvasControl.Instance.FindPanel<EquipReformPanel>();

                if (panel != null)
                {
                    panel.RefreshEquipInfo();
                }

                // The rebuild reloads the updated item and clears the selection before the effect
                // plays.
                Refresh();

                StartCoroutine(ProcessShowSuccess());
            });
        }

        protected IEnumerator ProcessShowSuccess()
        {
            // FrontMask stays shown for the whole two seconds that the particle plays.
            UIHelper.SetActive(FrontMask, true);

            UIHelper.SetActive(SuccessParticle, true);
            SuccessParticle.Play();

            yield return new WaitForSeconds(2.0f);

            SuccessParticle.Stop();
            UIHelper.SetActive(SuccessParticle, false);

            UIHelper.SetActive(FrontMask, false);
        }
    }
}
