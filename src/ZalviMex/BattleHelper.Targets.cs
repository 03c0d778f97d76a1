using System.Collections.Generic;
using UnityEngine;

namespace ZalviMex
{
    /// <summary>
    /// Targeting, picking and checking rules of the battle. An empty slot is a fighter with
    /// IsEmpty set (it is also dead); every list here is a team list that may hold such slots.
    /// </summary>
    public static partial class BattleHelper
    {
        #region team checks
        /// <summary>
        /// Fighters that can still act or be hit: not empty and not dead. Always a new list.
        /// </summary>
        public static List<FighterCommander> PickAvailableFighter(List<FighterCommander> inList)
        {
            List<FighterCommander> result = new List<FighterCommander>();
            for (int i = 0; i < inList.Count; i++)
            {
                if (inList[i] != null && !inList[i].IsEmpty && !inList[i].IsDead)
                    result.Add(inList[i]);
            }
            return result;
        }

        /// <summary>
        /// First filled slot whose character id is inID, dead or alive; null when none.
        /// </summary>
        public static FighterCommander GetTargetWithSpecificID(int inID, List<FighterCommander> inList)
        {
            for (int i = 0; i < inList.Count; i++)
            {
                if (!inList[i].IsEmpty && inList[i].BaseInfo != null && inList[i].BaseInfo.DataID == inID)
                    return inList[i];
            }
            return null;
        }

        /// <summary>Number of filled slots (the dead count too).</summary>
        public static int CheckFighterPlayCount(List<FighterCommander> inList)
        {
            int count = 0;
            for (int i = 0; i < inList.Count; i++)
            {
                if (!inList[i].IsEmpty) count++;
            }
            return count;
        }

        /// <summary>True while any filled slot is still running to its place.</summary>
        public static bool CheckFighterIsRunning(List<FighterCommander> inList)
        {
            for (int i = 0; i < inList.Count; i++)
            {
                if (!inList[i].IsEmpty && inList[i].IsRunning) return true;
            }
            return false;
        }

        /// <summary>True when no fighter is left alive (empty slots count as dead).</summary>
        public static bool CheckFighterAllDead(List<FighterCommander> inList)
        {
            for (int i = 0; i < inList.Count; i++)
            {
                if (!inList[i].IsDead) return false;
            }
            return true;
        }

        /// <summary>True when a filled slot is dead.</summary>
        public static bool CheckFighterAnyDead(List<FighterCommander> inList)
        {
            for (int i = 0; i < inList.Count; i++)
            {
                if (!inList[i].IsEmpty && inList[i].IsDead) return true;
            }
            return false;
        }

        /// <summary>
        /// True when the list holds the wave's boss (dead or alive, so an item that killed it
        /// still counts as used on the boss). A null list (a skill that found no target) is false.
        /// </summary>
        public static bool CheckBossExist(List<FighterCommander> inList)
        {
            if (inList == null) return false;
            for (int i = 0; i < inList.Count; i++)
            {
                if (inList[i] != null && !inList[i].IsEmpty && inList[i].IsBoss) return true;
            }
            return false;
        }

        /// <summary>
        /// The living team leader; a team without one (the enemies) is led by its living boss.
        /// Null when there is none.
        /// </summary>
        public static FighterCommander GetTeamLeader(List<FighterCommander> inList)
        {
            FighterCommander boss = null;
            for (int i = 0; i < inList.Count; i++)
            {
                FighterCommander f = inList[i];
                if (f.IsEmpty || f.IsDead) continue;
                if (f.IsTeamLeader) return f;
                if (f.IsBoss && boss == null) boss = f;
            }
            return boss;
        }

        /// <summary>Each fighter's attack count of the wave starts again from 0.</summary>
        public static void ResetAttackCountRound(List<FighterCommander> inList)
        {
            for (int i = 0; i < inList.Count; i++)
                inList[i].AttackCountRound = 0;
        }
        #endregion

        #region target narrowing
        /// <summary>
        /// Keeps only the fighters with the lowest HP ratio (ties stay), so a heal goes to the
        /// most wounded. The list is changed in place.
        /// </summary>
        public static void FilterHitPointLow(List<FighterCommander> inList)
        {
            if (inList.Count == 0) return;
            float min = float.MaxValue;
            for (int i = 0; i < inList.Count; i++)
                min = Mathf.Min(min, HitPointRatio(inList[i]));
            inList.RemoveAll(x => HitPointRatio(x) > min);
        }

        private static float HitPointRatio(FighterCommander inFighter)
        {
            return inFighter.TempTotalHP <= 0 ? 1f : (float)inFighter.Hp / inFighter.TempTotalHP;
        }

        /// <summary>
        /// Narrows the living opponents (in place) to those the attacker's temperament prefers;
        /// the caller then picks one at random. In a worse mood the attacker ignores its
        /// temperament and any target can be picked. Impulse: highest attack; Caring: lowest
        /// defence; Shrewd: lowest HP; Tricky: the back row (the one farthest from the attacker's
        /// team); Liberty and Normal: anyone.
        /// </summary>
        public static void PickAttackTargetByMold(ECharMood inMood, E_Mold inMold, List<FighterCommander> inList, E_Side inSide)
        {
            if (inList.Count <= 1 || inMood == ECharMood.Worse) return;

            System.Func<FighterCommander, float> score = null;
            switch (inMold)
            {
                case E_Mold.Impulse: score = x => x.Atk; break;
                case E_Mold.Caring: score = x => -x.Def; break;
                case E_Mold.Shrewd: score = x => -x.Hp; break;
                case E_Mold.Tricky:
                    // Every target's EnemyList is the attacker's team (inSide).
                    float teamX = 0f;
                    List<FighterCommander> myTeam = PickAvailableFighter(inList[0].EnemyList);
                    for (int i = 0; i < myTeam.Count; i++)
                        teamX += myTeam[i].GetTransform().position.x / myTeam.Count;
                    score = x => Mathf.Abs(x.GetTransform().position.x - teamX);
                    break;
                default:
                    return;
            }

            float best = float.MinValue;
            for (int i = 0; i < inList.Count; i++)
                best = Mathf.Max(best, score(inList[i]));
            inList.RemoveAll(x => score(x) < best);
        }

        /// <summary>
        /// Target of an enemy AI rule from the rule's parameter: lowest HP (HP kinds), highest
        /// rage (MP, Angry), highest attack (ATK kinds), lowest defence (DEF kinds), fastest
        /// (Speed), otherwise anyone. Null when the list is empty.
        /// </summary>
        public static FighterCommander PickAIConditionTarget(List<FighterCommander> inList, E_SkillKind_Target inParam)
        {
            if (inList.Count == 0) return null;

            FighterCommander best = null;
            int bestValue = int.MinValue;
            for (int i = 0; i < inList.Count; i++)
            {
                int value;
                switch (inParam)
                {
                    case E_SkillKind_Target.HP:
                    case E_SkillKind_Target.NowHP:
                    case E_SkillKind_Target.TotalHP: value = -inList[i].Hp; break;
                    case E_SkillKind_Target.MP:
                    case E_SkillKind_Target.Angry: value = inList[i].Mp; break;
                    case E_SkillKind_Target.ATK:
                    case E_SkillKind_Target.TotalATK: value = inList[i].Atk; break;
                    case E_SkillKind_Target.DEF:
                    case E_SkillKind_Target.TotalDEF: value = -inList[i].Def; break;
                    case E_SkillKind_Target.Speed: value = inList[i].ATBSpeed; break;
                    default: return inList[Random.Range(0, inList.Count)];
                }
                if (value > bestValue)
                {
                    bestValue = value;
                    best = inList[i];
                }
            }
            return best;
        }
        #endregion

        #region enemy AI launch condition
        /// <summary>
        /// Whether an AI rule's launch condition holds for inHolder. inFighter is the fighter of
        /// the event (the attacker when hit), inDamage the damage of that hit.
        /// Self/SpecificTarget/AnyOfTeamates/Target/TeamLeader compare a fighter's value
        /// (ValueComparison) or only need it to be there (InTheBattle); SpecificTarget is looked up
        /// among the holder's opponents, as the caller does for the target; AnyOfTeamates passes
        /// when one living teammate passes. LaunchTarget checks what inFighter is (soldier, boss,
        /// character id). Round compares the holder's attack count of the wave.
        /// </summary>
        public static bool SkillConditionCheck(LaunchCondition inCond, FighterCommander inHolder, FighterCommander inFighter, int inDamage)
        {
            switch (inCond.Detail)
            {
                case E_LaunchDetail.None:
                    return true;
                case E_LaunchDetail.Self:
                    return ConditionDetailCheck(inCond, inHolder, inDamage);
                case E_LaunchDetail.SpecificTarget:
                    FighterCommander specific = GetTargetWithSpecificID(inCond._DetailTargetID, inHolder.EnemyList);
                    return specific != null && ConditionDetailCheck(inCond, specific, inDamage);
                case E_LaunchDetail.AnyOfTeamates:
                    List<FighterCommander> team = PickAvailableFighter(inHolder.TeamList);
                    for (int i = 0; i < team.Count; i++)
                    {
                        if (ConditionDetailCheck(inCond, team[i], inDamage)) return true;
                    }
                    return false;
                case E_LaunchDetail.Target:
                    return inFighter != null && ConditionDetailCheck(inCond, inFighter, inDamage);
                case E_LaunchDetail.LaunchTarget:
                    if (inFighter == null) return false;
                    switch (inCond.LaunchTarget)
                    {
                        case E_LaunchTargetType.Soldier: return !inFighter.IsBoss;
                        case E_LaunchTargetType.Boss: return inFighter.IsBoss;
                        case E_LaunchTargetType.SpecificTarget: return inFighter.BaseInfo.DataID == inCond._LaunchTargetID;
                        default: return false;
                    }
                case E_LaunchDetail.Round:
                    // No operator means no round condition can be met.
                    return inCond.CompareOperator != E_CompareOperator.None
                        && Compare(inCond.CompareOperator, inHolder.AttackCountRound, inCond.SpecifiedValue);
                case E_LaunchDetail.TeamLeader:
                    FighterCommander leader = GetTeamLeader(inHolder.TeamList);
                    return leader != null && ConditionDetailCheck(inCond, leader, inDamage);
                default:
                    return false;
            }
        }

        private static bool ConditionDetailCheck(LaunchCondition inCond, FighterCommander inFighter, int inDamage)
        {
            if (inCond.DetailType != E_LaunchDetailType.ValueComparison) return true;

            int value = ConditionValue(inCond.TargetParameter, inFighter, inDamage);
            int limit = inCond.SpecifiedValue;
            if (inCond.ValueUnit == E_Skill_Amount.Percent)
            {
                // The percent is taken of TargetParamValue's value; without one, of the
                // parameter's own maximum (total HP for HP, 100 for rage).
                E_SkillKind_Target baseKind = inCond.TargetParamValue;
                if (baseKind == E_SkillKind_Target.None)
                {
                    baseKind = inCond.TargetParameter == E_SkillKind_Target.MP || inCond.TargetParameter == E_SkillKind_Target.Angry
                        ? E_SkillKind_Target.None : E_SkillKind_Target.TotalHP;
                }
                int baseValue = baseKind == E_SkillKind_Target.None ? 100 : ConditionValue(baseKind, inFighter, inDamage);
                limit = Mathf.FloorToInt(baseValue * (inCond.SpecifiedValue / 100f));
            }
            return Compare(inCond.CompareOperator, value, limit);
        }

        private static int ConditionValue(E_SkillKind_Target inKind, FighterCommander inFighter, int inDamage)
        {
            switch (inKind)
            {
                case E_SkillKind_Target.HP:
                case E_SkillKind_Target.NowHP: return inFighter.Hp;
                case E_SkillKind_Target.TotalHP: return inFighter.TempTotalHP;
                case E_SkillKind_Target.Damage: return inDamage;
                case E_SkillKind_Target.MP: return inFighter.Mp;
                case E_SkillKind_Target.Angry: return inFighter.MpSpeed;
                case E_SkillKind_Target.ATK:
                case E_SkillKind_Target.TotalATK: return inFighter.Atk;
                case E_SkillKind_Target.DEF:
                case E_SkillKind_Target.TotalDEF: return inFighter.Def;
                case E_SkillKind_Target.Speed: return inFighter.ATBSpeed;
                default: return 0;
            }
        }

        private static bool Compare(E_CompareOperator inOp, int inValue, int inLimit)
        {
            switch (inOp)
            {
                case E_CompareOperator.Greater: return inValue > inLimit;
                case E_CompareOperator.Less: return inValue < inLimit;
                case E_CompareOperator.Equal: return inValue == inLimit;
                case E_CompareOperator.GreaterAndEqual: return inValue >= inLimit;
                case E_CompareOperator.LessAndEqual: return inValue <= inLimit;
                default: return true;
            }
        }
        #endregion

        #region battle items
        /// <summary>The filled slots on the side(s) an item skill aims at.</summary>
        public static List<FighterCommander> SelectItemPossibleTargets(E_Skill_Target inTarget, List<FighterCommander> inPlayers, List<FighterCommander> inEnemies)
        {
            List<FighterCommander> result = new List<FighterCommander>();
            if (inTarget != E_Skill_Target.OtherSide) result.AddRange(PickItemCanUseFighter(inPlayers));
            if (inTarget != E_Skill_Target.OurSide) result.AddRange(PickItemCanUseFighter(inEnemies));
            return result;
        }

        /// <summary>Filled slots not running in or out; the dead stay (they can be revived).</summary>
        public static List<FighterCommander> PickItemCanUseFighter(List<FighterCommander> inList)
        {
            List<FighterCommander> result = new List<FighterCommander>();
            for (int i = 0; i < inList.Count; i++)
            {
                if (!inList[i].IsEmpty && !inList[i].IsRunning) result.Add(inList[i]);
            }
            return result;
        }

        /// <summary>
        /// Narrows the possible targets to those on which the skill's kind or its extra effect's
        /// kind does something, then applies the range: All keeps them all, Random2..4 keep that
        /// many at random, anything else keeps one (the player's selected fighter when it
        /// qualifies, else the most wounded for a heal, else one at random).
        /// outMsg is OK when a target is left, else the reason the item cannot be used.
        /// </summary>
        public static List<FighterCommander> ProcessItemAvaiableTarget(E_Skill_Range inRange, E_SkillKind_Target inSkillKind, E_SkillKind_Target inEffectKind,
                                                                      List<FighterCommander> inList, out eItemMessageType outMsg, FighterCommander inSelect = null)
        {
            List<FighterCommander> result = new List<FighterCommander>();
            outMsg = eItemMessageType.NoTarget;
            eItemMessageType reason = eItemMessageType.NoTarget;
            for (int i = 0; i < inList.Count; i++)
            {
                eItemMessageType msg;
                if (IsItemHaveTarget(inSkillKind, inList[i], out msg)
                    || (inEffectKind != E_SkillKind_Target.None && IsItemHaveTarget(inEffectKind, inList[i])))
                {
                    result.Add(inList[i]);
                }
                else if (msg != eItemMessageType.NoTarget)
                {
                    reason = msg;
                }
            }

            if (result.Count == 0)
            {
                outMsg = reason;
                return result;
            }
            outMsg = eItemMessageType.OK;

            int keep;
            switch (inRange)
            {
                case E_Skill_Range.All: return result;
                case E_Skill_Range.Random2: keep = 2; break;
                case E_Skill_Range.Random3: keep = 3; break;
                case E_Skill_Range.Random4: keep = 4; break;
                default:
                    if (inSelect != null && result.Contains(inSelect))
                        return new List<FighterCommander> { inSelect };
                    if (IsSkillHealType(inSkillKind)) FilterHitPointLow(result);
                    keep = 1;
                    break;
            }
            while (result.Count > keep)
                result.RemoveAt(Random.Range(0, result.Count));
            return result;
        }

        public static bool IsItemHaveTarget(E_SkillKind_Target inKind, FighterCommander inFighter)
        {
            eItemMessageType msg;
            return IsItemHaveTarget(inKind, inFighter, out msg);
        }

        /// <summary>
        /// Whether an item effect of kind inKind does something to inFighter. Reasons: NoTarget
        /// (nothing to do, or the fighter is gone, running or is an enemy in the middle of its
        /// attack), Enemy (a helping effect aimed at an enemy), FullHp (a heal on a full fighter),
        /// FullBuff (the fighter already has it: same buff or debuff, same property, full rage),
        /// CleanDebuff (a cure for a debuff the fighter does not have).
        /// </summary>
        public static bool IsItemHaveTarget(E_SkillKind_Target inKind, FighterCommander inFighter, out eItemMessageType outMsg)
        {
            outMsg = eItemMessageType.NoTarget;
            if (inKind == E_SkillKind_Target.None || inFighter == null || inFighter.IsEmpty || inFighter.IsRunning)
                return false;

            bool bEnemy = inFighter.MySide == E_Side.Enemy;
            bool bHelping = inKind == E_SkillKind_Target.Revive || inKind == E_SkillKind_Target.WakeUp
                         || inKind == E_SkillKind_Target.MP || inKind == E_SkillKind_Target.Angry
                         || inKind == E_SkillKind_Target.BloodSucking || inKind == E_SkillKind_Target.Guard
                         || inKind == E_SkillKind_Target.PowerUp || CuredDebuff(inKind) != E_SkillKind_Target.None
                         || (inKind >= E_SkillKind_Target.AntiPhysical && inKind <= E_SkillKind_Target.DisableInvalid);
            if (bEnemy && bHelping)
            {
                outMsg = eItemMessageType.Enemy;
                return false;
            }

            if (inKind == E_SkillKind_Target.Revive)
            {
                if (!inFighter.IsDead) return false;
                outMsg = eItemMessageType.OK;
                return true;
            }
            if (inFighter.IsDead || (bEnemy && inFighter.IsAttacking)) return false;

            switch (inKind)
            {
                case E_SkillKind_Target.HP:
                case E_SkillKind_Target.NowHP:
                case E_SkillKind_Target.TotalHP:
                    if (!bEnemy && inFighter.Hp >= inFighter.TempTotalHP) { outMsg = eItemMessageType.FullHp; return false; }
                    break;
                case E_SkillKind_Target.MP:
                case E_SkillKind_Target.Angry:
                    if (inFighter.Mp >= 100) { outMsg = eItemMessageType.FullBuff; return false; }
                    break;
                case E_SkillKind_Target.Thunder: if (inFighter.Property == E_Property.Thunder) { outMsg = eItemMessageType.FullBuff; return false; } break;
                case E_SkillKind_Target.Ice: if (inFighter.Property == E_Property.Ice) { outMsg = eItemMessageType.FullBuff; return false; } break;
                case E_SkillKind_Target.Fire: if (inFighter.Property == E_Property.Fire) { outMsg = eItemMessageType.FullBuff; return false; } break;
                case E_SkillKind_Target.Earth: if (inFighter.Property == E_Property.Earth) { outMsg = eItemMessageType.FullBuff; return false; } break;
                case E_SkillKind_Target.Physical: if (inFighter.Property == E_Property.Physical) { outMsg = eItemMessageType.FullBuff; return false; } break;
                case E_SkillKind_Target.Damage:
                case E_SkillKind_Target.RandomProperty:
                    break;
                case E_SkillKind_Target.WakeUp:
                    if (!inFighter.IsDebuffExist(E_SkillKind_Target.Confusion) && !inFighter.IsDebuffExist(E_SkillKind_Target.Fascination)
                        && !inFighter.IsDebuffExist(E_SkillKind_Target.Paralysis) && !inFighter.IsDebuffExist(E_SkillKind_Target.Freeze)
                        && !inFighter.IsDebuffExist(E_SkillKind_Target.Disable) && !inFighter.IsDebuffExist(E_SkillKind_Target.Imprison))
                    {
                        outMsg = eItemMessageType.CleanDebuff;
                        return false;
                    }
                    break;
                default:
                    E_SkillKind_Target cured = CuredDebuff(inKind);
                    if (cured != E_SkillKind_Target.None)
                    {
                        if (!inFighter.IsDebuffExist(cured)) { outMsg = eItemMessageType.CleanDebuff; return false; }
                    }
                    else if (bEnemy ? inFighter.IsDebuffExist(inKind) : inFighter.IsBuffExist(inKind))
                    {
                        outMsg = eItemMessageType.FullBuff;
                        return false;
                    }
                    break;
            }
            outMsg = eItemMessageType.OK;
            return true;
        }

        /// <summary>The debuff a RemoveXxx kind cures, or None.</summary>
        private static E_SkillKind_Target CuredDebuff(E_SkillKind_Target inKind)
        {
            switch (inKind)
            {
                case E_SkillKind_Target.RemoveSilence: return E_SkillKind_Target.Silence;
                case E_SkillKind_Target.RemoveConfusion: return E_SkillKind_Target.Confusion;
                case E_SkillKind_Target.RemoveFascination: return E_SkillKind_Target.Fascination;
                case E_SkillKind_Target.RemovePoison: return E_SkillKind_Target.Poison;
                case E_SkillKind_Target.RemoveAttackSelf: return E_SkillKind_Target.AttackSelf;
                case E_SkillKind_Target.RemoveParalysis: return E_SkillKind_Target.Paralysis;
                case E_SkillKind_Target.RemoveDepressed: return E_SkillKind_Target.Depressed;
                case E_SkillKind_Target.RemoveImprison: return E_SkillKind_Target.Imprison;
                case E_SkillKind_Target.RemoveCurse: return E_SkillKind_Target.Curse;
                case E_SkillKind_Target.RemoveFreeze: return E_SkillKind_Target.Freeze;
                case E_SkillKind_Target.RemoveBurn: return E_SkillKind_Target.Burn;
                case E_SkillKind_Target.RemoveDisable: return E_SkillKind_Target.Disable;
                default: return E_SkillKind_Target.None;
            }
        }
        #endregion

        #region skill kinds
        /// <summary>HP, TotalHP and NowHP are the heal kinds.</summary>
        public static bool IsSkillHealType(E_SkillKind_Target inKind)
        {
            return inKind == E_SkillKind_Target.HP || inKind == E_SkillKind_Target.TotalHP || inKind == E_SkillKind_Target.NowHP;
        }

        /// <summary>A skill heals when its main or extra effect raises (Promotion) a heal kind.</summary>
        public static bool IsSkillHealType(ref baseSkill inSkill)
        {
            return (inSkill.SkillKind == E_SkillKind.Promotion && IsSkillHealType(inSkill.SkillKindTraget))
                || (inSkill.EffectKind == E_SkillKind.Promotion && IsSkillHealType(inSkill.EffectKindTraget));
        }

        /// <summary>
        /// Kinds worth recommending before a battle: heals, damage, revive and debuff cures.
        /// </summary>
        public static bool IsSkillAdviceType(E_SkillKind_Target inKind)
        {
            return IsSkillHealType(inKind) || inKind == E_SkillKind_Target.Damage
                || inKind == E_SkillKind_Target.Revive || CuredDebuff(inKind) != E_SkillKind_Target.None;
        }
        #endregion

        #region skill positions
        /// <summary>
        /// A skill cast from the fighter's own place doesn't move; one cast at the centre always
        /// moves; one cast at a target moves unless the target is the caster.
        /// </summary>
        public static bool IsSkillNeedMove(E_SkillCharPos inPos, FighterCommander inSelf, FighterCommander inTarget)
        {
            switch (inPos)
            {
                case E_SkillCharPos.SelfPos: return false;
                case E_SkillCharPos.CenterPos: return true;
                default: return inTarget != null && inTarget != inSelf;
            }
        }

        /// <summary>
        /// Where the caster stands to cast: its own place, the field's middle, or beside the target
        /// on the caster's side of it (bodies touching for TargetPos, twice that gap for
        /// TargetPosFar).
        /// </summary>
        public static Vector3 FindSkillPosition(E_SkillCharPos inPos, FighterCommander inSelf, FighterCommander inTarget, FighterPositionData inData)
        {
            if (inPos == E_SkillCharPos.SelfPos) return inSelf.GetTransform().position;
            if (inPos == E_SkillCharPos.CenterPos || inTarget == null) return inData.MiddlePosition.position;

            Vector3 targetPos = inTarget.GetTransform().position;
            float selfX = inSelf.GetTransform().position.x;
            float dir = selfX > targetPos.x ? 1f : selfX < targetPos.x ? -1f : (inSelf.MySide == E_Side.Player ? -1f : 1f);
            float gap = (inTarget.BoundX + inSelf.BoundX) * (inPos == E_SkillCharPos.TargetPosFar ? 2f : 1f);
            targetPos.x += dir * gap;
            return targetPos;
        }

        public static bool IsSkillShifting(eAttackShiftingType inType)
        {
            return inType != eAttackShiftingType.None;
        }

        /// <summary>
        /// Where the caster slides during its attack: onto the target, or out past the target's
        /// side of the field. The middle of the field when there is no target.
        /// </summary>
        public static Vector3 GetShiftingPosition(E_SkillCharPos inPos, eAttackShiftingType inType, FighterCommander inTarget, FighterPositionData inData)
        {
            if (inTarget == null) return inData.MiddlePosition.position;
            if (inType == eAttackShiftingType.MoveToOutSide)
                return (inTarget.MySide == E_Side.Enemy ? inData.EnemyOutSide : inData.PlayerOutSide).position;
            return inTarget.GetTransform().position;
        }

        /// <summary>
        /// Point for an effect over a whole side, seen from the player (as items use it):
        /// OtherSide the enemies' middle, OurSide the players' middle, both the field's middle.
        /// </summary>
        public static Vector3 GetBattlePositionDataBySkillTarget(E_Skill_Target inTarget, FighterPositionData inData)
        {
            switch (inTarget)
            {
                case E_Skill_Target.OtherSide: return inData.EnemyMiddle.position;
                case E_Skill_Target.OurSide: return inData.PlayerMiddle.position;
                default: return inData.MiddlePosition.position;
            }
        }

        /// <summary>
        /// Moves that come in from outside the field: the skeleton is first put at the outside
        /// point, then moves back from there.
        /// </summary>
        public static bool NeedChangePosByMovingType(eAttackMovingType inType)
        {
            return inType == eAttackMovingType.RunFromOutSide || inType == eAttackMovingType.WalkFromOutSide
                || inType == eAttackMovingType.JumpFromOutSide;
        }
        #endregion
    }
}
