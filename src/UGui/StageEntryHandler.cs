/*
 * Drives one stage slot on the battle menu. Refresh checks an event's battle waves to choose a
 * boss, locked or normal look, and passes the event to the matching StageEntry.
 * LaunchMainBattleEvent later starts that entry's event through the shared EventObj found in
 * Awake. Refresh must run before launching, because launching reads IsBoss, IsLock and the
 * entries' StageEvent.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using SuperMap.DataModel;
using SuperMap.DataModel.Event;
using ObrivelCommon;

namespace UGui
{
	public class StageEntryHandler : MonoBehaviour
	{
		public StageEntry NormalStageEntry;
		public StageEntry BossStageEntry;

		public bool IsBoss;

		#region 戰鬥進程
		void Awake()
		{
			// A scene object named "EventManager" with an EventObj must exist when this wakes, or
			// this line throws.
			ShareEventObj = GameObject.Find("EventManager").GetComponent<EventObj>();
		}
		public int StageIndex { get; set; }

		public void Refresh(baseEvent inEvent)
		{
			this.EventData = inEvent;
			EventID = EventData.ID;
			IsLock = false;
			IsBoss = false;

			// A BattleID of 0 means the event has no battle, so the slot is shown as locked.
			if (EventData.BattleID != 0)
			{
				baseBattle battleData = ManagerData.GameData.GetBattle(EventData.BattleID);

				for (int i = 0; i < battleData.Waves.Count; i++)
				{
					// One wave with a BossIdx other than -1 is enough to mark the whole stage as a
					// boss stage.
					if (battleData.Waves[i].BossIdx != -1)
					{
						IsBoss = true;
					}
				}
			}
			else
			{
				IsLock = true;
			}

			if (IsBoss)
			{
				UIHelper.SetActive(NormalStageEntry, false);
				UIHelper.SetActive(BossStageEntry, true);

				UIHelper.SetEnum(ImageType, EnumIcon.Boss);

				BossStageEntry.SetBossStage();
				BossStageEntry.Refresh(EventData);
			}
			else if (IsLock)
			{
				// Locked stages reuse the boss entry's display.
				UIHelper.SetActive(NormalStageEntry, false);
				UIHelper.SetActive(BossStageEntry, true);

				List<unitMission> missionList = ManagerSave.Flags.MissionFlags;
				bool findStep1 = false;
				foreach (unitMission item in missionList)
				{
					// The Quest icon shows when the unlocking mission is stored at Step 1;
					// otherwise the Lock icon shows.
					if (item.ID == EventData.MarkFinishedMissionID && item.Step == 1)
					{
						UIHelper.SetEnum(ImageType, EnumIcon.Quest);
						findStep1 = true;
					}
				}
				if (!findStep1)
				{
					UIHelper.SetEnum(ImageType, EnumIcon.Lock);
				}

				BossStageEntry.SetBossStage();
				BossStageEntry.Refresh(EventData);
			}
			else
			{
				UIHelper.SetActive(NormalStageEntry, true);
				UIHelper.SetActive(BossStageEntry, false);

				NormalStageEntry.Refresh(EventData);
			}
		}

		public bool IsLock;
		EventObj ShareEventObj;

		public BattleMenuPanel BMP;
		public EnumIcon ImageType;
		public baseEvent EventData;
		public int EventID;

		public void LaunchMainBattleEvent()
		{
            baseEvent stageEvent;
            if (IsBoss || IsLock)
            {
                stageEvent = BossStageEntry.StageEvent;
            }
            else
            {
                stageEvent = NormalStageEntry.StageEvent;
            }

			// If the battle isn't ready, nothing is changed and nothing is launched.
			bool doQuest = ZalviMex.BattlePrepareHelper.IsReadyForBattle(stageEvent.BattleID);

			if(!doQuest)
			{
				return;
			}
	
			ShareEventObj.DynamicEvent = true;
			ShareEventObj.EventSceneSystem = false;
			ShareEventObj.SetEventID(stageEvent.ID);

			// A locked slot gets the travel callback, and only unlocked slots set BMP.IsExecEvent.
			if (IsLock)
			{
				ShareEventObj.DynamicAction(LockMainBattleCallBack);
			}
			else
			{
				ShareEventObj.DynamicAction(null);
			}
			if (!IsLock)
			{
				BMP.IsExecEvent = true;
			}
		}

		//石碑被鎖住
		void LockMainBattleCallBack()
		{
			BattleMenuPanel battleMenuPanel = CanvasControl.Instance.ShowPanel<BattleMenuPanel>("UGuiPrefabs/BattleMenuPanel", null);			
			baseMission mission = ManagerData.GameData.GetMission(BossStageEntry.StageEvent.MarkFinishedMissionID);
			unitMission unit = ManagerSave.Flags.MissionFlags.Find(x => x.ID == BossStageEntry.StageEvent.MarkFinishedMissionID);
			string gototagermapid;
			// A tracked mission at a step other than 1 goes to ProcessingSceneryID while its count
			// is below the requested count, and to SceneryID once it is met. An untracked mission
			// goes to SceneryID, and one at Step 1 does nothing.
			if (unit != null && unit.ID != 0 && unit.Step != 1)
			{
				if (unit.MissionCount < mission.MissionRequestCount)
				{
					gototagermapid = mission.ProcessingSceneryID;
				}
				else
				{
					gototagermapid = mission.SceneryID;
				}
			}
			else if (unit == null || unit.ID == 0)
			{
				gototagermapid = mission.SceneryID;
			}
			else
			{
				return;
			}
			MessageBox.ShowConfirmMessage(ManagerData.GameData.GetMessage("BattleMenuPanel_MainBattle"), ManagerData.GameData.GetMessage("BattleMenuPanel_RequestDoQuest"),
				result =>
				{
					if (result)
					{
						// The scene changes only after the user confirms and the map sync reports
						// success.
						ManagerConnect.SyncEnterMap.SyncMapInfo(gototagermapid,
						inResult =>
						{
							if (inResult)
							{
								ManagerTempInfo.Temp.EventCache.Set(gototagermapid);
								ManagerTempInfo.Temp.EventCache.FlagGot = true;
								ManagerMain.GameMain.ChangeScene(E_Scene.MainEvent);
								BGController.CanDrag = true;
							}
						}
						);
					}
				});			
		}
		#endregion
	}
}
