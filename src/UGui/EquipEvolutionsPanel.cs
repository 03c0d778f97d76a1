/*
 * Shows the evolution choices for one equipment item and sends the chosen evolution to the server.
 * Refresh loads the item by UUID and fills the formula list. RefreshFocus then builds a level-1
 * preview of the focused target, which drives the material list, the info view, the confirm button
 * and the coin cost. Confirming calls DoEvoluation, whose server callback updates the local save,
 * the coins and any open InspectPanel before handing the outcome back. The outcome is held in
 * _result and _resultEquip until AfterClose passes it to CloseCallback, so the caller learns the
 * result only once the panel has closed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ZalviMex;
using Util;

namespace UGui
{
    public class EquipEvolutionsPanel : BaseUiPanel
    {
        public new const string Name = "UGuiPrefabs/EquipEvolutionsPanel";
        public EquipEvolutionFormulaListUI ListUi;
        public EquipEvolutionMaterialListUI MaterialListUi;
        public EquipInfoUI EquipInfoUi;
        public Text TextCoinCost;
        public Text TextCoin;
        public Button ButtonConfirm;

        /// <summary>
        /// Outcome reported by AfterClose; it stays false and null unless the confirm callback sets
        /// it before the close.
        /// </summary>
        private bool _result = false;
        private unitEquip _resultEquip = null;

        public string EquipUUID { get; protected set; }
        public unitEquip Equip { get; protected set; }
        public Action<bool, unitEquip> CloseCallback { get; protected set; }
        public unitEquip EvolutionEquip { get; protected set; }

        /// <summary>
        /// Read on every RefreshFocus, so ListUi must already have a focused formula when Refresh
        /// or OnIconClicked runs.
        /// </summary>
        public EquipEvolutionFormulaUI FocusIcon { get { return ListUi.FocusIcon; } }

        public void Refresh(string inEquipUUID, Action<bool, unitEquip> inCloseCallback)
        {
            CloseCallback = inCloseCallback;
            EquipUUID = inEquipUUID;
            Equip = ManagerSave.Player.FindEquip(EquipUUID);

            // The list is filled before RefreshFocus because the preview is built from the formula
            // that the list marks as focused.
            ListUi.Refresh(Equip);

            RefreshFocus();
        }

        public void OnIconClicked(EquipEvolutionFormulaUI inFormulaUi)
        {
            UIAudioHelper.Play(eAudioType.Select);
            ListUi.SetFocus(inFormulaUi);
            RefreshFocus();
        }

        protected void RefreshFocus()
        {
            // A fresh preview object is built each time with only the level and the target's
            // static data set, so it shows the evolved item as it would be at level 1.
            EvolutionEquip = new unitEquip();
            EvolutionEquip.Level = 1;
            EvolutionEquip.Info = ManagerData.GameData.GetEquip(FocusIcon.EvolutionId);

            MaterialListUi.Refresh(EvolutionEquip);

            // Passes null when the preview has no data.
            EquipInfoUi.Refresh(unitEquip.IsNullOrEmpty(EvolutionEquip) ? null : EvolutionEquip);

            UIHelper.SetInteractable(ButtonConfirm, CheckCanEvolution(Equip, EvolutionEquip));


            bool unLockReform = Util.FrameworkManager.GetFramework<TutorialManager>().IsTutorialFinished(E_TutorialFlag.EquipReform);
            int coin = ManagerSave.Player.PlayerCoin;

            // Until the EquipReform tutorial is finished the shown cost is zero; CheckCanEvolution
            // also skips its price check in that state.
            int cost = EvolutionEquip.Info.EvolutionPrice;
            if (!unLockReform)
            {
                cost = 0;
            }
            UIHelper.SetText(TextCoin, "/" + ManagerSave.Player.ShortCoin);
            UIHelper.SetText(TextCoinCost, cost.ToString());

            // Green when the shown cost is within the player's coins and red otherwise. With the
            // tutorial unfinished the cost is 0, so the text is always green.
            UIHelper.SetColor(TextCoinCost, (cost <= coin ? ColorSetting.Instance.GetTextColor("TextGreen") : ColorSetting.Instance.GetTextColor("TextRed")));
        }

        /// <summary>
        /// Static, so it needs no panel instance. The checks run in this order: the source exists
        /// and is at max level, the target exists, coins cover the price (checked only once the
        /// tutorial is finished), the target has a non-empty formula, and every formula entry has
        /// GiftCount no greater than OwnerCount. The first failing check returns false.
        /// </summary>
        public static bool CheckCanEvolution(unitEquip inEquip, unitEquip inEvolutionEquip)
        {
            bool unLockReform = Util.FrameworkManager.GetFramework<TutorialManager>().IsTutorialFinished(E_TutorialFlag.EquipReform);
            if (unitEquip.IsNullOrEmpty(inEquip))
            {
                return false;
            }

            if (!inEquip.IsLevelMax)
            {
                return false;
            }

            if (unitEquip.IsNullOrEmpty(inEvolutionEquip))
            {
                return false;
            }

            if (inEvolutionEquip.Info.EvolutionPrice > ManagerSave.Player.PlayerCoin && unLockReform)
            {
                return false;
            }

            if (inEvolutionEquip.Info.Formula == null || inEvolutionEquip.Info.Formula.Length == 0)
            {
                return false;
            }

            foreach (var f in inEvolutionEquip.Info.Formula)
            {
                if (f.GiftCount > f.OwnerCount)
                {
                    return false;
                }
            }

            return true;
        }

        public void DoEvoluation(unitEquip inEquip, unitEquip inEvolutaionEquip, Action<bool, unitEquip> inCallback)
        {
            // Request !
            JSONObject _data = new JSONObject();
            _data.AddField("equipuuid", inEquip.UUID);
            _data.AddField("evolutionid", inEvolutaionEquip.DataID);

            // Runs when the server answers. On error the message box is shown first, and
            // inCallback(false, null) runs only after the box is dismissed.
            ManagerConnect.Item.DoEvolution(_data, _callback =>
            {
                string reqCode = "Evolution";
                JSONObject json = ManagerInfo.CallbackCheck(reqCode, _callback);
                if (json["hasError"].b)
                {
                    MessageBox.ShowMessage(MessageBox.E_MessageBoxTitle.Warning, json["message"].str, () =>
                    {
                        if (inCallback != null)
                        {
                            inCallback(false, null);
                        }
                    });
                    return;
                }

                // The new item is added before the old one is removed; both come from the
                // response, not from the request arguments.
                unitEquip equip = ManagerSave.GameSave.AddEquip(_callback["newequip"]);
                ManagerSave.GameSave.DecEquip(_callback["oldinfo"]["equip"].str);

                // Pairs the i-th returned count with the i-th entry of the target's Formula. The
                // response must therefore list materials in that same order and have no more
                // entries than Formula.
                var cnt = _callback["oldinfo"]["formula"].Count;
                for (var i = 0; i < cnt; i++)
                {
                    ManagerSave.GameSave.UpdateMaterial(inEvolutaionEquip.Info.Formula[i].GiftID, _callback["oldinfo"]["formula"][i].IntNum);
                }

                // Coins are set from the server's total rather than subtracted locally.
                ManagerSave.Player.PlayerCoin = _callback["coin"].IntNum;

                InspectPanel onePanel = CanvasControl.Instance.FindPanel<InspectPanel>();
                if (onePanel != null)
                {
                    onePanel.Refresh(true);
                }

                // Marks the new item as new and saves that list.
                ManagerSave.Player.SetNewEquip(_callback["newequip"]["equip_uuid"].str);
                ManagerSave.Player.SaveNewEquips();
                if (inCallback != null)
                {
                    inCallback(true, equip);
                }
            });
        }

        public void OnButtonConfirmClicked()
        {
            UIAudioHelper.Play(eAudioType.Enter);
            // The callback stores the outcome, whatever it is, and closes the panel; AfterClose
            // then reports it.
            DoEvoluation(Equip, EvolutionEquip, (result, equip) =>
            {
                UIAudioHelper.Play(eAudioType.EquipUp);

                _result = result;
                _resultEquip = equip;
                ClosePanel();
            });
        }

        public void OnButtonCancelClicked()
        {
            UIAudioHelper.Play(eAudioType.Enter);

            // Cancel clears any stored outcome, so the caller receives false and null.
            _result = false;
            _resultEquip = null;
            ClosePanel();
        }

        public override void AfterClose()
        {
            if (CloseCallback != null)
            {
                CloseCallback(_result, _resultEquip);
            }

            // Cleared after the call so that a later close cannot report the outcome twice.
            CloseCallback = null;
        }
    }
}
