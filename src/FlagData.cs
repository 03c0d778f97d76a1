/// <summary>An event the player has done (flags_event entry).</summary>
public class EventFlag
{
	public int EventID { get; set; }

	public void Init()
	{
		EventID = 0;
	}
}

/// <summary>
/// A battle the player has won and its three stars (flags_battle entry). A value type, so a
/// lookup that finds nothing gives ID 0 and no stars.
/// </summary>
public struct BattleFlag
{
	public int BattleID;
	public bool[] BattleStar;

	public bool[] BattleStarArray { get { return BattleStar; } }

	public void Init()
	{
		BattleID = 0;
		BattleStar = new bool[3];
	}
}

/// <summary>
/// A character, equip, item or material the album has unlocked (flags_album entry). A value
/// type, so two flags with the same Kind and DataID are equal and the list keeps one of them.
/// </summary>
public struct AlbumFlag
{
	public E_OwnerKind Kind;
	public int DataID;
}

/// <summary>Listed by unitFlags but never filled by the game.</summary>
public class GiftBoxFlag
{
}

/// <summary>Flag icons of the ranking list.</summary>
public enum eGameFlagType
{
	OwnPlayerSelf
}
