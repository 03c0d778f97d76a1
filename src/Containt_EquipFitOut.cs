/*
 * Screen for changing one character's equipment. SetCharacter loads the character from the save,
 * starts loading its portrait and shows the current equip's stats and skill; it must run before
 * ReSetEquipList, which reads tempCharacter. InitSort and ChangeSort pick a sort kind, label the
 * sort button, sort the saved equips and rebuild the list of unworn equips behind a blank first
 * row. Turning a row's toggle on stores that equip and shows stat differences, and EquipFit sends
 * an equip or unequip request and refreshes both panels once the reply succeeds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Containt_EquipFitOut : MonoBehaviour 
{
    private UIScrollView EquipScrollView;
    private UIDragScrollView EquipDragScroll;
    
    private UI2DSprite characterPic;
    
    private UILabel Label_hp;
    private UILabel Label_atk;
    private UILabel Label_def;

    private UILabel Label_skilltitle;
    private UILabel Label_skillinfo;
    
    private ChildBoard EquipIcon;

    private GridManager myGrid;

    private Color32 shdowColor = new Color32(80,80,80,255);

    /// <summary>
    /// Sort kind from 0 to 5; kinds 2, 3 and 4 also show attack, defence or HP on each row.
    /// </summary>
    private int mySort;
    
    private List<unitEquip> tempEquips = new List<unitEquip>();
    private unitCharacter tempCharacter;
    private unitEquip tempEquip;

    void Awake()
    {
        Init();
    }

    private void Init()
    {
        // UI parts are found by child name once in Awake.
        EquipScrollView = transform.GetTypeInChildren<UIScrollView>("Scroll View");
        EquipDragScroll = transform.GetTypeInChildren<UIDragScrollView>("Container");
        
        characterPic = transform.GetTypeInChildren<UI2DSprite>("characterPic");
        
        Label_hp = transform.GetTypeInChildren<UILabel>("Label_hp");
        Label_atk = transform.GetTypeInChildren<UILabel>("Label_atk");
        Label_def = transform.GetTypeInChildren<UILabel>("Label_def");

        Label_skilltitle = transform.GetTypeInChildren<UILabel>("Label_skilltitle");
        Label_skillinfo = transform.GetTypeInChildren<UILabel>("Label_skillinfo");

        EquipIcon = transform.FindChild("Panel_Char").GetTypeInChildren<ChildBoard>("ChildBoard");

        myGrid = GetComponent<GridManager>();
    }

    public void SetCharacter( int _charID )
    {
        tempCharacter = ManagerSave.Player.FindCharacter( _charID );

		// The portrait loads asynchronously, so it can appear after the labels below are set.
		ManagerBundle.GameBundle.GetSpriteAsync( tempCharacter.Picture, E_BundleKind.Characters, characterPic, true);

		SetCharacterInfo();
    }

	private void SetCharacterInfo()
	{
		// An empty UUID means nothing is worn: the icon is hidden, but the labels still read the
		// Equip object.
		if( string.IsNullOrEmpty( tempCharacter.Equip.UUID ) )
		{
			this.EquipIcon.gameObject.SetActive (false);
		}
		else
		{
			this.EquipIcon.gameObject.SetActive (true);
			this.EquipIcon.SetData( tempCharacter.Equip.UUID, E_OwnerKind.Equip, false );
		}
		
		this.Label_hp.text = string.Format( "{0}" , tempCharacter.Equip.FinalHP );
		this.Label_atk.text = string.Format( "{0}" , tempCharacter.Equip.FinalAtk );
		this.Label_def.text = string.Format( "{0}" , tempCharacter.Equip.FinalDef );
		
		this.Label_skilltitle.text = tempCharacter.Equip.Skill.Name ;
		this.Label_skillinfo.text = tempCharacter.Equip.Skill.ShowDescription ;
	}

    public void ReSetEquipList()
    {

        tempEquips.Clear();

        foreach( unitEquip _equip in ManagerSave.Player.Equips )
        {
			// Equips worn by any character are left out.
			if( _equip.CharacterID != 0 )
				continue;

			// An equip with a nonzero UniqueID is only listed for the character of that DataID;
			// UniqueID 12, for example, appears only when character 12 is shown.
			if( _equip.UniqueID != 0 && _equip.UniqueID != tempCharacter.DataID )
				continue;

            tempEquips.Add( _equip );
        }

		// The blank equip sits at index 0; EquipFit treats a pick with an empty UUID as unequip,
		// and ReSetEquipListInfo resets this row with SetNone.
		unitEquip tempItem = new unitEquip();
		tempEquips.Insert( 0 , tempItem );

        myGrid.Create_Child( tempEquips.Count );
        myGrid.Set_Child( tempEquips );
        
        // Starts at 1 so that the blank row gets no value text.
        for( int i = 1 ; i < tempEquips.Count ; i++ )
        {

            ChildBoard myChild = myGrid.Grid_List.GetChildList()[ i ].GetComponent<ChildBoard>();

            switch( mySort )
            {
                case 2:
                    myChild.SetMsg( tempEquips[ i ].FinalAtk.ToString() );
                    break;
                case 3:
                    myChild.SetMsg( tempEquips[ i ].FinalDef.ToString() );
                    break;
                case 4:
                    myChild.SetMsg( tempEquips[ i ].FinalHP.ToString() );
                    break;
                default:
                    break;
            }

        }
        
        // Scrolls back to the top: the panel's y position, clip offset and shared scroll bar are
        // all reset before the bar is attached.
        EquipScrollView.transform.localPosition = new Vector2( EquipScrollView.transform.localPosition.x , 0 );
        EquipScrollView.GetComponent<UIPanel>().clipOffset = Vector2.zero;
        ManagerUI.GameUI.UI_ScrollBar.value = 0;
        EquipScrollView.verticalScrollBar = ManagerUI.GameUI.UI_ScrollBar;

        // Dragging is turned off when every row fits; with DragCount 8 and 5 rows (4 equips plus
        // the blank), for example, no drag.
        if( myGrid.Grid_List.GetChildList().Count <= myGrid.DragCount )
            EquipDragScroll.enabled = false;
        else 
            EquipDragScroll.enabled = true;

        // Colours and toggles are set after the rows exist, since the next method reads them.
        ReSetEquipListInfo();
    }

    private void ReSetEquipListInfo()
    {

        foreach( Transform item in myGrid.Grid_List.GetChildList() )
        {

            ChildBoard childItem = item.GetComponent<ChildBoard>();

            // Maps each row to the tempEquips entry at the same index, which relies on the grid
            // keeping the order Set_Child gave it. Worn equips are shaded, labelled and have their
            // toggles turned off and disabled.
            if( tempEquips[ myGrid.Grid_List.GetChildList().FindIndex( x=>x.Equals( item ) ) ].CharacterID != 0 )
            {
                childItem.cIcon.color = shdowColor ;
                childItem.numLabel.text = "裝備中";

				if( childItem.myToggle != null )
				{
					childItem.myToggle.Set( false );
					childItem.myToggle.enabled = false;
				}
            }
            else
            {
                childItem.cIcon.color = Color.white ;
                childItem.numLabel.text = string.Empty;

				// Toggles are turned off here as well, so no row stays picked after a rebuild.
				if( childItem.myToggle != null )
				{
					childItem.myToggle.Set( false );
					childItem.myToggle.enabled = true;
				}
            }
        }

        // Runs after the loop, so SetNone has the last word on the blank row.
        ChildBoard initChild = myGrid.Grid_List.GetChildList()[ 0 ].GetComponent<ChildBoard>();
        initChild.SetNone();
    }

    public void InitSort()
    {
        // Applies the stored sort kind as it is.
        mySort = SortHelper.GetSortKind( ESortType.SortEquip );

        DoSort( mySort );
    }
    
    public void ChangeSort()
    {
        // Steps from the stored kind rather than mySort, and wraps past 5: a stored 5 becomes 6
        // and then 0.
        mySort = SortHelper.GetSortKind( ESortType.SortEquip );

        mySort++;
        if( mySort > 5 ) mySort = 0 ;

        DoSort( mySort );
    }

    private void DoSort( int _sort )
    {

        UILabel tempSortLabel = ManagerUI.GameUI.UI_Button_Sort.GetComponentInChildren<UILabel>();

        switch( _sort )
        {
            case 0:
                tempSortLabel.text = "星等";
                break;
            case 1:
                tempSortLabel.text = "最愛";
                break;
            case 2:
                tempSortLabel.text = "攻擊力";
                break;
            case 3:
                tempSortLabel.text = "防禦力";
                break;
            case 4:
                tempSortLabel.text = "生命";
                break;
            case 5:
                tempSortLabel.text = "屬性";
                break;
            default:
                break;
        }

        // The save's equip list is sorted in place before the rebuild, because ReSetEquipList
        // walks it in order.
        ManagerSave.Player.SortEquip( _sort );

        ReSetEquipList();
    }

    public void SetNewEquip( UIToggle _toggle )
    {

        // Only a toggle turning on changes the pick.
        if( !_toggle.value ) return;

        ChildBoard childBoard = _toggle.GetComponent<ChildBoard>();

        tempEquip = ManagerSave.Player.FindEquip( childBoard.UUID );

        // Each label shows the current value followed by the signed difference, with one colour
        // tag for a drop and another for a gain; a current HP of 120 against a new 100 shows "120"
        // and "-20". A zero difference shows as +0.
        int diffValue = ( tempEquip.FinalHP - tempCharacter.Equip.FinalHP );
        if( diffValue < 0 )
            Label_hp.text = String.Format( "{0}  [d6462d]-{1}[-]", tempCharacter.Equip.FinalHP, Mathf.Abs( diffValue ) );
        else
            Label_hp.text = String.Format( "{0}  [2bef21]+{1}[-]", tempCharacter.Equip.FinalHP, Mathf.Abs( diffValue ) );
        
        diffValue = ( tempEquip.FinalAtk - tempCharacter.Equip.FinalAtk )  ;
        if( diffValue < 0 )
            Label_atk.text = String.Format( "{0}  [d6462d]-{1}[-]", tempCharacter.Equip.FinalAtk, Mathf.Abs( diffValue ) );
        else
            Label_atk.text = String.Format( "{0}  [2bef21]+{1}[-]", tempCharacter.Equip.FinalAtk, Mathf.Abs( diffValue ) ); 

        diffValue = ( tempEquip.FinalDef - tempCharacter.Equip.FinalDef )  ;
        if( diffValue < 0 )
            Label_def.text = String.Format( "{0}  [d6462d]-{1}[-]", tempCharacter.Equip.FinalDef, Mathf.Abs( diffValue ) );
        else
            Label_def.text = String.Format( "{0}  [2bef21]+{1}[-]", tempCharacter.Equip.FinalDef, Mathf.Abs( diffValue ) ); 
    }

    public void EquipFit()
    {

        // With no pick, a one-button message is shown and nothing is sent.
        if( tempEquip == null )
        {

            ManagerUI.GameUI.UI_Message.ButtonCount = 1 ;
            ManagerUI.GameUI.UI_Message.BoardOpen( "未選擇裝備", true );
            return ;

        }
        else if( string.IsNullOrEmpty( tempEquip.UUID ) )
        {

            JSONObject data = new JSONObject();

            data.AddField("character_id", tempCharacter.DataID);

            // An unequip request needs only the character's DataID.
            ManagerConnect.Revision.DoUnEquip( data , ( JSONObject _callback ) => {
					
					var doingAPI = "EquipFitOut";
					JSONObject callback = ManagerInfo.CallbackCheck(doingAPI, _callback);
					
					// On an error the message is shown and the save and screen are left unchanged.
					if( callback["hasError"].b ) {
						ManagerUI.GameUI.UI_Message.BoardOpen(callback["message"].str, 1, Tips.eTipButton.OKnCancel, new Action[]{ ManagerUI.GameUI.UI_Message.BoardClose });
						return;
					}

                    // After the save is updated, SetCharacter and ReSetEquipList rebuild both
                    // panels from it.
                    ManagerSave.GameSave.UnEquip( _callback );
					ManagerSave.GameSave.UpdateSupporter ();

					SetCharacter( tempCharacter.DataID );
					ReSetEquipList();
            } );

        }
        else
        {

            JSONObject data = new JSONObject();

            // The equip request nests the character ID and equip UUID under "equip".
            data.AddField("equip", new JSONObject());

            data["equip"].AddField("character_id", tempCharacter.DataID);
            data["equip"].AddField("equip_uuid", tempEquip.UUID);

            ManagerConnect.Revision.DoEquip( data , ( JSONObject _callback ) => {

				var doingAPI = "EquipFitOut";
				JSONObject callback = ManagerInfo.CallbackCheck(doingAPI, _callback);
				
				if( callback["hasError"].b ) {
					ManagerUI.GameUI.UI_Message.BoardOpen(callback["message"].str, 1, Tips.eTipButton.OKnCancel, new Action[]{ ManagerUI.GameUI.UI_Message.BoardClose });
					return;
				}

            	ManagerSave.GameSave.EquipBack( _callback );
				ManagerSave.GameSave.UpdateSupporter ();

				SetCharacter( tempCharacter.DataID );
				ReSetEquipList();
            });

        }

        // Cleared right after the request is issued, whether or not the reply has arrived, so each
        // press needs a new pick.
        tempEquip = null ;
    }

    public void ReShowCharacterInfo()
    {
        // Opens the character info screen for the same character.
        ManagerUI.GameUI.UI_CharacterInfo.SetCharacter( tempCharacter.DataID );
        ManagerUI.GameUI.UI_Jump.BoardOpen( E_OwnerKind.Character );
    }

    public void ShowFavorite( string _uuid )
    {
        // Shows the lock on the first row with this UUID; if no row matches, nothing changes.
        for( int i = 0 ; i < myGrid.Grid_List.GetChildList().Count ; i++ )
        {
            ChildBoard childItem = myGrid.Grid_List.GetChildList()[ i ].GetComponent<ChildBoard>();
            
            if( childItem.UUID == _uuid )
            {
                childItem.ShowLock();
                break;
            }
        }
    }

    public void HideFavorite( string _uuid )
    {
        // Hides the lock on the first row with this UUID, mirroring ShowFavorite.
        for( int i = 0 ; i < myGrid.Grid_List.GetChildList().Count ; i++ )
        {
            ChildBoard childItem = myGrid.Grid_List.GetChildList()[ i ].GetComponent<ChildBoard>();
            
            if( childItem.UUID == _uuid )
            {
                childItem.HideLock();
                break;
            }
        }
    }
}
