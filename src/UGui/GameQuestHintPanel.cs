/*
 * Quest hint panel that lists tracked missions by category and can send the player to a mission's
 * map. Each page maps to a mission kind for the shared QuestTrackerPage. Clicking a row picks the
 * target map from mission progress, then either closes the panel when the player is already there
 * or syncs that map and switches scenes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGui
{
	public class GameQuestHintPanel : BaseZalviMexPanel
	{	
		public enum eQuestHitPage
		{
			CharacterExploreQuest = 0,
			MainStoryQuest,
			CharacterQuest,
			NPCQuest,
		}

		public const string Name = "UGuiPrefabs/GameQuestHintPanel";

		public QuestTrackerPage TrackPage;
		public Text EmptyInfoText;
		public eQuestHitPage CurrentPage{ get; protected set;}

		public override void AfterOpen()
		{
			// Page button 0 is disabled, and its button image, page image and text are faded to
			// alpha 0.3 while keeping their RGB.
			MainBoardUi.PageButtons [0].Button.interactable = false;
			MainBoardUi.PageButtons [0].Button.image.color = new Color (MainBoardUi.PageButtons [0].Button.image.color.r, MainBoardUi.PageButtons [0].Button.image.color.g, MainBoardUi.PageButtons [0].Button.image.color.b, 0.3f);
			MainBoardUi.PageButtons [0].ImagePage.color = new Color (MainBoardUi.PageButtons [0].ImagePage.color.r, MainBoardUi.PageButtons [0].ImagePage.color.g, MainBoardUi.PageButtons [0].ImagePage.color.b, 0.3f);
			MainBoardUi.PageButtons [0].TextPage.color = new Color (MainBoardUi.PageButtons [0].TextPage.color.r, MainBoardUi.PageButtons [0].TextPage.color.g, MainBoardUi.PageButtons [0].TextPage.color.b, 0.3f);
		}

		protected override void OnStart ()
		{
			this.SetDefaultPage((int)eQuestHitPage.NPCQuest);
            UIHelper.SetText(EmptyInfoText, ManagerData.GameData.GetMessage("GameQuestHintPanel_EmptyTackerInfo"));
		}

		protected override void OnPageShow(int inPageIndex)
		{
			if (CurrentPage != (eQuestHitPage)inPageIndex)
				CurrentPage = (eQuestHitPage)inPageIndex;
			
			// Page indices follow the enum values, which run opposite to the mission kinds: page 3
			// (NPCQuest) loads kind 1, while page 0 (CharacterExploreQuest) loads kind 4.
			switch (CurrentPage) {
			case eQuestHitPage.NPCQuest:
				TrackPage.Refresh (1);
				break;
			case eQuestHitPage.CharacterQuest:
				TrackPage.Refresh (2);
				break;
			case eQuestHitPage.MainStoryQuest:
				TrackPage.Refresh (3);
				break;
			case eQuestHitPage.CharacterExploreQuest:
				TrackPage.Refresh (4);
				break;
			default:
				break;
			}
		}
		public void OnQuestTrackButtonClick(GeneralQuestTackerInfo questtrackinfo)
		{
            UIAudioHelper.Play(eAudioType.Enter);
			baseMission missiondata = ManagerData.GameData.GetMission (questtrackinfo.MissionID);
			// Missions without a SceneryID do nothing beyond the click sound.
			if (!missiondata.SceneryID.Equals (string.Empty)) {
				string gototagermapid = string.Empty;
				CanvasControl.Instance.HidePanel<GameQuestHintPanel>(null);
				unitMission MissionUnit = ManagerSave.Flags.MissionFlags.Find (x => x.ID == questtrackinfo.MissionID);

				// Progress picks the target: a count below MissionRequestCount goes to
				// ProcessingSceneryID, otherwise to SceneryID. For example, 2 of 5 goes to the
				// processing map.
				if (MissionUnit.MissionCount < missiondata.MissionRequestCount) {
					gototagermapid = missiondata.ProcessingSceneryID;
				} else {
					gototagermapid = missiondata.SceneryID;
				}

				string MapName = GameObject.Find ("EventManager") == null || GameObject.Find ("EventManager").GetComponent<EventManager> () == null ? string.Empty : GameObject.Find ("EventManager").GetComponent<EventManager> ()._SceneryName;

				if (MapName == gototagermapid) {
					// The player is already on the target map, so the panel is just closed with no
					// scene change.
					base.ClosePanel(null);
				} else {
					ManagerConnect.SyncEnterMap.SyncMapInfo (gototagermapid, (bool inResult) =>
					{
						// A failed sync leaves the panel hidden and the scene unchanged.
						if(inResult)
						{
							ManagerTempInfo.Temp.EventCache.Set(gototagermapid);
							ManagerTempInfo.Temp.EventCache.FlagGot = true;
							ManagerMain.GameMain.ChangeScene(E_Scene.MainEvent);
							BGController.CanDrag = true;
						}
					});
				}
			}
		}
	}
}
