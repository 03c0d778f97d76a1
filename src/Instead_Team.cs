/*
 * Drives a team panel with two modes, chosen by the board's last form. In team editing, member
 * slots can be selected and members come from the teams form's temporary copies. In friend choice,
 * slots are locked and show the saved current team. Team toggles switch the active team, but first
 * ask whether to save when the saved team differs from its edited copy; the answer handlers then
 * apply the switch. BattleRequire builds a battle request from the cached battle info and the team
 * index, and on success moves to the battle scene.
 */
using UnityEngine;
using System;
using System.Linq;
using GameDataEditor;
using GameEnum;
using GameStruct;

public class Instead_Team : MonoBehaviour {

	private UILabel titleText;

	/// <summary>
	/// Init overwrites these entries with children found by name, so values set in the inspector do
	/// not survive Awake.
	/// </summary>
	[SerializeField] private UIToggle[] teamToggle = new UIToggle[3];
	[SerializeField] private ChildBoard[] teamMember = new ChildBoard[4];
	private UIToggle[] memberToggle = new UIToggle[4];

	private int teamIndex;
    public int TempTeamIndex
    {
        get { return teamIndex; }
    }

    private int memberIndex;
    public int TempMemberIndex { get { return memberIndex; } }

    /// <summary>
    /// This is the team picked by the last team toggle. It is kept while the save prompt is open so
    /// that funcYes and funcNo can apply it afterwards.
    /// </summary>
    private int checkIdx;

	void Awake(){
		Init ();
	}
	void Start () {
	}
	void Update () {

	}
	private void Init()
    {
		titleText = GeneralUtility.GetTypeInChildren<UILabel> (this.transform, "Lab");
		teamToggle [0] = GeneralUtility.GetTypeInChildren<UIToggle> (this.transform, "Team1");
		teamToggle [1] = GeneralUtility.GetTypeInChildren<UIToggle> (this.transform, "Team2");
		teamToggle [2] = GeneralUtility.GetTypeInChildren<UIToggle> (this.transform, "Team3");
		teamMember [0] = GeneralUtility.GetTypeInChildren<ChildBoard> (this.transform, "Member01");
		teamMember [1] = GeneralUtility.GetTypeInChildren<ChildBoard> (this.transform, "Member02");
		teamMember [2] = GeneralUtility.GetTypeInChildren<ChildBoard> (this.transform, "Member03");
		teamMember [3] = GeneralUtility.GetTypeInChildren<ChildBoard> (this.transform, "Member04");

		memberToggle [0] = teamMember [0].GetComponent<UIToggle> ();
		memberToggle [1] = teamMember [1].GetComponent<UIToggle> ();
		memberToggle [2] = teamMember [2].GetComponent<UIToggle> ();
		memberToggle [3] = teamMember [3].GetComponent<UIToggle> ();
    }
	public void InitTeam()
    {
		// In team editing the slots are enabled and cleared so one can be picked. In friend choice
		// they are cleared before being disabled, so none stays checked while locked.
		switch (ManagerUI.GameUI.UI_Boad.LastUIForm) {
		case E_UIForm.TeamList:
			titleText.text = "當前隊伍";
			
			memberToggle[0].enabled = true;
			memberToggle[1].enabled = true;
			memberToggle[2].enabled = true;
			memberToggle[3].enabled = true;
            memberToggle [0].Set (false);
			memberToggle [1].Set (false);
			memberToggle [2].Set (false);
			memberToggle [3].Set (false);
			break;

		case E_UIForm.ChooseFriend:
			titleText.text = "戰鬥隊伍";
            memberToggle [0].Set (false);
			memberToggle [1].Set (false);
			memberToggle [2].Set (false);
			memberToggle [3].Set (false);
            memberToggle[0].enabled = false;
			memberToggle[1].enabled = false;
			memberToggle[2].enabled = false;
			memberToggle[3].enabled = false;
			break;
		}

		teamIndex = ManagerSave.Player.TeamIndex;
		teamToggle[teamIndex].Set(true);

		SetTeamMembers();
	}

	public void SetTeamIndex(UIToggle _toggle){
		if (!_toggle.value)
			return;

		switch (ManagerUI.GameUI.UI_Boad.LastUIForm) {
		case E_UIForm.TeamList:
			switch (_toggle.gameObject.name) {
			    case "Team1": checkIdx = 0;break; 
			    case "Team2": checkIdx = 1;break;
			    case "Team3": checkIdx = 2;break;
			}
			// The prompt appears only when the switch targets another team and the saved current
			// team no longer matches the edited copy. The method returns so the switch waits for
			// yes, no or cancel.
			if (checkIdx != teamIndex && !ManagerSave.Player.PlayerTeams.CurrentTeam.members.SequenceEqual (ManagerUI.GameUI.UI_TeamsForm.TempTeams[teamIndex]))
            {
				ManagerUI.GameUI.UI_Message.BoardOpen ("是否儲存變更？", 2, Tips.eTipButton.YesnNo, new Action[]{ funcYes, funcNo, funcCancel });
				return;
			}
            break;

		case E_UIForm.ChooseFriend: 
            break;
        // Any other form ignores the click and the team stays as it is.
        default:
            return;
		}

		switch (_toggle.gameObject.name) {
		    case "Team1": ManagerSave.Player.TeamIndex = 0;break;
		    case "Team2": ManagerSave.Player.TeamIndex = 1;break;
		    case "Team3": ManagerSave.Player.TeamIndex = 2;break;
		}
		teamIndex = ManagerSave.Player.TeamIndex;

		SetTeamMembers();
	}

	public void SetMemberIndex(UIToggle _toggle){
		if (!_toggle.value)
			return;

		switch (_toggle.gameObject.name) {
		    case "Member01": memberIndex = 0;break;
		    case "Member02": memberIndex = 1;break;
		    case "Member03": memberIndex = 2;break;
		    case "Member04": memberIndex = 3;break;
		}
	}

	private void SetTeamMembers(){
		
		switch (ManagerUI.GameUI.UI_Boad.LastUIForm) {
		case E_UIForm.TeamList:
			
			ManagerUI.GameUI.UI_TeamsForm.ReSetCharacters ();

			this.teamMember [0].SetData (ManagerUI.GameUI.UI_TeamsForm.TempTeams[teamIndex][0]);
			this.teamMember [1].SetData (ManagerUI.GameUI.UI_TeamsForm.TempTeams[teamIndex][1]);
			this.teamMember [2].SetData (ManagerUI.GameUI.UI_TeamsForm.TempTeams[teamIndex][2]);
			this.teamMember [3].SetData (ManagerUI.GameUI.UI_TeamsForm.TempTeams[teamIndex][3]);

			// Checks the first three edited slots for the empty id 0. The first empty one is
			// checked and becomes memberIndex, and the return skips the fallback of checking slot
			// 0.
			for (int i = 0; i < 3; i++) {
				if (ManagerUI.GameUI.UI_TeamsForm.TempTeams[teamIndex][i] == 0)
                {
					memberToggle [i].Set (true);
					switch(memberToggle[i].gameObject.name){
					case "Member01": memberIndex = 0;break;
					case "Member02": memberIndex = 1;break;
					case "Member03": memberIndex = 2;break;
					case "Member04": memberIndex = 3;break;
					}
                    return;
				}
			}
			memberToggle [0].Set (true);
			break;

		case E_UIForm.ChooseFriend:
			// Friend choice reads the saved current team, not the edited copies.
			this.teamMember [0].SetData (ManagerSave.Player.PlayerTeams.CurrentTeam.members[0]);
			this.teamMember [1].SetData (ManagerSave.Player.PlayerTeams.CurrentTeam.members[1]);
			this.teamMember [2].SetData (ManagerSave.Player.PlayerTeams.CurrentTeam.members[2]);
			this.teamMember [3].SetData (ManagerSave.Player.PlayerTeams.CurrentTeam.members[3]);
			break;
		}
	}
	public void SetBattleTeam()
    {
		ManagerSave.Player.ReSetTeamIndex();
		BattleRequire();
	}
    public void BattleRequire()
    {
        if (Util.SceneHelper.CheckScene(E_Scene.MainGame))
        {
            ManagerUI.GameUI.UI_Boad.IsHome = true;
            ManagerUI.GameUI.UI_Boad.BoardClose(null);
        }

        JSONObject tempObj = ManagerTempInfo.Temp.NewBattleCache.GetCache();
        tempObj.AddField("eventid", ManagerTempInfo.Temp.NewBattleCache.EventID);
        tempObj.AddField("battleid", ManagerTempInfo.Temp.NewBattleCache.BattleID);
        tempObj.AddField("teamidx", ManagerSave.Player.TeamIndex);

        // On an error result the sent request is logged and a failure message is shown. Otherwise
        // the battle starts and the game timer is reset from the same response.
        ManagerConnect.Battle.BattleBegin(tempObj, delegate (JSONObject _callback)
        {
            string strFunctionName = "BattleBegin";
            var tCheckResult = ManagerInfo.CallbackCheck(strFunctionName, _callback);

            if (tCheckResult["hasError"].b)
            {
                ManagerInfo.ValvatecLog(strFunctionName + " - Send", tempObj, ManagerInfo.LogType.Normal);
                this.BattleRefused();
            }
            else
            {
                this.BattleStart(_callback);
                ManagerMain.GameMain.ResetTimer(_callback);
            }
        });
    }
	void BattleStart(JSONObject _json){
		// Any supporting friend is removed from the reinforcement list and supporters are saved
		// before the response is cached and the scene changes.
		string supporterID = ManagerTempInfo.Temp.NewBattleCache.FriendCache.PlayerID;
		if (!string.IsNullOrEmpty(supporterID))
		{
			ManagerSave.Player.RemoveReinforcementFriend(supporterID);
		}

		// Save update
		ManagerSave.GameSave.UpdateSupporter();

		ManagerTempInfo.Temp.NewBattleCache.BattleBeginCache(_json);

		ManagerMain.GameMain.ChangeScene(E_Scene.MainBattle);
	}
	void BattleRefused()
    {
		ManagerUI.GameUI.UI_Message.BoardOpen ("戰役申請失敗！", true);
	}
	
	private void funcYes()
    {
		// Commits the edits through the teams form. Its completion callback then does what funcNo
		// does, so the switch happens only after the save returns.
		ManagerUI.GameUI.UI_TeamsForm.ChangTeamMember2 (() => 
            {
                ManagerUI.GameUI.UI_TeamsForm.InitMember();
                ManagerSave.Player.TeamIndex = checkIdx;
                teamIndex = ManagerSave.Player.TeamIndex;
                SetTeamMembers();
                ManagerUI.GameUI.UI_Message.BoardClose();
			}
		);
	}

	private void funcNo()
    {
		// Drops the edits by reloading members, then applies the pending team index.
		ManagerUI.GameUI.UI_TeamsForm.InitMember();
		ManagerSave.Player.TeamIndex = checkIdx;
		teamIndex = ManagerSave.Player.TeamIndex;
		SetTeamMembers();
		ManagerUI.GameUI.UI_Message.BoardClose();
	}

	private void funcCancel()
    {
		// Rechecks the toggle of the team that is still active, undoing the toggle the user just
		// picked.
		teamToggle[teamIndex].Set(true);
		ManagerUI.GameUI.UI_Message.BoardClose();
	}

	public void JoinTeamMember(int _memberIdx, int _characterID)
    {
		// Updates only the slot's display; _memberIdx must be 0 to 3.
		teamMember[_memberIdx].SetData(_characterID);
	}


}
