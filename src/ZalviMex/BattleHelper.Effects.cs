using System.Collections.Generic;
using DG.Tweening;
using Obrivel;
using UnityEngine;

namespace ZalviMex
{
    /// <summary>
    /// Values, skill effects, visual effects and moves of the battle.
    /// </summary>
    public static partial class BattleHelper
    {
        #region values
        /// <summary>
        /// Unit gives inValue as it is; Percent gives inValue percent of inBase, rounded toward
        /// zero (10 percent of 155 is 15).
        /// </summary>
        public static int TransferValueAmount(int inBase, int inValue, E_Skill_Amount eAmount)
        {
            return eAmount == E_Skill_Amount.Percent ? (int)((long)inBase * inValue / 100) : inValue;
        }

        /// <summary>True with a chance of inRate in 100 (0 or less never, 100 or more always).</summary>
        public static bool RandomRange100(int inRate)
        {
            return Random.Range(0, 100) < inRate;
        }

        /// <summary>
        /// Damage of one hit before it is split over the animation's attack keys.
        /// The attack (buffs included) is scaled by the property relation; the defence takes
        /// 1 - DEF/ATK of it, never less than a tenth (ATK 200 against DEF 150 keeps 50);
        /// inSkillValue is the skill's power in percent (0 or less counts as 100); a critical hit
        /// does 1.5 times. The target's resistance to the attacker's property, AntiAll and (against
        /// a boss attacker) AntiBoss then each take their percent off. A hit does at least 1.
        /// </summary>
        public static int DamageFormula(FighterCommander inAttacker, FighterCommander inTarget, int inSkillValue, bool isCritical)
        {
            if (inAttacker == null || inTarget == null)
                return 0;

            float atk = inAttacker.TotalATKPlusBuff * PropertyRate(inAttacker.Property, inTarget.Property);
            if (atk <= 0f)
                return 1;

            float range = Mathf.Max(0.1f, 1f - inTarget.TotalDEFPlusBuff / atk);
            float power = (inSkillValue > 0 ? inSkillValue : 100) / 100f;
            int damage = Mathf.FloorToInt(atk * range * power * (isCritical ? 1.5f : 1f));
            damage = ApplyResistance(damage, inAttacker.Property, inTarget, inAttacker.IsBoss);
            return Mathf.Max(1, damage);
        }

        /// <summary>
        /// Thunder beats Ice, Ice beats Fire, Fire beats Earth, Earth beats Thunder: 1.5 against the
        /// one it beats, 0.5 against the one that beats it, 1 otherwise (Physical and None included).
        /// </summary>
        private static float PropertyRate(E_Property inAttack, E_Property inDefend)
        {
            int a = (int)inAttack - (int)E_Property.Thunder, d = (int)inDefend - (int)E_Property.Thunder;
            if (a < 0 || a > 3 || d < 0 || d > 3)
                return 1f;
            if ((a + 1) % 4 == d)
                return 1.5f;
            if ((d + 1) % 4 == a)
                return 0.5f;
            return 1f;
        }

        private static int ApplyResistance(int inDamage, E_Property inProperty, FighterCommander inTarget, bool bBossAttacker)
        {
            inDamage = Resist(inDamage, inTarget, AntiKind(inProperty));
            inDamage = Resist(inDamage, inTarget, E_SkillKind_Target.AntiAll);
            return bBossAttacker ? Resist(inDamage, inTarget, E_SkillKind_Target.AntiBoss) : inDamage;
        }

        private static E_SkillKind_Target AntiKind(E_Property inProperty)
        {
            switch (inProperty)
            {
                case E_Property.Physical: return E_SkillKind_Target.AntiPhysical;
                case E_Property.Thunder: return E_SkillKind_Target.AntiThunder;
                case E_Property.Ice: return E_SkillKind_Target.AntiIce;
                case E_Property.Fire: return E_SkillKind_Target.AntiFire;
                case E_Property.Earth: return E_SkillKind_Target.AntiEarth;
                default: return E_SkillKind_Target.None;
            }
        }

        /// <summary>A resistance buff's value is a percent (0 to 100) taken off the damage.</summary>
        private static int Resist(int inDamage, FighterCommander inTarget, E_SkillKind_Target eAnti)
        {
            SkillBuff buff;
            if (eAnti == E_SkillKind_Target.None || inTarget.BuffMap == null || !inTarget.BuffMap.TryGetValue(eAnti, out buff))
                return inDamage;
            return Mathf.FloorToInt(inDamage * (1f - Mathf.Clamp(buff.BuffValue, 0, 100) / 100f));
        }
        #endregion

        #region properties
        /// <summary>The skill kind that switches a fighter to inProperty (None counts as Physical).</summary>
        public static E_SkillKind_Target TransferSkillProperty(E_Property inProperty)
        {
            switch (inProperty)
            {
                case E_Property.Thunder: return E_SkillKind_Target.Thunder;
                case E_Property.Ice: return E_SkillKind_Target.Ice;
                case E_Property.Fire: return E_SkillKind_Target.Fire;
                case E_Property.Earth: return E_SkillKind_Target.Earth;
                default: return E_SkillKind_Target.Physical;
            }
        }

        /// <summary>
        /// The property the property roller gives the team: Bad Fire, Good Ice, Great Earth,
        /// Perfect Thunder (the roller's values 1 to 4 of the older controller).
        /// </summary>
        public static E_Property TransferProperty(eLittleGameResult inScore)
        {
            switch (inScore)
            {
                case eLittleGameResult.Bad: return E_Property.Fire;
                case eLittleGameResult.Good: return E_Property.Ice;
                case eLittleGameResult.Great: return E_Property.Earth;
                default: return E_Property.Thunder;
            }
        }

        /// <summary>One of Physical, Thunder, Ice, Fire and Earth other than inCurrent.</summary>
        public static E_Property RandomProperty(E_Property inCurrent)
        {
            int first = (int)E_Property.Physical, last = (int)E_Property.Earth, cur = (int)inCurrent;
            if (cur < first || cur > last)
                return (E_Property)Random.Range(first, last + 1);
            int pick = Random.Range(first, last);
            return (E_Property)(pick >= cur ? pick + 1 : pick);
        }
        #endregion

        #region skill effects
        /// <summary>
        /// Resolves a skill at once on every target (the skills that are not hits: heals, buffs,
        /// items, little games, AI reactions). Dead or empty targets are skipped, except by Revive,
        /// which only takes the dead. Each target shows EffectID, then gets the main part:
        /// Revive revives; WakeUp lifts Confusion, Fascination, Paralysis, Freeze, Disable and
        /// Imprison; Damage hits (through DamageFormula when there is a launcher, else SkillValue
        /// as a unit or a percent of total HP, scaled by inProperty against the target); Promotion
        /// of HP/TotalHP/NowHP heals that share of base, total or current HP, Reduction of them
        /// hurts; MP/Angry adds or takes rage (percent of 100); any other Promotion, Reduction or
        /// Condition goes to the fighter's AddionalEffect, for EffectRound rounds when
        /// UseEffectRound is set (else 1) and with EffectSuccess as its chance when
        /// UseEffectSuccess is set (else sure). Then the extra effect (EffectKind...) is rolled on
        /// each target, or once on the launcher when IsExtraEffectToSelf.
        /// </summary>
        public static void ProcessSkillEffect(ref baseSkill inSkill, List<FighterCommander> inTargets,
                                              E_Property inProperty = E_Property.None, FighterCommander inLauncher = null)
        {
            if (inTargets == null)
                return;

            E_SkillKind_Target eKind = inSkill.SkillKindTraget;
            int round = (inSkill.UseEffectRound && inSkill.EffectRound > 0) ? inSkill.EffectRound : 1;
            int success = inSkill.UseEffectSuccess ? inSkill.EffectSuccess : 100;
            List<FighterCommander> targets = new List<FighterCommander>(inTargets);

            for (int i = 0; i < targets.Count; i++)
            {
                FighterCommander t = targets[i];
                if (t == null || t.IsEmpty || t.IsDead != (eKind == E_SkillKind_Target.Revive))
                    continue;

                if (!string.IsNullOrEmpty(inSkill.EffectID))
                    PlayEffectOnFighter(t, inSkill.EffectID, inSkill.SpawnPositionType, true);

                ApplyMainEffect(ref inSkill, t, inProperty, inLauncher, round, success);

                if (!inSkill.IsExtraEffectToSelf)
                    t.AddionalEffect(inSkill.EffectKind, inSkill.EffectKindTraget, inSkill.EffectValueAmount, inSkill.EffectValue,
                                     inSkill.EffectRound, inSkill.EffectSuccess, inLauncher);
            }

            if (inSkill.IsExtraEffectToSelf && inLauncher != null)
                inLauncher.AddionalEffect(inSkill.EffectKind, inSkill.EffectKindTraget, inSkill.EffectValueAmount, inSkill.EffectValue,
                                          inSkill.EffectRound, inSkill.EffectSuccess, null);
        }

        private static void ApplyMainEffect(ref baseSkill inSkill, FighterCommander t, E_Property inProperty, FighterCommander inLauncher, int inRound, int inSuccess)
        {
            E_SkillKind_Target eKind = inSkill.SkillKindTraget;
            int value = inSkill.SkillValue;
            E_Skill_Amount eAmount = inSkill.SkillValueAmount;
            bool bPromotion = inSkill.SkillKind == E_SkillKind.Promotion;

            switch (eKind)
            {
                case E_SkillKind_Target.None:
                    return;
                case E_SkillKind_Target.Revive:
                    t.Revive();
                    return;
                case E_SkillKind_Target.WakeUp:
                    t.RemoveDeBuff(E_SkillKind_Target.Confusion);
                    t.RemoveDeBuff(E_SkillKind_Target.Fascination);
                    t.RemoveDeBuff(E_SkillKind_Target.Paralysis);
                    t.RemoveDeBuff(E_SkillKind_Target.Freeze);
                    t.RemoveDeBuff(E_SkillKind_Target.Disable);
                    t.RemoveDeBuff(E_SkillKind_Target.Imprison);
                    return;
                case E_SkillKind_Target.Damage:
                    if (inLauncher != null)
                        t.UpdateHitPoint(DamageFormula(inLauncher, t, value, false));
                    else // no attacker (an item, an enemy AI rule): the skill's value as it stands, as SkillUtility.Aft_Dmg reads it
                        t.UpdateHitPoint(ItemDamage(value, inProperty, t));
                    return;
                case E_SkillKind_Target.HP:
                case E_SkillKind_Target.TotalHP:
                case E_SkillKind_Target.NowHP:
                    if (inSkill.SkillKind != E_SkillKind.Promotion && inSkill.SkillKind != E_SkillKind.Reduction)
                        break;
                    int baseHp = eKind == E_SkillKind_Target.HP ? t.BaseInfo.BaseHP : (eKind == E_SkillKind_Target.TotalHP ? t.TempTotalHP : t.Hp);
                    int amount = TransferValueAmount(baseHp, value, eAmount);
                    if (bPromotion)
                        t.UpdateHitPoint(-amount, true);
                    else
                        t.UpdateHitPoint(ItemDamage(amount, inProperty, t));
                    return;
                case E_SkillKind_Target.MP:
                case E_SkillKind_Target.Angry:
                    if (inSkill.SkillKind != E_SkillKind.Promotion && inSkill.SkillKind != E_SkillKind.Reduction)
                        break;
                    int mana = TransferValueAmount(100, value, eAmount);
                    t.AddAngryValue(bPromotion ? mana : -mana, true);
                    return;
            }

            if (inSkill.SkillKind == E_SkillKind.Promotion || inSkill.SkillKind == E_SkillKind.Reduction
                || inSkill.SkillKind == E_SkillKind.Condition)
            {
                t.AddionalEffect(inSkill.SkillKind, eKind, eAmount, value, inRound, inSuccess, inLauncher);
            }
        }

        /// <summary>Damage with no attacker: scaled by inProperty against the target, then its resistances.</summary>
        private static int ItemDamage(int inDamage, E_Property inProperty, FighterCommander inTarget)
        {
            inDamage = Mathf.FloorToInt(inDamage * PropertyRate(inProperty, inTarget.Property));
            return ApplyResistance(inDamage, inProperty, inTarget, false);
        }

        /// <summary>
        /// Count-down of a buff: the attack ones (ATK, TotalATK, HitRate, CriticalRate,
        /// BloodSucking, PowerUp) lose a use per action of the fighter, the others per round end.
        /// </summary>
        public static eSkillActiveTiming GetSkillTiming(E_SkillKind_Target eType)
        {
            switch (eType)
            {
                case E_SkillKind_Target.ATK:
                case E_SkillKind_Target.TotalATK:
                case E_SkillKind_Target.HitRate:
                case E_SkillKind_Target.CriticalRate:
                case E_SkillKind_Target.BloodSucking:
                case E_SkillKind_Target.PowerUp:
                    return eSkillActiveTiming.Attacking;
                default:
                    return eSkillActiveTiming.RoundEnd;
            }
        }

        /// <summary>Turns the "can't drop below 1 HP" state on or off for a whole side.</summary>
        public static void SetFighterSuperMan(List<FighterCommander> inList, bool bActive)
        {
            if (inList == null)
                return;
            for (int i = 0; i < inList.Count; i++)
            {
                if (inList[i] != null)
                    inList[i].SetSuperManCheat(bActive);
            }
        }

        /// <summary>
        /// Whether a player fighter dazes this round instead of acting: a bad mood gives 20 in 100,
        /// an ordinary one 5, a great one never; a free (Liberty) or playful (Tricky) temperament
        /// adds 5 while the chance is above 0.
        /// </summary>
        public static bool WillBecomeAnIdiot(ECharMood inMood, E_Mold inMold)
        {
            int rate = inMood == ECharMood.Worse ? 20 : (inMood == ECharMood.Great ? 0 : 5);
            if (rate > 0 && (inMold == E_Mold.Liberty || inMold == E_Mold.Tricky))
                rate += 5;
            return rate > 0 && RandomRange100(rate);
        }
        #endregion

        #region visual effects
        /// <summary>Height above the feet for a spawn type: None the feet, Body half the height, Head the top.</summary>
        public static float GetSkillSpawnTypeOffset(float inSizeY, eEffectSpawnPos eSpawn)
        {
            return eSpawn == eEffectSpawnPos.Head ? inSizeY : (eSpawn == eEffectSpawnPos.Body ? inSizeY * 0.5f : 0f);
        }

        /// <summary>
        /// Plays the effect (pooled) on the fighter at its spawn point, drawn just in front of the
        /// fighter (bFront) or just behind it. Null when there is no effect name or fighter.
        /// </summary>
        public static GameObject PlayEffectOnFighter(FighterCommander inFighter, string inEffect, eEffectSpawnPos eSpawn, bool bFront)
        {
            if (inFighter == null || inFighter.GetTransform() == null)
                return null;
            return SpawnEffect(inFighter, inEffect, eSpawn, inFighter.GetTransform().position, Vector3.zero, 0f, bFront);
        }

        /// <summary>
        /// Plays the effect (pooled) at inPos raised by the spawn type's offset, with the rotation
        /// inRot (Euler), for inDuration seconds when above 0, drawn in front of the fighter.
        /// </summary>
        public static GameObject PlayEffectOnFighter(FighterCommander inFighter, string inEffect, eEffectSpawnPos eSpawn,
                                                     Vector3 inPos, Vector3 inRot, float inDuration)
        {
            return SpawnEffect(inFighter, inEffect, eSpawn, inPos, inRot, inDuration, true);
        }

        private static GameObject SpawnEffect(FighterCommander inFighter, string inEffect, eEffectSpawnPos eSpawn,
                                              Vector3 inPos, Vector3 inRot, float inDuration, bool bFront)
        {
            if (inFighter == null || string.IsNullOrEmpty(inEffect))
                return null;

            inPos.y += GetSkillSpawnTypeOffset(inFighter.BoundSizeY, eSpawn);
            GameObject vfx = Singleton<VisualEffectSingleton>.Instance.Play(inEffect, inPos, inRot, true);
            if (vfx == null)
                return null;

            if (inDuration > 0f)
            {
                PlayVfxObject life = vfx.GetComponent<PlayVfxObject>();
                if (life != null)
                    life.SetLifeTime(inDuration);
            }
            UpdateSortingLayer(vfx, inFighter, bFront);
            return vfx;
        }

        /// <summary>
        /// Puts the effect on the fighter's sorting layer and object layer, one order in front of
        /// its skeleton (bFront) or one behind.
        /// </summary>
        public static void UpdateSortingLayer(GameObject inVfx, FighterCommander inFighter, bool bFront)
        {
            if (inVfx == null || inFighter == null)
                return;
            Renderer render = inFighter.SkeletonRenderer;
            VFXSortHelper helper = inVfx.GetComponent<VFXSortHelper>();
            if (render == null || helper == null)
                return;
            helper.UpdateSortingLayer(render.sortingLayerName, render.sortingOrder + (bFront ? 1 : -1), render.gameObject.layer);
        }

        /// <summary>
        /// Flies a projectile from inFrom to inTo in inDuration seconds at even speed; a Line
        /// projectile is also turned to point along its flight.
        /// </summary>
        public static void ProcessProjectileTween(GameObject inObj, Vector3 inFrom, Vector3 inTo, float inDuration, eEffectMoveType eType)
        {
            if (inObj == null)
                return;
            Transform tran = inObj.transform;
            tran.position = inFrom;
            if (eType == eEffectMoveType.Line)
            {
                float angle = (float)System.Math.Atan2(inTo.y - inFrom.y, inTo.x - inFrom.x) * Mathf.Rad2Deg;
                tran.rotation = Quaternion.Euler(0f, 0f, angle);
            }
            tran.DOMove(inTo, Mathf.Max(0f, inDuration)).SetEase(Ease.Linear).SetAutoKill(true);
        }

        /// <summary>
        /// Reads a projectile key's VFX code: "effect[,move[,position]]" (also split by ';' or '|'),
        /// move an eEffectMoveType and position an eProjectilePosition, by name or number.
        /// The defaults are Transform and Target.
        /// </summary>
        public static void DecodeProjectileEvent(string inCode, out string outVfx, out eEffectMoveType outMove, out eProjectilePosition outPos)
        {
            outMove = eEffectMoveType.Transform;
            outPos = eProjectilePosition.Target;
            string[] parts = (inCode ?? string.Empty).Split(',', ';', '|');
            outVfx = parts[0].Trim();
            if (parts.Length > 1)
                outMove = ParseEnum(parts[1], outMove);
            if (parts.Length > 2)
                outPos = ParseEnum(parts[2], outPos);
        }

        private static T ParseEnum<T>(string inText, T inDefault) where T : struct
        {
            T value;
            inText = inText.Trim();
            if (System.Enum.TryParse(inText, true, out value) && System.Enum.IsDefined(typeof(T), value))
                return value;
            return inDefault;
        }

        /// <summary>
        /// Scale of a fighter's own effects (charge, death): its height against a standard fighter
        /// of 2 units, kept within 0.5 to 2; 1 without a height.
        /// </summary>
        public static Vector3 CalculateVfxScale(float inSizeY)
        {
            if (inSizeY <= 0f)
                return Vector3.one;
            float s = Mathf.Clamp(inSizeY / 2f, 0.5f, 2f);
            return new Vector3(s, s, s);
        }

        /// <summary>
        /// Extra camera offset for following a body of half size inExtents: half its width to the
        /// side, half its height up, and back by its width and height so a big body stays framed.
        /// </summary>
        public static Vector3 CalculateCameraOffset(Vector3 inExtents)
        {
            return new Vector3(inExtents.x * 0.5f, inExtents.y * 0.5f, -(inExtents.x + inExtents.y));
        }
        #endregion

        #region moves
        /// <summary>Animation of a skill move: Run for the runs, Walk for the walks and WalkMoon, Jump otherwise.</summary>
        public static E_Anim GetAnimByMovingType(eAttackMovingType eType)
        {
            switch (eType)
            {
                case eAttackMovingType.Run:
                case eAttackMovingType.RunFromOutSide:
                    return E_Anim.Run;
                case eAttackMovingType.Walk:
                case eAttackMovingType.WalkFromOutSide:
                case eAttackMovingType.WalkMoon:
                    return E_Anim.Walk;
                default:
                    return E_Anim.Jump;
            }
        }

        /// <summary>
        /// Seconds of a skill move, from the fighter's jump time: a jump takes it, a run 1.5 times,
        /// a walk twice; coming from outside the field takes twice as long again, as does WalkMoon.
        /// </summary>
        public static float GetMovingDuration(eAttackMovingType eType, float inJumpDuration)
        {
            switch (eType)
            {
                case eAttackMovingType.Run: return inJumpDuration * 1.5f;
                case eAttackMovingType.Walk: return inJumpDuration * 2f;
                case eAttackMovingType.RunFromOutSide: return inJumpDuration * 3f;
                case eAttackMovingType.WalkFromOutSide:
                case eAttackMovingType.WalkMoon: return inJumpDuration * 4f;
                case eAttackMovingType.JumpFromOutSide: return inJumpDuration * 2f;
                default: return inJumpDuration;
            }
        }
        #endregion
    }
}
