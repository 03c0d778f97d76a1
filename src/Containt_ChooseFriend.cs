/*
 * Prepares the team and support-helper choice shown before a battle. Awake finds three team
 * toggles and four member boards under the scene object "InsteadBoard_Team".
 * GetReinforcementFriends fetches battle records from the server unless ten or more helpers are
 * already stored, and turns each usable record into a Hashtable in the save. SetChooseFriendList
 * builds the grid from the save's helpers and takes the grid's button list, which SetTeam then
 * uses to select a helper. SetFriendID writes the chosen helper into the battle cache and
 * remembers its player ID for later rebuilds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Containt_ChooseFriend : MonoBehaviour 
{
    private GridManager mGrid;

    [SerializeField]
    private UIToggle[] teamToggle = new UIToggle[3];
    [SerializeField]
    private ChildBoard[] teamMember = new ChildBoard[4];

    private int tempIndex;

    private List<Button_ReinforcementFri> reinforcementFriList = new List<Button_ReinforcementFri>();
	/// <summary>
	/// Player ID of the last chosen helper, kept across list rebuilds; empty means no choice yet.
	/// </summary>
	private string tempPlayerID = string.Empty;

	void Awake()
    {
        mGrid = GetComponent<GridManager>();
        Init();
    }

    private void Init()
    {
        // GameObject.Find returns null when no active object has this name, and reading transform
        // then throws.
        Transform containt = GameObject.Find("InsteadBoard_Team").transform;

        teamToggle[0] = containt.GetTypeInChildren<UIToggle>("Team1");
        teamToggle[1] = containt.GetTypeInChildren<UIToggle>("Team2");
        teamToggle[2] = containt.GetTypeInChildren<UIToggle>("Team3");

		teamMember[0] = containt.GetTypeInChildren<ChildBoard>("Member01");
		teamMember[1] = containt.GetTypeInChildren<ChildBoard>("Member02");
		teamMember[2] = containt.GetTypeInChildren<ChildBoard>("Member03");
		teamMember[3] = containt.GetTypeInChildren<ChildBoard>("Member04");
    }

    void Start()
    {
    }

    private void InitFriList()
    {
        // Takes the grid's own list, so later changes the grid makes to it are seen here.
        reinforcementFriList = mGrid.RFriList;
    }

    public void SetTeam()
    {

        // TeamIndex selects one of the three team toggles, so any value outside 0 to 2 throws.
        tempIndex = ManagerSave.Player.TeamIndex ;

        teamToggle[ tempIndex ].Set(true);

        SetTeamMember();

		// Must run after SetChooseFriendList has filled reinforcementFriList, or no helper is
		// selected.
		InitFriendToggle ();
    }

    private void SetTeamMember()
    {
		// The current team is expected to hold at least four members, one per board.
		this.teamMember[0].SetData( ManagerSave.Player.PlayerTeams.CurrentTeam.members[0] );
		this.teamMember[1].SetData( ManagerSave.Player.PlayerTeams.CurrentTeam.members[1] );
		this.teamMember[2].SetData( ManagerSave.Player.PlayerTeams.CurrentTeam.members[2] );
		this.teamMember[3].SetData( ManagerSave.Player.PlayerTeams.CurrentTeam.members[3] );
    }
	
	public void GetReinforcementFriends( Action<bool> _isDone ) {

		// With ten or more helpers already stored, no request is sent and the caller is told at
		// once.
		if( ManagerSave.Player.ReinforcementFriendAmount >= 10 )
		{
			_isDone ( true );
			return;
		}

		JSONObject data = new JSONObject ();
		// Asks the server for 30 battle records.
		data.AddField("battlecount", 30);

		ManagerConnect.Friendly.DoGetBattles (data, (JSONObject _callback) => {

				unitCharacter character;
				unitEquip equip;

				JSONObject json;
				Hashtable temps;
				List<Hashtable> battles = new List<Hashtable>();

				for( int i = 0 ; i < _callback["battleinfo"].Count ; i ++ )
				{
					json = _callback["battleinfo"][i];

					// Records with an empty player name, and those of the current player, are
					// skipped.
					if(string.IsNullOrEmpty(json["playerinfo"]["player_name"].str))
						continue;

					if(json["player_id"].str.Equals(ManagerMain.GameMain.PlayerID))
						continue;

					character = new unitCharacter();
					// Character and equip are built from their IDs and then given the record's
					// levels.
					character.Character_SetInfo(json["character"]["character_id"].IntNum);
					character.Level = json["character"]["character_level"].IntNum;
					equip = new unitEquip();
					equip.Equip_SetInfo(json["equip"]["equip_id"].IntNum);
					equip.Level = json["equip"]["equip_level"].IntNum;

					temps = new Hashtable();
					temps.Add("PlayerID", json["player_id"].str);
					temps.Add("PlayerName", json["playerinfo"]["player_name"].str);
					temps.Add("LoginTime", json["playerinfo"]["player_logintime"].str);
					temps.Add("Character", character);
					temps.Add("Equip", equip);
					temps.Add("FriendType", (int)ZalviMex.eFriendType.STRANGER); // unitPlayer sorts the helpers by it

					battles.Add(temps);
				}
				
				// Hands all collected records to the save; _isDone is only called once the reply
				// has been handled.
				ManagerSave.Player.SetReinforcementFriends(battles);
				_isDone ( true );
		});

    }

    public void SetChooseFriendList()
    {

        // Each Hashtable must hold a "Character" and an "Equip" of those types, or the casts below
        // throw.
        Hashtable[] temp = ManagerSave.Player.PickReinforcementFriends( 10 ).ToArray() ;

        List<unitCharacter> tempFriList = new List<unitCharacter>();
        List<unitEquip> tempFriEquipList = new List<unitEquip>();

        // Rows are created before Set_Child fills them with the parallel character and equip
        // lists.
        mGrid.Create_Child( temp.Length );

        for( int i = 0 ; i < temp.Length ; i++ )
        {
            tempFriList.Add( ( unitCharacter )temp[ i ][ "Character" ] );
            tempFriEquipList.Add( ( unitEquip )temp[ i ][ "Equip" ] );
        }

        mGrid.Set_Child( tempFriList, tempFriEquipList );
        mGrid.Set_FriendObj( temp );

        // Refreshes reinforcementFriList from the grid after it has been rebuilt.
        InitFriList();
    }

    public void InitFriendToggle()
    {
		// Index 0 is the default when there is no saved pick.
		int tempInt = 0;

		// With no earlier pick, the first helper is selected; an empty list selects nothing.
		if( reinforcementFriList.Count == 0 )
			return;

		if( !string.IsNullOrEmpty( tempPlayerID ) )
			tempInt = reinforcementFriList.FindIndex( x => x.PlayerID.Equals( tempPlayerID ) );

		// If the saved player is no longer listed, FindIndex yields -1 and the first helper is selected.
		if( tempInt < 0 )
			tempInt = 0;

		// If the helper row has no toggle in its children, nothing is selected.
		UIToggle toggle = reinforcementFriList[ tempInt ].GetComponentInChildren<UIToggle>();

		if( toggle != null )
			toggle.Set(true);
    }

    public void SetFriendID( UIToggle _toggle )
    {

        // Only a toggle turning on records a helper.
        if( !_toggle.value ) return;

        Button_ReinforcementFri tempData = _toggle.GetComponentInParent<Button_ReinforcementFri>();

        // This local tempIndex hides the team index field; the first row with a matching PlayerID
        // is used.
        int tempIndex = reinforcementFriList.FindIndex( x => x.PlayerID.Equals( tempData.PlayerID ) );

        tempPlayerID = reinforcementFriList[ tempIndex ].PlayerID ;

        // Instead_Team.BattleStart and the battle (GameBattleMode, or BattleManager through BattleCache) read the helper from the battle cache.
        ManagerTempInfo.Temp.NewBattleCache.FriendCache.PlayerID = tempPlayerID;
        // The remaining cache fields come from the clicked row itself rather than the list entry.
        ManagerTempInfo.Temp.NewBattleCache.FriendCache.PlayerName = tempData.PlayerName;
        ManagerTempInfo.Temp.NewBattleCache.FriendCache.ItsID = tempData.Character.DataID;
        ManagerTempInfo.Temp.NewBattleCache.FriendCache.ItsLevel = tempData.Character.Level;
        ManagerTempInfo.Temp.NewBattleCache.FriendCache.EquipID = tempData.CharEquip.DataID;
        ManagerTempInfo.Temp.NewBattleCache.FriendCache.EquipLevel = tempData.CharEquip.Level;
        ManagerTempInfo.Temp.NewBattleCache.FriendCache.FriendShip = tempData.FriendShip;
    }
}
