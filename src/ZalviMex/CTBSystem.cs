/*
 * Runs turn-based battle flow as a state machine that FixedUpdate advances once per physics tick.
 * STARTROUND picks the round's slowest and next-to-act fighters and notifies everyone. PROGRESS
 * charges battle time until someone is ready. PICKTARGET serves queued little games first, then
 * launched active skills, then charged attackers. PERFORM idles until fighters report back through
 * the attack, dead and launch-skill events registered here. OnCompleteAttackPerform and
 * ReceiveLittleGameReturn choose between another PICKTARGET and ENDROUND, and ENDROUND ends the
 * game, ends the fight or starts another round.
 */
using UnityEngine;
using System.Collections.Generic;

using DG.Tweening;
using UGui;
using Util;

namespace ZalviMex
{
    [RequireComponent(typeof(GameBattleMode))]
    public class CTBSystem : MonoBehaviour
    {
        /// <summary>
        /// Blue is an alias for the player side.
        /// </summary>
        public static class E_BattleSide { public const E_Side Blue = E_Side.Player; }
        /// <summary>
        /// SetSystemStatus copies the current value into LastStatus before overwriting it, so the
        /// pair always holds the latest transition.
        /// </summary>
        public eBattleStatus SystemStatus;
        public eBattleStatus LastStatus;
        /// <summary>
        /// TotalRound is incremented on every STARTROUND pass and shown by the battle view.
        /// </summary>
        public int TotalRound;
        public int WaveRound;
        private GameBattleMode MyBattleMode;
        private BattleViewSystem MyBattleView;

        public List<FighterCommander> PlayerList;
        public List<FighterCommander> EnemyList;
        /// <summary>
        /// FIFO queue of fighters whose ChargeBattleTime reported ready; PickAttacker always serves
        /// index 0.
        /// </summary>
        public List<FighterCommander> AttackerList;
        /// <summary>
        /// The head entry stays queued while its little game runs so the start and end callbacks
        /// can read its type; ReceiveLittleGameReturn removes it.
        /// </summary>
        public List<baseSkill> LittleGameList;
        /// <summary>
        /// Filled by the launch-skill event and served before ordinary attackers; the same fighter
        /// can appear more than once.
        /// </summary>
        public List<FighterCommander> ActiveSkillList;
        public List<FighterCommander> ComboSkillList;
        /// <summary>
        /// Slowest fighter at round start; when its attack completes, the round ends.
        /// </summary>
        public FighterCommander EndRoundFighter;
        /// <summary>
        /// Fighter with the highest speed plus charge, which plays the charge animation; recomputed
        /// after every PickAttacker and when it dies.
        /// </summary>
        FighterCommander NextAttackFighter;
        /// <summary>
        /// Collected once in Start, so input objects created later are not included.
        /// </summary>
        FighterInputObject[] MyInputObjects;
        public LittleGamePanel LittleGameUI = null;
        /// <summary>
        /// Makes the tutorial message fire once, on the first completed enemy attack.
        /// </summary>
        private bool _isTutorialFirstAttackEnd = false;
        #region MonoFunction
        void OnDestroy()
        {
            MyBattleMode = null;
            MyBattleView = null;
            NextAttackFighter = null;
        }
        void Awake()
        {
            SystemStatus = eBattleStatus.WAITING;
            LastStatus = eBattleStatus.WAITING;
            MyBattleMode = GetComponent<GameBattleMode>();
            // BattleViewSystem must be on the same GameObject; FixedUpdate uses it as soon as the
            // status leaves WAITING.
            MyBattleView = GetComponent<BattleViewSystem>();

            PlayerList = new List<FighterCommander>();
            EnemyList = new List<FighterCommander>();
            AttackerList = new List<FighterCommander>();
            LittleGameList = new List<baseSkill>();
            EndRoundFighter = null;

            ActiveSkillList = new List<FighterCommander>();
            ComboSkillList = new List<FighterCommander>();
        }
        void Start()
        {
            TotalRound = WaveRound = 0;
            MyInputObjects = FindObjectsOfType<FighterInputObject>();

            // Showing then hiding the panel obtains its reference while keeping it off screen
            // until PickLittleGame shows it again.
            LittleGameUI = CanvasControl.Instance.ShowPanel<LittleGamePanel>("UGuiPrefabs/LittleGameUI/LittleGamePanel");
            CanvasControl.Instance.HidePanel<LittleGamePanel>();
            ActiveSignSymbol(false);
            ClearSignSymbol();
        }
        void FixedUpdate()
        {
            // Game over or pause freezes the whole machine, including charge progress.
            if (MyBattleMode.IsGameOver || MyBattleMode.IsPause)
                return;
            if (SystemStatus != eBattleStatus.WAITING)
                MyBattleView.UpdateItemProgress();

            switch (SystemStatus)
            {
                // Runs for exactly one tick, then hands over to PROGRESS.
                case eBattleStatus.STARTROUND:
                    TotalRound++;
                    MyBattleView.SetRoundText(TotalRound);
                    MyBattleView.PlaySettingButton(true);
                    UpdateInputObjects();
                    PickLastRoundFighter();
                    PickNextAttackFighter();
                    NotifyStartRound();
                    ActiveInputObjects(true);
                    MyBattleView.TrySupportItem();
                    SetSystemStatus(eBattleStatus.PROGRESS);
                    break;

                case eBattleStatus.PROGRESS:
                    // Any queued work moves to PICKTARGET; otherwise all fighters charge, and
                    // anyone who becomes ready is served on a later tick.
                    if (AttackerList.Count > 0 || LittleGameList.Count > 0 || ActiveSkillList.Count > 0)
                    {
                        SetSystemStatus(eBattleStatus.PICKTARGET);
                    }
                    else
                    {
                        UpdateProgress();
                    }
                    break;

                case eBattleStatus.PICKTARGET:
                    // Only one action starts per tick, in fixed priority: little game, then active
                    // skill, then attacker. With nothing queued, the machine returns to PROGRESS.
                    if (PickLittleGame())
                    {
                        SetSystemStatus(eBattleStatus.PERFORM);
                        return;
                    }

                    if (PickActiveSkill())
                    {
                        SetSystemStatus(eBattleStatus.PERFORM);
                        return;
                    }

                    if (PickAttacker())
                    {
                        SetSystemStatus(eBattleStatus.PERFORM);
                    }
                    else
                    {
                        SetSystemStatus(eBattleStatus.PROGRESS);
                    }
                    break;

                // Nothing happens here; the state changes only when a callback or an outside
                // caller sets another status.
                case eBattleStatus.PERFORM:
                    break;

                case eBattleStatus.ENDROUND:
                    NotifyEndRound();
                    ActiveInputObjects(false);
                    // The player wipe is checked first, so if both sides are empty the game ends
                    // as a loss.
                    if (PlayerList.Count == 0)
                    {
                        MyBattleMode.GameEnd(false);
                    }
                    else if (EnemyList.Count == 0)
                    {
                        MyBattleMode.EndFighting();
                    }
                    else
                    {
                        SetSystemStatus(eBattleStatus.STARTROUND);
                    }
                    break;

                // Idle until SetSystemStatus is called; ExitSystem parks the system here.
                case eBattleStatus.WAITING:
                default:
                    break;

            }
        }
        #endregion

        #region Main Function
        private void UpdateProgress()
        {
            UpdateProgress(PlayerList);
            UpdateProgress(EnemyList);
        }
        /// <summary>
        /// List order decides queue order, so on the same tick players are queued ahead of enemies.
        /// </summary>
        private void UpdateProgress(List<FighterCommander> inList)
        {
            for (int i = 0; i < inList.Count; i++)
            {
                if (inList[i].ChargeBattleTime())
                {
                    AddAttackerList(inList[i]);
                }
            }
        }
        /// <summary>
        /// Order matters: the info UI is hidden, the head attacker starts on the currently selected
        /// target, the highlight is hidden only if that attacker is the selection, then it is
        /// dequeued and the next-to-act fighter is recomputed.
        /// </summary>
        private bool PickAttacker()
        {
            if (AttackerList.Count > 0)
            {
                MyBattleView.ShowFighterInfoUI(AttackerList[0], false);
                AttackerList[0].OnAttack(FighterInputObject.GetSelectFighter());
                ShowHighlight(false, AttackerList[0]);
                LeaderSkillSystem.Instance.OnAttackStart(AttackerList[0]);
                RemoveAttackerList(AttackerList[0]);
                PickNextAttackFighter();
                return true;
            }
            return false;
        }
        /// <summary>
        /// Finds the minimum MySpeedPlusBuff. Because of &gt;=, a later fighter wins ties: a player
        /// and an enemy both at speed 5 yields the enemy. With both lists empty the result is null.
        /// </summary>
        private void PickLastRoundFighter()
        {
            EndRoundFighter = null;
            int min = int.MaxValue;
            int tmp;
            for (int i = 0; i < PlayerList.Count; i++)
            {
                tmp = PlayerList[i].MySpeedPlusBuff;
                if (min >= tmp)
                {
                    min = tmp;
                    EndRoundFighter = PlayerList[i];
                }
            }
            for (int i = 0; i < EnemyList.Count; i++)
            {
                tmp = EnemyList[i].MySpeedPlusBuff;
                if (min >= tmp)
                {
                    min = tmp;
                    EndRoundFighter = EnemyList[i];
                }
            }
        }
        /// <summary>
        /// Scores speed plus truncated charge time, for example 10 + (int)3.7 = 13. The strict &lt;
        /// keeps the first fighter on ties, players before enemies. Because max starts at 0, if
        /// every score is 0 or less the result is null and no charge animation plays.
        /// </summary>
        private void PickNextAttackFighter()
        {
            NextAttackFighter = null;
            int max = 0;
            int tmp;
            for (int i = 0; i < PlayerList.Count; i++)
            {
                tmp = PlayerList[i].MySpeedPlusBuff + (int)PlayerList[i].NowChargeTime;
                if (max < tmp)
                {
                    max = tmp;
                    NextAttackFighter = PlayerList[i];
                }
            }
            for (int i = 0; i < EnemyList.Count; i++)
            {
                tmp = EnemyList[i].MySpeedPlusBuff + (int)EnemyList[i].NowChargeTime;
                if (max < tmp)
                {
                    max = tmp;
                    NextAttackFighter = EnemyList[i];
                }
            }

            // Play Charge
            if (NextAttackFighter != null)
            {
                NextAttackFighter.PlayChargeAction();
            }
        }
        /// <summary>
        /// Handles every registered fighter's attack-complete event and picks the next state.
        /// </summary>
        private void OnCompleteAttackPerform(FighterCommander inFighter)
        {
            if (!_isTutorialFirstAttackEnd && inFighter.MySide == E_Side.Enemy)
            {
                _isTutorialFirstAttackEnd = true;
                FrameworkManager.Instance.SendMessage("TutorialEnemyFirstAttack");
            }

            if (EnemyList.Count != 0 && PlayerList.Count != 0)
                MyBattleView.ShowFighterInfoUI(inFighter, true, 0.1f);
            // While any fighter is still attacking, the decision waits; the last one to finish
            // drives the transition.
            if (IsSomeOneAttacking())
                return;

            // A wiped side ends the round immediately, whoever the EndRoundFighter is.
            if (EnemyList.Count == 0 || PlayerList.Count == 0)
            {
                SetSystemStatus(eBattleStatus.ENDROUND);
                return;
            }

            ShowHighlight(true, inFighter);
            LeaderSkillSystem.Instance.OnAttackPerformEnd(inFighter);
            if (inFighter.MySide == E_Side.Player)
                MyBattleView.TrySupportItem();

            // The slowest fighter's attack closes the round unless it was flagged as a last-attack
            // skill or a combo; in those cases the round continues through PICKTARGET.
            if (inFighter == EndRoundFighter && !inFighter.IsLastAtkSkill && !inFighter.IsComboAtk)
            {
                SetSystemStatus(eBattleStatus.ENDROUND);
                return;
            }

            SetSystemStatus(eBattleStatus.PICKTARGET);
        }
        private void OnReceiveDeadEvent(FighterCommander inFighter)
        {
            // Removing first means the counts checked below already reflect this death.
            RemoveFighter(inFighter);
            MyBattleMode.PerformDropItem(inFighter);

            //玩家被殺光的時候切黑白畫面
            if (PlayerList.Count == 0)
            {
                MyBattleMode.MyBattleCam.PunchCamera(new Vector2(1.5f, 0.8f), 2f);
                MyBattleMode.MyBattleCam.GrayScale(true);
            }
            //怪物被殺光的時候, 有慢放過場表演
            if (EnemyList.Count == 0 && MyBattleMode.IsFinalWave())
            {
                // Drops time to 30% of the current scale; RewindSlowMotion later sets it to 1, not
                // to the earlier value.
                MyBattleMode.SetTimeScale(MyBattleMode.TimeScale * 0.3f, true, true);
                Invoke("RewindSlowMotion", 0.5f);
                if(!IsSomeOneAttacking())
                    MyBattleMode.MyBattleCam.PlayMovement(eCameraMovementType.FollowCharacter, inFighter.GetSkeletonTransform());
                MyBattleView.SetFighterInfoVisable(false);
                MyBattleView.ShowBattleUI(false);
            }


            if (inFighter.MySide == E_Side.Player)
                MyBattleView.Flash(E_Flash.Red);

            // Cached picks are recomputed when they refer to the dead fighter.
            if (inFighter == EndRoundFighter)
            {
                PickLastRoundFighter();
            }
            if (inFighter == NextAttackFighter)
            {
                PickNextAttackFighter();
            }

            ClearSignSymbol(inFighter);
        }
        private void RewindSlowMotion()
        {
            //解慢放
            MyBattleMode.SetTimeScale(1f, true, true);
        }
        private void NotifyStartRound()
        {
            for (int i = 0; i < PlayerList.Count; i++)
            {
                if (PlayerList[i].IsDead)
                    continue;
                PlayerList[i].OnStartRound();
            }
            for (int i = 0; i < EnemyList.Count; i++)
            {
                if (EnemyList[i].IsDead)
                    continue;
                EnemyList[i].OnStartRound();
            }
        }
        private void NotifyEndRound()
        {
            for (int i = 0; i < PlayerList.Count; i++)
            {
                if (PlayerList[i].IsDead)
                    continue;
                PlayerList[i].OnEndRound();
            }
            for (int i = 0; i < EnemyList.Count; i++)
            {
                if (EnemyList[i].IsDead)
                    continue;
                EnemyList[i].OnEndRound();
            }

            FighterCommander.ClearLastAttackFighter();
        }
        #endregion

        #region Core Function
        /// <summary>
        /// Performs no validation; setting the same status again still overwrites LastStatus.
        /// </summary>
        public void SetSystemStatus(eBattleStatus inStatus)
        {
            LastStatus = SystemStatus;
            SystemStatus = inStatus;
        }
        void AddAttackerList(FighterCommander inFighter)
        {
            AttackerList.Add(inFighter);
        }
        void RemoveAttackerList(FighterCommander inFighter)
        {
            AttackerList.Remove(inFighter);
        }
        public void ClearAttacker()
        {
            AttackerList.Clear();
        }
        /// <summary>
        /// Each fighter goes through RemoveEnemy so it also leaves the attacker and active-skill
        /// queues.
        /// </summary>
        public void ClearEnemyList(List<FighterCommander> inList)
        {
            for (int i = 0; i < inList.Count; i++)
            {
                RemoveEnemy(inList[i]);
            }
        }
        /// <summary>
        /// OnCompleteAttackPerform, reached through this hook, decides what follows each attack.
        /// </summary>
        public void RegisterOnAttackEvent(FighterCommander inFighter)
        {
            inFighter.AddOnAttackEvent(OnCompleteAttackPerform);
        }
        public void UnRegisterOnAttackEvent(FighterCommander inFighter)
        {
            inFighter.RemoveOnAttackEvent(OnCompleteAttackPerform);
        }
        public void RegisterOnDeadEvent(FighterCommander inFighter)
        {
            inFighter.AddOnDeadEvent(OnReceiveDeadEvent);
        }
        public void UnRegisterOnDeadEvent(FighterCommander inFighter)
        {
            inFighter.RemoveOnDeadEvent(OnReceiveDeadEvent);
        }
        public void RegisterOnLaunchSkillEvent(FighterCommander inFighter)
        {
            inFighter.AddLaunchSkillEvent(OnReceiveLaunchSkill);
        }
        public void UnRegisterOnLaunchSkillEvent(FighterCommander inFighter)
        {
            inFighter.RemoveLaunchSkillEvent(OnReceiveLaunchSkill);
        }

        /// <summary>
        /// List.Add accepts duplicates; unlike AddEnemy, no HUD update is made.
        /// </summary>
        public void AddPlayer(FighterCommander inFighter)
        {
            PlayerList.Add(inFighter);
        }
        /// <summary>
        /// Besides the roster, the fighter is dropped from both action queues so it cannot act
        /// after removal.
        /// </summary>
        public void RemovePlayer(FighterCommander inFighter)
        {
            PlayerList.Remove(inFighter);
            RemoveAttackerList(inFighter);
            RemoveActiveSkillList(inFighter);
        }
        public void AddEnemy(FighterCommander inFighter)
        {
            EnemyList.Add(inFighter);
            MyBattleView.UpdateFighterInfoHUD(inFighter);
        }
        public void RemoveEnemy(FighterCommander inFighter)
        {
            EnemyList.Remove(inFighter);
            RemoveAttackerList(inFighter);
            RemoveActiveSkillList(inFighter);
        }
        /// <summary>
        /// Any side other than Enemy is treated as a player.
        /// </summary>
        private void RemoveFighter(FighterCommander inFighter)
        {
            if (inFighter.MySide == E_Side.Enemy)
                RemoveEnemy(inFighter);
            else
                RemovePlayer(inFighter);
        }
        public void UpdateInputObjects()
        {
            for (int i = 0; i < MyInputObjects.Length; i++)
            {
                MyInputObjects[i].UpdateColliderSize();
                MyInputObjects[i].UpdateSignSize();
            }
        }
        public void ActiveInputObjects(bool bActive)
        {
            for (int i = 0; i < MyInputObjects.Length; i++)
            {
                MyInputObjects[i].ActiveCollider(bActive);
            }
        }
        public void ActiveSignSymbol(bool bActive)
        {
            for (int i = 0; i < MyInputObjects.Length; i++)
            {
                MyInputObjects[i].ActiveSignObject(bActive);
            }
        }
        public void ClearSignSymbol()
        {
            FighterInputObject.ClearSignTarget();
        }
        public void ClearSignSymbol(FighterCommander inFighter)
        {
            FighterInputObject.ClearSignTarget(inFighter);
        }
        public void ShowHighlight(bool bShow)
        {
            FighterInputObject.ShowSignSymbol(bShow);
        }
        public void ReceiveEmptyInput()
        {
            ClearSignSymbol();
        }
        /// <summary>
        /// The highlight only changes when the given fighter is the current selection.
        /// </summary>
        public void ShowHighlight(bool bShow, FighterCommander inFighter)
        {
            if (GetSelectFighter() == inFighter)
                FighterInputObject.ShowSignSymbol(bShow);
        }
        public FighterCommander GetSelectFighter()
        {
            return FighterInputObject.GetSelectFighter();
        }
        /// <summary>
        /// Disables input and parks the machine in WAITING, after which FixedUpdate only checks
        /// pause and game over.
        /// </summary>
        public void ExitSystem()
        {
            ActiveInputObjects(false);
            SetSystemStatus(eBattleStatus.WAITING);
        }
        /// <summary>
        /// Shows the panel again and starts the head little game with three callbacks. The battle
        /// UI is hidden, and the machine moves to PERFORM until ReceiveLittleGameReturn.
        /// </summary>
        private bool PickLittleGame()
        {
            if (LittleGameList.Count > 0)
            {
                LittleGameUI = CanvasControl.Instance.ShowPanel<LittleGamePanel>("UGuiPrefabs/LittleGameUI/LittleGamePanel");
                if (LittleGameUI != null)
                {
                    LittleGameUI.PlayGame(LittleGameList[0], ReceiveLittleGameStart,
                    ReceiveLittleGameEnd, ReceiveLittleGameReturn);
                }
                //隱藏戰鬥的UI, 做遊戲時想不被看見
                MyBattleView.ShowBattleUITween(false);
                MyBattleView.SetFighterInfoVisable(false);
                MyBattleView.ShowFighterInfoUI(false);
                if (LittleGameList.Count > 0)
                    MyBattleMode.ProcessLittleGameReady(LittleGameList[0].LittleGameType);
                return true;
            }
            return false;
        }
        private void ReceiveLittleGameStart()
        {
            // Relies on the head entry still being queued, which PickLittleGame guarantees.
            MyBattleMode.ProcessLittleGameStart(LittleGameList[0].LittleGameType);
        }
        private void ReceiveLittleGameEnd(eLittleGameResult inResult, int inValue)
        {
            MyBattleMode.ProcessLittleGameEnd(LittleGameList[0].LittleGameType, inResult, inValue);
        }
        /// <summary>
        /// Dequeues the finished game, then either ends the round on a wipe or restores the UI and
        /// returns to PICKTARGET for the next queued item.
        /// </summary>
        private void ReceiveLittleGameReturn()
        {
            if (LittleGameList.Count > 0)
                LittleGameList.RemoveAt(0);

            if (EnemyList.Count == 0 || PlayerList.Count == 0)
            {
                SetSystemStatus(eBattleStatus.ENDROUND);
                return;
            }

            MyBattleView.ShowBattleUITween(true);
            MyBattleView.SetFighterInfoVisable(true);
            MyBattleView.ShowFighterInfoUI(true);

            SetSystemStatus(eBattleStatus.PICKTARGET);
        }
        public void AddLittleGame(baseSkill inGame)
        {
            LittleGameList.Add(inGame);
        }
        public void ClearLittleGame()
        {
            LittleGameList.Clear();
        }
        public void OnReceiveLaunchSkill(FighterCommander inFighter)
        {
            AddActiveSkillList(inFighter);
        }
        void AddActiveSkillList(FighterCommander inFighter)
        {
            ActiveSkillList.Add(inFighter);
        }
        void RemoveActiveSkillList(FighterCommander inFighter)
        {
            ActiveSkillList.Remove(inFighter);
        }
        public void ClearLaunchSkill()
        {
            ActiveSkillList.Clear();
        }
        /// <summary>
        /// Like PickAttacker, but it skips the info UI, the leader-skill notification and the
        /// next-fighter recompute.
        /// </summary>
        private bool PickActiveSkill()
        {
            if (ActiveSkillList.Count > 0)
            {
                ActiveSkillList[0].OnAttack(FighterInputObject.GetSelectFighter());
                ShowHighlight(false, ActiveSkillList[0]);
                RemoveActiveSkillList(ActiveSkillList[0]);
                return true;
            }
            return false;
        }

        #endregion

        #region Tool Function
        /// <summary>
        /// ORs IsAttacking across both sides; with both lists empty it returns false.
        /// </summary>
        bool IsSomeOneAttacking()
        {
            bool bAnyonAttack = false;
            for (int i = 0; i < PlayerList.Count; i++)
            {
                bAnyonAttack |= PlayerList[i].IsAttacking;
            }
            for (int i = 0; i < EnemyList.Count; i++)
            {
                bAnyonAttack |= EnemyList[i].IsAttacking;
            }
            return bAnyonAttack;
        }
        #endregion
    }
}
