/*
 * Holds the state of a battle in progress so it can be saved and resumed: item counts and
 * cooldowns, the helper friend, each player and enemy fighter's HP, MP and buffs, lottery and drop
 * rewards, use conditions and support items. Setup or SetCache starts a session, and both call
 * Init first so every list and nested struct is freshly allocated. The Set…Cache and BattleBegin…
 * methods then fill it from live battle objects or server JSON. GetCache and SetCache write and
 * read the same "wave_info" JSON layout, while LocalData travels separately through PlayerPrefs.
 * Because NewBattleCache is a struct, each method changes only the copy it is called on.
 */
using System.Collections.Generic;
using ZalviMex;
using UnityEngine;

[System.Serializable]
public struct NewBattleCache
{
	/// <summary>
	/// Three parallel arrays indexed by item slot. They stay null until Init gives each one exactly
	/// 5 entries, and SetItemCache, GetCache and SetCache all rely on that length.
	/// </summary>
	[System.Serializable]
	public struct ItemCacheData
	{
		public int[] UseItemCount;
		public int[] TotalItemCount;
		public float[] ItemCD;

		public void Init()
		{
			UseItemCount = new int[5];
			TotalItemCount = new int[5];
			ItemCD = new float[5];
		}
	}

	/// <summary>
	/// Snapshot of one fighter slot. Empty slots keep the Init defaults, so list positions still
	/// line up with the battle's fighter order.
	/// </summary>
	[System.Serializable]
	public struct FighterCacheData
	{
		public int Hp;
		public int Mp;
		public bool UseSkillAtk;
		public E_Property eProperty;
		public Dictionary<E_SkillKind_Target,ZalviMex.SkillBuff> BuffMap;
		public Dictionary<E_SkillKind_Target,ZalviMex.SkillBuff> DebuffMap;
        public int LeaderSkillCounter;

		/// <summary>
		/// The maps are cleared in place when already allocated, or created when null. Struct
		/// copies share the same dictionary references, so clearing through one copy empties the
		/// maps that every other copy sees.
		/// </summary>
		public void Init()
		{
			Hp = Mp = 0;
			UseSkillAtk = false;
			eProperty = E_Property.None;

			if (BuffMap != null)
				BuffMap.Clear();
			else
				BuffMap = new Dictionary<E_SkillKind_Target, ZalviMex.SkillBuff>();

			if (DebuffMap != null)
				DebuffMap.Clear();
			else
				DebuffMap = new Dictionary<E_SkillKind_Target, ZalviMex.SkillBuff>();

            LeaderSkillCounter = 0;
		}
	}

	/// <summary>
	/// Describes the borrowed friend unit. GetCache saves it field by field, and SetCache restores
	/// only the fields present in the JSON.
	/// </summary>
	[System.Serializable]
	public struct HelperCacheData
	{
		public string PlayerID;
		public string PlayerName;
		public int ItsID;
		public int ItsLevel;
		public int EquipID;
		public int EquipLevel;
		public int FriendShip;
		public eFriendType FriendType;

		public void Init()
		{
			PlayerID = PlayerName = string.Empty;
			ItsID = ItsLevel = EquipID = EquipLevel = FriendShip =  0;
			FriendType = eFriendType.GODDOG;
		}

		/// <summary>
		/// Builds a new unitCharacter on every read from ItsID and ItsLevel, so changes made to the
		/// returned object are not stored back here.
		/// </summary>
		public unitCharacter HelperCharacter
		{
			get
			{
				var tmp = new unitCharacter();
				tmp.Character_SetInfo(ItsID);
				tmp.Level = ItsLevel;
				return tmp;
			}
		}

		public unitEquip HelperEquip
		{
			get
			{
				var tmp = new unitEquip();
				tmp.Equip_SetInfo(EquipID);
				tmp.Level = EquipLevel;
				return tmp;
			}
		}

		/// <summary>
		/// A null icon resets everything through Init. A missing Character or EquipData zeroes only
		/// the fields that depend on it. FriendShip is read from the character's MoodValue.
		/// </summary>
		public void SetData(UGui.FriendIcon inData)
		{
			if (inData == null)
			{
				Init();
				return;
			}
			PlayerID = inData.FriendID;
			PlayerName = inData.FriendName;
			ItsID = inData.Character != null ? inData.Character.DataID : 0;
			ItsLevel = inData.Character != null ? inData.Character.Level : 0;
			EquipID = inData.EquipData != null ? inData.EquipData.DataID : 0;
			EquipLevel = inData.EquipData != null ? inData.EquipData.Level : 0;
			FriendShip = inData.Character != null ? inData.Character.MoodValue : 0;
			FriendType = inData.FriendType;
		}
	}

	[System.Serializable]
	public struct LotteryCacheData
	{
		public int Kind { get; set; }
		public int ID { get; set; }
		public int Count { get; set; }

		public void Init()
		{
			Kind = 0;
			ID = 0;
			Count= 0;
		}
	}

	/// <summary>
	/// Lists of ints recorded during the battle. SetBattleConditionCache fills them, and GetCache
	/// and SetCache convert the whole struct through Util.JsonHelper.
	/// </summary>
	[System.Serializable]
	public struct BattleConditionData
	{
		public List<int> UseItemList;
		public List<int> UseItemToBossList;
		public List<int> UseSkillList;
		public List<int> UseSkillToBossList;

		/// <summary>
		/// Existing lists are cleared and reused, and null ones are allocated, so the struct never
		/// holds null lists after this call.
		/// </summary>
		public void Init()
		{
			if (UseItemList != null)
				UseItemList.Clear();
			else
				UseItemList = new List<int>();

			if (UseItemToBossList != null)
				UseItemToBossList.Clear();
			else
				UseItemToBossList = new List<int>();

			if (UseSkillList != null)
				UseSkillList.Clear();
			else
				UseSkillList = new List<int>();

			if (UseSkillToBossList != null)
				UseSkillToBossList.Clear();
			else
				UseSkillToBossList = new List<int>();
		}
	}

    /// <summary>
    /// Scene state that is kept outside the wave JSON and stored in PlayerPrefs by SaveLocalCache.
    /// Positions and scales are split into separate floats, and CamPos, CharPos, CharScale and
    /// NPCScale rebuild them as Vector3 values.
    /// </summary>
    [System.Serializable]
    public struct LocalSaveData
    {
        public int EndTalk;
        public int EndRewardEvent;
        public int EndFailedTalk;

        public float CamPosX;
        public float CamPosY;
        public float CamPosZ;

        public float CharPosX;
        public float CharPosY;
        public float CharPosZ;

        public float CharScaleX;
        public float CharScaleY;
        public float CharScaleZ;

        public float EventObjScaleX;
        public float EventObjScaleY;
        public float EventObjScaleZ;

        public string BattleEventObjName;

        public void Init()
        {
            EndTalk = EndRewardEvent = EndFailedTalk = 0;
            CamPosX = CamPosY = CamPosZ = 0f;
            CharPosX = CharPosY = CharPosZ = 0f;
            CharScaleX = CharScaleY = CharScaleZ = 0f;
            EventObjScaleX = EventObjScaleY = EventObjScaleZ = 0f;
            BattleEventObjName = string.Empty;
        }
    }

	/// <summary>
	/// IsExist marks that a cache session is active. Setup and SetCache set it, while Init and
	/// Clear reset it. UseEnemyData decides whether enemy fighters are saved and loaded at all.
	/// </summary>
	public bool			IsExist;
	public bool 		IsInitDone;
	public bool			UseEnemyData;
	public bool 		UseFirstWave;

	public int			BattleID;
	public int			EventID;
	public int			FinalWave;
	/// <summary>
	/// Build index of the scene that was active when Setup ran.
	/// </summary>
	public int			PreSceneIdx;
	public int			RewardCount;
	public int			CurDropCount;
	public int			TotalRound;

	public ItemCacheData				ItemCache;
	public HelperCacheData				FriendCache;
	public List<FighterCacheData>		PlayerCache;
	public List<FighterCacheData>		EnemyCache;
	public List<LotteryCacheData>		LotteryCache;
	public BattleConditionData			ConditionData;
	public List<baseGift>				DropGift;
	public List<SupportItem>			SupportList;

	// BattleCache PlayerPref key
	public static string strBattlePref = "NewBattleCache";
	public static string strChapterPref = "StageCache";

	public LocalSaveData LocalData;

	/// <summary>
	/// Resets every field and allocates new lists. The nested Init calls must follow the
	/// assignments, because a new ItemCacheData has null arrays. Player and enemy lists get 6
	/// default slots and the lottery list gets 4. BattleID and EventID are not touched here.
	/// </summary>
	public void Init()
	{
		IsExist = false;
		IsInitDone = true;
		UseEnemyData = false;
		UseFirstWave = false;
		FinalWave = 0;
		PreSceneIdx = 0;
		RewardCount = 0;
		CurDropCount = 0;
		TotalRound = 0;
		ItemCache = new ItemCacheData();
		FriendCache = new HelperCacheData();
		PlayerCache = new List<FighterCacheData>();
		EnemyCache = new List<FighterCacheData>();
		LotteryCache = new List<LotteryCacheData>();
		LocalData = new LocalSaveData();
		ConditionData = new BattleConditionData();
		DropGift = new List<baseGift>();
		SupportList = new List<SupportItem>();

		ItemCache.Init();
		FriendCache.Init();
		LocalData.Init();
		ConditionData.Init();
		
		for (int i=0;i<6;++i)
		{
			FighterCacheData _player = new FighterCacheData();
			_player.Init();
			PlayerCache.Add(_player);
		}
		
		for (int i=0;i<6;++i)
		{
			FighterCacheData _enemy = new FighterCacheData();
			_enemy.Init();
			EnemyCache.Add(_enemy);
		}
		
		for (int i=0;i<4;++i)
		{
			LotteryCacheData _lottery = new LotteryCacheData();
			_lottery.Init();
			LotteryCache.Add(_lottery);
		}
	}

	public bool IsCacheExist()
	{
		return IsExist;
	}

	/// <summary>
	/// Init runs first, so it also clears BattleEventObjName. That is why the name is assigned
	/// afterwards. The stage page is written only when bStageCache is set and the event id is
	/// nonzero.
	/// </summary>
	public void Setup( int inEventID , int inBattleID, bool bStageCache, string cacheEventObjName )
	{
		Init();

		IsExist = true;
		BattleID = inBattleID;
		EventID = inEventID;
		PreSceneIdx = UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex;
        LocalData.BattleEventObjName = cacheEventObjName;

		if (bStageCache && inEventID != 0)
			SetStageCahce();
	}

	/// <summary>
	/// Reads the chapter JSON, or starts an empty object when the key is missing. It writes the
	/// page for this EventID's chapter with AddField for a new key and SetField for an existing
	/// one, then stores the whole object back.
	/// </summary>
	void SetStageCahce()
	{
		var _curStage = PlayerPrefs.GetString(strChapterPref);
		var _json = string.IsNullOrEmpty(_curStage) ? new JSONObject() : new JSONObject(_curStage);

		int _curChapter = PickCurChapter;
		int _curPage = PickStagePage;
		var _chapterName = "Chapter_" + _curChapter;

		if (!_json.HasField(_chapterName))
			_json.AddField(_chapterName, _curPage);
		else
			_json.SetField(_chapterName, _curPage);
		PlayerPrefs.SetString(strChapterPref, _json.ToString());
	}

	/// <summary>
	/// Reads the second and third decimal digits of EventID. For example, EventID 10305 gives
	/// "10305".Substring(1,2) = "03", which is chapter 3. A one-digit id returns 0.
	/// </summary>
	public int PickCurChapter
	{
		get
		{
			var _strEvent = EventID.ToString();
			if (string.IsNullOrEmpty(_strEvent) || _strEvent.Length < 2)
			{
				return 0;
			}
			
			return int.Parse(_strEvent.Substring(1,2));
		}
	}

	/// <summary>
	/// Reads the fourth and fifth decimal digits. For example, EventID 10305 gives "05", which is
	/// page 5. The string must have at least 5 digits for Substring(3,2) to succeed.
	/// </summary>
	public int PickStagePage
	{
		get
		{
			var _strEvent = EventID.ToString();
			return int.Parse(_strEvent.Substring(3,2));
		}
	}

	// 들어온 Chapter에 해당하는 Key를 찾아서 만약없으면 1을 리턴해주고
	// 있으면 그 Value 를 리턴해준다. ( 인덱스 값이다. )
	public int GetStagePage(int _chapter)
	{
		string _chapterKey = "Chapter_" + _chapter;
		var _stage = PlayerPrefs.GetString(strChapterPref);
		
		if (string.IsNullOrEmpty(_stage))
			return 1;
		
		var _json = new JSONObject(_stage);
		if (!_json.HasField(_chapterKey))
			return 1;
		
		// A stored page of 0 or below is also treated as missing and yields 1.
		if (_json[_chapterKey].IntNum <= 0)
			return 1;
		
		return _json[_chapterKey].IntNum;
	}

	/// <summary>
	/// Only IsExist is reset here. The talk ids are zeroed and the PlayerPrefs entry is deleted,
	/// but camera and character values stay in LocalData until the next Init.
	/// </summary>
	public void Clear()
	{
		IsExist = false;
		ClearTalk();
		ClearLocalCache();
	}

	/// <summary>
	/// Init runs before parsing, so any field missing from the JSON keeps its default. Without a
	/// "wave_info" object the method returns with IsExist still false.
	/// </summary>
	public void SetCache( JSONObject inJson )
	{
		Init();

		if (!inJson.HasField("wave_info") || inJson["wave_info"] == null)
			return;

		IsExist = true;

		var _json = inJson["wave_info"];

		BattleID = _json.GetIntValue("BattleID");
		EventID = _json.GetIntValue("EventID");
		FinalWave = _json.GetIntValue("FinalWave");
		PreSceneIdx = _json.GetIntValue("PreSceneIdx");
		RewardCount = _json.GetIntValue("RewardCount");
		CurDropCount = _json.GetIntValue("CurDropCount");
		TotalRound = _json.GetIntValue("TotalRound");
		UseEnemyData = _json.GetBoolValue("UseEnemyData");
		UseFirstWave = _json.GetBoolValue( "UseFirstWave");


		// The item arrays are filled by position for their fixed length of 5, so the JSON arrays
		// are expected to hold at least that many entries.
		if (_json.HasField("UseItemCount"))
		{
			for (int i=0;i<ItemCache.UseItemCount.Length;++i)
				ItemCache.UseItemCount[i] = _json["UseItemCount"][i].IntNum;
		}
		
		if (_json.HasField("TotalItemCount"))
		{
			for (int i=0;i<ItemCache.TotalItemCount.Length;++i)
				ItemCache.TotalItemCount[i] = _json["TotalItemCount"][i].IntNum;
		}

		if (_json.HasField("ItemCD"))
		{
			for (int i=0;i<ItemCache.ItemCD.Length;++i)
				ItemCache.ItemCD[i] = _json["ItemCD"][i].IntNum;
		}
		
		if (_json.HasField("FriendCache"))
		{
			var _friend = _json["FriendCache"];
			
			if (_friend.HasField("PlayerName"))
				FriendCache.PlayerName = _friend["PlayerName"].str;
			
			if (_friend.HasField("PlayerID"))
				FriendCache.PlayerID = _friend["PlayerID"].str;
			
			if (_friend.HasField("ItsID"))
				FriendCache.ItsID = _friend["ItsID"].IntNum;
			
			if (_friend.HasField("ItsLevel"))
				FriendCache.ItsLevel = _friend["ItsLevel"].IntNum;
			
			if (_friend.HasField("EquipID"))
				FriendCache.EquipID = _friend["EquipID"].IntNum;
			
			if (_friend.HasField("EquipLevel"))
				FriendCache.EquipLevel = _friend["EquipLevel"].IntNum;

			if (_friend.HasField("FriendShip"))
				FriendCache.FriendShip = _friend["FriendShip"].IntNum;

			// Unlike the fields above, FriendType is read without a HasField check. It falls back
			// to whatever GetIntValue returns for a missing key.
			FriendCache.FriendType = (eFriendType)_friend.GetIntValue("FriendType");
		}
		
		if (_json.HasField("PlayerCache"))
		{
			SetFighterJson(PlayerCache, _json["PlayerCache"]);
		}
		
		// UseEnemyData was read just above from the same JSON, so enemy data is loaded only when
		// the saved session recorded it.
		if (_json.HasField("EnemyCache") && UseEnemyData)
		{
			SetFighterJson(EnemyCache, _json["EnemyCache"]);
		}
		
		if (_json.HasField("BattleCondition"))
		{
			// Replaces the whole struct built by Init with the deserialized one.
			ConditionData = Util.JsonHelper.JSONObjectToObject<BattleConditionData>(_json["BattleCondition"]);
		}
		
		// SupportList is empty after Init, so these entries become the full list.
		if (_json.HasField("friend_give"))
		{
			for (int i=0;i<_json["friend_give"].Count;++i)
			{
				SupportList.Add(Util.JsonHelper.JSONObjectToObject<SupportItem>(_json["friend_give"][i] ));
			}
		}
	}

	/// <summary>
	/// Produces {"type":1,"wave_info":{...}} using the same field names that SetCache reads, so the
	/// output of GetCache can be passed straight back into SetCache. LocalData is not part of this
	/// JSON.
	/// </summary>
	public JSONObject GetCache()
	{
		var _save = new JSONObject();
		var _wave = new JSONObject();
		var tmpJson = new JSONObject();
		var tmpJson2= new JSONObject();
		var tmpJson3= new JSONObject();
		var arrSupportJson= new JSONObject(JSONObject.Type.ARRAY);

		_save.AddField("type", 1);

		_wave.AddField("BattleID", BattleID);
		_wave.AddField("EventID", EventID);
		_wave.AddField("FinalWave", FinalWave);
		_wave.AddField("PreSceneIdx", PreSceneIdx);
		_wave.AddField("RewardCount", RewardCount);
		_wave.AddField("UseEnemyData", UseEnemyData);
		_wave.AddField("UseFirstWave", UseFirstWave);
		_wave.AddField("TotalRound", TotalRound);
		_wave.AddField("CurDropCount", CurDropCount);

		// Each item array is written as a JSON array in slot order, matching the indexed reads in
		// SetCache.
		for (int i=0;i<ItemCache.UseItemCount.Length;++i)
		    tmpJson.Add(ItemCache.UseItemCount[i]);

		_wave.AddField("UseItemCount", tmpJson);

		for (int i=0;i<ItemCache.TotalItemCount.Length;++i)
		    tmpJson2.Add(ItemCache.TotalItemCount[i]);

		_wave.AddField("TotalItemCount", tmpJson2);

		for (int i=0;i<ItemCache.ItemCD.Length;++i)
		    tmpJson3.Add(ItemCache.ItemCD[i]);

		_wave.AddField("ItemCD", tmpJson3);

		var _friend = new JSONObject();
		
		_friend.AddField("PlayerName", FriendCache.PlayerName);
		_friend.AddField("PlayerID", FriendCache.PlayerID);
		_friend.AddField("ItsID", FriendCache.ItsID);
		_friend.AddField("ItsLevel", FriendCache.ItsLevel);
		_friend.AddField("EquipID", FriendCache.EquipID);
		_friend.AddField("EquipLevel", FriendCache.EquipLevel);
		_friend.AddField("FriendShip", FriendCache.FriendShip);
		_friend.AddField("FriendType", (int)FriendCache.FriendType);
		_wave.AddField("FriendCache", _friend);

		_wave.AddField("PlayerCache", GetFighterJson(PlayerCache));

		// The enemy list is omitted when UseEnemyData is false. SetCache applies the same
		// condition when it reads the data back.
		if (UseEnemyData)
			_wave.AddField("EnemyCache", GetFighterJson(EnemyCache));

		_wave.AddField("BattleCondition", Util.JsonHelper.ObjectToJSONObject<BattleConditionData>(ConditionData) );
		
		for (int i=0;i<SupportList.Count;++i)
			arrSupportJson.Add(Util.JsonHelper.ObjectToJSONObject<SupportItem>(SupportList[i]));
		
		_wave.AddField("friend_give", arrSupportJson);

		_save.AddField("wave_info", _wave);

		return _save;
	}

	/// <summary>
	/// Turns each fighter into an object. Its buff and debuff maps become arrays of objects keyed
	/// by the integer value of SkillKind. The result is an array in list order, which keeps slot
	/// positions.
	/// </summary>
	JSONObject GetFighterJson( List<FighterCacheData> inList )
	{
		var json = new JSONObject();

		for (int i=0;i<inList.Count;++i)
		{
			var tmpJson = new JSONObject();
			var tmpJson2 = new JSONObject();
			var tmpJson3 = new JSONObject();

			tmpJson.AddField("Hp", inList[i].Hp );
			tmpJson.AddField("Mp", inList[i].Mp);
			tmpJson.AddField("UseSkillAtk", inList[i].UseSkillAtk);
			tmpJson.AddField("eProperty", (int)inList[i].eProperty);			
			tmpJson.AddField("LeaderSkillCounter", inList[i].LeaderSkillCounter);

			foreach (var skillBuff in inList[i].BuffMap)
			{
				var _json = new JSONObject();
				var _info = skillBuff.Value;
				_json.AddField("SkillKind",(int)skillBuff.Key);
				_json.AddField("eTiming", (int)_info.eTiming);
				_json.AddField("BuffValue", _info.BuffValue);
				_json.AddField("eAmount", (int)_info.eAmount);
				_json.AddField("AvaliableCount", _info.AvaliableCount);
				tmpJson2.Add(_json);
			}
			tmpJson.AddField("BuffMap", tmpJson2);

			foreach (var skillBuff in inList[i].DebuffMap)
			{
				var _json = new JSONObject();
				var _info = skillBuff.Value;
				_json.AddField("SkillKind",(int)skillBuff.Key);
				_json.AddField("eTiming", (int)_info.eTiming);
				_json.AddField("BuffValue", _info.BuffValue);
				_json.AddField("eAmount", (int)_info.eAmount);
				_json.AddField("AvaliableCount", _info.AvaliableCount);
				tmpJson3.Add(_json);
			}
			tmpJson.AddField("DebuffMap", tmpJson3);
			
			json.Add(tmpJson);
		}
		
		return json;
	}

	/// <summary>
	/// Replaces the list contents, so the result has as many entries as the JSON array rather than
	/// the 6 slots from Init. Each entry starts from Init defaults and overwrites only the fields
	/// that are present.
	/// </summary>
	void SetFighterJson( List<FighterCacheData> inList, JSONObject inJson )
	{
		inList.Clear();

		for ( int i=0;i<inJson.Count;++i)
		{
			var _element = inJson[i];
			var _data = new FighterCacheData();
	        _data.Init();

			if (_element.HasField("Hp"))
				_data.Hp = _element["Hp"].IntNum;

			if (_element.HasField("Mp"))
				_data.Mp = _element["Mp"].IntNum;

			if (_element.HasField("UseSkillAtk"))
				_data.UseSkillAtk = _element["UseSkillAtk"].b;

			if (_element.HasField("eProperty"))
				_data.eProperty = (E_Property)_element["eProperty"].IntNum;

			_data.LeaderSkillCounter = _element.GetIntValue("LeaderSkillCounter");

			if (_element.HasField("BuffMap"))
			{
				for (int j=0;j<_element["BuffMap"].Count;++j)
				{
					var _json = _element["BuffMap"][j];
					var _key = (E_SkillKind_Target)_json["SkillKind"].IntNum;
					var _value = new ZalviMex.SkillBuff();
					_value.eTiming = (eSkillActiveTiming)_json["eTiming"].IntNum;
					_value.BuffValue = _json["BuffValue"].IntNum;
					_value.eAmount = (E_Skill_Amount)_json["eAmount"].IntNum;
					_value.AvaliableCount = _json["AvaliableCount"].IntNum;
					// Dictionary.Add throws if the same SkillKind appears twice in one map.
					_data.BuffMap.Add( _key, _value );
				}
			}

			if (_element.HasField("DebuffMap"))
			{
				for (int j=0;j<_element["DebuffMap"].Count;++j)
				{
					var _json = _element["DebuffMap"][j];
					var _key = (E_SkillKind_Target)_json["SkillKind"].IntNum;
					var _value = new ZalviMex.SkillBuff();
					_value.eTiming = (eSkillActiveTiming)_json["eTiming"].IntNum;
					_value.BuffValue = _json["BuffValue"].IntNum;
					_value.eAmount = (E_Skill_Amount)_json["eAmount"].IntNum;
					_value.AvaliableCount = _json["AvaliableCount"].IntNum;
					_data.DebuffMap.Add( _key, _value );
				}
			}

			inList.Add( _data );
		}
	}

	/// <summary>
	/// The whole call is ignored unless nowList and totalList both have exactly 5 entries. In that
	/// case nothing changes and no error is reported.
	/// </summary>
	public void SetItemCache( List<int> nowList, List<int> totalList, List<float> cdList )
	{
		if (nowList.Count != ItemCache.UseItemCount.Length)
			return;
		
		if (totalList.Count != ItemCache.TotalItemCount.Length)
			return;

		if (nowList.Count != 5)
			return;

		for (int i=0;i<5;++i)
		{
			ItemCache.UseItemCount[i] = nowList[i];
			ItemCache.TotalItemCount[i] = totalList[i];
			ItemCache.ItemCD[i] = cdList[i];
		}
	}

	/// <summary>
	/// Rebuilds the list from the battle's commanders, one entry per commander. Empty commanders
	/// still add a default entry so indices match. The buff fields take the commander's maps rather
	/// than building new dictionaries.
	/// </summary>
	public void SetPlayerCache( List<FighterCommander> inList ) 
	{
		PlayerCache.Clear();

		for (int i=0;i<inList.Count;++i)
		{
			var _fighter = new FighterCacheData();
	        _fighter.Init();

			if (!inList[i].IsEmpty)
			{
				_fighter.Hp = inList[i].Hp;
				_fighter.Mp = inList[i].Mp;
				_fighter.eProperty = inList[i].Property;
				_fighter.UseSkillAtk = inList[i].IsSkillAtk;
				_fighter.LeaderSkillCounter = inList[i].LeaderData.Counter;
				_fighter.BuffMap = inList[i].BuffMap;
				_fighter.DebuffMap = inList[i].DeBuffMap;
			}
			
			PlayerCache.Add( _fighter );
		}
	}

	/// <summary>
	/// Does nothing unless UseEnemyData is set. It fills entries the same way SetPlayerCache does.
	/// </summary>
	public void SetEnemyCache( List<FighterCommander> inList ) 
	{
		if (!UseEnemyData)
			return;

		EnemyCache.Clear();

		for (int i=0;i<inList.Count;++i)
		{
			var _fighter = new FighterCacheData();
	        _fighter.Init();

			if (!inList[i].IsEmpty)
			{
				_fighter.Hp = inList[i].Hp;
				_fighter.Mp = inList[i].Mp;
				_fighter.eProperty = inList[i].Property;
				_fighter.UseSkillAtk = inList[i].IsSkillAtk;
				_fighter.LeaderSkillCounter = inList[i].LeaderData.Counter;
				_fighter.BuffMap = inList[i].BuffMap;
				_fighter.DebuffMap = inList[i].DeBuffMap;
			}
			
			EnemyCache.Add( _fighter );
		}
	}

	/// <summary>
	/// Each list is built with new List&lt;int&gt;(...), so later changes to the mode's lists do
	/// not reach the cache.
	/// </summary>
	public void SetBattleConditionCache( GameBattleMode inMode )
	{
		ConditionData.UseItemList = new List<int>( inMode.UseItemList );
		ConditionData.UseItemToBossList = new List<int>( inMode.UseItemToBossList );
		ConditionData.UseSkillList = new List<int>( inMode.UseSkillList );
		ConditionData.UseSkillToBossList = new List<int>( inMode.UseSkillToBossList );
	}

	/// <summary>
	/// Fills the reward state sent at battle start. A missing reward_count only logs a warning and
	/// keeps the old RewardCount. The lottery, drop and support lists are cleared even when their
	/// fields are absent.
	/// </summary>
	public void BattleBeginCache( JSONObject _json )
	{
		if (_json.HasField("reward_count"))
			RewardCount = _json["reward_count"].IntNum;
		else
			Debug.LogWarning("BattleBeginCache init reward failed ! reward_count field not found.");

		LotteryCache.Clear();
		if (_json.HasField("battle_lottery"))
		{
			for (int i=0;i<_json["battle_lottery"].Count;++i)
			{
				var _data = new LotteryCacheData();
				_data.Init();
				_data.Kind = _json["battle_lottery"][i]["lotterykind"].IntNum;
				_data.ID = _json["battle_lottery"][i]["lotteryid"].IntNum;
				_data.Count = _json["battle_lottery"][i]["lotterycount"].IntNum;
				LotteryCache.Add(_data);
			}
		}

		DropGift.Clear();
		if (_json.HasField("give_info"))
		{
			var giftCount = _json["give_info"].Count;
			for (int i=0;i<giftCount;++i)
			{
				var _gift = new baseGift();
				// Each give_info entry is a two-element array: index 0 is the owner kind and index
				// 1 is the gift id.
				_gift.GiftKind = (E_OwnerKind)_json["give_info"][i][0].IntNum;
				_gift.GiftID = _json["give_info"][i][1].IntNum;
				DropGift.Add(_gift);
			}
		}

		SupportList.Clear();
		if (_json.HasField("friend_give"))
		{
			var giftCount = _json["friend_give"].Count;
			for (int i=0;i<giftCount;++i)
			{
				var _support = Util.JsonHelper.JSONObjectToObject<SupportItem>(_json["friend_give"][i] );
				SupportList.Add(_support);
			}
		}
	}
	
	/// <summary>
	/// Needs EventID and BattleEventObjName from Setup. It takes the ending talk ids and the final
	/// event from that event's data. Camera, character and event-object transforms are captured
	/// only in the MainEvent scene, and the event-object scale only when EventCharacter is also
	/// found. LocalData is always saved at the end.
	/// </summary>
	public void BattleBeginLocalCache()
	{
		var _currentEvent = ManagerData.GameData.GetEvent( EventID );
		LocalData.EndTalk = _currentEvent.ConversationID[1];
		LocalData.EndFailedTalk = _currentEvent.ConversationID[4];
		LocalData.EndRewardEvent = _currentEvent.FinalEvent;

		if (Util.SceneHelper.CheckScene( E_Scene.MainEvent ))
		{
			// Save MainEvent Cam & Char Position
			var camPos = UnityEngine.Camera.main.transform.position;
			LocalData.CamPosX = camPos.x;
			LocalData.CamPosY = camPos.y;
			LocalData.CamPosZ = camPos.z;

			var charObj = GameObject.Find("EventCharacter");
			if (charObj != null)
			{
				var charTrans = charObj.transform;
				var charPos = charTrans.position;
				var charScale = charTrans.localScale;
				LocalData.CharPosX = charPos.x;
				LocalData.CharPosY = charPos.y;
				LocalData.CharPosZ = charPos.z;
				LocalData.CharScaleX = charScale.x;
				LocalData.CharScaleY = charScale.y;
				LocalData.CharScaleZ = charScale.z;
				
				// Save MainEvent EventObject's Scale
				var eventObj = GameObject.Find(LocalData.BattleEventObjName);
				if (eventObj != null)
				{
					var evnetObjTrans = eventObj.transform;
					var npcScale = evnetObjTrans.localScale;
					LocalData.EventObjScaleX = npcScale.x;
					LocalData.EventObjScaleY = npcScale.y;
					LocalData.EventObjScaleZ = npcScale.z;
				}
			}
		}

		SaveLocalCache();
	}

	// Battle 씬 안에서 MainEvent를 재실행헤주기 위한 Cache
	// 해당 함수들로 로컬에 Cache를 확인한 후 NextBattle() 을 통해 MainEvent씬으로 돌아갈 수 있다.
	// 클리어는 MainEvent씬 안에서 처리
	public void SaveLocalCache()
	{
		// Serializes the whole LocalData struct through valvatecCryptography and stores the
		// resulting string under strBattlePref.
		string _sendData = valvatecCryptography.ObjectToBinary(LocalData);
		PlayerPrefs.SetString( strBattlePref, _sendData );
	}

	/// <summary>
	/// Returns false and leaves LocalData unchanged when the key is missing. Otherwise it replaces
	/// LocalData with the deserialized struct, and the cast requires the stored object to be a
	/// LocalSaveData.
	/// </summary>
	public bool LoadLocalCache()
	{
		bool _exist = this.LocalCacheExist();

		if ( _exist )
		{
			string _resultString = string.Empty;
			
			_resultString = PlayerPrefs.GetString( strBattlePref );
			
			var _data = valvatecCryptography.BinaryToObject(_resultString);

			LocalSaveData _cache = (LocalSaveData)_data;
			
			LocalData = _cache;
		}

		return _exist;
	}

	public bool LocalCacheExist()
	{
		return PlayerPrefs.HasKey( strBattlePref );
	}

	public void ClearLocalCache()
	{
		if (!LocalCacheExist())
			return;

		PlayerPrefs.DeleteKey( strBattlePref );
	}

	/// <summary>
	/// An index at or beyond the list's end is ignored. Because IsUsed is assigned on the element
	/// itself, the change is visible through every reference to that item.
	/// </summary>
	public void UseSupportItem( int inIdx )
	{
		if (SupportList.Count <= inIdx)
			return;

		SupportList[inIdx].IsUsed = true;
	}

	/// <summary>
	/// Returns the first entry whose IsUsed is false, together with its index. When every entry is
	/// used or the list is empty, it returns null with outIdx 0, so callers must check for null
	/// rather than rely on the index.
	/// </summary>
	public SupportItem GetNowSupportItem( out int outIdx )
	{
		SupportItem outItem = null;
		outIdx = 0;

		for ( int i=0; i<SupportList.Count; ++i )
		{
			if (SupportList[i].IsUsed)
				continue;

			outIdx = i;
			outItem = SupportList[i];
			break;
		}

		return outItem;
	}

	/// <summary>
	/// An index at or beyond the list's end reports false, the same as an unused item.
	/// </summary>
	public bool IsSupportItemUsed( int inIdx )
	{
		if (SupportList.Count <= inIdx)
			return false;

		return SupportList[inIdx].IsUsed;
	}

	/// <summary>
	/// Leaves EndFailedTalk untouched; ClearFailedTalk resets that one separately.
	/// </summary>
	public void ClearTalk()
	{
		LocalData.EndTalk = 0;
		LocalData.EndRewardEvent = 0;
	}

	public void ClearFailedTalk()
	{
		LocalData.EndFailedTalk = 0;
	}

	/// <summary>
	/// Returns zero when nothing was captured, because Init zeroes these fields and only
	/// BattleBeginLocalCache in the MainEvent scene or LoadLocalCache fills them.
	/// </summary>
	public Vector3 CamPos()
	{
		return new Vector3( LocalData.CamPosX, LocalData.CamPosY, LocalData.CamPosZ );
	}

	public Vector3 CharPos()
	{
		return new Vector3( LocalData.CharPosX, LocalData.CharPosY, LocalData.CharPosZ );
	}

	public Vector3 CharScale()
	{
		return new Vector3( LocalData.CharScaleX, LocalData.CharScaleY, LocalData.CharScaleZ );
	}

	/// <summary>
	/// Stays zero when the event object or EventCharacter was not found during capture.
	/// </summary>
	public Vector3 NPCScale()
	{
		return new Vector3( LocalData.EventObjScaleX, LocalData.EventObjScaleY, LocalData.EventObjScaleZ );
	}
}
