/*
 * Hosts the three friend pages in one panel and activates the page object that matches the index
 * the base panel passes to OnPageShow. It also keeps the pages in step with the server through two
 * timers driven from Update. A 600-second timer triggers a friend list request. A 60-second timer
 * scans the player's notify tips for friend changes, but it only advances while the 600-second
 * timer has not expired. A page that is not enabled at sync time gets NeedRefresh set instead of a
 * request, and time spent disabled is added to both timers on enable so they catch up.
 */
using System;
using UnityEngine;
using UGui;

public class FriendInfoPanel : BaseZalviMexPanel
{
    public const string Name = "UGuiPrefabs/FriendInfoPanel";
    public const int PetTeamId = 3;

    public enum eFriendInfoPage
    {
        NoticeFriend,
        SearchFriend,
        MyFriend
    }

    public eFriendInfoPage Currentpage
    {
        get;
        protected set;
    }

    public MyFriendPage MyFriendPage;
    public SearchFriendPage SearchFriendPage;
    public NoticeFriendPage NoticeFriendPage;

    /// <summary>
    /// Seconds between friend list syncs; the counter starts at 599, so the first sync fires about
    /// one second after the panel starts updating.
    /// </summary>
    private float DataSyncTimeGap = 600;
    private float dataFtimestamp = 599;
    /// <summary>
    /// Seconds between tip scans; starting at 59 likewise makes the first scan run within roughly a
    /// second.
    /// </summary>
    private float SyncTimeGap = 60;
    private float ftimestamp = 59;
    /// <summary>
    /// Holds default(DateTime) until the first disable, so the first OnEnable adds a very large gap
    /// and pushes both timers past their thresholds.
    /// </summary>
    private DateTime DisableTime;

    void OnEnable()
    {
        SetPageButtonHintActive(eFriendInfoPage.NoticeFriend, ManagerSave.Player.InviteFriendsAmount > 0);
        // DisableTime minus Now is negative after a normal pause, so Abs turns it into elapsed
        // seconds. Example: hidden for 45 s with dataFtimestamp at 100 gives 145.
        float i = (float)Math.Abs((DisableTime - DateTime.Now).TotalSeconds);
        dataFtimestamp += i;
        ftimestamp += i;
    }

    void OnDisable()
    {
        DisableTime = DateTime.Now;
    }

    void Update()
    {
        // The tips timer is nested, so on the frame the sync timer rolls over, the tips timer
        // neither advances nor fires.
        if (dataFtimestamp < DataSyncTimeGap)
        {
            dataFtimestamp += Time.deltaTime;
            if (ftimestamp < SyncTimeGap)
            {
                ftimestamp += Time.deltaTime;
            }
            else
            {
                CheckNewTips();
                ftimestamp = 0;
            }
        }
        else
        {
            // Reset before the request, so the next sync comes 600 s later whatever the request
            // returns.
            dataFtimestamp = 0;
            if (MyFriendPage.enabled)
            {
                MyFriendPage.SendFriendListRequestToServer();
            }
            else
            {
                MyFriendPage.NeedRefresh = true;
            }
        }
    }

    public void SetPageButtonHintActive(eFriendInfoPage _page,bool _active)
    {
        // Enum values 0 to 2 index PageButtons directly; if there are fewer buttons, the hint is
        // skipped.
        if(MainBoardUi.PageButtonCount > (int)_page)
        {
            MainBoardUi.PageButtons[(int)_page].SetPageButtonHintActive(_active);
        }
    }

    void CheckNewTips()
    {
        var list = ManagerSave.Player.NotifyTips;
        int _count = list.Count;
        for (int i = 0; i < _count; i++)
        {
            if (list[i].FunctionName.Equals("friend_ask"))
            {
                // The hint follows InviteFriendsAmount, not this tip's Count; the tip's Count only
                // decides whether invites are refetched. Each matching entry sends its own
                // request.
                SetPageButtonHintActive(eFriendInfoPage.NoticeFriend, ManagerSave.Player.InviteFriendsAmount > 0);
                if (list[i].Count > 0)
                {
                    if (NoticeFriendPage.enabled)
                    {
                        NoticeFriendPage.SendInviteRequestToServer();
                    }
                    else
                    {
                        NoticeFriendPage.NeedRefresh = true;
                    }
                }
            }
            if (list[i].FunctionName.Equals("friend_variation")
                && list[i].Count > 0)
            {
                if (MyFriendPage.enabled)
                {
                    MyFriendPage.SendFriendListRequestToServer();
                }
                else
                {
                    MyFriendPage.NeedRefresh = true;
                }
            }
        }
    }

    protected override void OnPageShow(int inPageIndex)
    {
        // An index outside 0 to 2 deactivates all three pages, colours none, and still stores the
        // cast value in Currentpage.
        eFriendInfoPage _page = (eFriendInfoPage)inPageIndex;
        UIHelper.SetActive(MyFriendPage, _page == eFriendInfoPage.MyFriend);
        UIHelper.SetActive(SearchFriendPage, _page == eFriendInfoPage.SearchFriend);
        UIHelper.SetActive(NoticeFriendPage, _page == eFriendInfoPage.NoticeFriend);
        switch (_page)
        {
            case eFriendInfoPage.MyFriend:
                MyFriendPage.SetPageColor(PanelColor);
                break;
            case eFriendInfoPage.SearchFriend:
                this.SearchFriendPage.SetPageColor(PanelColor);
                break;
            case eFriendInfoPage.NoticeFriend:
                this.NoticeFriendPage.SetPageColor(PanelColor);
                break;
        }
        Currentpage = _page;
    }

    protected override void OnPanelClose()
    {
        ClosePanel(null);
    }
}
