/*
 * Drives the main game's dock: slide-in button panels for the left and right rooms, an options
 * tray, and badge counters for achievements, mail, daily achievements and friend invitations.
 * ShowDock and HideDock pick which Animator to play from DockRoom. RefreshInteractiveCount also
 * branches on DockRoom, so it must be set before counts are refreshed. Update polls the server for
 * notify tips every SyncTimeGap seconds and redraws the mail and friend badges every frame from
 * ManagerSave data. Button handlers open other panels through CanvasControl. The achievement
 * handlers first reload achievement flags from the server when MainGameBasePanel allows a sync.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UGui
{
    public class DockPanel : BaseUiPanel
    {
        /// <summary>
        /// Play is called with ToString() of these values, so the Animator controllers need states
        /// named exactly GoToOn, GoToOff, On and Off.
        /// </summary>
        public enum EDockPanelState
        {
            GoToOn = 0,
            GoToOff = 1,
            On = 2,
            Off = 3
        }

        /// <summary>
        /// Slot indexes into NotifyImages and NotifyTextCounts. Slots 2 (daily achievements) and 3
        /// (friend invitations) are addressed by raw number instead.
        /// </summary>
        public enum E_DockNotify
        {
            Achievement,
            Mail,
        }

        public const string Name = "UGuiPrefabs/DockPanel";

        /// <summary>
        /// Animator of the options tray that OnButtonOptionClicked opens and closes.
        /// </summary>
        public Animator AnimatorBottom;

        /// <summary>
        /// Slides in the buttons shown while DockRoom is Left.
        /// </summary>
        public Animator AnimatorRight;

        /// <summary>
        /// Slides in the buttons shown while DockRoom is Right.
        /// </summary>
        public Animator AnimatorLeft;

        /// <summary>
        /// Active only while the options tray is open; OptionOn sets it.
        /// </summary>
        public Button ButtonBg;

        public Button ButtonOption;

        public EnumIcon OptionEnum;

        public Image ImageAwardCount;

        public Image ImageFeedCount;

        public Image ImageWalkCount;

        public Text TextAwardCount;

        public Text TextFeedCount;

        public Text TextWalkCount;

        public CountNumberUI CountAwardUi;

        public CountNumberUI CountFeedUi;

        public CountNumberUI CountWalkUi;

        public FocusEffectUI FocusEffectAward;

        public FocusEffectUI FocusEffectFeed;

        public FocusEffectUI FocusEffectWalk;

        public TimerUI FeedTimerUi;

        public TimerUI WalkTimerUi;

        public TimerUI AwardTimerUi;

        /// <summary>
        /// Parallel badge lists indexed by slot: 0 achievements, 1 mail, 2 daily achievements, 3
        /// friend invitations. Both need at least four entries, and NotifyTextCounts needs at least
        /// as many as NotifyImages.
        /// </summary>
        public List<Image> NotifyImages;
        public List<Text> NotifyTextCounts;
        private bool _optionOn;

        /// <summary>
        /// The room the dock is laid out for. Left uses AnimatorRight and the tray; Right uses
        /// AnimatorLeft and shows the interaction timers.
        /// </summary>
        private MainGameBasePanel.EBaseRoom _dockRoom;

        /// <summary>
        /// Seconds between the server notify-tip checks made in Update.
        /// </summary>
        public float SyncTimeGap = 30f;
        /// <summary>
        /// Adds up frame time toward SyncTimeGap. Starting at 29 with the default gap of 30, the
        /// first check runs about one second after updates begin, then about every 30 seconds.
        /// </summary>
        private float ftimestamp = 29f;

        public bool IsShow { get; protected set; }

        /// <summary>
        /// Setting it also switches OptionEnum to sprite 1 when open or 0 when closed, and shows
        /// ButtonBg only while open. It plays no tray animation.
        /// </summary>
        public bool OptionOn
        {
            get { return _optionOn; }
            set
            {
                _optionOn = value;
                UIHelper.SetEnum(OptionEnum, _optionOn ? 1 : 0 );
                UIHelper.SetActive(ButtonBg, _optionOn);
            }
        }

        public MainGameBasePanel.EBaseRoom DockRoom
        {
            get { return _dockRoom; }
            set
            {
                _dockRoom = value;
            }
        }

        /// <summary>
        /// Opens in the Left layout: the right buttons slide in, the left ones snap off, the tray
        /// closes and all badges clear. DockRoom is set before RefreshInteractive so the count
        /// refresh takes the Left branch. The daily badge is drawn once the flags return, and
        /// friend invitations are fetched only when the stored amount is zero.
        /// </summary>
        public override void AfterOpen()
        {
            AnimatorRight.Play(EDockPanelState.GoToOn.ToString());

            AnimatorLeft.Play(EDockPanelState.Off.ToString());

            OptionOn = false;

            DockRoom = MainGameBasePanel.EBaseRoom.Left;

            IsShow = true;
            HideAllNotifyTipImage();

            RefreshInteractive(false);

            ManagerSave.Flags.RefreshAchiFlags(() => { RefreshDailyAchiTips(); });

            if (ManagerSave.Player.InviteFriendsAmount == 0)
            {
                GetInviteFriend();                
            }
        }

        #region Show, Hide

        /// <summary>
        /// Does nothing while already hidden. In the Left layout an open tray is closed first (flag
        /// flipped, tray slid off), then the right buttons slide off. In the Right layout only the
        /// left buttons slide off.
        /// </summary>
        public void HideDock()
        {
            if (!IsShow) return;

            if (DockRoom == MainGameBasePanel.EBaseRoom.Left)
            {
                if (OptionOn)
                {
                    OptionOn = !OptionOn;
                    AnimatorBottom.Play(EDockPanelState.GoToOff.ToString());
                }

                AnimatorRight.Play(EDockPanelState.GoToOff.ToString());
            }
            else
            {
                AnimatorLeft.Play(EDockPanelState.GoToOff.ToString());
            }

            IsShow = false;
        }

        /// <summary>
        /// Switches to the given room, Left by default. The incoming side plays GoToOn, the other
        /// side and the tray snap to Off, and the tray flag is reset. Left clears all badges, then
        /// recounts both achievement badges. Right sets DockRoom before RefreshInteractive(false),
        /// so the timers show and the counts are set directly.
        /// </summary>
        public void ShowDock(MainGameBasePanel.EBaseRoom inDockRoom = MainGameBasePanel.EBaseRoom.Left)
        {
            if (inDockRoom == MainGameBasePanel.EBaseRoom.Left)
            {
                AnimatorRight.Play(EDockPanelState.GoToOn.ToString());

                // The tray is snapped to Off only when its GameObject is active.
                if (AnimatorBottom.gameObject.activeSelf)
                    AnimatorBottom.Play(EDockPanelState.Off.ToString());

                AnimatorLeft.Play(EDockPanelState.Off.ToString());

                OptionOn = false;

                DockRoom = MainGameBasePanel.EBaseRoom.Left;

                HideAllNotifyTipImage();

                RefreshAchievementTips();
            }
            else
            {
                AnimatorRight.Play(EDockPanelState.Off.ToString());

                if (AnimatorBottom.gameObject.activeSelf)
                    AnimatorBottom.Play(EDockPanelState.Off.ToString());

                AnimatorLeft.Play(EDockPanelState.GoToOn.ToString());

                OptionOn = false;

                DockRoom = MainGameBasePanel.EBaseRoom.Right;

                RefreshInteractive(false);
            }

            IsShow = true;
        }
        #endregion

        #region Refresh Data
        /// <summary>
        /// Redraws the counts, then starts countdowns for walking and feeding while they are
        /// unavailable. Each countdown's callback reruns RefreshInteractiveCount with the same
        /// flag.
        /// </summary>
        public void RefreshInteractive(bool inUpdateCount = true)
        {
            var data = ManagerSave.Player.InteractiveData;
            RefreshInteractiveCount(inUpdateCount);

            if (!data.Walkable)
            {
                // Walking waits for its cooldown when walks remain and a cooldown is running:
                // WalkCount 2 with LeftWalkCd 10 uses WalkCdTime. With WalkCount 0 it waits for
                // ResetTime.
                var dateTime = data.WalkCount > 0 && data.LeftWalkCd > 0 ? data.WalkCdTime : data.ResetTime;
                WalkTimerUi.SetCountdownDateTime(dateTime, () => RefreshInteractiveCount(inUpdateCount));
            }

            if (!data.Feedable)
            {
                // Feeding always waits for the shared reset time.
                var dateTime = data.ResetTime;
                FeedTimerUi.SetCountdownDateTime(dateTime, () => RefreshInteractiveCount(inUpdateCount));
            }
        }

        /// <summary>
        /// Only the Right layout shows timers: walk and feed when unavailable, and award when
        /// unavailable while AwardCount is above zero. There, inUpdateCount chooses UpdateNumber
        /// over SetNumber. The Left layout hides the walk and feed timers, sets counts directly and
        /// leaves the award timer as it was.
        /// </summary>
        public void RefreshInteractiveCount(bool inUpdateCount = true)
        {            
            var data = ManagerSave.Player.InteractiveData;

            if (DockRoom == MainGameBasePanel.EBaseRoom.Right)
            {
                UIHelper.SetActive(WalkTimerUi, !data.Walkable);
                UIHelper.SetActive(FeedTimerUi, !data.Feedable);
                UIHelper.SetActive(AwardTimerUi, !data.Awardable && data.AwardCount > 0);

                if (inUpdateCount)
                {
                    CountAwardUi.UpdateNumber(data.AwardCount);
                    CountFeedUi.UpdateNumber(data.FeedCount);
                    CountWalkUi.UpdateNumber(data.WalkCount);
                }
                else
                {
                    CountAwardUi.SetNumber(data.AwardCount);
                    CountFeedUi.SetNumber(data.FeedCount);
                    CountWalkUi.SetNumber(data.WalkCount);
                }
            }
            else
            {
                UIHelper.SetActive(WalkTimerUi, false);
                UIHelper.SetActive(FeedTimerUi, false);

                CountAwardUi.SetNumber(data.AwardCount);
                CountFeedUi.SetNumber(data.FeedCount);
                CountWalkUi.SetNumber(data.WalkCount);
            }
        }

        #endregion

        #region Button Clicks
        public void OnButtonOptionClicked()
        {
            UIAudioHelper.Play(eAudioType.Enter);
            // The animation is chosen from the state before the toggle, so Play must come before
            // the flip: closed plays GoToOn, open plays GoToOff.
            AnimatorBottom.Play(OptionOn ? EDockPanelState.GoToOff.ToString() : EDockPanelState.GoToOn.ToString());
            OptionOn = !OptionOn;
        }

        public void OnButtonMailboxClicked()
        {
            UIAudioHelper.Play(eAudioType.Enter);
            var ui = CanvasControl.Instance.ShowPanel<MailBoxPanel>("UGuiPrefabs/MailboxPanel");
            ui.Refresh();
        }

        public void OnButtonAchievemntClicked()
        {
            UIAudioHelper.Play(eAudioType.Enter);
            // When a sync is allowed, the flag is cleared and the panel opens only after the
            // achievement flags return from the server. Later clicks open it at once until
            // bCanSyncServer is set back to true.
            if (MainGameBasePanel.Instance.bCanSyncServer)
            {
                MainGameBasePanel.Instance.bCanSyncServer = false;
                ManagerSave.Flags.RefreshAchiFlags(() =>
                {
                    var ui = CanvasControl.Instance.ShowPanel<AchievementPanel>("UGuiPrefabs/AchievementPanel");
                    if (ui)
                        ui.ShowGeneralAchievement();
                });
            }
            else
            {
                var ui = CanvasControl.Instance.ShowPanel<AchievementPanel>("UGuiPrefabs/AchievementPanel");
                if (ui != null)
                {
                    ui.ShowGeneralAchievement();
                }
            }
        }

        public void OnButtonDailyAchievemntClicked()
        {
            UIAudioHelper.Play(eAudioType.Enter);
            // Uses the same sync gate as OnButtonAchievemntClicked, but opens the daily page.
            if (MainGameBasePanel.Instance.bCanSyncServer)
            {
                MainGameBasePanel.Instance.bCanSyncServer = false;
                ManagerSave.Flags.RefreshAchiFlags(() =>
                {
                    var ui = CanvasControl.Instance.ShowPanel<AchievementPanel>("UGuiPrefabs/AchievementPanel");
                    if (ui)
                        ui.ShowDaliyAchievement();
                });
            }
            else
            {
                var ui = CanvasControl.Instance.ShowPanel<AchievementPanel>("UGuiPrefabs/AchievementPanel");
                if (ui != null)
                {
                    ui.ShowDaliyAchievement();
                }
            }
        }

        public void OnButtonBackpackClicked()
        {
            UIAudioHelper.Play(eAudioType.Enter);
            var ui = CanvasControl.Instance.ShowPanel<BackpackPanel>("UGuiPrefabs/BackpackPanel");

            if (ui != null)
            {
                ui.ShowPage(BackpackPanel.eBackpackPage.Equip);
            }
        }

        public void OnButtonSettingClicked()
        {
            UIAudioHelper.Play(eAudioType.Enter);
            MessageBoxHelper.ShowWorking();
        }

        public void OnButtonSnExchangeClicked()
        {
            UIAudioHelper.Play(eAudioType.Enter);
            MessageBoxHelper.ShowWorking();
        }

        public void OnButtonAccountBindClicked()
        {
            UIAudioHelper.Play(eAudioType.Enter);
            MessageBoxHelper.ShowWorking();
        }

        public void OnButtonLoginRewardClicked()
        {
            UIAudioHelper.Play(eAudioType.Enter);
            var ui = CanvasControl.Instance.ShowPanel<DailyLoginRewardPanel>("UGuiPrefabs/DailyLoginRewardPanel");
            ui.Refresh();
        }

        public void OnButtonFriendsClicked()
        {
            UIAudioHelper.Play(eAudioType.Enter);
            var ui = CanvasControl.Instance.ShowPanel<FriendInfoPanel>("UGuiPrefabs/FriendInfoPanel");
            ui.SetDefaultPage((int)FriendInfoPanel.eFriendInfoPage.NoticeFriend);
        }

        public void OnButtonAnnouncementClicked()
        {
            UIAudioHelper.Play(eAudioType.Enter);
            MessageBoxHelper.ShowWorking();
        }

        /// <summary>
        /// Room switches are forwarded to MainGameBasePanel and ignored when it has no instance.
        /// </summary>
        public void OnButtonToRightRoomClicked()
        {
            if (MainGameBasePanel.Instance != null)
            {
                MainGameBasePanel.Instance.OnButtonToRightRoomClicked();
            }
        }

        public void OnButtonToLeftRoomClicked()
        {
            if (MainGameBasePanel.Instance != null)
            {
                MainGameBasePanel.Instance.OnButtonToLeftRoomClicked();
            }
        }
        #endregion

        /// <summary>
        /// Hides every badge image and its count text. NotifyTextCounts is read with the same i, so
        /// it must be at least as long as NotifyImages.
        /// </summary>
        void HideAllNotifyTipImage()
        {
            for (int i = 0; i < NotifyImages.Count; i++)
            {
                NotifyImages[i].gameObject.SetActive(false);
                NotifyTextCounts[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Redraws the mail and friend badges every frame. When the timer reaches SyncTimeGap, it
        /// asks the server for notify tips with RefreshNotifyTipsImage as the callback, restarts
        /// from zero and recounts both achievement badges.
        /// </summary>
        private void Update()
        {
            if (ftimestamp < SyncTimeGap)
            {
                ftimestamp += Time.deltaTime;
            }
            else
            {
                ManagerMain.GameMain.CheckNotifyTips(RefreshNotifyTipsImage);
                ftimestamp = 0;
                RefreshAchievementTips();
            }
            RefreshNotifyTipsImage();
        }

        public void RefreshAchievementTips()
        {
            RefreshDailyAchiTips();
            RefreshGeneralAchiTips();
        }

        /// <summary>
        /// Counts daily achievements not yet at Reward status, including ones with no saved record,
        /// and shows the count in slot 2 capped at 99: 120 open dailies show 99. With none, only
        /// the badge image is hidden.
        /// </summary>
        public void RefreshDailyAchiTips()
        {
            int pAchievementCnt = 0;

            List<baseAchievement> datas = ManagerData.GameData.GetDailyAchievement();
            foreach (baseAchievement data in datas)
            {
                unitAchievement unit = ManagerSave.Flags.GetAchievement(data.ID);
                if (unit == null || unit != null && unit.Status != (byte)baseAchievement.eAchiStatus.Reward )
                {
                    pAchievementCnt++;
                }
            }

            if (pAchievementCnt > 0)
            {
                if (pAchievementCnt > 99)
                    pAchievementCnt = 99;
                UIHelper.SetActive(NotifyImages[2], true);
                UIHelper.SetActive(NotifyTextCounts[2], true);
                UIHelper.SetText(NotifyTextCounts[2], pAchievementCnt.ToString());
            }
            else
                UIHelper.SetActive(NotifyImages[2], false);
        }

        /// <summary>
        /// Counts saved achievements at Recieve status whose definition has a nonzero ID and is not
        /// daily. The count goes to the Achievement slot, capped at 99.
        /// </summary>
        public void RefreshGeneralAchiTips()
        {
            int pAchievementCnt = 0;

            foreach (var data in ManagerSave.Flags.AllAchievement)
            {
                baseAchievement pAchiData = ManagerData.GameData.GetAchievement(data.DataID);
                //遍歷所有達成條件且沒領取的成就
                if ((pAchiData.ID != 0) && (pAchiData.bDaily == false) && (data.Status == (byte)baseAchievement.eAchiStatus.Recieve))
                {
                    pAchievementCnt++;
                }
            }

            if (pAchievementCnt > 0)
            {
                if (pAchievementCnt > 99)
                    pAchievementCnt = 99;
                UIHelper.SetActive(NotifyImages[(int)E_DockNotify.Achievement], true);
                UIHelper.SetActive(NotifyTextCounts[(int)E_DockNotify.Achievement], true);
                UIHelper.SetText(NotifyTextCounts[(int)E_DockNotify.Achievement], pAchievementCnt.ToString());
            }
            else
                UIHelper.SetActive(NotifyImages[(int)E_DockNotify.Achievement], false);
        }

        /// <summary>
        /// The loop runs once per notify tip, and each pass redraws the friend and mail badges, so
        /// an empty NotifyTips list leaves both badges untouched.
        /// </summary>
        private void RefreshNotifyTipsImage()
        {
            int pLength = ManagerSave.Player.NotifyTips.Count;
            for (int i = 0; i < pLength; ++i)
            {
                // ButtonFriends
                if (ManagerSave.Player.NotifyTips[i].FunctionName.Equals("friend_ask") && ManagerSave.Player.NotifyTips[i].Count > 0)
                {
                    // Zeroing the tip's count makes the friend fetch run once per new friend_ask
                    // tip rather than every frame.
                    ManagerSave.Player.NotifyTips[i].Count = 0;
                    GetInviteFriend();
                }
                
                // The friend invitation count goes to slot 3 without the 99 cap the other badges
                // use.
                if (ManagerSave.Player.InviteFriendsAmount > 0)
                {
                    UIHelper.SetActive(NotifyImages[3], true);
                    UIHelper.SetActive(NotifyTextCounts[3], true);
                    UIHelper.SetText(NotifyTextCounts[3], ManagerSave.Player.InviteFriendsAmount.ToString());
                }
                else
                    UIHelper.SetActive(NotifyImages[3], false);

                // ButtonMailbox
                int length = ManagerSave.Player.Mails.Count;
                // The mail badge is capped at 99: 150 mails show 99.
                if (length > 0)
                {
                    if (length > 99)
                        length = 99;
                    UIHelper.SetActive(NotifyImages[(int)E_DockNotify.Mail], true);
                    UIHelper.SetActive(NotifyTextCounts[(int)E_DockNotify.Mail], true);
                    UIHelper.SetText(NotifyTextCounts[(int)E_DockNotify.Mail], length.ToString());
                }
                else
                    UIHelper.SetActive(NotifyImages[(int)E_DockNotify.Mail], false);
            }
        }

        /// <summary>
        /// Requests the NoticeFriend list. If ServerCallbackCheck accepts the reply, every entry
        /// with a player name that is neither the current player nor already a friend is stored as
        /// an invitation. A rejected reply leaves the stored invitations unchanged.
        /// </summary>
        private void GetInviteFriend()
        {
            ManagerConnect.Info.GetFriend(FriendInfoPanel.eFriendInfoPage.NoticeFriend, (_value) => {
                string _str = ManagerData.GameData.GetMessage("EventObj_Error");
                if (!ManagerInfo.ServerCallbackCheck(_str, _value))
                {
                    return;
                }

                JSONObject playerList;
                GeneralFriendInfo.FriendInfoData data;
                List<GeneralFriendInfo.FriendInfoData> noticeFriends = new List<GeneralFriendInfo.FriendInfoData>();
                for (int i = 0; i < _value["list"].Count; i++)
                {
                    playerList = _value["list"][i];
                    if (string.IsNullOrEmpty(playerList["playerinfo"]["player_name"].str))
                    {
                        continue;
                    }

                    if (playerList["friend_id"].str.Equals(ManagerMain.GameMain.PlayerID))
                    {
                        continue;
                    }

                    if (ManagerSave.Player.GetFriend(playerList["friend_id"].str) != null)
                    {
                        continue;
                    }

                    data = new GeneralFriendInfo.FriendInfoData();
                    data.SetData(playerList);
                    noticeFriends.Add(data);
                }

                ManagerSave.Player.SetInviteFriends(noticeFriends);
            });
        }
    }
}
