/*
 * Static helpers that read saved progress flags and the player's inventory to decide which event
 * of a group to show, and that apply a server reward response to the save while building a
 * rich-text summary. HasFlag, CheckMissionStep and HasItem each answer one question against
 * ManagerSave lists. CheckPrerequisitesCondition combines them per condition slot into 1, 0 or -1,
 * and CheckPrerequisites uses those results to pick an event and write CurEventIndex.
 * GetRewardInfo reads known JSON keys, hands them to the ManagerSave.GameSave adders, and takes
 * gained amounts from the "info" array via GetRewardCount and GetRewardCountByID.
 */
using UnityEngine;
using System;
using System.Reflection;
using UGui;
using System.Linq;
using System.Globalization;

namespace Util
{
	public class EventHelper
	{
		public EventHelper ()
		{
		}
			
		/// <summary>
		/// Finds the first mission flag with this ID and returns true only when its Step equals
		/// _step exactly; a missing flag gives false.
		/// </summary>
		public static bool CheckMissionStep(int _missionid,int _step)
		{
			int idx = -1;
			idx =ManagerSave.Flags.MissionFlags.FindIndex(x=>x.ID.Equals(_missionid));
			if(!idx.Equals(-1))
			{
				unitMission tmpMission = ManagerSave.Flags.MissionFlags[idx];
				if(tmpMission.Step ==_step)//當前mission 是否已經做完
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// True when any event flag carries this EventID, the same answer as HasFlag with the Event
		/// kind.
		/// </summary>
		public static bool CheckEventHasDone(int _eventid)
		{
			bool bret = false;
			int idx = -1;
			idx = ManagerSave.Flags.EventFlags.FindIndex(x=>x.EventID.Equals(_eventid));
			bret = !idx.Equals(-1);
			return bret;

		}
			
		/// <summary>
		/// Event and BetweenChapters both search EventFlags by EventID, Achievement searches
		/// AchievementFlags by DataID, and Mission searches MissionFlags by ID; any other kind
		/// leaves idx at -1 and returns false.
		/// </summary>
		public static bool HasFlag(E_PrerequisitesKind _kind,int _id)
		{
			bool bret = false;
			int idx = -1;
			switch (_kind)
			{
				case E_PrerequisitesKind.Event:
					idx = ManagerSave.Flags.EventFlags.FindIndex(x=>x.EventID.Equals(_id));
					break;
				case E_PrerequisitesKind.Achievement:
				idx = ManagerSave.Flags.AchievementFlags.FindIndex(x=>x.DataID.Equals(_id));
					break;
				case E_PrerequisitesKind.BetweenChapters:
					idx = ManagerSave.Flags.EventFlags.FindIndex(x=>x.EventID.Equals(_id));
					break;
				case E_PrerequisitesKind.Mission:
					idx = ManagerSave.Flags.MissionFlags.FindIndex(x=>x.ID.Equals(_id));
					break;
			}
			bret = !idx.Equals(-1);
			return bret;
		}

			

		/// <summary>
		/// Both condition slots 0 and 1 are always checked, so PrerequisitesKind and Prerequisites
		/// need at least two entries. A result of 0 (not yet decidable) counts as passing; only -1
		/// rejects.
		/// </summary>
		public  static bool CheckEventPreCondition(baseEvent inEvent)
		{

			if (CheckPrerequisitesCondition(inEvent, 0) == -1 || CheckPrerequisitesCondition(inEvent, 1) == -1)
				return false;

			return true;
		}

		public static bool IsGotCharacter(JSONObject _callback)
		{
			if (_callback.HasField("characters") && _callback["characters"].Count > 0)
			{
				return true;
			}
			return false;
		}
		#region Reward
		/// <summary>
		/// Handles each reward section in a fixed order, applying it to the save and appending text
		/// to _info. For characters the whole callback is added once, then each entry may open a
		/// CharacterDetailPanel and appends the character's name.
		/// </summary>
		public  static void GetRewardInfo(JSONObject _callback, ref string _info,  bool bShowGotCharacterPanel = true)
		{
			if (_callback.HasField("characters") && _callback["characters"].Count > 0)
			{
				ManagerSave.GameSave.AddCharacters(_callback);
				for (int i = 0; i < _callback["characters"].Count; i++)
				{
					if (bShowGotCharacterPanel)
					{
						CharacterDetailPanel next = CanvasControl.Instance.ShowPanel<CharacterDetailPanel>("UGuiPrefabs/CharacterDetailPanel", null);
						unitCharacter ch = new unitCharacter(); 
						ch.Character_SetInfo(_callback["characters"][i]["character_id"].IntNum);
						next.Refresh(ch);

					}
					_info = _info ?? string.Empty;
					baseCharacter character = ManagerData.GameData.GetCharacter(_callback["characters"][i]["character_id"].IntNum);
					_info += "<b><color=#d6462d>";
					_info +=character.Name;
					_info+= "</color></b>加入";

				}
			}
			if (_callback.HasField("equips") && _callback["equips"].Count > 0)
			{
				ManagerSave.GameSave.AddEquips(_callback);
				for (int j = 0; j < _callback["equips"].Count; j++)
				{
					baseEquip equip= ManagerData.GameData.GetEquip(_callback["equips"][j]["equip_id"].IntNum);
					_info += " 裝備：<b><color=#d6462d>";
					_info +=equip.Name;
					_info+= "</color></b>";
				}
			}
			if (_callback.HasField("items") && _callback["items"].Count > 0)
			{
				ManagerSave.GameSave.AddItems(_callback);
				for (int k = 0; k < _callback["items"].Count; k++)
				{
					baseItem item= ManagerData.GameData.GetItem(_callback["items"][k]["item_id"].IntNum);
					_info += " 道具：<b><color=#d6462d>";
					_info +=item.Name;
					_info+= "</color></b>";
					// Kind 3 with the item's ID picks its gained count from "info"; the " X n"
					// suffix is added only when that count is positive.
					int itemcount= EventHelper.GetRewardCountByID(3,item.ID,_callback);
					if(itemcount>0)
					{
						_info+=" X "+itemcount.ToString();
					}
				}
			}
			if (_callback.HasField("materials") && _callback["materials"].Count > 0)
			{
				for (int l = 0; l < _callback["materials"].Count; l++)
				{
					baseMaterial material= ManagerData.GameData.GetMaterial(_callback["materials"][l]["material_id"].IntNum);
					_info += " 素材：<b><color=#d6462d>";
					_info +=material.Name;
					_info+= "</color></b>";
					int materialcount= EventHelper.GetRewardCountByID(4,material.ID,_callback);
					if(materialcount>0)
					{
						_info+=" X "+materialcount.ToString();
					}
				}
				// Materials are saved after their names are appended, while equips and items are
				// saved before their loops.
				ManagerSave.GameSave.AddMaterials(_callback);
			}
				

			// The amount shown comes from the "info" entry of kind 5, while the "coin" field
			// itself is stored as the new PlayerCoin. For example, an info entry [5, 0, 200] with
			// coin 1500 sets PlayerCoin to 1500 and appends " 遊戲幣:200". Nothing is stored when the
			// info amount is 0 or missing.
			if (_callback.HasField("coin") )
			{
				int count=EventHelper.GetRewardCount(5,_callback);
				if(count>0)
				{
					ManagerSave.Player.PlayerCoin=_callback["coin"].IntNum;
					_info += " 遊戲幣:";
					_info += count.ToString();
				}

			}
			// Same pattern with kind 6 for crystal, 7 for points and 9 for biscuit; the biscuit
			// text has no leading space.
			if (_callback.HasField("crystal") )
			{
				int count=EventHelper.GetRewardCount(6,_callback);
				if(count>0)
				{
					ManagerSave.Player.PlayerCrystal=_callback["crystal"].IntNum;
					_info += " 水晶:";
					_info += count.ToString();
				}
			}
			if (_callback.HasField("points"))
			{
				int count=EventHelper.GetRewardCount(7,_callback);
				if(count>0)
				{
					ManagerSave.Player.PlayerCreative=_callback["points"].IntNum;
					_info += " 創意點數:";
					_info += count.ToString();
				}
			}
			if (_callback.HasField("biscuit") )
			{
				int count=EventHelper.GetRewardCount(9,_callback);
				if(count>0)
				{
					ManagerSave.Player.PlayerBiscuit=_callback["biscuit"].IntNum;
					_info += "體力:";
					_info += count.ToString();
				}
			}
			// Only the first "mix" entry is named, but AddMixtableFlags receives the whole
			// callback.
			if (_callback.HasField("mix") && _callback["mix"].Count >0 )
			{
					_info += " 獲得合成配方:";
				baseMix mix= ManagerData.GameData.GetMix(_callback["mix"][0]["flags_mixtable_id"].IntNum);
				_info +=mix.Name;
				ManagerSave.Flags.AddMixtableFlags(_callback);

			}
			// Only the first characters_exp entry's character is looked up, before
			// AddCharactersExp runs. If the level rose the text reads "升級 3 => 4"; otherwise it
			// shows afterexp minus beforeexp.
			if (_callback.HasField("characters_exp") && _callback["characters_exp"].Count > 0)
			{
				int beforelv, afterlv,beforeexp,afterexp;
				unitCharacter _character= ManagerSave.Player.FindCharacter( _callback["characters_exp"][0]["character_id"].IntNum);
				ManagerSave.GameSave.AddCharactersExp(_callback,out beforelv, out afterlv,out beforeexp,out afterexp);

				if (afterlv - beforelv >0)
				{
					_info += _character.Name+"升級 "+beforelv.ToString()+" => "+afterlv.ToString();
				}
				else
				{
					int expvalue=afterexp-beforeexp;
					_info += _character.Name+" 獲得經驗值 "+expvalue.ToString();
				}
			}

		}
		/// <summary>
		/// "info" is read as an array of triples [kind, id, count]. Returns the count of the first
		/// triple whose kind matches, or 0 when none does or "info" is absent or empty. For
		/// example, info [[5,0,200],[6,0,10]] with kind 6 returns 10.
		/// </summary>
		private static int GetRewardCount(int rewardkind,JSONObject _callback)
		{
			if (_callback.HasField("info")&& _callback["info"].Count >0 )
			{
				for (int m = 0; m < _callback["info"].Count; m++)
				{
					if(_callback["info"][m][0].IntNum==rewardkind)
					{
						return _callback["info"][m][2].IntNum;
					}
				}
			}
			return 0;
		}
		/// <summary>
		/// Same lookup, but the id in position 1 must also match.
		/// </summary>
		private static int GetRewardCountByID(int rewardkind,int reward_id,JSONObject _callback)
		{
			if (_callback.HasField("info")&& _callback["info"].Count >0 )
			{
				for (int m = 0; m < _callback["info"].Count; m++)
				{
					if(_callback["info"][m][0].IntNum==rewardkind&&_callback["info"][m][1].IntNum==reward_id)
					{
						return _callback["info"][m][2].IntNum;
					}
				}
			}
			return 0;
		}
		#endregion

		/// <summary>
		/// 用以檢查事件先決條件, 決定場景上要顯示的事件內容
		/// 每個需求可以有一個以上的先決條件
		/// </summary>
		/// <param name="_obj">Object.</param>
		public static void CheckPrerequisites(UGui.EventGroupData _obj)
		{
			// An empty group returns early and leaves CurEventIndex unchanged.
			if(_obj.EventIDs.Count<=0)
				return;
			baseEvent inEvent = ManagerData.GameData.GetEvent(int.Parse(_obj.EventIDs[0]));
			int conversationOneIdx = -1;
			int conversationTwoIdx = -1;

			int eventCount = _obj.EventIDs.Count;
			bool bdone = false;
			// A lottery event wins at once. In a multi-event group, conversations only record
			// fallback indices, while a lone conversation is selected directly. Other kinds are
			// skipped when a slot returns -1 or the event or its marked mission is already done. A
			// permanent event wins at once; otherwise a qualifying event is selected but the loop
			// continues, so the last qualifying event wins.
			for (var i = 0 ; i < eventCount ; ++i) {
				inEvent = ManagerData.GameData.GetEvent(int.Parse(_obj.EventIDs[i]));
				// An event ID of 0 is treated as absent data and skipped.
				if(inEvent.ID==0)
					continue;
				if (inEvent.Kind == E_EventKind.EventLottery) 
				{
					bdone =true;
					_obj.CurEventIndex = i;
					break;
				}
				
				if (inEvent.Kind == E_EventKind.Conversation) {

					if (_obj.EventIDs.Count > 1) {
						// conversationOneIdx records a conversation whose slots both return 0.
						// conversationTwoIdx records one where each slot is 0 or 1 and at least
						// one is 1, since the all-zero case is taken first. Later indices
						// overwrite earlier ones.
						if (EventHelper.CheckPrerequisitesCondition(inEvent, 0) == 0
						    && EventHelper.CheckPrerequisitesCondition(inEvent, 1) == 0) {
							conversationOneIdx = i;
						} else if (EventHelper.CheckPrerequisitesCondition(inEvent, 0) == 1
						           || EventHelper.CheckPrerequisitesCondition(inEvent, 0) == 0) {
							if (EventHelper.CheckPrerequisitesCondition(inEvent, 1) == 1
							    || EventHelper.CheckPrerequisitesCondition(inEvent, 1) == 0) {
								conversationTwoIdx = i;
							}
						}
					} else {
						bdone = true;
						_obj.CurEventIndex = i;
						break;
					}
				} else {

					if (CheckPrerequisitesCondition (inEvent, 0) == -1
					    || CheckPrerequisitesCondition (inEvent, 1) == -1) {
						continue;
					}
					// Battle and Activity events bypass this ChcekEvent test, but the HasFlag test
					// below still applies to them.
					if (inEvent.Kind != E_EventKind.Battle && inEvent.Kind != E_EventKind.Activity && ManagerSave.Flags.ChcekEvent (inEvent.ID)) {
						continue;
					}
					if (inEvent.Timing == E_EventTiming.IsPermanent) {
						bdone = true;
						_obj.CurEventIndex = i;
						break;
					}
					if (EventHelper.HasFlag (E_PrerequisitesKind.Event, inEvent.ID)) {
						continue;
					}
					if (EventHelper.IsMissiondone (inEvent.MarkFinishedMissionID)) {
						continue;
					}
					bdone = true;
					_obj.CurEventIndex = i;
				}
			}
			// Fallback order: a selected event, then conversationTwoIdx, then conversationOneIdx.
			// If none is set, CurEventIndex keeps its previous value; the reassigned inEvent is
			// only a local.
			if (bdone) {
				inEvent=ManagerData.GameData.GetEvent(int.Parse(_obj.EventIDs[_obj.CurEventIndex]));

			}
			else if (conversationTwoIdx != -1) {
				_obj.CurEventIndex = conversationTwoIdx;
				inEvent=ManagerData.GameData.GetEvent(int.Parse(_obj.EventIDs[_obj.CurEventIndex]));

			} else if (conversationOneIdx != -1) {
				_obj.CurEventIndex = conversationOneIdx;
				inEvent=ManagerData.GameData.GetEvent(int.Parse(_obj.EventIDs[_obj.CurEventIndex]));
			}
		}
		/// <summary>
		/// 檢查事件先決條件
		/// </summary>
		/// <returns>回傳0                  先決條件要於後續的event 觸發後才能成立
		///          回傳1                  先決條件成立 可使用
		/// 		 回傳-1                  先決條件最終無法成立                 
		/// </returns>
		/// <param name="_event">Event.</param>
		public static int CheckPrerequisitesCondition(baseEvent _event, int conditionindex)
		{
			// The zh-TW culture is used only for ParseExact, whose format is all digits.
			System.IFormatProvider provider = new System.Globalization.CultureInfo("zh-TW", true);
			// Starts at -1, so a failed check, the Achievement case and any unlisted kind all
			// return -1.
			int bret = -1;
			switch (_event.PrerequisitesKind[conditionindex])
			{
				case E_PrerequisitesKind.None:
					bret = 0;
					break;

				case E_PrerequisitesKind.Owner:
					if (EventHelper.HasItem (_event.Prerequisites [conditionindex].OwnerKind, _event.Prerequisites [conditionindex].OwnerID, _event.Prerequisites [conditionindex].OwnerValue)) {
						bret = 1;
					}
					break;
				case E_PrerequisitesKind.Event:
					// The slot's MissionID field is passed as the event ID to look up in
					// EventFlags.
					if (EventHelper.HasFlag (_event.PrerequisitesKind[conditionindex], _event.Prerequisites[conditionindex].MissionID)) {
						bret = 1;
					} 
					break;
				case E_PrerequisitesKind.Achievement:
					break;
				case E_PrerequisitesKind.DayOfWeek:
					// Weeks is indexed by ServerDay cast to int, so it must have an entry for
					// every value ServerDay can take.
					if (_event.Prerequisites[conditionindex].Weeks[(int)ManagerMain.GameMain.ServerDay])
							{
						bret = 1;
					}
					break;
				case E_PrerequisitesKind.DateTime:
					// Both bounds are 12-digit yyyyMMddHHmm strings, and a malformed one makes
					// ParseExact throw. The window is half-open: the event is active from
					// dateStart inclusive up to dateEnd exclusive, measured against
					// DateTimeHelper.DateTimeNow.
					DateTime dateStart = DateTime.ParseExact (_event.Prerequisites [conditionindex].DateStart, "yyyyMMddHHmm", provider);
					DateTime dateEnd = DateTime.ParseExact (_event.Prerequisites [conditionindex].DateEnd, "yyyyMMddHHmm", provider);

						double startserver = (DateTimeHelper.DateTimeNow - dateStart).TotalSeconds;
						double endserver = (DateTimeHelper.DateTimeNow - dateEnd).TotalSeconds;
					if (startserver >= 0d && endserver < 0d) {
						bret = 1;
					}

					break;

				case E_PrerequisitesKind.BetweenChapters:
					// Passes only after the From event flag is set and before the To event flag is
					// set.
					if (EventHelper.HasFlag (_event.PrerequisitesKind [conditionindex], _event.Prerequisites [conditionindex].BetweenEventFrom) 
						&& !EventHelper.HasFlag (_event.PrerequisitesKind [conditionindex], _event.Prerequisites [conditionindex].BetweenEventTo)) {
						bret = 1;
					}
					break;
				case E_PrerequisitesKind.Mission:
					// Requires the mission flag to exist and its Step to equal FinishedMissionStep
					// exactly.
					if(EventHelper.HasFlag (E_PrerequisitesKind.Mission, _event.Prerequisites[conditionindex].FinishedMissionID)
						&&EventHelper.CheckMissionStep(_event.Prerequisites[conditionindex].FinishedMissionID,_event.Prerequisites[conditionindex].FinishedMissionStep)){
						bret = 1;
					}
					break;
			}

			return bret;
		}

		/// <summary>
		/// Character requires Level &gt;= _value, Item requires OwnerCount &gt;= _value and
		/// Material requires Count &gt;= _value. Equip ignores _value, and any other kind returns
		/// false.
		/// </summary>
		public static bool HasItem(E_OwnerKind _kind, int _id,int _value)
		{
			bool bret = false;
			int idx = -1;
			switch (_kind)
			{
				case E_OwnerKind.Character:
					idx = ManagerSave.Player.Characters.FindIndex(x=>x.DataID.Equals(_id)&&x.Level>=_value);
					break;
				case E_OwnerKind.Equip:
					idx = ManagerSave.Player.Equips.FindIndex(x=>x.DataID.Equals(_id));
					break;
				case E_OwnerKind.Item:
					idx = ManagerSave.Player.Items.FindIndex(x=>x.DataID.Equals(_id)&&x.OwnerCount>=_value);
					break;
				case E_OwnerKind.Material:
					idx = ManagerSave.Player.Materials.FindIndex(x=>x.DataID.Equals(_id)&&x.Count>=_value);
					break;
			}
			bret = !idx.Equals(-1);
			return bret;
		}

		// mission 專用
		public static bool IsMissiondone (int _id)
		{
			// An ID of 0 means no mission is marked, so it counts as not done. Otherwise the
			// mission is done only when its flag exists with Step exactly 1.
			if (_id == 0)
				return false;
			bool bfag = EventHelper.HasFlag (E_PrerequisitesKind.Mission, _id);
			if (bfag && EventHelper.CheckMissionStep (_id, 1)) {
				return true;
			}

			return false;
		}
	}
}
