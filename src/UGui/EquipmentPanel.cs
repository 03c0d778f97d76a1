/*
 * Lets the player choose one equipment item for one character by editing deep copies, and sends
 * the choice to the server only on confirm. Refresh clones the character and its allowed equips,
 * records the starting equip UUID, and fills the sortable icon list. Icon and remove clicks go
 * through DoTempEquipOn and DoTempEquipOff, which move the character's EquipUUID and each copy's
 * CharacterID and keep icon selection and the info views in step. Confirm compares the UUID with
 * the recorded one: if it is unchanged the panel just closes; otherwise an equip or unequip
 * request is sent and the panel closes from its success callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UGui
{
    /// <summary>
    /// 裝備介面
    /// </summary>
    public class EquipmentPanel : BaseUiPanel
    {
        public const string Name = "UGuiPrefabs/EquipmentPanel";

        #region Properties and Fields

        /// <summary>
        /// 已裝備的裝備實體物件
        /// </summary>
        public EquipmentIcon EquipedIcon { get; private set; }

        /// <summary>
        /// 暫存的情報 (允許被修改)
        /// </summary>
        public unitCharacter TempCharacter { get; protected set; }

        /// <summary>
        /// 裝備的實體物件清單
        /// </summary>
        public List<GeneralIcon> Icons { get { return GeneralIconListUi.Icons; } }

        /// <summary>
        /// [幻象的深拷貝清單] 所有裝備清單
        /// </summary>
        public List<unitEquip> Equips { get; protected set; }

        /// <summary>
        /// 舊的角色裝備資料的UUID (因為暫存資料可以被修改)
        /// </summary>
        public string OldEquipUUID { get; protected set; }

        /// <summary>
        /// 專注中的實體物件 (僅供介面上選取效果使用)
        /// </summary>
        public GeneralIcon FocusIcon
        {
            // Focus is stored on the list UI; this property only forwards to it.
            get { return GeneralIconListUi.FocusIcon; }
            set { GeneralIconListUi.FocusIcon = value; }
        }

        /// <summary>
        /// 裝備詳細資訊面板
        /// </summary>
        public GeneralIcon InfoIcon;

        /// <summary>
        /// 物品列表使用者介面
        /// </summary>
        public GeneralIconListUI GeneralIconListUi;

        /// <summary>
        /// 角色詳細資訊使用者介面
        /// </summary>
        public CharacterInfoUI CharacterInfoUi;

        public SortUI SortUi;

        /// <summary>
        /// 關閉面板時會呼叫的Callback
        /// </summary>
        public Action OnCloseCallback;

        #endregion //Properties and Fields

        #region Equipment Panel Method

        /// <summary>
        /// 更新整個介面
        /// </summary>
        public void Refresh(unitCharacter inCharacter)
        {
            // Cloning keeps panel edits off the live character until the server confirms. A null
            // character yields an empty list and null info views.
            TempCharacter = (inCharacter == null) ? null : inCharacter.Clone();
            List<unitEquip> tempEuipDatas = (TempCharacter == null) ? new List<unitEquip>() : TempCharacter.GetAllowEquips(-1);
            // Copies, so the CharacterID changes made by DoTempEquipOn and DoTempEquipOff never
            // reach the source equip objects.
            Equips = DeepCloneEquips(tempEuipDatas);
            // With a null character, OldEquipUUID keeps whatever the previous Refresh stored.
            if (TempCharacter != null)
            {
                OldEquipUUID = TempCharacter.EquipUUID;
            }
            SortUi.Initial(ESortType.SortEquip, -1);
            SortUi.OnSortCallback = OnSortButtonClicked;
            SortUi.gameObject.SetActive(true);
            GeneralIconListUi.Refresh(Equips);
            // Sort reads CurrentOption and SortDir from the SortUi initialised above.
            GeneralIconListUi.Sort<unitEquip>(SortUi.CurrentOption, SortUi.SortDir);
            // Initial selection mirrors each icon's Equiped flag; later clicks change Selected
            // directly.
            foreach (var icon in Icons)
            {
                icon.Selected = icon.Equiped;
            }

            // Hides sorting again when there is nothing to sort, overriding the SetActive(true)
            // above.
            UIHelper.SetActive(SortUi, (Equips.Count > 0));

            //設定裝備資訊 (未裝備也需要清除)
            InfoIcon.Refresh((TempCharacter == null) ? null : TempCharacter.Equip);

            //設定角色資訊
            CharacterInfoUi.Refresh(TempCharacter, true);
        }

        /// <summary>
        /// 深拷貝清單 (不可參考)
        /// </summary>
        public List<unitEquip> DeepCloneEquips(List<unitEquip> inSource)
        {
            // Null input gives null, not an empty list; each element must be non-null because
            // Clone is called on it.
            if (inSource == null)
            {
                return null;
            }
            List<unitEquip> result = new List<unitEquip>();
            foreach (unitEquip equip in inSource)
            {
                result.Add(equip.Clone());
            }
            return result;
        }

        /// <summary>
        /// 排序按鈕按下時所做的事
        /// </summary>
        protected void OnSortButtonClicked(SortOption inSortOption, ESortDirection inSortDir)
        {
            UIAudioHelper.Play(eAudioType.Enter);
            GeneralIconListUi.gameObject.SortChilds<GeneralIcon, unitEquip>(inSortOption, inSortDir, false);
        }

        /// <summary>
        /// 按下確認時所做的事
        /// </summary>
        public void OnButtonConfirmClicked()
        {
            UIAudioHelper.Play(eAudioType.Enter);
            // Requires a prior Refresh with a non-null character. If the UUID is unchanged, the
            // panel closes without a request. Example: starting UUID A, equip B, then remove B
            // leaves EquipUUID empty, which differs from A, so a request is sent.
            if (OldEquipUUID == TempCharacter.EquipUUID)
            {
                OnClosePanel();
                return;
            }
            // If the server check fails, the callback never runs and the panel stays open with
            // FrontMask shown.
            UIHelper.SetActive(FrontMask, true);
            // The edited copy decides: IsEquiped sends EquipOn with the new UUID, otherwise
            // EquipOff.
            if (TempCharacter.IsEquiped)
            {
                EquipOn(OnClosePanel);
            }
            else
            {
                EquipOff(OnClosePanel);
            }
        }

        /// <summary>
        /// 按下取消時所做的事
        /// </summary>
        public void OnButtonCloseClicked()
        {
            UIAudioHelper.Play(eAudioType.Enter);
            OnClosePanel();
        }

        /// <summary>
        /// 關閉面板時所做的事
        /// </summary>
        private void OnClosePanel()
        {
            //callback
            if (OnCloseCallback != null)
            {
                // Shared by cancel, the unchanged confirm, and both server success paths.
                OnCloseCallback();
            }
            ClosePanel(null);
        }

        /// <summary>
        /// [純介面更新，不將值寫回DB] 脫下裝備時所做的事，比如：卸除部分參考值
        /// </summary>
        protected void DoTempEquipOff(unitEquip inEquip)
        {
            //卸除角色的UUID
            TempCharacter.EquipUUID = string.Empty;
            // The character's UUID is cleared before this check, so removal takes effect in the
            // edited data even when no matching copy exists.
            if (inEquip == null)
            {
                return;
            }
            //卸除裝備資料的CharacterID
            inEquip.CharacterID = 0;
            //設定對應Icon選取狀態
            GeneralIcon icon = GeneralIconListUi.GetIcon(inEquip);
            if (icon != null)
            {
                icon.Selected = false;
            }
            //重新設定角色資訊
            CharacterInfoUi.Refresh(TempCharacter, false);
            //設定裝備資訊 (未裝備也需要清除)
            InfoIcon.Refresh((TempCharacter == null) ? null : TempCharacter.Equip);
        }

        /// <summary>
        /// [純介面更新，不將值寫回DB] 穿裝備時所做的事，比如：更新部分參考值
        /// </summary>
        protected void DoTempEquipOn(unitEquip inEquip)
        {
            if (inEquip == null)
            {
                return;
            }
            // A character holds one equip. The copy that EquipUUID currently references is
            // released and deselected first, so this lookup must run before EquipUUID is
            // overwritten below.
            if (TempCharacter.IsEquiped)
            {
                unitEquip oldEquip = Equips.Find(x => x.UUID == TempCharacter.EquipUUID);
                if (oldEquip != null)
                {
                    oldEquip.CharacterID = 0;
                    GeneralIcon oldIcon = GeneralIconListUi.GetIcon(oldEquip);
                    if (oldIcon != null)
                    {
                        oldIcon.Selected = false;
                    }
                }
            }
            // The chosen copy is tagged with the character's DataID, then EquipUUID points at it.
            // Confirm compares that UUID.
            inEquip.CharacterID = TempCharacter.DataID;
            GeneralIcon icon = GeneralIconListUi.GetIcon(inEquip);
            if (icon != null)
            {
                icon.Selected = true;
            }
            TempCharacter.EquipUUID = inEquip.UUID;
            CharacterInfoUi.Refresh(TempCharacter, false);
            //設定裝備資訊 (未裝備也需要清除)
            InfoIcon.Refresh((TempCharacter == null) ? null : TempCharacter.Equip);
        }

        /// <summary>
        /// 找出Equips指定編號資料 (深拷貝資料，不可參考)
        /// </summary>
        protected unitEquip FindTempEquip(string inUUID)
        {
            // Returns null when Equips is unset or no copy matches; DoTempEquipOff accepts that
            // null.
            return (Equips == null) ? null : Equips.Find(x => x.UUID == inUUID);
        }

        /// <summary>
        /// 按下格子按鈕
        /// </summary>
        public void OnIconClicked(GeneralIcon inIcon)
        {
            UIAudioHelper.Play(eAudioType.Select);
            // The select sound plays even for ignored clicks.
            if (inIcon == null || inIcon.EquipData == null)
            {
                return;
            }
            // Clicking the worn item takes it off; clicking any other item replaces the current
            // one.
            if (inIcon.Equiped)
            {
                DoTempEquipOff(inIcon.EquipData);
            }
            else
            {
                DoTempEquipOn(inIcon.EquipData);
            }
        }

        /// <summary>
        /// 按下脫去裝備時所做的事
        /// </summary>
        public void OnButtonRemoveClicked()
        {
            UIAudioHelper.Play(eAudioType.Select);
            // Requires TempCharacter to be set by Refresh.
            if (!TempCharacter.IsEquiped)
            {
                return;
            }
            unitEquip result = FindTempEquip(TempCharacter.EquipUUID);
            DoTempEquipOff(result);
        }

        /// <summary>
        /// 申請穿戴，修改(新增)角色裝備資料存檔
        /// </summary>
        private void EquipOn(Action inCallback)
        {
            JSONObject _json = new JSONObject();
            // The body nests the fields under an equip object: {equip:{character_id, equip_uuid}}.
            _json.AddField("equip", new JSONObject());
            _json["equip"].AddField("character_id", TempCharacter.DataID);
            _json["equip"].AddField("equip_uuid", TempCharacter.EquipUUID);
            ManagerConnect.Revision.DoEquip(_json, (JSONObject _callback) =>
            {
                string fun = "EquipFitOut";
                // Both requests check the response under the same EquipFitOut tag. On failure, the
                // save is not updated and the callback is skipped.
                if (!ManagerInfo.ServerCallbackCheck(fun, _callback))
                {
                    return;
                }
                // Save data is updated from the server response, not from TempCharacter.
                ManagerSave.GameSave.EquipBack(_callback);
                if (inCallback != null)
                {
                    inCallback();
                }
            });
        }

        /// <summary>
        /// 申請脫下裝備，修改角色裝備資料存檔
        /// </summary>
        private void EquipOff(Action inCallback)
        {
            JSONObject _json = new JSONObject();
            // Unequip sends only the character id, at the top level rather than nested.
            _json.AddField("character_id", TempCharacter.DataID);
            ManagerConnect.Revision.DoUnEquip(_json, (JSONObject _callback) =>
            {
                string fun = "EquipFitOut";
                if (!ManagerInfo.ServerCallbackCheck(fun, _callback))
                {
                    return;
                }
                ManagerSave.GameSave.UnEquip(_callback);
                if (inCallback != null)
                {
                    inCallback();
                }
            });
        }
        #endregion //Equipment Panel Method
    }
}
