/*
 * Runs the full-screen loading and scene-transition overlay. Refresh cancels any running work,
 * stores the new LoadingParam and starts ProcessRefresh. ProcessRefresh waits for
 * ProcessTransition to play the animator state for the requested transition. After an EnterScene
 * transition the panel closes. Otherwise the map panel is hidden and the loading widgets
 * (background, tips, bar, spinner) are switched on per the param flags. Callers then drive the
 * progress bar by calling ReSetBar once and then UpdateBar repeatedly.
 */
using ZalviMex;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

using Util;

namespace UGui
{
    public class LoadingPanel : BaseUiPanel
    {
        #region public field

        //For prefab path
        public const string Name = "UGuiPrefabs/LoadingPanel";

        //Loading slot
        public const string EnterState = "Enter";
        public const string LeaveState = "Leave";

        public const string BlackState = "Black";

        /// <summary>
        /// Seconds between tip swaps in ProcessTipRandom.
        /// </summary>
        public float TipRandomTime = 3.0f;

        #endregion //public field

        #region inspector field

        public Animator TransitionAnimator;

        public GameObject TransitionRoot;
        public GameObject LoadingRoot;

        public Image ImageLoadingBg;
        public GameObject TipsRoot;
        public GameObject LoadingAni;

        public Image ImageLoadBarBg;
        public Image ImageLoadBar;
        public Text TextLoadCount;
        public Text TextPercent;
        public Text TextMessage;
        public Image ImageIcon;
        public Text TextDescription;

        #endregion //inspector field

        #region property

        public int BarMax { get; protected set; }
        public int BarNow { get; protected set; }

        /// <summary>
        /// The getter creates a default LoadingParam on first read, so the callback properties
        /// below can be set before Refresh has ever run.
        /// </summary>
        public LoadingParam Param
        {
            get { return _param ?? (_param = new LoadingParam()); }
            protected set { _param = value; }
        }

        /// <summary>
        /// Forwards to the current Param. Refresh replaces Param with the caller's object, so a
        /// callback set here before Refresh is dropped unless inParam carries it too.
        /// </summary>
        public Action OnTransitionEnterDone
        {
            get { return Param.OnTransitionEnterDone; }
            set { Param.OnTransitionEnterDone = value; }
        }

        public Action OnTransitionLeaveDone
        {
            get { return Param.OnTransitionLeaveDone; }
            set { Param.OnTransitionLeaveDone = value; }
        }

        #endregion //property end

        #region public function

        /// <summary>
        /// Moving the panel to the last sibling draws it above panels shown later, then
        /// CanvasControl re-sorts all panels.
        /// </summary>
        public override void AfterOtherPanelShow()
        {
            transform.SetAsLastSibling();
            CanvasControl.Instance.ResortingPanel();
        }

        public void Refresh(LoadingParam inParam)
        {
            Debug.Log("Loading Refresh " + inParam.Transition + " " + gameObject.GetInstanceID());

            // Cancels a previous ProcessRefresh and the endless tip loop, so two refreshes never
            // run or animate at the same time.
            StopAllCoroutines();

            Param = inParam;
            StartCoroutine(ProcessRefresh());
        }

        #endregion //public function end

        #region protected function

        protected IEnumerator ProcessRefresh()
        {
            UIHelper.SetActive(LoadingRoot, false);

            // During the transition the background shows only on the sign-in scene. RefreshLoading
            // later overrides this with Param.ShowBackground.
            if (SceneHelper.CheckScene(E_Scene.SignIn))
                UIHelper.SetActive(ImageLoadingBg, true);
            else
                UIHelper.SetActive(ImageLoadingBg, false);


            // Runs the transition as a nested coroutine, so nothing below happens until it has
            // finished.
            yield return StartCoroutine(ProcessTransition());

            // EnterScene ends the overlay once its animation is done. Every other transition value
            // leaves the panel up as a loading screen.
            if (Param.Transition == ETransition.EnterScene)
                ClosePanel();
            else
            {
                CanvasControl.Instance.HidePanel<MapPanel>();

                RefreshLoading();
            }
        }
        protected IEnumerator ProcessTransition()
        {
            UIHelper.SetActive(TransitionRoot, true);

            // Enter and Leave wait for the animation to end and then fire their callbacks. Black
            // starts its state and returns at once, with no callback. Any other value hides the
            // transition root.
            switch (Param.Transition)
            {
                case ETransition.EnterScene:
                    {
                        Debug.Log("Play Enter Transition " + gameObject.GetInstanceID());
                        TransitionAnimator.Play(EnterState);
                        yield return StartCoroutine(AnimatorHelper.WaitAnimationEnd(TransitionAnimator));
                        if (Param.OnTransitionEnterDone != null)
                        {
                            Param.OnTransitionEnterDone();
                        }
                    }
                    break;
                case ETransition.LeaveScene:
                    {
                        Debug.Log("Play Leave Transition " + gameObject.GetInstanceID());
                        TransitionAnimator.Play(LeaveState);
                        yield return StartCoroutine(AnimatorHelper.WaitAnimationEnd(TransitionAnimator));
                        if (Param.OnTransitionLeaveDone != null)
                        {
                            Param.OnTransitionLeaveDone();
                        }
                    }
                    break;
                // Black does not wait, so ProcessRefresh goes straight on to RefreshLoading while
                // the black state is still playing.
                case ETransition.Black:
                    {
                        Debug.Log("Play Black transition");
                        TransitionAnimator.Play(BlackState);
                    }
                    break;
                // With no transition to play, the root is hidden so the animator's last frame does
                // not stay on screen.
                default:
                    UIHelper.SetActive(TransitionRoot, false);
                    break;
            }
        }
        #endregion //protected function end

        #region Loading


        protected void RefreshLoading()
        {
            // Each flag drives one widget, so a default LoadingParam gives whatever its default
            // flags say.
            UIHelper.SetActive(ImageLoadingBg, Param.ShowBackground);
            UIHelper.SetActive(TipsRoot, Param.ShowTips);
            UIHelper.SetActive(ImageLoadBarBg, Param.ShowLoadingBar);
            UIHelper.SetActive(LoadingRoot, Param.ShowLoading);
            UIHelper.SetActive(LoadingAni, Param.ShowLoadingAni);

            // The tip loop never ends by itself. It stops only through StopAllCoroutines in the
            // next Refresh or when the object is disabled.
            if (Param.ShowTips)
                StartCoroutine(ProcessTipRandom());
        }

        public void SetDescription(string inDesc)
        {
            UIHelper.SetText(TextDescription, inDesc);
            UIHelper.SetActive(TextDescription, true);
        }

        protected IEnumerator ProcessTipRandom()
        {
            // The first tip shows at once, then a new one appears every TipRandomTime seconds.
            while (true)
            {
                RanddomTip();

                yield return new WaitForSeconds(TipRandomTime);
            }
        }

        /// <summary>
        /// Uses activeSelf, so this stays true even when a parent object is inactive.
        /// </summary>
        public bool IsShow
        {
            get { return gameObject.activeSelf; }
        }

        public void HideTip()
        {
            UIHelper.SetActive(TipsRoot, false);
        }

        public void ShowTip()
        {
            UIHelper.SetActive(TipsRoot, true);
        }

        /// <summary>
        /// Fills the tip area from a random tip supplied by the game manager.
        /// </summary>
        public void RanddomTip()
        {
            unitTips tipInfo = ManagerMain.GameMain.GetRandomTip();

            // A tip without an icon keeps the previous icon instead of clearing it.
            if (tipInfo.IconSprite != null)
                UIHelper.SetSprite(ImageIcon, tipInfo.IconSprite);

            TextMessage.text = tipInfo.Info.TipInfo;

        }

        public void ShowBar()
        {
            UIHelper.SetActive(ImageLoadBarBg, true);
        }

        public void HideBar()
        {
            UIHelper.SetActive(ImageLoadBarBg, false);
            UIHelper.SetText(TextPercent, string.Empty);
        }

        /// <summary>
        /// Must be called before UpdateBar. It sets the mode, clears the count and shows 0%.
        /// </summary>
        public void ReSetBar(int inMax, eLoadingPercent inType = eLoadingPercent.OneByOne)
        {
            LoadingPercent = inType;

            // Forces the divisor to at least 1. For example, ReSetBar(0) gives BarMax 1, so
            // UpdateBar never divides by zero.
            if (inMax <= 0)
                inMax = 1;

            BarMax = inMax;
            BarNow = 0;
            ImageLoadBar.fillAmount = 0f;
            SetPercent(0);
            SetLoadCount();
        }

        public void UpdateBar(float inProgress = 0)
        {
            float inFillAmount = 0;

            // OneByOne treats each call as one finished step. With BarMax 4, the third call makes
            // BarNow 3 and the fill 0.75, shown as "75%".
            if (LoadingPercent == eLoadingPercent.OneByOne)
            {
                // Once BarNow has gone past BarMax, later calls change nothing. The call that
                // pushes it past gives a fill above 1, which the clamp below caps.
                if (BarNow > BarMax)
                    return;

                BarNow++;
                inFillAmount = (float)BarNow / (float)BarMax;
            }
            else
            {
                // In the other mode inProgress is an absolute amount out of BarMax and BarNow is
                // untouched. For example, BarMax 200 with inProgress 50 gives 0.25.
                inFillAmount = inProgress / BarMax;
            }

            // Keeps the fill and the percent text within 0–100% whatever the caller passes.
            inFillAmount = Mathf.Clamp01(inFillAmount);

            UIHelper.SetFillAmount(ImageLoadBar, inFillAmount);
            SetPercent(inFillAmount);
            SetLoadCount();
        }

        private eLoadingPercent LoadingPercent;
        /// <summary>
        /// Always writes an empty string, so the count text stays blank.
        /// </summary>
        private void SetLoadCount()
        {
            UIHelper.SetText(TextLoadCount, string.Empty);
        }

        /// <summary>
        /// Rounds up, so 0.333 becomes 33.3 and shows as "34%". Only an exact 0 shows "0%".
        /// </summary>
        public void SetPercent(float inValue)
        {
            UIHelper.SetText(TextPercent, string.Format("{0}%", (Mathf.CeilToInt(inValue * 100))));
        }
        #endregion //Loading end

        #region private function

        /// <summary>
        /// Reports false when there is no animator.
        /// </summary>
        public bool IsAnimationPlaying()
        {
            if (TransitionAnimator == null)
                return false;

            // Counts any state on layer 0 whose normalized time is above zero, or a blend in
            // progress, as playing.
            return TransitionAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0f || TransitionAnimator.IsInTransition(0);
        }
        #endregion //private function end

        #region private field

        private LoadingParam _param;
        #endregion //private field end
    }
}
