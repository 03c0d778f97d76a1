/*
 * Turns one tutorial table row into an on-screen or in-battle action, then reports back when that
 * action completes. A caller builds a processor with a flag and a row, then calls Execute with a
 * callback. Each subclass first lets the base Execute store that callback, then does its own step:
 * showing TutorialPanel or TalkPanel, starting or pausing a battle, filling the leader's anger
 * value, or saving progress. Finished runs either as the panel's completion callback or directly
 * inside Execute. It waits the row's WaitSec through TutorialManager when that is positive, then
 * hands Flag to the stored callback.
 */
using UnityEngine;
using System;

namespace Tutorial {
    public abstract class BaseTutorialProcessor {

        /// <summary>
        /// Set once by the constructor and passed to the finished callback, so the caller knows
        /// which tutorial line completed.
        /// </summary>
        protected E_TutorialFlag Flag                   = E_TutorialFlag.Main;
        /// <summary>
        /// Stays null until Execute runs; Finished checks it, so calling Finished before Execute
        /// only logs.
        /// </summary>
        protected Action<E_TutorialFlag> _finishedCallback = null;
        protected TutorialTableData _data               = null;

        /// <summary>
        /// inData is dereferenced for the log line, so a null row throws here in the constructor.
        /// </summary>
        protected BaseTutorialProcessor(E_TutorialFlag inFlag, TutorialTableData inData) {
            Flag = inFlag;
            Debug.Log("Tutorial[" + inData.Event + "] Create.");
            _data = inData;
        }

        /// <summary>
        /// 指派 教學任務
        /// </summary>
        public virtual void Execute(Action<E_TutorialFlag> inFinishedCallback) {
            Debug.Log("Tutorial(" + _data.Id + ") " 
                    + _data.Event + " execute.");
            // Stored before any subclass work, because several subclasses call Finished
            // synchronously inside their own Execute and Finished reads this field.
            _finishedCallback = inFinishedCallback;
        }

        /// <summary>
        /// 完成 教學任務
        /// </summary>
        protected virtual void Finished() {
            // With WaitSec 0 or below, the callback runs within this call. With WaitSec 2,
            // TutorialManager.WaitTime runs the lambda later, so the caller learns of completion
            // only after that delay.
            if (_data.WaitSec > 0) {
                Debug.Log("Tutorial(" + _data.Id + ") " 
                    + _data.Event + " wait " + _data.WaitSec
                    + " seconds.");
                Util.FrameworkManager.GetFramework<TutorialManager>().WaitTime(_data.WaitSec, () => {
                    Debug.Log("Tutorial(" + _data.Id + ") " 
                        + _data.Event + " finished.");
                    if (_finishedCallback != null) {
                        _finishedCallback(Flag);
                    }
                });
            }
            else {
                Debug.Log("Tutorial(" + _data.Id + ") " 
                    + _data.Event + " finished.");
                if (_finishedCallback != null) {
                    _finishedCallback(Flag);
                }
            }
        }

        /// <summary>
        /// 顯示 預設的TutorialPanel
        /// </summary>
        protected virtual void DefaultTutorialPanel() {
            // AutoHide rows hide the panel. Otherwise the panel is shown with a null finished
            // callback, so a click on it does not reach this processor; the battle processors that
            // use this call Finished themselves.
            if (_data.AutoHide) {
                UGui.CanvasControl.Instance.HidePanel<TutorialPanel>();
            } else {
                var panel = UGui.CanvasControl.Instance.ShowPanel<TutorialPanel>(
                    TutorialPanel.Name);
                panel.Refresh(_data, null);
            }
        }
    }

    /// <summary>
    /// Shows the row in TutorialPanel and hands Finished to the panel, which calls it when the step
    /// is clicked through.
    /// </summary>
    public class MessageTutorialProcessor : BaseTutorialProcessor {
        public MessageTutorialProcessor(E_TutorialFlag inFlag, TutorialTableData inData) 
            : base(inFlag, inData) { }

        public override void Execute(Action<E_TutorialFlag> inFinishedCallback) {
            base.Execute(inFinishedCallback);

            var panel = UGui.CanvasControl.Instance.ShowPanel<TutorialPanel>(
                    TutorialPanel.Name);
            // If ShowPanel returns null, Finished is never reached and the stored callback never
            // fires.
            if (panel != null) {
                panel.Refresh(_data, Finished);
            }
        }
    }

    /// <summary>
    /// Same flow as the message step; TutorialPanel.IsUsePanelControl decides from the row's Event
    /// whether the cloned target button or the full-screen PanelButton advances it.
    /// </summary>
    public class ButtonTutorialProcessor : BaseTutorialProcessor {
        public ButtonTutorialProcessor(E_TutorialFlag inFlag, TutorialTableData inData) 
            : base(inFlag, inData) { }

        public override void Execute(Action<E_TutorialFlag> inFinishedCallback) {
            base.Execute(inFinishedCallback);

            var panel = UGui.CanvasControl.Instance.ShowPanel<TutorialPanel>(
                    TutorialPanel.Name);
            if (panel != null) {
                panel.Refresh(_data, Finished);
            }
        }
    }

    /// <summary>
    /// Plays the talk script numbered by the row's IntParam in TalkPanel and finishes when the
    /// panel reports the talk is over.
    /// </summary>
    public class TalkTutorialProcessor : BaseTutorialProcessor {
        public TalkTutorialProcessor(E_TutorialFlag inFlag, TutorialTableData inData)
                : base(inFlag, inData) { }

        public override void Execute(Action<E_TutorialFlag> inFinishedCallback) {
            Debug.Log("Tutorial(" + _data.Id + ") " + "Talk("
                    + _data.IntParam + ") Execute");
            base.Execute(inFinishedCallback);

            var panel = UGui.CanvasControl.Instance.ShowPanel<UGui.TalkPanel>(
                    "UGuiPrefabs/TalkPanel");
            if (panel != null) {
                panel.Play(_data.IntParam, Finished);
            }
        }

        /// <summary>
        /// Adds a log line for the talk id, then defers to the base wait-and-callback logic.
        /// </summary>
        protected override void Finished() {
            Debug.Log("Tutorial(" + _data.Id + ") " + "Talk("
                    + _data.IntParam + ") Finished");
            base.Finished();
        }
    }

    public class RightRoomTutorialProcessor : BaseTutorialProcessor {
        public RightRoomTutorialProcessor(E_TutorialFlag inFlag, TutorialTableData inData) 
                : base(inFlag, inData) { }

        public override void Execute(Action<E_TutorialFlag> inFinishedCallback) {
            base.Execute(inFinishedCallback);

            var panel = UGui.CanvasControl.Instance.ShowPanel<TutorialPanel>(
                    TutorialPanel.Name);
            if (panel != null) {
                // Set before Refresh because ShowPanel runs this hook once and clears it, so the
                // finger slider appears only when the panel content is shown.
                panel.OnSamllUiShow = () => {
                    panel.SetFingerSlideActive(true);
                };
                panel.Refresh(_data, Finished);
            }
        }

        protected override void Finished () {
            // Snaps the main scroll view to index 1 before base.Finished, so the view has moved
            // before any WaitSec delay or callback.
            UGui.MainGameBasePanel.Instance.Scorll.SnapToIndex(1);
            base.Finished ();
        }
    }

    public class BattleStartTutorialProcessor : BaseTutorialProcessor {
        public BattleStartTutorialProcessor(E_TutorialFlag inFlag, TutorialTableData inData)
                : base(inFlag, inData) { }

        public override void Execute(Action<E_TutorialFlag> inFinishedCallback) {
            base.Execute(inFinishedCallback);

            // Fills the battle cache with the row's IntParam as the second argument, plays the
            // fight sound, seeds the begin cache with an empty JSONObject, and switches to the
            // battle scene.
            ManagerTempInfo.Temp.NewBattleCache.Setup(0, _data.IntParam, true, string.Empty);
            Singleton<Obrivel.AudioSingleton>.Instance.Play("SFX_UI_Fight", 0f);
            ManagerTempInfo.Temp.NewBattleCache.BattleBeginCache(new JSONObject());
            ManagerMain.GameMain.ChangeScene(E_Scene.MainBattle);

            // Called right after ChangeScene returns, with no panel to wait for.
            Finished();
        }
    }

    public class BattlePauseTutorialProcessor : BaseTutorialProcessor {
        public BattlePauseTutorialProcessor(E_TutorialFlag inFlag, TutorialTableData inData)
                : base(inFlag, inData) { }

        public override void Execute(Action<E_TutorialFlag> inFinishedCallback) {
            base.Execute(inFinishedCallback);

            DefaultTutorialPanel();
            // Only the first GameBattleMode found is paused. With no battle, only the panel
            // changes; Finished then runs at once, so the next row starts while the battle stays
            // paused.
            var battle = GameObject.FindObjectOfType<ZalviMex.GameBattleMode>();
            if (battle != null) {
                battle.IsPause = true;
            }

            Finished();
        }
    }

    public class BattleResumeTutorialProcessor : BaseTutorialProcessor {
        public BattleResumeTutorialProcessor(E_TutorialFlag inFlag, TutorialTableData inData)
                : base(inFlag, inData) { }

        public override void Execute(Action<E_TutorialFlag> inFinishedCallback) {
            base.Execute(inFinishedCallback);

            DefaultTutorialPanel();
            // Counterpart of the pause step: clears IsPause on the first GameBattleMode found,
            // then finishes immediately.
            var battle = GameObject.FindObjectOfType<ZalviMex.GameBattleMode>();
            if (battle != null) {
                battle.IsPause = false;
            }

            Finished();
        }
    }

    public class FighterTutorialProcessor : BaseTutorialProcessor {
        public FighterTutorialProcessor(E_TutorialFlag inFlag, TutorialTableData inData)
                : base(inFlag, inData) { }

        int _oldLayerId = 0;
        int _oldSortLayerId = 0;
        int _oldSortOrder = 0;
        /// <summary>
        /// Team leader captured in Execute and read in Finished, so the skill fires only after the
        /// panel step is clicked through.
        /// </summary>
        ZalviMex.FighterCommander _fighter = null;

        public override void Execute(Action<E_TutorialFlag> inFinishedCallback) {
            base.Execute(inFinishedCallback);

            var battle = GameObject.FindObjectOfType<ZalviMex.GameBattleMode>();
            if(battle != null) {
                // Stays null if no battle exists; Finished then skips the skill launch.
                _fighter = ZalviMex.BattleHelper.GetTeamLeader(battle.PlayerFighters);
            }

            var panel = UGui.CanvasControl.Instance.ShowPanel<TutorialPanel>(
                    TutorialPanel.Name);
            if (panel != null) {
                panel.Refresh(_data, Finished);
            }
        }

        protected override void Finished() {
            // Launches the leader's active skill before the base wait-and-callback logic, so the
            // skill starts as the step closes.
            if (_fighter != null) {
                _fighter.LaunchActiveSkill();
            }
            
            base.Finished();
        }
    }

    public class BattleFullApTutorialProcessor : BaseTutorialProcessor {
        public BattleFullApTutorialProcessor(E_TutorialFlag inFlag, TutorialTableData inData)
                : base(inFlag, inData) { }

        public override void Execute(Action<E_TutorialFlag> inFinishedCallback) {
            base.Execute(inFinishedCallback);

            var battle = GameObject.FindObjectOfType<ZalviMex.GameBattleMode>();
            if(battle != null) {
                var leader = ZalviMex.BattleHelper.GetTeamLeader(battle.PlayerFighters);
                // Adds 100 to the leader's anger value, passing false as the second argument; the
                // step then finishes at once.
                leader.AddAngryValue(100, false);
            }

            Finished();
        }
    }

    public class FinishTutorialProcessor : BaseTutorialProcessor {

        public FinishTutorialProcessor(E_TutorialFlag inFlag, TutorialTableData inData) 
            : base(inFlag, inData) { }

        public override void Execute(Action<E_TutorialFlag> inFinishedCallback) {
            base.Execute(inFinishedCallback);

            var tutoralManager = Util.FrameworkManager.GetFramework<TutorialManager>();

            // Marks the row's own Flag as done in local save data before the save request.
            // SaveFinsihed below receives the processor's Flag field instead.
            ManagerSave.Player.TutorialData.SetFlag(_data.Flag, true);
            tutoralManager.RequestSaveTutorial((inSuccess) => {
                // Only a successful save notifies the manager, hides the panel and calls Finished.
                // On failure, the callback never fires.
                if (inSuccess) {
                    tutoralManager.SaveFinsihed(Flag);

                    UGui.CanvasControl.Instance.HidePanel<TutorialPanel>();

                    Finished();
                }

                // Runs whether or not the save succeeded, for the Main tutorial line only.
                if (Flag == E_TutorialFlag.Main) {
                    MainGameEntry.CheckOpenDailyRewardPanel();
                }
            });
        }
    }
}
