/*
 * Shows a list of suggested players who can be invited as friends, lets the player look one up by
 * a nine-digit ID, and sends invites. Suggestions come from the server, are filtered and saved
 * through ManagerSave.Player, and RefreshFriendList redraws either that saved list or a single
 * lookup result. Player IDs already invited are kept in a PlayerPrefs JSON cache that is dropped
 * once local midnight is a full day past its time stamp; matching entries are flagged with
 * IsInvite and sorted to the end. Inviting checks friend-slot parameters first and may offer a
 * slot expansion before the request is sent.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UGui;
using Util;

/// <summary>
/// 搜尋好友頁
/// </summary>
public class SearchFriendPage : MonoBehaviour
{
    /// <summary>
    /// PlayerPrefs key for the invite cache, stored as {"time": date, "list": {playerID: 1, ...}}.
    /// </summary>
    public static string strFriendSearchPref = "FriendSearch";
    public GridLayoutGroup FriendInfoContainer;                         //好友資訊的容器 
    public GeneralFriendInfo GeneralFriendPrefab;                       //好友資訊的prefabs
    public Image ImageButtonRefresh;
    public Image ImageButtonInvite;
    public Image ImageButtonDelete;
    public Image ImageButtonSearch;
    public Button ButtonRefresh;
    public Text TextPlayerID;
    public Text TextSearchID;
    public Text TextRefresh;
    public TimerUI TimerUI;
    public Vector2[] RefreshTextPos;
    Color color;
    // Use this for initialization
    void Start()
	{
        // Unity runs OnEnable before Start on first activation, so the saved list is drawn first
        // and then replaced when this server request returns.
        UIHelper.SetText(TextPlayerID, ManagerMain.GameMain.PlayerID);
        SendSearchFriendRequestToServer();
    }

    /// <summary>
    /// Redraws from the saved search list each time the page is shown, without contacting the
    /// server.
    /// </summary>
    void OnEnable()
    {
        RefreshFriendList();
    }

    public void SetPageColor(Color inColor)
    {
        UIHelper.SetColor(ImageButtonRefresh, inColor);
        UIHelper.SetColor(ImageButtonSearch, inColor);
        UIHelper.SetColor(ImageButtonInvite, inColor);
        UIHelper.SetColor(ImageButtonDelete, inColor);
        
        // Only FriendSearchUI components under the container at the time of the call are
        // recolored.
        var temp = FriendInfoContainer.GetComponentsInChildren<FriendSearchUI>();
        foreach (var t in temp)
        {
            t.SetColor(inColor);
        }
    }

    /// <summary>
    /// Adds the ID only if absent and then rewrites the whole preference with a fresh time stamp,
    /// so each new invite moves the expiry point forward for every cached ID.
    /// </summary>
    private void SetSearchCahce(string _playerID)
    {
        JSONObject cahce = GetSearchCahceList();
        if (!cahce.HasField(_playerID))
        {
            cahce.AddField(_playerID, 1);
            JSONObject obj = new JSONObject();
            obj.AddField("time", DateTimeHelper.GetCurrentDate());
            obj.AddField("list", cahce);
            PlayerPrefs.SetString(SearchFriendPage.strFriendSearchPref, obj.ToString());
        }
    }

    /// <summary>
    /// Reads through GetSearchCahceList, so calling it can also delete an expired cache.
    /// </summary>
    public bool GetSearchCahce(string _playerID)
    {
        JSONObject cahce = GetSearchCahceList();
        if (cahce.HasField(_playerID))
        {
            return true;
        }
        return false;
    }

    public JSONObject GetSearchCahceList()
    {
        // A missing key gives an empty string and an empty JSON object, the same result callers
        // get for an expired cache.
        string friendSearchCache = PlayerPrefs.GetString(strFriendSearchPref);
        if (string.IsNullOrEmpty(friendSearchCache))
        {
            return new JSONObject();
        }
        JSONObject obj = new JSONObject(friendSearchCache);
        // TimeSpan.Days truncates, so the cache is kept until today's local midnight lies at least
        // a full 24 hours after the stored time, and is deleted from then on.
        if ((DateTimeHelper.GetLocalTime().Date.Subtract(DateTimeHelper.GetDateTime(obj["time"].str)).Days > 0))
        {
            PlayerPrefs.DeleteKey(SearchFriendPage.strFriendSearchPref);
            return new JSONObject();
        }
       
        return obj["list"];
    }

    private void SendSearchFriendRequestToServer()
    {
        ManagerConnect.Friend.SearchFriendList((_value) =>
        {
            string errorMessageKey = ManagerData.GameData.GetMessage("EventObj_Error");
            // A failed check returns without touching the saved list, the timer or the refresh
            // button.
            if (!ManagerInfo.ServerCallbackCheck(errorMessageKey, _value))
                return;

            JSONObject playerData;

            GeneralFriendInfo.FriendInfoData newfriendinfo;
            List<GeneralFriendInfo.FriendInfoData> friendList = new List<GeneralFriendInfo.FriendInfoData>();
            List<GeneralFriendInfo.FriendInfoData> friendList1 = new List<GeneralFriendInfo.FriendInfoData>();
            // Read once per response, so an expired cache is cleared before the entries are
            // sorted.
            JSONObject cahceList = GetSearchCahceList();

            for (int i = 0; i < _value["search"]["list"].Count; i++)
            {
                playerData = _value["search"]["list"][i];
                // Skips entries without playerinfo or with an empty player name, the player's own
                // ID, and anyone already a friend.
                if (!playerData.HasField("playerinfo") || string.IsNullOrEmpty(playerData["playerinfo"]["player_name"].str))
                    continue;

                if (playerData["friend_id"].str.Equals(ManagerMain.GameMain.PlayerID))
                    continue;

                if (ManagerSave.Player.GetFriend(playerData["friend_id"].str) != null)
                    continue;

                newfriendinfo = new GeneralFriendInfo.FriendInfoData();
                newfriendinfo.SetData(playerData); 
                // Already-invited players get IsInvite = 1 and are collected separately, then
                // appended after the uninvited ones; server order is kept within each group.
                if (cahceList.HasField(newfriendinfo.PlayerID))
                {
                    newfriendinfo.IsInvite = 1;
                    friendList1.Add(newfriendinfo);
                }
                else
                {
                    friendList.Add(newfriendinfo);
                }
            }
            friendList.AddRange(friendList1);
            ManagerSave.Player.SetSearchFriends(friendList);
            UIHelper.SetActive(TextRefresh, false);
            // The server's "search" time, in milliseconds, is the countdown target; when it runs
            // out the refresh label reappears and the button is enabled again.
            TimerUI.SetCountdownDateTime(DateTimeHelper.MsToDateTime(_value["search"]["time"].str), () =>
            {
                UIHelper.SetActive(TextRefresh, true);
                UIHelper.SetInteractable(ButtonRefresh, true);
            });
            RefreshFriendList();
            
            // The refresh button stays disabled until that countdown callback runs.
            UIHelper.SetInteractable(ButtonRefresh, false);
        });
    }

    private void SendSearchByIdRequestToServer(string playerID)
    {
        int NumbPlayerID;
        // The ID must be exactly nine characters that int.TryParse accepts and not the player's
        // own; for example "12345678", with eight characters, is rejected with the SearchIdError
        // message.
        if (playerID.Length != 9 || !int.TryParse(playerID, out NumbPlayerID) || playerID.Equals(ManagerMain.GameMain.PlayerID))
        {
            MessageBox.ShowMessage(ManagerData.GameData.GetMessage("Label_SearchFriend"), ManagerData.GameData.GetMessage("FriendPanel_Message_SearchIdError"));
            return;
        }

        // A player already in the saved search list is shown at once without a server request.
        GeneralFriendInfo.FriendInfoData _tempFriend = ManagerSave.Player.GetSearchFriend(playerID);
        List<GeneralFriendInfo.FriendInfoData> _allFriends = new List<GeneralFriendInfo.FriendInfoData>();
        if (_tempFriend == null)
        {
            ManagerConnect.Friend.FindFriend(playerID, (_value) =>
            {
                string errorMessageKey = ManagerData.GameData.GetMessage("EventObj_Error");
                if (!ManagerInfo.ServerCallbackCheck(errorMessageKey, _value))
                    return;

                JSONObject _friendInfo = _value["info"];
                _tempFriend = new GeneralFriendInfo.FriendInfoData();
                // An empty name or an existing friend returns without redrawing, leaving the
                // previous list on screen.
                if (string.IsNullOrEmpty(_friendInfo["playerinfo"]["player_name"].str))
                    return;

                if (ManagerSave.Player.GetFriend(playerID) != null)
                    return;

                _tempFriend.PlayerID = playerID;
                _tempFriend.SetData(_friendInfo);
                JSONObject cahceList = GetSearchCahceList();
                if (cahceList.HasField(_tempFriend.PlayerID))
                {
                    _tempFriend.IsInvite = 1;
                }
                _allFriends.Add(_tempFriend);
                ManagerSave.Player.GetAddSearchFriend(_tempFriend);
                // Only this single result is drawn, replacing the suggestion list on screen until
                // the next redraw of the saved list.
                RefreshFriendList(_allFriends);
            });
        }
        else
        {
            _allFriends.Add(_tempFriend);
            RefreshFriendList(_allFriends);
        }
    }

    private void SendAskRequestToServer(string playerID)
    {
        ManagerConnect.Friend.AskFriend(playerID, (_value) =>
        {
            string errorMessageKey = ManagerData.GameData.GetMessage("EventObj_Error");
            if (!ManagerInfo.ServerCallbackCheck(errorMessageKey, _value))
                return;
            // The ID is cached before DeleteSearch, so a later suggestion refresh flags this
            // player as invited.
            SetSearchCahce(playerID);
            DeleteSearch(playerID);
        });
    }

    private void HideList()
    {
        FriendInfoContainer.gameObject.GetComponentsInChildren(GeneralFriendPrefab, 0);
    }

    private List<GeneralFriendInfo> GeneralFriendInfos = new List<GeneralFriendInfo>();
    private void RefreshFriendList(List<GeneralFriendInfo.FriendInfoData> friendList = null)
    {
        HideList();

        // With no argument the saved search list is drawn; a passed list, such as one lookup
        // result, is drawn instead without being saved.
        var inFriendList = friendList == null ? ManagerSave.Player.GetSearchFriends() : friendList;
        // The loop indexes inFriendList by each returned row, so the helper must return no more
        // rows than the count requested.
        GeneralFriendInfos = FriendInfoContainer.gameObject.GetComponentsInChildren(GeneralFriendPrefab, inFriendList.Count);
        for (int i = 0; i < GeneralFriendInfos.Count; i++)
        {
            GeneralFriendInfos[i].Refresh(inFriendList[i], DeleteSearch, InviteFriend);
        }
    }

    public void OnInputTextEditOver()
    {
        UIAudioHelper.Play(eAudioType.Enter);
        // The own-ID check is made here first so the SearchSelf message is shown rather than the
        // general ID error.
        if (TextSearchID.text.Equals(ManagerMain.GameMain.PlayerID))
        {            
            MessageBox.ShowMessage(ManagerData.GameData.GetMessage("Label_SearchFriend"), ManagerData.GameData.GetMessage("FriendPanel_Message_SearchSelf"));
        }
        else
        {
            SendSearchByIdRequestToServer(TextSearchID.text);
        }
    }

    public void OnButtonRefreshList()
    {
        UIAudioHelper.Play(eAudioType.Enter);
        SendSearchFriendRequestToServer();
    }

    /// <summary>
    /// Used as the row's delete callback and after a successful invite; it flags the entry IsInvite
    /// = 1, hands the ID to MoveLstSearchFriend and redraws the saved list. An ID not in the search
    /// list does nothing.
    /// </summary>
    public void DeleteSearch(string playerID)
    {
        GeneralFriendInfo.FriendInfoData obj = ManagerSave.Player.GetSearchFriend(playerID);
        if (obj != null)
        {
            obj.IsInvite = 1;
            ManagerSave.Player.MoveLstSearchFriend(playerID);
            RefreshFriendList();
        }
    }

    public void InviteFriend(string playerID)
    {
        UIAudioHelper.Play(eAudioType.Enter);
        int min = 0;
        string strMin = "FriendMin";
        min = (int)ManagerData.GameData.GetParameterValue(strMin, min);

        int Add = 0;
        string strAdd = "FriendAdd";
        Add = (int)ManagerData.GameData.GetParameterValue(strAdd, Add);

        int max = 0;
        string strMax = "FriendMax";
        max = (int)ManagerData.GameData.GetParameterValue(strMax, max);

        // The slot total is FriendMin plus FriendAdd for each expansion counted in
        // PlayerFriendsExpansionCount; FriendMin 20, FriendAdd 5 and two expansions give 30.
        int TotalCount = ManagerSave.Player.PlayerFriendsExpansionCount * Add + min;

        // The request goes out directly when that total is at least the current friend count or
        // the count has reached FriendMax; 30 slots with 25 friends sends it, while 32 friends
        // under a FriendMax of 50 opens the full-list dialogs instead.
        if ((TotalCount >= ManagerSave.Player.PlayerFriendsAmount)
            || (ManagerSave.Player.PlayerFriendsAmount >= max))
        {
            SendAskRequestToServer(playerID);
        }
        else
        {
            MessageBox.ShowMessage(ManagerData.GameData.GetMessage("FriendPanel_Message_FriendFullTitle"),
                                    ManagerData.GameData.GetMessage("FriendPanel_Message_FriendFull"),
                                    () =>
                                    {
                                        string message = ManagerData.GameData.GetMessage("FriendPanel_Message_FriendOver");
                                        // The confirmation text is filled with the current total,
                                        // the total after one more expansion, the number 30 and
                                        // the player's crystal count.
                                        message = string.Format(message, TotalCount, TotalCount + Add, 30, ManagerSave.Player.PlayerCrystal);
                                        
                                        MessageBox.ShowConfirmMessage(ManagerData.GameData.GetMessage("FriendPanel_Message_FriendAddMax"),
                                                                message,(result) =>
                                        {
                                            if (result)
                                            {
                                                // Confirming only increments the expansion count
                                                // locally and sends the request; nothing is deducted
                                                // here.
                                                ManagerSave.Player.PlayerFriendsExpansionCount += 1;
                                                SendAskRequestToServer(playerID);
                                            }
                                        });
                                    });
        }
    }
}
