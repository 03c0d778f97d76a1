/*
 * Shows incoming friend invitations and lets the player accept or reject them one at a time or all
 * at once. SendInviteRequestToServer fetches invites into ManagerSave.Player and RefreshInviteList
 * draws rows from that saved list. Accepts and rejects are sent to the server, and the callbacks
 * update the saved invite and friend lists before redrawing. Accepting is limited by a friend cap
 * built from FriendMin plus FriendAdd per purchased expansion; when a single accept would exceed
 * it, the player is offered an expansion instead.
 */
using System.Collections.Generic;
using UGui;
using UnityEngine;
using Util;
using UnityEngine.UI;

public class NoticeFriendPage : MonoBehaviour
{
    public GridLayoutGroup FriendInfoContainer;
    public GeneralFriendInfo GeneralFriendPrefab;
    List<GeneralFriendInfo> GeneralFriendInfos;

    public Image ImageButtonRejectAll;
    public Image ImageButtonAcceptAll;

    public Image ImageButtonAccept;
    public Image ImageButtonDelete;
    public Text TextInviteCount;
    public Button ButtonAllReject;
    public Button ButtonAllAccept;
    
    public FriendInfoPanel FriendInfoPanel;
    public bool NeedRefresh;

    //Internal
    private int MaxFriendCount = 5;
    private int MaxCount = 100;
    private int AddCount = 5;
    /// <summary>
    /// Upper bound shown in the invite counter; it stays 0 until Start reads FriendInviteMax.
    /// </summary>
    private int InviteMaxCount;

    private void Start()
    {
        MaxFriendCount = (int)ManagerData.GameData.GetParameterValue("FriendMin", MaxFriendCount);
        AddCount = (int)ManagerData.GameData.GetParameterValue("FriendAdd", AddCount);
        MaxCount = (int)ManagerData.GameData.GetParameterValue("FriendMax", MaxCount);
        InviteMaxCount = (int)ManagerData.GameData.GetParameterValue("FriendInviteMax", InviteMaxCount);

        RefreshInviteCount();
    }

    private void OnEnable()
    {
        // Redraws from saved invites only; no server request is made here.
        RefreshInviteList();
    }

    #region Public Events

    internal void SetPageColor(Color inColor)
    {
        UIHelper.SetColor(ImageButtonRejectAll, inColor);
        UIHelper.SetColor(ImageButtonAcceptAll, inColor);

        UIHelper.SetColor(ImageButtonAccept, inColor);
        UIHelper.SetColor(ImageButtonDelete, inColor);

        FriendNotienUI[] fui = FriendInfoContainer.GetComponentsInChildren<FriendNotienUI>();
        foreach (FriendNotienUI ui in fui)
        {
            ui.SetColor(inColor);
        }

    }

    #endregion Public Events

    public void SendInviteRequestToServer()
    {
        ManagerConnect.Info.GetFriend(FriendInfoPanel.eFriendInfoPage.NoticeFriend, _value =>
        {
            string sError = ManagerData.GameData.GetMessage("EventObj_Error");
            if (!ManagerInfo.ServerCallbackCheck(sError, _value)) return;

            List<GeneralFriendInfo.FriendInfoData> tempFriendInfo = new List<GeneralFriendInfo.FriendInfoData>();
            for (int i = 0; i < _value["list"].Count; i++)
            {
                JSONObject friendData = _value["list"][i];
                if (string.IsNullOrEmpty(friendData["playerinfo"]["player_name"].str))
                {
                    continue;
                }

                if (friendData["friend_id"].str.Equals(ManagerMain.GameMain.PlayerID))
                {
                    continue;
                }

                // Invites from players already in the saved friend list are skipped, as are
                // entries with no name and the player's own ID.
                if (ManagerSave.Player.GetFriend(friendData["friend_id"].str) != null)
                {
                    continue;
                }

                GeneralFriendInfo.FriendInfoData friend = new GeneralFriendInfo.FriendInfoData();
                friend.SetData(friendData);

                tempFriendInfo.Add(friend);
            }

            ManagerSave.Player.SetInviteFriends(tempFriendInfo);
            RefreshInviteList();
        });
    }

    private void SendAgreeRequestToServer(string playerID = "")
    {
        int iValue;
        // Cap used to decide how many invites fit in accept-all mode.
        int maxFriendCount = MaxFriendCount + ManagerSave.Player.PlayerFriendsExpansionCount * AddCount;
        int friendCount = ManagerSave.Player.PlayerFriendsAmount;

        List<string> friendList = new List<string>();
        if (playerID == string.Empty)
        {
            foreach (GeneralFriendInfo.FriendInfoData friend in ManagerSave.Player.PickInviteFriends(0))
            {
                // friendCount increases for every pending invite, including ones not sent, so a
                // final value above the cap means some were left out. Example: cap 20, 18 friends
                // and 4 invites sends 2 and ends at 22, which shows the full message.
                if (friend.IsFriend == 0)
                {
                    if (friendCount < maxFriendCount)
                    {
                        friendList.Add(friend.PlayerID);
                    }
                    friendCount ++;
                }
            }
        }
        else
        {
            if (playerID.Length != 9 ||
                !int.TryParse(playerID, out iValue))
            {
                return;
            }
            friendList.Add(playerID);
        }

        // The full message below is shown right away, without waiting for the server reply, and
        // can appear even when nothing was sent.
        if (friendList.Count > 0)
        {
            ManagerConnect.Friend.AgreeFriend(friendList, _value =>
            {
                string sError = ManagerData.GameData.GetMessage("EventObj_Error");
                if (!ManagerInfo.ServerCallbackCheck(sError, _value)) return;

                for (int i = 0; i < _value["list"].Count; i++)
                {
                    // Only IDs the server returns are moved from the invite list to the friend
                    // list; an ID not found among saved invites is ignored.
                    GeneralFriendInfo.FriendInfoData friend = ManagerSave.Player.RemoveInviteFriend(_value["list"][i].str);
                    if (friend != null)
                    {
                        ManagerSave.Player.GetAddFriend(friend);
                    }
                }

                RefreshInviteList();
            });
        }
        if (friendCount > maxFriendCount)
        {
            MessageBox.ShowMessage(ManagerData.GameData.GetMessage("FriendPanel_Message_FriendFullTitle"), ManagerData.GameData.GetMessage("FriendPanel_Message_FriendFull"));
        }
    }

    private void SendDisagreeRequestToServer(string playerID = "")
    {
        List<string> friendList = new List<string>();
        int iValue;
        // Reject-all collects every pending invite with IsFriend == 0; an empty list or an invalid
        // single ID sends nothing.
        if (playerID == string.Empty)
        {
            foreach (GeneralFriendInfo.FriendInfoData friend in ManagerSave.Player.PickInviteFriends(0))
            {
                if (friend.IsFriend == 0)
                {
                    friendList.Add(friend.PlayerID);
                }
            }
        }
        else
        {
            if (playerID.Length != 9 ||
                !int.TryParse(playerID, out iValue))
            {
                return;
            }
            friendList.Add(playerID);
        }

        if (friendList.Count == 0)
        {
            return;
        }

        ManagerConnect.Friend.DisagreeFriend(friendList, _value =>
        {
            string sError = ManagerData.GameData.GetMessage("EventObj_Error");
            if (!ManagerInfo.ServerCallbackCheck(sError, _value)) return;

            // Unlike accept, the IDs that were sent are removed locally rather than the IDs in the
            // server's reply.
            foreach (string id in friendList)
            {
                ManagerSave.Player.RemoveInviteFriend(id);
            }

            RefreshInviteList();
        });
    }

    #region Private Functions

    private void HideList()
    {
        FriendInfoContainer.gameObject.GetComponentsInChildren<GeneralFriendInfo>(GeneralFriendPrefab,0);
    }

    private void RefreshInviteList()
    {
        HideList();
        List<GeneralFriendInfo.FriendInfoData> friends = ManagerSave.Player.PickInviteFriends(0);
        GeneralFriendInfos = FriendInfoContainer.gameObject.GetComponentsInChildren<GeneralFriendInfo>(GeneralFriendPrefab, friends.Count);
        for (int i = 0; i < GeneralFriendInfos.Count; i++)
        {
            GeneralFriendInfos[i].Refresh(friends[i], RejectInvite, AcceptInvite);
        }

        UIHelper.SetInteractable(ButtonAllReject, friends.Count > 0);
        UIHelper.SetInteractable(ButtonAllAccept, friends.Count > 0);
        RefreshInviteCount();
    }

    private void RefreshInviteCount()
    {
        // The shown count is capped at InviteMaxCount; for example 12 saved invites with a maximum
        // of 10 shows 10/10.
        int count = ManagerSave.Player.InviteFriendsAmount < InviteMaxCount ?  ManagerSave.Player.InviteFriendsAmount : InviteMaxCount;
        TextInviteCount.SetText(string.Format("{0}/{1}", count, InviteMaxCount));
    }
    #endregion Private Functions

    #region On Button Events

    public void OnButtonAllAccept()
    {
        UIAudioHelper.Play(eAudioType.Enter);
        SendAgreeRequestToServer(string.Empty);
    }

    public void OnButtonAllReject()
    {
        UIAudioHelper.Play(eAudioType.Enter);
        SendDisagreeRequestToServer(string.Empty);
    }

    public void RejectInvite(string playerID)
    {
        UIAudioHelper.Play(eAudioType.Enter);
        SendDisagreeRequestToServer(playerID);
    }
    public void AcceptInvite(string playerID)
    {
        UIAudioHelper.Play(eAudioType.Enter);
        // A single accept goes through only while the current friend total is below the cap;
        // otherwise the expansion dialog is shown.
        if (ManagerSave.Player.PlayerFriendsAmount < MaxFriendCount + ManagerSave.Player.PlayerFriendsExpansionCount * AddCount)
        {
            SendAgreeRequestToServer(playerID);
        }
        else
        {
            OnButtonAddFriendCount();
        }
    }
    private void OnButtonAddFriendCount()
    {
        UIAudioHelper.Play(eAudioType.Enter);

        // This compares the expanded total against FriendMax.
        int maxFriendCount = MaxFriendCount + ManagerSave.Player.PlayerFriendsExpansionCount * AddCount;
        // When the current cap is already at or above FriendMax, only a notice is shown and no
        // expansion is offered.
        if (maxFriendCount >= MaxCount)
        {
            MessageBox.ShowMessage(ManagerData.GameData.GetMessage("FriendPanel_Message_FriendAddMax"), ManagerData.GameData.GetMessage("FriendPanel_Message_FriendAddOver"));
        }
        else
        {
            string message = ManagerData.GameData.GetMessage("FriendPanel_Message_FriendOver");
            // The format arguments are the current total, total plus one step, a fixed 30, and the
            // player's crystals.
            message = string.Format(message, maxFriendCount, maxFriendCount + AddCount, 30, ManagerSave.Player.PlayerCrystal);

            MessageBox.ShowConfirmMessage(ManagerData.GameData.GetMessage("FriendPanel_Message_FriendAddMax"), message, result =>
            {
                if (result)
                {
                    // Confirming only raises the saved expansion count; the invite is not sent
                    // again, so the player has to accept it again.
                    ManagerSave.Player.PlayerFriendsExpansionCount++;
                }
            });
        }

    }

    #endregion On Button Events
}
