/*
 * Static battle formulas that turn a skill effect's configured value into numbers: damage, heal,
 * poison and burn amounts, summed stat changes, multipliers and chance totals, plus the checks
 * that decide whether a launch condition holds. Most formulas go through PickSkillValue, which
 * reads the skill's basic or added value by effect type and reports whether it is a percentage.
 * Stat changes add each effect's amount and subtract it for Reduction skills, with percentages
 * taken of the base passed in. Condition checks read the live sides from
 * BattleManager.battleManager, and the crab functions read counts from AddFuncController.AdFunc
 * and roll with UnityEngine.Random.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

//技能公式運算
public class SkillUtility {


    #region Damge Effect
    /// <summary>
    /// These SkillEffect overloads pass the effect's Skill and Type on to the baseSkill overload
    /// below.
    /// </summary>
    public static int Aft_Dmg(SkillEffect _se, FightCharacter _target)
    {
        return Aft_Dmg(_se.Skill, _se.Type, _target);
    }
    public static int Aft_Dmg(baseSkill _skill, SkillEffect.EffectType _type, FightCharacter _target)
    {
        int result = 0;
        // Damage has no percent handling and returns a flat value: SkillValue for a basic effect,
        // EffectValue for any other type.
        int paraVal = (_type == SkillEffect.EffectType.BasicEffect) ? _skill.SkillValue : _skill.EffectValue;

        result = paraVal;
        return result;
	}
	#endregion

    #region Revive Effect
    public static int Aft_Rev(SkillEffect _se, FightCharacter _target)
    {
        return Aft_Rev(_se.Skill, _se.Type, _target);
    }
    public static int Aft_Rev(baseSkill _skill, SkillEffect.EffectType _type, FightCharacter _target)
    {
        int result = 0;

        int paraVal = 0;
        bool isPercent = false;
        PickSkillValue(_skill, _type, out paraVal, out isPercent);

        // A percent is taken of the target's BaseInfo.HP and floored. For example, HP 1200 at 15%
        // gives 180, and the sign flip below turns it into -180, the same negative-means-heal form
        // Aft_AddFunc_Chick returns.
        result = isPercent ? Mathf.FloorToInt(_target.BaseInfo.HP * (paraVal / 100f)) : paraVal;
        result *= -1;

        return result;
    }
    #endregion

    #region Angry Effect
    public static int Aft_Agr(SkillEffect _se, FightCharacter _target)
    {
        return Aft_Agr(_se.Skill, _se.Type, _target);
    }
    public static int Aft_Agr(baseSkill _skill, SkillEffect.EffectType _type, FightCharacter _target)
    {
        int result = 0;

        int paraVal = 0;
        bool isPercent = false;
        PickSkillValue(_skill, _type, out paraVal, out isPercent);

        // A percent here is taken of a fixed 100 rather than a stat of the target, so 30% yields
        // 30.
        result = isPercent ? Mathf.FloorToInt(100 * (paraVal / 100f)) : paraVal;
        return result;
    }
    #endregion

    #region Poison Effect
    public static int Aft_Poison(SkillEffect _se, FightCharacter _target)
    {
        return Aft_Poison(_se.Skill, _se.Type, _target);
    }
    public static int Aft_Poison(baseSkill _skill, SkillEffect.EffectType _type, FightCharacter _target)
    {
        int result = 0;

        int paraVal = 0;
        bool isPercent = false;
        PickSkillValue(_skill, _type, out paraVal, out isPercent);

        // Poison percentages use the target's BaseInfo.HP like revive, but the result stays
        // positive.
        result = isPercent ? Mathf.FloorToInt(_target.BaseInfo.HP * (paraVal / 100f)) : paraVal;
        return result;
    }
    #endregion

    #region Fire Effect
    /// <summary>
    /// Burn takes the effect directly and has no baseSkill overload; its formula matches
    /// Aft_Poison.
    /// </summary>
    public static int Aft_Burn(SkillEffect _se, FightCharacter _target)
    {
        int result = 0;

        int paraVal = 0;
        bool isPercent = false;
        PickSkillValue(_se.Skill, _se.Type, out paraVal, out isPercent);

        result = isPercent ? Mathf.FloorToInt(_target.BaseInfo.HP * (paraVal / 100f)) : paraVal;
        return result;
    }
    #endregion

    #region Attack Increase/Reduce
    /// <summary>
    /// Returns the net change to attack, not the new attack. Each effect contributes its flat value
    /// or that percent of _orinAtk (floored per effect), and Reduction skills subtract. For
    /// example, base 200 with a +10% effect and a 15-point Reduction gives 20 - 15 = 5; an empty
    /// list gives 0.
    /// </summary>
    public static int Bef_Atk(int _orinAtk, List<SkillEffect> _multis)
    {
        int result = 0;
        float total = 0;

        foreach (var multi in _multis)
        {
            //百分比,多段殺傷回合傷害
            bool isPercent = false;
            int val = 0;
            int Damage = 0;
            int Sign = 1;
            
            PickSkillValue(multi.Skill, multi.Type, out val, out isPercent);
            Damage = isPercent ? Mathf.FloorToInt(_orinAtk * (val / 100f)) : val;
            if (multi.Skill.SkillKind == E_SkillKind.Reduction)
            {
                Sign = -1;
            }
            total += (Damage * Sign);
        }

        result = Mathf.FloorToInt(total);
        return result;
    }
    #endregion

    #region Damge Increase/Reduce
    /// <summary>
    /// Multiplies the effects' values as fractions, starting from 1, regardless of percent flag or
    /// skill kind. For example, 120 and 50 give 1.2 × 0.5 = 0.6. An empty list gives 1, and any
    /// zero value makes the product 0.
    /// </summary>
    public static float Bef_MulDmg(List<SkillEffect> _multis)
    {
        float result = 1;
        float total = 1;

        foreach (var multi in _multis)
        {
            //百分比,多段殺傷回合傷害
            bool isPercent = false;
            int val = 0;
            float Damage = 0;
            
            PickSkillValue(multi.Skill, multi.Type, out val, out isPercent);
            Damage = (val / 100f);
            
            total *= Damage;
        }

        result = total;

        return result;
    }
    #endregion

    #region Defense Increase/Reduce
    /// <summary>
    /// Net defense change built the same way as Bef_Atk, with percentages taken of _oriDef; the sum
    /// may be negative.
    /// </summary>
    public static int Bak_Def(int _oriDef, List<SkillEffect> _multis)
    {
        int result = 0;
        float total = 0;

		foreach (var multi in _multis)
		{
            //百分比,多段殺傷回合傷害
            bool isPercent = false;
            int val = 0;
            int Damage = 0;
            int Sign = 1;

            PickSkillValue(multi.Skill, multi.Type, out val, out isPercent);
            Damage = isPercent ? Mathf.FloorToInt(_oriDef * (val / 100f)) : val;
            if (multi.Skill.SkillKind == E_SkillKind.Reduction)
            {
                Sign = -1;
            }
            total += (Damage * Sign);
        }

        result = Mathf.FloorToInt(total);
		return result;
	}
	#endregion

	#region Evasion Increase/Reduce
	/// <summary>
	/// Adds raw values as rate points with no percent conversion, subtracts Reduction skills, and
	/// clamps a negative total to 0. For example, +20 with a 30-point Reduction gives 0.
	/// </summary>
	public static int Bak_EvaRate(List<SkillEffect> _multis)
	{
		int result = 0;
		float total = 0;

		foreach (var multi in _multis)
		{
            //百分比,多段殺傷回合傷害
            bool isPercent = false;
            int val = 0;
            int Sign = 1;

            PickSkillValue(multi.Skill, multi.Type, out val, out isPercent);
            if (multi.Skill.SkillKind == E_SkillKind.Reduction)
            {
                Sign = -1;
            }
            total += (val * Sign);
        }

		total = total < 0 ? 0 : total;
        result = Mathf.FloorToInt(total);
        return result;
	}
	#endregion

	#region Speed Increase/Reduce
	/// <summary>
	/// Net speed change built like Bef_Atk, with percentages taken of _oriSpeed; the sum may be
	/// negative.
	/// </summary>
	public static int Bef_Speed(int _oriSpeed, List<SkillEffect> _multis)
    {
        int result = 0;
        float total = 0;

        for (int i = 0; i < _multis.Count; i++)
        {
            var multi = _multis[i];
            //百分比,多段殺傷回合傷害
            bool isPercent = false;
            int val = 0;
            int Damage = 0;
            int Sign = 1;

            PickSkillValue(multi.Skill, multi.Type, out val, out isPercent);
            Damage = isPercent ? Mathf.FloorToInt(_oriSpeed * (val / 100f)) : val;
            if (multi.Skill.SkillKind == E_SkillKind.Reduction)
            {
                Sign = -1;
            }
            total += (Damage * Sign);
        }

        result = Mathf.FloorToInt(total);
        return result;
    }
    #endregion

    #region Angry Increase/Reduce
    /// <summary>
    /// Net rage change built like Bef_Atk, with percentages taken of _oriAngry.
    /// </summary>
    public static int Bef_Angry(int _oriAngry, List<SkillEffect> _multis)
	{
        int result = 0;
        float total = 0;

        for (int i = 0; i < _multis.Count; i++)
        {
            var multi = _multis[i];
            //百分比,多段殺傷回合傷害
            bool isPercent = false;
            int val = 0;
            int Damage = 0;
            int Sign = 1;

            PickSkillValue(multi.Skill, multi.Type, out val, out isPercent);
            Damage = isPercent ? Mathf.FloorToInt(_oriAngry * (val / 100f)) : val;
            if (multi.Skill.SkillKind == E_SkillKind.Reduction)
            {
                Sign = -1;
            }
            total += (Damage * Sign);
        }

        result = Mathf.FloorToInt(total);
        return result;
	}
	#endregion

	#region Property Change
	/// <summary>
	/// Maps the skill's SkillKindTraget to the E_Property of the same name and returns its integer
	/// value. Any target other than the five listed yields the value of E_Property.None.
	/// </summary>
	public static int Bef_Property(SkillEffect _se)
	{
        int result = 0;

        E_Property getProp = E_Property.None;
        switch (_se.Skill.SkillKindTraget)
        {
            case E_SkillKind_Target.Physical:
                getProp = E_Property.Physical;
                break;
            case E_SkillKind_Target.Thunder:
                getProp = E_Property.Thunder;
                break;
            case E_SkillKind_Target.Ice:
                getProp = E_Property.Ice;
                break;
            case E_SkillKind_Target.Fire:
                getProp = E_Property.Fire;
                break;
            case E_SkillKind_Target.Earth:
                getProp = E_Property.Earth;
                break;
        }

        result = (int)getProp;
        return result;
	}
	#endregion

	#region Hit Rate Increase/Reduce
	/// <summary>
	/// Same rule as Bak_EvaRate: flat signed sum of raw values, clamped at 0.
	/// </summary>
	public static int Bef_HitRate(List<SkillEffect> _multis)
    {
        int result = 0;
        float total = 0;

        for (int i = 0; i < _multis.Count; i++)
        {
            var multi = _multis[i];

            //百分比,多段殺傷回合傷害
            bool isPercent = false;
            int val = 0;
            int Sign = 1;

            PickSkillValue(multi.Skill, multi.Type, out val, out isPercent);
            if (multi.Skill.SkillKind == E_SkillKind.Reduction)
            {
                Sign = -1;
            }
            total += (val * Sign);
        }

        total = total < 0 ? 0 : total;
        result = Mathf.FloorToInt(total);
        return result;
    }
	#endregion

	#region Critical Increase/Reduce
	/// <summary>
	/// Same rule as Bak_EvaRate: flat signed sum of raw values, clamped at 0.
	/// </summary>
	public static int Bef_CritRate(List<SkillEffect> _multis)
    {
        int result = 0;
        float total = 0;

        for (int i = 0; i < _multis.Count; i++)
        {
            var multi = _multis[i];

            //百分比,多段殺傷回合傷害
            bool isPercent = false;
            int val = 0;
            int Sign = 1;

            PickSkillValue(multi.Skill, multi.Type, out val, out isPercent);
            if (multi.Skill.SkillKind == E_SkillKind.Reduction)
            {
                Sign = -1;
            }
            total += (val * Sign);
        }

        total = total < 0 ? 0 : total;
        result = Mathf.FloorToInt(total);
        return result;
    }
    #endregion

    #region Depressed (營養不良)
    /// <summary>
    /// A percent effect adds 1 minus its fraction and a flat effect adds its raw value, and the
    /// results are summed rather than multiplied. For example, two 20% effects give 0.8 + 0.8 =
    /// 1.6; an empty list gives 0.
    /// </summary>
    public static float Bef_Depressed(List<SkillEffect> _multis)
    {
        float result = 0;

        float total = 0;

        for (int i = 0; i < _multis.Count; i++)
        {
            var multi = _multis[i];
            bool isPercent = false;
            int val = 0;
            float Damage = 0;

            PickSkillValue(multi.Skill, multi.Type, out val, out isPercent);
            Damage = isPercent ? 1 - (val / 100f) : val;

            total += Damage;
        }
        result = total;

        return result;
    }
	#endregion

	#region Freeze (凍結吃魔法傷)
	/// <summary>
	/// Sums per-effect amounts, each floored on its own, with percentages taken of the target's
	/// BaseInfo.HP. For example, HP 1000 with a 5% effect and a flat 30 gives 50 + 30 = 80.
	/// </summary>
	public static int Bef_Freeze(List<SkillEffect> _multis, FightCharacter _target)
	{
        int result = 0;
        int total = 0;

        for (int i = 0; i < _multis.Count; i++)
        {
            var multi = _multis[i];
            int val = 0;
            int Damage = 0;
            bool isPercent;

            PickSkillValue(multi.Skill, multi.Type, out val, out isPercent);
            Damage = isPercent ? Mathf.FloorToInt(_target.BaseInfo.HP * (val / 100f)) : val;

            total += Damage;
        }

        result = total;
        return result;
	}
	#endregion

	#region Disable (麻痺防禦力減半,被物理+50%)
	public static int Bef_Disable(int _oriDef)
	{
        int result = 0;

        // Integer division rounds toward zero, so a defense of 75 becomes 37.
        result = _oriDef / 2;
        return result;
	}
	#endregion

	#region BloodSucking (吸血)
	/// <summary>
	/// Adds each value as a fraction whatever its percent flag says, so 10 and 15 give 0.25.
	/// </summary>
	public static float Bef_BloodSucking(List<SkillEffect> _multis)
	{
        float result = 0;
        float total = 0;

        for (int i = 0; i < _multis.Count; i++)
        {
            var multi = _multis[i];
            int val = 0;
            float percent = 0;
            bool isPercent;

            PickSkillValue(multi.Skill, multi.Type, out val, out isPercent);
            percent = val / 100f;
            total += percent;
        }
        result = total;
        return result;
	}
	#endregion

	#region AntiSeries (免疫連擊)
	/// <summary>
	/// Sums the effects' values as fractional chances, so 40 and 70 give 1.1; the total is not
	/// capped at 1.
	/// </summary>
	public static float Bak_AntiSeries(List<SkillEffect> _multis)
	{
        float result = 0;
        float total = 0;

        for (int i = 0; i < _multis.Count; i++)
        {
            var multi = _multis[i];
            int val = 0;
            float chance = 0;
            bool isPercent;

            PickSkillValue(multi.Skill, multi.Type, out val, out isPercent);
            chance = val/100f;
            total+= chance;
        }
        result = total;
        return result;
    }
    #endregion

    #region AddFunc 招潮蟹

    /// <summary>
    /// 招潮蟹
    /// a*0.2b
    /// a:隊伍數量xx攻擊力
    /// b:AddFunctionPercentage
    /// </summary>
    public static int Aft_AddFunc_Tangle(baseSkill _skill, FightCharacter _target)
    {
        // The trigger chance is Value3 in full for a target on CurTargetSide and half of it, by
        // integer division, otherwise. Range(1, 101) draws 1 to 100 and the test is strict, so
        // Value3 of 60 triggers on rolls 1 to 59 for a target on that side and 1 to 29 for one off
        // it.
        int result = 0;

        bool isFriend = _target.Side == AddFuncController.AdFunc.CurTargetSide;
        int total = (_skill.AddFunc.Value3 / (isFriend ? 1 : 2));
        int min = 1, max = 101;
        int Rand = UnityEngine.Random.Range(min, max);
        bool isExist = Rand < total;

        if (!isExist)
        {               
            // A failed roll still returns a small random amount from AddFunc_Miss instead of zero.
            return AddFunc_Miss();
        }
        

        //招潮蟹數量值
        int getTangle = AddFuncController.AdFunc.GetFuncValue(E_AddFuncType.Tangle);

        //隊伍攻擊力平均
        int mainLeaderAtk = 0;
        int AliveChar = 0;
        // The average is taken over the side opposite CurTargetSide: Atk of characters that are
        // neither dead nor empty is summed, then divided by their count with integer division. A
        // side value not listed leaves it at 0.
        switch (AddFuncController.AdFunc.CurTargetSide)
        {
            case E_Side.Player:
                for (int i = 0; i < BattleManager.battleManager.EnemySide.FightChars.Count; i++)
                {
                    if (BattleManager.battleManager.EnemySide.FightChars[i].isDead || BattleManager.battleManager.EnemySide.FightChars[i].IsEmpty)
                    {
                        continue;
                    }
                    mainLeaderAtk += BattleManager.battleManager.EnemySide.FightChars[i].Atk;
                    AliveChar += 1;
                }
                mainLeaderAtk /= AliveChar;

                break;
            case E_Side.Enemy:
                for (int i = 0; i < BattleManager.battleManager.PlayerSide.FightChars.Count; i++)
                {
                    if (BattleManager.battleManager.PlayerSide.FightChars[i].isDead || BattleManager.battleManager.PlayerSide.FightChars[i].IsEmpty)
                    {
                        continue;
                    }
                    mainLeaderAtk += BattleManager.battleManager.PlayerSide.FightChars[i].Atk;
                    AliveChar += 1;
                }
                mainLeaderAtk /= AliveChar;

                break;
        }

        // Value1 is the percent for a target on CurTargetSide and Value2 for one off it. For
        // example, 3 crabs, an average attack of 150 and a percent of 50 give 3 × 150 × 0.2 × 0.5
        // = 45, floored and then passed through FormulaUtility.AttackPoint.
        float addPercent = isFriend ? _skill.AddFunc.Value1 : _skill.AddFunc.Value2;

        float totalPercnet = getTangle * mainLeaderAtk * 0.2f * (addPercent / 100);

        result = FormulaUtility.AttackPoint(Mathf.FloorToInt(totalPercnet));
        return result;
    }

    public static int AddFunc_Miss()
    {
        int result = 0;

        // The integer Range excludes its upper bound, so this returns 1 to 5.
        result = UnityEngine.Random.Range(1, 6);
        return result;
    }

    /// <summary>
    /// 招潮蟹 治療小雞
    /// </summary>
    public static int Aft_AddFunc_Chick(SkillEffect _se, FightCharacter _target)
    {
        int result = 0;

        int min = _se.Skill.AddFunc.Value1;
        int max = _se.Skill.AddFunc.Value2;
        int getChick = AddFuncController.AdFunc.GetFuncValue(E_AddFuncType.HealingChich);
        // Clamps the HealingChich count into [Value1, Value2]; the upper clamp runs last, so it
        // wins if Value1 exceeds Value2.
        if (getChick < min)
        {
            getChick = min;
        }

        if (getChick > max)
        {
            getChick = max;
        }

        //魔法技能
        int skillValue = _se.Skill.SkillValue;
        // Scales the heal by the clamped count, the target's BaseInfo.HP and SkillValue as a
        // percent. For example, a count of 2, HP 1000 and SkillValue 10 give 200, which is
        // returned as -200.
        float restoreHP = getChick * _target.BaseInfo.HP * (skillValue / 100f);

        result = Mathf.FloorToInt(restoreHP)*-1;
        return result;
    }

    /// <summary>
    /// 招潮蟹 尖叫鴨
    /// </summary>
    public static bool Aft_AddFunc_Duck(SkillEffect _se)
    {
        bool isExist = false;
        int min = _se.Skill.AddFunc.Value1;
        int norm = _se.Skill.AddFunc.Value2;
        int max = _se.Skill.AddFunc.Value3;

        int getDuck = AddFuncController.AdFunc.GetFuncValue(E_AddFuncType.ScreamDuck);

        int ran = 0;

        // A ScreamDuck count of 1 uses Value3, 2 uses Value2 and 3 uses Value1. Any other count
        // leaves the chance at 0, so the roll never succeeds.
        switch (getDuck)
        {
            case 1:
                ran = max;
                break;
            case 2:
                ran = norm;
                break;
            case 3:
                ran = min;
                break;                     
        }

        // Range(0, 101) draws 0 to 100, so a chance of 50 succeeds on 50 of the 101 outcomes.
        int iRan = UnityEngine.Random.Range(0, 101);

        isExist = iRan < ran;

        return isExist;
    }
       

    #endregion

    #region 各種發動條件

    /// <summary>
    /// 確認發動技能的條件是否符合
    /// </summary>
    /// <param name="_cond"> 條件本身 </param>
    /// <param name="_fc"> 持有條件者 </param>
    /// <param name="_target"> (條件判斷中的)目標 </param>
    /// <param name="_damage"> 回合剩餘傷害量 </param>
    public static bool Skill_ConditionCheck(LaunchCondition _cond, FightCharacter _fc, FightCharacter _target = null, int _damage = 0) {
        // None passes outright. Self, SpecificTarget, AnyOfTeamates, Target and TeamLeader build a
        // list for _DetailCheck, where every listed character must pass. LaunchTarget and Round
        // use their own checks, and any unlisted detail returns false.
        bool result = false;

        List<FightCharacter> tars = new List<FightCharacter>();

        FightCharacter tar = null;
        switch (_cond.Detail) {
            case E_LaunchDetail.None:
                result = true;
                break;
            case E_LaunchDetail.Self:
                tar = _fc;
                tars.Add(tar);
                result = _DetailCheck(_cond, tars, _damage);
                break;
            case E_LaunchDetail.SpecificTarget:
                // The ID is looked up on the condition owner's own side, and the check fails
                // before any comparison if no match is found.
                bool exist = _SpecificTargetExist(_cond._DetailTargetID, _fc.Side, out tar);
                if (!exist)
                {
                    return false;
                }
                tars.Add(tar);
                result = _DetailCheck(_cond, tars, _damage);
                break;
            case E_LaunchDetail.AnyOfTeamates:
                // Every slot of the owner's side, dead or empty ones included, must pass the
                // comparison.
                tars = ((_fc.Side == E_Side.Player) ? BattleManager.battleManager.PlayerSide.FightChars : BattleManager.battleManager.EnemySide.FightChars);
                result = _DetailCheck(_cond, tars, _damage);
                break;
            case E_LaunchDetail.Target:
                tars.Add(_target);
                result = _DetailCheck(_cond, tars, _damage);
                break;
            case E_LaunchDetail.LaunchTarget:
                result = _LaunchTargetCheck(_cond, _target);
                break;
            case E_LaunchDetail.Round:
                // Compares the owner's BattleRound, not a wave index, with SpecifiedValue.
                result = _RoundCheck(_cond, _fc.BattleRound);
                break;
            case E_LaunchDetail.TeamLeader:
                // Index 4 of the player side is read whichever side owns the condition.
                tars.Add(BattleManager.battleManager.PlayerSide.FightChars[4]);
                result = _DetailCheck(_cond, tars , _damage);
                break;
            default:
                break;
        }

        return result;
    }
    /// <summary>
    /// Takes the first non-empty character on the given side whose DataID equals _targetID. Sides
    /// other than Player and Enemy return false with _target left null.
    /// </summary>
    private static bool _SpecificTargetExist(int _targetID, E_Side _side, out FightCharacter _target) {
        bool result = false;

        FightCharacter tar = null;
        _target = null;
        switch (_side)
        {
            case E_Side.Player:
                tar = BattleManager.battleManager.PlayerSide.FightChars.Find(x => !x.IsEmpty && x.BaseInfo.DataID.Equals(_targetID));
                if (tar)
                {
                    _target = tar;
                    result = true;
                }
                else
                {
                    result = false;
                }
                break;
            case E_Side.Enemy:
                tar = BattleManager.battleManager.EnemySide.FightChars.Find(x => !x.IsEmpty && x.BaseInfo.DataID.Equals(_targetID));
                if (tar)
                {
                    _target = tar;
                    result = true;
                }
                else
                {
                    result = false;
                }
                break;
        }
        return result;
    }
    /// <summary>
    /// Soldier and Boss compare the target's position in the enemy list with BossIdx of the current
    /// wave; CurWave is used minus one as the index. A target not in the enemy list has index -1,
    /// so it counts as a soldier unless BossIdx is -1. None returns false.
    /// </summary>
    private static bool _LaunchTargetCheck(LaunchCondition _cond, FightCharacter _target) {
        bool result = false;
        switch (_cond.LaunchTarget)
        {
            case E_LaunchTargetType.None:
                break;
            case E_LaunchTargetType.Soldier:
                int posIdx = BattleManager.battleManager.EnemySide.FightChars.FindIndex(x => x.Equals(_target));
                int bossIdx = BattleManager.battleManager.BattleInfo.Waves[BattleManager.battleManager.BattleInfo.CurWave - 1].BossIdx;
                result = !posIdx.Equals(bossIdx);
                break;
            case E_LaunchTargetType.Boss:
                int posIdx2 = BattleManager.battleManager.EnemySide.FightChars.FindIndex(x => x.Equals(_target));
                int bossIdx2 = BattleManager.battleManager.BattleInfo.Waves[BattleManager.battleManager.BattleInfo.CurWave - 1].BossIdx;
                result = posIdx2.Equals(bossIdx2);
                break;
            case E_LaunchTargetType.SpecificTarget:
                result = _target.BaseInfo.DataID.Equals(_cond._LaunchTargetID);
                break;
        }
        return result;
    }
    /// <summary>
    /// InTheBattle passes without reading any values. Otherwise targets are checked in order and
    /// the first failure returns false, so all must pass and an empty list passes. A percent
    /// threshold is SpecifiedValue percent of the stat that TargetParamValue selects on that
    /// target. For example, NowHP 300 tested Less against 50% of a TotalHP of 1000 compares 300
    /// &lt; 500.
    /// </summary>
    private static bool _DetailCheck(LaunchCondition _cond, List<FightCharacter> _tars, int _damage = 0) {
        if (_cond.DetailType == E_LaunchDetailType.InTheBattle)
        {
            return true;
        }
        else
        {
            for (int i = 0; i < _tars.Count; i++)
            {
                FightCharacter curTar = _tars[i];
                int getValue = 0;
                int conValue = 0;
                switch (_cond.TargetParameter)
                {
                    case E_SkillKind_Target.None:
                        break;
                    // Parameters with an empty case leave both values at 0, so Equal,
                    // GreaterAndEqual and LessAndEqual pass and Greater and Less fail.
                    case E_SkillKind_Target.HP:
                        //沒有
                        break;
                    case E_SkillKind_Target.TotalHP:
                        //沒有
                        break;
                    case E_SkillKind_Target.NowHP:
                        getValue = curTar.Hp;
                        conValue = _cond.ValueUnit.Equals(E_Skill_Amount.Percent) ? Mathf.FloorToInt(_GetParamValue(_cond, curTar) * (_cond.SpecifiedValue / 100f)) : _cond.SpecifiedValue;
                        break;
                    case E_SkillKind_Target.Damage:
                        getValue = _damage;
                        conValue = _cond.ValueUnit.Equals(E_Skill_Amount.Percent) ? Mathf.FloorToInt(_GetParamValue(_cond, curTar) * (_cond.SpecifiedValue / 100f)) : _cond.SpecifiedValue;
                        break;
                    case E_SkillKind_Target.MP:
                        getValue = curTar.Mp;
                        conValue = _cond.ValueUnit.Equals(E_Skill_Amount.Percent) ? Mathf.FloorToInt(_GetParamValue(_cond, curTar) * (_cond.SpecifiedValue / 100f)) : _cond.SpecifiedValue;
                        break;
                    case E_SkillKind_Target.Angry:
                        //沒有
                        break;
                    case E_SkillKind_Target.ATK:
                        getValue = curTar.Atk;
                        conValue = _cond.ValueUnit.Equals(E_Skill_Amount.Percent) ? Mathf.FloorToInt(_GetParamValue(_cond, curTar) * (_cond.SpecifiedValue / 100f)) : _cond.SpecifiedValue;
                        break;
                    case E_SkillKind_Target.DEF:
                        getValue = curTar.Def;
                        conValue = _cond.ValueUnit.Equals(E_Skill_Amount.Percent) ? Mathf.FloorToInt(_GetParamValue(_cond, curTar) * (_cond.SpecifiedValue / 100f)) : _cond.SpecifiedValue;
                        break;
                    case E_SkillKind_Target.Speed:
                        getValue = curTar.ATBSpeed;
                        conValue = _cond.ValueUnit.Equals(E_Skill_Amount.Percent) ? Mathf.FloorToInt(_GetParamValue(_cond, curTar) * (_cond.SpecifiedValue / 100f)) : _cond.SpecifiedValue;
                        break;
                }
                switch (_cond.CompareOperator)
                {
                    // No operator means the target passes whatever its value.
                    case E_CompareOperator.None:
                        break;
                    case E_CompareOperator.Greater:
                        if (getValue <= conValue)
                        {
                            return false;
                        }
                        break;
                    case E_CompareOperator.Less:
                        if (getValue >= conValue)
                        {
                            return false;
                        }
                        break;
                    case E_CompareOperator.Equal:
                        if (getValue != conValue)
                        {
                            return false;
                        }
                        break;
                    case E_CompareOperator.GreaterAndEqual:
                        if (getValue < conValue)
                        {
                            return false;
                        }
                        break;
                    case E_CompareOperator.LessAndEqual:
                        if (getValue > conValue)
                        {
                            return false;
                        }
                        break;
                }
            }
        }
        return true;
    }
    /// <summary>
    /// Receives the owner's BattleRound from Skill_ConditionCheck. An operator of None yields false
    /// here, unlike in _DetailCheck where it passes.
    /// </summary>
    private static bool _RoundCheck(LaunchCondition _cond, int _waveIdx) {
        bool result = false;
        switch (_cond.CompareOperator)
        {
            case E_CompareOperator.Greater:
                result = _waveIdx > _cond.SpecifiedValue;
                break;
            case E_CompareOperator.Less:
                result = _waveIdx < _cond.SpecifiedValue;
                break;
            case E_CompareOperator.Equal:
                result = _waveIdx == _cond.SpecifiedValue;
                break;
            case E_CompareOperator.GreaterAndEqual:
                result = _waveIdx >= _cond.SpecifiedValue;
                break;
            case E_CompareOperator.LessAndEqual:
                result = _waveIdx <= _cond.SpecifiedValue;
                break;
        }
        return result;
    }
    /// <summary>
    /// Supplies the base for percent thresholds. HP maps to BaseHP, TotalHP to BaseInfo.HP, NowHP
    /// to current Hp and Angry to MpSpeed. None and Damage give 0, which makes any percent
    /// threshold 0.
    /// </summary>
    private static int _GetParamValue(LaunchCondition _cond, FightCharacter _fc) {
        int obj = 0;
        switch (_cond.TargetParamValue)
        {
            case E_SkillKind_Target.None:
                break;
            case E_SkillKind_Target.HP:
                obj = _fc.BaseInfo.BaseHP;
                break;
            case E_SkillKind_Target.TotalHP:
                obj = _fc.BaseInfo.HP;
                break;
            case E_SkillKind_Target.NowHP:
                obj = _fc.Hp;
                break;
            case E_SkillKind_Target.Damage:
                break;
            case E_SkillKind_Target.MP:
                obj = _fc.Mp;
                break;
            case E_SkillKind_Target.Angry:
                obj = _fc.MpSpeed;
                break;
            case E_SkillKind_Target.ATK:
                obj = _fc.Atk;
                break;
            case E_SkillKind_Target.DEF:
                obj = _fc.Def;
                break;
            case E_SkillKind_Target.Speed:
                obj = _fc.ATBSpeed;
                break;
        }
        return obj;
    }
    public static bool SpecificTargetExist(int _targetID, E_Side _side, out FightCharacter _target)
    {
        return _SpecificTargetExist(_targetID, _side, out _target);
    }

    #endregion
    #region 通用

    /// <summary>
    /// Both outputs are reset first, so an effect type other than BasicEffect or AddEffect yields a
    /// flat 0. That adds nothing in the sums but zeroes the product in Bef_MulDmg.
    /// </summary>
    private static void PickSkillValue(baseSkill _skill, SkillEffect.EffectType _type, out int _value, out bool _isPercent)
    {
        _value = 0;
        _isPercent = false;

        switch (_type)
        {
            case SkillEffect.EffectType.BasicEffect:
                _value = _skill.SkillValue;
                _isPercent = _skill.SkillValueAmount == E_Skill_Amount.Percent;
                break;
            case SkillEffect.EffectType.AddEffect:
                _value = _skill.EffectValue;
                _isPercent = _skill.EffectValueAmount == E_Skill_Amount.Percent;
                break;
        }
    }
    #endregion
}
