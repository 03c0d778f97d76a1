/*
 * Fills a grid with the player's saved characters for either the team list or the equipment
 * screen. Team_SetCharacters records the current team's member IDs and the slot being edited,
 * rebuilds the grid and shades characters already in the team. Equip_SetCharacters rebuilds the
 * same grid with every row reset. SetCharacter records the DataID of whichever row's toggle turns
 * on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Containt_Characters : MonoBehaviour 
{
    private GridManager myGrid;
    
    [SerializeField]
    private E_UIForm UIForm;
    [SerializeField]
    private int joinTeamCharacter;

    /// <summary>
    /// Working copy of the save's character list, refilled on each rebuild and passed to the grid.
    /// </summary>
    private List<unitCharacter> temp_Characters = new List<unitCharacter>();

    private Color32 shdowColor = new Color32(80,80,80,255);

    /// <summary>
    /// Four member DataIDs of the team being edited, where 0 marks an empty slot; nowIndex is the
    /// slot being replaced.
    /// </summary>
    private int[] nowMember = new int[4];
    private int nowIndex;

    void Awake()
    {
        myGrid = GetComponent<GridManager>();
    }

    void Start()
    {
    }
    
    public void SetCharacter( UIToggle _toggle )
    {
		var childBoard = _toggle.GetComponent<ChildBoard> ();
        if( _toggle.value ){
			// Only a toggle turning on changes the pick; turning one off keeps the earlier value.
			joinTeamCharacter = childBoard.DataID;
        }
    }    

    public void Team_SetCharacters( int[] _members , int _index )
    {
        // The array is kept by reference, so Team_Init reads the caller's array as it stands at
        // that time.
        this.nowMember = _members ;
        this.nowIndex = _index ;

        UIForm = E_UIForm.TeamList;
        joinTeamCharacter = 0;

        temp_Characters.Clear();
        foreach( unitCharacter ch in ManagerSave.Player.Characters )
        {
            temp_Characters.Add( ch );
        }

        // Create_Child makes one row per character before Set_Child fills them.
        myGrid.Create_Child( temp_Characters.Count );
        myGrid.Set_Child( temp_Characters );

        Team_Init();
    }

    private void Team_Init()
    {
        for( int i = 0 ; i < myGrid.Grid_List.GetChildList().Count ; i++ )
        {

            ChildBoard myChild = myGrid.Grid_List.GetChildList()[i].GetComponent<ChildBoard>();

            // Every row is first reset so that shading from an earlier call does not carry over.
            myChild.cIcon.color = Color.white ;
            myChild.numLabel.text = string.Empty ;

            for( int m = 0 ; m < 4 ; m++ )
            {

                // Empty slots are skipped, so no row is matched against a 0 entry.
                if( nowMember[ m ] == 0 )  continue;

                if( myChild.DataID == nowMember[ m ] )
                {
                    
                    // For example, with nowMember {5,0,8,0} and nowIndex 2, character 5 is shaded
                    // and labelled as in the team, while character 8 is shaded with a blank label
                    // because its slot is the one being replaced.
                    myChild.cIcon.color = shdowColor;

                    if( m != nowIndex )
                        myChild.numLabel.text = "組隊中";
                    else
                        myChild.numLabel.text = string.Empty ;
                }

            }

        }
    }

    public void Team_SetCharacter()
    {
        // Closes the board and clears the pick; nothing here writes the pick into the team.
        ManagerUI.GameUI.UI_Boad.BoardClose();

        joinTeamCharacter = 0;
    }

    public void Equip_SetCharacters()
    {
        UIForm = E_UIForm.EquipReadiness;
        joinTeamCharacter = 0;

        temp_Characters.Clear();
        foreach( unitCharacter character in ManagerSave.Player.Characters )
        {
            temp_Characters.Add( character );
        }

        myGrid.Create_Child( temp_Characters.Count );
        myGrid.Set_Child( temp_Characters );

        Equip_Init();
    }

    private void Equip_Init()
    {

        for( int i = 0 ; i < myGrid.Grid_List.GetChildList().Count ; i++ )
        {

            ChildBoard myChild = myGrid.Grid_List.GetChildList()[i].GetComponent<ChildBoard>();
            
            myChild.cIcon.color = Color.white ;
            myChild.numLabel.text = string.Empty ;

        }
    }

    public void Equip_SetCharacter()
    {
    }
}
