/*
 * Builds the character grid for the team screen and edits three four-member teams held in memory.
 * DoSort is the main refresh: it sorts the saved characters, copies the saved teams into teams,
 * rebuilds the grid and redraws the team view, then marks which characters are in the team being
 * edited. JoinTeamMember writes one pick into the slot chosen on the team view, swapping when the
 * character already sits in another slot. ChangTeamMember2 sends the edited teams to the server.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Containt_TeamNew : MonoBehaviour
{
    UIScrollView TeamScrollview;
    UIDragScrollView TeamDragScroll;
    GridManager myGrid;
    int mySort;
    /// <summary>
    /// Tint used for characters already in the team being edited.
    /// </summary>
    Color32 shdowColor = new Color32(80, 80, 80, 255);

    List<unitCharacter> characters = new List<unitCharacter>();
    /// <summary>
    /// Three teams of four, indexed by TempTeamIndex.
    /// </summary>
    int[][] teams = new int[][] { new int[4], new int[4], new int[4] };
    public int[][] TempTeams
    {
        get { return teams; }
    }

    void Awake()
    {
        TeamScrollview = GeneralUtility.GetTypeInChildren<UIScrollView>(transform, "Scroll View");
        TeamDragScroll = GeneralUtility.GetTypeInChildren<UIDragScrollView>(transform, "Container_Collider");
        myGrid = GetComponent<GridManager>();
    }

    void Start()
    {

    }

    public void InitCharacters()
    {
        characters.Clear();
        List<unitCharacter> _characters = ManagerSave.Player.Characters;
        foreach (unitCharacter _character in _characters)
        {
            characters.Add(_character);
        }
        unitCharacter _none = new unitCharacter();
        // A blank character goes first, so grid child 0 is the empty choice that clears a team
        // slot; the stat loop below therefore starts at 1.
        characters.Insert(0, _none);
        myGrid.Create_Child(characters.Count);
        myGrid.Set_Child(characters, null);
        ChildBoard _child;
        for (int a = 1; a < characters.Count; a++)
        {
            _child = myGrid.Grid_List.GetChildList()[a].GetComponent<ChildBoard>();
            // Sort kinds 1 to 4 show the matching stat on each board; kinds 0 and 5 add no text.
            switch (mySort)
            {
                case 1:
                    _child.SetMsg(characters[a].Atk.ToString());
                    break;
                case 2:
                    _child.SetMsg(characters[a].Def.ToString());
                    break;
                case 3:
                    _child.SetMsg(characters[a].ShowSpeed);
                    break;
                case 4:
                    _child.SetMsg(characters[a].HP.ToString());
                    break;
            }

        }
        Vector2 _pos = TeamScrollview.transform.localPosition;
        _pos.y = 0;
        TeamScrollview.transform.localPosition = _pos;
        TeamScrollview.GetComponent<UIPanel>().clipOffset = Vector2.zero;
        ManagerUI.GameUI.UI_ScrollBar.value = 0;

        // Dragging stays off when all children fit within DragCount; otherwise the shared scroll
        // bar is attached.
        if (myGrid.Grid_List.GetChildList().Count <= myGrid.DragCount)
        {
            TeamDragScroll.enabled = false;
        }
        else
        {
            TeamScrollview.verticalScrollBar = ManagerUI.GameUI.UI_ScrollBar;
            TeamDragScroll.enabled = true;
        }

    }

    public void InitMember()
    {
        // Each team array is replaced by a new array built from the saved member list, so edits
        // here stay local until they are saved.
        for (int i = 0; i < teams.Length; i++)
            teams[i] = ManagerSave.Player.PlayerTeams.battle_teams[i].members.ToArray();
    }

    public void ReSetCharacters()
    {
        ChildBoard _child;
        int _checkIdx = -1;
        foreach (Transform _tf in myGrid.Grid_List.GetChildList())
        {
            _child = _tf.GetComponent<ChildBoard>();
            // Only the team at TempTeamIndex is checked, so characters in the other two teams are
            // shown as free.
            _checkIdx = Array.IndexOf(teams[ManagerUI.GameUI.Ins_Team.TempTeamIndex], _child.DataID);
            if (_checkIdx >= 0)
            {
                _child.cIcon.color = shdowColor;
                _child.numLabel.text = "組隊中";
            }
            else
            {
                _child.cIcon.color = Color.white;
                _child.numLabel.text = string.Empty;
            }
            // An entry with DataID 0 is always shown plain, even when the team contains 0.
            if (_child.DataID == 0)
            {
                _child.cIcon.color = Color.white;
                _child.numLabel.text = string.Empty;
            }
        }
        // Child 0 is then reset to the empty-choice look.
        _child = myGrid.Grid_List.GetChildList()[0].GetComponent<ChildBoard>();
        _child.SetNone();
    }

    public void InitSort()
    {
        mySort = SortHelper.GetSortKind(ESortType.SortCharacter);
        DoSort(mySort);
    }

    public void ChangeSort()
    {
        mySort = SortHelper.GetSortKind(ESortType.SortCharacter);
        mySort++;
        // Cycles through 0 to 5, so 5 wraps to 0.
        if (mySort > 5)
            mySort = 0;
        DoSort(mySort);

    }

    void DoSort(int _sort)
    {
        UILabel _textsort = ManagerUI.GameUI.UI_Button_Sort.GetComponentInChildren<UILabel>();
        switch (_sort)
        {
            case 0:
                _textsort.text = "等級";
                break;
            case 1:
                _textsort.text = "攻擊力";
                break;
            case 2:
                _textsort.text = "防禦力";
                break;
            case 3:
                _textsort.text = "速度";
                break;
            case 4:
                _textsort.text = "生命";
                break;
            case 5:
                _textsort.text = "特性";
                break;
        }
        // Order matters here: the saved list is sorted before the grid is rebuilt from it, and
        // marks are applied only after the grid exists.
        ManagerSave.Player.SortCharacter(_sort);
        InitMember();
        InitCharacters();
        ManagerUI.GameUI.Ins_Team.InitTeam();
        ReSetCharacters();
    }

    public void JoinTeamMember(ChildBoard _member)
    {
        int _tmpTeamIndex = ManagerUI.GameUI.Ins_Team.TempTeamIndex;
        int _tmpmemberIndex = ManagerUI.GameUI.Ins_Team.TempMemberIndex;
        int _checkExistIdx = -1;
        // Picking the character already in the chosen slot changes nothing.
        if (teams[_tmpTeamIndex][_tmpmemberIndex].Equals(_member.DataID))
            return;
        // The empty choice just writes its DataID into the slot.
        if (_member.IsNone)
        {
            ManagerUI.GameUI.Ins_Team.JoinTeamMember(_tmpmemberIndex, _member.DataID);
            teams[_tmpTeamIndex][_tmpmemberIndex] = _member.DataID;
        }
        else
        {
            // If the character already sits elsewhere in this team, that slot takes the chosen
            // slot's current member, so no character appears twice. For example, team 5,7,0,0 with
            // slot 0 chosen and 7 picked becomes 7,5,0,0.
            _checkExistIdx = Array.IndexOf(teams[_tmpTeamIndex], _member.DataID);
            if (_checkExistIdx >= 0)
            {
                ManagerUI.GameUI.Ins_Team.JoinTeamMember(_checkExistIdx, teams[_tmpTeamIndex][_tmpmemberIndex]);
                teams[_tmpTeamIndex][_checkExistIdx] = teams[_tmpTeamIndex][_tmpmemberIndex];
            }
            ManagerUI.GameUI.Ins_Team.JoinTeamMember(_tmpmemberIndex, _member.DataID);
            teams[_tmpTeamIndex][_tmpmemberIndex] = _member.DataID;
        }
        ReSetCharacters();
        
    }

    public void ChangTeamMember()
    {
        ChangTeamMember2(null);
    }

    /// <summary>
    /// Saves the three teams as the current team page does (revision/teamup), then calls _endfunc if given.
    /// </summary>
    public void ChangTeamMember2(System.Action _endfunc)
    {
        // Only the member lists are replaced; all other team data comes from the saved teams.
        ZalviMex.NetworkData.TeamsData _teams = ManagerSave.Player.PlayerTeams.Clone();
        for (int i = 0; i < teams.Length; i++)
            _teams.battle_teams[i].members = new List<int>(teams[i]);
        // _endfunc runs on every response, whatever inResult holds.
        ManagerConnect.Revision.RequestSaveTeamup(_teams, (inResult, inResponse) => _endfunc?.Invoke());
    }
}
