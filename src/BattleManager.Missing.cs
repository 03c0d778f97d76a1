using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// The members the other BattleManager parts call but none declares: recording lasting skill
/// effects, the add-effect success roll, buff tips and icons, and the skill-to-effect mapping.
/// </summary>
public partial class BattleManager
{
	/// <summary>Records a lasting effect of _skill on the fighter _idName (see SkillEffect.New for its rounds).</summary>
	public void AddSkillEffectPort(string _idName, baseSkill _skill, E_SkillEffectType _type, SkillEffect.EffectType _effectType, bool _isRunFirst, bool _useEffectRound)
	{
		Dictionary<string, List<SkillEffect>> _byFighter = SkillEffects[_type];
		if (!_byFighter.ContainsKey(_idName))
			_byFighter.Add(_idName, new List<SkillEffect>());
		SkillEffect _se = new SkillEffect();
		_se.New(_skill, _effectType, _isRunFirst, _useEffectRound);
		_byFighter[_idName].Add(_se);
	}

	/// <summary>The add effect lands with the skill's EffectSuccess percent.</summary>
	public bool ConfirmLaunching(baseSkill _skill)
	{
		return Random.Range(0, 100) < _skill.EffectSuccess;
	}

	/// <summary>
	/// Maps a skill's kind and target to its effect. Names match E_SkillEffectType by suffix
	/// (bef_, bak_, aft_ in this order, case ignored); HP, damage, mana and crit differ.
	/// </summary>
	public E_SkillEffectType ConvertToType(E_SkillKind _kind, E_SkillKind_Target _target, E_Skill_Amount _amount, E_Skill_Startup _startup)
	{
		switch (_kind)
		{
			case E_SkillKind.None: return E_SkillEffectType.None;
			case E_SkillKind.AddFunction: return E_SkillEffectType.aft_AddFunction;
		}
		switch (_target)
		{
			case E_SkillKind_Target.HP:
			case E_SkillKind_Target.TotalHP:
				return _kind == E_SkillKind.Promotion ? E_SkillEffectType.aft_Recover : E_SkillEffectType.aft_Damage;
			case E_SkillKind_Target.NowHP:
				return _kind == E_SkillKind.Promotion ? E_SkillEffectType.aft_Recover : E_SkillEffectType.aft_NoDefDamage;
			case E_SkillKind_Target.Damage: return E_SkillEffectType.bef_MultiplyDamage;
			case E_SkillKind_Target.MP: return E_SkillEffectType.aft_MP;
			case E_SkillKind_Target.CriticalRate: return E_SkillEffectType.bef_CritRate;
		}
		E_SkillEffectType _type;
		foreach (string _prefix in new[] { "bef_", "bak_", "aft_" })
			if (Enum.TryParse(_prefix + _target, true, out _type))
				return _type;
		return E_SkillEffectType.None;
	}

	/// <summary>Pops the tip (e.g. "atkUp", "poison") over the fighter; it goes after a second.</summary>
	public void PlayBuffTip(FightCharacter _fc, string _tip)
	{
		if (BufAtk == null)
			return;
		GameObject _obj = Instantiate(BufAtk, _fc.transform.position, Quaternion.identity);
		UISprite _sprite = _obj.GetComponentInChildren<UISprite>();
		if (_sprite != null)
			_sprite.spriteName = _tip;
		Destroy(_obj, 1f);
	}

	/// <summary>Shows the status icon _icon on the fighter (one per status).</summary>
	public void AddBuffIcon(FightCharacter _fc, string _icon)
	{
		if (IconTip == null || _fc.transform.Find(_icon) != null)
			return;
		GameObject _obj = Instantiate(IconTip, _fc.transform);
		_obj.name = _icon;
		UISprite _sprite = _obj.GetComponentInChildren<UISprite>();
		if (_sprite != null)
			_sprite.spriteName = _icon;
	}

	public void DelBuffIcon(FightCharacter _fc, string _icon)
	{
		Transform _obj = _fc.transform.Find(_icon);
		if (_obj != null)
			Destroy(_obj.gameObject);
	}

	/// <summary>Gathers _fc's effects of the given moment and hands them to _Buff (being attacked: before returning).</summary>
	public void ApplySkillEffect(FightCharacter _fc, E_SkillEffectTime _time, Action<Dictionary<E_SkillEffectType, float>> _Buff)
	{
		StartCoroutine(_time == E_SkillEffectTime.BeingAtked ? LateApplyBeingAtkEffect(_fc, _Buff) : LateApplyAfterEffect(_fc, _Buff));
	}

	/// <summary>A little game's skill lands on _fc once the game is over.</summary>
	public void AddFuncProcess(baseSkill _skill, FightCharacter _fc)
	{
		AssignSkillEffect(_skill, new List<FightCharacter> { _fc }, true);
	}
}
