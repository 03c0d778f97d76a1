using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

/// <summary>
/// A fighter of the older battle controller (BattleManager): its stats, status flags, slot and
/// running buffs. Damage and healing both go through ApplyDamage (healing is negative).
/// </summary>
public class FightCharacter : MonoBehaviour
{
	[System.Serializable]
	public class SelectHighlight
	{
		public GameObject _SelectHighlight;
	}

	public const int MaxMana = 100;

	public E_Side Side;
	public E_BattleCharacterID BattleCharID;
	public E_BattlePosHorinzontal _posHor;
	public E_BattlePosVertical _posVer;

	public SkeletonAnimation SKAnim;
	public MeshRenderer SkeletonRenderer;
	public SelectHighlight mSelectHighlight = new SelectHighlight();
	public GameObject HPHUD;
	public GameObject EquipPic;

	public unitCharacter BaseInfo = new unitCharacter();
	public unitEquip EquipInfo;
	public baseSkill SkillInfo = new baseSkill();
	public ArtSources Sources = new ArtSources();
	public E_Property Property = E_Property.Physical;

	public int Hp, Mp, Atk, Def, ATBSpeed, MpSpeed, HitRate, CriticalRate, EvasionRate, BattleRound;
	public bool isDead, IsEmpty = true, isAttacking, IsRunning, IsBoss, IsReverse, UseEnemyAI;
	/// <summary>Set when the mana bar is full: the next attack is the equip skill.</summary>
	public bool SkillAttack;
	public bool IsSkillUsed, IsSKillToBoss;

	public Dictionary<E_SkillEffectType, float> Bef_Buff = new Dictionary<E_SkillEffectType, float>();
	public Dictionary<E_SkillEffectType, float> Bak_Buff = new Dictionary<E_SkillEffectType, float>();

	unitAI _ai;

	/// <summary>The key of this fighter's entries in BattleManager.SkillEffects.</summary>
	public string _IdName { get { return string.Format("{0}_{1}_{2}", Side, BattleCharID, name); } }

	public void SetInfo(unitCharacter _info, unitEquip _equip, E_GrowClass _class)
	{
		BaseInfo = _info;
		// Player fighters wear their own equip; enemies and the friend wear the one passed.
		EquipInfo = Side == E_Side.Player && _info.Equip != null ? _info.Equip : _equip;
		SkillInfo = EquipInfo != null ? EquipInfo.Skill : _info.NormalAtk;
		Property = EquipInfo == null || EquipInfo.Property == E_Property.None ? E_Property.Physical : EquipInfo.Property;
		Hp = Side == E_Side.Enemy ? _info.HPforEnemy(_class) : _info.HP;
		Mp = 0;
		Sources.Icon = _info.Icon;
		Sources.ProfilePic = _info.Picture;
		IsEmpty = isDead = isAttacking = SkillAttack = IsSkillUsed = IsSKillToBoss = false;
		BattleRound = 0;
		ResetBaseValue();
		gameObject.SetActive(true);
	}

	/// <summary>Puts the fighted stats back to the unit's own values (buffs change them per attack).</summary>
	public void ResetBaseValue()
	{
		Atk = BaseInfo.Atk;
		Def = BaseInfo.Def;
		ATBSpeed = BaseInfo.Speed;
		MpSpeed = BaseInfo.Angry;
		HitRate = BaseInfo.HitRate;
		CriticalRate = BaseInfo.CriticalRate;
		EvasionRate = BaseInfo.EvasionRate;
	}

	public void SetActive(bool _active)
	{
		IsEmpty = !_active;
		gameObject.SetActive(_active);
	}

	public void SetBattleStatus(E_BattlePosHorinzontal _hor, E_BattlePosVertical _ver)
	{
		_posHor = _hor;
		_posVer = _ver;
	}

	public void SetAI(unitAI _info)
	{
		_ai = _info;
		UseEnemyAI = _info != null && _info.AIList != null && _info.AIList.Count > 0;
	}

	public void SetBoss(int _dataID) { IsBoss = BaseInfo.DataID == _dataID; }

	public void UnBoss() { IsBoss = false; }

	public void SetProperty(E_Property _prop) { Property = _prop; }

	/// <summary>Positive values hurt, negative heal. With _useDef the defence is taken off first (at least 1 stays).</summary>
	public void ApplyDamage(int _value, bool _useDef, bool _isCritical)
	{
		if (isDead || IsEmpty)
			return;
		if (_useDef && _value > 0)
			_value = Mathf.Max(1, _value - Def);
		_ApplyHp(_value);
	}

	public void _ApplyHp(int _value)
	{
		Hp = Mathf.Clamp(Hp - _value, 0, BaseInfo.HP);
		if (Hp > 0 || isDead)
			return;
		isDead = true;
		if (UseEnemyAI)
			ApplyEnemyAI(E_LaunchTiming.IsDead);
		if (BattleManager.battleManager != null)
			BattleManager.battleManager.CharacterDown(this);
	}

	public void ApplyMana(int _value)
	{
		Mp = Mathf.Clamp(Mp + _value, 0, MaxMana);
		SkillAttack = Mp >= MaxMana;
	}

	/// <summary>Starts the equip skill at once (the skill button); the mana bar is spent.</summary>
	public void SkillAttackPort()
	{
		if (isDead || IsEmpty || isAttacking)
			return;
		SkillAttack = true;
		IsSkillUsed = true;
		Mp = 0;
		BattleManager.battleManager.AssignSkillEffect(SkillInfo, BattleManager.battleManager.SelectTargets(BattleManager.battleManager.AttackTarget(this), SkillInfo), true);
	}

	/// <summary>Clears the per-attack flags after an action (e.g. a little game) ends.</summary>
	public void ResetStatusPort()
	{
		isAttacking = false;
		BattleManager.battleManager.IsAttacking(_IdName, false);
	}

	/// <summary>Talents (passive skills of the unit) whose timing and condition hold are cast.</summary>
	public void ApplyTalent(E_LaunchTiming _timing, FightCharacter _target = null, int _damage = 0)
	{
		if (isDead || IsEmpty)
			return;
		foreach (baseSkill _skill in BaseInfo.Talents)
		{
			if (_skill.LaunchCondition.Timing == _timing && SkillUtility.Skill_ConditionCheck(_skill.LaunchCondition, this, _target, _damage))
				BattleManager.battleManager.AssignSkillEffect(_skill, BattleManager.battleManager.SelectTargets(_target ?? this, _skill), true);
		}
	}

	/// <summary>The first AI rule of this timing with uses left, won chance and a holding condition casts its skills.</summary>
	public void ApplyEnemyAI(E_LaunchTiming _timing, FightCharacter _target = null, int _damage = 0)
	{
		if (_ai == null)
			return;
		for (int i = 0; i < _ai.AIList.Count; i++)
		{
			AI _rule = _ai.AIList[i];
			if (_rule.LaunchCondition.Timing != _timing || _ai.RemainTimes(i) <= 0 || Random.Range(0, 100) >= _rule.Chances
				|| !SkillUtility.Skill_ConditionCheck(_rule.LaunchCondition, this, _target, _damage))
				continue;
			unitAI.RuntimeDetail _detail = _ai.Detail[i];
			_detail.SpendOnce();
			_ai.Detail[i] = _detail;
			foreach (int _id in _rule.Skills)
			{
				baseSkill _skill = ManagerData.GameData.GetSkill(_id);
				BattleManager.battleManager.AssignSkillEffect(_skill, BattleManager.battleManager.SelectTargets(_target ?? this, _skill), true);
			}
			break;
		}
	}

	float _atb;

	/// <summary>
	/// The turns: while the wave's fight is on and no one else acts, the bar fills with the fighter's speed (100 is
	/// full); then it strikes the target AttackTarget picks (CalDamage), gains its mana, and the effects on it run a
	/// round. A full mana bar readies the equip skill: the player's skill button, an enemy's next strike.
	/// </summary>
	void FixedUpdate()
	{
		BattleManager _bm = BattleManager.battleManager;
		if (_bm == null || !_bm.WaveBegin || !_bm.FightBegin || _bm.GameOver || _bm.IsMoving || isDead || IsEmpty || isAttacking || _bm.IsSomeoneAttacking)
			return;
		_atb += ATBSpeed * _bm.ATBDamp * Time.deltaTime;
		if (_atb < 100)
			return;
		_atb = 0;
		BattleRound++;
		if (SkillAttack && Side == E_Side.Enemy)
		{
			SkillAttackPort();
			return;
		}
		FightCharacter _target = _bm.AttackTarget(this);
		if (_target == null)
			return;
		bool _isCritical;
		_target.ApplyDamage(BattleManager.CalDamage(this, new List<FightCharacter> { _target }, out _isCritical)[0], false, _isCritical);
		ApplyMana(MpSpeed);
		if (SkillAttack && Side == E_Side.Player && SkillBtnManager.SBManager != null)
			SkillBtnManager.SBManager.SkillReady(this);
		_bm.ApplySkillEffect(this, E_SkillEffectTime.AfterAtk, _buff => { });
	}

	public void Running(bool _run) { IsRunning = _run; }

	public void HighlightHUD(bool _active, Color _color)
	{
		if (mSelectHighlight._SelectHighlight != null)
			mSelectHighlight._SelectHighlight.SetActive(_active);
	}

	public void ShowHPHUD(bool _show) { if (HPHUD != null) HPHUD.SetActive(_show); }

	public void ShowEquipPic(bool _show) { if (EquipPic != null) EquipPic.SetActive(_show); }

	public void SetRendererVisable(bool _visable) { if (SkeletonRenderer != null) SkeletonRenderer.enabled = _visable; }
}
