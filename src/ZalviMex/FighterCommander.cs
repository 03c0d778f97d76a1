/*
 * Runs one battle fighter as a Unity component. It holds the fighter's stats, state flags, anger
 * gauge and buff and debuff maps, and drives its turns through coroutines on the required
 * FighterBehavior and the Spine skeleton. SetInfo loads the character, equipment and skeleton.
 * ChargeBattleTime fills a charge gauge to 100, and OnAttack then picks a skill and targets and
 * runs ProcessAttack. The skeleton's attack events call ReceiveAttackEvent, which deals damage
 * through each target's UpdateHitPoint, and every attack path ends in NotifyAttackEvent. Listeners
 * follow state changes through the private events, while position data and the last attacked
 * targets are static and shared by all fighters.
 */
#region
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Obrivel;
using Spine.Unity;
using UnityEngine;
#endregion

namespace ZalviMex
{
    [RequireComponent(typeof (FighterBehavior))]
    public class FighterCommander : MonoBehaviour
    {
        #region delegation function
        /// <summary>
        /// Seconds the skill-name text is shown. ProcessAttack waits half of it after raising the
        /// talent event, so with the default of 1 a passive skill starts 0.5 s later. It is static,
        /// so changing it affects every fighter.
        /// </summary>
        public static float ShowSkillTextDuration = 1f;
        /// <summary>
        /// Raised by NotifyAttackEvent after each attack sequence. By then the attack flags are
        /// cleared and Attacking-timed buffs have ticked, so handlers see the fighter ready for its
        /// next turn.
        /// </summary>
        private event DelegateFighterAction AttackEvent;
        /// <summary>
        /// Raised only on the transition into death inside UpdateHitPoint. Further lethal hits on
        /// an already dead fighter replay the Die animation without raising it again.
        /// </summary>
        private event DelegateFighterAction DeadEvent;
        /// <summary>
        /// Receives the signed amount applied to Hp (positive for damage, negative for healing),
        /// the critical flag and the heal flag. UpdateHitPoint skips it when called with bNotify
        /// false, as Revive does.
        /// </summary>
        private event DelegateHitPointChanged HitPointEvent;
        /// <summary>
        /// Receives the clamped Mp and the fixed maximum 100 after every anger change that passes
        /// AddAngryValue's guards.
        /// </summary>
        private event DelegateAngryChanged AngryEvent;
        /// <summary>
        /// SkillStartEvent and SkillEndEvent fire only for anger skills. The start fires before the
        /// 0.3 s name pause in ProcessAttack, and the end fires in NotifyAttackEvent while
        /// bSkillAtk is still set.
        /// </summary>
        private event DelegateFighterAction SkillStartEvent;
        private event DelegateFighterAction SkillEndEvent;
        /// <summary>
        /// Raised with true for buffs and false for debuffs when one is added.
        /// ReduceBuffAvaliableByTiming raises it again for each surviving entry with its remaining
        /// count, so listeners can refresh their display.
        /// </summary>
        private event DelegateFighterBuff AddBuffEvent;
        /// <summary>
        /// Raised by RemoveBuff with true and by RemoveDeBuff with false, and only when the key was
        /// actually present.
        /// </summary>
        private event DelegateFighterBuff RemoveBuffEvent;
        /// <summary>
        /// Raised by SwitchProperty only when the property really changes.
        /// </summary>
        private event DelegateFighterAction ProertyEvent;
        /// <summary>
        /// Raised by ProcessAttack when a passive talent or a non-super AI skill is about to play.
        /// </summary>
        private event DelegateFighterAction TalentSkillEvent;
        /// <summary>
        /// Raised by AddionalEffect, StatusChange and, when asked, AddAngryValue. It reports an
        /// applied effect with its kind, value, amount type and round count.
        /// </summary>
        private event DelegateSkillBuffNotify BuffNotifyEvent;
        /// <summary>
        /// Raised at the start of ProcessIdiot, before the daze animation plays.
        /// </summary>
        private event DelegateFighterAction IdiotEvent;
        /// <summary>
        /// Raised at the end of LaunchActiveSkill once the anger skill has been queued for the next
        /// attack.
        /// </summary>
        private event DelegateFighterAction LaunchSkillEvent;

        /// <summary>
        /// The state flags below are serialized but hidden from the Inspector. ResetFlags clears
        /// all of them when SetInfo reuses this fighter.
        /// </summary>
        [SerializeField]
        [HideInInspector]
        private bool bDead = false;

        public bool IsDead
        {
            get { return bDead; }
        }

        /// <summary>
        /// Set by UpdateHitPoint when remaining HP is 30 percent or less of TempTotalHP, and
        /// cleared above that. While it is set, RecoverNormalAnimation plays Weak instead of Idle.
        /// </summary>
        [SerializeField]
        [HideInInspector]
        private bool bDying = false;

        public bool IsDying
        {
            get { return bDying; }
        }

        /// <summary>
        /// True from OnAttack until NotifyAttackEvent. LaunchActiveSkill refuses to queue a skill
        /// while it is set.
        /// </summary>
        [SerializeField]
        [HideInInspector]
        private bool bAttacking = false;

        public bool IsAttacking
        {
            get { return bAttacking; }
        }

        /// <summary>
        /// Set by PlayChargeAction when the charge loop starts, and cleared by ResetChargetTime and
        /// OnAttack. RecoverNormalAnimation uses it to return to the charge loop after a hit.
        /// </summary>
        [SerializeField]
        [HideInInspector]
        private bool bReadyAtk = false;

        public bool IsReadyAtk
        {
            get { return bReadyAtk; }
        }

        /// <summary>
        /// Marks the pending or current attack as the anger skill. LaunchActiveSkill,
        /// SetSkillAttack or a super AI skill set it. NotifyAttackEvent clears it, and so does a
        /// debuff that makes the skill impossible.
        /// </summary>
        [SerializeField]
        [HideInInspector]
        private bool bSkillAtk = false;

        public bool IsSkillAtk
        {
            get { return bSkillAtk; }
        }

        /// <summary>
        /// Rolled in OnAttack only when the chosen skill is the normal attack. It then drives the
        /// critical effect, the strong hit reaction and the damage formula for every event of that
        /// attack.
        /// </summary>
        [SerializeField]
        [HideInInspector]
        private bool bCritical = false;

        public bool IsCritical
        {
            get { return bCritical; }
        }

        /// <summary>
        /// True only while ProcessRunning waits for the run tween, and LaunchActiveSkill is blocked
        /// meanwhile.
        /// </summary>
        [SerializeField]
        [HideInInspector]
        private bool bRunning = false;

        public bool IsRunning
        {
            get { return bRunning; }
        }

        /// <summary>
        /// Rolled at round start for player-side fighters from mood and mold. When it is set and no
        /// anger skill or forced combo applies, OnAttack plays a daze instead of attacking.
        /// </summary>
        [SerializeField]
        [HideInInspector]
        private bool bIdiot = false;

        public bool IsIdiot
        {
            get { return bIdiot; }
        }

        /// <summary>
        /// Set when a passive talent or a non-super AI skill is chosen. It is exposed as IsPassive
        /// and cleared in NotifyAttackEvent.
        /// </summary>
        [SerializeField]
        [HideInInspector]
        private bool bTalentSkill = false;

        public bool IsPassive
        {
            get { return bTalentSkill; }
        }

        /// <summary>
        /// Set together with bDead by SetVaild(false). Revive refuses fighters marked empty, so a
        /// deactivated slot cannot come back.
        /// </summary>
        [SerializeField]
        [HideInInspector]
        private bool bEmpty = false;

        public bool IsEmpty
        {
            get { return bEmpty; }
        }

        /// <summary>
        /// Set when OnAttack picks the active skill and cleared at the start of the next OnAttack,
        /// so it describes the most recent attack.
        /// </summary>
        [SerializeField]
        [HideInInspector]
        private bool bLastAtkSkill = false;

        public bool IsLastAtkSkill
        {
            get { return bLastAtkSkill; }
        }

        /// <summary>
        /// Set by OnComboAttack for a follow-up attack. OnAttack then keeps the charge progress and
        /// forces the normal attack, and ProcessAttack skips the anger gain.
        /// </summary>
        [SerializeField]
        [HideInInspector]
        private bool bComboAtk = false;

        public bool IsComboAtk
        {
            get { return bComboAtk; }
        }

        /// <summary>
        /// 外部指定旗標，用來確認是否為friends的角色
        /// </summary>
        public bool IsFriend = false;

        //目前只有prefab上面有開啟這個flag
        public bool IsBoss = false;
        public bool IsTeamLeader = false;

        #endregion delegation function

        #region inspector variable

        /// <summary>
        /// 角色的Base基礎資料
        /// </summary>
        public unitCharacter BaseInfo = null;

        /// <summary>
        /// 戰鬥角色所屬陣營(friend/enemy)
        /// </summary>
        public E_Side MySide = E_Side.Player;

        /// <summary>
        /// 角色的體型設定
        /// </summary>
        public eCharacterSize MySize = eCharacterSize.Small;

        /// <summary>
        /// 角色的屬性類型
        /// </summary>
        public eCreatureType MyCreatureType = eCreatureType.Human;

        /// <summary>
        /// 角色的",",預設是Physical
        /// </summary>
        public E_Property Property = E_Property.Physical;

        /// <summary>
        /// 戰士角色目前情緒
        /// </summary>
        public ECharMood MyMood = ECharMood.Normal;

        /// <summary>
        /// 角色目前的HP
        /// </summary>
        public int Hp = 0;

        /// <summary>
        /// 角色目前的怒氣
        /// </summary>
        public int Mp = 0;

        /// <summary>
        /// 當角色被攻擊，怒氣會一起增加的數值
        /// </summary>
        public int MpSpeed;

        /// <summary>
        /// 角色受到ATB推進的值
        /// </summary>
        public int ATBSpeed;

        /// <summary>
        /// 角色目前的",",需不需要考慮說裝備之類會改變數值
        /// 回合開始進入戰鬥之前，用這個值去計算每回合要使用的ATB
        /// </summary>
        public int Atk = 0;

        /// <summary>
        /// 角色目前的",",需不需要考慮說裝備之類會改變數值
        /// </summary>
        public int Def = 0;

        /// <summary>
        /// 角色命中率
        /// </summary>
        public int HitRate = 0;

        /// <summary>
        /// 角色迴避率
        /// </summary>
        public int EvasionRate = 0;

        /// <summary>
        /// 角色會心率
        /// </summary>
        public int CriticalRate = 0;

        /// <summary>
        /// 角色目前使用的equip
        /// </summary>
        public unitEquip EquipInfo = null;

        /// <summary>
        /// 角色目前要攻擊使用的skill
        /// 常態是用normal attack
        /// 怒氣攻擊時使用的技能，也會在這個裡面
        /// 被動跟裝備有關的skill用在這裡暫存可能還過渡使用
        /// </summary>
        public baseSkill NowSkill,
                         NormalAttack = new baseSkill(),
                         ActiveSkill = new baseSkill();

        /// <summary>
        /// 角色的天賦技能列表
        /// </summary>
        public baseSkill[] Talents = null;

        /// <summary>
        /// 角色的普攻ID
        /// </summary>
        public int NormalAttackID = 0;

        /// <summary>
        /// 角色目前的攻擊次數
        /// </summary>
        [HideInInspector]
        private int AttackCount = 1,
                    CurAtkCount = 0;

        /// <summary>
        /// 角色圖像素材的".",
        /// 夥伴的基本素材來自角色基本戰士體
        /// 夥伴的變身/武器/服飾，會有複寫資訊
        /// </summary>
        public ArtSources Sources = new ArtSources();

        /// <summary>
        /// Spine角色內建於prefab上的參考物件
        /// </summary>
        [HideInInspector]
        private SkeletonAnimation SKAnim = null;

        /// <summary>
        /// 戰鬥角色，在戰鬥中座標可以發生改變
        /// </summary>
        private Renderer _skComp = null;

        /// <summary>
        /// 原始的渲染Order
        /// </summary>
        public int _orinSortOrder = 0;

        //骨架本身縮放倍數
        private float CharScale = 1f;

        /// <summary>
        /// 骨架本體上的dynamic mesh
        /// </summary>
        [HideInInspector]
        private MeshFilter FighterMesh = null;
        //骨架本體的世界座標bounding box的邊長, Half Length
        private float meshBoundX = 0f,
                      meshBoundY = 0f,
                      meshSizeY = 0f;
        /// <summary>
        /// Unlike its sibling bound fields it is public. Like them, only RefreshBound writes it,
        /// from the mesh bounds' max x times the scale factor.
        /// </summary>
        public float meshSizeX = 0f;

        /// <summary>
        /// 當角色是progress的時候會顯示的vfx，目前版本挪到UI上面去
        /// </summary>
        public ParticleSystem SkillBoostVFX = null;

        /// <summary>
        /// 角色可以釋放特殊技能的ready vfx，目前版本挪到UI上面去
        /// </summary>
        public GameObject SkillReadyVFX = null,
                          ChargeVFX = null,
                          Highlight = null,
                          ApMaxVfx = null,
                          DeadVfx = null,
                          VfxHangUp = null;

        #endregion inspector variable 跟 UI VFX OBJECT

        #region private variable

        //角色的movebehavior
        //角色的behavior是用來跑角色的骨架程序
        //e.g. 特效播放/攻撃/移動/tween同時跑骨架攻撃/骨架和物件移動
        private FighterBehavior MyBehavior = null;

        //玩家角色的transform參考
        private Transform MyTransform = null;

        //角色是否要衝過來接敵動畫
        [HideInInspector]
        private float curChargeTime = 0f;
        /// <summary>
        /// Counts OnAttack calls since ProcessSetInfo reset it. Combo attacks and turns that end as
        /// a daze or debuff routine are included.
        /// </summary>
        public int AttackCountRound = 0;

        //角色的FSM AI 目前只有電腦角色的戰鬥方式是由這個AI來決定
        public unitAI AIInfo = null;
        /// <summary>
        /// Set only by SetAI with a non-null AI. It gates every ApplyEnemyAI call, which reads
        /// AIInfo without a null check.
        /// </summary>
        public bool UseEnemyAI = false;

        /// <summary>
        /// Growth class passed into the enemy stat getters that TotalHP, TotalATK and TotalDEF use.
        /// </summary>
        private E_GrowClass _enemyClass = E_GrowClass.Normal;

        //敵軍AI參數暫存
        EnemyAIModule TempAIModule;

        //吸血跟HP回復的計算用
        int BloodSuckNumber = 0;

        //玩家跟電腦這一回合可以出場戰鬥的所有角色，BattleManager給與
        public List<FighterCommander> TeamList = null;

        //玩家跟電腦角色的對戰部隊，BattleManager給與
        public List<FighterCommander> EnemyList = null;

        //玩家跟電腦進場的站位，還有vfx/skill位置的對應位置等參考點，BattleManager給與
        private static FighterPositionData BattlePositionData = null;

        //角色目前的攻撃目標，標準攻撃要在ATB move之前存好，從object pool裡面．
        //因為ATB move可以表身攻撃目標被Pool給回收掉
        public FighterCommander CurrentTarget = null,
                                ProkedTarget = null;

        //角色目前最終的攻撃目標，標準攻撃要在ATB move之前存好，從object pool裡面．
        //因為ATB move可以表身攻撃目標被Pool給回收掉
        //Final Target List = Skill Target + buff/debuff target
        public List<FighterCommander> FinalTargetList = new List<FighterCommander>();

        //Temp 玩家最近一次攻擊目標
        public static FighterCommander LastPlayerTarget = null,
                                       LastEnemyTarget = null;

        /// <summary>
        /// Leader skill settings. The buff properties consult its type only for player-side
        /// fighters.
        /// </summary>
        public LeaderSkillData LeaderData;

        /// <summary>
        /// Shader float that SetMaterialFade writes on the skeleton material to make the hit flash.
        /// </summary>
        private static String  strMatFade = "_TextureFade";

        /// <summary>
        /// Active buffs and debuffs keyed by kind, so each kind holds at most one entry.
        /// ProcessSetInfo creates them, and the check and buff members read them without null
        /// checks, so SetInfo must run before any of those.
        /// </summary>
        public Dictionary<E_SkillKind_Target,SkillBuff> BuffMap = null,
                                                        DeBuffMap = null;

        //QC cheat 用
        public bool CheatSuperMan = false;
        /// <summary>
        /// Toggled by SetWoodManCheat. While it is set, OnAttack treats the fighter as disabled and
        /// only runs the debuff routine.
        /// </summary>
        public bool CheatWoodMan = false;
        /// <summary>
        /// Maximum HP for this battle, copied from TotalHP in ProcessSetInfo. UpdateHitPoint clamps
        /// Hp to it and computes the dying percentage from it, and percent damage-over-time and
        /// Revive scale from it.
        /// </summary>
        public int  TempTotalHP = 0;

        /// <summary>
        /// 角色後跳前衝類型需要用到的模組
        /// </summary>
        private float mJumpDuration = 0.5f;
        #endregion

        /// <summary>
        /// Returns false when there is no current target, otherwise the target's boss flag.
        /// </summary>
        public bool IsCurrentTargetBoss()
        {
            if (CurrentTarget == null)
                return false;

            return CurrentTarget.IsBoss;
        }

        public bool IsFinalTargetHaveBoss()
        {
            // Scans the final targets and stops at the first boss. A null or empty list yields
            // false.
            bool bFindBoss = false;

            if (FinalTargetList == null)
                return bFindBoss;

            for(int i = 0; i < FinalTargetList.Count; i++)
            {
                if(FinalTargetList[i].IsBoss)
                {
                    bFindBoss = true;
                    break;
                }
            }
            return bFindBoss;
        }

        /// <summary>
        /// Anger skills are blocked while any of Imprison, Confusion, Fascination, Paralysis,
        /// Freeze, Disable or Provoke is present. The Count test only skips the lookups on an empty
        /// map.
        /// </summary>
        public bool CheckAngryPossible()
        {
            if(DeBuffMap.Count > 0)
            {
                if(  DeBuffMap.ContainsKey(E_SkillKind_Target.Imprison)
                  || DeBuffMap.ContainsKey(E_SkillKind_Target.Confusion)
                  || DeBuffMap.ContainsKey(E_SkillKind_Target.Fascination)
                  || DeBuffMap.ContainsKey(E_SkillKind_Target.Paralysis)
                  || DeBuffMap.ContainsKey(E_SkillKind_Target.Freeze)
                  || DeBuffMap.ContainsKey(E_SkillKind_Target.Disable)
                  || DeBuffMap.ContainsKey(E_SkillKind_Target.Provoke))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Full anger means Mp of at least 100, no anger skill already queued and no blocking
        /// debuff. SetVfxVisable uses this to decide whether the AP-max effect shows.
        /// </summary>
        public bool CheckIsFullAp()
        {
            if(Mp >= 100 && !bSkillAtk && CheckAngryPossible())
                return true;

            return false;
        }
        /// <summary>
        /// A fighter under Fascination, Confusion, Paralysis, Freeze or Disable counts as
        /// uncontrollable, and LaunchActiveSkill then refuses to queue its skill.
        /// </summary>
        public bool CheckControlable()
        {
            if(DeBuffMap.Count > 0)
            {
                if(  DeBuffMap.ContainsKey(E_SkillKind_Target.Fascination)
                  || CheckDisable())
                    return false;
            }
            return true;
        }

        /// <summary>
        /// These four debuffs make OnAttack skip the attack entirely and run ProcessDebuff instead.
        /// </summary>
        private bool CheckDisable()
        {
            if( DeBuffMap.ContainsKey(E_SkillKind_Target.Confusion)
              || DeBuffMap.ContainsKey(E_SkillKind_Target.Paralysis)
              || DeBuffMap.ContainsKey(E_SkillKind_Target.Freeze)
              || DeBuffMap.ContainsKey(E_SkillKind_Target.Disable) )
                return true;
            return false;
        }

        /// <summary>
        /// Freeze and Disable stop the skeleton. RecoverNormalAnimation calls StopAction instead of
        /// picking a pose, ProcessDebuff only waits 0.5 s, and PlayChargeAction does nothing.
        /// </summary>
        private bool CheckStopAnim()
        {
            if( DeBuffMap.ContainsKey(E_SkillKind_Target.Freeze)
              || DeBuffMap.ContainsKey(E_SkillKind_Target.Disable) )
                return true;

            return false;
        }

        /// <summary>
        /// These debuffs make RecoverNormalAnimation choose the Weak pose. The set differs from the
        /// disable set: Poison and Burn count here, while Freeze does not.
        /// </summary>
        private bool CheckWeak()
        {
            if( DeBuffMap.ContainsKey(E_SkillKind_Target.Imprison)
              || DeBuffMap.ContainsKey(E_SkillKind_Target.Fascination)
              || DeBuffMap.ContainsKey(E_SkillKind_Target.Confusion)
              || DeBuffMap.ContainsKey(E_SkillKind_Target.Paralysis)
              || DeBuffMap.ContainsKey(E_SkillKind_Target.Poison)
              || DeBuffMap.ContainsKey(E_SkillKind_Target.Burn) )
                return true;

            return false;
        }
        /// <summary>
        /// Queues the anger skill automatically only for player-side fighters while auto-skill mode
        /// is on, and LaunchActiveSkill still applies its own guards. ProcessAttack,
        /// ProcessAddAngryValue and RemoveDeBuff call it.
        /// </summary>
        private void LaunchActiveSkillAuto()
        {
            if( BattleHelper.IsAutoSkill
              && MySide == E_Side.Player)
            {
                LaunchActiveSkill();
            }
        }

        /// <summary>
        /// Flips the cheat that keeps UpdateHitPoint from dropping Hp below 1.
        /// </summary>
        public void SetSuperManCheat()
        {
            CheatSuperMan = !CheatSuperMan;
        }

        public void SetSuperManCheat(bool bActive)
        {
            CheatSuperMan = bActive;
        }

        /// <summary>
        /// Flips the cheat that makes OnAttack treat this fighter as disabled.
        /// </summary>
        public void SetWoodManCheat()
        {
            CheatWoodMan = !CheatWoodMan;
        }

        public void SetWoodManCheat(bool bActive)
        {
            CheatWoodMan = !bActive;
        }

        /// <summary>
        /// Each Add and Remove pair below subscribes or unsubscribes a handler on the matching
        /// private event. Removing a handler that was never added leaves a C# event unchanged.
        /// </summary>
        public void AddOnAttackEvent(DelegateFighterAction inEvent)
        {
            AttackEvent += inEvent;
        }

        public void RemoveOnAttackEvent(DelegateFighterAction inEvent)
        {
            AttackEvent -= inEvent;
        }

        public void AddOnDeadEvent(DelegateFighterAction inEvent)
        {
            DeadEvent += inEvent;
        }

        public void RemoveOnDeadEvent(DelegateFighterAction inEvent)
        {
            DeadEvent -= inEvent;
        }

        public void AddHitPointEvent(DelegateHitPointChanged inEvent)
        {
            HitPointEvent += inEvent;
        }

        public void RemoveHitPointEvent(DelegateHitPointChanged inEvent)
        {
            HitPointEvent -= inEvent;
        }

        public void AddAngryEvent(DelegateAngryChanged inEvent)
        {
            AngryEvent += inEvent;
        }

        public void RemoveAngryEvent(DelegateAngryChanged inEvent)
        {
            AngryEvent -= inEvent;
        }

        public void AddOnSkillEvent(DelegateFighterAction inEvent)
        {
            SkillStartEvent += inEvent;
        }

        public void RemoveOnSkillEvent(DelegateFighterAction inEvent)
        {
            SkillStartEvent -= inEvent;
        }

        public void AddSkillEndEvent(DelegateFighterAction inEvent)
        {
            SkillEndEvent += inEvent;
        }

        public void RemoveSkillEndEvent(DelegateFighterAction inEvent)
        {
            SkillEndEvent -= inEvent;
        }

        public void AddAddBuffEvent(DelegateFighterBuff inEvent)
        {
            AddBuffEvent += inEvent;
        }

        public void RemoveAddBuffEvent(DelegateFighterBuff inEvent)
        {
            AddBuffEvent -= inEvent;
        }

        public void AddRemoveBuffEvent(DelegateFighterBuff inEvent)
        {
            RemoveBuffEvent += inEvent;
        }

        public void RemoveRemoveBuffEvent(DelegateFighterBuff inEvent)
        {
            RemoveBuffEvent -= inEvent;
        }

        public void AddPropertyEvent(DelegateFighterAction inEvent)
        {
            ProertyEvent += inEvent;
        }

        public void RemovePropertyEvent(DelegateFighterAction inEvent)
        {
            ProertyEvent -= inEvent;
        }

        public void AddTalentSkillEvent(DelegateFighterAction inEvent)
        {
            TalentSkillEvent += inEvent;
        }

        public void RemoveTalentSkillEvent(DelegateFighterAction inEvent)
        {
            TalentSkillEvent -= inEvent;
        }

        public void AddSkillBuffEvent(DelegateSkillBuffNotify inEvent)
        {
            BuffNotifyEvent += inEvent;
        }

        public void RemoveSkillBuffEvent(DelegateSkillBuffNotify inEvent)
        {
            BuffNotifyEvent -= inEvent;
        }

        public void AddIdiotEvent(DelegateFighterAction inEvent)
        {
            IdiotEvent += inEvent;
        }

        public void RemoveIdiotEvent(DelegateFighterAction inEvent)
        {
            IdiotEvent -= inEvent;
        }

        public void AddLaunchSkillEvent(DelegateFighterAction inEvent)
        {
            LaunchSkillEvent += inEvent;
        }

        public void RemoveLaunchSkillEvent(DelegateFighterAction inEvent)
        {
            LaunchSkillEvent -= inEvent;
        }

        /// <summary>
        /// Dropping every invocation list releases the subscribed handlers, so the destroyed
        /// component no longer keeps references to them.
        /// </summary>
        void OnDestroy()
        {
            //Clear all events, if the battle manager not exsit.
            //The commander would be delete.
            AttackEvent = null;
            DeadEvent = null;

            HitPointEvent = null;
            AngryEvent = null;
            SkillStartEvent = null;
            SkillEndEvent = null;

            AddBuffEvent = null;
            RemoveBuffEvent = null;
            ProertyEvent = null;
            TalentSkillEvent = null;
            BuffNotifyEvent = null;
            IdiotEvent = null;
            LaunchSkillEvent = null;
        }

        /// <summary>
        /// Caches component references and the renderer's starting draw order, then switches every
        /// attached VFX off so a fresh fighter shows none.
        /// </summary>
        void Awake()
        {
            // RequireComponent guarantees FighterBehavior on the same GameObject, so this lookup
            // finds it.
            MyBehavior = GetComponent<FighterBehavior>();
            MyTransform = transform;
            // The skeleton's renderer starting sortingOrder is stored, so SetSortOrder(true) can
            // restore it after a move has drawn the fighter above its target.
            SKAnim = GetComponentInChildren<SkeletonAnimation>();
            if (SKAnim != null)
            {
                _skComp = SKAnim.GetComponentInChildren<Renderer>();
                if (_skComp != null)
                {
                    _orinSortOrder = _skComp.sortingOrder;
                }
            }

            // RefreshBound measures the bounds of the first child MeshFilter.
            FighterMesh = GetComponentInChildren<MeshFilter>( );

            SetSkillReady(false);
            SetSkillBoost(false);
            SetChargeEffect(false);
            SetHighlightEffect(false);
            SetApMaxEffect(false);
            SetDeadEffect(false);
        }

        /// <summary>
        /// Called repeatedly by the battle loop. Each call adds frame time times the buffed speed
        /// and reports true once progress is at least 100. With speed 50 the gauge fills in 2
        /// seconds, and with speed 0 it never fills. The call that crosses 100 still returns false,
        /// and the next one returns true.
        /// </summary>
        public bool ChargeBattleTime()
        {
            if (curChargeTime >= 100)
            {
                //若進度達到100，則不繼續累計
                return true;
            }

            curChargeTime += Time.deltaTime * MySpeedPlusBuff;
            return false;
        }

        public void PlayChargeAction()
        {
            // bReadyAtk makes the looping charge animation start only once per charge. A frozen or
            // disabled fighter does not start it.
            if(!bReadyAtk && !CheckStopAnim())
            {
                bReadyAtk = true;
                MyBehavior.PlayAction(E_Anim.Charge,true);
            }
        }

        private void ResetChargetTime()
        {
            curChargeTime = 0.0f;
            bReadyAtk = false;
        }

        /// <summary>
        /// Clears every state flag, death and emptiness included, so a reused fighter starts fresh
        /// in SetInfo.
        /// </summary>
        private void ResetFlags()
        {
            bDead          = bDying     = bReadyAtk   = bAttacking      = bSkillAtk = bCritical  = bRunning = bIdiot 
          = bTalentSkill = bEmpty     = bLastAtkSkill = bComboAtk = false;
        }

        /// <summary>
        /// Deactivating the object also marks the fighter dead and empty, which keeps it out of
        /// Revive. Activating does not clear those flags; ResetFlags does.
        /// </summary>
        public void SetVaild(bool bValid)
        {
            gameObject.SetActive(bValid);
            if (!bValid)
            {
                bDead = true;
                bEmpty = true;
            }
        }

        /// <summary>
        /// Loads a fighter. It activates the object first, because Unity cannot start a coroutine
        /// on an inactive GameObject. It then resets charge, flags and targets and hands the data
        /// loading to ProcessSetInfo.
        /// </summary>
        public void SetInfo(unitCharacter _info, unitEquip _equip = null, E_GrowClass _class = E_GrowClass.Normal)
        {
            SetVaild(true);

            ResetChargetTime();
            ResetFlags();

            FinalTargetList.Clear();
            CurrentTarget = null;
            ProkedTarget = null;

            MyMood = _info.Mood;
            // StartCoroutine runs ProcessSetInfo up to its first yield at once, so stats are
            // filled on return. Bounds and jump length arrive only a second later, so BoundSizeY
            // is not yet valid right after SetInfo.
            StartCoroutine( ProcessSetInfo(_info, _equip,_class) );

        }

        /// <summary>
        /// Copies data from the character record into the combat fields and picks equipment,
        /// property and talents. It then resets buffs and loads and initializes the skeleton, and
        /// fills bounds and jump length after a one-second wait.
        /// </summary>
        private IEnumerator ProcessSetInfo(unitCharacter _info, unitEquip _equip, E_GrowClass _class)
        {
            //data begin
            BaseInfo       = _info;
            AttackCountRound = 0;
            _enemyClass = _class;

            // The normal attack also becomes the starting NowSkill.
            NormalAttack = NowSkill = _info.NewNormalAttack;
            NormalAttackID = _info.NormalAttackID;
            // Friends use the passed equipment and fall back to their own. Other player fighters
            // use their own. Enemies use only the passed equipment, which may be null.
            EquipInfo      = IsFriend ? (_equip == null ? BaseInfo.Equip : _equip)
                                            : (MySide == E_Side.Player ? BaseInfo.Equip : _equip);

            // Property follows the same source choice as EquipInfo. It becomes Physical when there
            // is no equipment or the equipment's property is None.
            Property       = IsFriend ? (EquipInfo == null ? E_Property.Physical : EquipInfo.Property)
                                            : (MySide == E_Side.Player ? ((BaseInfo.Equip == null) ? E_Property.Physical : BaseInfo.Equip.Property) : (_equip == null ? E_Property.Physical : _equip.Property));
            if (Property == E_Property.None)
                Property = E_Property.Physical;



            // Enemies draw from a separate talent list. The first Initiative talent becomes
            // ActiveSkill; without one, ActiveSkill keeps what it held before.
            Talents = MySide == E_Side.Player ? BaseInfo.Talents : BaseInfo.TalentsForEnemy;
            MyCreatureType = _info.CreatureType;
            for (int i = 0; i < Talents.Length; i++)
            {
                if (Talents[i].SkillStartup == E_Skill_Startup.Initiative)
                {
                    ActiveSkill = Talents[i];
                    break;
                }
            }



            //for skill effect begin
            if (BuffMap == null)
                BuffMap = new Dictionary<E_SkillKind_Target, SkillBuff>();

            // The maps are created once and reused, and ClearAllBuff empties entries left from an
            // earlier use of this fighter.
            if (DeBuffMap == null)
                DeBuffMap = new Dictionary<E_SkillKind_Target, SkillBuff>();

            ClearAllBuff( );
            //skill effect end



            //art source begin
            baseSpineModule _curSpineData = _info.Module;
            // A skeleton data name containing the marker "(R)" tells FighterBehavior to use its
            // right-side skeleton setting.
            bool bReverseData = _curSpineData.sData.Contains("(R)");
            MyBehavior.SetRightSkeletonData(bReverseData);

            // HP starts full and TempTotalHP fixes the maximum for this battle. Anger starts
            // empty.
            Hp = TempTotalHP = TotalHP;
            Atk = TotalATK;
            Def = TotalDEF;
            Mp = 0;
            bDying = false;
            MpSpeed = _info.Angry;
            ATBSpeed = _info.Speed;
            HitRate = _info.HitRate;
            EvasionRate = _info.EvasionRate;
            CriticalRate = _info.CriticalRate;
            MySize = _info.MySize;

            Sources.Icon = _info.Icon;
            Sources.ProfilePic = _info.Picture;

            // Bosses first try a skeleton asset with the _B suffix and fall back to the plain name
            // when that resource does not load.
            string _sDataStr = string.Format("{0}{1}", _info.Module.sData, IsBoss ? "_B" : string.Empty);
            SkeletonDataAsset _sk = Resources.Load<SkeletonDataAsset>(ManagerInfo.SDataPath + _sDataStr);

            if (_sk == null)
            {
                _sDataStr = _info.Module.sData;
                _sk = Resources.Load<SkeletonDataAsset>(ManagerInfo.SDataPath + _sDataStr);

            }

            Sources.Module.SData = _sk;
            Sources.Module.SkinName = _info.Module.sName;

            // A skeleton that already holds data is cleared before Init reloads it, so a reused
            // fighter does not mix assets.
            if (SKAnim.skeletonDataAsset != null)
            {
                SKAnim.Clear();
            }

            SKAnim.Init(Sources.Module.SData, Sources.Module.SkinName, "Idle", true);
            // Each attack event of a playing animation calls ReceiveAttackEvent, and each
            // projectile event calls ReceiveProjectileEvent. This ties damage and projectiles to
            // animation timing.
            SKAnim.SetAtkEvent(ReceiveAttackEvent);
            SKAnim.SetProjectileEvent(ReceiveProjectileEvent);

            //wait for skeleton animation render one frame
            yield return new WaitForSeconds(1f);

            // The one-second wait lets the skeleton render, so the mesh has bounds when
            // RefreshBound measures them.
            this.RefreshBound();

            // The jump animation length is cached for the movement durations of
            // ProcessMovingForward and ProcessMovingBackward.
            mJumpDuration = SKAnim.GetAnimationDuration(ManagerInfo.Animation(E_Anim.Jump));

            //art source end
            yield return 0;
        }

        /// <summary>
        /// Player friends add equipment HP to base HP. Other player fighters use the character's HP
        /// as is. Enemies use the class-scaled enemy HP plus any equipment HP.
        /// </summary>
        public int TotalHP
        {
            get
            {
                return MySide == E_Side.Player ? 
                          IsFriend ? BaseInfo.BaseHP + (EquipInfo == null ? 0 : EquipInfo.FinalHP) : BaseInfo.HP
                        : BaseInfo.HPforEnemy(_enemyClass) + (EquipInfo == null ? 0 : EquipInfo.FinalHP);
            }
        }

        /// <summary>
        /// Follows the same three-way rule as TotalHP, for attack.
        /// </summary>
        public int TotalATK
        {
            get
            {
                return MySide == E_Side.Player ? 
                         IsFriend ? BaseInfo.BaseAtk +  (EquipInfo == null ? 0 : EquipInfo.FinalAtk) : BaseInfo.Atk
                       : BaseInfo.AtkforEnemy(_enemyClass) + (EquipInfo == null ? 0 : EquipInfo.FinalAtk);
            }
        }

        /// <summary>
        /// Follows the same three-way rule as TotalHP, for defense.
        /// </summary>
        public int TotalDEF
        {
            get
            {
                return MySide == E_Side.Player ? 
                         IsFriend ? BaseInfo.BaseDef +  (EquipInfo == null ? 0 : EquipInfo.FinalDef) : BaseInfo.Def
                       : BaseInfo.DefforEnemy(_enemyClass) + (EquipInfo == null ? 0 : EquipInfo.FinalDef);
            }
        }

        /// <summary>
        /// Adds buff amounts to Atk and subtracts debuff amounts. ATK entries scale from
        /// BaseInfo.BaseAtk, while TotalATK and Depressed scale from current Atk. For example, Atk
        /// 200 with buff amounts of 30 and debuff amounts of 50 gives 180, and a negative total
        /// comes back from Mathf.Clamp as 0.
        /// </summary>
        public int TotalATKPlusBuff
        {
            get
            {
                int BuffAtk = 0,
                    BuffRatio = 0,
                    BuffTotalATK = 0;

                //Get BUFF data
                if (IsBuffExist(E_SkillKind_Target.ATK))
                {
                    SkillBuff t = BuffMap[E_SkillKind_Target.ATK];
                    BuffAtk += BattleHelper.TransferValueAmount(BaseInfo.BaseAtk, t.BuffValue, t.eAmount);
                }

                if (IsBuffExist(E_SkillKind_Target.TotalATK))
                {
                    SkillBuff t = BuffMap[E_SkillKind_Target.TotalATK];
                    BuffAtk += BattleHelper.TransferValueAmount(Atk, t.BuffValue, t.eAmount);
                }

                //Get DEBUFF data
                if (IsDebuffExist(E_SkillKind_Target.ATK))
                {
                    SkillBuff t = DeBuffMap[E_SkillKind_Target.ATK];
                    BuffRatio += BattleHelper.TransferValueAmount(BaseInfo.BaseAtk, t.BuffValue, t.eAmount);
                }

                if (IsDebuffExist(E_SkillKind_Target.TotalATK))
                {
                    SkillBuff t = DeBuffMap[E_SkillKind_Target.TotalATK];
                    BuffRatio += BattleHelper.TransferValueAmount(Atk, t.BuffValue, t.eAmount);
                }

                if (IsDebuffExist(E_SkillKind_Target.Depressed))
                {
                    SkillBuff t = DeBuffMap[E_SkillKind_Target.Depressed];
                    BuffRatio += BattleHelper.TransferValueAmount(Atk, t.BuffValue, t.eAmount);
                }

                //Display the form fo 'Adding LeaderSkill'
                if(MySide == E_Side.Player && LeaderData.eType == eLeaderSkill.UseItemPlusAtk)
                {
                    int LeaderSkillValue = 
                                LeaderSkillSystem.Instance.GetData();
                    BuffAtk += BattleHelper.TransferValueAmount(BaseInfo.BaseAtk, LeaderSkillValue, E_Skill_Amount.Percent);
                }


                BuffTotalATK = Atk + BuffAtk - BuffRatio;

                return Mathf.Clamp(BuffTotalATK, 0, BuffTotalATK);
            }
        }

        /// <summary>
        /// Uses the same structure as TotalATKPlusBuff, but a Disable debuff adds its amount to
        /// defense rather than subtracting it. The result is floored at 0 the same way.
        /// </summary>
        public int TotalDEFPlusBuff
        {
            get
            {
                int BuffDef = 0,
                    BuffRatio = 0,
                    BuffTotalDef = 0;

                if (IsBuffExist(E_SkillKind_Target.DEF))
                {
                    SkillBuff t = BuffMap[E_SkillKind_Target.DEF];
                    BuffDef += BattleHelper.TransferValueAmount(BaseInfo.BaseDef, t.BuffValue, t.eAmount);
                }

                if (IsBuffExist(E_SkillKind_Target.TotalDEF))
                {
                    SkillBuff t = BuffMap[E_SkillKind_Target.TotalDEF];
                    BuffDef += BattleHelper.TransferValueAmount(Def, t.BuffValue, t.eAmount);
                }

                if (IsDebuffExist(E_SkillKind_Target.DEF))
                {
                    SkillBuff t = DeBuffMap[E_SkillKind_Target.DEF];
                    BuffRatio += BattleHelper.TransferValueAmount(BaseInfo.BaseDef, t.BuffValue, t.eAmount);
                }

                if (IsDebuffExist(E_SkillKind_Target.TotalDEF))
                {
                    SkillBuff t = DeBuffMap[E_SkillKind_Target.TotalDEF];
                    BuffRatio += BattleHelper.TransferValueAmount(Def, t.BuffValue, t.eAmount);
                }

                if (IsDebuffExist(E_SkillKind_Target.Depressed))
                {
                    SkillBuff t = DeBuffMap[E_SkillKind_Target.Depressed];
                    BuffRatio += BattleHelper.TransferValueAmount(Def, t.BuffValue, t.eAmount);
                }

                if (IsDebuffExist(E_SkillKind_Target.Disable))
                {
                    SkillBuff t = DeBuffMap[E_SkillKind_Target.Disable];
                    BuffDef += BattleHelper.TransferValueAmount(Def, t.BuffValue, t.eAmount);
                }

                if(MySide == E_Side.Player && LeaderData.eType == eLeaderSkill.DefUpByKind)
                {
                    int LeaderSkillValue =
                                LeaderSkillSystem.Instance.GetData();
                    BuffDef += BattleHelper.TransferValueAmount(BaseInfo.BaseDef, LeaderSkillValue, E_Skill_Amount.Percent);
                }

                BuffTotalDef = Def + BuffDef - BuffRatio;

                return Mathf.Clamp(BuffTotalDef, 0, BuffTotalDef);
            }
        }

        /// <summary>
        /// Anger gained per hit: MpSpeed plus the buff amount, minus the debuff amount, plus any
        /// leader bonus, floored at 0. For example, MpSpeed 10 with a debuff amount of 15 gives 0.
        /// </summary>
        public int MpSpeedPlusBuff
        {
                get
                {
                    int BuffValue = MpSpeed;

                    if (IsBuffExist(E_SkillKind_Target.Angry))
                    {
                        SkillBuff t = BuffMap[E_SkillKind_Target.Angry];
                        BuffValue += BattleHelper.TransferValueAmount(MpSpeed, t.BuffValue, t.eAmount);
                    }

                    if (IsDebuffExist(E_SkillKind_Target.Angry))
                    {
                        SkillBuff t = DeBuffMap[E_SkillKind_Target.Angry];
                        BuffValue -= BattleHelper.TransferValueAmount(MpSpeed, t.BuffValue, t.eAmount);
                    }

                    if(MySide == E_Side.Player && LeaderData.eType == eLeaderSkill.AngrySpeedUpByProperty)
                    {
                        int LeaderSkillValue = 
                                    LeaderSkillSystem.Instance.GetData();
                        BuffValue += BattleHelper.TransferValueAmount(MpSpeed, LeaderSkillValue, E_Skill_Amount.Percent);
                    }

                    if (BuffValue < 0)
                        BuffValue = 0;

                    return BuffValue;
                }
        }

        /// <summary>
        /// Buffed charge speed clamped to 0..100. ChargeBattleTime multiplies it by frame time.
        /// </summary>
        public int MySpeedPlusBuff
        {
            get
            {
                int BuffValue = ATBSpeed;

                if (IsBuffExist(E_SkillKind_Target.Speed))
                {
                    SkillBuff t = BuffMap[E_SkillKind_Target.Speed];
                    BuffValue += BattleHelper.TransferValueAmount(ATBSpeed, t.BuffValue, t.eAmount);
                }

                if (IsDebuffExist(E_SkillKind_Target.Speed))
                {
                    SkillBuff t = DeBuffMap[E_SkillKind_Target.Speed];
                    BuffValue -= BattleHelper.TransferValueAmount(ATBSpeed, t.BuffValue, t.eAmount);
                }

                return Mathf.Clamp(BuffValue, 0, 100);
            }
        }

        /// <summary>
        /// Critical chance in percent, clamped to 0..100. OnAttack rolls it for normal attacks
        /// only.
        /// </summary>
        public int CriticalPlusBuff
        {
            get
            {
                int BuffValue = CriticalRate;

                if (IsBuffExist(E_SkillKind_Target.CriticalRate))
                {
                    SkillBuff t = BuffMap[E_SkillKind_Target.CriticalRate];
                    BuffValue += BattleHelper.TransferValueAmount(CriticalRate, t.BuffValue, t.eAmount);
                }

                if (IsDebuffExist(E_SkillKind_Target.CriticalRate))
                {
                    SkillBuff t = DeBuffMap[E_SkillKind_Target.CriticalRate];
                    BuffValue -= BattleHelper.TransferValueAmount(CriticalRate, t.BuffValue, t.eAmount);
                }

                return Mathf.Clamp(BuffValue, 0, 100);
            }
        }

        public void SetAI(unitAI inAI)
        {
            // A null AI is ignored, which leaves UseEnemyAI unchanged.
            if (inAI == null)   return;

            AIInfo      = inAI;
            UseEnemyAI  = true;
        }

        /// <summary>
        /// Applies damage (positive) or healing (isHeal, with the amount of either sign) to Hp. It
        /// then plays the matching reaction, updates the dying flag, notifies listeners and handles
        /// death.
        /// </summary>
        public void UpdateHitPoint(int inDamage, bool isHeal = false, bool isCritical = false, bool bNotify = true)
        {
            if (isHeal)
            {
                // Healing is capped at the missing HP. With TempTotalHP 500, Hp 450 and a heal of
                // 80, 50 is missing, so the amount becomes 80 - 30 = 50, and after the sign flip
                // Hp becomes 500.
                int _heal = TempTotalHP - Hp;
                inDamage = Mathf.Abs(inDamage);
                if (inDamage > _heal)
                {
                    inDamage -= (inDamage - _heal);
                }

                inDamage = -inDamage;

                // Healing a dead fighter does nothing, so Revive clears bDead before its own heal.
                if (bDead == true)
                {
                    return;
                }
            }

            Hp -= inDamage;
            // The SuperMan cheat raises the floor to 1, so such a fighter never enters the death
            // branch below.
            Hp = Mathf.Clamp(Hp, CheatSuperMan ? 1 : 0, TempTotalHP);

            //prevent DIV_by_ZERO
            if(TempTotalHP == 0)
            {
                TempTotalHP = 1;
            }

            // Remaining HP as an integer percent. 120 of 500 gives 24, which is at or below 30 and
            // marks the fighter as dying.
            int newHp = Hp * 100 / TempTotalHP;

            // Damage plays a hit reaction, the strong one on a critical, plus a flash, unless
            // Disable holds the pose. A silent heal plays the Buff animation. A zero non-heal
            // change plays the normal reaction. A notified heal plays nothing here.
            if (inDamage > 0)
            {
                if (!DeBuffMap.ContainsKey(E_SkillKind_Target.Disable))
                {
                    MyBehavior.PlayAction((isCritical ? E_Anim.Jump_Strong : E_Anim.Jump),
                        RecoverNormalAnimation);

                    // add flashing effect
                    StartCoroutine(FlashSelf());
                }
            }
            else if (inDamage < 0 && !bNotify) // 當技能的SkillDataXXXX.bDisplayHPNum 為false，需要播放受招動畫
            {
                MyBehavior.PlayAction(E_Anim.Buff, RecoverNormalAnimation);
            }
            else if (!isHeal)
            {
                MyBehavior.PlayAction(E_Anim.Jump, RecoverNormalAnimation);
            }

            if (newHp <= 30)
            {
                bDying = true;
            }
            else
            {
                bDying = false;
            }

            // Listeners hear about the change before the death handling below, including the hit
            // that kills.
            if (HitPointEvent != null && bNotify)
            {
                HitPointEvent.Invoke(this, inDamage, isCritical, isHeal);
            }

            if (Hp <= 0)
            {
                // A fighter already dead only replays Die, so DeadEvent and the AI's IsDead
                // reaction happen once per death.
                if(bDead)
                {
                    // angry gauge pass, play die
                    MyBehavior.PlayAction(E_Anim.Die, false);
                    return;
                }

                bDead = true;
                MyBehavior.PlayAction(E_Anim.Die, false);
                SetDeadEffect(true);
                SetSkillReady(false);
                SetSkillBoost(false);
                SetApMaxEffect(false);
                // AddAngryValue returns early for enemies, so this reset only affects player
                // anger.
                AddAngryValue(-100);

                if (UseEnemyAI)
                {
                    ApplyEnemyAI(E_LaunchTiming.IsDead);
                }

                if (DeadEvent != null)
                {
                    DeadEvent.Invoke(this);
                }
            }
        }

        /// <summary>
        /// Projectile callback from the skeleton. It decodes the event string into an effect name,
        /// a movement type and a destination rule, then spawns and tweens the projectile. The
        /// passed duration is replaced by the skeleton's projectile lifetime for the current skill
        /// animation.
        /// </summary>
        public void ReceiveProjectileEvent(string strVFXcode, Vector3 inPos, Vector3 inRot, float duration)
        {
            string strSkillVFX = "";
            eEffectMoveType eProjectileType = eEffectMoveType.Transform;
            eProjectilePosition eLocationType = eProjectilePosition.Target;
            Vector3 tarPos = Vector3.zero;

            duration = SKAnim.GetProjectileLifetime(NowSkill.SkillAnim.ToString());
            GameObject goTempProj = null;

            BattleHelper.DecodeProjectileEvent(strVFXcode, out strSkillVFX, out eProjectileType, out eLocationType);

            switch (eLocationType)
            {
                // Spawns one projectile per final target, on that target and travelling to its
                // position.
                case eProjectilePosition.Target:
                    {
                        for (int i = 0; i < FinalTargetList.Count; i++)
                        {
                            goTempProj = BattleHelper.PlayEffectOnFighter(FinalTargetList[i], strSkillVFX, NowSkill.SpawnPositionType,
                                                                          FinalTargetList[i].GetTransform().position, inRot, duration);
                            tarPos = FinalTargetList[i].GetTransform().position;

                            if (goTempProj != null)
                            {
                                BattleHelper.ProcessProjectileTween(goTempProj, inPos, tarPos, duration, eProjectileType);
                            }
                        }
                    }
                    break;

                // Spawns a single projectile on this fighter. An all-range skill aims at the
                // middle point of the current target's side; otherwise it aims at the current
                // target, or at the battlefield middle when there is none.
                case eProjectilePosition.TargetSingle:
                    {
                        if (NowSkill.SkillRange == E_Skill_Range.All && FinalTargetList.Count > 0)
                        {
                            tarPos = CurrentTarget.MySide == E_Side.Player ?
                                     BattlePositionData.PlayerMiddle.position : BattlePositionData.EnemyMiddle.position;
                        }
                        else
                        {
                            tarPos = CurrentTarget != null ? CurrentTarget.GetTransform().position : BattlePositionData.MiddlePosition.position;
                        }

                        goTempProj = BattleHelper.PlayEffectOnFighter(this, strSkillVFX, NowSkill.SpawnPositionType,
                                                                          tarPos, inRot, duration);

                        if (goTempProj != null)
                        {
                            BattleHelper.ProcessProjectileTween(goTempProj, inPos, tarPos, duration, eProjectileType);
                        }
                    }
                    break;

                // Flies across the field. When the current target is an enemy, the tween runs from
                // the enemy outside point to the player outside point, otherwise the other way.
                case eProjectilePosition.Far:
                    {
                        goTempProj = BattleHelper.PlayEffectOnFighter(this, strSkillVFX, NowSkill.SpawnPositionType, inPos, inRot, duration);

                        if (goTempProj == null)
                            break;

                        if (CurrentTarget != null && CurrentTarget.MySide == E_Side.Enemy)
                        {
                            inPos = BattlePositionData.EnemyOutSide.position;
                            tarPos = BattlePositionData.PlayerOutSide.position;
                        }
                        else
                        {
                            inPos = BattlePositionData.PlayerOutSide.position;
                            tarPos = BattlePositionData.EnemyOutSide.position;
                        }
                        BattleHelper.ProcessProjectileTween(goTempProj, inPos, tarPos, duration, eProjectileType);
                    }
                    break;

                // Bone and unlisted types spawn at the event position. Single-target skills aim at
                // the target raised by the spawn-type offset of its bound height. All-range skills
                // aim at the side's middle point, and with no target the projectile goes to the
                // battlefield middle.
                case eProjectilePosition.Bone:
                default:

                    GameObject _temp = BattleHelper.PlayEffectOnFighter(this, strSkillVFX, NowSkill.SpawnPositionType, inPos, inRot, duration);
                    if (_temp == null)
                        break;

                    if (CurrentTarget != null)
                    {
                        if (NowSkill.SkillRange == E_Skill_Range.All)
                        {
                            tarPos = CurrentTarget.MySide == E_Side.Player ?
                                     BattlePositionData.PlayerMiddle.position : BattlePositionData.EnemyMiddle.position;
                        }
                        else
                        {
                            tarPos = CurrentTarget.GetTransform().position;
                            tarPos.y += BattleHelper.GetSkillSpawnTypeOffset(CurrentTarget.BoundSizeY, NowSkill.SpawnPositionType);
                        }
                    }
                    else
                    {
                        tarPos = BattlePositionData.MiddlePosition.position;
                    }
                    BattleHelper.ProcessProjectileTween(_temp, inPos, tarPos, duration, eProjectileType);
                    break;
            }
        }

        /// <summary>
        /// Called by the skeleton once per attack event of the playing animation. Every event
        /// applies its share of damage. CurAtkCount lets the leader hooks run on the first event,
        /// and target anger, AI reactions, lifesteal and extra effects run on the last.
        /// </summary>
        public void ReceiveAttackEvent()
        {
            CurAtkCount++;

            //播放入射光人物vfx
            if (NowSkill.SkillKindTraget == E_SkillKind_Target.Damage ||
                NowSkill.SkillKindTraget == E_SkillKind_Target.BloodSucking)
            {
                //反觀需不需要吸血
                bool isBloodSucking = (IsBuffExist(E_SkillKind_Target.BloodSucking)
                                       || NowSkill.SkillKindTraget == E_SkillKind_Target.BloodSucking);

                // Reset on every event, while only the last event adds to it. ProcessAttack heals
                // that total after the return move.
                BloodSuckNumber = 0;


                // Skills and talents use their own hit effect. The normal attack uses the effect
                // of the fighter's current property.
                string strEffectName = (bSkillAtk || bTalentSkill) ?
                    NowSkill.EffectID : ManagerData.GameData.GetSkillKindDataPrefab(BattleHelper.TransferSkillProperty(Property));

                // The leader attack hook runs once per attack, on the first event.
                if(CurAtkCount == 1)
                LeaderSkillSystem.Instance.OnAttacking(this);
                
                for (int i = 0; i < FinalTargetList.Count; i++)
                {

                    //attack reported time 的 target position
                    BattleHelper.PlayEffectOnFighter(FinalTargetList[i], strEffectName, NowSkill.SpawnPositionType, true);

                    //播放會心一撃人物vfx
                    if (bCritical)
                    {
                        BattleHelper.PlayEffectOnFighter(FinalTargetList[i], ManagerData.GameData.GetSkillKindDataPrefab(E_SkillKind_Target.CriticalRate),
                            eEffectSpawnPos.Body, true);
                    }

                    //傷害計算公式
                    int _damage = BattleHelper.DamageFormula(this, FinalTargetList[i], NowSkill.SkillValue, IsCritical);

                    //主角有power up displayatk（＋值）
                    if (BuffMap.ContainsKey(E_SkillKind_Target.PowerUp))
                    {
                        // PowerUp adds its amount on top of the formula result before the damage
                        // is split across events.
                        SkillBuff t = BuffMap[E_SkillKind_Target.PowerUp];
                        _damage += BattleHelper.TransferValueAmount(_damage, t.BuffValue, t.eAmount);
                    }

                    //Make Sure the AttackCount greater than zero
                    if(AttackCount == 0)
                    {
                        // An animation without attack events reports 0, and forcing 1 keeps the
                        // division below valid. Each event deals the result divided by AttackCount
                        // and rounded up, so 101 over 3 events hits for 34 each.
                        AttackCount = 1;
                    }
                    // With the shared-damage leader skill active, on the first event the leader
                    // found in EnemyList takes half of the unsplit damage for each target, after a
                    // 0.5 s tween. Each event's damage to the target is halved as well. For 101
                    // damage the leader takes 51, and the target takes ceil(51 / AttackCount) per
                    // event.
                    if(LeaderSkillSystem.Instance.IsConditionOK(eLeaderSkill.ShareDamageBySameCreature, this))
                    {
                        if(CurAtkCount == 1)
                        {
                            FighterCommander _fighter = BattleHelper.GetTeamLeader(this.EnemyList);
                            if(_fighter != null)
                            {
                                GameObject _effect = BattleHelper.PlayEffectOnFighter(FinalTargetList[i], 
                                          ManagerData.GameData.GetLeaderSkillEffectPrefab(eLeaderSkill.ShareDamageBySameCreature),
                                                eEffectSpawnPos.Body, true);

                                if(_effect != null)
                                {
                                    Vector3 _targetPos = _fighter.GetTransform().position;
                                    _targetPos.y += BattleHelper.GetSkillSpawnTypeOffset(_fighter.BoundSizeY, eEffectSpawnPos.Body);

                                    BattleHelper.ProcessProjectileTween(
                                          _effect,
                                          _effect.transform.position,
                                          _targetPos,
                                          0.5f,
                                          eEffectMoveType.Line);
                                }

                                StartCoroutine(ProcessShareDamage(_fighter, _damage, 0.5f));
                            }
                        }

                        _damage = Mathf.CeilToInt((float)_damage / 2.0f);
                    }
                    //最後傷害顯示 除以攻擊次數
                    FinalTargetList[i].UpdateHitPoint(Mathf.CeilToInt((float)_damage / (float)AttackCount), false, bCritical);

                    //自行記錄吸血的數值
                    if (AttackCount == CurAtkCount)
                    {
                        // Lifesteal is computed from the full per-target damage, not the per-event
                        // share.
                        if (isBloodSucking && IsBuffExist(E_SkillKind_Target.BloodSucking))
                        {
                            // This indexes BuffMap for BloodSucking, so it runs only while that
                            // buff exists. A BloodSucking skill without the buff records nothing.
                            BloodSuckNumber += BattleHelper.TransferValueAmount(
                                 _damage,
                                 BuffMap[E_SkillKind_Target.BloodSucking].BuffValue,
                                 BuffMap[E_SkillKind_Target.BloodSucking].eAmount);
                        }

                        // Only player-side targets gain anger from being hit, once per attack, by
                        // their buffed anger speed.
                        if (FinalTargetList[i].MySide == E_Side.Player)
                        {
                            FinalTargetList[i].AddAngryValue(FinalTargetList[i].MpSpeedPlusBuff);
                        }

                        // Enemy AI gets a BeingAttacked check with this attacker and the unsplit
                        // damage.
                        if (FinalTargetList[i].UseEnemyAI)
                        {
                            FinalTargetList[i].ApplyEnemyAI(E_LaunchTiming.BeingAttacked, this, _damage);
                        }

                        // The skill's extra effect lands on each target, unless the skill directs
                        // it at the attacker. That case is applied after the loop, once per
                        // attack.
                        if (!NowSkill.IsExtraEffectToSelf)
                        {
                            FinalTargetList[i].AddionalEffect(NowSkill.EffectKind, NowSkill.EffectKindTraget, NowSkill.EffectValueAmount, NowSkill.EffectValue, NowSkill.EffectRound, NowSkill.EffectSuccess, this);
                        }
                    }
                }

                if (NowSkill.IsExtraEffectToSelf && AttackCount == CurAtkCount)
                {
                    AddionalEffect(NowSkill.EffectKind, NowSkill.EffectKindTraget, NowSkill.EffectValueAmount, NowSkill.EffectValue, NowSkill.EffectRound, NowSkill.EffectSuccess, null);
                }
            }
            else
            {
                // Non-damage skills are resolved by BattleHelper for all final targets, on every
                // event.
                BattleHelper.ProcessSkillEffect(ref NowSkill, FinalTargetList, Property, this);
            }

            // All-range skills also play their secondary effect at the position chosen from the
            // skill's target side.
            if (!string.IsNullOrEmpty(NowSkill.SubEffectID))
            {
                if (NowSkill.SkillRange == E_Skill_Range.All)
                {
                    Vector3 mPos = BattleHelper.GetBattlePositionDataBySkillTarget(NowSkill.SkillTarget, BattlePositionData);
                    
                    Singleton<VisualEffectSingleton>.Instance.Play(NowSkill.SubEffectID, mPos, Vector3.zero);

                }

            }

            BattleCameraHelper.CameraShakeByType(NowSkill.CamShakeType);
        }

        /// <summary>
        /// Starts a follow-up attack on the given target. bComboAtk forces the normal attack and
        /// stays set until NotifyAttackEvent.
        /// </summary>
        public void OnComboAttack(FighterCommander specifyTarget)
        {
            bComboAtk = true;
            OnAttack(specifyTarget);
        }

        /// <summary>
        /// Starts this fighter's turn. It chooses between the debuff routine, a daze or a real
        /// attack, then picks the skill and targets and runs ProcessAttack. The flags set here are
        /// cleared again in NotifyAttackEvent.
        /// </summary>
        public void OnAttack(FighterCommander specifyTarget = null)
        {
            bAttacking = true;
            bReadyAtk = false;
            bCritical = false;
            bLastAtkSkill = false;
            AttackCountRound++;

            //如果不是連續攻撃的情況下
            if (!bComboAtk)
            {
                //資料重置
                ResetChargetTime();
            }

            //plat move to next animation
            //角色被滅了之後，這個function就不會執行到了
            bool bForceWeak = false;
            bool bForceComboAttack = false || bComboAtk;
            // Confusion, Paralysis, Freeze, Disable or the WoodMan cheat turn the attack into the
            // debuff routine.
            if (CheckDisable() || CheatWoodMan)
            {
                bForceWeak = true;
            }
            else
            {
                // Fascination forces a normal attack on a random available member of the fighter's
                // own team.
                if (IsDebuffExist(E_SkillKind_Target.Fascination))
                {
                    //色欲被擊退後，對第一輪攻撃招式的敵方進行攻撃
                    //有連擊招式的角色會連續對同一位攻擊，打完為止
                    bForceComboAttack = true;

                    List<FighterCommander> forceTargets = BattleHelper.PickAvailableFighter(TeamList);
                    specifyTarget = forceTargets[UnityEngine.Random.Range(0, forceTargets.Count)];
                }
                else if (IsDebuffExist(E_SkillKind_Target.Provoke))
                {
                    // Provoke forces a normal attack on the provoker only while it is alive;
                    // otherwise the turn proceeds as usual.
                    if (ProkedTarget != null && !ProkedTarget.IsDead)
                    {
                        //挑発被擊退後，對第一輪攻撃招式的自己進行攻撃
                        //有連擊招式的角色會連續對同一位攻擊，打完為止
                        bForceComboAttack = true;
                        specifyTarget = ProkedTarget;
                    }
                }
            }

            //能成功執行攻撃接敵動畫
            if (!bForceWeak)
            {
                //可以先播放一次攻撃的charge vfx
                SetChargeEffect(true);
                Singleton<AudioSingleton>.Instance.PlayPool(InfoSP.SfxStartAttack, 0f);
            }

            // Disabled fighters run ProcessDebuff. A dazed fighter with no queued anger skill and
            // no forced combo runs ProcessIdiot. Everything else attacks, so a queued anger skill
            // wins over a daze.
            if (bForceWeak)
            {
                StartCoroutine(ProcessDebuff());
            }
            else if (bIdiot && !bSkillAtk && !bForceComboAttack)
            {
                //招式被完全打斷後，進行最低限度的連擊
                StartCoroutine(ProcessIdiot());
            }
            else
            {
                //AI process in NormalAttack
                //暫行ai process

                if (bForceComboAttack)
                {
                    // A forced combo discards any queued anger skill and uses the normal attack.
                    bSkillAtk = false;
                    SetSkillReady(false);
                    NowSkill = NormalAttack;
                }
                else
                {
                    // Enemy AI gets a Permanent-timing check. When it fires, its skill and
                    // optional target replace the normal choice and mark the attack as super or
                    // talent.
                    if (UseEnemyAI)
                    {
                        ApplyEnemyAI(E_LaunchTiming.Permanent);
                        if (TempAIModule.IsLaunched)
                        {
                            specifyTarget = TempAIModule.UseSpecify ? TempAIModule.SpecifyTarget : null;
                            NowSkill = TempAIModule.LaunchSkill;
                            if (TempAIModule.IsSuperSkill)
                            {
                                bSkillAtk = true;
                            }
                            else
                            {
                                bTalentSkill = true;
                            }
                        }
                    }
                    else if (bSkillAtk)
                    {
                        //取得角色的策略技能
                        //處理角色本身天賦技能的方式
                        //找天賦裡面的主動技能
                        SetSkillBoost(false);
                        SetSkillReady(false);
                        // The queued anger skill is spent here: its VFX are switched off and one
                        // Initiative talent is chosen.
                        bLastAtkSkill = true;
                        NowSkill = PickActiveSkill();
                    }

                    // With no skill chosen yet, passive talents may fire. Only a normal attack
                    // rolls for a critical, and any other result counts as a talent skill.
                    if (!bSkillAtk && !bTalentSkill)
                    {
                        //看被動技能有無可以发动
                        NowSkill = PickPassiveSkill();

                        //普攻目标判定，triggle暴击
                        if (NowSkill.ID == NormalAttackID)
                        {
                            //发动普攻的时候，再判断爆击率
                            bCritical = BattleHelper.RandomRange100(CriticalPlusBuff);
                        }
                        else
                        {
                            bTalentSkill = true;
                        }
                    }
                }


                SetApMaxEffect(false);
                SetHangUpVisable(false);
                // Targets are chosen after the skill, and forced combos skip the side check and
                // use the given target. The first target becomes CurrentTarget, or null when none
                // remain, which ProcessAttack treats as nothing to hit.
                FinalTargetList = SelectSkillTargets(NowSkill.SkillRange, NowSkill.SkillTarget, specifyTarget, NowSkill.SkillKindTraget,bForceComboAttack);
                CurrentTarget = FinalTargetList.Count > 0 ? FinalTargetList[0] : null;
                StartCoroutine(ProcessAttack());
            }
        }

        /// <summary>
        /// Runs the attack sequence after OnAttack. It picks the animation, waits briefly,
        /// announces the skill, moves forward and plays the attack whose events deal damage. It
        /// then moves back, gains anger, heals from lifesteal and ends the turn. All waits are in
        /// seconds.
        /// </summary>
        private IEnumerator ProcessAttack()
        {
            // Skills play their own animation. A normal attack picks at random between the first
            // two E_Anim values.
            string strAnim = (bSkillAtk || bTalentSkill) ? NowSkill.SkillAnim.ToString()
                                                         : ManagerInfo.Animation((E_Anim) (UnityEngine.Random.Range(0, 2) > 0 ? 1 : 0));

            bool bNeedMove = BattleHelper.IsSkillNeedMove(NowSkill.SkillPos, this, CurrentTarget);
            bool bNeedShift = BattleHelper.IsSkillShifting(NowSkill.AttackShiftingType);

            // The number of attack events in the chosen animation decides how ReceiveAttackEvent
            // splits damage and which event runs the per-attack effects.
            AttackCount = SKAnim.GetAttackEventCount(strAnim);

            //skill effect moving time 
            yield return new WaitForSeconds(0.1f);

            //目標已死或逃跑
            if (CurrentTarget == null)
            {
                // Without a target the turn ends at once through NotifyAttackEvent, so the battle
                // flow still continues.
                NotifyAttackEvent();
                yield break;
            }

            if (bSkillAtk)
            {
                if (SkillStartEvent != null)
                {
                    SkillStartEvent.Invoke(this);
                }

                //Skill name show time!!
                yield return new WaitForSeconds(0.3f);
            }
            else if (bTalentSkill)
            {
                //修正發動被動技能的時間
                if (TalentSkillEvent != null)
                {
                    TalentSkillEvent.Invoke(this);
                }

                yield return new WaitForSeconds(ShowSkillTextDuration / 2f);
            }

            // Moving forward, or a 0.3 s pause for skills used in place, finishes before the
            // attack animation starts.
            yield return StartCoroutine(ProcessMovingForward(bNeedMove));

            //PLAY ATTACT ANIMATION
            MyBehavior.PlayAction(strAnim, false, true);
            
            if(bNeedShift)
            {
                // Shifting skills slide the skeleton over the time until the attack event, so it
                // arrives as the hit lands.
                float attackTime = SKAnim.GetAttackEventTiming(strAnim);
                MyBehavior.DoMoveSkeletion(BattleHelper.GetShiftingPosition(NowSkill.SkillPos,
                                                                            NowSkill.AttackShiftingType,
                                                                            CurrentTarget,
                                                                            BattlePositionData),
                                                                            attackTime, 
                                                                            null, 
                                                                            true);
            }

            //wait anima start
            float skillAnimTime = MyBehavior.GetAnimationDutaion(strAnim) + 0.1f;

            // Waiting the full animation length plus 0.1 s lets every attack event fire before the
            // return move.
            yield return new WaitForSeconds(skillAnimTime);

            // When the leader hook reports true, the attack animation plays a second time and the
            // turn waits for it again.
            if (LeaderSkillSystem.Instance.OnAttacking(this))
            {
                MyBehavior.PlayAction(strAnim, false, true);

                yield return new WaitForSeconds(skillAnimTime);//休止符
            }

            // Shifted attacks also return to the home position.
            yield return StartCoroutine(ProcessMovingBackward(bNeedMove || bNeedShift));

            // A regular attack gains twice the buffed anger speed. Anger skills and combos gain
            // nothing here.
            if (!bSkillAtk && !bComboAtk)
            {
                // 攻击后增加 2 倍幅度的怒气值
                AddAngryValue(MpSpeedPlusBuff * 2);
            }

            RecoverNormalAnimation();

            // Single-target attacks on the opposing side are remembered per side in the static
            // last-target fields.
            if (FinalTargetList.Count == 1 && CurrentTarget.MySide != MySide)
            {
                if (MySide == E_Side.Player)
                {
                    LastPlayerTarget = CurrentTarget;
                }
                else
                {
                    LastEnemyTarget = CurrentTarget;
                }
            }

            SetHangUpVisable(true);

            // Lifesteal heals the total recorded by ReceiveAttackEvent, and only if the buff is
            // still present after the attack.
            if (IsBuffExist(E_SkillKind_Target.BloodSucking))
            {
                UpdateHitPoint(-BloodSuckNumber, true);
                BloodSuckNumber = 0;
                yield return new WaitForSeconds(0.3f);
            }

            // NotifyAttackEvent runs before the auto-launch so bAttacking is already cleared, and
            // LaunchActiveSkill can queue the next anger skill.
            NotifyAttackEvent();

            // launch active skill for auto mode
            LaunchActiveSkillAuto();
        }

        /// <summary>
        /// The daze turn prefers Daze1, then Daze2, and otherwise plays Daze3 without checking that
        /// it exists. It waits the animation length plus 0.2 s before ending the turn.
        /// </summary>
        private IEnumerator ProcessIdiot()
        {
            if (IdiotEvent != null)
            {
                IdiotEvent.Invoke(this);
            }

            bool bIdiot1stExist = SKAnim.IsAnimationExist(ManagerInfo.Animation(E_Anim.Daze1));
            bool bIdiot2ndExist = SKAnim.IsAnimationExist(ManagerInfo.Animation(E_Anim.Daze2));

            E_Anim idiotAnim = bIdiot1stExist ? E_Anim.Daze1 : (bIdiot2ndExist ? E_Anim.Daze2 : E_Anim.Daze3);

            MyBehavior.PlayAction(idiotAnim, false);

            //skill animation time need add more
            yield return new WaitForSeconds(MyBehavior.GetAnimationDutaion(idiotAnim) + 0.2f);

            RecoverNormalAnimation();

            NotifyAttackEvent();
        }

        /// <summary>
        /// The turn of a fighter that cannot act. Skill and full-anger effects are switched off,
        /// then it waits or plays a reaction before ending the turn.
        /// </summary>
        private IEnumerator ProcessDebuff()
        {
            SetSkillBoost(false);
            SetSkillReady(false);
            SetApMaxEffect(false);

            // A frozen or disabled fighter does not animate, and the turn just waits 0.5 s.
            if (CheckStopAnim())
            {
                yield return new WaitForSeconds(0.5f);
            }
            else if (SKAnim.IsAnimationExist(ManagerInfo.Animation(E_Anim.Debuff)))
            {
                MyBehavior.PlayAction(E_Anim.Debuff, false);
                yield return new WaitForSeconds(MyBehavior.GetAnimationDutaion(E_Anim.Debuff) + 0.1f);
            }
            else
            {
                // Without a Debuff animation the Weak animation is played instead, and a warning
                // names the skeleton data.
                Debug.LogWarning("Character Debuff animation not found: " + BaseInfo.Module.sData);

                MyBehavior.PlayAction(E_Anim.Weak, false);
                yield return new WaitForSeconds(MyBehavior.GetAnimationDutaion(E_Anim.Weak));
            }

            RecoverNormalAnimation();
            NotifyAttackEvent();
        }

        /// <summary>
        /// Moves the skeleton to the skill's position near the target and draws it one order above
        /// the target while it stays there.
        /// </summary>
        private IEnumerator ProcessMovingForward(bool bNeedMove)
        {
            if (bNeedMove)
            {
                Vector3 tweenPos = BattleHelper.FindSkillPosition(NowSkill.SkillPos, this, CurrentTarget, BattlePositionData);
                E_Anim moveAnim = BattleHelper.GetAnimByMovingType(NowSkill.ForwardMovingType);
                float duration = BattleHelper.GetMovingDuration(NowSkill.BackMovingType, mJumpDuration);

                MyBehavior.MovingSkeleton(moveAnim, tweenPos, duration, true);
                SetSortOrder(false, CurrentTarget);
                yield return new WaitForSeconds(duration);
            }
            else
            {
                yield return new WaitForSeconds(0.3f);
            }
        }

        /// <summary>
        /// Returns the skeleton to the root transform's position, which the forward move leaves
        /// unchanged. It then restores the original draw order and turns the skeleton toward the
        /// spawn root.
        /// </summary>
        private IEnumerator ProcessMovingBackward(bool bNeedMove)
        {
            if (bNeedMove)
            {
                Vector3 tweenPos = MyTransform.position;
                E_Anim moveAnim = BattleHelper.GetAnimByMovingType(NowSkill.BackMovingType);
                float duration = BattleHelper.GetMovingDuration(NowSkill.BackMovingType, mJumpDuration);

                //特殊的用來改變鏡頭位置的，要先把骨架移動到生成點，不然很難看！，教父那個技能的呈現，他預設停在前點，是match鏡頭拉遠之後的
                bool bChangeSkeletonPos = BattleHelper.NeedChangePosByMovingType(NowSkill.BackMovingType);
                if (bChangeSkeletonPos)
                {
                    if (MySide == E_Side.Player)
                    {
                        MyBehavior.SetSkeletonPosition(BattlePositionData.PlayerOutSide.position);
                    }
                    else
                    {
                        MyBehavior.SetSkeletonPosition(BattlePositionData.EnemyOutSide.position);
                    }
                }

                MyBehavior.MovingSkeleton(moveAnim, tweenPos, duration,
                                          NowSkill.BackMovingType == eAttackMovingType.WalkMoon ? false : true);
                //注意這個地方，MovingType是WalkMoon是參考點，不是骨架到達，在EditModePreview的時候不會執行最後到達呈現
                SetSortOrder(true);
                yield return new WaitForSeconds(duration);
                MyBehavior.RotateSkeletonDirection(BattlePositionData.SpawnPointRoot.position);
            }
            else
            {
                yield return new WaitForSeconds(0.3f);
            }
        }

        /// <summary>
        /// Ends every attack path, and the order matters. SkillEndEvent needs bSkillAtk still set,
        /// the flags are cleared before Attacking-timed buffs tick, and AttackEvent fires last.
        /// </summary>
        private void NotifyAttackEvent()
        {
            if (bSkillAtk && SkillEndEvent != null)
            {
                SkillEndEvent.Invoke(this);
            }
            // Shows the full-anger effect again for a fighter that still has full, usable Mp after
            // the turn.
            if (Mp >= 100 && CheckAngryPossible())
            {
                SetApMaxEffect(true);
            }

            bAttacking = bSkillAtk = bIdiot = bTalentSkill = bComboAtk = false;
            CurAtkCount = 0;
            ReduceBuffAvaliableByTiming(eSkillActiveTiming.Attacking);

            if (AttackEvent != null)
            {
                AttackEvent.Invoke(this);
            }
        }

        public void PlayRunning(Vector3 inTarget, float inDuration)
        {
            // Unity cannot run a coroutine on an inactive object, so the call is ignored.
            if (!gameObject.activeSelf) return;

            StartCoroutine(ProcessRunning(inTarget, inDuration));
        }

        private IEnumerator ProcessRunning(Vector3 inTarget, float inDuration)
        {
            bRunning = true;
            MyBehavior.Running(inTarget, inDuration);
            yield return new WaitForSeconds(inDuration);
            bRunning = false;
        }

        /// <summary>
        /// Jumps to a point, then restores the resting animation and faces the battlefield middle.
        /// </summary>
        public void PlayJump(Vector3 inTarget, float inDuration)
        {
            StartCoroutine(ProcessJump(inTarget, inDuration));
        }

        private IEnumerator ProcessJump(Vector3 inTarget, float inDuration)
        {
            MyBehavior.Jump(inTarget, inDuration);

            yield return new WaitForSeconds(inDuration);

            RecoverNormalAnimation();
            MyBehavior.RotateSkeletonDirection(BattlePositionData.MiddlePosition.position);
        }

        /// <summary>
        /// Picks the resting animation by priority: Die when dead, a stopped skeleton when frozen
        /// or disabled, Charge while ready to attack, Weak when dying or weakened by a debuff, and
        /// Idle otherwise. This overload also takes a direction to face.
        /// </summary>
        public void RecoverNormalAnimation(Vector3 inDir)
        {
            if (bDead)
            {
                MyBehavior.PlayAction(E_Anim.Die, inDir, false);
                SetDeadEffect(true);
            }
            else if (CheckStopAnim())
            {
                MyBehavior.StopAction();
            }
            else if (bReadyAtk)
            {
                MyBehavior.PlayAction(E_Anim.Charge, inDir);
            }
            else if (bDying || (DeBuffMap.Count > 0 && CheckWeak() ) )
            {
                MyBehavior.PlayAction(E_Anim.Weak, inDir);
            }
            else
            {
                MyBehavior.PlayAction(E_Anim.Idle, inDir);
            }
        }

        /// <summary>
        /// Uses the same priority as the overload above, without a direction. It is the completion
        /// callback of the hit, buff, raise and cast animations.
        /// </summary>
        public void RecoverNormalAnimation()
        {
            if (bDead)
            {
                MyBehavior.PlayAction(E_Anim.Die, false);
                SetDeadEffect(true);
            }
            else if (CheckStopAnim())
            {
                MyBehavior.StopAction();
            }
            else if (bReadyAtk)
            {
                MyBehavior.PlayAction(E_Anim.Charge, true);
            }
            else if (bDying || (DeBuffMap.Count > 0 && CheckWeak() ) )
            {
                MyBehavior.PlayAction(E_Anim.Weak, true);
            }
            else
            {
                MyBehavior.PlayAction(E_Anim.Idle, true);
            }
        }

        // Play cast anim
        public void PlaySpecifyAnimation(E_Anim inAnim, bool bLoop)
        {
            MyBehavior.PlayAction(inAnim, bLoop);
        }

        public void PlaySpecifyAnimation(E_Anim inAnim, bool bLoop, Vector3 inRot)
        {
            MyBehavior.PlayAction(inAnim, inRot, bLoop);
        }

        public void PlaySpecifyAnimation(E_Anim inAnim, bool bLoop, Action inCallback)
        {
            MyBehavior.PlayAction(inAnim, inCallback, bLoop);
        }

        /// <summary>
        /// Plays once, then falls back to the resting animation.
        /// </summary>
        public void PlaySpecifyAnimationRecovery(E_Anim inAnim)
        {
            MyBehavior.PlayAction(inAnim, RecoverNormalAnimation, false);
        }

        public float GetAnimationDuration(E_Anim inAnim)
        {
            return MyBehavior.GetAnimationDutaion(inAnim);
        }

        /// <summary>
        /// Rolls the daze flag from mood and mold only for player fighters, then turns every
        /// fighter toward the battlefield middle in its resting animation.
        /// </summary>
        public void OnStartRound()
        {
            if (MySide == E_Side.Player)
            {
                bIdiot = BattleHelper.WillBecomeAnIdiot(MyMood, BaseInfo.Mold);
            }

            RecoverNormalAnimation(BattlePositionData.MiddlePosition.position);
        }

        /// <summary>
        /// Round-end order: charge reset, debuff damage and drains, buff heals and gains, a full
        /// clear for a fighter that died, then RoundEnd-timed entries tick. A fighter killed by a
        /// debuff gets no buff heal, because ApplyAllBuff checks bDead.
        /// </summary>
        public void OnEndRound()
        {
            ResetChargetTime();
            ApplyAllDebuff();
            ApplyAllBuff();
            //skiil usage count
            if (bDead)
            {
                ClearAllBuff();
            }
            ReduceBuffAvaliableByTiming(eSkillActiveTiming.RoundEnd);
        }

        /// <summary>
        /// The fields are static, so this clears the shared last-target memory for both sides.
        /// </summary>
        public static void ClearLastAttackFighter()
        {
            LastEnemyTarget = null;
            LastPlayerTarget = null;
        }

        /// <summary>
        /// Builds the final target list for a skill. Self returns this fighter, All returns every
        /// available fighter of the requested side or sides, and any other range returns at most
        /// one fighter.
        /// </summary>
        public List<FighterCommander> SelectSkillTargets(E_Skill_Range inRange, E_Skill_Target inTarget, FighterCommander specifyTarget = null,
                                                         E_SkillKind_Target inSkillKind = E_SkillKind_Target.None, bool bForceUseSpecify = false)
        {
            List<FighterCommander> finalTargets = new List<FighterCommander>();

            switch (inRange)
            {
                case E_Skill_Range.Self:
                    {
                        finalTargets.Add(this);
                    }
                    break;

                case E_Skill_Range.All:
                    // OtherSide takes every available fighter in EnemyList, OurSide every one in
                    // TeamList, and Unknown takes both.
                    if (inTarget == E_Skill_Target.OtherSide || inTarget == E_Skill_Target.Unknown)
                    {
                        List<FighterCommander> _others = BattleHelper.PickAvailableFighter(EnemyList);
                        for (int i = 0; i < _others.Count; i++)
                        {
                            finalTargets.Add(_others[i]);
                        }
                    }

                    if (inTarget == E_Skill_Target.OurSide || inTarget == E_Skill_Target.Unknown)
                    {
                        List<FighterCommander> _others = BattleHelper.PickAvailableFighter(TeamList);
                        for (int i = 0; i < _others.Count; i++)
                        {
                            finalTargets.Add(_others[i]);
                        }
                    }
                    break;

                default:
                    // A given target is used when forced, or when its side matches the skill's
                    // side. Otherwise it is dropped and a random pick follows.
                    if (specifyTarget != null)
                    {
                        if (bForceUseSpecify)
                        {
                            finalTargets.Add(specifyTarget);
                        }
                        else
                        {
                            bool bIsFriend = MySide == specifyTarget.MySide;
                            if ((bIsFriend && inTarget == E_Skill_Target.OurSide) ||
                                (!bIsFriend && inTarget == E_Skill_Target.OtherSide))
                            {
                                finalTargets.Add(specifyTarget);
                            }
                        }
                    }

                    // For heal-type skills on our side, the pool goes through BattleHelper's
                    // low-HP filter; other pools go through the mood and mold picker. One fighter
                    // is then chosen at random, and an empty pool yields an empty list.
                    if (finalTargets.Count == 0)
                    {
                        List<FighterCommander> _others = null;

                        if (inTarget == E_Skill_Target.OurSide)
                        {
                            _others = BattleHelper.PickAvailableFighter(TeamList);
                        }
                        else
                        {
                            _others = BattleHelper.PickAvailableFighter(EnemyList);
                        }

                        if (inTarget == E_Skill_Target.OurSide && (inSkillKind == E_SkillKind_Target.HP || inSkillKind == E_SkillKind_Target.NowHP || inSkillKind == E_SkillKind_Target.TotalHP))
                        {
                            BattleHelper.FilterHitPointLow(_others);
                        }
                        else
                        {
                            BattleHelper.PickAttackTargetByMold(MyMood, BaseInfo.Mold, _others, MySide);
                        }

                        if (_others.Count > 0)
                        {
                            finalTargets.Add(_others[UnityEngine.Random.Range(0, _others.Count)]);
                        }
                    }
                    break;
            }

            return finalTargets;
        }

        /// <summary>
        /// Guards run before anger changes: enemies and fighters without an enabled active skill
        /// have no anger, gains are dropped at 100, and Imprison freezes the gauge.
        /// ProcessAddAngryValue makes the change, and since its only yield is at the end, the
        /// change completes immediately.
        /// </summary>
        public void AddAngryValue(int inMana, bool bBuffNotify = false)
        {
            if (MySide == E_Side.Enemy || !ActiveSkill.Enable)
                return;

            if (inMana > 0 && Mp >= 100)
                return;

            if (IsDebuffExist(E_SkillKind_Target.Imprison))
                return;

            if (bBuffNotify && BuffNotifyEvent != null)
            {
                BuffNotifyEvent.Invoke(this, E_SkillKind_Target.MP, E_SkillKind.Promotion, inMana, E_Skill_Amount.Unit, 0);
            }

            StartCoroutine(ProcessAddAngryValue(inMana));
        }

        /// <summary>
        /// Mp is clamped to 0..100, so 90 plus 25 gives 100. Reaching 100 through a gain shows the
        /// full effect and may auto-launch the anger skill.
        /// </summary>
        private IEnumerator ProcessAddAngryValue(int inMana)
        {
            Mp += inMana;
            Mp = Mathf.Clamp(Mp, 0, 100);

            if (Mp >= 100 && inMana > 0 && MySide == E_Side.Player && CheckAngryPossible())
            {
                // show full animation
                SetApMaxEffect(true);

                // for auto mode
                LaunchActiveSkillAuto();
            }

            if (AngryEvent != null)
                AngryEvent.Invoke(this, Mp, 100);

            yield return null;
        }

        /// <summary>
        /// Queues the anger skill for the fighter's next OnAttack instead of attacking now. It
        /// needs full Mp, an enabled active skill, a fighter not already attacking, running or
        /// dead, and no Imprison, Provoke or control debuff.
        /// </summary>
        public void LaunchActiveSkill()
        {
            if (bSkillAtk || bDead || bAttacking || bRunning)
                return;
            if (Mp < 100)
                return;
            if (!ActiveSkill.Enable)
                return;
            if (IsDebuffExist(E_SkillKind_Target.Imprison))
                return;
            if (IsDebuffExist(E_SkillKind_Target.Provoke) || !CheckControlable())
                return;
            // bSkillAtk is set before the 100 anger is spent. A daze rolled for this round is
            // cancelled, so ProcessIdiot cannot replace the skill.
            bSkillAtk = true;
            AddAngryValue(-100);

            if (bIdiot)
            {
                bIdiot = false;
                RecoverNormalAnimation();
            }

            SetSkillReady(true);
            SetSkillBoost(true);
            SetApMaxEffect(false);

            if(LaunchSkillEvent != null)
            {
                LaunchSkillEvent.Invoke(this);
            }
        }

        public void SetSkillReady(bool bActive)
        {
            // Each VFX setter ignores a missing object, so fighters without that effect work
            // unchanged.
            if (SkillReadyVFX != null)
                SkillReadyVFX.SetActive(bActive);
        }

        public void SetSkillBoost(bool bActive)
        {
            if (SkillBoostVFX == null)
                return;

            if (bActive)
                SkillBoostVFX.Play();
            else
                SkillBoostVFX.Stop();
        }

        /// <summary>
        /// Turning the effect on schedules LateChargeEffectOff by name after 1 s, so renaming that
        /// method would leave the effect on.
        /// </summary>
        public void SetChargeEffect(bool bActive)
        {
            if (ChargeVFX == null)
                return;

            if (bActive)
                Invoke("LateChargeEffectOff", 1f);

            ChargeVFX.SetActive(bActive);
        }

        private void LateChargeEffectOff()
        {
            if (ChargeVFX != null)
                ChargeVFX.SetActive(false);
        }

        public void SetHighlightEffect(bool bActive)
        {
            if (Highlight != null)
                Highlight.SetActive(bActive);
        }

        public void SetApMaxEffect(bool bActive)
        {
            if (ApMaxVfx != null)
                ApMaxVfx.SetActive(bActive);
        }

        public void SetDeadEffect(bool bActive)
        {
            if (DeadVfx != null)
                DeadVfx.SetActive(bActive);
        }
        /// <summary>
        /// 改變骨架的renderer sortingOrder
        /// </summary>
        /// <param name="inOrder"></param>
        public void SetSortOrder(int inOrder)
        {
            // Updates both the live order and the stored original, so later resets return to this
            // value.
            _orinSortOrder = _skComp.sortingOrder = inOrder;
        }
        /// <summary>
        /// 取得骨架的renderer sortingOrder
        /// </summary>
        public int GetSortOrder()
        {
            return _skComp.sortingOrder;
        }

        /// <summary>
        /// Resetting restores the stored order. Otherwise the fighter draws one order above the
        /// given target, and a null target changes nothing.
        /// </summary>
        public void SetSortOrder(bool bReset, FighterCommander inTarget = null)
        {
            if (bReset)
            {
                _skComp.sortingOrder = _orinSortOrder;
            }
            else
            {
                if (inTarget != null)
                {
                    _skComp.sortingOrder = inTarget.GetSortOrder() + 1;
                }
            }
        }

        /// <summary>
        /// Sets order and layer without touching the stored original, so SetSortOrder(true) still
        /// returns to the earlier order.
        /// </summary>
        public void SetSorting(int inOrder, int inID)
        {
            _skComp.sortingOrder = inOrder;
            _skComp.sortingLayerID = inID;
        }

        /// <summary>
        /// The field is static, so one call sets the position data for every fighter.
        /// </summary>
        public void SetBattlePositionData(FighterPositionData inData)
        {
            BattlePositionData = inData;
        }

        #region Temp functions
        /// <summary>
        /// Hides or shows the skeleton renderer together with its effects.
        /// </summary>
        public void SetRendererVisable(bool bVisable)
        {
            if (_skComp != null)
            {
                _skComp.enabled = bVisable;
            }

            SetVfxVisable(bVisable);
        }

        /// <summary>
        /// Keeps effects in line with fighter state: skill-ready shows only for a queued skill on a
        /// living fighter, AP-max only at full usable anger, and the dead effect only when dead.
        /// </summary>
        public void SetVfxVisable(bool bVisable)
        {
            if (bSkillAtk && !IsDead)
            {
                SetSkillReady(bVisable);
            }

            SetApMaxEffect(bVisable && CheckIsFullAp() && !IsDead);
            SetDeadEffect(bVisable && bDead);
            SetHangUpVisable(bVisable);
        }
        #endregion Temp functions

        /// <summary>
        /// Parents the given effect under the hang-up holder, so SetHangUpVisable shows and hides
        /// it together with the holder.
        /// </summary>
        public void SetVfxHangUp(GameObject inVfx)
        {
            if (VfxHangUp != null && inVfx != null)
            {
                inVfx.transform.SetParent(VfxHangUp.transform);
            }
        }

        public void SetHangUpVisable(bool bVisable)
        {
            if (VfxHangUp != null)
            {
                VfxHangUp.SetActive(bVisable);
            }
        }

        /// <summary>
        /// Collects the Initiative talents and picks one uniformly when there are several.
        /// </summary>
        private baseSkill PickActiveSkill()
        {
            List<int> skillList = new List<int>();
            int skillIndex = 0;
            for (int i = 0; i < Talents.Length; ++i)
            {
                if (Talents[i].SkillStartup == E_Skill_Startup.Initiative)
                {
                    skillList.Add(i);
                }
            }

            if (skillList.Count > 1)
            {
                skillIndex = UnityEngine.Random.Range(0, skillList.Count);
            }

            return Talents[skillList[skillIndex]];
        }

        /// <summary>
        /// Imprison forces the normal attack. Each passive talent rolls its own chance from its
        /// launch condition. One of those that pass is chosen uniformly, and when none pass the
        /// normal attack is used.
        /// </summary>
        private baseSkill PickPassiveSkill()
        {
            if (IsDebuffExist(E_SkillKind_Target.Imprison))
            {
                return NormalAttack;
            }

            List<int> aliveTalents = new List<int>();
            for (int i = 0; i < Talents.Length; i++)
            {
                if (Talents[i].SkillStartup == E_Skill_Startup.Passive &&
                    BattleHelper.RandomRange100(Talents[i].LaunchCondition.SpecifiedValue))
                {
                    aliveTalents.Add(i);
                }
            }

            if (aliveTalents.Count == 0)
            {
                return NormalAttack;
            }

            if (aliveTalents.Count == 1)
            {
                return Talents[aliveTalents[0]];
            }

            return Talents[aliveTalents[UnityEngine.Random.Range(0, aliveTalents.Count)]];
        }

        public Transform GetSkeletonTransform()
        {
            return SKAnim.transform;
        }

        /// <summary>
        /// Flashes three times: the fade goes to 0.9 and back to 0, over about 0.45 s in total.
        /// </summary>
        private IEnumerator FlashSelf()
        {
            yield return new WaitForSeconds(0.02f);
            SetMaterialFade(0.9f);
            yield return new WaitForSeconds(0.08f);
            SetMaterialFade(0.0f);

            yield return new WaitForSeconds(0.05f);
            SetMaterialFade(0.9f);
            yield return new WaitForSeconds(0.05f);
            SetMaterialFade(0.0f);

            yield return new WaitForSeconds(0.05f);
            SetMaterialFade(0.9f);
            yield return new WaitForSeconds(0.2f);
            SetMaterialFade(0.0f);
        }

        /// <summary>
        /// Writes the fade value on the renderer's material. RemoveDeBuff resets it to 0 when
        /// Disable lifts.
        /// </summary>
        private void SetMaterialFade(float inValue)
        {
            _skComp.material.SetFloat(strMatFade, inValue);
        }

        /// <summary>
        /// Applies a skill's side effect after a percent success roll. Conditions switch property
        /// or cleanse, promotions add a buff and reductions add a debuff. Dead fighters and None
        /// kinds are ignored. Conditions return early because StatusChange raises its own
        /// notification.
        /// </summary>
        public void AddionalEffect(E_SkillKind eKind, E_SkillKind_Target eType, E_Skill_Amount eAmount, int inValue, int inRound, int inSuccessRate, FighterCommander inFighter = null)
        {
            if (eKind == E_SkillKind.None || bDead) return;

            if (!BattleHelper.RandomRange100(inSuccessRate)) return;

            if (eKind == E_SkillKind.Condition)
            {
                StatusChange(eType);
                return;
            }
            else if (eKind == E_SkillKind.Promotion)
            {
                AddBuff(eType, eAmount, inValue, inRound);
            }
            else if (eKind == E_SkillKind.Reduction)
            {
                AddDebuff(eType, eAmount, inValue, inRound, inFighter);
            }
            if (BuffNotifyEvent != null)
            {
                BuffNotifyEvent.Invoke(this, eType, eKind, inValue, eAmount, inRound);
            }
        }

        /// <summary>
        /// Plays the buff sound. An immunity buff first removes the debuff it guards against, and
        /// AddDebuff refuses that debuff while the immunity lasts.
        /// </summary>
        public void AddBuff(E_SkillKind_Target eType, E_Skill_Amount eAmount, int inValue, int inRound)
        {
            Singleton<AudioSingleton>.Instance.PlayPool(InfoSP.SfxBuff, 0f);
            switch (eType)
            {
                case E_SkillKind_Target.SilenceInvalid:
                    RemoveDeBuff(E_SkillKind_Target.Silence);
                    break;

                case E_SkillKind_Target.ConfusionInvalid:
                    RemoveDeBuff(E_SkillKind_Target.Confusion);
                    break;

                case E_SkillKind_Target.FascinationInvalid:
                    RemoveDeBuff(E_SkillKind_Target.Fascination);
                    break;

                case E_SkillKind_Target.PoisonInvalid:
                    RemoveDeBuff(E_SkillKind_Target.Poison);
                    break;

                case E_SkillKind_Target.AttackSelfInvalid:
                    RemoveDeBuff(E_SkillKind_Target.AttackSelf);
                    break;

                case E_SkillKind_Target.ParalysisInvalid:
                    RemoveDeBuff(E_SkillKind_Target.Paralysis);
                    break;

                case E_SkillKind_Target.DepressedInvalid:
                    RemoveDeBuff(E_SkillKind_Target.Depressed);
                    break;

                case E_SkillKind_Target.ImprisonInvalid:
                    RemoveDeBuff(E_SkillKind_Target.Imprison);
                    break;

                case E_SkillKind_Target.CurseInvalid:
                    RemoveDeBuff(E_SkillKind_Target.Curse);
                    break;

                case E_SkillKind_Target.FreezeInvalid:
                    RemoveDeBuff(E_SkillKind_Target.Freeze);
                    break;

                case E_SkillKind_Target.BurnInvalid:
                    RemoveDeBuff(E_SkillKind_Target.Burn);
                    break;

                case E_SkillKind_Target.DisableInvalid:
                    RemoveDeBuff(E_SkillKind_Target.Disable);
                    break;

                default:
                    break;
            }

            // mutex : remove buff with same type
            RemoveBuff(eType);

            // The earlier removal keeps Dictionary.Add from throwing on a repeated kind, so a
            // reapplied buff replaces the old value and round count.
            SkillBuff _newBuff = new SkillBuff();
            _newBuff.AvaliableCount = inRound;
            _newBuff.eAmount = eAmount;
            _newBuff.BuffValue = inValue;
            // The timing is matched against the Attacking and RoundEnd ticks in
            // ReduceBuffAvaliableByTiming.
            _newBuff.eTiming = BattleHelper.GetSkillTiming(eType);
            BuffMap.Add(eType, _newBuff);

            if (AddBuffEvent != null)
            {
                AddBuffEvent.Invoke(this, eType, true, inRound);
            }
        }

        /// <summary>
        /// Plays the debuff sound, then stops if a matching immunity buff exists. Otherwise it
        /// replaces any debuff of the same kind and applies the side effects below.
        /// </summary>
        public void AddDebuff(E_SkillKind_Target eType, E_Skill_Amount eAmount, int inValue, int inRound, FighterCommander inFighter = null)
        {
            Singleton<AudioSingleton>.Instance.PlayPool(InfoSP.SfxDebuff, 0f);
            switch (eType)
            {
                case E_SkillKind_Target.Silence:
                    if (IsBuffExist(E_SkillKind_Target.SilenceInvalid))
                        return;
                    break;

                case E_SkillKind_Target.Confusion:
                    if (IsBuffExist(E_SkillKind_Target.ConfusionInvalid))
                        return;
                    break;

                case E_SkillKind_Target.Fascination:
                    if (IsBuffExist(E_SkillKind_Target.FascinationInvalid))
                        return;
                    break;

                case E_SkillKind_Target.AttackSelf:
                    if (IsBuffExist(E_SkillKind_Target.AttackSelfInvalid))
                        return;
                    break;

                case E_SkillKind_Target.Paralysis:
                    if (IsBuffExist(E_SkillKind_Target.ParalysisInvalid))
                        return;
                    break;

                case E_SkillKind_Target.Imprison:
                    if (IsBuffExist(E_SkillKind_Target.ImprisonInvalid))
                        return;
                    break;

                case E_SkillKind_Target.Curse:
                    if (IsBuffExist(E_SkillKind_Target.CurseInvalid))
                        return;
                    break;

                case E_SkillKind_Target.Freeze:
                    if (IsBuffExist(E_SkillKind_Target.FreezeInvalid))
                        return;
                    break;

                case E_SkillKind_Target.Disable:
                    if (IsBuffExist(E_SkillKind_Target.DisableInvalid))
                        return;
                    break;

                case E_SkillKind_Target.Provoke:
                    // Provoke records its source, so OnAttack can force attacks at it.
                    ProkedTarget = inFighter;
                    break;

                default:
                    break;
            }

            // mutex : remove debuff with same type
            RemoveDeBuff(eType);

            // Like AddBuff, the removal above lets Add succeed, so a repeated debuff restarts with
            // the new values.
            SkillBuff _newBuff = new SkillBuff();
            _newBuff.AvaliableCount = inRound;
            _newBuff.eAmount = eAmount;
            _newBuff.BuffValue = inValue;
            _newBuff.eTiming = BattleHelper.GetSkillTiming(eType);
            DeBuffMap.Add(eType, _newBuff);

            // Freeze or Disable halts the current animation at once.
            if (CheckStopAnim())
            {
                MyBehavior.StopAction();
            }

            if (AddBuffEvent != null)
            {
                AddBuffEvent.Invoke(this, eType, false, inRound);
            }

            // A debuff that blocks anger skills cancels a queued skill and its effects. Mp stays
            // full, so RemoveDeBuff can show the effect again when the block lifts.
            if (Mp >= 100 && !CheckAngryPossible())
            {
                //Reset angry if could not trigger sp skill
                bSkillAtk = false;
                SetSkillBoost(false);
                SetSkillReady(false);
                SetApMaxEffect(false);
            }
        }

        /// <summary>
        /// Handles condition effects. Element kinds switch the fighter's property, Remove kinds
        /// cleanse one debuff, and RandomProperty lets BattleHelper choose from the current
        /// property. Other kinds only log a warning, and a notification is raised in every case.
        /// </summary>
        public void StatusChange(E_SkillKind_Target eType)
        {
            switch (eType)
            {
                case E_SkillKind_Target.Thunder:
                    SwitchProperty(E_Property.Thunder);
                    break;

                case E_SkillKind_Target.Ice:
                    SwitchProperty(E_Property.Ice);
                    break;

                case E_SkillKind_Target.Fire:
                    SwitchProperty(E_Property.Fire);
                    break;

                case E_SkillKind_Target.Earth:
                    SwitchProperty(E_Property.Earth);
                    break;

                case E_SkillKind_Target.Physical:
                    SwitchProperty(E_Property.Physical);
                    break;

                case E_SkillKind_Target.RemoveSilence:
                    RemoveDeBuff(E_SkillKind_Target.Silence);
                    break;

                case E_SkillKind_Target.RemoveConfusion:
                    RemoveDeBuff(E_SkillKind_Target.Confusion);
                    break;

                case E_SkillKind_Target.RemoveFascination:
                    RemoveDeBuff(E_SkillKind_Target.Fascination);
                    break;

                case E_SkillKind_Target.RemovePoison:
                    RemoveDeBuff(E_SkillKind_Target.Poison);
                    break;

                case E_SkillKind_Target.RemoveAttackSelf:
                    RemoveDeBuff(E_SkillKind_Target.AttackSelf);
                    break;

                case E_SkillKind_Target.RemoveParalysis:
                    RemoveDeBuff(E_SkillKind_Target.Paralysis);
                    break;

                case E_SkillKind_Target.RemoveDepressed:
                    RemoveDeBuff(E_SkillKind_Target.Depressed);
                    break;

                case E_SkillKind_Target.RemoveImprison:
                    RemoveDeBuff(E_SkillKind_Target.Imprison);
                    break;

                case E_SkillKind_Target.RemoveCurse:
                    RemoveDeBuff(E_SkillKind_Target.Curse);
                    break;

                case E_SkillKind_Target.RemoveFreeze:
                    RemoveDeBuff(E_SkillKind_Target.Freeze);
                    break;

                case E_SkillKind_Target.RemoveBurn:
                    RemoveDeBuff(E_SkillKind_Target.Burn);
                    break;

                case E_SkillKind_Target.RemoveDisable:
                    RemoveDeBuff(E_SkillKind_Target.Disable);
                    break;
                case E_SkillKind_Target.RandomProperty:
                    SwitchProperty(BattleHelper.RandomProperty(Property));
                    break;
                default:
                    Debug.LogWarning("StatusChange do nothing by given type: " + eType.ToString());
                    break;
            }

            if (BuffNotifyEvent != null)
            {
                BuffNotifyEvent.Invoke(this, eType, E_SkillKind.None, 0, E_Skill_Amount.Unit, 0);
            }
        }

        /// <summary>
        /// Returns whether a buff of that kind existed, and raises the removal event only then.
        /// </summary>
        public bool RemoveBuff(E_SkillKind_Target eType)
        {
            if (BuffMap.ContainsKey(eType))
            {
                BuffMap.Remove(eType);

                if (RemoveBuffEvent != null)
                {
                    RemoveBuffEvent.Invoke(this, eType, true, 0);
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Lifting Disable also resets the flash fade. A fighter whose anger was blocked gets its
        /// full-anger effect back and may auto-launch its skill.
        /// </summary>
        public bool RemoveDeBuff(E_SkillKind_Target eType)
        {
            if (DeBuffMap.ContainsKey(eType))
            {
                Singleton<AudioSingleton>.Instance.PlayPool(InfoSP.SfxRemoveDebuff, 0f);
                DeBuffMap.Remove(eType);

                if (RemoveBuffEvent != null)
                {
                    RemoveBuffEvent.Invoke(this, eType, false, 0);
                }

                if (eType == E_SkillKind_Target.Disable)
                {
                    SetMaterialFade(0f);
                }

                if (Mp >= 100 && !bSkillAtk && CheckAngryPossible())
                {
                    SetApMaxEffect(true);

                    LaunchActiveSkillAuto();
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Empties both maps without raising removal events.
        /// </summary>
        private void ClearAllBuff()
        {
            DeBuffMap.Clear();
            BuffMap.Clear();
        }

        /// <summary>
        /// An unchanged property raises no event.
        /// </summary>
        public void SwitchProperty(E_Property inProperty)
        {
            if (Property == inProperty)
            {
                return;
            }

            Property = inProperty;

            if (ProertyEvent != null)
            {
                ProertyEvent.Invoke(this);
            }
        }

        private void ReduceBuffAvaliableByTiming(eSkillActiveTiming inTiming)
        {
            // The && short-circuit calls UseOnceAndCheckIsEmpty only for entries with the matching
            // timing. ToArray collects the finished ones before any removal, so removing them does
            // not disturb enumeration of the dictionary.
            foreach (var item in BuffMap.Where(x => x.Value.eTiming == inTiming && x.Value.UseOnceAndCheckIsEmpty()).ToArray())
            {
                RemoveBuff(item.Key);
            }

            foreach (var item in DeBuffMap.Where(x => x.Value.eTiming == inTiming && x.Value.UseOnceAndCheckIsEmpty()).ToArray())
            {
                RemoveDeBuff(item.Key);
            }

            //Notify clean buff vfx
            foreach (var tb in BuffMap.Where(x => x.Value.eTiming == inTiming))
            {
                // Surviving entries with this timing are announced again with their remaining
                // count, for both buffs and debuffs.
                if (AddBuffEvent != null)
                {
                    AddBuffEvent.Invoke(this, tb.Key, true, tb.Value.AvaliableCount);
                }
            }
            //Notify clean debuff vfx
            foreach (var item in DeBuffMap.Where(x => x.Value.eTiming == inTiming))
            {
                if (AddBuffEvent != null)
                {
                    AddBuffEvent.Invoke(this, item.Key, false, item.Value.AvaliableCount);
                }
            }
        }

        /// <summary>
        /// Round-end damage from debuffs, taken from each entry's value and amount type. HP scales
        /// from base HP; TotalHP, Damage and Poison scale from TempTotalHP; NowHP scales from
        /// current Hp; MP drains anger.
        /// </summary>
        private void ApplyAllDebuff()
        {
            if (bDead)
                return;

            foreach (var item in DeBuffMap)
            {
                switch (item.Key)
                {
                    case E_SkillKind_Target.HP:
                        {
                            int _damge = BattleHelper.TransferValueAmount(BaseInfo.BaseHP, item.Value.BuffValue, item.Value.eAmount);
                            UpdateHitPoint(_damge);
                        }
                        break;

                    case E_SkillKind_Target.TotalHP:
                        {
                            int _damge = BattleHelper.TransferValueAmount(TempTotalHP, item.Value.BuffValue, item.Value.eAmount);
                            UpdateHitPoint(_damge);
                        }
                        break;

                    case E_SkillKind_Target.NowHP:
                        {
                            int _damge = BattleHelper.TransferValueAmount(Hp, item.Value.BuffValue, item.Value.eAmount);
                            UpdateHitPoint(_damge);
                        }
                        break;

                    case E_SkillKind_Target.Damage:
                    case E_SkillKind_Target.Poison:
                        {
                            int _damge = BattleHelper.TransferValueAmount(TempTotalHP, item.Value.BuffValue, item.Value.eAmount);
                            UpdateHitPoint(_damge);
                        }
                        break;

                    // Burn and Freeze are reduced by the matching resistance buff in percent,
                    // clamped to 0..100. 200 damage with 50 resistance becomes 100, and 100
                    // resistance removes it.
                    case E_SkillKind_Target.Burn:
                        {
                            int _damge = BattleHelper.TransferValueAmount(TempTotalHP, item.Value.BuffValue, item.Value.eAmount);
                            if (IsBuffExist(E_SkillKind_Target.AntiFire))
                            {
                                SkillBuff _resist = BuffMap[E_SkillKind_Target.AntiFire];
                                _damge = Mathf.FloorToInt(_damge * (1 - Mathf.Clamp(_resist.BuffValue, 0, 100) / 100.0f));
                            }
                            UpdateHitPoint(_damge);
                        }
                        break;

                    case E_SkillKind_Target.Freeze:
                        {
                            int _damge = BattleHelper.TransferValueAmount(TempTotalHP, item.Value.BuffValue, item.Value.eAmount);
                            if (IsBuffExist(E_SkillKind_Target.AntiIce))
                            {
                                SkillBuff _resist = BuffMap[E_SkillKind_Target.AntiIce];
                                _damge = Mathf.FloorToInt(_damge * (1 - Mathf.Clamp(_resist.BuffValue, 0, 100) / 100.0f));
                            }
                            UpdateHitPoint(_damge);
                        }
                        break;

                    case E_SkillKind_Target.MP:
                        {
                            int addMp = BattleHelper.TransferValueAmount(MpSpeed, item.Value.BuffValue, item.Value.eAmount);
                            AddAngryValue(-addMp);
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Round-end heals and anger gains from buffs. They go through the healing path of
        /// UpdateHitPoint, so heals are capped at the missing HP.
        /// </summary>
        private void ApplyAllBuff()
        {
            if (bDead)
                return;

            foreach (var item in BuffMap)
            {
                switch (item.Key)
                {
                    case E_SkillKind_Target.HP:
                        {
                            int _heal = BattleHelper.TransferValueAmount(BaseInfo.BaseHP, item.Value.BuffValue, item.Value.eAmount);
                            UpdateHitPoint(-_heal, true);
                        }
                        break;

                    case E_SkillKind_Target.TotalHP:
                        {
                            int _heal = BattleHelper.TransferValueAmount(TempTotalHP, item.Value.BuffValue, item.Value.eAmount);
                            UpdateHitPoint(-_heal, true);
                        }
                        break;

                    case E_SkillKind_Target.NowHP:
                        {
                            int _heal = BattleHelper.TransferValueAmount(Hp, item.Value.BuffValue, item.Value.eAmount);
                            UpdateHitPoint(-_heal, true);
                        }
                        break;

                    case E_SkillKind_Target.MP:
                        {
                            int addMp = BattleHelper.TransferValueAmount(MpSpeed, item.Value.BuffValue, item.Value.eAmount);
                            AddAngryValue(addMp);
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Only the presence of a key decides these checks, whatever value the entry holds.
        /// </summary>
        public bool IsBuffExist(E_SkillKind_Target eType)
        {
            return BuffMap.ContainsKey(eType);
        }

        public bool IsDebuffExist(E_SkillKind_Target eType)
        {
            return DeBuffMap.ContainsKey(eType);
        }

        /// <summary>
        /// Sets or clears the queued anger skill directly, without the checks or anger cost of
        /// LaunchActiveSkill. Setting it shows the skill-ready effect, and clearing it leaves the
        /// effect as it is.
        /// </summary>
        public void SetSkillAttack(bool bSet)
        {
            bSkillAtk = bSet;
            if (bSet)
            {
                SetSkillReady(true);
            }
        }

        public Transform GetTransform()
        {
            return MyTransform;
        }

        /// <summary>
        /// Looks for the first AI entry that matches this timing, has uses left, passes its chance
        /// roll and meets its launch condition, then applies it and spends one use. Non-Permanent
        /// entries fire their skills at once. Permanent entries only record a skill for OnAttack.
        /// </summary>
        public void ApplyEnemyAI(E_LaunchTiming eTiming, FighterCommander inFighter = null, int inDamage = 0)
        {
            // The module is reset first, so OnAttack sees IsLaunched false when nothing fires or
            // Imprison blocks the AI.
            TempAIModule.Init();

            if (DeBuffMap.ContainsKey(E_SkillKind_Target.Imprison))
            {
                return;
            }

            for (int i = 0; i < AIInfo.AIList.Count; i++)
            {
                //根據目前戰鬥情勢，找符合這次發動的設計條件
                if (AIInfo.AIList[i].LaunchCondition.Timing != eTiming)
                {
                    continue;
                }

                if (AIInfo.RemainTimes(i) <= 0)
                {
                    continue;
                }

                //判定機率
                if (!BattleHelper.RandomRange100(AIInfo.AIList[i].Chances))
                {
                    continue;
                }

                //判定條件是否符合發動技能的設計條件
                if (!BattleHelper.SkillConditionCheck(AIInfo.AIList[i].LaunchCondition, this, inFighter, inDamage))
                {
                    continue;
                }

                // A target comes either from a specific ID among the opponents or from a
                // parameter-based pick. UseSpecify records whether one was found.
                if (AIInfo.AIList[i].LaunchCondition.Detail == E_LaunchDetail.SpecificTarget && AIInfo.AIList[i].LaunchSpecificTarget)
                {
                    TempAIModule.SpecifyTarget = BattleHelper.GetTargetWithSpecificID(AIInfo.AIList[i].LaunchCondition._DetailTargetID, EnemyList);
                    TempAIModule.UseSpecify = TempAIModule.SpecifyTarget != null ? true : false;
                }
                else if (AIInfo.AIList[i].LaunchCondition.Detail == E_LaunchDetail.Target || AIInfo.AIList[i].LaunchCondition.Detail == E_LaunchDetail.LaunchTarget)
                {
                    List<FighterCommander> targetList = BattleHelper.PickAvailableFighter(EnemyList);

                    TempAIModule.SpecifyTarget = BattleHelper.PickAIConditionTarget(targetList, AIInfo.AIList[i].LaunchCondition.TargetParameter);
                    TempAIModule.UseSpecify = TempAIModule.SpecifyTarget != null ? true : false;
                }

                if (AIInfo.AIList[i].LaunchCondition.Timing != E_LaunchTiming.Permanent)
                {
                    List<FighterCommander> _temp = null;

                    switch (AIInfo.AIList[i].LaunchMode)
                    {
                        // All runs every listed skill on its own targets and leaves LaunchSkill
                        // holding the last one.
                        case E_AISkillLaunchMode.All:
                            for (int j = 0; j < AIInfo.AIList[i].Skills.Count; j++)
                            {
                                int skillID = AIInfo.AIList[i].Skills[j];
                                TempAIModule.LaunchSkill = ManagerData.GameData.GetSkill(skillID);
                                _temp = SelectSkillTargets(TempAIModule.LaunchSkill.SkillRange, TempAIModule.LaunchSkill.SkillTarget, TempAIModule.SpecifyTarget);
                                BattleHelper.ProcessSkillEffect(ref TempAIModule.LaunchSkill, _temp, E_Property.None, null);
                            }

                            break;

                        case E_AISkillLaunchMode.RandomOne:
                            {
                                int _rand = UnityEngine.Random.Range(0, AIInfo.AIList[i].Skills.Count);
                                int skillID = AIInfo.AIList[i].Skills[_rand];
                                TempAIModule.LaunchSkill = ManagerData.GameData.GetSkill(skillID);
                                _temp = SelectSkillTargets(TempAIModule.LaunchSkill.SkillRange, TempAIModule.LaunchSkill.SkillTarget, TempAIModule.SpecifyTarget);
                                BattleHelper.ProcessSkillEffect(ref TempAIModule.LaunchSkill, _temp, E_Property.None, null);
                            }

                            break;

                        case E_AISkillLaunchMode.SequentialCycle:
                            // SequentialCycle takes the next index from the AI info's rotation.
                            int next = AIInfo.NextSkill(i);
                            int _skillID = AIInfo.AIList[i].Skills[next];
                            {
                                TempAIModule.LaunchSkill = ManagerData.GameData.GetSkill(_skillID);
                                _temp = SelectSkillTargets(TempAIModule.LaunchSkill.SkillRange, TempAIModule.LaunchSkill.SkillTarget, TempAIModule.SpecifyTarget);
                                BattleHelper.ProcessSkillEffect(ref TempAIModule.LaunchSkill, _temp, E_Property.None, null);
                            }
                            break;

                        default:
                            break;
                    }
                }
                else
                {
                    // For Permanent entries, All behaves like RandomOne. The chosen skill launches
                    // only if it is enabled.
                    int number = 0;
                    switch (AIInfo.AIList[i].LaunchMode)
                    {
                        case E_AISkillLaunchMode.All:
                        case E_AISkillLaunchMode.RandomOne:
                            number = UnityEngine.Random.Range(0, AIInfo.AIList[i].Skills.Count);
                            break;
                        case E_AISkillLaunchMode.SequentialCycle:
                            number = AIInfo.NextSkill(i);
                            break;
                        default:
                            number = 0;
                            break;
                    }
                    int skillID = AIInfo.AIList[i].Skills[number];
                    TempAIModule.LaunchSkill = ManagerData.GameData.GetSkill(skillID);
                    TempAIModule.IsLaunched = TempAIModule.LaunchSkill.Enable;
                    TempAIModule.IsSuperSkill = AIInfo.AIList[i].IsSuperSkill;
                }
                // A use is spent and the loop stops, so at most one entry applies per call.
                AIInfo.SpendOnce(i);

                //在判定條件全符合的情況下，依照發動方式決定要發動哪一個或多個技能
                //暫時只先開放一個
                break;
            }
        }

        /// <summary>
        /// Only a dead fighter that is not an empty slot can revive. Its buffs are cleared, its HP
        /// refilled and its anger emptied.
        /// </summary>
        public void Revive()
        {
            if (!bDead || IsEmpty)
                return;

            // bDead is cleared before healing because UpdateHitPoint ignores heals on the dead.
            // The full heal is silent, and Raise then plays before the resting animation.
            bDead = false;
            ClearAllBuff();
            SetDeadEffect(false);
            UpdateHitPoint(-TempTotalHP, true, false, false);
            AddAngryValue(-100);

            MyBehavior.PlayAction(E_Anim.Raise, RecoverNormalAnimation, false);

            BattleHelper.PlayEffectOnFighter(this, ManagerData.GameData.GetSkillKindDataPrefab(E_SkillKind_Target.Revive),
                ManagerData.GameData.GetSkillKindDataSpawn(E_SkillKind_Target.Revive), true);
        }

        /// <summary>
        /// Scales only x and y and records the factor for RefreshBound. Without a skeleton nothing
        /// happens.
        /// </summary>
        public void SetScale(float fscale)
        {
            if (SKAnim)
            {
                 SKAnim.transform.localScale = new Vector3(fscale, fscale, SKAnim.transform.localScale.z);

                 CharScale = fscale;
            }
        }
        /// <summary>
        /// Measures the skeleton mesh bounds, scaling them only when the factor is above 1, then
        /// resizes the attached effects. Without a mesh it returns early, leaving the old values.
        /// </summary>
        public void RefreshBound()
        {
            if (FighterMesh == null || FighterMesh.sharedMesh == null)
                return;

            float modifyScale = 1;
            if (CharScale > 1)
            {
                modifyScale = CharScale;
            }

            Vector3 _extents = FighterMesh.sharedMesh.bounds.extents * modifyScale;

            meshBoundX = _extents.x;
            meshBoundY = _extents.y;

            meshSizeY = FighterMesh.sharedMesh.bounds.max.y * modifyScale;
            meshSizeX = FighterMesh.sharedMesh.bounds.max.x * modifyScale;

            RefreshVfxScale();
        }
        /// <summary>
        /// Sizes effects from the mesh top and places the dead effect at half that height. The dead
        /// effect's sorting is matched to the skeleton renderer.
        /// </summary>
        public void RefreshVfxScale()
        {
            BattleHelper.UpdateSortingLayer(ApMaxVfx, this, true);
            BattleHelper.UpdateSortingLayer(SkillReadyVFX, this, true);

            Vector3 _vfxScale = BattleHelper.CalculateVfxScale(meshSizeY);

            if (ChargeVFX != null)
            {
                ChargeVFX.transform.localScale = _vfxScale;
            }

            if (DeadVfx != null)
            {
                DeadVfx.transform.localPosition = new Vector3(0f, meshSizeY / 2f, 0f);
                DeadVfx.transform.localScale = _vfxScale;

                VFXSortHelper helper = DeadVfx.GetComponent<VFXSortHelper>();
                if (helper != null)
                {
                    var render = SkeletonRenderer;
                    if (render != null)
                    {
                        helper.UpdateSortingLayer(render.sortingLayerName, render.sortingOrder, render.gameObject.layer);
                    }
                }
            }
        }

        public Renderer SkeletonRenderer { get { return _skComp;} }
        public SkeletonAnimation SkeletonAnim { get { return SKAnim; } }

        public float BoundX { get { return meshBoundX; } }
        public float BoundY { get { return meshBoundY; } }

        public float BoundSizeY { get { return meshSizeY; } }
        public float BoundSizeX { get { return meshSizeX; } }

        public float NowChargeTime { get { return curChargeTime; } }

        /// <summary>
        /// After the effect's travel time, the leader takes half the damage passed in, rounded up,
        /// with the attacker's critical flag, and gains anger as if hit.
        /// </summary>
        IEnumerator ProcessShareDamage(FighterCommander inFighter, int inDamage, float inDuration)
        {
            yield return new WaitForSeconds(inDuration);
            inFighter.UpdateHitPoint(Mathf.CeilToInt((float)inDamage / 2.0f), false, bCritical);
            inFighter.AddAngryValue(inFighter.MpSpeedPlusBuff);
        }
    }
}
