/*
 * Holds one friend's data for a reinforcement choice and shows the player's name. It is filled
 * either from a Hashtable keyed by PlayerID, PlayerName, Character and Equip or from separate
 * values.
 */
using UnityEngine;
using System.Collections;

public class Button_ReinforcementFri : MonoBehaviour {

	public unitCharacter Character;
	public unitEquip CharEquip;

	public int FriendShip;

	public string PlayerID = string.Empty;
	public string PlayerName = string.Empty;

	[SerializeField]
	private UILabel PlayerNameText;
	[SerializeField]
	private UILabel LastTime;

	public void SetData(Hashtable _friend)
	{
		PlayerID 		= (string)_friend["PlayerID"];
		PlayerName		= (string)_friend["PlayerName"];
		// Each cast throws if the stored value has another type. Character must not be null, since
		// its MoodValue is read below.
		Character		= (unitCharacter)_friend["Character"];
		CharEquip		= (unitEquip)_friend["Equip"];

		PlayerNameText.text = PlayerName;
		FriendShip = Character.MoodValue;
	}

	public void SetData(string _playerID, string _playerName, unitCharacter _character, unitEquip _equip)
	{
		PlayerID = _playerID;
		PlayerName = _playerName;
		
		Character = _character;
		CharEquip = _equip;
		
		PlayerNameText.text = PlayerName;
		// Only this overload clears LastTime, and only when it is assigned.
		if(LastTime != null){ LastTime.text = string.Empty; }
		FriendShip = Character.MoodValue;
	}
}
