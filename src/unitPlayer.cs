/*
 * Keeps the player's client-side state in memory: currencies, timers, inventories, friends, team,
 * favorites, activity rankings and the "new" markers on owned things. Server data comes in through
 * the Update and Set methods. These insert or update entries by UUID, data id, map id or rank id,
 * so applying the same data twice changes values but does not duplicate entries. Several values
 * are not stored but computed on each read from ManagerData.GameData parameters and
 * Util.DateTimeHelper.DateTimeNow, such as the biscuit cap, countdowns and supply refresh counts.
 * The favorite lists and the "new" lists are saved to PlayerPrefs as JSON arrays. Each has a Load
 * method, which should run before the list is edited, and a Save or Clear method that writes or
 * deletes the key.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Obrivel;
using ZalviMex;
using Object = UnityEngine.Object;

/// <summary>
/// A plain C# object, not a component. Most methods work on the private lists declared at the end
/// of the class, and several methods and properties reach the shared ManagerSave.Player instance
/// directly.
/// </summary>
public class unitPlayer
{
	public const int PetTeamId = 3;
	/// <summary>
	/// PlayerPrefs key holding the new-character data ids as a JSON array of numbers.
	/// ClearNewCharacter, SaveNewCharacter and LoadNewCharacter all use this key.
	/// </summary>
	private const string _newCharacterKey = "NewCharacters";

	/// <summary>
	/// One entry per activity ranking id, filled by SetRankingInfo. ActivityBattleRank stays -1
	/// unless the caller passes a rank.
	/// </summary>
	public class MyActivityBattleRankingInfo
	{
		public int ActivityBattleRankID;
		public int ActivityBattleScore = 0;
		public int ActivityBattleRank = -1;
	}//MyActivityBattleRankingInfo
	/// <summary>
	/// Has at most one entry per ActivityBattleRankID when it is filled only through
	/// SetRankingInfo, which updates a matching entry before it would add one.
	/// </summary>
	public List<MyActivityBattleRankingInfo> MyActivityBattleRankingInfos = new List<MyActivityBattleRankingInfo>();
    /// <summary>
    /// Holds one ActivityRankData per rank_id when filled through SetRankingData. Init empties it.
    /// </summary>
    public List<ZalviMex.NetworkData.ActivityRankData> ActivityRankdataList = new List<ZalviMex.NetworkData.ActivityRankData>();

	#region <-- Property -->
	public int PlayerID { get; set;}
	public string PlayerName { get; set;}
	public int PlayerCoin { get; set;}
    /// <summary>
    /// Computed on every read from PlayerCoin, so it always matches the current coin count.
    /// </summary>
    public string ShortCoin
    {
        get
        {
            return UGui.UIHelper.NumberToShortString(PlayerCoin);
        }
    }
	public int PlayerCrystal { get; set;}
	public int PlayerBiscuit { get; set;}
	/// <summary>
	/// The biscuit cap. ParaBiscuit is walked from its last entry down to index 1, and the first
	/// entry whose BattleID passes ManagerSave.Flags.CheckBattle gives the cap. Index 0 is never
	/// checked and acts as the base cap. Example: with caps [10, 12, 15], where only the battle of
	/// entry 1 is cleared, entry 2 fails, entry 1 passes and the result is 12.
	/// </summary>
	public int MixBiscuit { 
		get{
			if(ManagerData.GameData.ParaBiscuit.Count > 0)
			{
				int fallbackBiscuit = ManagerData.GameData.ParaBiscuit[0].Biscuit;
				for(int i=ManagerData.GameData.ParaBiscuit.Count-1;i>0;i--)
				{
					// Walking backwards means the highest-indexed entry that is cleared wins, even
					// when an earlier entry is also cleared.
					if(ManagerSave.Flags.CheckBattle(ManagerData.GameData.ParaBiscuit[i].BattleID))
						return ManagerData.GameData.ParaBiscuit[i].Biscuit;
				}
				return fallbackBiscuit;
			}
			// Used only when the table has no entries at all; a table with one entry returns that
			// entry's Biscuit.
			return DefaultMaxBiscuit;
		}
	}
	public DateTime PlayerBiscuitTime { get; set;}
	/// <summary>
	/// True while biscuits are below the cap and the recovery moment has not come yet. The recovery
	/// moment is PlayerBiscuitTime plus the BiscuitRecoveryTimer parameter in seconds. Example:
	/// PlayerBiscuitTime 12:00 with a timer of 300 gives 12:05, so at 12:03 with 4 of 10 biscuits
	/// this is true, and at 12:06 it is false.
	/// </summary>
	public bool IsBiscuitCountdown { get {
            DateTime recoveryTime = PlayerBiscuitTime.AddSeconds(ManagerData.GameData.Parameter["BiscuitRecoveryTimer"]);
			return  PlayerBiscuit < MixBiscuit && Util.DateTimeHelper.DateTimeNow < recoveryTime;
		}} 
	public string BiscuitCountdownString { get {
			// Uses the same recovery moment as IsBiscuitCountdown. The remaining time is truncated
			// to whole seconds by the int cast and turns negative once that moment has passed, so
			// the string only counts down while IsBiscuitCountdown is true.
			DateTime recoveryTime = PlayerBiscuitTime.AddSeconds(ManagerData.GameData.Parameter["BiscuitRecoveryTimer"]);
			return Util.DateTimeHelper.SecondsToMinuteString((int)(recoveryTime - Util.DateTimeHelper.DateTimeNow).TotalSeconds);
		}} 
	public int PlayerCreative { get; set;}
	/// <summary>
	/// Not stored here; it is the leader id of PlayerTeams.CurrentTeam, so it follows team changes
	/// at once.
	/// </summary>
	public int PlayerSupporter { get { return PlayerTeams.CurrentTeam.LeaderId; } }
	public int EventLottery { get; set;}
	public DateTime EventLotteryTime { get; set;}
	/// <summary>
	/// Seconds left until EventLotteryTime, rounded up, so 2.1 seconds left reads as 3. The value
	/// is zero or negative once that time is reached.
	/// </summary>
	public int LotteryUpdateSeconds { get { return Mathf.CeilToInt((float)(ManagerSave.Player.EventLotteryTime - Util.DateTimeHelper.DateTimeNow).TotalSeconds); } }
	public bool LotteryNeedUpdate
	{
		get
		{
			// A refresh is due either when forced through EventLotteryForceUpdate or when
			// LotteryUpdateSeconds has reached zero.
			if(EventLotteryForceUpdate || LotteryUpdateSeconds <= 0)
				return true;
			return false;
		}
	}
	public bool EventLotteryForceUpdate {get;set;}
	public List<MapEventLotteryInfo> MapEventLottrtyList = new List<MapEventLotteryInfo>();
	/// <summary>
	/// Each array element must carry "id" as a numeric string, "chance" as the maximum and "used"
	/// as the current count. The element is passed on to SetMapEventLottery, which inserts or
	/// updates the entry for that map. A null array does nothing.
	/// </summary>
	public void UpdateMapInfo(JSONObject jsonMapInfo)
	{
		if(jsonMapInfo == null)
			return;
		for (int intindex = 0; intindex < jsonMapInfo.Count; ++intindex)
		{
			// int.Parse throws a FormatException for an id string that is not a whole number,
			// which stops the loop and leaves the remaining maps unapplied.
			int currentMapID = int.Parse(jsonMapInfo[intindex]["id"].str);
			int maxEventLottery = jsonMapInfo[intindex]["chance"].IntNum;
			int currentChance = jsonMapInfo[intindex]["used"].IntNum;
			
			ManagerSave.Player.SetMapEventLottery(currentMapID, currentChance,maxEventLottery);
		}
	}
	public int CountCharacter { get; set;}
	public int CountEquip { get; set;}
	public int CountItem { get; set;}
	public int CountMaterial { get; set;}
	public int CountFriend { get; set;}

	public int DailyTableID { get; set; }
	public int DailyIndex { get; set; }
	public DateTime DailyDate { get; set; }
	public int TotalLoginDay { get; set; }
	public DateTime CreateTime { get; set; }
	public DateTime MissionClearTime { get; set; }

	/// <summary>
	/// Counts the current candidates only, not the used entries kept in usedReinforcementFriends.
	/// </summary>
	public int ReinforcementFriendAmount { get { return reinforcementFriends.Count; } }
	/// <summary>
	/// Adopts the caller's list as the internal list rather than copying it, then sorts it by
	/// ascending FriendType. Each entry must hold an int under "FriendType", or the cast in the
	/// comparer throws.
	/// </summary>
	public void SetReinforcementFriends(List<System.Collections.Hashtable> _rFriends)
	{
		reinforcementFriends.Clear();
		reinforcementFriends = _rFriends;
		reinforcementFriends.Sort((x, y) => ((int)x["FriendType"]).CompareTo((int)y["FriendType"]));
	}//SetReinforcementFriends
	/// <summary>
	/// Merges by the string "PlayerID": a known id has its entry replaced in place, and an unknown
	/// id is appended. The whole list is then sorted again by FriendType. List.Sort is not stable,
	/// so entries with equal FriendType may change order.
	/// </summary>
	public void AddReinforcementFriends(List<System.Collections.Hashtable> _rFriends)
	{
		foreach( Hashtable _f in _rFriends )
		{
			int _index = reinforcementFriends.FindIndex(x => (string)x["PlayerID"] == (string)_f["PlayerID"]);
			
			if(_index < 0)
			{
				reinforcementFriends.Add( _f );
			}
			else
			{
				reinforcementFriends[_index] = _f;
			}
		}
		
		reinforcementFriends.Sort((x, y) => ((int)x["FriendType"]).CompareTo((int)y["FriendType"]));
	}//SetReinforcementFriends
	/// <summary>
	/// Removes the first entry with this PlayerID; an unknown id does nothing. Entries with
	/// FriendType 2 are stamped with the local time under "time" and moved to the used list, which
	/// then keeps only its newest 30 entries by dropping the oldest from the front.
	/// </summary>
	public void RemoveReinforcementFriend(string _playerID)
	{
		int _index = reinforcementFriends.FindIndex(x => (string)x["PlayerID"] == _playerID);
		
		if( _index >= 0)
		{
			if( (int)reinforcementFriends[_index]["FriendType"] == 2 )
			{
				reinforcementFriends[_index].Add( "time", Util.DateTimeHelper.GetLocalTime() );
				usedReinforcementFriends.Add( reinforcementFriends[_index] );
				
				// The limit is checked after each add, so the list never grows past 30.
				if( usedReinforcementFriends.Count > 30 )
				{
					usedReinforcementFriends.RemoveAt(0);
				}
			}
			
			reinforcementFriends.RemoveAt(_index);
		}
	}//RemoveReinforcementFriend
	/// <summary>
	/// Returns the first _amount entries in FriendType order, capped at the list size. A zero or
	/// negative amount gives an empty list. The entries are the same Hashtable objects, so changing
	/// them changes the stored ones too.
	/// </summary>
	public List<System.Collections.Hashtable> PickReinforcementFriends(int _amount)
	{
		if( _amount > reinforcementFriends.Count )
		{
			_amount = reinforcementFriends.Count;
		}
		
		List<System.Collections.Hashtable> _fs = new List<System.Collections.Hashtable>();
		for( int i=0; i<_amount; i++ )
		{
			_fs.Add( reinforcementFriends[i] );
		}
		
		return _fs;
	}//PickReinforcementFriends
	/// <summary>
	/// Walks the used list from the front until _amount entries older than 30 minutes have been
	/// collected or the list ends. It then appends the first _amount used entries to the result and
	/// rotates the list as the Cycle step below shows. Each entry must hold a DateTime under
	/// "time", which RemoveReinforcementFriend sets.
	/// </summary>
	public List<System.Collections.Hashtable> PickUsedReinforcementFriends(int _amount)
	{
		// The amount is capped by the used list's size.
		if( _amount > usedReinforcementFriends.Count )
		{
			_amount = usedReinforcementFriends.Count;
		}
		
		List<System.Collections.Hashtable> _fs = new List<System.Collections.Hashtable>();
		List<System.Collections.Hashtable> _fremove = new List<System.Collections.Hashtable>();
		
		int _removeCount = 0;
		foreach( System.Collections.Hashtable _f in usedReinforcementFriends )
		{
			// The time check reads "time" from the used list's entries and compares the total
			// elapsed minutes. Entries under 30 go into _fremove and the rest are returned.
			if( Util.DateTimeHelper.GetLocalTime().Subtract((DateTime)_f["time"]).TotalMinutes < 30 )
			{
				_fremove.Add( _f );
			}
			else
			{
				_fs.Add(_f);
			}
			// Counts every visited entry, recent or not, so all of them are taken off the front in
			// the Cycle step.
			_removeCount++;
			
			if( _fs.Count >= _amount )
				break;
		}//foreach
		
		// Appends the first _amount entries of the used list.
		for( int i=0; i<_amount; i++ )
		{
			_fs.Add( usedReinforcementFriends[i] );
		}
		
		//Cycle
		usedReinforcementFriends.RemoveRange(0, _removeCount);
		usedReinforcementFriends.AddRange(_fremove);
		
		return _fs;
	}//PickUsedReinforcementFriends
	#region single my friend
	public int PlayerFriendsDeleteCount {get;set;}
	public string PlayerFriendsDelRefTime {get;set;}
	public string PlayerFriendsGiftRefTime {get;set;}
	
	public int PlayerFriendsExpansionCount {get;set;}
	/// <summary>
	/// Computed from the current friend list on each read.
	/// </summary>
	public int PlayerFriendsAmount { get { return playerFriends.Count; } }
	/// <summary>
	/// Adopts the caller's list as the internal friend list rather than copying it, so later
	/// changes through either reference show in both.
	/// </summary>
	public void SetPlayerFriends(List<UGui.GeneralFriendInfo.FriendInfoData> _rFriends)
	{
		playerFriends.Clear();
		playerFriends = _rFriends;
	}//SetPlayerFriends
	/// <summary>
	/// Matches by PlayerID and returns null when no friend has that id.
	/// </summary>
	public UGui.GeneralFriendInfo.FriendInfoData GetFriend( string _playerID )
	{
		return playerFriends.Find(x => x.PlayerID == _playerID);
	}
	public void RemovePlayerFriend(string _playerID)
	{
		int _index = playerFriends.FindIndex(x => x.PlayerID == _playerID);
		
		if( _index >= 0)
		{
			playerFriends.RemoveAt(_index);
		}
	}//RemovePlayerFriend
	/// <summary>
	/// Updates the stored friend object in place from the JSON; an unknown id is ignored.
	/// </summary>
	public void RefreshFriendData(string _playerID, JSONObject _json)
	{
		int _index = playerFriends.FindIndex(x => x.PlayerID == _playerID);
		
		if( _index >= 0)
		{
			playerFriends[_index].SetData( _json );
		}
	}
	/// <summary>
	/// Adds only when no friend with the same PlayerID exists. A known id keeps its old object and
	/// the passed data is dropped.
	/// </summary>
	public void GetAddFriend( UGui.GeneralFriendInfo.FriendInfoData _playerData )
	{
		if( GetFriend( _playerData.PlayerID ) == null )
		{
			playerFriends.Add(_playerData);
		}
	}
	/// <summary>
	/// An amount of 0, or one above the count, returns every friend. A negative amount returns an
	/// empty list. The list is new, but its elements are the stored objects.
	/// </summary>
	public List<UGui.GeneralFriendInfo.FriendInfoData> GetPlayerFriends( int _amount = 0 )
	{
		if( _amount > playerFriends.Count || _amount == 0)
		{
			_amount = playerFriends.Count;
		}
		
		List<UGui.GeneralFriendInfo.FriendInfoData> _fs = new List<UGui.GeneralFriendInfo.FriendInfoData>();
		for( int i=0; i<_amount; i++ )
		{
			_fs.Add( playerFriends[i] );
		}
		
		return _fs;
	}
	#endregion
	#region search friend
	public int SearchFriendsAmount { get { return searchFriends.Count; } }
	/// <summary>
	/// Adopts the caller's list for search results, in the same way as SetPlayerFriends.
	/// </summary>
	public void SetSearchFriends(List<UGui.GeneralFriendInfo.FriendInfoData> _rFriends)
	{
		searchFriends.Clear();
		searchFriends = _rFriends;
	}
	public void RemoveSearchFriend(string _playerID)
	{
		int _index = searchFriends.FindIndex(x => x.PlayerID == _playerID);
		
		if( _index >= 0)
		{
			searchFriends.RemoveAt(_index);
		}
	}//RemoveSearchFriend
	/// <summary>
	/// Moves the matching search result to the end of the list and keeps the other results in their
	/// order; an unknown id does nothing.
	/// </summary>
	public void MoveLstSearchFriend(string _playerID)
	{
		int _index = searchFriends.FindIndex(x => x.PlayerID == _playerID);
		
		if( _index >= 0)
		{
			UGui.GeneralFriendInfo.FriendInfoData _p = searchFriends[_index];
			searchFriends.RemoveAt(_index);
			searchFriends.Add( _p );
		}
	}//RemoveSearchFriend
	public UGui.GeneralFriendInfo.FriendInfoData GetSearchFriend( string _playerID )
	{
		return searchFriends.Find(x => x.PlayerID == _playerID);
	}
	/// <summary>
	/// Adds the result only if its PlayerID is not already listed, which keeps search results
	/// unique by id.
	/// </summary>
	public void GetAddSearchFriend( UGui.GeneralFriendInfo.FriendInfoData _playerData )
	{
		if( GetSearchFriend( _playerData.PlayerID ) == null )
		{
			searchFriends.Add(_playerData);
		}
	}
	/// <summary>
	/// Uses the same amount rules as GetPlayerFriends: 0 means all, and a negative amount gives
	/// none.
	/// </summary>
	public List<UGui.GeneralFriendInfo.FriendInfoData> GetSearchFriends( int _amount = 0 )
	{
		if( _amount > searchFriends.Count || _amount == 0)
		{
			_amount = searchFriends.Count;
		}
		
		List<UGui.GeneralFriendInfo.FriendInfoData> _fs = new List<UGui.GeneralFriendInfo.FriendInfoData>();
		for( int i=0; i<_amount; i++ )
		{
			_fs.Add( searchFriends[i] );
		}
		
		return _fs;
	}
	#endregion
	#region invite friend
	public int InviteFriendsAmount { get { return inviteFriends.Count; } }
	/// <summary>
	/// Adopts the caller's list for pending invitations.
	/// </summary>
	public void SetInviteFriends(List<UGui.GeneralFriendInfo.FriendInfoData> _rFriends)
	{
		inviteFriends.Clear();
		inviteFriends = _rFriends;
	}
	/// <summary>
	/// Returns the removed invitation so the caller can act on it, or null when the id is unknown.
	/// </summary>
	public UGui.GeneralFriendInfo.FriendInfoData RemoveInviteFriend(string _playerID)
	{
		int _index = inviteFriends.FindIndex(x => x.PlayerID == _playerID);
		UGui.GeneralFriendInfo.FriendInfoData _fiid = null;
		if( _index >= 0)
		{
			_fiid = inviteFriends[_index];
			inviteFriends.RemoveAt(_index);
		}
		return _fiid;
	}//RemoveInviteFriend
	/// <summary>
	/// Uses the same amount rules as GetPlayerFriends.
	/// </summary>
	public List<UGui.GeneralFriendInfo.FriendInfoData> PickInviteFriends( int _amount = 0 )
	{
		if( _amount > inviteFriends.Count || _amount == 0)
		{
			_amount = inviteFriends.Count;
		}
		
		List<UGui.GeneralFriendInfo.FriendInfoData> _fs = new List<UGui.GeneralFriendInfo.FriendInfoData>();
		for( int i=0; i<_amount; i++ )
		{
			_fs.Add( inviteFriends[i] );
		}
		
		return _fs;
	}
        #endregion
    //消耗品
    public bool IsSupplyCountEnough
    {
        // The count is treated as reset once SupplyItemTime plus SupplyRefreshHour hours has
        // passed, and then this is true whatever SupplyReloadCount holds. Otherwise it is true
        // only while SupplyReloadCount is below SupplyTimesPerDay, which defaults to 3. Every read
        // also writes a debug log line.
        get
        {
            DateTime supplyCountResetTime = SupplyItemTime;
            // With the default SupplyRefreshHour of 0, the reset moment is SupplyItemTime itself.
            supplyCountResetTime = supplyCountResetTime.AddHours(ManagerData.GameData.GetParameterValue("SupplyRefreshHour", 0));
            Debug.Log("SupplyTime: " + SupplyItemTime +" count: "+SupplyReloadCount);
            if (supplyCountResetTime < Util.DateTimeHelper.DateTimeNow)
            {
                return true;
            }
            else
            {
                int count = ManagerData.GameData.GetParameterInt("SupplyTimesPerDay", 3);
                return SupplyReloadCount < count;
            }
        }
    }

    /// <summary>
    /// Remaining supply refreshes. This is the full daily amount once the reset moment has passed,
    /// and otherwise the daily amount minus SupplyReloadCount, clamped to the range 0 to that
    /// amount. Example: a daily amount of 3 with 1 used gives 2, and with 4 used it gives 0, not
    /// -1.
    /// </summary>
    public int GetSupplyCount
    {
        get
        {
            int perDayCountMax = ManagerData.GameData.GetParameterInt("SupplyTimesPerDay", 3);
            DateTime supplyCountResetTime = SupplyItemTime;
            supplyCountResetTime = supplyCountResetTime.AddHours(ManagerData.GameData.GetParameterValue("SupplyRefreshHour", 0));
            
            if (supplyCountResetTime < Util.DateTimeHelper.DateTimeNow)
            {
                return perDayCountMax;
            }
            else
            {
                return Mathf.Clamp((perDayCountMax - SupplyReloadCount), 0, perDayCountMax); 
            }
        }
    }

    public System.DateTime SupplyItemTime;//重置消耗品刷新道具次数的时间
    public int SupplyReloadCount;//消耗品刷新道具次数
    #endregion

    #region <-- Method -->
    /// <summary>
    /// Resets the identity and currency values and empties the listed inventories, achievements,
    /// skill trees, mails, rankings, map lottery entries and notify tips. Shop items, mixes,
    /// favorites, the "new" lists, friend lists, teams and the biscuit and supply values are left
    /// as they are.
    /// </summary>
    public void Init()
	{
		PlayerID = 0;
		PlayerName = string.Empty;
		PlayerCoin = 0;
		PlayerCrystal = 0;
		PlayerBiscuit = 0;
		PlayerCreative = 0;
		// EventLottery restarts at -1, not 0.
		EventLottery = -1;

		listCharacter.Clear();
		listEquip.Clear();
		listItem.Clear();
		listMaterial.Clear();
		listAchinevement.Clear();
		listSkilltree.Clear();
		listMail.Clear();
		MyActivityBattleRankingInfos.Clear();
        ActivityRankdataList.Clear();
		MapEventLottrtyList.Clear();
		NotifyTips.Clear();
    }

	/// <summary>
	/// This and the following list properties hand out the live internal lists. Adding or removing
	/// through them changes player state, and the setters replace the list object itself.
	/// </summary>
	public List<unitCharacter> Characters
	{
		get{ return listCharacter; }
		set{ listCharacter = value; }
	}
	
	public List<unitEquip> Equips
	{
		get{ return listEquip; }
		set{ listEquip = value; }
	}
	
	public List<unitItem> Items
	{
		get{ return listItem; }
		set{ listItem = value; }
	}
	
	public List<unitMaterial> Materials
	{
		get{ return listMaterial; }
		set{ listMaterial = value; }
	}

	public List<unitShopItem> ShopItems
	{
		get{ return listShopItem; }
		set{ listShopItem = value; }
	}

	public List<baseAchievement> Achievements
	{
		get{ return listAchinevement; }
		set{ listAchinevement = value; }
	}
	
	public List<unitSkilltree> Skilltrees
	{
		get{ return listSkilltree; }
		set{ listSkilltree = value; }
	}
	
	public List<baseMail> Mails
	{
		get{ return listMail; }
		set{ listMail = value; }
	}
	
	public List<unitMix> Mixs
	{
		get{ return listMix; }
		set{ listMix = value; }
	}

	/// <summary>
	/// Get-only, so the list object cannot be swapped out. Its contents are still changed by the
	/// Set, Remove, Load and Clear methods and by UpdateEquip.
	/// </summary>
	public List<string> NewEquips
	{
		get{ return newEquips; }
	}
	
	public List<string> NewItems
	{
		get{ return newItems; }
	}

	public List<string> NewMaterials
	{
		get{ return newMaterials; }
	}

	public List<string> NewShopItems
	{
		get{ return newShopItems; }
	}
    
	public List<int> NewCharacters
	{
		get {return newCharcters; }
	}

	public List<int> FavoriteCharacters
	{
		get { return favoriteCharacters; }
	}
	
	public List<string> FavoriteItems
	{
		get { return favoriteItems; }
	}
	
	public List<string> FavoriteEquips
	{
		get { return favoriteEquips; }
	}

	public List<int> FavoriteMixs
	{
		get { return favoriteMixs; }
	}

	#endregion

	#region <-- team -->
	/// <summary>
	/// Stored inside PlayerTeams, not in this class. ReSetTeamIndex writes it to disk.
	/// </summary>
	public int TeamIndex
	{
		get { return PlayerTeams.team_index; }
		set { PlayerTeams.team_index = value; }
	}

	/// <summary>
	/// Returns a new list without empty slots, removing every id that is zero or negative. Example:
	/// [5, 0, 7, -1] gives [5, 7].
	/// </summary>
	public static List<int> ConvertTeam(int[] inTeam)
	{
		var teams = new List<int>(inTeam);
		teams.RemoveAll(x=>x<=0);
		return teams;
	}

	/// <summary>
	/// Writes the current team index into the shared player JSON and then stores that JSON under
	/// the "LInfo" PlayerPrefs key, after passing it through buhoCryptography.ObjectToBinary.
	/// HasField decides between SetField and AddField so the key is written once and not added a
	/// second time.
	/// </summary>
	public void ReSetTeamIndex()
	{
		if(ManagerSave.GameSave.PlayerJosn.HasField("TeamIndex"))
		{
			ManagerSave.GameSave.PlayerJosn.SetField("TeamIndex",PlayerTeams.team_index);
		}
		else
		{
			ManagerSave.GameSave.PlayerJosn.AddField("TeamIndex",PlayerTeams.team_index);
		}
		string encodedJSONString = buhoCryptography.ObjectToBinary(ManagerSave.GameSave.PlayerJosn.ToString() );
		PlayerPrefs.SetString("LInfo",encodedJSONString);
	}

	#endregion

	#region <-- using item -->
	/// <summary>
	/// Five slots that each hold an item data id as a string, with the empty string marking an
	/// unused slot.
	/// </summary>
	private string[] usingItems = new string[]{string.Empty,string.Empty,string.Empty,string.Empty,string.Empty};
	private bool bUsingItemDirty = false;
	public string[] UsingItems
	{
		get { return usingItems; }
		set { usingItems = value; }
	}

	/// <summary>
	/// Compares the id's decimal text against each slot. Ids of zero or below return false at once,
	/// so an empty slot is never matched.
	/// </summary>
	public bool UsingItemContains(int inID)
	{
		bool isContaint = false;
		if(inID<=0) return isContaint;
		string strItemId = inID.ToString();
		for(int i=0;i<usingItems.Length;i++)
		{
			if(usingItems[i].Equals(strItemId))
			{
				isContaint = true;
				break;
			}
		}

		return isContaint;
	}

	public bool IsUsingItemDirty
	{
		get { return bUsingItemDirty; }
		set { bUsingItemDirty = value; }
	}
	#endregion

	#region <-- unit find -->
	/// <summary>
	/// Returns null when no character has this data id.
	/// </summary>
	public unitCharacter FindCharacter(int _dataID)
	{
		return Characters.Find(delegate(unitCharacter _unit){
			return _unit.DataID.Equals(_dataID);
		});
	}

	public bool CheckCharacter(int _dataID)
	{
		bool check = false;
		int _index = listCharacter.FindIndex(x => x.DataID == _dataID);
		
		if( _index >= 0)
		{
			check = true;
		}
		
		return check;
	}

    /// <summary>
    /// True only when a character with this data id is at the given level or higher.
    /// </summary>
    public bool CheckCharacter(int _dataID, int _level)
    {
        bool check = false;
        int count = listCharacter.FindIndex(x => (x.DataID == _dataID && x.Level >= _level));

        if (count >= 0)
        {
            check = true;
        }
        
        return check;
    }

	/// <summary>
	/// Unlike the item, material and shop item finders, this never returns null: an unknown UUID
	/// yields a new blank unitEquip that is not added to Equips.
	/// </summary>
	public unitEquip FindEquip(string _uuid)
	{
		unitEquip which = Equips.Find(delegate(unitEquip _unit){
			return _unit.UUID.Equals(_uuid);
		}); 
		if(which==null)
		{
			which = new unitEquip();
		}
		return which;
	}

	/// <summary>
	/// Counts every copy with this data id, including copies a character is wearing.
	/// </summary>
	public int FindEquipCount(int _dataID)
	{
		int count = 0;
		count = listEquip.FindAll(x => x.DataID == _dataID).Count;
		
		return count;
	}
	/// <summary>
	/// Counts only the copies with this data id that no character wears (CharacterID 0) and that
	/// are not marked as favorites.
	/// </summary>
	public int FindEquipCountByMission(int _dataID)
	{
		int count = 0;
		List<unitEquip> equips = listEquip.FindAll(x => x.DataID == _dataID && x.CharacterID==0);
		// The index moves forward only when nothing was removed, because RemoveAt shifts the next
		// element into slot i.
		for(int i=0;i<equips.Count;)
		{
			if(ManagerSave.Player.favoriteEquips.Contains(equips[i].UUID))
			{
				equips.RemoveAt(i);
			}
			else 
			{
				i++;
			}
		}
		count = equips.Count;
		return count;
	}	

	public bool CheckEquip(string _uuid)
	{
		bool check = false;
		int _index = listEquip.FindIndex(x => x.UUID.Equals(_uuid));
		
		if( _index >= 0)
		{
			check = true;
		}
		
		return check;
	}

	/// <summary>
	/// Inserts or updates by UUID. An unknown UUID creates a new unitEquip and also puts that UUID
	/// in NewEquips in memory; SaveNewEquips has to run for the marker to be saved.
	/// </summary>
	public unitEquip UpdateEquip(ZalviMex.NetworkData.EquipData inData)
	{
		unitEquip unit = Equips.Find(delegate(unitEquip x) { return x.UUID == inData.equip_uuid; });
		if(unit == null)
		{
			unit = new unitEquip();
			Equips.Add(unit);
			NewEquips.Add(inData.equip_uuid);
		}

		unit.SetData(inData);
    return unit;
	}//UpdateEquip

	/// <summary>
	/// Returns null when the UUID is unknown.
	/// </summary>
	public unitItem FindItem(string _uuid)
	{
		unitItem which = Items.Find(delegate(unitItem _unit){
			return _unit.UUID.Equals(_uuid);
		}); 
		return which;
	}

	public unitItem FindItem(int _dataID)
	{
		unitItem which = Items.Find(delegate(unitItem _unit){
			return _unit.DataID.Equals(_dataID);
		}); 
		return which;
	}

	/// <summary>
	/// Uses the first item with this data id and returns its OwnerCount, or 0 when none exists.
	/// </summary>
	public int FindItemCount(int _dataID)
	{
		unitItem which = Items.Find(delegate(unitItem _unit){
			return _unit.DataID == _dataID;
		}); 
		if (which == null)
		{
			return 0;
		}
		else
		{
			return which.OwnerCount;
		}
	}

	public bool CheckItem(string _uuid)
	{
		bool check = false;
		int _index = listItem.FindIndex(x => x.UUID.Equals(_uuid));
		
		if( _index >= 0)
		{
			check = true;
		}
		
		return check;
	}

	public bool CheckItem(int dataid)
	{
		bool check = false;
		int _index = listItem.FindIndex(x => x.DataID.Equals(dataid));
		
		if( _index >= 0)
		{
			check = true;
		}
		
		return check;
	}

	/// <summary>
	/// Inserts or updates by UUID in the same way as UpdateEquip, marking new UUIDs in NewItems
	/// without saving them.
	/// </summary>
	public unitItem UpdateItem(ZalviMex.NetworkData.ItemData inData)
	{
		unitItem unit = Items.Find(delegate(unitItem x) { return x.UUID == inData.item_uuid; });
		if(unit == null)
		{
			unit = new unitItem();
			Items.Add(unit);
			NewItems.Add(inData.item_uuid);
		}
		
		unit.SetData(inData);
    return unit;
	}//UpdateItem

	public unitMaterial FindMaterial(string _uuid)
	{
		unitMaterial which = Materials.Find(delegate(unitMaterial _unit){
			return _unit.UUID.Equals(_uuid);
		}); 
		return which;
	}
	
	public unitMaterial FindMaterial(int _dataID)
	{
		unitMaterial which = Materials.Find(delegate(unitMaterial _unit){
			return _unit.DataID.Equals(_dataID);
		});
		return which;
	}
	
	/// <summary>
	/// Returns the Count of the first material with this data id, or 0 when none exists.
	/// </summary>
	public int FindMaterialCount(int _dataID)
	{
		unitMaterial which = Materials.Find(delegate(unitMaterial _unit){
			return _unit.DataID == _dataID;
		}); 
		if (which == null)
		{
			return 0;
		}
		else
		{
			return which.Count;
		}
	}
	
	public bool CheckMaterial(string _uuid)
	{
		bool check = false;
		int _index = listMaterial.FindIndex(x => x.UUID.Equals(_uuid));
		
		if( _index >= 0)
		{
			check = true;
		}
		
		return check;
	}
	
	/// <summary>
	/// Inserts or updates by UUID in the same way as UpdateEquip, marking new UUIDs in NewMaterials
	/// without saving them.
	/// </summary>
	public unitMaterial UpdateMaterial(ZalviMex.NetworkData.MaterialData inData)
	{
		unitMaterial unit = Materials.Find(delegate(unitMaterial x) { return x.UUID == inData.material_uuid; });
		
		if(unit == null)
		{
			unit = new unitMaterial();
			Materials.Add(unit);
			NewMaterials.Add(inData.material_uuid);
		}
		
		unit.SetData(inData);
    return unit;
	}//UpdateMaterial
	public unitShopItem FindShopItem(string _uuid)
	{
		unitShopItem which = ShopItems.Find(delegate(unitShopItem _unit){
			return _unit.UUID.Equals(_uuid);
		}); 
		return which;
	}
	
	public unitShopItem FindShopItem(int _dataID)
	{
		unitShopItem which = ShopItems.Find(delegate(unitShopItem _unit){
			return _unit.DataID.Equals(_dataID);
		});
		return which;
	}
	
	/// <summary>
	/// Returns the Count of the first shop item with this data id, or 0 when none exists.
	/// </summary>
	public int FindShopItemCount(int _dataID)
	{
		unitShopItem which = ShopItems.Find(delegate(unitShopItem _unit){
			return _unit.DataID == _dataID;
		}); 
		if (which == null)
		{
			return 0;
		}
		else
		{
			return which.Count;
		}
	}
	
	public bool CheckShopItem(string _uuid)
	{
		bool check = false;
		int _index = listShopItem.FindIndex(x => x.UUID.Equals(_uuid));
		
		if( _index >= 0)
		{
			check = true;
		}
		
		return check;
	}
	
	/// <summary>
	/// Inserts or updates by UUID in the same way as UpdateEquip, marking new UUIDs in NewShopItems
	/// without saving them.
	/// </summary>
	public unitShopItem UpdateShopItem(ZalviMex.NetworkData.ShopItemData inData)
	{
		unitShopItem unit = ShopItems.Find(delegate(unitShopItem x) { return x.UUID == inData.shopitem_uuid; });
		
		if(unit == null)
		{
			unit = new unitShopItem();
			ShopItems.Add(unit);
			NewShopItems.Add(inData.shopitem_uuid);
		}
		
		unit.SetData(inData);
    return unit;
	}//UpdateShopItem

	public unitSkilltree FindSkillTree(int _dataID)
	{
		return Skilltrees.Find(delegate(unitSkilltree _unit){
			return _unit.DataID.Equals(_dataID);
		});
	}

	public baseMail FindMail(string _uuid)
	{
		return Mails.Find(delegate(baseMail _unit){
			return _unit.UUID.Equals(_uuid);
		});
	}
	#endregion
	#region <-- unit manage -->

	/// <summary>
	/// Adds the id once and only in memory; SaveNewCharacter writes it to PlayerPrefs.
	/// </summary>
	public void SetNewCharacter(int inId)
	{
		if(!NewCharacters.Contains(inId))
			NewCharacters.Add(inId);
	}
	
	/// <summary>
	/// Empties the list and deletes the saved key, so a later LoadNewCharacter adds nothing.
	/// </summary>
	public void ClearNewCharacter()
	{
		NewCharacters.Clear();
		PlayerPrefs.DeleteKey(_newCharacterKey);
	}
	
	/// <summary>
	/// Overwrites the whole saved array with the current list.
	/// </summary>
	public void SaveNewCharacter()
	{
		JSONObject json = new JSONObject(JSONObject.Type.ARRAY);
		
		foreach( int id in newCharcters )
		{
			json.Add(id);
		}
		
		PlayerPrefs.SetString(_newCharacterKey, json.ToString());
	}
	
	/// <summary>
	/// Appends the saved ids to the current list without clearing it and without checking for
	/// duplicates, so running it twice lists each id twice.
	/// </summary>
	public void LoadNewCharacter()
	{
		if(!PlayerPrefs.HasKey(_newCharacterKey) ) return;
		
		string _v = PlayerPrefs.GetString(_newCharacterKey);
		JSONObject json = new JSONObject(_v);
		
		for(int i=0; i<json.Count; i++)
		{
			NewCharacters.Add(json[i].IntNum);
		}
	}

	/// <summary>
	/// Adds the UUID once and only in memory, like SetNewCharacter.
	/// </summary>
	public void SetNewEquip(string _uuid)
	{
		if(!newEquips.Contains(_uuid))
			newEquips.Add( _uuid );
	}

	public void SaveNewEquips()
	{
		JSONObject json = new JSONObject(JSONObject.Type.ARRAY);
		
		foreach( string uuid in newEquips )
		{
			json.Add(uuid);
		}
		
		PlayerPrefs.SetString("NewEquips", json.ToString());
	}

	public void ClearNewEquips()
	{
		newEquips.Clear();
		PlayerPrefs.DeleteKey("NewEquips");
	}

	/// <summary>
	/// Appends the saved UUIDs without clearing the list and without checking for duplicates, in
	/// the same way as LoadNewCharacter.
	/// </summary>
	public void LoadNewEquips()
	{
		if(!PlayerPrefs.HasKey("NewEquips") ) return;
		
		string _v = PlayerPrefs.GetString("NewEquips");
		JSONObject json = new JSONObject(_v);
		
		for(int i=0; i<json.Count; i++)
		{
			newEquips.Add(json[i].str);
		}
	}

	/// <summary>
	/// Null or empty UUIDs are ignored. A removal saves the whole list at once, unlike SetNewEquip.
	/// </summary>
	public void RemoveNewEquip(string inUUID)
	{
		if(string.IsNullOrEmpty(inUUID)) return;
		if(newEquips.Contains(inUUID))
		{
			newEquips.Remove(inUUID);
			SaveNewEquips();
		}
	}
	
	/// <summary>
	/// Adds the UUID in memory only; SaveNewItems writes it to disk.
	/// </summary>
	public void SetNewItem(string _uuid)
	{
		if(!newItems.Contains(_uuid))
			newItems.Add( _uuid );
	}
	
	public void SaveNewItems()
	{
		JSONObject json = new JSONObject(JSONObject.Type.ARRAY);
		
		foreach( string uuid in newItems )
		{
			json.Add(uuid);
		}
		
		PlayerPrefs.SetString("NewItems", json.ToString());
	}
	
	public void ClearNewItems()
	{
		newItems.Clear();
		PlayerPrefs.DeleteKey("NewItems");
	}
	
	/// <summary>
	/// Appends without clearing the list or checking for duplicates.
	/// </summary>
	public void LoadNewItems()
	{
		if(!PlayerPrefs.HasKey("NewItems") ) return;
		
		string _v = PlayerPrefs.GetString("NewItems");
		JSONObject json = new JSONObject(_v);
		
		for(int i=0; i<json.Count; i++)
		{
			newItems.Add(json[i].str);
		}
	}
	
	/// <summary>
	/// A removal saves the list at once.
	/// </summary>
	public void RemoveNewItem(string inUUID)
	{
		if(string.IsNullOrEmpty(inUUID)) return;
		if(newItems.Contains(inUUID))
		{
			newItems.Remove(inUUID);
			SaveNewItems();
		}
	}
	
	public void SetNewMaterial(string _uuid)
	{
		if(!newMaterials.Contains(_uuid))
			newMaterials.Add( _uuid );
	}
	
	public void SaveNewMaterials()
	{
		JSONObject json = new JSONObject(JSONObject.Type.ARRAY);
		
		foreach( string uuid in newMaterials )
		{
			json.Add(uuid);
		}
		
		PlayerPrefs.SetString("NewMaterials", json.ToString());
	}
	
	public void ClearNewMaterials()
	{
		newMaterials.Clear();
		PlayerPrefs.DeleteKey("NewMaterials");
	}
	
	/// <summary>
	/// Appends without clearing the list or checking for duplicates.
	/// </summary>
	public void LoadNewMaterials()
	{
		if(!PlayerPrefs.HasKey("NewMaterials") ) return;
		
		string _v = PlayerPrefs.GetString("NewMaterials");
		JSONObject json = new JSONObject(_v);
		
		for(int i=0; i<json.Count; i++)
		{
			newMaterials.Add(json[i].str);
		}
	}
	
	public void RemoveNewMaterial(string inUUID)
	{
		if(string.IsNullOrEmpty(inUUID)) return;
		if(newMaterials.Contains(inUUID))
		{
			newMaterials.Remove(inUUID);
			SaveNewMaterials();
		}
	}
	
	public void SetNewShopItem(string _uuid)
	{
		if(!newShopItems.Contains(_uuid))
			newShopItems.Add( _uuid );
	}
	
	public void SaveNewShopItems()
	{
		JSONObject json = new JSONObject(JSONObject.Type.ARRAY);
		
		foreach( string uuid in newShopItems )
		{
			json.Add(uuid);
		}
		
		PlayerPrefs.SetString("NewShopItems", json.ToString());
	}
	
	public void ClearNewShopItems()
	{
		newShopItems.Clear();
		PlayerPrefs.DeleteKey("NewShopItems");
	}
	
	/// <summary>
	/// Appends without clearing the list or checking for duplicates.
	/// </summary>
	public void LoadNewShopItems()
	{
		if(!PlayerPrefs.HasKey("NewShopItems") ) return;
		
		string _v = PlayerPrefs.GetString("NewShopItems");
		JSONObject json = new JSONObject(_v);
		
		for(int i=0; i<json.Count; i++)
		{
			newShopItems.Add(json[i].str);
		}
	}
	
	public void RemoveNewShopItem(string inUUID)
	{
		if(string.IsNullOrEmpty(inUUID)) return;
		if(newShopItems.Contains(inUUID))
		{
			newShopItems.Remove(inUUID);
			SaveNewShopItems();
		}
	}

	#endregion
	#region <-- favorite manage -->
	/// <summary>
	/// Favorites are saved at once on every real change; adding an id already present does nothing
	/// and saves nothing.
	/// </summary>
	public void SetFavoriteCharacter(int _dataID)
	{
		if(!favoriteCharacters.Contains(_dataID))
		{
			favoriteCharacters.Add( _dataID );
			
			SaveFavoriteCharacter();
		}
	}
	
	public void RemoveFavoriteCharacter(int _dataID)
	{
		if(favoriteCharacters.Contains(_dataID))
		{
			favoriteCharacters.Remove(_dataID);
			SaveFavoriteCharacter();
		}
	}
	
	/// <summary>
	/// Rewrites the full array under "FCharacter". It is private, so saving happens only through
	/// the set and remove methods.
	/// </summary>
	private void SaveFavoriteCharacter()
	{
		JSONObject json= new JSONObject(JSONObject.Type.ARRAY);
		
		foreach(int _dataID in favoriteCharacters)
		{
			json.Add(_dataID);
		}
		
		PlayerPrefs.SetString("FCharacter",json.ToString());
	}
	
	/// <summary>
	/// Appends the saved ids to the current list, so it adds duplicates if the list already holds
	/// them.
	/// </summary>
	public void LoadFavoriteCharacter()
	{
		if(!PlayerPrefs.HasKey("FCharacter")) return;
		string json = PlayerPrefs.GetString("FCharacter");
		
		JSONObject _jsonObj = new JSONObject(json);
		
		for(int i=0; i<_jsonObj.Count; i++)
		{
			favoriteCharacters.Add(_jsonObj[i].IntNum);
		}
	}
	
	/// <summary>
	/// Adds the item UUID once and saves it under "FItem" at once. SortItem kind 1 reads this list.
	/// </summary>
	public void SetFavoriteItem(string _uuid)
	{
		if(!favoriteItems.Contains(_uuid))
		{
			favoriteItems.Add( _uuid );
			
			SaveFavoriteItem();
		}
	}
	
	public void RemoveFavoriteItem(string _uuid)
	{
		if(favoriteItems.Contains(_uuid))
		{
			favoriteItems.Remove(_uuid);
			SaveFavoriteItem();
		}
	}
	
	private void SaveFavoriteItem()
	{
		JSONObject json= new JSONObject(JSONObject.Type.ARRAY);
		
		foreach(string _uuid in favoriteItems)
		{
			json.Add(_uuid);
		}
		
		PlayerPrefs.SetString("FItem",json.ToString());
	}
	
	public void LoadFavoriteItem()
	{
		if(!PlayerPrefs.HasKey("FItem")) return;
		string json = PlayerPrefs.GetString("FItem");
		
		JSONObject _jsonObj = new JSONObject(json);
		
		for(int i=0; i<_jsonObj.Count; i++)
		{
			favoriteItems.Add(_jsonObj[i].str);
		}
	}
	
	/// <summary>
	/// Adds the equip UUID once and saves it under "FEquip" at once. SortEquip kind 1 and
	/// FindEquipCountByMission both read this list.
	/// </summary>
	public void SetFavoriteEquip(string _uuid)
	{
		if(!favoriteEquips.Contains(_uuid))
		{
			favoriteEquips.Add( _uuid );
			
			SaveFavoriteEquip();
		}
	}
	
	public void RemoveFavoriteEquip(string _uuid)
	{
		if(favoriteEquips.Contains(_uuid))
		{
			favoriteEquips.Remove(_uuid);
			SaveFavoriteEquip();
		}
	}
	
	private void SaveFavoriteEquip()
	{
		JSONObject json= new JSONObject(JSONObject.Type.ARRAY);
		
		foreach(string _uuid in favoriteEquips)
		{
			json.Add(_uuid);
		}
		
		PlayerPrefs.SetString("FEquip",json.ToString());
	}
	
	public void LoadFavoriteEquip()
	{
		if(!PlayerPrefs.HasKey("FEquip")) return;
		string json = PlayerPrefs.GetString("FEquip");
		
		JSONObject _jsonObj = new JSONObject(json);
		
		for(int i=0; i<_jsonObj.Count; i++)
		{
			favoriteEquips.Add(_jsonObj[i].str);
		}
	}

	/// <summary>
	/// Adds the mix id once and saves it under "FMix" at once.
	/// </summary>
	public void SetFavoriteMix(int _dataID)
	{
		if(!favoriteMixs.Contains(_dataID))
		{
			favoriteMixs.Add( _dataID );
			
			SaveFavoriteMix();
		}
	}
	
	public void RemoveFavoriteMix(int _dataID)
	{
		if(favoriteMixs.Contains(_dataID))
		{
			favoriteMixs.Remove(_dataID);
			SaveFavoriteMix();
		}
	}
	
	private void SaveFavoriteMix()
	{
		JSONObject json= new JSONObject(JSONObject.Type.ARRAY);
		
		foreach(int _dataID in favoriteMixs)
		{
			json.Add(_dataID);
		}
		
		PlayerPrefs.SetString("FMix",json.ToString());
	}
	
	public void LoadFavoriteMix()
	{
		if(!PlayerPrefs.HasKey("FMix")) return;
		string json = PlayerPrefs.GetString("FMix");
		
		JSONObject _jsonObj = new JSONObject(json);
		
		for(int i=0; i<_jsonObj.Count; i++)
		{
			favoriteMixs.Add(_jsonObj[i].IntNum);
		}
	}
	#endregion
	#region <-- Sort -->
	/// <summary>
	/// Sorts the character list in place and then records the kind with SortHelper. Kinds 0 to 4
	/// put the highest level, attack, defense, speed or HP first. Kinds 5 and 6 sort Feature or
	/// Property from low to high, and kind 7 sorts MoodValue from low to high. Ties fall back to
	/// higher level, then lower Feature, then lower DataID.
	/// </summary>
	public void SortCharacter(int _kind = 0)
	{
		listCharacter.Sort(( x, y) => {
			int _v = 0;
			int _result = 0;
			// For any kind outside 0 to 7 the comparer returns 0 for every pair. The kind is still
			// recorded with SortHelper, and the order is whatever the unstable List.Sort leaves.
			switch( _kind )
			{
			case 0://RES_UnitClass.Level
				// The operands are reversed for a descending order. Example: levels 30 and 20 give
				// y.Level.CompareTo(x.Level) = -1 when x is the level-30 character, so it comes
				// first.
				_result = y.Level.CompareTo( x.Level );
				if( _result == 0) _result = x.Feature.CompareTo( y.Feature );
				if( _result == 0) _result = x.DataID.CompareTo( y.DataID );
				break;
			case 1://RES_UnitClass.Atk
				_result = y.Atk.CompareTo( x.Atk );
				if( _result == 0) _result = y.Level.CompareTo( x.Level );
				if( _result == 0) _result = x.Feature.CompareTo( y.Feature );
				if( _result == 0) _result = x.DataID.CompareTo( y.DataID );
				break;
			case 2://RES_UnitClass.Def
				_result = y.Def.CompareTo( x.Def );
				if( _result == 0) _result = y.Level.CompareTo( x.Level );
				if( _result == 0) _result = x.Feature.CompareTo( y.Feature );
				if( _result == 0) _result = x.DataID.CompareTo( y.DataID );
				break;
			case 3://RES_UnitClass.Speed
				_result = y.Speed.CompareTo( x.Speed );
				if( _result == 0) _result = y.Level.CompareTo( x.Level );
				if( _result == 0) _result = x.Feature.CompareTo( y.Feature );
				if( _result == 0) _result = x.DataID.CompareTo( y.DataID );
				break;
			case 4://RES_UnitClass.HP
				_result = y.HP.CompareTo( x.HP );
				if( _result == 0) _result = y.Level.CompareTo( x.Level );
				if( _result == 0) _result = x.Feature.CompareTo( y.Feature );
				if( _result == 0) _result = x.DataID.CompareTo( y.DataID );
				break;
			case 5://RES_UnitClass.UnitFeature
				_result = x.Feature.CompareTo( y.Feature );
				if( _result == 0) _result = y.Level.CompareTo( x.Level );
				if( _result == 0) _result = x.DataID.CompareTo( y.DataID );
				break;
			case 6://RES_UnitClass.Property
				_result = x.Property.CompareTo( y.Property );
				if( _result == 0) _result = y.Level.CompareTo( x.Level );
				if( _result == 0) _result = x.DataID.CompareTo( y.DataID );
				break;
			case 7:
				_result = x.MoodValue.CompareTo( y.MoodValue );
				if( _result == 0) _result = y.Level.CompareTo( x.Level );
				if( _result == 0) _result = x.DataID.CompareTo(y.DataID);
				break;
			}				
			_v = _result;
			return _v;
		});
		SortHelper.SetSortKind(ESortType.SortCharacter,_kind);
	}
	
	/// <summary>
	/// Sorts equipment in place. Kind 0 puts the highest star first, kind 1 puts favorites first,
	/// kinds 2 to 4 put the highest final attack, defense or HP first, and kind 5 puts the highest
	/// property first. Every kind then breaks ties by star, property, exp, whether the equip is
	/// worn, and DataID.
	/// </summary>
	public void SortEquip(int _kind = 0)
	{
		listEquip.Sort(( x, y) => {
			int _v = 0;
			int _result = 0;
			switch( _kind )
			{
			case 0://RES_UnitClass.Star
				_result = y.Star.CompareTo( x.Star );
				if( _result == 0) _result = y.Property.CompareTo( x.Property );
				if( _result == 0) _result = y.AllExp.CompareTo( x.AllExp );
				if( _result == 0) 
				{
					// Equipment that no character wears (CharacterID 0) comes before worn
					// equipment. Worn pieces are ordered by character id.
					if( x.CharacterID == 0 && y.CharacterID != 0 ) 
						_result = -1;
					else if( x.CharacterID != 0 && y.CharacterID == 0 ) 
						_result = 1;
					else
						_result = x.CharacterID.CompareTo( y.CharacterID );
				}
				if( _result == 0) _result = x.DataID.CompareTo( y.DataID );
				break;
			case 1:
				// A favorite always comes before a non-favorite. Only two favorites, or two
				// non-favorites, go on to the star comparison.
				if( !favoriteEquips.Contains(x.UUID) && favoriteEquips.Contains(y.UUID) ) _result = 1;
				else if( favoriteEquips.Contains(x.UUID) && !favoriteEquips.Contains(y.UUID) ) _result = -1;
				else
				{
					_result = y.Star.CompareTo( x.Star );
					if( _result == 0) _result = y.Property.CompareTo( x.Property );
					if( _result == 0) _result = y.AllExp.CompareTo( x.AllExp );
					if( _result == 0) 
					{
						if( x.CharacterID == 0 && y.CharacterID != 0 ) 
							_result = -1;
						else if( x.CharacterID != 0 && y.CharacterID == 0 ) 
							_result = 1;
						else
							_result = x.CharacterID.CompareTo( y.CharacterID );
					}
					if( _result == 0) _result = x.DataID.CompareTo( y.DataID );
				}
				break;
			case 2:
				_result = y.FinalAtk.CompareTo( x.FinalAtk );
				if( _result == 0) _result = y.Star.CompareTo( x.Star );
				if( _result == 0) _result = y.Property.CompareTo( x.Property );
				if( _result == 0) _result = y.AllExp.CompareTo( x.AllExp );
				if( _result == 0) 
				{
					if( x.CharacterID == 0 && y.CharacterID != 0 ) 
						_result = -1;
					else if( x.CharacterID != 0 && y.CharacterID == 0 ) 
						_result = 1;
					else
						_result = x.CharacterID.CompareTo( y.CharacterID );
				}
				if( _result == 0) _result = x.DataID.CompareTo( y.DataID );
				break;
			case 3:
				_result = y.FinalDef.CompareTo( x.FinalDef );
				if( _result == 0) _result = y.Star.CompareTo( x.Star );
				if( _result == 0) _result = y.Property.CompareTo( x.Property );
				if( _result == 0) _result = y.AllExp.CompareTo( x.AllExp );
				if( _result == 0) 
				{
					if( x.CharacterID == 0 && y.CharacterID != 0 ) 
						_result = -1;
					else if( x.CharacterID != 0 && y.CharacterID == 0 ) 
						_result = 1;
					else
						_result = x.CharacterID.CompareTo( y.CharacterID );
				}
				if( _result == 0) _result = x.DataID.CompareTo( y.DataID );
				break;
			case 4:
				_result = y.FinalHP.CompareTo( x.FinalHP );
				if( _result == 0) _result = y.Star.CompareTo( x.Star );
				if( _result == 0) _result = y.Property.CompareTo( x.Property );
				if( _result == 0) _result = y.AllExp.CompareTo( x.AllExp );
				if( _result == 0) 
				{
					if( x.CharacterID == 0 && y.CharacterID != 0 ) 
						_result = -1;
					else if( x.CharacterID != 0 && y.CharacterID == 0 ) 
						_result = 1;
					else
						_result = x.CharacterID.CompareTo( y.CharacterID );
				}
				if( _result == 0) _result = x.DataID.CompareTo( y.DataID );
				break;
			case 5:
				_result = y.Property.CompareTo( x.Property );
				if( _result == 0) _result = y.Star.CompareTo( x.Star );
				if( _result == 0) _result = y.AllExp.CompareTo( x.AllExp );
				if( _result == 0) 
				{
					if( x.CharacterID == 0 && y.CharacterID != 0 ) 
						_result = -1;
					else if( x.CharacterID != 0 && y.CharacterID == 0 ) 
						_result = 1;
					else
						_result = x.CharacterID.CompareTo( y.CharacterID );
				}
				if( _result == 0) _result = x.DataID.CompareTo( y.DataID );
				break;
			}
			_v = _result;
			return _v;
		});
		SortHelper.SetSortKind(ESortType.SortEquip,_kind);
	}
	
	/// <summary>
	/// Sorts items in place. Kind 0 puts the highest star first, and kind 1 puts favorites first
	/// and then sorts like kind 0. Kind 2 orders ItemKind from low to high and kind 3 from high to
	/// low, with ties broken by higher star and then lower DataID.
	/// </summary>
	public void SortItem(int _kind = 0)
	{
		listItem.Sort(( x, y) => {
			int _v = 0;
			int _result = 0;
			switch( _kind )
			{
			case 0://RES_UnitClass.Star
				_result = y.Star.CompareTo( x.Star );
				if( _result == 0) _result = y.ItemKind.CompareTo( x.ItemKind );
				if( _result == 0) _result = x.DataID.CompareTo( y.DataID );
				break;
			case 1://RES_UnitClass.Using
				if( !favoriteItems.Contains(x.UUID) && favoriteItems.Contains(y.UUID) ) _result = 1;
				else if( favoriteItems.Contains(x.UUID) && !favoriteItems.Contains(y.UUID) ) _result = -1;
				else
				{
					_result = y.Star.CompareTo( x.Star );
					if( _result == 0) _result = y.ItemKind.CompareTo( x.ItemKind );
					if( _result == 0) _result = x.DataID.CompareTo( y.DataID );	
				}
				break;
			case 2://RES_UnitClass.Kind
				_result = x.ItemKind.CompareTo( y.ItemKind );
				if( _result == 0) _result = y.Star.CompareTo( x.Star );
				if( _result == 0) _result = x.DataID.CompareTo( y.DataID );
				break;
			case 3:
				_result = y.ItemKind.CompareTo( x.ItemKind );
				if( _result == 0) _result = y.Star.CompareTo( x.Star );
				if( _result == 0) _result = x.DataID.CompareTo( y.DataID );	
				break;
			}
			_v = _result;
			return _v;
		});
		SortHelper.SetSortKind(ESortType.SortItem,_kind);
	}

	/// <summary>
	/// Orders materials by highest star first, then by lowest DataID. Unlike the other sorts it
	/// takes no kind and records nothing with SortHelper.
	/// </summary>
	public void SortMaterial()
	{
		listMaterial.Sort(( x, y) => {
			int _v = 0;
			int _result = 0;
			_result = y.Star.CompareTo( x.Star );
			if( _result == 0) _result = x.DataID.CompareTo( y.DataID );
			_v=_result;
			return _v;
		});
	}
	#endregion

	#region <-- reward -->

	/// <summary>
	/// Applies a server reward. Each changed currency has its difference from the old value stored
	/// back into the reward data before the new total replaces it. Equipment, items, materials and
	/// shop items go through the matching Update methods, so new ones get "new" markers. When a pet
	/// character is given, each gain is also sent to analytics. An open InspectPanel is then
	/// refreshed.
	/// </summary>
	public void UpdateReward(ZalviMex.NetworkData.RewardData inRewardData, unitCharacter inPetCharacter = null)
	{
	if(inRewardData.CoinChanged)
	{
		// The difference must be taken before PlayerCoin is overwritten. Example: 500 held and
		// coin 650 in the reward gives CoinDiff 150 and a new total of 650.
		inRewardData.CoinDiff = inRewardData.coin - PlayerCoin;
		PlayerCoin = inRewardData.coin;

		// Only gains are logged for currencies; a zero or negative difference sends no event.
		if(inPetCharacter!=null && inRewardData.CoinDiff > 0)
		Singleton<GoogleAnalyticsSingleton>.Instance.LogEvent(eTrackerEvent.Pet.ToString(), ePetAction.GetWalkCoin.ToString(), inPetCharacter.Name, inRewardData.CoinDiff);
	}
		if(inRewardData.CrystalChanged)
		{
			inRewardData.CrystalDiff = inRewardData.crystal - PlayerCrystal;
			PlayerCrystal = inRewardData.crystal;

			if(inPetCharacter!=null && inRewardData.CrystalDiff > 0)
			Singleton<GoogleAnalyticsSingleton>.Instance.LogEvent(eTrackerEvent.Pet.ToString(), ePetAction.GetWalkCrystal.ToString(), inPetCharacter.Name, inRewardData.CrystalDiff);
		}
		
		if(inRewardData.PointsChagned)
		{
			inRewardData.PointsDiff = inRewardData.points - PlayerCreative;
			PlayerCreative = inRewardData.points;

			if(inPetCharacter!=null && inRewardData.PointsDiff > 0)
			Singleton<GoogleAnalyticsSingleton>.Instance.LogEvent(eTrackerEvent.Pet.ToString(), ePetAction.GetWalkCp.ToString(), inPetCharacter.Name, inRewardData.PointsDiff);
		}
		
		if(inRewardData.equips != null)
		{
			foreach(ZalviMex.NetworkData.EquipData equipData in inRewardData.equips)
			{
				UpdateEquip(equipData);

				// Every equipment entry is logged with a count of 1 whenever a pet is given, with
				// no difference check.
				if(inPetCharacter!=null)
				Singleton<GoogleAnalyticsSingleton>.Instance.LogEvent(eTrackerEvent.Pet.ToString(), ePetAction.GetWalkEquip.ToString(), equipData.equip_id.ToString(), 1);
			}
		}
		
		if(inRewardData.items != null)
		{
			foreach(ZalviMex.NetworkData.ItemData itemData in inRewardData.items)
			{
				UpdateItem(itemData);

				if(inPetCharacter!=null && itemData.CountDiff!=0)
					Singleton<GoogleAnalyticsSingleton>.Instance.LogEvent(eTrackerEvent.Pet.ToString(), ePetAction.GetWalkItem.ToString(), itemData.item_id.ToString(), itemData.CountDiff);
			}
		}
		 
		if(inRewardData.materials != null)
		{
			foreach(ZalviMex.NetworkData.MaterialData materialData in inRewardData.materials)
			{
				UpdateMaterial(materialData);

				if(inPetCharacter!=null  && materialData.CountDiff!=0)
				Singleton<GoogleAnalyticsSingleton>.Instance.LogEvent(eTrackerEvent.Pet.ToString(), ePetAction.GetWalkMaterial.ToString(), materialData.material_id.ToString(), materialData.CountDiff);
			}
		}

		if(inRewardData.shopitems != null)
		{
			foreach(ZalviMex.NetworkData.ShopItemData shopItemData in inRewardData.shopitems)
			{
				UpdateShopItem(shopItemData);

				if(inPetCharacter!=null )
				Singleton<GoogleAnalyticsSingleton>.Instance.LogEvent(eTrackerEvent.Pet.ToString(), ePetAction.GetWalkShopItem.ToString(), shopItemData.shopitem_id.ToString(), shopItemData.CountDiff);
			}
		}
													  
		// The panel is looked up on every call; when none is found, nothing is refreshed.
		UGui.InspectPanel _ip = UGui.CanvasControl.Instance.FindPanel<UGui.InspectPanel>();
		if(_ip != null)
		{
			_ip.Refresh(true);
		}
	}//UpdateReward


	#endregion

	/// <summary>
	/// Inserts or updates the lottery counts for one map by its int id, and creates the list first
	/// if it is null.
	/// </summary>
	public void SetMapEventLottery(int mapid,int currentgotlotterys,int maxlotterys)
	{
		if(MapEventLottrtyList==null)
			MapEventLottrtyList = new List<MapEventLotteryInfo>();
		MapEventLotteryInfo info = MapEventLottrtyList.Find(x=>x.MapID == mapid);
		if(info!=null)
		{
			info.CurrentGotEventLottery = currentgotlotterys;
			info.MaxEventLottery = maxlotterys;
		}else
		{
			MapEventLottrtyList.Add(new MapEventLotteryInfo(){MapID = mapid,CurrentGotEventLottery = currentgotlotterys,MaxEventLottery = maxlotterys});
		}
	}
	// 每小时获得绘图券次数
	public class MapEventLotteryInfo
	{
		/// <summary>
		/// Set looks this up as an int, while the getters compare its decimal text with a string
		/// id.
		/// </summary>
		public int MapID;
		public int CurrentGotEventLottery;	//	当前获得次数
		public int MaxEventLottery = -1;		// 最大次数
	}

	/// <summary>
	/// Returns -1 when no entry exists for the map.
	/// </summary>
	public int GetCurrentEventLotteryCount(string mapid)
	{
		var info = GetEventLotteryInfo(mapid);
		return info!=null? info.CurrentGotEventLottery : -1;
	}

	/// <summary>
	/// Returns -1 for an unknown map, the same as the field's default, so an unknown map and an
	/// unset maximum both read as -1.
	/// </summary>
	public int GetMaxEventLotteryCount(string mapid)
	{
		var info = GetEventLotteryInfo(mapid);
		return info!=null? info.MaxEventLottery : -1;
	}

	/// <summary>
	/// The match compares MapID.ToString() with the argument as text, so "7" finds map 7 but "07"
	/// does not.
	/// </summary>
	public MapEventLotteryInfo GetEventLotteryInfo(string inMapId)
	{
		return MapEventLottrtyList == null ? null : MapEventLottrtyList.Find(x => x.MapID.ToString() == inMapId);
	}

    /// <summary>
    /// Updates the score and rank of an existing entry with this id and returns, or adds a new
    /// entry. Leaving out the rank sets it back to -1, even on an existing entry.
    /// </summary>
    public void SetRankingInfo(int id,int score,int rank=-1)
    {
        // i holds the count taken once at the start, and ii is the index.
        for (int i = MyActivityBattleRankingInfos.Count, ii = 0; ii < i; ii++)
        {
            if (MyActivityBattleRankingInfos[ii].ActivityBattleRankID == id)
            {
                MyActivityBattleRankingInfos[ii].ActivityBattleScore = score;
                MyActivityBattleRankingInfos[ii].ActivityBattleRank = rank;
                return;
            }
        }
        MyActivityBattleRankingInfo info = new MyActivityBattleRankingInfo();
        info.ActivityBattleRankID = id;
        info.ActivityBattleScore = score;
        info.ActivityBattleRank = rank;
        MyActivityBattleRankingInfos.Add(info);
    }

    /// <summary>
    /// Refreshes the data for an existing rank_id from the JSON, or creates an entry with rank_id
    /// set before its data is applied.
    /// </summary>
    public void SetRankingData(int id, JSONObject inJson)
    {
        for (int i = ActivityRankdataList.Count, ii = 0; ii < i; ii++)
        {
            if (ActivityRankdataList[ii].rank_id == id)
            {
                ActivityRankdataList[ii].SetData(inJson);
                return;
            }
        }
        ZalviMex.NetworkData.ActivityRankData data = new ZalviMex.NetworkData.ActivityRankData();
        data.rank_id = id;
        data.SetData(inJson);
        ActivityRankdataList.Add(data);
    }

    #region notify tips
	/// <summary>
	/// 小红点
	/// </summary>
	public class NotifyTipInfo
	{
		/// <summary>
		/// The count stored for the function name by SetNotifyTipInfo.
		/// </summary>
		public int Count;
		public string FunctionName = string.Empty;
	}
	
	// 小红点
	public List<NotifyTipInfo> NotifyTips = new List<NotifyTipInfo>();
	/// <summary>
	/// Keeps one entry per FunctionName, compared case-sensitively. A known name gets its count
	/// replaced, and a new name gets a new entry. Init empties the list.
	/// </summary>
	public void SetNotifyTipInfo(string FunctionName, int count)
	{		
		for (int i = NotifyTips.Count, ii = 0; ii < i; ii++)
		{
			if (NotifyTips[ii].FunctionName.Equals(FunctionName))
			{
				NotifyTips[ii].Count = count;
				return;
			}
		}
		
		NotifyTipInfo info = new NotifyTipInfo();
		info.FunctionName = FunctionName;
		info.Count = count;
		
		NotifyTips.Add(info);
	}
	#endregion

    public PlayerBuffs Buffs = new PlayerBuffs();

    public List<string> EventLotteryScenes = new List<string>();

    /* ----------------------------------------------------------------
     * 从server取得的NPC资料
     * 
     * ---------------------------------------------------------------- */
    public unitInteractiveData InteractiveData = new unitInteractiveData();

    public TutorialInfo TutorialData = new TutorialInfo();

    #region <-- Field -->

    /// <summary>
    /// Biscuit cap used by MixBiscuit only when the ParaBiscuit table is empty.
    /// </summary>
    public int DefaultMaxBiscuit = 10;

	private List<unitCharacter> listCharacter = new List<unitCharacter>();
	
	private List<unitEquip> listEquip = new List<unitEquip>();
	
	private List<unitItem> listItem = new List<unitItem>();
	
	private List<unitMaterial> listMaterial = new List<unitMaterial>();

	private List<unitShopItem> listShopItem = new List<unitShopItem>();
	
	private List<baseAchievement> listAchinevement = new List<baseAchievement>();
	
	private List<unitSkilltree> listSkilltree = new List<unitSkilltree>();
	
	private List<baseMail> listMail = new List<baseMail>();
	
	private List<unitMix> listMix = new List<unitMix>();
	
	/// <summary>
	/// Holds the team index read and written by TeamIndex and ReSetTeamIndex, and the current team
	/// whose leader PlayerSupporter returns.
	/// </summary>
	public ZalviMex.NetworkData.TeamsData PlayerTeams = new ZalviMex.NetworkData.TeamsData();

	private List<string> newEquips = new List<string>();
	
	private List<string> newItems = new List<string>();

	private List<string> newMaterials = new List<string>();
	
	private List<int> newCharcters = new List<int>();

	private List<string> newShopItems = new List<string>();

	private List<int> favoriteCharacters = new List<int>();
    
	private List<string> favoriteEquips = new List<string>();
	
	private List<string> favoriteItems = new List<string>();

	private List<int> favoriteMixs = new List<int>();
	
	/// <summary>
	/// Candidate entries keyed by "PlayerID" (string) and "FriendType" (int). The list is kept
	/// sorted by FriendType through SetReinforcementFriends and AddReinforcementFriends.
	/// </summary>
	private List<System.Collections.Hashtable> reinforcementFriends = new List<System.Collections.Hashtable>();
	/// <summary>
	/// Entries taken out with FriendType 2, each stamped with a "time" DateTime. It holds at most
	/// 30 entries, the oldest at the front.
	/// </summary>
	private List<System.Collections.Hashtable> usedReinforcementFriends = new List<System.Collections.Hashtable>();
	
	private List<UGui.GeneralFriendInfo.FriendInfoData> playerFriends = new List<UGui.GeneralFriendInfo.FriendInfoData>();
	private List<UGui.GeneralFriendInfo.FriendInfoData> searchFriends = new List<UGui.GeneralFriendInfo.FriendInfoData>();
	private List<UGui.GeneralFriendInfo.FriendInfoData> inviteFriends = new List<UGui.GeneralFriendInfo.FriendInfoData>();
	
	#endregion
}
