/*
 * Runs the main home screen, which is two rooms on a snapping scroll view. The static Instance is
 * set in Awake and cleared on destroy. Start sets up sorting, toys and the team. Scroll events
 * drive a room switch: OnDrageStart hides the dock, OnRelease records the target page, and
 * OnLearpComplete commits the room, shows the dock and starts the tutorial. Update refills a
 * server-sync flag on a timer. The button handlers open other panels.
 */
using UnityEngine;
using UnityEngine.UI;


namespace UGui
{
    public class MainGameBasePanel : MonoBehaviour
    {

        /// <summary>
        /// Left is 0 and Right is 1, matching the snap indices used by OnRelease and the room
        /// buttons.
        /// </summary>
        public enum EBaseRoom { Left, Right }

        /// <summary>
        /// Points at the last panel that ran Awake. OnDestroy sets it to null.
        /// </summary>
        public static MainGameBasePanel Instance;

        public ToyPlaceManager ToyPlaceManager;
        public TeamMembers TeamMembers;
        public ScrollSnap Scorll;
        public GameObject LeftRoom;
        public GameObject RightRoom;
        public Canvas Canvas { get; protected set; }

        public GraphicRaycaster RayCaster { get; protected set; }

        /// <summary>
        /// ToRoom is where a scroll is heading. Room becomes ToRoom only in OnLearpComplete.
        /// </summary>
        public EBaseRoom ToRoom { get; protected set; }
        public EBaseRoom Room { get; protected set; }
        public bool RoomSwitching { get; protected set; }

        /// <summary>
        /// Seconds counted since bCanSyncServer was last set false.
        /// </summary>
        float ftimestamp;
        public Image LockImage;
        public bool bCanSyncServer = true;
        /// <summary>
        /// Seconds before bCanSyncServer becomes true again.
        /// </summary>
        public float SyncTimeGap = 60;

        /// <summary>
        /// While the flag is false, time builds up until SyncTimeGap. With the default 60 the flag
        /// comes back after about 60 seconds. While the flag is true, the timer is reset to 0 every
        /// frame.
        /// </summary>
        void Update()
        {
            if (!bCanSyncServer && ftimestamp < SyncTimeGap)
            {
                ftimestamp += Time.deltaTime;
            }
            else
            {
                // Re-arms the flag and restarts the timer.
                bCanSyncServer = true;
                ftimestamp = 0;
            }
        }

        private void OnDestroy()
        {
            Instance = null;
        }

        /// <summary>
        /// Sets both rooms to Left so they match the scroll's starting page.
        /// </summary>
        private void Awake()
        {
            Instance = this;
            ToRoom = EBaseRoom.Left;
            Room = EBaseRoom.Left;

            // Uses the existing Canvas and GraphicRaycaster, or adds them, so Start can rely on
            // both.
            if (null == Canvas)
            {
                 Canvas = GetComponent<Canvas>();

                if (null == Canvas)
                {
                    Canvas = gameObject.AddComponent<Canvas>();
                }
            }

            if (null == RayCaster)
            {
                RayCaster = GetComponent<GraphicRaycaster>();

                if (null == RayCaster)
                {
                    RayCaster = gameObject.AddComponent<GraphicRaycaster>();
                }
            }

            // Makes sure the panel is active.
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Runs after Awake, so Canvas is set by now. It needs CanvasControl.Instance to exist
        /// already.
        /// </summary>
        private void Start()
        {
            // Puts this canvas on the main canvas's sorting layer at order 0.
            Canvas.overrideSorting = true;
            Canvas.sortingLayerID = CanvasControl.Instance.Canvas.sortingLayerID;
            Canvas.sortingOrder = 0;
            // Toys are refreshed first, then sorted against this canvas.
            ToyPlaceManager.RefrershAll();
            ToyPlaceManager.Resort(Canvas);

            SetTeamMembers(ManagerSave.Player.PlayerTeams.CurrentTeam.members);

            RoomSwitching = false;
            UIHelper.SetActive(LeftRoom, true);
            UIHelper.SetActive(RightRoom, true);
        }

        public void SetTeamMembers(System.Collections.Generic.List<int> inTeam)
        {
            TeamMembers.SetTeamMembers(inTeam);
        }

        /// <summary>
        /// Called when the scroll settles. It commits ToRoom and ends the switch.
        /// </summary>
        public void OnLearpComplete()
        {
            DockPanel dockpanel = CanvasControl.Instance.FindPanel<DockPanel>();

            if (null != dockpanel)
            {
                dockpanel.ShowDock(ToRoom);
            }

            // Room changes only after the dock has been shown for ToRoom.
            Room = ToRoom;
            RoomSwitching = false;
            TutorialManager mgr = Util.FrameworkManager.GetFramework<TutorialManager>();
            // Until the interactive tutorial is finished, each arrival sends the matching
            // room-show message.
            if (!mgr.IsTutorialFinished(E_TutorialFlag.Interactive))
            {
                string inMessage = (Room == EBaseRoom.Right) ? "TutorialRightRoomShow" : "TutorialLeftRoomShow";
                Util.FrameworkManager.Instance.SendMessage(inMessage);
            }

            // Every arrival in the right room asks the tutorial manager to start the interactive
            // tutorial.
            if (Room == EBaseRoom.Right)
            {
                mgr.StartTutorial(E_TutorialFlag.Interactive);
            }
        }

        /// <summary>
        /// Casts the page index straight to the enum, so page 0 is Left and page 1 is Right.
        /// </summary>
        public void OnRelease(int inPage)
        {
            ToRoom = (EBaseRoom)inPage;
        }
        /// <summary>
        /// Hides the dock and marks a switch in progress until OnLearpComplete.
        /// </summary>
        public void OnDrageStart()
        {
            DockPanel dockpanel = CanvasControl.Instance.FindPanel<DockPanel>();

            if (null != dockpanel)
            {
                dockpanel.HideDock();
            }

            RoomSwitching = true;
        }

        public void OnDragEnd()
        {
            
        }

        public void OnButtonCapsuleToyClicked()
        {
            UIAudioHelper.Play(eAudioType.Enter);

            GachaPanel panel = CanvasControl.Instance.ShowPanel<GachaPanel>("UGuiPrefabs/GachaPanel");
            panel.Refresh(true);
        }


        public void OnButtonEquipReformClicked()
        {
            UIAudioHelper.Play(eAudioType.Enter);

            EquipReformPanel inspect = CanvasControl.Instance.ShowPanel<EquipReformPanel>("UGuiPrefabs/EquipReformPanel");
            inspect.Refresh();
        }

        public void OnButtonRecipeClicked()
        {
            UIAudioHelper.Play(eAudioType.Enter);
            CanvasControl.Instance.ShowPanel<RecipesPanel>("UGuiPrefabs/RecipesPanel");

        }

        public void OnButtonMixClicked()
        {
            UIAudioHelper.Play(eAudioType.Enter);

            MixItemPanel mix =  CanvasControl.Instance.ShowPanel<MixItemPanel>("UGuiPrefabs/MixItemPanel");
            mix.Refresh();
        }

        /// <summary>
        /// The board and store buttons show only a placeholder "working" message.
        /// </summary>
        public void OnButtonBoardClicked()
        {
            UIAudioHelper.Play(eAudioType.Enter);
            MessageBoxHelper.ShowWorking();
        }

        public void OnButtonMissionClicked()
        {
            UIAudioHelper.Play(eAudioType.Enter);
            GameQuestHintPanel ghipanel = CanvasControl.Instance.ShowPanel<GameQuestHintPanel>("UGuiPrefabs/GameQuestHintPanel");
            ghipanel.SetDefaultPage((int)GameQuestHintPanel.eQuestHitPage.NPCQuest);
        }

        public void OnButtonQuestClicked()
        {
            UIAudioHelper.Play(eAudioType.Enter);

            BattleMenuPanel panel = CanvasControl.Instance.ShowPanel<BattleMenuPanel>("UGuiPrefabs/BattleMenuPanel");
            panel.SetDefaultPage((int)BattleMenuPanel.eBattleMenuPage.MainBattle);
        }

        public void OnButtonStoreClicked()
        {
            UIAudioHelper.Play(eAudioType.Enter);
            MessageBoxHelper.ShowWorking();
        }

        public void OnButtonAdentureClicked()
        {
            UIAudioHelper.Play(eAudioType.Enter);
            MapPanel panel = CanvasControl.Instance.ShowPanel<MapPanel>("UGuiPrefabs/MapPanel");
            panel.Refresh();
        }

        /// <summary>
        /// Index 1 is the right room and index 0 the left, matching EBaseRoom.
        /// </summary>
        public void OnButtonToRightRoomClicked()
        {
            UIAudioHelper.Play(eAudioType.Enter);
            Scorll.SnapToIndex(1);
        }

        public void OnButtonToLeftRoomClicked()
        {
            UIAudioHelper.Play(eAudioType.Enter);
            Scorll.SnapToIndex(0);
        }
    }
}
