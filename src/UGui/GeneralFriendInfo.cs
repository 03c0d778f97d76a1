/*
 * Base row component for one friend entry, holding a FriendInfoData and two click callbacks that
 * receive the friend's PlayerID. Refresh takes either a ready object or a server JSON node parsed
 * by FriendInfoData.SetData. It stores the data and callbacks, then calls the virtual OnRefresh,
 * which subclasses extend after calling the base. The base OnRefresh fills the character and equip
 * sprites, icons, levels and name, plus a relative last-login label from GetTimeText.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UGui
{
    /// <summary>
    /// 好友資訊
    /// </summary>
    public class GeneralFriendInfo : BaseChildComponent
    {
        #region Properties and Fields

        /// <summary>
        /// 是否已穿戴裝備
        /// </summary>
        public bool Equiped
        {
            // Set in OnRefresh: true when unitEquip.IsNullOrEmpty rejects the friend's Equip,
            // false when there is no data.
            get;
            protected set;
        }

        /// <summary>
        /// 資訊資料
        /// </summary>
        public FriendInfoData InfoData
        {
            get;
            protected set;
        }

        public Image ImageCharacter;
        public Text TextCharacterLevel;
        public EnumIcon FeatureIcon;
        public EnumIcon PropertyIcon;
        public Image ImageEquip;
        public Text TextEquipLevel;
        public Text TextPlayerName;
        public Text TextPlayerTime;

        /// <summary>
        /// 刪除時要做的事
        /// </summary>
        public Action<string> DeleteClick;

        /// <summary>
        /// 詳細資訊時要做的事
        /// </summary>
        public Action<string> DetailClick;

        #endregion //Properties and Fields

        #region Good Team Panel Method

        /// <summary>
        /// 按下詳細資訊時所做的事
        /// </summary>
        public void OnButtonDetailClick()
        {
            if (DetailClick != null)
            {
                // PlayerID is filled only from JSON that has a friend_id field, so it can be null
                // here.
                DetailClick(InfoData.PlayerID);
            }
        }

        /// <summary>
        /// 按下刪除時所做的事
        /// </summary>
        public virtual void OnButtonDeleteClick()
        {
            if (DeleteClick != null)
            {
                DeleteClick(InfoData.PlayerID);
            }
        }

        /// <summary>
        /// 重新整理回應畫面用
        /// </summary>
        /// <param name="_data">刷新資料</param>
        public void Refresh(FriendInfoData _data, Action<string> _onDeleteClick, Action<string> _onDetailClick)
        {
            // Also assigned to the base Data, so base-class code sees the same object.
            Data = InfoData = _data;
            DeleteClick = _onDeleteClick;
            DetailClick = _onDetailClick;
            OnRefresh();
        }
        /// <summary>
        /// 重新整理回應畫面用
        /// </summary>
        /// <param name="_json">刷新資料 -> JSON格式</param>
        public void Refresh(JSONObject _json, Action<string> _onDeleteClick, Action<string> _onDetailClick)
        {
            // A fresh object on each call, so missing optional fields leave PlayerID null and
            // Supped at 0.
            FriendInfoData _data = new FriendInfoData();
            _data.SetData(_json);
            Refresh(_data, _onDeleteClick, _onDetailClick);
        }

        /// <summary>
        /// 重新整理回應畫面用
        /// </summary>
        public override void OnRefresh()
        {
            bool hasData = (InfoData != null);
            // Null data gives Equiped false and returns before any UI is touched, leaving the
            // previous visuals in place.
            Equiped = (hasData) ? !unitEquip.IsNullOrEmpty(InfoData.Equip) : false;

            if (!hasData) { return; }
            //設定圖片
            ManagerBundle.GameBundle.GetSpriteAsync(InfoData.Charactor.Icon, E_BundleKind.Icon_Characters, ImageCharacter, true);
            // The equip sprite and property are set even when nothing is equipped; only the equip
            // level text is hidden. Charactor and Equip must be non-null, which SetData ensures
            // through Init.
            ManagerBundle.GameBundle.GetSpriteAsync(InfoData.Equip.Icon, E_BundleKind.Icon_Equips, ImageEquip, true);
            UIHelper.SetEnum(FeatureIcon, (int)InfoData.Charactor.Feature);
            UIHelper.SetEnum(PropertyIcon, (int)InfoData.Equip.Property);
            UIHelper.SetText(TextCharacterLevel, "Lv." + InfoData.Charactor.Level.ToString());
            UIHelper.SetText(TextEquipLevel, "Lv." + InfoData.Equip.Level);
            UIHelper.SetActive(TextEquipLevel, Equiped);
            UIHelper.SetText(TextPlayerName, InfoData.PlayerName);
            UIHelper.SetText(TextPlayerTime, GetTimeText(InfoData.LoginTime));
        }

        public string GetTimeText(string time)
        {
            DateTime Dtime_now = DateTime.Now;
            // Parsed with the current culture. A null string becomes DateTime.MinValue and lands
            // in the over-30-days branch, and an unparsable string throws.
            DateTime Dtime = Convert.ToDateTime(time);
            TimeSpan TmDiffrence = Dtime_now - Dtime;
            double days = TmDiffrence.TotalDays;
            // Checks run from the longest span down. Example: 90 minutes ago fails the minute
            // test, days is 0.0625, so the hour label gets (int)1.5 = 1. 3 days 5 hours gives days
            // 3.2 and the day label with 3. A future time has negative seconds and gets the now
            // label.
            if (days > 30)
            {
                return ManagerData.GameData.GetMessage("Label_LoginTimeMonth");
            }
            if (TmDiffrence.TotalSeconds < 60)
            {
                return string.Format(ManagerData.GameData.GetMessage("Label_LoginTimeNow"));
            }
            if (TmDiffrence.TotalMinutes < 60)
            {
                return string.Format(ManagerData.GameData.GetMessage("Label_LoginTimeMinute"), (int)TmDiffrence.TotalMinutes);
            }
            if (days < 1)
            {
                return string.Format(ManagerData.GameData.GetMessage("Label_LoginTimeHour"), (int)TmDiffrence.TotalHours);
            }
            return string.Format(ManagerData.GameData.GetMessage("Label_LoginTimeDay"), (int)days);

        }

        #endregion //Good Team Panel Method
        /// <summary>
        /// Parsed friend entry; Charactor and Equip stay null until Init or SetData runs.
        /// </summary>
        public class FriendInfoData
        {
            public FriendInfoData() { }

            #region Properties and Fields

            //角色
            public unitCharacter Charactor
            {
                get;
                protected set;
            }
            //裝備
            public unitEquip Equip
            {
                get;
                protected set;
            }
            /// <summary>
            /// 角色ID
            /// </summary>
            public string PlayerID
            {
                get;
                set;
            }
            /// <summary>
            /// 角色名稱
            /// </summary>
            public string PlayerName
            {
                get;
                set;
            }
            /// <summary>
            /// 登入時間
            /// </summary>
            public string LoginTime
            {
                get;
                set;
            }
            /// <summary>
            /// 補給狀態 1：已補給
            /// </summary>
            public int Supped
            {
                get;
                set;
            }
            /// <summary>
            /// 友情狀態
            /// </summary>
            public int IsFriend
            {
                get;
                set;
            }
            /// <summary>
            /// 邀請狀態 0：沒有邀請過 1：已邀請
            /// </summary>
            public int IsInvite
            {
                get;
                set;
            }
            /// <summary>
            /// 攻擊力
            /// </summary>
            public int Atk
            {
                get
                {
                    // 0 when no character has been set.
                    return (Charactor != null) ? Charactor.Atk : 0;
                }
            }
            public DateTime Time
            {
                get
                {
                    // Parsed on every access, with the same culture and exception rules as
                    // GetTimeText.
                    return Convert.ToDateTime(LoginTime);
                }
            }
            #endregion

            #region Methold

            /// <summary>
            /// 初始化
            /// </summary>
            public void Init()
            {
                // Replaces any existing objects, so each SetData starts from a fresh character and
                // equip.
                Charactor = new unitCharacter();
                Equip = new unitEquip();
            }
            /// <summary>
            /// 將資料轉換成物件
            /// </summary>
            /// <param name="_json"></param>
            public void SetData(JSONObject _json)
            {
                Init();
                // The character, equip and playerinfo nodes are indexed without checks; mood alone
                // is read through GetIntValue.
                Charactor.Character_SetInfo(_json["character"]["character_id"].IntNum);
                Charactor.Level = _json["character"]["character_level"].IntNum;
                Charactor.MoodValue = _json.GetIntValue("character", "character_mood");
                Equip.Equip_SetInfo(_json["equip"]["equip_id"].IntNum);
                Equip.Level = _json["equip"]["equip_level"].IntNum;
                // friend_id and give_flag are optional; when they are absent, PlayerID and Supped
                // keep their current values.
                if (_json.HasField("friend_id"))
                {
                    //好友的UID
                    PlayerID = _json["friend_id"].str;
                }
                //玩家名子
                PlayerName = _json["playerinfo"]["player_name"].str;
                //玩家登入時間
                LoginTime = _json["playerinfo"]["player_logintime"].str;
                //補給狀態
                if (_json.HasField("give_flag"))
                {
                    Supped = _json["give_flag"].IntNum;
                }
            }
            #endregion
        }

    }
}
