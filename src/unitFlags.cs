/*
 * Holds the player's progress flags in separate lists (events, battles, missions, achievements,
 * album unlocks, mixtable IDs and gift boxes) and keeps them in step with the server. SetAllFlag
 * fills every list but gift boxes from one JSON object. Each Refresh method except RefreshAlbum
 * requests one group through ManagerConnect.Info and, only after ManagerInfo.ServerCallbackCheck
 * passes, clears and rebuilds that group before running the optional callback. SendAlbum and
 * SendAchievement push local progress through ManagerConnect.Revision and fold the reply back in.
 * The lookup methods read the lists directly, and several join them with ManagerData.GameData
 * records to answer chapter, mission-kind and achievement-kind questions.
 */
using System;
using System.Collections.Generic;

public class unitFlags
{
	//旗標數據
	private List<EventFlag> listEventFlags = new List<EventFlag>();
	private List<BattleFlag> listBattleFlags = new List<BattleFlag>();
	private List<unitMission> listMissionFlags = new List<unitMission>();
	private List<GiftBoxFlag> listGiftBoxFlags = new List<GiftBoxFlag>();
	private List<unitAchievement> listAchievementFlags = new List<unitAchievement>();
	private List<AlbumFlag> listAlbumFlags = new List<AlbumFlag>();
	/// <summary>
	/// Plain integer IDs; AddMixtableFlags appends to this list without clearing it, so it can hold
	/// repeats.
	/// </summary>
	private List<int> listMixtableFlags = new List<int>();

	public unitFlags()
	{

	}

	/// <summary>
	/// 初始化旗標資訊
	/// </summary>
	public void SetAllFlag( JSONObject _value )
	{
		// Album flags are cleared through the AlbumFlags property, which returns the same list as
		// listAlbumFlags; gift box flags are left untouched.
		AlbumFlags.Clear();
		listEventFlags.Clear();
		listBattleFlags.Clear();
		listAchievementFlags.Clear();
		listMissionFlags.Clear();
		listMixtableFlags.Clear();

		for (int i = 0; i < _value["flags_album"].Count; i++)
		{
			// Entries without a kind field are skipped, so a partial album record never produces a
			// flag.
			if (_value["flags_album"][i].HasField("flags_album_kind") == false)
				continue;

			AlbumFlag Album = new AlbumFlag();
			Album.Kind = (E_OwnerKind)_value["flags_album"][i]["flags_album_kind"].IntNum;
			Album.DataID = _value["flags_album"][i]["flags_album_id"].IntNum;
			// The Contains test, which relies on AlbumFlag's equality, keeps a repeated kind and
			// ID pair from being added twice.
			if (AlbumFlags.Contains(Album) == false)
				AlbumFlags.Add(Album);
		}

		for (int i = 0; i < _value["flags_event"].Count; i++)
		{
			EventFlag tEvent = new EventFlag();
			tEvent.EventID = _value["flags_event"][i]["flags_event_id"].IntNum;
			listEventFlags.Add(tEvent);
		}

		for (int i = 0; i < _value["flags_battle"].Count; i++)
		{
			BattleFlag tBattle = new BattleFlag();
			tBattle.Init();
			tBattle.BattleID = _value["flags_battle"][i]["flags_battle_id"].IntNum;
			// The star value packs three digits, one per star, and a star counts as earned only
			// when its digit is exactly 1: 101 gives true, false, true; 110 gives true, true,
			// false; 201 gives false for the first star because 201 / 100 is 2.
			int tStarNum = _value["flags_battle"][i]["flags_battle_star"].IntNum;
			tBattle.BattleStar[0] = (tStarNum / 100 == 1);
			tBattle.BattleStar[1] = ((tStarNum / 10) % 10 == 1);
			tBattle.BattleStar[2] = (tStarNum % 10 == 1);
			listBattleFlags.Add(tBattle);
		}

		for (int i = 0; i < _value["flags_achievement"].Count; i++)
		{
			unitAchievement tAchi = new unitAchievement();
			tAchi.SetInfo(_value["flags_achievement"][i]);
			listAchievementFlags.Add(tAchi);
		}

		for (int i = 0; i < _value["flags_mission"].Count; i++)
		{
			unitMission tMission = new unitMission();
			tMission.SetInfo(_value["flags_mission"][i]);
			listMissionFlags.Add(tMission);
		}

		for( int i = 0; i < _value["flags_mixtable"].Count; ++i )
		{
			listMixtableFlags.Add( _value["flags_mixtable"][i]["flags_mixtable_id"].IntNum );
		}
	}
	/// <summary>
	/// [Connection] 化入與化出的數據Request
	/// </summary>
	public void RefreshAllFlags(Action _onFinished = null)
	{
		// Rebuilds event, battle, achievement, mission and mixtable flags from one server reply;
		// album flags are neither cleared nor read here, so they keep their current contents.
		ManagerConnect.Info.GetAllFlags(
		(JSONObject _callback) =>
		{
			string tTitle = "Flags";
			// A failed check returns before anything is cleared, so the old lists stay as they
			// were and _onFinished is not called.
			if (ManagerInfo.ServerCallbackCheck(tTitle, _callback) == false)
				return;

			listEventFlags.Clear();
			listBattleFlags.Clear();
			listAchievementFlags.Clear();
			listMissionFlags.Clear();
			listMixtableFlags.Clear();

			for (int i = 0; i < _callback["flags_event"].Count; i++)
			{
				EventFlag tEvent = new EventFlag();
				tEvent.EventID = _callback["flags_event"][i]["flags_event_id"].IntNum;
				listEventFlags.Add(tEvent);
			}

			for (int i = 0; i < _callback["flags_battle"].Count; i++)
			{
				BattleFlag tBattle = new BattleFlag();
				tBattle.Init();
				tBattle.BattleID = _callback["flags_battle"][i]["flags_battle_id"].IntNum;
				int tStarNum = _callback["flags_battle"][i]["flags_battle_star"].IntNum;
				tBattle.BattleStar[0] = (tStarNum / 100 == 1);
				tBattle.BattleStar[1] = ((tStarNum / 10) % 10 == 1);
				tBattle.BattleStar[2] = (tStarNum % 10 == 1);
				listBattleFlags.Add(tBattle);
			}

			for (int i = 0; i < _callback["flags_achievement"].Count; i++)
			{
				unitAchievement tAchi = new unitAchievement();
				tAchi.SetInfo(_callback["flags_achievement"][i]);
				listAchievementFlags.Add(tAchi);
			}

			for (int i = 0; i < _callback["flags_mission"].Count; i++)
			{
				unitMission tMission = new unitMission();
				tMission.SetInfo(_callback["flags_mission"][i]);
				listMissionFlags.Add(tMission);
			}

			for( int i = 0; i < _callback["flags_mixtable"].Count; ++i )
			{
				listMixtableFlags.Add( _callback["flags_mixtable"][i]["flags_mixtable_id"].IntNum );
			}

			if (_onFinished != null)
				_onFinished();
		});
	}

	/// <summary>
	/// [Connection] 化事件的數據Request
	/// </summary>
	public void RefreshEventFlags(Action _onFinished = null)
	{
		ManagerConnect.Info.GetFlagsEvent(
		(JSONObject _callback) =>
		{
			string tTitle = "EventFlags";
			if (ManagerInfo.ServerCallbackCheck(tTitle, _callback) == false)
				return;

			listEventFlags.Clear();
			for (int i = 0; i < _callback["flags_event"].Count; i++)
			{
                EventFlag tEvent = new EventFlag();
                tEvent.Init();
                tEvent.EventID = _callback["flags_event"][i]["flags_event_id"].IntNum;
                listEventFlags.Add(tEvent);
			}

			// The framework message goes out after the list is rebuilt and before _onFinished
			// runs.
			Util.FrameworkManager.Instance.SendMessage("RefreshEventFlags");

			if (_onFinished != null)
				_onFinished();
		});
	}


	/// <summary>
	/// [Connection] 化BattleFlag的數據Request
	/// </summary>
	public void RefreshBattleFlags(Action _onFinished = null)
	{
		ManagerConnect.Info.GetFlagsBattle(
		(JSONObject _callback) =>
		{
			string tTitle = "BattleFlags";
			if (ManagerInfo.ServerCallbackCheck(tTitle, _callback) == false)
				return;

			listBattleFlags.Clear();
			for (int i = 0; i < _callback["flags_battle"].Count; i++)
			{
				BattleFlag tBattle = new BattleFlag();
				tBattle.Init();
				tBattle.BattleID = _callback["flags_battle"][i]["flags_battle_id"].IntNum;
				int tStarNum = _callback["flags_battle"][i]["flags_battle_star"].IntNum;
				tBattle.BattleStar[0] = (tStarNum / 100 == 1);
				tBattle.BattleStar[1] = ((tStarNum / 10) % 10 == 1);
				tBattle.BattleStar[2] = (tStarNum % 10 == 1);
				listBattleFlags.Add(tBattle);
			}

			if (_onFinished != null)
				_onFinished();
		});
	}

	/// <summary>
	/// [Connection] 化MissionFlag的數據Request
	/// </summary>
	public void RefreshMissionFlags(Action _onFinished = null)
	{
		ManagerConnect.Info.GetFlagsMission(
		(JSONObject _callback) =>
		{
			string tTitle = "MissionFlags";
			if (ManagerInfo.ServerCallbackCheck(tTitle, _callback) == false)
				return;

			listMissionFlags.Clear();
			for (int i = 0; i < _callback["flags_mission"].Count; i++)
			{
				unitMission tMission = new unitMission();
				tMission.SetInfo(_callback["flags_mission"][i]);
				listMissionFlags.Add(tMission);
			}

			if (_onFinished != null)
				_onFinished();

		});
	}

	public void RefreshMixtableFlags( Action _onFinished = null )
	{
		ManagerConnect.Info.GetFlagsMixTable( delegate( JSONObject _callback )
		{
			string tTitle = "MixTable";
			if( ManagerInfo.ServerCallbackCheck( tTitle, _callback ) == false )
				return;

			// The whole mixtable list is replaced by the reply, which drops any IDs added earlier
			// through AddMixtableFlags.
			listMixtableFlags.Clear();

			for( int i = 0; i < _callback["flags_mixtable"].Count; ++i )
			{
				listMixtableFlags.Add( _callback["flags_mixtable"][i]["flags_mixtable_id"].IntNum );
			}

			if( _onFinished != null )
				_onFinished();
		} );
	}

	/// <summary>
	/// Appends the IDs found under the reply's mix array to the mixtable list, without clearing it
	/// or checking whether an ID is already present.
	/// </summary>
	public void AddMixtableFlags( JSONObject _callback )
	{
		for( int i = 0; i < _callback["mix"].Count; ++i )
		{
			listMixtableFlags.Add( _callback["mix"][i]["flags_mixtable_id"].IntNum );
		}
	}

	/// <summary>
	/// [Connection] 化AchievementFlag的數據Request
	/// </summary>
	public void RefreshAchiFlags(Action _onFinished = null)
	{
		ManagerConnect.Info.GetFlagsAchievement(
		(JSONObject _callback) =>
		{
			string tTitle = "Achi";
			if (ManagerInfo.ServerCallbackCheck(tTitle, _callback) == false)
				return;

			listAchievementFlags.Clear();
			for (int i = 0; i < _callback["flags_achievement"].Count; i++)
			{
				unitAchievement tAchi = new unitAchievement();
				tAchi.SetInfo(_callback["flags_achievement"][i]);
				listAchievementFlags.Add(tAchi);
			}

			if (_onFinished != null)
				_onFinished();
		});
	}

	/// <summary>
	/// [Connection] 化Album旗標
	/// </summary>
	public void RefreshAlbum(Action _onFinished = null)
	{
		// Merges album pairs from the reply into the existing list, adding only pairs not already
		// present; nothing is removed, and the reply is not passed through ServerCallbackCheck.
		ManagerConnect.Info.GetFlagsAlbum(
		(JSONObject _value) =>
		{
			for (int i = 0; i < _value["flags_album"].Count; i++)
			{
				if (_value["flags_album"][i].HasField("flags_album_kind") == false)
					continue;

				AlbumFlag Album = new AlbumFlag();
				Album.Kind = (E_OwnerKind)_value["flags_album"][i]["flags_album_kind"].IntNum;
				Album.DataID = _value["flags_album"][i]["flags_album_id"].IntNum;
				if (AlbumFlags.Contains(Album) == false)
					AlbumFlags.Add(Album);
			}

			if (_onFinished != null)
				_onFinished();
		});
	}

	/// <summary>
	/// [Connection] 發送新解鎖圖鑑
	/// </summary>
	public void SendAlbum(Action _onFinished = null)
	{
		// Builds an albums array of kind and ID pairs for every owned character, equip, item and
		// material that has no matching album flag yet; characters are sent with kind 1, equips 2,
		// items 3 and materials 4.
		JSONObject sendData = new JSONObject();
		sendData.AddField("albums", new JSONObject(JSONObject.Type.ARRAY));

		// counter is the index of the entry just appended, so AddField targets that new object;
		// after each append it equals the array length.
		int counter = 0;
		for (int i = 0; i < ManagerSave.Player.Characters.Count; i++)
		{
			if (listAlbumFlags.FindIndex(x => x.Kind == E_OwnerKind.Character && x.DataID == ManagerSave.Player.Characters[i].DataID) >= 0)
				continue;

			sendData["albums"].Add(new JSONObject(JSONObject.Type.OBJECT));
			sendData["albums"][counter].AddField("kind", 1);
			sendData["albums"][counter].AddField("id", ManagerSave.Player.Characters[i].DataID);
			counter++;
		}
		for (int i = 0; i < ManagerSave.Player.Equips.Count; i++)
		{
			if (listAlbumFlags.FindIndex(x => x.Kind == E_OwnerKind.Equip && x.DataID == ManagerSave.Player.Equips[i].DataID) >= 0)
				continue;

			sendData["albums"].Add(new JSONObject(JSONObject.Type.OBJECT));
			sendData["albums"][counter].AddField("kind", 2);
			sendData["albums"][counter].AddField("id", ManagerSave.Player.Equips[i].DataID);
			counter++;
		}
		for (int i = 0; i < ManagerSave.Player.Items.Count; i++)
		{
			if (listAlbumFlags.FindIndex(x => x.Kind == E_OwnerKind.Item && x.DataID == ManagerSave.Player.Items[i].DataID) >= 0)
				continue;

			sendData["albums"].Add(new JSONObject(JSONObject.Type.OBJECT));
			sendData["albums"][counter].AddField("kind", 3);
			sendData["albums"][counter].AddField("id", ManagerSave.Player.Items[i].DataID);
			counter++;
		}

		for (int i = 0; i < ManagerSave.Player.Materials.Count; i++)
		{
			if (listAlbumFlags.FindIndex(x => x.Kind == E_OwnerKind.Material && x.DataID == ManagerSave.Player.Materials[i].DataID) >= 0)
				continue;

			sendData["albums"].Add(new JSONObject(JSONObject.Type.OBJECT));
			sendData["albums"][counter].AddField("kind", 4);
			sendData["albums"][counter].AddField("id", ManagerSave.Player.Materials[i].DataID);
			counter++;
		}

		// With nothing new to report, no request is made, but _onFinished still runs so callers
		// can chain on this method either way.
		if (sendData["albums"].Count <= 0)
		{
			if (_onFinished != null)
				_onFinished();
			return;
		}

		ManagerConnect.Revision.DoAlbum(
			sendData,
			(JSONObject _value) =>
			{
				// _onFinished is not passed to RefreshAlbum, so it runs without waiting for that
				// refresh's reply.
				RefreshAlbum();
				if (_onFinished != null)
					_onFinished();
			});
	}

	/// <summary>事件旗標</summary>
	public List<EventFlag> EventFlags { get { return listEventFlags; } }
	/// <summary>戰鬥旗標</summary>
	public List<BattleFlag> BattleFlags { get { return listBattleFlags; } }
	/// <summary>任務旗標</summary>
	public List<unitMission> MissionFlags { get { return listMissionFlags; } }
	/// <summary>禮物旗標</summary>
	public List<GiftBoxFlag> GiftBoxFlags { get { return listGiftBoxFlags; } }
	/// <summary>成就旗標</summary>
	public List<unitAchievement> AchievementFlags { get { return listAchievementFlags; } }
	/// <summary>圖鑑解鎖旗標</summary>
	public List<AlbumFlag> AlbumFlags { get { return listAlbumFlags; } }

	public List<int> MixtableFlags { get { return listMixtableFlags; } }
	/// <summary>
	/// [Connection] 發送成就進度
	/// </summary>
	public void SendAchievement(int _AchievementID, int _AchievementValue, Action _onFinished = null)
	{
		JSONObject sendData = new JSONObject();
		sendData.AddField("achievement_id", _AchievementID);
		sendData.AddField("achievement_value", _AchievementValue);

		ManagerConnect.Revision.DoAchievement(
		sendData,
		(JSONObject _callback) =>
		{
			string tTitle = "Achievement";
			if (ManagerInfo.ServerCallbackCheck(tTitle, _callback) == false)
				return;

			// The reply's achievement ID picks the entry: a known flag only has CurrentValue
			// overwritten with the reply's value, while an unknown ID gets a new flag built from
			// the whole reply.
			unitAchievement tFlag = GetAchievement(_callback["flags_achievement_id"].IntNum);
			if (tFlag != null)
				listAchievementFlags.Find(x => x.DataID == _callback["flags_achievement_id"].IntNum).CurrentValue = _callback["flags_achievement_value"].IntNum;
			else
			{
				tFlag = new unitAchievement();
				tFlag.SetInfo(_callback);
				listAchievementFlags.Add(tFlag);
			}

			if (_onFinished != null)
				_onFinished();
		});
	}

    /// <summary>
    /// [Data] 根據 ID 取得成就
    /// </summary>
    public unitAchievement GetAchievement(int _ID)
    {
        return listAchievementFlags.Find(x => x.DataID == _ID);
    }

    /// <summary>
    /// Returns the same list as AchievementFlags, not a copy.
    /// </summary>
    public List<unitAchievement> AllAchievement
    {
        get
        {
            return listAchievementFlags;
        }
    }

	public BattleFlag GetBattleFlag(int _battleFlag)
	{
		return listBattleFlags.Find(x => x.BattleID == _battleFlag);
	}

	public bool HasBattleFlag(int _battleFlag)
	{
		int index = listBattleFlags.FindIndex(x => x.BattleID == _battleFlag);

		return (index >= 0);
	}

	/// <summary>
	/// For a battle already held, each entry of BattleStarArray is ORed with the matching entry of
	/// inStar, e.g. true,false,false with false,true,false gives true,true,false; inStar must be at
	/// least as long as BattleStarArray. A new battle stores the inStar array itself, not a copy.
	/// </summary>
	public void AddBattleFlag(int inID, bool[] inStar)
	{
		if (listBattleFlags.Exists(x => x.BattleID == inID))
		{
			var battle = listBattleFlags.Find(x => x.BattleID == inID);
			for (int i = 0; i < battle.BattleStarArray.Length; ++i)
				battle.BattleStarArray[i] |= inStar[i];
		}
		else
		{
			BattleFlag battle = new BattleFlag();
			battle.Init();
			battle.BattleID = inID;
			battle.BattleStar = inStar;
			listBattleFlags.Add(battle);
		}
	}

	public bool ChcekEvent(int _eventID)
	{
		bool OK = false;

		int index = listEventFlags.FindIndex(x => x.EventID.Equals(_eventID));
		if (index >= 0)
		{
			OK = true;
		}

		return OK;
	}

	/// <summary>
	/// Scans every event flag, keeps those whose game data kind is Battle, and returns the highest
	/// CharterIndex that parses as an integer, never below 1: chapters "2" and "5" give 5, while no
	/// battle events or only unparsable indexes give 1.
	/// </summary>
	public int GetMainBattleEventMaxChapterIndex()
	{
		int eventChapter = 1;

		for (int i = 0; i < listEventFlags.Count; i++)
		{
			var e = ManagerData.GameData.GetEvent(listEventFlags[i].EventID);
			if (e.Kind != E_EventKind.Battle)
				continue;

			var eChapter = 0;
			// A failed parse sets eChapter to 0, which cannot beat the starting value of 1.
			int.TryParse(e.CharterIndex, out eChapter);

			if (eChapter > eventChapter)
				eventChapter = eChapter;
		}

		return eventChapter;
	}

	public bool IsPassMainBattleEventLastStage()
	{
		var maxChapter = GetMainBattleEventMaxChapterIndex ();
		// Looks up the last-stage event of the highest chapter reached; an event ID of 0 gives
		// false.
		var passEvent = ManagerData.GameData.GetMainBattleMaxStageIndexEvent (maxChapter);

		if (passEvent.ID != 0)
		{
			// An event with BattleID 0 counts as passed only when the mission named by
			// MarkFinishedMissionID is in the mission flags with Step 1; otherwise the event's own
			// flag decides.
			if (passEvent.BattleID == 0)
			{
				// The mission list is read through ManagerSave.Flags, not through this instance's
				// field.
				var missionFlags = ManagerSave.Flags.MissionFlags;
				foreach (var m in missionFlags)
				{
					if (m.ID == passEvent.MarkFinishedMissionID)
					{
						if (m.Step == 1)
							return true;
					}
				}

				return false;
			}
			else
				return ChcekEvent (passEvent.ID);
		}

		return false;
	}

	public bool CheckBattle(int _battleID)
	{
		bool OK = false;
		int index = listBattleFlags.FindIndex(x => x.BattleID.Equals(_battleID));
		if (index >= 0)
		{
			OK = true;
		}

		return OK;
	}

	/// <summary>
	/// Appends to _result, without clearing it, every mission flag whose game data Specialty cast
	/// to int equals MissionKind; the caller must pass an allocated list.
	/// </summary>
	public void GetMissionByKind(int MissionKind, ref List<unitMission> _result)
	{
		int MCount = listMissionFlags.Count;
		for (int i = 0; i < MCount; i++)
		{
			if ((int)ManagerData.GameData.GetMission(listMissionFlags[i].ID).Specialty == MissionKind)
			{
				_result.Add(listMissionFlags[i]);
			}
		}
	}

	/// <summary>
	/// 根據用途搜尋成就清單
	/// </summary>
	/// <param name="Kind">
	/// 0-非每日任務
	/// 1-每日任務
	/// 2-全部
	/// </param>
	public void GetAchievementByKind(int Kind, ref List<unitAchievement> _result)
	{
		// Kind 0 keeps non-daily achievements, 1 keeps daily ones and any value above 1 keeps all;
		// a negative Kind acts like 0 because Kind>0 is false. Results are appended to _result,
		// which is not cleared.
		int MCount = listAchievementFlags.Count;
		for (int i = 0; i < MCount; i++)
		{
			var data = ManagerData.GameData.GetAchievement(listAchievementFlags[i].DataID);
			if (Kind > 1)
				_result.Add(listAchievementFlags[i]);
			else if (data.bDaily == (Kind>0))
				_result.Add(listAchievementFlags[i]);
		}
	}
}
