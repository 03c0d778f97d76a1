using System.Collections.Generic;
using ZalviMex.NetworkData;

/// <summary>
/// An equip the player owns: the table row in Info plus what the server keeps for this copy
/// (UUID, wearer, level, exp and the reinforced forces).
/// </summary>
public class unitEquip
{
	/// <summary>裝備在DB中的基礎資料</summary>
	public baseEquip Info = new baseEquip();
	public string UUID = string.Empty;
	/// <summary>穿著的角色ID，0 為沒有人穿</summary>
	public int CharacterID { get; set; }
	/// <summary>A copy made from the table alone starts at level 1.</summary>
	public int Level { get; set; } = 1;
	public int Exp { get; set; }
	public int AllExp { get; set; }
	/// <summary>強化加成</summary>
	public int HPForce { get; set; }
	public int AtkForce { get; set; }
	public int DefForce { get; set; }

	public void Equip_SetInfo(int _dataID)
	{
		Info = ManagerData.GameData.GetEquip(_dataID);
	}

	public void SetData(EquipData inData)
	{
		Info = ManagerData.GameData.GetEquip(inData.equip_id);
		UUID = inData.equip_uuid;
		CharacterID = inData.equip_characterid;
		Level = inData.equip_level;
		Exp = inData.equip_exp;
		AllExp = inData.equip_allexp;
		HPForce = inData.equip_hp_force;
		AtkForce = inData.equip_atk_force;
		DefForce = inData.equip_def_force;
	}

	public unitEquip Clone()
	{
		return (unitEquip)MemberwiseClone();
	}

	/// <summary>Null, or a copy with no table row behind it (data ID 0).</summary>
	public static bool IsNullOrEmpty(unitEquip inEquip)
	{
		return inEquip == null || inEquip.DataID == 0;
	}

	public int DataID { get { return Info.ID; } }
	public string Name { get { return Info.Name; } }
	public string Description { get { return Info.Description; } }
	public string Icon { get { return Info.IconID; } }
	public string Picture { get { return Info.PictureID; } }
	public int Star { get { return Info.Star; } }
	public E_Property Property { get { return Info.Property; } }
	public E_Specialty Specialty { get { return Info.Specialty; } }
	/// <summary>專屬角色ID，0 為誰都能穿</summary>
	public int UniqueID { get { return Info.UniqueID; } }
	/// <summary>可進化成的裝備ID</summary>
	public int[] Evolutions { get { return Info.Evolutions; } }
	public baseSkill Skill { get { return ManagerData.GameData.GetSkill(Info.SkillID); } }
	public int MaxLevel { get { return Info.MaxLevel; } }
	public bool IsLevelMax { get { return Level >= MaxLevel; } }
	public bool IsEquiped { get { return CharacterID != 0; } }
	/// <summary>SortHelper sorts equips by this name through reflection.</summary>
	public bool Favorite { get { return ManagerSave.Player.FavoriteEquips.Contains(UUID); } }

	/// <summary>成長表，以 等級-1 為索引</summary>
	public List<baseClassList> GrowLine { get { return Info.GrowLine; } }

	/// <summary>The grow line row of the current level; an empty row when the level is outside it.</summary>
	baseClassList Grow
	{
		get
		{
			var line = GrowLine;
			if (line == null || Level < 1 || Level > line.Count)
				return new baseClassList();
			return line[Level - 1];
		}
	}

	/// <summary>升到下一級所需經驗</summary>
	public int NeedExp { get { return Grow.Exp; } }

	/// <summary>
	/// Exp this equip gives when fed to another: the grow line's running total up to its level
	/// plus the exp it holds, so a level 1 equip with no exp gives one level's worth.
	/// </summary>
	public int RecoverExp { get { return Grow.Recover + Exp; } }
	public int RecoverRateExp { get { return RecoverExp; } }

	/// <summary>強化上限</summary>
	public int MaxHP { get { return Info.MaxHP; } }
	public int MaxAtk { get { return Info.MaxAtk; } }
	public int MaxDef { get { return Info.MaxDef; } }

	/// <summary>基礎值 + 等級成長 + 強化</summary>
	public int FinalHP { get { return Info.BaseHP + Grow.HP + HPForce; } }
	public int FinalAtk { get { return Info.BaseAtk + Grow.Atk + AtkForce; } }
	public int FinalDef { get { return Info.BaseDef + Grow.Def + DefForce; } }
}
