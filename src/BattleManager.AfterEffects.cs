/*
 * Resolves lingering skill effects and attack damage for BattleManager. LateApplyAfterEffect
 * applies each stored aft_ effect to one character over time, and LateApplyBeingAtkEffect folds
 * the bak_ effects into one value per type. Both read and prune the shared SkillEffects table,
 * keyed by effect type and then by character _IdName, and report through a callback instead of a
 * return value. CalDamage uses those reports: it rebuilds the attacker from Bef_Buff, fills the
 * defender's Bak_Buff through ApplySkillEffect, then rolls hit and crit and scales damage.
 * SelectTargets maps a skill's range and side onto formation slots, and the other methods drive
 * the banner, music and saving.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public partial class BattleManager : MonoBehaviour
{
    #region For Coroutine of Positions Comparasion
    /// <summary>
    /// Adds _value to the entry for _type, creating the entry when it is missing.
    /// </summary>
    void AddBuffValue(Dictionary<E_SkillEffectType, float> _buff, E_SkillEffectType _type, float _value)
    {
        // TryGetValue leaves _old at 0 when the key is missing, so the first call stores _value
        // and later calls add to it: adding 30 and then 20 for aft_Damage leaves 50.
        float _old;
        _buff.TryGetValue(_type, out _old);
        _buff[_type] = _old + _value;
    }
    /// <summary>
    /// Runs each after-effect type in enum order for one character, applying damage, healing, mana
    /// or add-on effects with a half-second pause per effect, then hands the ongoing results to
    /// _Buff.
    /// </summary>
    IEnumerator LateApplyAfterEffect(FightCharacter _fc, Action<Dictionary<E_SkillEffectType, float>> _Buff)
    {
        // Every per-type table in SkillEffects is keyed by this name, so two characters sharing an
        // _IdName would share their effect lists.
        string _key = _fc._IdName;
        // Only effects that are not on their last turn add to this dictionary, so an expiring
        // effect still hits the character but is left out of the totals passed back.
        Dictionary<E_SkillEffectType, float> _buff = new Dictionary<E_SkillEffectType, float>();

        // Every type index is visited, bef_ and bak_ included; types with no case below fall to
        // the default branch and their lists are left untouched.
        for (int i = 0; i < SkillEffectTypeAmount; i++)
        {
            E_SkillEffectType _type = (E_SkillEffectType)i;

            // SkillEffects must hold an entry for every type index below SkillEffectTypeAmount, or
            // this indexer throws.
            if (SkillEffects[_type].ContainsKey(_key))
            {
                // This is the stored list itself, not a copy made here, so removing an expired
                // effect also removes it from SkillEffects for later turns.
                List<SkillEffect> _seList = SkillEffects[_type][_key];

                switch (_type)
                {
                    case E_SkillEffectType.aft_Damage:  // 傷害
                        #region
                        for (int j = 0; j < _seList.Count; j++)
                        {
                            SkillEffect _se = _seList[j];
                            // aft_Damage and aft_NoDefDamage differ only in the second argument to
                            // ApplyDamage: true here and false in the aft_NoDefDamage loop, with
                            // the same Aft_Dmg value in both.
                            int _result = SkillUtility.Aft_Dmg(_se, _fc);
                            _fc.ApplyDamage(_result, true, false);

                            // The effect name is the skill ID followed by "_H"; a skill with ID 12
                            // plays "12_H" at the character's position.
                            PlayVFX(string.Format("{0}_H", _se.Skill.ID.ToString()), _fc.transform.position, _fc);

                            // Removing inside the forward loop shifts the next effect into slot j,
                            // so j steps back to visit it this turn.
                            if (_se.IsLast())
                            {
                                _seList.Remove(_se);
                                j--;
                            }
                            else
                                AddBuffValue(_buff, E_SkillEffectType.aft_Damage, _result);

                            // WaitForSeconds counts scaled time, so three effects of one type take
                            // 1.5 seconds at normal speed and longer while the game's time scale
                            // is lowered.
                            yield return new WaitForSeconds(0.5f);
                        }
                        break;
                        #endregion
                    case E_SkillEffectType.aft_NoDefDamage:
                        #region
                        for (int j = 0; j < _seList.Count; j++)
                        {
                            SkillEffect _se = _seList[j];
                            int _result = SkillUtility.Aft_Dmg(_se, _fc);
                            // Apart from the false flag, this loop repeats the aft_Damage steps,
                            // recording its total under aft_NoDefDamage.
                            _fc.ApplyDamage(_result, false, false);

                            PlayVFX(string.Format("{0}_H", _se.Skill.ID.ToString()), _fc.transform.position, _fc);

                            if (_se.IsLast())
                            {
                                _seList.Remove(_se);
                                j--;
                            }
                            else
                                AddBuffValue(_buff, E_SkillEffectType.aft_NoDefDamage, _result);

                            yield return new WaitForSeconds(0.5f);
                        }
                        break;
                        #endregion
                    case E_SkillEffectType.aft_Recover: // 回復
                        #region
                        for (int j = 0; j < _seList.Count; j++)
                        {
                            SkillEffect _se = _seList[j];
                            // The Aft_Rev value goes through ApplyDamage just like damage does, so
                            // the sign Aft_Rev returns decides whether health goes up or down.
                            int _result = SkillUtility.Aft_Rev(_se, _fc);
                            _fc.ApplyDamage(_result, false, false);

                            PlayVFX(string.Format("{0}_H", _se.Skill.ID.ToString()), _fc.transform.position, _fc);

                            if (_se.IsLast())
                            {
                                _seList.Remove(_se);
                                j--;
                            }
                            else
                                AddBuffValue(_buff, E_SkillEffectType.aft_Recover, _result);

                            yield return new WaitForSeconds(0.5f);
                        }
                        break;
                        #endregion
                    case E_SkillEffectType.aft_MP:  // 蓋氣
                        #region
                        for (int j = 0; j < _seList.Count; j++)
                        {
                            SkillEffect _se = _seList[j];
                            // Mana effects go through ApplyMana instead of ApplyDamage, and their
                            // value comes from Aft_Agr.
                            int _result = SkillUtility.Aft_Agr(_se, _fc);
                            _fc.ApplyMana(_result);

                            PlayVFX(string.Format("{0}_H", _se.Skill.ID.ToString()), _fc.transform.position, _fc);

                            if (_se.IsLast())
                            {
                                _seList.Remove(_se);
                                j--;
                            }
                            else
                                AddBuffValue(_buff, E_SkillEffectType.aft_MP, _result);

                            yield return new WaitForSeconds(0.5f);
                        }
                        break;
                        #endregion
                    case E_SkillEffectType.aft_Poison: // 毒
                        #region
                        for (int j = 0; j < _seList.Count; j++)
                        {
                            SkillEffect _se = _seList[j];
                            // Poison passes false as the second flag, like aft_NoDefDamage, and
                            // records its total under aft_Poison.
                            int _result = SkillUtility.Aft_Poison(_se, _fc);
                            _fc.ApplyDamage(_result, false, false);

                            PlayVFX(string.Format("{0}_H", _se.Skill.ID.ToString()), _fc.transform.position, _fc);

                            if (_se.IsLast())
                            {
                                _seList.Remove(_se);
                                j--;
                            }
                            else
                                AddBuffValue(_buff, E_SkillEffectType.aft_Poison, _result);

                            yield return new WaitForSeconds(0.5f);
                        }
                        break;
                        #endregion
                    case E_SkillEffectType.aft_AddFunction: // 附加效果
                        #region
                        for (int j = 0; j < _seList.Count; j++)
                        {
                            SkillEffect _se = _seList[j];
                            // Each branch that reads _result assigns it first, and ScreamDuck and
                            // PropertyRoller never read it.
                            int _result;

                            // The stored add-on type is one-based, hence the - 1 before casting to
                            // the zero-based E_AddFuncType.
                            switch ((E_AddFuncType)(_se.Skill.AddFunc.Type - 1))
                            {
                                // Tangle damage is added to the aft_Damage total rather than to a
                                // key of its own, and unlike the other branches it plays no effect
                                // animation.
                                case E_AddFuncType.Tangle:
                                    _result = SkillUtility.Aft_AddFunc_Tangle(_se.Skill, _fc);
                                    _fc.ApplyDamage(_result, false, false);

                                    if (_se.IsLast())
                                    {
                                        _seList.Remove(_se);
                                        j--;
                                    }
                                    else
                                        AddBuffValue(_buff, E_SkillEffectType.aft_Damage, _result);
                                    break;
                                case E_AddFuncType.ScreamDuck:
                                    // ScreamDuck only records whether it passed. A pass while not
                                    // expiring adds bef_Confusion with 0, and only the key's
                                    // presence matters. A failed check while not expiring hits the
                                    // continue below, which moves straight to the next effect and
                                    // skips this effect's half-second wait.
                                    bool _pass = SkillUtility.Aft_AddFunc_Duck(_se);

                                    if (_se.IsLast())
                                    {
                                        _seList.Remove(_se);
                                        j--;
                                    }
                                    else if (_pass)
                                        AddBuffValue(_buff, E_SkillEffectType.bef_Confusion, 0);
                                    else
                                        continue;
                                    break;
                                case E_AddFuncType.PropertyRoller:
                                    // The element comes from AddFuncController's current
                                    // PropertyRoller value, not from this effect, so every
                                    // PropertyRoller effect in this list records the same element.
                                    int _prop = AddFuncController.AdFunc.GetFuncValue(E_AddFuncType.PropertyRoller);
                                    // Prop values outside 1..4 leave the element as Physical.
                                    E_SkillEffectType _seType = E_SkillEffectType.bef_Physical;

                                    switch (_prop)
                                    {
                                        case 1:
                                            // The element is recorded as a bef_ key with value 0,
                                            // and the key's presence is what counts: a prop value
                                            // of 2 adds bef_Ice.
                                            _seType = E_SkillEffectType.bef_Fire;
                                            break;
                                        case 2:
                                            _seType = E_SkillEffectType.bef_Ice;
                                            break;
                                        case 3:
                                            _seType = E_SkillEffectType.bef_Earth;
                                            break;
                                        case 4:
                                            _seType = E_SkillEffectType.bef_Thunder;
                                            break;
                                        default:
                                            break;
                                    }

                                    if (_se.IsLast())
                                    {
                                        _seList.Remove(_se);
                                        j--;
                                    }
                                    else
                                        AddBuffValue(_buff, _seType, 0);
                                    break;
                                // HealingChich is applied through ApplyDamage and its value is
                                // added to the aft_Recover total, so it merges with ordinary
                                // recovery effects.
                                case E_AddFuncType.HealingChich:
                                    _result = SkillUtility.Aft_AddFunc_Chick(_se, _fc);
                                    _fc.ApplyDamage(_result, false, false);

                                    PlayVFX(string.Format("{0}_H", _se.Skill.ID.ToString()), _fc.transform.position, _fc);

                                    if (_se.IsLast())
                                    {
                                        _seList.Remove(_se);
                                        j--;
                                    }
                                    else
                                        AddBuffValue(_buff, E_SkillEffectType.aft_Recover, _result);
                                    break;
                                // Add-on types not listed here do nothing and are never removed,
                                // because IsLast is not checked on this path; they still take the
                                // half-second wait below.
                                default:
                                    break;
                            }

                            // Every add-on branch except a failed ScreamDuck gets this wait,
                            // including the branches that play no animation.
                            yield return new WaitForSeconds(0.5f);
                        }

                        break;
                    // The continue skips to the next effect type, so while Bak_Buff holds
                    // bak_BurnInvalid no burn is applied and no burn effect expires. Bak_Buff is
                    // filled by CalDamage's callback and must not be null here.
                    case E_SkillEffectType.aft_Burn:
                        #endregion
                        // 第一次燒傷判定
                        if (_fc.Bak_Buff.ContainsKey(E_SkillEffectType.bak_BurnInvalid))
                            continue;
                        #region
                        for (int j = 0; j < _seList.Count; j++ )
                        {
                            SkillEffect _se = _seList[j];
                            int _result = SkillUtility.Aft_Burn(_se, _fc);
                            // Burn passes true as the second flag, like aft_Damage, and adds its
                            // value to the aft_Burn total.
                            _fc.ApplyDamage(_result, true, false);

                            PlayVFX(string.Format("{0}_H", _se.Skill.ID.ToString()), _fc.transform.position, _fc);

                            if (_se.IsLast())
                            {
                                _seList.Remove(_se);
                                j--;
                            }
                            else
                                AddBuffValue(_buff, E_SkillEffectType.aft_Burn, _result);

                            yield return new WaitForSeconds(0.5f);
                        }

                        
                        break;
                    // Types without a case here, such as the bef_ and bak_ ones, are skipped;
                    // their lists are handled elsewhere.
                    default:
                        #endregion
                        break;
                }
            }
        }

        // return to attacker.
        _Buff(_buff);
    }

    /// <summary>
    /// Collects every bak_ effect on a character being attacked into one value per type and drops
    /// expired effects once their value has been counted.
    /// </summary>
    IEnumerator LateApplyBeingAtkEffect(FightCharacter _fc, Action<Dictionary<E_SkillEffectType, float>> _Buff)
    {
        string _key = _fc._IdName;
        // Each bak_ type gets one entry at most, because the outer loop visits each type once and
        // the switch adds once per visit, so the Add calls below never meet a duplicate key.
        Dictionary<E_SkillEffectType, float> _buff = new Dictionary<E_SkillEffectType, float>();

        for (int i = 0; i < SkillEffectTypeAmount; i++)
        {
            E_SkillEffectType _type = (E_SkillEffectType)i;

            if (SkillEffects[_type].ContainsKey(_key))
            {
                List<SkillEffect> _seList = SkillEffects[_type][_key];
                // Expired effects are gathered here rather than removed during the scan, so j
                // stays valid and every effect is still counted in the switch.
                List<SkillEffect> _removeTar = new List<SkillEffect>();
                int _tempValue = 0;
                float _tempFValue = 0;

                // A key with an empty list adds nothing to _buff; this is the state
                // RemoveSkillEffects leaves behind.
                if (_seList.Count > 0)
                {
                    // 尋找每個寄存在受攻擊方身上過期的減益特效。
                    for (int j = 0; j < _seList.Count; j++)
                    {
                        SkillEffect _se = _seList[j];
                        // Expired effects are gathered first and removed after the switch, so they
                        // still contribute to this hit.
                        if (_se.IsLast())
                        {
                            // An effect whose IsLast is true goes into the removal list; the check
                            // below sees it only at the last index, once the number collected
                            // equals the list length.
                            _removeTar.Add(_se);

                            // When every element is expired the whole key is dropped from
                            // SkillEffects; _seList stays usable locally.
                            if (j >= (_seList.Count - 1) && _removeTar.Count == _seList.Count)
                            {
                                // With three effects all on their last turn, _removeTar reaches 3
                                // at j = 2 and the key is dropped. The break ends the scan, which
                                // is already at the last index.
                                SkillEffects[_type].Remove(_key);
                                break;
                            }
                        }
                    }

                    // The switch is given the full list, expired effects included, because removal
                    // waits until after this step.
                    switch (_type)
                    {
                        case E_SkillEffectType.bak_TotalDef:
                            #region
                            // Total defence is derived from current Def, while bak_Def below uses
                            // BaseInfo.BaseDef.
                            _tempValue = SkillUtility.Bak_Def(_fc.Def, _seList);
                            // The value is truncated to int in _tempValue before it is stored as a
                            // float.
                            _buff.Add(E_SkillEffectType.bak_TotalDef, _tempValue);
                            break;
                            #endregion
                        case E_SkillEffectType.bak_Def:
                            #region
                            _tempValue = SkillUtility.Bak_Def(_fc.BaseInfo.BaseDef, _seList);
                            _buff.Add(E_SkillEffectType.bak_Def, _tempValue);
                            break;
                            #endregion
                        case E_SkillEffectType.bak_EvasionRate:
                            #region
                            // Evasion gets its value from the list alone, with no base stat from
                            // the character.
                            _tempValue = SkillUtility.Bak_EvaRate(_seList);
                            _buff.Add(E_SkillEffectType.bak_EvasionRate, _tempValue);
                            break;
                            #endregion
                        case E_SkillEffectType.bak_BloodSucking:
                            #region
                            // The stored value becomes the defender's GetBack in CalDamage, which
                            // drains part of each landed hit back to the defender.
                            _tempFValue = SkillUtility.Bef_BloodSucking(_seList);
                            _buff.Add(E_SkillEffectType.bak_BloodSucking, _tempFValue);
                            break;
                            #endregion
                        case E_SkillEffectType.bak_AntiPhysical:        // 物理抗性
                            #region 
                            // All eight resistance types are summed by the same helper; only the
                            // key they are stored under differs, and CalDamage adds each one to
                            // its own total.
                            _tempFValue = SkillUtility.Bak_AntiSeries(_seList);
                            _buff.Add(E_SkillEffectType.bak_AntiPhysical, _tempFValue);
                            break;
                            #endregion
                        case E_SkillEffectType.bak_AntiThunder:         // 雷抗性
                            #region
                            _tempFValue = SkillUtility.Bak_AntiSeries(_seList);
                            _buff.Add(E_SkillEffectType.bak_AntiThunder, _tempFValue);
                            break;
                            #endregion
                        case E_SkillEffectType.bak_AntiIce:             // 冰抗性
                            #region
                            _tempFValue = SkillUtility.Bak_AntiSeries(_seList);
                            _buff.Add(E_SkillEffectType.bak_AntiIce, _tempFValue);
                            break;
                            #endregion
                        case E_SkillEffectType.bak_AntiFire:            // 火抗性
                            #region
                            _tempFValue = SkillUtility.Bak_AntiSeries(_seList);
                            _buff.Add(E_SkillEffectType.bak_AntiFire, _tempFValue);
                            break;
                            #endregion
                        case E_SkillEffectType.bak_AntiEarth:           // 土抗性
                            #region
                            _tempFValue = SkillUtility.Bak_AntiSeries(_seList);
                            _buff.Add(E_SkillEffectType.bak_AntiEarth, _tempFValue);
                            break;
                            #endregion
                        case E_SkillEffectType.bak_AntiAll:             // 全抗性
                            #region
                            _tempFValue = SkillUtility.Bak_AntiSeries(_seList);
                            _buff.Add(E_SkillEffectType.bak_AntiAll, _tempFValue);
                            break;
                            #endregion
                        case E_SkillEffectType.bak_AntiBoss:
                            #region
                            _tempFValue = SkillUtility.Bak_AntiSeries(_seList);
                            _buff.Add(E_SkillEffectType.bak_AntiBoss, _tempFValue);
                            break;
                            #endregion
                        case E_SkillEffectType.bak_SilenceInvalid:
                            #region
                            // Immunity types store 0 because only the presence of the key is read,
                            // as in the bak_BurnInvalid check in LateApplyAfterEffect.
                            _buff.Add(E_SkillEffectType.bak_SilenceInvalid, 0);
                            break;
                            #endregion
                        case E_SkillEffectType.bak_ConfusionInvalid:
                            #region
                            _buff.Add(E_SkillEffectType.bak_ConfusionInvalid, 0);
                            break;
                            #endregion
                        case E_SkillEffectType.bak_FascinationInvalid:
                            #region
                            _buff.Add(E_SkillEffectType.bak_FascinationInvalid, 0);
                            break;
                            #endregion
                        case E_SkillEffectType.bak_PoisonInvalid:
                            #region
                            _buff.Add(E_SkillEffectType.bak_PoisonInvalid, 0);
                            break;
                            #endregion
                        case E_SkillEffectType.bak_AttackSelfInvalid:
                            #region
                            _buff.Add(E_SkillEffectType.bak_AttackSelfInvalid, 0);
                            break;
                            #endregion
                        case E_SkillEffectType.bak_ParalysisInvalid:
                            #region
                            _buff.Add(E_SkillEffectType.bak_ParalysisInvalid, 0);
                            break;
                            #endregion
                        case E_SkillEffectType.bak_DepressedInvalid:
                            #region
                            _buff.Add(E_SkillEffectType.bak_DepressedInvalid, 0);
                            break;
                            #endregion
                        case E_SkillEffectType.bak_ImprisonInvalid:
                            #region
                            _buff.Add(E_SkillEffectType.bak_ImprisonInvalid, 0);
                            break;
                            #endregion
                        case E_SkillEffectType.bak_CurseInvalid:
                            #region
                            _buff.Add(E_SkillEffectType.bak_CurseInvalid, 0);
                            break;
                            #endregion
                        case E_SkillEffectType.bak_FreezeInvalid:
                            #region
                            _buff.Add(E_SkillEffectType.bak_FreezeInvalid, 0);
                            break;
                            #endregion
                        case E_SkillEffectType.bak_BurnInvalid:
                            #region
                            _buff.Add(E_SkillEffectType.bak_BurnInvalid, 0);
                            break;
                            #endregion
                        case E_SkillEffectType.bak_DisableInvalid:
                            #region
                            _buff.Add(E_SkillEffectType.bak_DisableInvalid, 0);
                            break;
                            #endregion
                    }

                    // 針對過期特效，從其相對應的列表中移除。
                    foreach (var _tar in _removeTar)
                    {
                        // When the key was dropped above, this empties a list SkillEffects no
                        // longer holds; otherwise it prunes the stored list for later calls.
                        _seList.Remove(_tar);
                    }
                }
            }
        }

        // The callback comes before the only yield, so it has already run by the time
        // StartCoroutine returns, because Unity runs a coroutine up to its first yield at once.
        _Buff(_buff);
        yield return 0;
    }
    #endregion

    #region Public Methods

    /// <summary>
    /// 移除角色受技能影響的狀態。
    /// </summary>
    /// <param name="_fc">角色</param>
    public void RemoveSkillEffects(FightCharacter _fc)
    {
        // Starting at 1 leaves effect type 0 in place; the lists are cleared but the keys kept.
        for (int i = 1;i < SkillEffectTypeAmount;i++)
        {
            // Characters with no entry for a type are skipped, and existing keys keep an empty
            // list, so later ContainsKey checks still pass and find nothing to apply.
            if (SkillEffects[(E_SkillEffectType)i].ContainsKey(_fc._IdName))
                SkillEffects[(E_SkillEffectType)i][_fc._IdName].Clear();
        }
    }

    /// <summary>
    /// 依技能范围選取攻击目标。
    /// 注意以自我為中心的技能需帶入 Skill 的 Side 才會出現攻擊目標。
    /// 否則僅會返回  _target。
    /// </summary>
    /// <param name="_target">施放技能角色的目標選擇</param>
    /// <param name="_skill">技能本身</param>
    /// <returns>依類選取出的目標列表。</returns>
    public List<FightCharacter> SelectTargets(FightCharacter _target, baseSkill _skill)
    {
        // Uses the skill's own target side; see the overload for null on BothSides.
        return SelectTargets(_target, _skill, _skill.SkillTarget);
    }

    /// <summary>
    /// 依技能范围選取攻击目標。
    /// 注意使用此法，須放置 E_Skill_Target 類型。
    /// BothSides 無法使用，會返回 Null。
    /// 自我系的技能也需注意。
    /// </summary>
    /// <param name="_target">施放技能角色的目標選擇</param>
    /// <param name="_skill">技能本身</param>
    /// <param name="_specificSide">增加精準指定才使用的法術</param>
    /// <returns>依類選取出的目標列表。</returns>
    public List<FightCharacter> SelectTargets(FightCharacter _target, baseSkill _skill, E_Skill_Target _specificSide)
    {
        List<FightCharacter> _tarList = new List<FightCharacter>();

        // Ranges with no case here fall through and return an empty list.
        switch(_skill.SkillRange)
        {
            // Single-target results are not filtered for dead or empty slots, unlike the area
            // ranges below.
            case E_Skill_Range.One:
                switch (_specificSide)
                {
                    case E_Skill_Target.BothSides:
                        // For single-target skills BothSides returns the caster's pick and the
                        // opponent AttackTarget finds for it.
                        _tarList.Add(_target);
                        _tarList.Add(AttackTarget(_target));
                        break;
                    case E_Skill_Target.OurSide:
                        _tarList.Add(_target);
                        break;
                    case E_Skill_Target.OtherSide:
                        _tarList.Add(AttackTarget(_target));
                        break;
                }
                break;
            // Self ignores _specificSide and returns only _target.
            case E_Skill_Range.Self:
                _tarList.Add(_target);
                break;
            case E_Skill_Range.Horizontal:
                switch (_specificSide)
                {
                    case E_Skill_Target.BothSides:
                        ManagerInfo.ValvatecLog("BattleManager", "This request is invalid. Maybe you got something wrong with your skill data.",
                            ManagerInfo.LogType.Warning);
                        // Area ranges cannot take BothSides: a warning is logged and null
                        // returned, so callers must check for null before using the list.
                        _tarList = null;
                        break;
                    case E_Skill_Target.OurSide:
                        // Rank is the number of dimensions of _ForeBackIndex, not a length, so
                        // this walks as many slots as the array has dimensions.
                        for (int i = 0; i < _ForeBackIndex.Rank; i++)
                        {
                            int _targetIndex;
                            FightCharacter _fc;

                            // The row of slots comes from the target's vertical position in the
                            // formation.
                            _targetIndex = _ForeBackIndex[(int)_target._posVer, i];
                            // OurSide means the side _target is on, not necessarily the caster's,
                            // so a player-side target picks from PlayerSide.FightChars.
                            _fc = (_target.Side == E_Side.Player) ? PlayerSide.FightChars[_targetIndex] 
                                : EnemySide.FightChars[_targetIndex];

                            // Dead and empty slots are skipped, so the list may be empty.
                            if (_fc.isDead || _fc.IsEmpty)
                                continue;

                            _tarList.Add(_fc);
                        }
                        break;
                    case E_Skill_Target.OtherSide:
                        for (int i = 0; i < _ForeBackIndex.Rank; i++)
                        {
                            int _targetIndex;
                            FightCharacter _fc;

                            _targetIndex = _ForeBackIndex[(int)_target._posVer, i];
                            // The side is flipped relative to the target: an enemy target pulls
                            // from the player side.
                            _fc = (_target.Side == E_Side.Enemy) ? PlayerSide.FightChars[_targetIndex] 
                                : EnemySide.FightChars[_targetIndex];

                            if (_fc.isDead || _fc.IsEmpty)
                                continue;

                            _tarList.Add(_fc);
                        }
                        break;
                }
                break;
            case E_Skill_Range.Vertical:
                switch (_specificSide)
                {
                    case E_Skill_Target.BothSides:
                        ManagerInfo.ValvatecLog("BattleManager", "This request is invalid. Maybe you got something wrong with your skill data.",
                            ManagerInfo.LogType.Warning);
                        _tarList = null;
                        break;
                    case E_Skill_Target.OurSide:
                        // Length / Rank gives the second dimension only when the array has exactly
                        // two dimensions of equal treatment, e.g. 6 elements of rank 2 gives 3.
                        for (int i = 0; i < _RowIndex.Length / _RowIndex.Rank; i++)
                        {
                            int _targetIndex;
                            FightCharacter _fc;

                            // Vertical lines come from _RowIndex using the target's horizontal
                            // position, the opposite axis to the Horizontal range above.
                            _targetIndex = _RowIndex[(int)_target._posHor, i];
                            _fc = (_target.Side == E_Side.Player) ? PlayerSide.FightChars[_targetIndex] 
                                : EnemySide.FightChars[_targetIndex];

                            if (_fc.isDead || _fc.IsEmpty)
                                continue;

                            _tarList.Add(_fc);
                        }
                        break;
                    case E_Skill_Target.OtherSide:
                        for (int i = 0; i < _RowIndex.Length / _RowIndex.Rank; i++)
                        {
                            int _targetIndex;
                            FightCharacter _fc;

                            _targetIndex = _RowIndex[(int)_target._posHor, i];
                            _fc = (_target.Side == E_Side.Enemy) ? PlayerSide.FightChars[_targetIndex] 
                                : EnemySide.FightChars[_targetIndex];

                            if (_fc.isDead || _fc.IsEmpty)
                                continue;

                            _tarList.Add(_fc);
                        }
                        break;
                }
                break;
            case E_Skill_Range.All:
                // _sideList points at the side's own FightChars list; entries are only read and
                // copied into _tarList, so that list is not changed.
                List<FightCharacter> _sideList = null; 
                switch (_specificSide)
                {
                    case E_Skill_Target.BothSides:
                        ManagerInfo.ValvatecLog("BattleManager", "This request is invalid. Maybe you got something wrong with your skill data.",
                            ManagerInfo.LogType.Warning);
                        _tarList = null;
                        break;
                    case E_Skill_Target.OurSide:
                        // All takes every live, non-empty slot on the target's side in list order.
                        _sideList = (_target.Side == E_Side.Player) ? PlayerSide.FightChars : EnemySide.FightChars;
                        for (int i = 0; i < _sideList.Count; i++)
                        {
                            FightCharacter _fc = _sideList[i];

                            if (_fc.isDead || _fc.IsEmpty)
                                continue;

                            _tarList.Add(_fc);
                        }
                        break;
                    case E_Skill_Target.OtherSide:
                        // The side flip matches the other ranges: an enemy target selects from the
                        // player side.
                        _sideList = (_target.Side == E_Side.Enemy) ? PlayerSide.FightChars : EnemySide.FightChars;
                        for (int i = 0; i < _sideList.Count; i++)
                        {
                            FightCharacter _fc = _sideList[i];

                            if (_fc.isDead || _fc.IsEmpty)
                                continue;

                            _tarList.Add(_fc);
                        }
                        break;
                }
                break;
        }

        // The result may be empty when every slot is dead or empty, and is null for an area range
        // with BothSides.
        return _tarList;
    }

    #region Animation Controll
    /// <summary>
    /// Shows the skill banner: hides battle UI, blocks input and slows time to a tenth until the
    /// banner animation calls RewindSkillHUD.
    /// </summary>
    public void PlaySkillHUD(FightCharacter _self, FightCharacter _target = null)
    {
        // Battle UI, HP bars and the target marker are hidden and input blocked before time slows,
        // so nothing can be used during the banner.
        HideBattleUI(true);
        UIAnimation.UIBlocker.SetActive(true);

        SetHPHUD(E_Side.Player, false);
        SetHPHUD(E_Side.Enemy, false);

        FadeTargetHUD(false);

        // Scaling by TimeScale keeps the slowdown relative to the chosen battle speed.
        SetTimeScale(0.1f * TimeScale, true);
        // The profile sprite loads asynchronously, so the banner starts only once the texture
        // arrives; until then time stays slowed and input stays blocked.
        StartCoroutine(ManagerBundle.GameBundle.BundleSetSprite(_self.Sources.ProfilePic, E_BundleKind.Characters
            , _tex =>
            {
                UIAnimation.SkillPic.mainTexture = _tex.texture;
                // The background shares the profile texture just assigned, so it must be set after
                // SkillPic.
                UIAnimation.SkillPicBG.mainTexture = UIAnimation.SkillPic.mainTexture;

                UIAnimation.SkillLabel.text = _self.SkillInfo.Name;
                // GetComponentsInChildren also returns a UILabel on SkillLabel's own object, so
                // every label under it, itself included, shows the skill name.
                UILabel[] _ulabels = UIAnimation.SkillLabel.GetComponentsInChildren<UILabel>();
                for (int i = 0; i < _ulabels.Length; i++)
                    _ulabels[i].text = _self.SkillInfo.Name;

                // RewindSkillHUD is found by name, so renaming that method breaks the banner's
                // end.
                UIAnimation.SkillAtk.PlayForward(new EventDelegate(this, "RewindSkillHUD"), 1);
            }
        ));
    }

    /// <summary>
    /// Restores input and normal speed once the banner finishes.
    /// </summary>
    void RewindSkillHUD()
    {
        // Only the blocker, the time scale and the camera damp are reset here; the battle UI and
        // HP bars hidden by PlaySkillHUD are not shown again by this method.
        UIAnimation.UIBlocker.SetActive(false);

        // Multiplying by TimeScale restores the chosen battle speed and undoes the 0.1 factor from
        // PlaySkillHUD.
        SetTimeScale(1.0f * TimeScale, true);

        CameraController.SetDamp(0.0f);
    }

    /// <summary>
    /// true plays the SkillBG tween forward and false plays it in reverse, so repeated calls with
    /// the same value replay the same direction.
    /// </summary>
    public void SkillBackground(bool _active)
    {
        if (!_active)
            UIAnimation.SkillBG.PlayReverse();
        else
            UIAnimation.SkillBG.PlayForward();
    }
    #endregion

    /// <summary>
    /// 切換BGM。
    /// </summary>
    /// <param name="_index">BGM 陣列指標。</param>
    /// <param name="_loop">是否循環。</param>
    public void ChangeBGM(int _index, bool _loop)
    {
        // Asking for the playing track again does nothing, so it never restarts.
        if (_index.Equals(CurBGM))
            return;

        // CurBGM is the value the guard above compares against, so it must change whenever a new
        // track starts.
        CurBGM = _index;
        // The player is stopped before its clip is swapped, then started again with the new loop
        // setting.
        BGMPlayer.Stop();
        // _index must be a valid index into Clips.
        BGMPlayer.clip = Clips[CurBGM];
        BGMPlayer.loop = _loop;
        BGMPlayer.Play();
    }

    /// <summary>
    /// 用来计算伤害值 List 和是否暴击。
    /// </summary>
    /// <param name="_attacker">攻击方角色类别。</param>
    /// <param name="_defenders">受攻击方角色列表。</param>
    /// <param name="_isCritical">是否会心一击。</param>
    /// <returns>伤害值 List。</returns>
    public static List<int> CalDamage(FightCharacter _attacker, List<FightCharacter> _defenders, out bool _isCritical)
    {
        #region Declaretion
        // Reused for each defender in the loop below.
        FightCharacter _defender;

        // One entry per defender in the same order as _defenders. _defenders must hold at least
        // one character, because talents and enemy AI are applied against _defenders[0] only.
        List<int> _dmgResults = new List<int>(); // 回傳用

        // 廣義技能特效
        _attacker.ApplyTalent(E_LaunchTiming.Attacking, _defenders[0]);
        _attacker.ApplyTalent(E_LaunchTiming.Permanent, _defenders[0]);

        // Enemy AI reacts once per attack, against the first defender, like the talents above.
        if(_attacker.UseEnemyAI)
        {
            _attacker.ApplyEnemyAI(E_LaunchTiming.Attacking, _defenders[0]);
        }

        // 提升狀態（增益）
        int _totalAtk = 0;
        // Starts at 1 so that without bef_MultiplyDamage the final multiplication leaves damage
        // unchanged.
        float _refDmgRang = 1;
        // Fraction of each landed hit the attacker drains back; 0 turns the drain off.
        float _followVampireRatio = 0;

        // Stats are reset before the bef_ effects are re-added, so buffs from earlier attacks
        // don't stack on each call.
        _attacker.ResetBaseValue();
        // A null or empty Bef_Buff leaves the attacker at the base values just restored.
        if (_attacker.Bef_Buff != null && _attacker.Bef_Buff.Count > 0) // 提升狀態（增益）
        {
            foreach (var _kvp in _attacker.Bef_Buff)
            {
                switch (_kvp.Key)
                {
                    case E_SkillEffectType.bef_MultiplyDamage:
                        _refDmgRang += _kvp.Value;
                        break;
                    case E_SkillEffectType.bef_Angry:
                        // Float effect values are floored before they are added to integer stats,
                        // so 2.9 adds 2.
                        _attacker.MpSpeed += (int)Math.Floor(_kvp.Value);
                        break;
                    case E_SkillEffectType.bef_Thunder:
                        // Element effects set the attacker's Property, which both
                        // SortPropertyRelation and the resistance switch below read; if several
                        // element keys are present, the last one visited wins.
                        _attacker.SetProperty(E_Property.Thunder);
                        break;
                    case E_SkillEffectType.bef_Ice:
                        _attacker.SetProperty(E_Property.Ice);
                        break;
                    case E_SkillEffectType.bef_Fire:
                        _attacker.SetProperty(E_Property.Fire);
                        break;
                    case E_SkillEffectType.bef_Earth:
                        _attacker.SetProperty(E_Property.Earth);
                        break;
                    case E_SkillEffectType.bef_Physical:
                        _attacker.SetProperty(E_Property.Physical);
                        break;
                    case E_SkillEffectType.bef_TotalAtk:
                        // Attack bonuses collect in _totalAtk and are added to Atk only in the
                        // calculations below.
                        _totalAtk += (int)Math.Floor(_kvp.Value);
                        break;
                    case E_SkillEffectType.bef_Atk:
                        _totalAtk += (int)Math.Floor(_kvp.Value);
                        break;
                    case E_SkillEffectType.bef_Speed:
                        // Speed, hit and crit bonuses are written straight onto the attacker's
                        // stats until the next ResetBaseValue.
                        _attacker.ATBSpeed += (int)Math.Floor(_kvp.Value);
                        break;
                    case E_SkillEffectType.bef_HitRate:
                        _attacker.HitRate += (int)Math.Floor(_kvp.Value);
                        break;
                    case E_SkillEffectType.bef_CritRate:
                        _attacker.CriticalRate += (int)Math.Floor(_kvp.Value);
                        break;
                    // Depressed reduces each stat by a fraction of its current value, so its
                    // result depends on the dictionary order relative to other bef_ entries: with
                    // Atk 100 and 0.2, Atk becomes 80.
                    case E_SkillEffectType.bef_Depressed:
                        _attacker.Atk -= (int)Math.Floor(_attacker.Atk * _kvp.Value);
                        _attacker.Def -= (int)Math.Floor(_attacker.Def * _kvp.Value);
                        _attacker.ATBSpeed -= (int)Math.Floor(_attacker.ATBSpeed * _kvp.Value);
                        _attacker.MpSpeed -= (int)Math.Floor(_attacker.MpSpeed * _kvp.Value);
                        _attacker.HitRate -= (int)Math.Floor(_attacker.HitRate * _kvp.Value);
                        _attacker.EvasionRate -= (int)Math.Floor(_attacker.EvasionRate * _kvp.Value);
                        _attacker.CriticalRate -= (int)Math.Floor(_attacker.CriticalRate * _kvp.Value);
                        break;
                    case E_SkillEffectType.bef_BloodSucking:
                        // Drain ratios from several effects add up: 0.1 and 0.2 give 0.3.
                        _followVampireRatio += _kvp.Value;
                        break;
                    default:
                        break;
                }
            }
        }

        // 計算暴擊率
        _isCritical = false;
        // This overwrites the false set just above; the earlier assignment only makes the out
        // parameter definitely assigned before any path returns.
        _isCritical = UnityEngine.Random.Range(0, 101) < _attacker.CriticalRate;
        #endregion

        #region Everyo One
        for (int e = 0; e < _defenders.Count; e++)
        {
            // The defender's talents, AI and bak_ effects are applied separately for each defender
            // inside this loop.
            _defender = _defenders[e];
            // 是否爲 Boss
            bool _isBossTarget = _attacker.IsBoss;

            // Defender talents see the attacker's attack including bef_ atk bonuses, which are
            // only in _totalAtk and never written back to Atk.
            _defender.ApplyTalent(E_LaunchTiming.BeingAttacked, _attacker, _attacker.Atk + _totalAtk);
            // Permanent talents are applied on every hit, as they are for the attacker above.
            _defender.ApplyTalent(E_LaunchTiming.Permanent, _attacker, _attacker.Atk + _totalAtk);

            if(_defender.UseEnemyAI)
            {
                _defender.ApplyEnemyAI(E_LaunchTiming.BeingAttacked, _attacker, _attacker.Atk + _totalAtk);
            }

            // The defender's Bak_Buff is replaced by the callback before the loop below reads it,
            // so this only works when ApplySkillEffect invokes the callback before returning.
            battleManager.ApplySkillEffect(_defender
                , E_SkillEffectTime.BeingAtked
                , (_Buff) =>
                {
                    _defender.Bak_Buff = _Buff;
                });

            // Status
            int _totalDef = 0;
            int _totalEvasion = 0;
            float _totalDefPhysicalAnti = 0;
            float _totalDefThunderAnti = 0;
            float _totalDefIceAnti = 0;
            float _totalDefFireAnti = 0;
            float _totalDefEarthAnti = 0;
            float _totalDefAllAnti = 0;
            float _totalDefBossAnti = 0;
            float GetBack = 0;

            // SKILL EFFECT PROCESS！！
            if (_defender.Bak_Buff != null && _defender.Bak_Buff.Count > 0)
            {
                foreach (var _kvp in _defender.Bak_Buff)
                {
                    switch (_kvp.Key)
                    {
                        case E_SkillEffectType.bak_TotalDef:
                            // Total and plain defence bonuses add into the same _totalDef.
                            _totalDef += (int)Math.Floor(_kvp.Value);
                            break;
                        case E_SkillEffectType.bak_Def:
                            _totalDef += (int)Math.Floor(_kvp.Value);
                            break;
                        case E_SkillEffectType.bak_EvasionRate:
                            // Evasion from effects is assigned rather than summed, unlike the
                            // defence buckets; there is only one bak_EvasionRate key per
                            // dictionary anyway.
                            _totalEvasion = (int)Math.Floor(_kvp.Value);
                            break;
                        case E_SkillEffectType.bak_BloodSucking:
                            // Drain effects on the defender add up in GetBack, which is applied
                            // only when the hit lands for more than zero.
                            GetBack += _kvp.Value;
                            break;
                        case E_SkillEffectType.bak_AntiPhysical:
                            // Each resistance is summed on its own and used later as a fraction of
                            // the damage to add or remove.
                            _totalDefPhysicalAnti += _kvp.Value;
                            break;
                        case E_SkillEffectType.bak_AntiThunder:
                            _totalDefThunderAnti += _kvp.Value;
                            break;
                        case E_SkillEffectType.bak_AntiIce:
                            _totalDefIceAnti += _kvp.Value;
                            break;
                        case E_SkillEffectType.bak_AntiFire:
                            _totalDefFireAnti += _kvp.Value;
                            break;
                        case E_SkillEffectType.bak_AntiEarth:
                            _totalDefEarthAnti += _kvp.Value;
                            break;
                        case E_SkillEffectType.bak_AntiAll:
                            _totalDefAllAnti += _kvp.Value;
                            break;
                        case E_SkillEffectType.bak_AntiBoss:
                            _totalDefBossAnti += _kvp.Value;
                            break;
                        default:
                            break;
                    }
                }
            }

            // 回避命中率
            int _relativeValue = _attacker.HitRate
                    - (_defender.EvasionRate + _totalEvasion);

            // 攻擊方的總命中值 減去 受攻方的總迴避值 進行閃避率判定。
            if (UnityEngine.Random.Range(0, 101) >
                _relativeValue)
            {// MISS！
                // With HitRate 90 against EvasionRate 10 plus 5 from effects, _relativeValue is
                // 75, so rolls 76 to 100 miss: 25 chances in 101. A value of 100 or more never
                // misses, and a negative one always misses.
                _dmgResults.Add(0);
            }
            else
            {// HIT！
                // Setup with element
                float _eleRate = SortPropertyRelation(_attacker, _defender);

                // 攻擊方的執值，從這裡開始讀取技能所增減的數值。
                float _refAtk = _attacker.Atk + _totalAtk;
                // The element rate scales only the attack, before the defence ratio: Fire against
                // Earth turns 200 attack into 300, and with defence 150 the ratio becomes 0.5,
                // giving 150. With attack 100 against defence 120 the ratio is -0.2, raised below
                // to 0.1, giving 10.
                _refAtk *= _eleRate;


                // 受攻方的執值，從這裡開始讀取技能所增減的數值。
                float _refDef = _defender.Def + +_totalDef;

                // Damage scales with how far attack exceeds defence: Atk 200 against Def 150 gives
                // 1 - 150/200 = 0.25, so 200 * 0.25 = 50 before crit and multipliers. A zero or
                // negative _refAtk makes this division meaningless, so attack must stay positive.
                float _dmgRange = 1.0f - _refDef / _refAtk;

                // Minimum value is 0.1
                _dmgRange = _dmgRange < 0.1f ? 0.1f : _dmgRange;

                // A crit multiplies by 1.5 after the defence ratio: 200 attack with a 0.25 ratio
                // gives floor(200 * 0.25 * 1.5) = 75.
                int _dmgResult = (int)Math.Floor(_refAtk * _dmgRange * (_isCritical ? 1.5f : 1.0f));
                // _refDmgRang starts at 1 and only grows by bef_MultiplyDamage values, so a +0.5
                // effect turns 75 into floor(75 * 1.5) = 112.
                _dmgResult = (int)Math.Floor(_dmgResult * _refDmgRang);

                // 以種族作為結算
                switch (_attacker.Property)
                {
                    // A resistance adds its fraction of the current damage, so a negative value
                    // lowers it. 100 with -0.3 becomes 70, and 33 with -0.3 becomes 23 because
                    // floor(-9.9) is -10.
                    case E_Property.Physical:
                        if (_totalDefPhysicalAnti != 0)
                            _dmgResult += (int)Math.Floor(_dmgResult * _totalDefPhysicalAnti);
                        break;
                    case E_Property.Thunder:
                        if (_totalDefThunderAnti != 0)
                            _dmgResult += (int)Math.Floor(_dmgResult * _totalDefThunderAnti);
                        break;
                    case E_Property.Ice:
                        if (_totalDefIceAnti != 0)
                            _dmgResult += (int)Math.Floor(_dmgResult * _totalDefIceAnti);
                        break;
                    case E_Property.Fire:
                        if (_totalDefFireAnti != 0)
                            _dmgResult += (int)Math.Floor(_dmgResult * _totalDefFireAnti);
                        break;
                    case E_Property.Earth:
                        if (_totalDefEarthAnti != 0)
                            _dmgResult += (int)Math.Floor(_dmgResult * _totalDefEarthAnti);
                        break;
                    // Attackers whose Property is None skip the element resistances, but still get
                    // the all-element and boss adjustments below.
                    default:
                        break;
                }

                // 結算全元素增減
                if (_totalDefAllAnti != 0)
                    _dmgResult += (int)Math.Floor(_dmgResult * _totalDefAllAnti);

                // 計算 Boss
                if (_isBossTarget && _totalDefBossAnti != 0)
                {
                    // Element, all-element and boss adjustments apply one after another to the
                    // running value: 100 with -0.2 and then -0.5 gives 80 and then 40.
                    _dmgResult += (int)Math.Floor(_dmgResult * _totalDefBossAnti);
                }

                // A hit that lands but rounds to zero or below is reported as 1, which keeps a hit
                // distinguishable from a miss, recorded as 0.
                if (_dmgResult <= 0)
                {
                    // A result of 1 only reports the hit; no drain is applied for it.
                    _dmgResults.Add(1);
                }
                else
                {
                    // 吸血吸魔處理。
                    if (GetBack > 0)
                        _defender.ApplyDamage((int)Math.Floor(_dmgResult * GetBack * -1), false, false);
                    // The attacker's drain is applied once per defender hit, so an area skill
                    // heals the attacker for each target struck.
                    if (_followVampireRatio > 0)
                        _attacker.ApplyDamage((int)Math.Floor(_dmgResult * _followVampireRatio * -1), false, false);

                    // The recorded value is the damage before drain, so a caller applying it sees
                    // the full hit.
                    _dmgResults.Add(_dmgResult);
                }
            }
        }
        #endregion

        // A miss is 0 and a landed hit is at least 1, so callers can tell the two apart from the
        // list alone.
        return _dmgResults;
    }

    /// <summary>
    /// 用来判断攻击方和受攻方的属性增减。
    /// </summary>
    /// <param name="_attacker">攻击方角色类别。</param>
    /// <param name="_defender">受攻击方角色类别。</param>
    /// <returns>最终属性增减幅度</returns>
    static float SortPropertyRelation(FightCharacter _attacker, FightCharacter _defender)
    {
        // Elements form a cycle where the attacker does 1.5 against the one it beats and 0.5
        // against the one that beats it; Physical, None or a matching element gives 1.0.
        float _attrRelation = 1.0f; // 初始为 1.0f

        // Only the four elements compare against the defender; None and Physical attackers return
        // 1.0 whatever the defender is.
        switch (_attacker.Property)
        {
            case E_Property.None:
                break;
            case E_Property.Physical:
                _attrRelation = 1.0f;
                break;
            case E_Property.Thunder:
                switch (_defender.Property)
                {
                    // A defender with no element leaves the relation at 1.0.
                    case E_Property.None:
                        break;
                    case E_Property.Physical:
                        _attrRelation = 1.0f;
                        break;
                    case E_Property.Thunder:
                        _attrRelation = 1.0f;
                        break;
                    case E_Property.Ice:
                        // Thunder beats Ice, Ice beats Fire, Fire beats Earth and Earth beats
                        // Thunder; each reverse pairing gives 0.5.
                        _attrRelation = 1.5f;
                        break;
                    case E_Property.Fire:
                        _attrRelation = 1.0f;
                        break;
                    case E_Property.Earth:
                        _attrRelation = 0.5f;
                        break;
                    default:
                        break;
                }
                break;
            case E_Property.Ice:
                switch (_defender.Property)
                {
                    case E_Property.None:
                        break;
                    case E_Property.Physical:
                        _attrRelation = 1.0f;
                        break;
                    case E_Property.Thunder:
                        // Ice against Thunder is the reverse of Thunder against Ice, so it is
                        // halved.
                        _attrRelation = 0.5f;
                        break;
                    case E_Property.Ice:
                        _attrRelation = 1.0f;
                        break;
                    case E_Property.Fire:
                        _attrRelation = 1.5f;
                        break;
                    case E_Property.Earth:
                        _attrRelation = 1.0f;
                        break;
                    default:
                        break;
                }
                break;
            case E_Property.Fire:
                switch (_defender.Property)
                {
                    case E_Property.None:
                        break;
                    case E_Property.Physical:
                        _attrRelation = 1.0f;
                        break;
                    case E_Property.Thunder:
                        _attrRelation = 1.0f;
                        break;
                    case E_Property.Ice:
                        _attrRelation = 0.5f;
                        break;
                    case E_Property.Fire:
                        _attrRelation = 1.0f;
                        break;
                    case E_Property.Earth:
                        // Fire against Earth gives 1.5, so 200 attack enters the defence ratio as
                        // 300.
                        _attrRelation = 1.5f;
                        break;
                    default:
                        break;
                }
                break;
            case E_Property.Earth:
                switch (_defender.Property)
                {
                    case E_Property.None:
                        break;
                    case E_Property.Physical:
                        _attrRelation = 1.0f;
                        break;
                    case E_Property.Thunder:
                        // Earth against Thunder closes the cycle at 1.5.
                        _attrRelation = 1.5f;
                        break;
                    case E_Property.Ice:
                        _attrRelation = 1.0f;
                        break;
                    case E_Property.Fire:
                        _attrRelation = 0.5f;
                        break;
                    case E_Property.Earth:
                        _attrRelation = 1.0f;
                        break;
                    default:
                        break;
                }
                break;
            default:
                break;
        }

        // The result is always 0.5, 1.0 or 1.5.
        return _attrRelation;
    }
    #endregion

    #region LifeCycle

    /// <summary>
    /// Saves both teams, the wave, live effects and items so battle can resume; standalone mode
    /// skips saving.
    /// </summary>
    public void CacheBattleStatus()
    {
        // A null MyStandalone counts as not standalone, so the state is saved.
        if (MyStandalone != null && MyStandalone.IsStandaloneMode())
            return;

        // Both teams are saved from their FightChars lists, so dead and empty slots are saved
        // along with live ones.
        ManagerTempInfo.Temp.BattleCache.
            SetCharacterCache(E_Side.Player, PlayerSide.FightChars);
        ManagerTempInfo.Temp.BattleCache.
            SetCharacterCache(E_Side.Enemy, EnemySide.FightChars);
        // The wave, the whole SkillEffects table and the item list are saved together, so ongoing
        // effects can be restored with the characters they belong to.
        ManagerTempInfo.Temp.BattleCache.
            SetManagerCache(BattleInfo.CurWave,
            SkillEffects, _bpackController.Items);

        ManagerTempInfo.Temp.BattleCache.SetReinforcementFriAvatar(FriendCharacter);

        // SaveCache runs last so that everything set above goes into the saved data.
        ManagerTempInfo.Temp.BattleCache.SaveCache();
    }

    void OnApplicationQuit()
    {
        // Unity calls this on quit, so a battle in progress is saved without a separate exit path.
        CacheBattleStatus();
    }

    /// <summary>
    /// Saves on both pause and resume because the flag is ignored.
    /// </summary>
    void OnApplicationPause(bool _pause)
    {
        // Unity calls this when the app pauses and again when it resumes, so the state is saved on
        // both.
        CacheBattleStatus();
    }
    #endregion
}
