/*
 * Drives one clickable location on the world map. In Awake, an Id that parses as an integer loads
 * the prefab "event/Event_<Id>" and copies each EventObj's name, event ids and current index into
 * EventGroup, then destroys the instance. CheckShowHint turns those groups into a hint icon type,
 * and Refresh pushes that hint plus the localized title and lottery count into the UI. The Active
 * setter must have been set true before a hint can show, because bHint is gated on _active.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


namespace UGui
{
	public class MapObject : MonoBehaviour
	{
		public const string LocalizeKey = "Map_Title_";

		/// <summary>
		/// Values passed to UIHelper.SetEnum on HintTypeIcon to choose the icon variant.
		/// </summary>
		const int HintDaily		= 0;
		const int HintDifficult	= 1;
		const int HintLowEvent	= 2;
		const int HintBoardLock	= 3;

		public string 			Id;
		public Sprite			SpriteActive;
		public Sprite 			SpriteDeactive;
		public Button 			ButtonObject;
		public Image			ImageObject;
		public Image			ImageTextBg;
		public Text				TextObject;
		public GameObject		Hint;
		public List<EventGroupData> EventGroup;
		public bool				bHint;
		public EnumIcon			HintTypeIcon;

		#region Unity MonoBehaviour

		bool						_active;

		void Awake()
		{
			EventGroup = new List<EventGroupData>();

			int eventId = 0;
			// A non-numeric Id such as the map panel's "Base" skips this block, so that object
			// never gets event groups or a hint.
			if (EventGroup.Count == 0 && int.TryParse(Id, out eventId))
			{
				GameObject eventObject = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("event/Event_" + Id), Vector3.zero, Quaternion.identity) as GameObject;
				EventObj[] eventObjects = eventObject.GetComponentsInChildren<EventObj>();
				foreach (EventObj obj in eventObjects)
				{
					EventGroupData groupData = new EventGroupData();
					groupData.Name		= obj.name;
					groupData.EventIDs	= obj.EventIDs;
					groupData.CurEventIndex = obj.CurEventIndex;
					EventGroup.Add(groupData);
				}
				// This runs while _active still has its default false, so bHint ends false here
				// and the real hint comes from a later Refresh.
				CheckShowHint();
				Destroy(eventObject);

			}
		}

		/// <summary>
		/// 檢查事件圖示
		/// </summary>
		public void CheckShowHint()
		{
			// Stays -1 while no group qualifies. A later group can overwrite an earlier type, but
			// Daily only fills an empty slot. For example, groups yielding Difficult then Daily
			// keep Difficult, while Daily then LowEvent ends as LowEvent.
			int iconType = -1;
			foreach (EventGroupData groupData in EventGroup)
			{
				Util.EventHelper.CheckPrerequisites(groupData);

				// Looks up the group's current event by parsing the id at CurEventIndex, so each
				// entry of EventIDs must be an integer string.
				baseEvent eventData = ManagerData.GameData.GetEvent(int.Parse(groupData.EventIDs [groupData.CurEventIndex]));

				// 如果找到的資料不是配表上沒有的ID
				if (eventData.ID != 0)
				{	
					if (Util.EventHelper.CheckEventHasDone(eventData.ID))	continue;

					// 是否有前置事件
					if (!Util.EventHelper.CheckEventPreCondition(eventData)) 				continue;

					if (eventData.LockEventStatus.Equals("1"))        iconType = HintLowEvent; 
					else
					{
						if (eventData.LockEventStatus.Equals("2"))
						{
							if(Util.EventHelper.CheckMissionStep(eventData.MarkFinishedMissionID, 2) || Util.EventHelper.CheckEventPreCondition(eventData))
							{
							iconType = HintBoardLock;
					        // Skips the kind checks below, so a board-locked event is never
					        // reclassified as Daily or Difficult.
					        continue;
							}
						}
						if (eventData.Kind == E_EventKind.MixMission 
							|| eventData.Kind == E_EventKind.Activity
							|| eventData.Kind == E_EventKind.UpdateMissionStep)
						{
							if (iconType == -1) iconType = HintDaily;
						}
						else if (eventData.Kind == E_EventKind.Reciprocation) 	iconType = HintDifficult;
					}
				}
			}
			bHint = iconType != -1 && _active;

			// When bHint is false the icon enum is left at whatever it was last set to. Only the
			// Hint object's visibility, set in Refresh, hides it.
			if (bHint) UIHelper.SetEnum(HintTypeIcon, iconType); 
		}

		/// <summary>
		/// 啟用或停用
		/// </summary>
		public bool Active
		{
			get
			{ 
				return _active;
			}
			// Keeps button interactivity, sprite choice and the text background in step with the
			// flag.
			set
			{
				_active				= value;
				UIHelper.SetInteractable(ButtonObject, _active);
				UIHelper.SetSprite(ImageObject, _active ? SpriteActive : SpriteDeactive);
				UIHelper.SetActive(ImageTextBg, _active);
			}
		}

		public void Refresh()
		{
			CheckShowHint ();
			UIHelper.SetActive(Hint, bHint);
			unitPlayer.MapEventLotteryInfo info = ManagerSave.Player.GetEventLotteryInfo(Id);
			// With no lottery info the title is followed by a trailing space. Otherwise it reads
			// like "Title 3/5" (got/max).
			string strLottery = info == null ? string.Empty : info.CurrentGotEventLottery + "/" + info.MaxEventLottery;
			TextObject.text = ManagerData.GameData.GetMessage(LocalizeKey + Id) + " " + strLottery;
		}

		#endregion
	}
}
