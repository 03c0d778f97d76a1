/*
 * Shows the player's friend list and lets them delete friends or send a gift item to one friend or
 * to every friend not yet gifted today. OnEnable either fetches the list from the server into
 * ManagerSave.Player or redraws from what is saved there, and every server callback updates that
 * saved data before calling RefreshFriendList to rebuild the rows. Gifting is a three-step flow:
 * SupperFriend or OnButtonSupperAllCount sets tempFocusPlayer and opens the bag, OnBagItemClick
 * sets tempFocusIcon, and OnSelectItem confirms and sends the request. A daily gift reset time and
 * a daily delete counter are both kept in saved player data.
 */
using System.Collections.Generic;
using UGui;
using UnityEngine;
using UnityEngine.UI;
using Util;

public class MyFriendPage : MonoBehaviour
{
    public GridLayoutGroup FriendInfoContainer;
    public GeneralFriendInfo GeneralFriendPrefab;
    public Image ImageButtonAllSupper;
    public Image ImageButtonSupper;
    public Image ImageButtonDelete;
    
    /// <summary>
    /// Row components currently drawn, paired by index with the saved friends list; its Count is
    /// the number shown in TextFriendsCount.
    /// </summary>
    private List<GeneralFriendInfo> GeneralFriendInfos = new List<GeneralFriendInfo>();
    public Text TextFriendsCount;
    public SortUI SortUi;
    public SortUI ItemSort;
    public GameObject BagObject;
    public GeneralIconListUI BagListUI;
    public GeneralIcon UnitIcon;
    public Button ButtonAllSupper;
    
    public FriendInfoPanel FriendInfoPanel;
    public bool NeedRefresh;

    //Internal
    private GeneralIcon tempFocusIcon;
    /// <summary>
    /// Friend cap shown to the player, recomputed in RefreshFriendCount from FriendMin plus
    /// expansions, clamped to MaxCount.
    /// </summary>
    private int MaxFriendCount = 5;
    private int MaxCount = 100;
    private int AddCount = 5;

    /// <summary>
    /// Gift target: a player ID for a single-friend gift, or string.Empty to gift every friend
    /// whose Supped flag is 0.
    /// </summary>
    private string tempFocusPlayer = string.Empty;

    private void Start()
    {
        // Unity calls OnEnable before Start on first activation, so the first list draw uses these
        // field defaults and RefreshFriendCount below reruns the count with the loaded parameters.
        MaxFriendCount = (int)ManagerData.GameData.GetParameterValue("FriendMin", MaxFriendCount);
        AddCount = (int)ManagerData.GameData.GetParameterValue("FriendAdd", AddCount);
        MaxCount = (int)ManagerData.GameData.GetParameterValue("FriendMax", MaxCount);

        SortUi.Initial(ESortType.SortFriend);
        SortUi.OnSortCallback = OnSortClicked;
        ItemSort.Initial(ESortType.SortItem);
        ItemSort.OnSortCallback = OnItemSortClicked;

        RefreshFriendCount();
    }

    private void OnEnable()
    {
        // A set NeedRefresh causes a single server fetch and is then cleared; otherwise the rows
        // are rebuilt from the saved friend list without a request.
        if (NeedRefresh)
        {
            SendFriendListRequestToServer();
            NeedRefresh = false;
        }
        else
        {
            RefreshFriendList();
        }
    }

    #region Public Events

    public void SetPageColor(Color inColor)
    {
        UIHelper.SetColor(ImageButtonAllSupper, inColor);
        UIHelper.SetColor(ImageButtonSupper, inColor);
        UIHelper.SetColor(ImageButtonDelete, inColor);
        // Rows added later do not get this colour, since only the FriendInfoUI children present at
        // this moment are tinted.
        FriendInfoUI[] fui = FriendInfoContainer.GetComponentsInChildren<FriendInfoUI>();
        foreach (FriendInfoUI ui in fui)
        {
            ui.SetColor(inColor);
        }
    }

    public void Refresh()
    {
    }

    public void SendFriendListRequestToServer()
    {
        ManagerConnect.Info.GetFriend(FriendInfoPanel.eFriendInfoPage.MyFriend, _value =>
        {
            string sError = ManagerData.GameData.GetMessage("EventObj_Error");
            // On a failed server check the saved list is left unchanged and no redraw happens.
            if (!ManagerInfo.ServerCallbackCheck(sError, _value)) return;

            List<GeneralFriendInfo.FriendInfoData> tempFriendInfo = new List<GeneralFriendInfo.FriendInfoData>();
            for (int i = 0; i < _value["list"].Count; i++)
            {
                JSONObject friendData = _value["list"][i];
                // Entries with no player name and the player's own ID are dropped before the saved
                // friend list is replaced as a whole.
                if (string.IsNullOrEmpty(friendData["playerinfo"]["player_name"].str))
                {
                    continue;
                }

                if (friendData["friend_id"].str.Equals(ManagerMain.GameMain.PlayerID))
                {
                    continue;
                }

                GeneralFriendInfo.FriendInfoData friend = new GeneralFriendInfo.FriendInfoData();
                friend.SetData(friendData);

                tempFriendInfo.Add(friend);
            }

            ManagerSave.Player.SetPlayerFriends(tempFriendInfo);

            RefreshFriendList();
        });
    }

    private void SendDeleteRequestToServer(string playerID)
    {
        int iValue;
        // The ID must be 9 characters long, parse as an int and differ from the player's own ID;
        // otherwise nothing is sent and no message is shown.
        if (playerID.Length != 9 ||
            !int.TryParse(playerID, out iValue) ||
            playerID.Equals(ManagerMain.GameMain.PlayerID))
        {
            return;
        }

        ManagerConnect.Friend.DeleteFriend(playerID, _value =>
        {
            string sError = ManagerData.GameData.GetMessage("EventObj_Error");
            if (!ManagerInfo.ServerCallbackCheck(sError, _value)) return;

            // The friend is removed from saved data only after the server accepts, then the rows
            // are rebuilt from that data.
            ManagerSave.Player.RemovePlayerFriend(playerID);
            RefreshFriendList();
        });
    }

    /// <summary>
    /// Only reached from OnSelectItem's confirm, which runs only when tempFocusIcon is not null, so
    /// its DataId is available for the request.
    /// </summary>
    private void SendSupperRequestToServer()
    {
        List<string> friendList = new List<string>();
        int iValue;
        if (tempFocusPlayer == string.Empty)
        {
            foreach (GeneralFriendInfo.FriendInfoData friend in ManagerSave.Player.GetPlayerFriends())
            {
                // In all-friends mode only friends with Supped == 0 are included; if none are left
                // the player is told and no request is sent.
                if (friend.Supped == 0)
                    friendList.Add(friend.PlayerID);
            }
            if (friendList.Count == 0)
            {
                MessageBox.ShowMessage(ManagerData.GameData.GetMessage("Button_SupperFriendAll"),
                           ManagerData.GameData.GetMessage("FriendPanel_Message_NoFriend"));
                return;
            }
        }
        else
        {
            if (tempFocusPlayer.Length != 9 ||
                !int.TryParse(tempFocusPlayer, out iValue))
            {
                return;
            }
            friendList.Add(tempFocusPlayer);
        }

        ManagerConnect.Friend.FriendGift(tempFocusIcon.DataId, friendList, _value =>
        {
            string sError = ManagerData.GameData.GetMessage("EventObj_Error");
            if (!ManagerInfo.ServerCallbackCheck(sError, _value)) return;

            // The returned list holds the IDs the server gifted; each one found in saved data is
            // marked Supped = 1 so it drops out of the next all-friends gift.
            for (int i = 0; i < _value["list"].Count; i++)
            {
                JSONObject jo = _value["list"][i];
                GeneralFriendInfo.FriendInfoData friend = ManagerSave.Player.GetFriend(jo.str);
                if (friend != null)
                {
                    friend.Supped = 1;
                }
            }

            if (_value.HasField("item"))
            {
                JSONObject jo = _value["item"];
                // A positive surplusNum stores the remaining stack size for the item's uuid; zero
                // or less removes the item from the save.
                if (jo["surplusNum"].IntNum > 0)
                {
                    ManagerSave.GameSave.UpdateItem(jo["uuid"].str, jo["surplusNum"].IntNum);
                }
                else
                {
                    ManagerSave.GameSave.DecItem(jo["uuid"].str);
                }
            }

            // More than one returned ID picks the "all" title and puts the count into the message;
            // a single ID uses the friend's name looked up from saved data.
            string titleString = ManagerData.GameData.GetMessage(_value["list"].Count > 1 ? "Button_SupperFriendAll" : "Button_SupperFriendOne");
            string messageString = string.Empty;
            // 有送禮
            if (_value.HasField("reward"))
            {
                messageString = string.Format(ManagerData.GameData.GetMessage(_value["list"].Count > 1 ? "FriendPanel_Message_SupperEnd_01" : "FriendPanel_Message_SupperEnd_02"), _value["list"].Count > 1 ? _value["list"].Count.ToString() : ManagerSave.Player.GetFriend(_value["list"][0].str).PlayerName);
                // The text appended here and the first part are then passed through string.Format
                // again below, with the reward label as {0} and an amount as {1}.
                messageString += ManagerData.GameData.GetMessage("FriendPanel_Message_SupperEnd");

                JSONObject obj = _value["reward"];

                // Each later check overrides earlier ones, so when a reward holds several kinds
                // the last match wins; for example a reward with non-empty items and a coin field
                // becomes Coin, and points beats everything.
                E_OwnerKind ownerKind = E_OwnerKind.None;
                if (obj.HasField("characters") && obj["characters"].Count > 0)
                {
                    ownerKind = E_OwnerKind.Character;
                }
                if (obj.HasField("equips") && obj["equips"].Count > 0)
                {
                    ownerKind = E_OwnerKind.Equip;
                }
                if (obj.HasField("items") && obj["items"].Count > 0)
                {
                    ownerKind = E_OwnerKind.Item;
                }
                if (obj.HasField("materials") && obj["materials"].Count > 0)
                {
                    ownerKind = E_OwnerKind.Material;
                }
                if (obj.HasField("shopitems") && obj["shopitems"].Count > 0)
                {
                    ownerKind = E_OwnerKind.ShopItem;
                }
                if (obj.HasField("coin"))
                {
                    ownerKind = E_OwnerKind.Coin;
                }
                if (obj.HasField("crystal"))
                {
                    ownerKind = E_OwnerKind.Crystal;
                }
                if (obj.HasField("biscuit"))
                {
                    ownerKind = E_OwnerKind.Biscuit;
                }
                if (obj.HasField("points"))
                {
                    ownerKind = E_OwnerKind.CreativePoint;
                }

                switch (ownerKind)
                {
                    case E_OwnerKind.Character:
                        ManagerSave.GameSave.AddCharacters(obj);
                        // The label names only the first reward entry; Character and Equip use the
                        // entry count as the amount, while the other kinds read the amount from
                        // obj["info"][0][2].
                        baseCharacter tempChar = ManagerData.GameData.GetCharacter(obj["characters"][0]["character_id"].IntNum);
                        messageString = string.Format(messageString, "角色：<b><color=#d6462d>" + tempChar.Name + "</color></b>", obj["characters"].Count);
                        break;
                    case E_OwnerKind.Equip:
                        ManagerSave.GameSave.AddEquips(obj);
                        baseEquip tempEquip = ManagerData.GameData.GetEquip(obj["equips"][0]["equip_id"].IntNum);
                        messageString = string.Format(messageString, "裝備：<b><color=#d6462d>" + tempEquip.Name + "</color></b>", obj["equips"].Count);
                        break;
                    case E_OwnerKind.Item:
                        ManagerSave.GameSave.AddItems(obj);
                        baseItem tempItem = ManagerData.GameData.GetItem(obj["items"][0]["item_id"].IntNum);
                        messageString = string.Format(messageString, "道具：<b><color=#d6462d>" + tempItem.Name + "</color></b>", obj["info"][0][2].IntNum);
                        break;
                    case E_OwnerKind.Material:
                        ManagerSave.GameSave.AddMaterials(obj);
                        baseMaterial tempMaterial = ManagerData.GameData.GetMaterial(obj["materials"][0]["material_id"].IntNum);
                        messageString = string.Format(messageString, "素材：<b><color=#d6462d>" + tempMaterial.Name + "</color></b>", obj["info"][0][2].IntNum);
                        break;
                    case E_OwnerKind.ShopItem:
                        ManagerSave.GameSave.AddShopItems(obj);
                        baseShopItem tempShopItem = ManagerData.GameData.GetShopItem(obj["shopitems"][0]["shopitem_id"].IntNum);
                        messageString = string.Format(messageString, "商店道具：<b><color=#d6462d>" + tempShopItem.Name + "</color></b>", obj["info"][0][2].IntNum);
                        break;
                    case E_OwnerKind.Coin:
                        // Coin, crystal and biscuit values from the reward replace the saved
                        // totals, and an open InspectPanel is refreshed so it shows them.
                        ManagerSave.Player.PlayerCoin = obj["coin"].IntNum;
                        messageString = string.Format(messageString, "遊戲幣：", obj["info"][0][2].IntNum);

                        UGui.InspectPanel tempInspectPanel1 = CanvasControl.Instance.FindPanel<UGui.InspectPanel>();
                        if (tempInspectPanel1 != null) tempInspectPanel1.Refresh();
                        break;
                    case E_OwnerKind.Crystal:
                        ManagerSave.Player.PlayerCrystal = obj["crystal"].IntNum;
                        messageString = string.Format(messageString, "水晶：", obj["info"][0][2].IntNum);

                        UGui.InspectPanel tempInspectPanel2 = CanvasControl.Instance.FindPanel<UGui.InspectPanel>();
                        if (tempInspectPanel2 != null) tempInspectPanel2.Refresh();
                        break;
                    case E_OwnerKind.Biscuit:
                        ManagerSave.Player.PlayerBiscuit = obj["biscuit"].IntNum;
                        messageString = string.Format(messageString, "體力：", obj["info"][0][2].IntNum);

                        UGui.InspectPanel tempInspectPanel3 = CanvasControl.Instance.FindPanel<UGui.InspectPanel>();
                        if (tempInspectPanel3 != null) tempInspectPanel3.Refresh();
                        break;
                    case E_OwnerKind.CreativePoint:
                        ManagerSave.Player.PlayerCreative = obj["points"].IntNum;
                        messageString = string.Format(messageString, "創意點數：", obj["info"][0][2].IntNum);
                        break;
                }

                // The reward message appears only when the response has a reward field; the redraw
                // and bag close below run for every successful response.
                MessageBox.ShowMessage(titleString, messageString);
            }

            RefreshFriendList();
            BagListUI.SetActive(false);
        });
    }

    #endregion Public Events

    private void HideList()
    {
        // Asking for zero rows is how the list is cleared before RefreshFriendList requests one
        // row per friend.
        FriendInfoContainer.gameObject.GetComponentsInChildren<GeneralFriendInfo>(GeneralFriendPrefab, 0);
    }

    private void RefreshFriendList()
    {
        HideList();

        bool isDeleteRefTime = false;
        // When the saved gift reset time has passed, it moves forward in whole days (86400000 ms)
        // and every friend's Supped flag is cleared in the loop below. The time keeps moving until
        // it is in the future, even after a longer absence.
        while ((DateTimeHelper.GetLocalTime() - DateTimeHelper.MsToDateTime(ManagerSave.Player.PlayerFriendsGiftRefTime)).TotalSeconds > 0)
        {
            // Example: a reset time two and a half days in the past advances three times, ending
            // half a day in the future, and every Supped flag is cleared once below.
            ManagerSave.Player.PlayerFriendsGiftRefTime = (long.Parse(ManagerSave.Player.PlayerFriendsGiftRefTime) + 86400000).ToString();
            isDeleteRefTime = true;
        }
        bool keepSupper = false;
        List<GeneralFriendInfo.FriendInfoData> friends = ManagerSave.Player.GetPlayerFriends();
        // The returned row count bounds the loop, and each row is paired with the friend at the
        // same index.
        GeneralFriendInfos = FriendInfoContainer.gameObject.GetComponentsInChildren<GeneralFriendInfo>(GeneralFriendPrefab, friends.Count);
        for (int i = 0; i < GeneralFriendInfos.Count; i++)
        {
            if (isDeleteRefTime)
            {
                friends[i].Supped = 0;
            }
            GeneralFriendInfos[i].Refresh(friends[i], DeleteFriend, SupperFriend);
            // keepSupper ends true when at least one friend is still ungifted; it enables the
            // gift-all button and the page hint.
            keepSupper |= friends[i].Supped == 0;
        }
        UIHelper.SetInteractable(ButtonAllSupper, friends.Count > 0 && keepSupper);
        FriendInfoPanel.SetPageButtonHintActive(FriendInfoPanel.eFriendInfoPage.MyFriend, keepSupper);
        RefreshFriendCount();

        FriendInfoContainer.gameObject.SortChilds<CharacterIcon, unitCharacter>(SortUi.CurrentOption, SortUi.SortDir, false);
    }

    private void RefreshFriendCount()
    {
        // Example: FriendMin 5 and FriendAdd 5 with 3 expansions gives 20; 25 expansions gives
        // 130, which is clamped to a FriendMax of 100.
        MaxFriendCount = (int)ManagerData.GameData.GetParameterValue("FriendMin", AddCount);
        MaxFriendCount += ManagerSave.Player.PlayerFriendsExpansionCount * AddCount;
        if (MaxFriendCount > MaxCount)
        {
            MaxFriendCount = MaxCount;
        }

        TextFriendsCount.SetText(string.Format("{0}/{1}", GeneralFriendInfos.Count, MaxFriendCount));
    }

    public void OnSortClicked(SortOption inSortOption, ESortDirection inSortDir)
    {
        FriendInfoContainer.gameObject.SortChilds<GeneralFriendInfo, GeneralFriendInfo.FriendInfoData>(inSortOption, inSortDir, false);
    }

    public void OnItemSortClicked(SortOption inSortOption, ESortDirection inSortDir)
    {
        BagObject.SortChilds<GeneralIcon, unitItem>(inSortOption, inSortDir, false);
    }

    /// <summary>
    /// Opens the bag list filled with the player's saved items so a gift item can be picked.
    /// </summary>
    private void UpdatePlayerBag()
    {
        BagListUI.SetActive(true);
        List<unitItem> items = ManagerSave.Player.Items;
        BagListUI.Refresh(items);
    }

    /// <summary>
    /// Clears Focus and Selected on the previous icon before marking the new one; passing null just
    /// clears the old selection.
    /// </summary>
    private void SetBagIconFocus(GeneralIcon inIcon)
    {
        if (tempFocusIcon != null)
        {
            tempFocusIcon.Focus = false;
            tempFocusIcon.Selected = false;
        }

        tempFocusIcon = inIcon;

        if (tempFocusIcon != null)
        {
            tempFocusIcon.Focus = true;
            tempFocusIcon.Selected = true;
        }
    }

    #region On Button Events
    public void OnButtonAddFriendCount()
    {
        MessageBoxHelper.ShowWorking();
    }

    public void DeleteFriend(string playerID)
    {
        UIAudioHelper.Play(eAudioType.Enter);
        // When the saved delete reset time has passed, the daily delete counter returns to 0 and
        // the reset time moves forward by a single day (86400000 ms).
        if ((DateTimeHelper.GetLocalTime() - DateTimeHelper.MsToDateTime(ManagerSave.Player.PlayerFriendsDelRefTime)).TotalSeconds > 0)
        {
            ManagerSave.Player.PlayerFriendsDeleteCount = 0;
            ManagerSave.Player.PlayerFriendsDelRefTime = (long.Parse(ManagerSave.Player.PlayerFriendsDelRefTime) + 86400000).ToString();
        }

        int maxDeleteCount = 5;
        maxDeleteCount = (int)ManagerData.GameData.GetParameterValue("FriendDeleteCount", maxDeleteCount);

        // At or above the limit from FriendDeleteCount (default 5) only a notice is shown;
        // otherwise a confirm dialog leads to the server delete.
        if (ManagerSave.Player.PlayerFriendsDeleteCount >= maxDeleteCount)
        {
            MessageBox.ShowMessage(ManagerData.GameData.GetMessage("FriendPanel_Message_DeleteTitle"), string.Format(ManagerData.GameData.GetMessage("FriendPanel_Message_DeleteOver"), maxDeleteCount));
        }
        else
        {
            MessageBox.ShowConfirmMessage(ManagerData.GameData.GetMessage("FriendPanel_Message_DeleteTitle"),
                ManagerData.GameData.GetMessage("FriendPanel_Message_Delete"), result =>
                {
                    if (result)
                    {
                        SendDeleteRequestToServer(playerID);
                    }
                });
        }
    }
    public void SupperFriend(string playerID)
    {
        UIAudioHelper.Play(eAudioType.Enter);
        // Choosing a new target also forgets any previously picked item, so OnSelectItem asks for
        // a new item choice.
        tempFocusPlayer = playerID;
        tempFocusIcon = null;
        UpdatePlayerBag();
    }
    public void OnButtonSupperAllCount()
    {
        UIAudioHelper.Play(eAudioType.Enter);
        tempFocusPlayer = string.Empty;
        tempFocusIcon = null;
        UpdatePlayerBag();

    }
    public void OnSelectItem()
    {
        UIAudioHelper.Play(eAudioType.Enter);
        // With no item picked only a notice is shown; in single mode the target must still be in
        // the saved friend list, or a no-player notice is shown and nothing is sent.
        string titleString = ManagerData.GameData.GetMessage(tempFocusPlayer == string.Empty ? "Button_SupperFriendAll" : "Button_SupperFriendOne");

        if (tempFocusIcon == null)
        {
            MessageBox.ShowMessage(titleString, ManagerData.GameData.GetMessage("FriendPanel_Message_NoChooseItem"));
        }
        else
        {
            string messageString = string.Empty;

            if (tempFocusPlayer == string.Empty)
            {
                messageString = ManagerData.GameData.GetMessage("FriendPanel_Message_SupperAll");
            }
            else
            {
                GeneralFriendInfo.FriendInfoData friend = ManagerSave.Player.GetFriend(tempFocusPlayer);
                if (friend != null)
                {
                    messageString = string.Format(ManagerData.GameData.GetMessage("FriendPanel_Message_SupperOne"), friend.PlayerName);
                }
                else
                {
                    MessageBox.ShowMessage(titleString, ManagerData.GameData.GetMessage("FriendPanel_Message_NoChoosePlayer"));
                    return;
                }
            }

            MessageBox.ShowConfirmMessage(titleString, messageString, result =>
            {
                if (result)
                {
                    SendSupperRequestToServer();
                }
            });
        }
    }

    public void OnBagItemClick(GeneralIcon inIcon)
    {
        UIAudioHelper.Play(eAudioType.Select);
        SetBagIconFocus(inIcon);
    }
    #endregion On Button Events
}
