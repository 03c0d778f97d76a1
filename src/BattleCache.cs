using System.Collections.Generic;

/// <summary>
/// The older battle controller's cache: the battle being fought and, once SaveCache has run, both
/// teams, the wave, the live skill effects and the item use, so that BattleManager can resume it.
/// Kept in memory (ManagerTempInfo lives for the whole run).
/// </summary>
public class BattleCache
{
	public class CharacterCache
	{
		public int HP, MP;
		public bool SkillAtk;
		public Dictionary<E_SkillEffectType, float> Bef_Buff = new Dictionary<E_SkillEffectType, float>();
		public Dictionary<E_SkillEffectType, float> Bak_Buff = new Dictionary<E_SkillEffectType, float>();

		public CharacterCache() { }

		public CharacterCache(FightCharacter _fc)
		{
			HP = _fc.Hp;
			MP = _fc.Mp;
			SkillAtk = _fc.SkillAttack;
			Bef_Buff = new Dictionary<E_SkillEffectType, float>(_fc.Bef_Buff);
			Bak_Buff = new Dictionary<E_SkillEffectType, float>(_fc.Bak_Buff);
		}
	}

	/// <summary>The helper picked for the battle is the one NewBattleCache keeps (its character and equip); exp and the
	/// equip's forces are not kept there, so they stay 0.</summary>
	public class FriendCache
	{
		public int CharacterID { get { return ManagerTempInfo.Temp.NewBattleCache.FriendCache.ItsID; } }
		public int CharacterLevel { get { return ManagerTempInfo.Temp.NewBattleCache.FriendCache.ItsLevel; } }
		public int CharEquipDataID { get { return ManagerTempInfo.Temp.NewBattleCache.FriendCache.EquipID; } }
		public int CharacterExp, CharEquipHpForce, CharEquipAtkForce, CharEquipDefForce;
		public CharacterCache CharacterAvatarCache = new CharacterCache();
	}

	public class StatusCache
	{
		public int Wave = 1;
		/// <summary>Uses spent of each of the five carried items.</summary>
		public int[] ItemUsage = new int[5];
		public Dictionary<E_SkillEffectType, Dictionary<string, List<SkillEffect>>> SkillEffect = new Dictionary<E_SkillEffectType, Dictionary<string, List<SkillEffect>>>();
	}

	/// <summary>The battle being fought is the one its begin wrote into NewBattleCache, whose BattleID BattleManager.Init reads too.</summary>
	public int EventID { get { return ManagerTempInfo.Temp.NewBattleCache.EventID; } }
	public int BattleID { get { return ManagerTempInfo.Temp.NewBattleCache.BattleID; } }
	public int PreSceneIdx { get { return ManagerTempInfo.Temp.NewBattleCache.PreSceneIdx; } }
	public int RewardCount { get { return ManagerTempInfo.Temp.NewBattleCache.RewardCount; } }
	public List<CharacterCache> PlayerSide = new List<CharacterCache>();
	public List<CharacterCache> EnemySide = new List<CharacterCache>();
	public FriendCache ReinforcementFriend = new FriendCache();
	public StatusCache BattleStatus = new StatusCache();

	bool _saved;

	public bool CacheExist() { return _saved; }

	public void SaveCache() { _saved = true; }

	/// <summary>Drops the saved battle state (the battle being entered stays).</summary>
	public void ClearCache()
	{
		_saved = false;
		PlayerSide.Clear();
		EnemySide.Clear();
		ReinforcementFriend.CharacterAvatarCache = new CharacterCache();
		BattleStatus = new StatusCache();
	}

	public void ClearTalk() { ManagerTempInfo.Temp.NewBattleCache.ClearTalk(); }

	public void ClearFailedTalk() { ManagerTempInfo.Temp.NewBattleCache.ClearFailedTalk(); }

	public void SetCharacterCache(E_Side _side, List<FightCharacter> _fcs)
	{
		List<CharacterCache> _list = _side == E_Side.Player ? PlayerSide : EnemySide;
		_list.Clear();
		foreach (FightCharacter _fc in _fcs)
			_list.Add(new CharacterCache(_fc));
	}

	public void SetManagerCache(int _wave, Dictionary<E_SkillEffectType, Dictionary<string, List<SkillEffect>>> _effects, List<unitItem> _items)
	{
		BattleStatus.Wave = _wave;
		BattleStatus.SkillEffect = _effects;
		// An empty slot (null) has used nothing; a carried one, the uses it began with less those left.
		for (int i = 0; i < BattleStatus.ItemUsage.Length; i++)
			BattleStatus.ItemUsage[i] = i < _items.Count && _items[i] != null ? _items[i].OriCount - _items[i].UseCount : 0;
	}

	public void SetReinforcementFriAvatar(FightCharacter _fc)
	{
		if (_fc != null)
			ReinforcementFriend.CharacterAvatarCache = new CharacterCache(_fc);
	}
}

public partial class ManagerTempInfo
{
	public BattleCache BattleCache = new BattleCache();
}
