using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ZalviMex;

namespace UGui
{
    /// <summary>
    /// Picks the helper for the coming battle: the player's friends (Info_Friends, shown first)
    /// and strangers met in other battles (Friendly_GetBattles), kept in the player's reinforcement
    /// list. OK stores the pick in the battle cache and then runs the Refresh callback (the fight
    /// request, or the prepare page refresh); closing without OK runs nothing.
    /// </summary>
    public class PrepareFriendPanel : BaseUiPanel
    {
        public const string Name = "UGuiPrefabs/PrepareFriendPanel";
        /// <summary>
        /// How many helpers are offered at once, and the list size under which the server is asked
        /// again (the legacy helper board used the same 10).
        /// </summary>
        public const int ShowCount = 10;
        public const int BattleCount = 30;

        public GameObject FriendContainer;
        public FriendIcon FriendIconPrefab;
        public Button OkButton;

        List<FriendIcon> icons = new List<FriendIcon>();
        FriendIcon focusIcon;
        Action okCallback;

        void OnDestroy()
        {
            okCallback = null;
        }

        public void Refresh(Action inCallback)
        {
            okCallback = inCallback;
            if (ManagerSave.Player.ReinforcementFriendAmount >= ShowCount)
            {
                ShowFriends();
                return;
            }
            // The OK button waits for the list, so a pick cannot be made from stale entries.
            if (OkButton != null) OkButton.interactable = false;
            ManagerConnect.Info.GetFriend(FriendInfoPanel.eFriendInfoPage.MyFriend, (friends) =>
            {
                List<Hashtable> list = new List<Hashtable>();
                AddEntries(list, friends, "list", "friend_id", eFriendType.GODDOG);
                JSONObject data = new JSONObject();
                data.AddField("battlecount", BattleCount);
                ManagerConnect.Friendly.DoGetBattles(data, (battles) =>
                {
                    AddEntries(list, battles, "battleinfo", "player_id", eFriendType.STRANGER);
                    ManagerSave.Player.SetReinforcementFriends(list);
                    ShowFriends();
                });
            });
        }

        /// <summary>
        /// Adds one entry per helper, in the keys FriendIcon.Refresh and unitPlayer read. Entries
        /// without a name or character, the player's own, and players already listed (a friend met
        /// in battle stays a friend) are skipped. A failed reply adds nothing.
        /// </summary>
        static void AddEntries(List<Hashtable> inList, JSONObject inJson, string inField, string inIdField, eFriendType inType)
        {
            if (inJson == null || !inJson.HasField(inField))
                return;
            for (int i = 0; i < inJson[inField].Count; i++)
            {
                JSONObject json = inJson[inField][i];
                string id = json[inIdField].str;
                string name = json["playerinfo"]["player_name"].str;
                int characterID = json["character"]["character_id"].IntNum;
                if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(name) || characterID == 0 || id.Equals(ManagerMain.GameMain.PlayerID))
                    continue;
                if (inList.Exists(x => id.Equals((string)x["PlayerID"])))
                    continue;

                unitCharacter character = new unitCharacter();
                character.Character_SetInfo(characterID);
                character.Level = json["character"]["character_level"].IntNum;
                character.MoodValue = json["character"].GetIntValue("character_mood"); // the friendship shown, carried into battle
                unitEquip equip = new unitEquip();
                equip.Equip_SetInfo(json["equip"]["equip_id"].IntNum);

                Hashtable entry = new Hashtable();
                entry.Add("PlayerID", id);
                entry.Add("PlayerName", name);
                entry.Add("LoginTime", json["playerinfo"]["player_logintime"].str);
                entry.Add("Character", character);
                entry.Add("Equip", equip);
                entry.Add("EquipLv", json["equip"]["equip_level"].IntNum);
                entry.Add("FriendType", (int)inType);
                inList.Add(entry);
            }
        }

        /// <summary>
        /// The helper already in the battle cache keeps the focus; otherwise the first one (friends
        /// come first) is focused. With nobody to offer, OK starts the battle without a helper.
        /// </summary>
        void ShowFriends()
        {
            List<Hashtable> list = ManagerSave.Player.PickReinforcementFriends(ShowCount);
            icons = FriendContainer.GetComponentsInChildren<FriendIcon>(FriendIconPrefab, list.Count);
            string current = ManagerTempInfo.Temp.NewBattleCache.FriendCache.PlayerID;
            for (int i = 0; i < icons.Count; i++)
            {
                FriendIcon icon = icons[i];
                icon.Refresh(list[i]);
                icon.SetFocus(false);
                if (icon.ButtonIcon != null)
                {
                    icon.ButtonIcon.onClick.RemoveAllListeners();
                    icon.ButtonIcon.onClick.AddListener(() => OnFriendIconClick(icon));
                }
            }
            focusIcon = null;
            FriendIcon focus = icons.Find(x => x.FriendID == current);
            OnFriendIconClick(focus != null ? focus : (icons.Count > 0 ? icons[0] : null));
            if (OkButton != null) OkButton.interactable = true;
        }

        public void OnFriendIconClick(FriendIcon inIcon)
        {
            if (focusIcon != null)
                focusIcon.SetFocus(false);
            focusIcon = inIcon;
            if (focusIcon != null)
                focusIcon.SetFocus(true);
        }

        public void OnOkClick()
        {
            UIAudioHelper.Play(eAudioType.Enter);
            ManagerTempInfo.Temp.NewBattleCache.FriendCache.SetData(focusIcon);
            Action callback = okCallback;
            okCallback = null;
            ClosePanel(callback);
        }

        public void OnPanelClose()
        {
            UIAudioHelper.Play(eAudioType.Cancel);
            okCallback = null;
            ClosePanel();
        }
    }
}
