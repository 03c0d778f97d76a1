/*
 * Runs one timed mini-game round on top of the UI and tracks its state in eStatus. PlayGame picks
 * the mini-game panel by type, places it under this panel and gives it ReceiveGameEndEvent.
 * LetsPlayGame then runs the round in a fixed order: a countdown, GameStart, a per-frame wait
 * until the mini-game reports its end, a result phase, then return and hide. The caller's start,
 * end and return callbacks fire at those points. The public tap, time-bar, score and effect
 * helpers are called by the running mini-game, which receives this panel through GameInit.
 */
using DG.Tweening;
using Obrivel;
using System.Collections;
using UGui;
using UnityEngine;
using UnityEngine.UI;


namespace ZalviMex
{
    public class LittleGamePanel : BaseUiPanel
    {
        // Public
        public const string Name = "UGuiPrefabs/LittleGameUI/LittleGamePanel";
        /// <summary>
        /// Re-entry guard: true from PlayGame until ProcessReturn, so a PlayGame call during a
        /// round is ignored and its callbacks are dropped.
        /// </summary>
        public bool IsPlaying = false;
        public float GamePlayTime = 10f;
        public float GameEndingTime = 3f;
        /// <summary>
        /// Moves WAITING → PREPARE → PLAYING → ENDING → RETURN → WAITING over one round;
        /// LetsPlayGame polls it for ENDING.
        /// </summary>
        public eLittleGameStatus eStatus = eLittleGameStatus.WAITING;
        public GameObject ClickEffect;
        public GameObject TipPanelObject = null;
        public Image TipReadyImage;
        public Image TipGoImage;
        public UITweener TipReadyTween;
        public UITweener TipGoTween;
        public Image ScoreGoodImage;
        public Image ScoreGreatImage;
        public Image ScorePerfectImage;
        public LittleGameBase BaseGame;
        public BaseUiPanel BasePanel;
        // Time
        public Image TimeFrameImage;
        public Image TimeBarImage;
        public Image TimeClockImage;
        public Text HintText;
        /// <summary>
        /// These handles are kept so StopTimeBar can pause or kill them and the next PlayTimeBar
        /// can resume the hint pulse and clock blink instead of stacking new loops.
        /// </summary>
        Tween TimeBarTween;
        Tween HintTextTween;
        Tween ClockMoveTween;
        Tween ClockBlinkTween;
        // Count Down
        public GameObject CountDownAudio;
        public Image[] DotImage;
        public Image NumberImage;
        public Sprite ThreeSprite;
        public Sprite TwoSprite;
        public Sprite OneSprite;
        /// <summary>
        /// Stored by PlayGame and replaced on each round; each is null-checked before it is
        /// invoked.
        /// </summary>
        event DelegateLittleGameAction GameStartEvent;
        event DelegateLittleGameEnd GameEndEvent;
        event DelegateLittleGameAction GameReturnEvent;
        // BlackBG
        public Image BlackBGImage;
        public Canvas BlackBGCanvas;
        /// <summary>
        /// Filled in Start; PlayVfx(GameObject) returns null while either is still null.
        /// </summary>
        RectTransform CanvasTran = null;
        Camera UguiCamera = null;
        Canvas MyCanvas;
        // Tap
        public Image TapImage;
        public Image TapGhostImage;
        public UITweener TapTween;
        public TweenScale TapScaleTween;
        Tween TapFadeTween;
        Tween GhostScaleTween;
        Tween GhostFadeTweenl;
        public Sprite TapSprite;

        /// <summary>
        /// 播放小遊戲總入口
        /// </summary>
        /// <param name="inGame">技能</param>
        /// <param name="inStart">開始回調</param>
        /// <param name="inEnding">結束回調</param>
        /// <param name="inReturn">返回回調</param>
        public void PlayGame(baseSkill inGame, DelegateLittleGameAction inStart = null, DelegateLittleGameEnd inEnding = null, DelegateLittleGameAction inReturn = null)
        {
            // Uses the skill's cooldown time as the round's play time and its three AddFunc values
            // as the mini-game's parameters.
            PlayGame(inGame.LittleGameType, inGame.AddFunc.Value1, inGame.AddFunc.Value2, inGame.AddFunc.Value3, (float)(inGame.SkillCDTime), inStart, inEnding, inReturn);
        }

        public void PlayGame(E_AddFuncType eType, int inValueOne, int inValueTwo, int inValueTri, float inTime, DelegateLittleGameAction inStart = null, DelegateLittleGameEnd inEnding = null, DelegateLittleGameAction inReturn = null)
        {
            // A call during a running round returns here without touching state, so the round
            // already playing keeps its own callbacks.
            if (IsPlaying) return;
            // Clears the last round's tips, dots, score images, time bar and mini-game references
            // before new state is set.
            Reset();
            IsPlaying = true;
            GamePlayTime = inTime;
            this.GameStartEvent = inStart;
            this.GameEndEvent = inEnding;
            this.GameReturnEvent = inReturn;

            switch (eType)
            {
                case E_AddFuncType.HealingChich:
                    BasePanel = CanvasControl.Instance.ShowPanel<LittleGameChick>(LittleGameChick.Name);
                    break;

                case E_AddFuncType.Tangle:
                    BasePanel = CanvasControl.Instance.ShowPanel<LittleGameTangle>(LittleGameTangle.Name);
                    break;

                case E_AddFuncType.ScreamDuck:
                    BasePanel = CanvasControl.Instance.ShowPanel<LittleGameScreamDuck>(LittleGameScreamDuck.Name);
                    break;

                case E_AddFuncType.PropertyRoller:
                    BasePanel = CanvasControl.Instance.ShowPanel<LittleGameRoller>(LittleGameRoller.Name);
                    break;

                // An unlisted type falls back to the chick game rather than leaving BasePanel
                // unset.
                default:
                    BasePanel = CanvasControl.Instance.ShowPanel<LittleGameChick>(LittleGameChick.Name);
                    break;
            }

            if (BasePanel != null)
            {
                // Reparenting puts the mini-game under this panel, and its sort order is set two
                // below this panel so the overlay elements here draw above it.
                BasePanel.transform.SetParent(transform);
                BaseGame = BasePanel.GetComponent<LittleGameBase>();
                // ReceiveGameEndEvent is the mini-game's only way to end the round; until it is
                // called, LetsPlayGame keeps waiting.
                BaseGame.SetData(GamePlayTime, inValueOne, inValueTwo, inValueTri, ReceiveGameEndEvent);
                BaseGame.AddSortOrder(GetSortOrder() - 2);
            }
            else
            {
                // With no mini-game panel the round is abandoned: the return callback still fires
                // and this panel hides, but the start and end callbacks never run.
                ProcessReturn();
                return;
            }

            ShowBlackBG(true);
            BlackBGActive(true);
            // The black background shares the mini-game's sort order, two below this panel.
            BlackBGCanvas.sortingOrder = this.GetSortOrder() - 2;
            SetStatus(eLittleGameStatus.PREPARE);
            StartCoroutine(LetsPlayGame());
        }

        /// <summary>
        /// Drops the stored tweens, canvas references and caller callbacks, so none of them is held
        /// by this object after destruction.
        /// </summary>
        void OnDestroy()
        {
            TimeBarTween = null;
            HintTextTween = null;
            ClockMoveTween = null;
            ClockBlinkTween = null;
            CanvasTran = null;
            UguiCamera = null;
            TapFadeTween = null;
            GhostScaleTween = null;
            GhostFadeTweenl = null;
            this.GameStartEvent = null;
            this.GameEndEvent = null;
            this.GameReturnEvent = null;
        }

        protected virtual void Start()
        {
            // The UI camera and canvas rect are needed to turn touch or screen positions into
            // effect positions under the canvas.
            CanvasTran = CanvasControl.Instance.CanvasRect;
            UguiCamera = CanvasControl.Instance.gameObject.GetComponent<Canvas>().worldCamera;
        }

        /// <summary>
        /// reset啦
        /// </summary>
        void Reset()
        {
            // Each of these is an immediate disable except ShowTimeBar(false), which fades the
            // timer out over 0.2 seconds.
            SetTipGoActive(false);
            SetTipReadyActive(false);
            SetScoreImageActive(false);
            ShowTimeBar(false);
            SetDotActive(false);
            SetNumberActive(false);
            BasePanel = null;
            BaseGame = null;
            HintText.text = string.Empty;
        }

        IEnumerator LetsPlayGame()
        {
            // The countdown runs to completion before GameStart. It takes 0.5 + 3×0.2 + 3×1 + 0.5
            // = 4.6 seconds.
            yield return StartCoroutine(ProcessPrepare());
            ProcessPlaying();

            // Polls once per frame until ReceiveGameEndEvent sets ENDING.
            while (eStatus != eLittleGameStatus.ENDING)
            {
                yield return new WaitForEndOfFrame();
            }

            yield return StartCoroutine(ProcessEnding());
            ProcessReturn();
        }

        void SetStatus(eLittleGameStatus inType)
        {
            eStatus = inType;
        }

        IEnumerator ProcessPrepare()
        {
            // GameInit runs at the start of the countdown, so the mini-game can set itself up and
            // use this panel before it is started.
            SetTipReadyActive(true);
            PlayTipReady(true);
            BaseGame.GameInit(this);

            // 進場動畫
            yield return new WaitForSeconds(0.5f);

            // Lights dots 0, 1 and 2 one by one, 0.2 seconds apart.
            for (int i = 0; i < 3; i++)
            {
                SetDotActive(i, true);
                yield return new WaitForSeconds(0.2f);
            }

            SetNumberActive(true);

            // Shows 3, 2, 1 for one second each and plays the countdown sound on each number.
            for (int i = 3; i > 0; i--)
            {
                SetNumberImage(i);
                Singleton<AudioSingleton>.Instance.PlayPool(CountDownAudio, 0f);
                yield return new WaitForSeconds(1f);
            }

            SetNumberActive(false);
            SetDotActive(false);
            SetTipGoActive(true);
            PlayTipGo(true);
            Singleton<AudioSingleton>.Instance.PlayPool(CountDownAudio, 0f);
            // PLAYING is set here, before the last half second. An end reported by the mini-game
            // earlier in the countdown would be overwritten by this line.
            SetStatus(eLittleGameStatus.PLAYING);
            yield return new WaitForSeconds(0.5f);
            SetTipGoActive(false);
            SetTipReadyActive(false);
        }

        void ProcessPlaying()
        {
            // The mini-game starts first, then the caller's start callback fires.
            BaseGame.GameStart();

            if (GameStartEvent != null)
                GameStartEvent();
        }

        void ReceiveGameEndEvent()
        {
            // This only sets ENDING; LetsPlayGame picks it up on a later frame and runs
            // ProcessEnding.
            SetStatus(eLittleGameStatus.ENDING);
        }

        IEnumerator ProcessEnding()
        {
            // The result and value are read once here and passed to the end callback before any
            // result animation waits.
            eLittleGameResult eResult = BaseGame.GetResult();

            if (GameEndEvent != null)
                GameEndEvent(eResult, BaseGame.GetValue());

            ShowBlackBG(false);
            TapTweenPlay(false);
            TapFadePlay(false);
            // With bPlay false only the scale tween's enabled flag changes; the start scale and
            // duration are ignored.
            TapScalePlay(false, Vector3.one, 0);

            // Holds for GameEndingTime seconds (3 by default) so result feedback stays visible,
            // then hides all score images.
            yield return new WaitForSeconds(GameEndingTime);
            SetScoreImageActive(false);
            SetStatus(eLittleGameStatus.RETURN);
        }

        void ProcessReturn()
        {
            // IsPlaying is cleared before the return callback, so that callback may call PlayGame
            // to start a new round at once.
            IsPlaying = false;

            if (BaseGame != null)
                BaseGame.ClosePanel();

            if (GameReturnEvent != null)
                GameReturnEvent();

            // If the return callback started a new round, IsPlaying is true again and the panel
            // stays shown for it.
            if (!IsPlaying)
            {
                CanvasControl.Instance.HidePanel<LittleGamePanel>();
                SetStatus(eLittleGameStatus.WAITING);
            }
        }

        void PlayTipReady(bool bPlay)
        {
            if (TipReadyTween != null)
            {
                // Rewinding first makes every call replay the tween from its start.
                TipReadyTween.ResetToBeginning();
                TipReadyTween.Play(bPlay);
            }
        }

        void PlayTipGo(bool bPlay)
        {
            if (TipGoTween != null)
            {
                TipGoTween.ResetToBeginning();
                TipGoTween.Play(bPlay);
            }
        }

        void PlayScore(bool bPlay, Image inImage)
        {
            // bPlay is not read; every call plays the rise, stretch and fade at once over 1.5
            // seconds.
            if (inImage == null) return;
            Transform ImageTran = inImage.rectTransform;
            float inTime = 1.5f;
            inImage.enabled = true;
            ImageTran.localPosition = Vector3.zero;
            // SetRelative moves the image 150 units up from the zero position set just before.
            ImageTran.DOLocalMoveY(150f, inTime).SetRelative(true).SetEase(Ease.OutSine);
            // Scale
            ImageTran.localScale = new Vector3(0.95f, 0.3f, 1f);
            ImageTran.DOScale(Vector3.one, inTime).SetEase(Ease.OutQuart);
            // Fade
            inImage.color = Color.white;
            inImage.DOFade(0f, inTime).SetAutoKill(true).SetEase(Ease.InQuad);
        }

        void SetTipReadyActive(bool bActive)
        {
            TipReadyImage.enabled = bActive;
        }

        void SetTipGoActive(bool bActive)
        {
            TipGoImage.enabled = bActive;
        }

        void SetDotActive(bool bActive)
        {
            for (int i = 0, iMax = DotImage.Length; i < iMax; i++)
            {
                DotImage[i].enabled = bActive;
            }
        }

        void SetDotActive(int idx, bool bActive)
        {
            // An index at or past the array length is ignored.
            if (idx < DotImage.Length)
                DotImage[idx].enabled = bActive;
        }

        void SetNumberActive(bool bActive)
        {
            NumberImage.enabled = bActive;
        }

        void SetNumberImage(int number)
        {
            // Only 1, 2 and 3 have sprites; any other number leaves the current sprite shown.
            switch (number)
            {
                case 1:
                    NumberImage.sprite = OneSprite;
                    break;

                case 2:
                    NumberImage.sprite = TwoSprite;
                    break;

                case 3:
                    NumberImage.sprite = ThreeSprite;
                    break;

                default:
                    break;
            }
        }

        void SetScoreImageActive(bool bActive)
        {
            if (ScoreGoodImage != null)
                ScoreGoodImage.enabled = bActive;

            if (ScoreGreatImage != null)
                ScoreGreatImage.enabled = bActive;

            if (ScorePerfectImage != null)
                ScorePerfectImage.enabled = bActive;
        }

        public void PlayScore(eLittleGameResult eResult)
        {
            // Result values outside these four cases show no score image.
            switch (eResult)
            {
                case eLittleGameResult.Bad:
                    PlayScore(true, ScoreGoodImage);    // Bad 文字就不要給玩家看啦
                    break;

                case eLittleGameResult.Good:
                    PlayScore(true, ScoreGoodImage);
                    break;

                case eLittleGameResult.Great:
                    PlayScore(true, ScoreGreatImage);
                    break;

                case eLittleGameResult.Perfect:
                    PlayScore(true, ScorePerfectImage);
                    break;
            }
        }

        public Sprite GetScoreSprite(eLittleGameResult eResult)
        {
            // Uses the same result-to-image mapping as PlayScore, so Bad also yields the Good
            // sprite; a result outside the four cases returns null.
            Sprite SR = null;
            switch (eResult)
            {
                case eLittleGameResult.Bad:
                    SR = ScoreGoodImage.sprite;
                    break;

                case eLittleGameResult.Good:
                    SR = ScoreGoodImage.sprite;
                    break;

                case eLittleGameResult.Great:
                    SR = ScoreGreatImage.sprite;
                    break;

                case eLittleGameResult.Perfect:
                    SR = ScorePerfectImage.sprite;
                    break;
            }

            return SR;
        }

        #region LittleGame Operator
        public static string GetGameHintMessage(eLittleHintType inType)
        {
            // The message key is the enum name after a fixed prefix, e.g. eLittleHintType.None
            // looks up "LittleGame_None".
            return ManagerData.GameData.GetMessage("LittleGame_" + inType.ToString());
        }

        public void ShowTimeBar(bool bShow, eLittleHintType inType = eLittleHintType.None)
        {
            // Only showing refills the bar and moves the clock back to the left, so call this
            // before PlayTimeBar to drain from full.
            if (bShow)
            {
                SetGameHintMessage(inType);
                TimeBarImage.fillAmount = 1f;
                TimeClockImage.transform.localPosition = Vector3.zero;
            }

            // All four timer elements fade together to 1 or 0 over 0.2 seconds; hiding leaves the
            // text and fill as they were.
            float fAlpha = (bShow) ? 1 : 0f;
            TimeFrameImage.DOFade(fAlpha, 0.2f);
            TimeBarImage.DOFade(fAlpha, 0.2f);
            TimeClockImage.DOFade(fAlpha, 0.2f);
            HintText.DOFade(fAlpha, 0.2f);
        }

        public void SetGameHintMessage(eLittleHintType inType)
        {
            HintText.text = GetGameHintMessage(inType);
        }

        public void PlayTimeBar(float inTime, TweenCallback inCallback = null)
        {
            // Killing the old tween first keeps two tweens from writing fillAmount at once.
            if (TimeBarTween != null)
            {
                TimeBarTween.Pause();
                DOTween.Kill(TimeBarTween);
            }

            // Drains linearly from the current fill to 0.001 over inTime, then calls inCallback,
            // which is how a mini-game can learn its time is up.
            TimeBarTween = DOTween.To(() => TimeBarImage.fillAmount, x => TimeBarImage.fillAmount = x, 0.001f, inTime).OnComplete(inCallback).SetEase(Ease.Linear);

            // The looping hint pulse is created once and only resumed after StopTimeBar has paused
            // it.
            if (HintTextTween != null)
            {
                HintTextTween.Play();
            }
            else
            {
                HintTextTween = HintText.transform.DOScale(1.1f, 0.2f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.OutSine);
            }

            // The clock moves linearly to the bar's width over the same inTime, so it tracks the
            // draining edge.
            ClockMoveTween = TimeClockImage.transform.DOLocalMoveX(TimeBarImage.rectTransform.GetWidth(), inTime).SetEase(Ease.Linear);
            // Starts the clock blink at 70% of the time, e.g. inTime 10 gives 7 seconds. The call
            // is by method name, so renaming InvokeClockBlink breaks it.
            Invoke("InvokeClockBlink", inTime * 0.7f);
        }

        void InvokeClockBlink()
        {
            // Like the hint pulse, the blink loop is created once and resumed on later rounds.
            if (ClockBlinkTween == null)
            {
                ClockBlinkTween = TimeClockImage.DOFade(0.5f, 0.3f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.OutSine);
            }
            else
            {
                ClockBlinkTween.Play();
            }
        }

        public void StopTimeBar()
        {
            // The bar and clock tweens are killed, so they freeze where they are; the next
            // PlayTimeBar builds new ones.
            if (TimeBarTween != null)
            {
                TimeBarTween.Pause();
                DOTween.Kill(TimeBarTween);
            }
            if (HintTextTween != null)
            {
                // The looping tweens are only paused here, so later calls can resume them.
                HintTextTween.Pause();
            }
            if (ClockMoveTween != null)
            {
                ClockMoveTween.Pause();
                ClockMoveTween.Kill();
            }
            if (ClockBlinkTween != null)
            {
                ClockBlinkTween.Pause();
            }
            // Cancels the pending clock blink if the timer stops before the 70% mark; this also
            // cancels any other pending Invoke on this component.
            CancelInvoke();
        }
        #endregion

        public void PlayClickVfx()
        {
            PlayVfx(ClickEffect);
        }

        public GameObject PlayVfx(GameObject inVfx)
        {
            // Returns null before Start has run, or when no effect is given.
            if (UguiCamera == null || CanvasTran == null || inVfx == null)
            {
                return null;
            }

            Vector3 vfxPos;
            GameObject vfx = null;
            // With no active touch nothing spawns and null is returned. Otherwise the first touch
            // whose effect spawns wins, and later touches are skipped.
            foreach (var touch in Input.touches)
            {
                vfxPos = UguiCamera.ScreenToWorldPoint(touch.position);
                vfxPos.z += 1.0f;
                vfx = Singleton<VisualEffectSingleton>.Instance.Play(inVfx, vfxPos, Vector3.zero, true);
                if (vfx != null)
                {
                    // Keeps the world position while moving the effect under the canvas. The z
                    // offset of 1 was added to the camera-space conversion.
                    vfx.transform.SetParent(CanvasTran, true);
                    break;
                }
            }

            return vfx;
        }

        public void PlayVfx(GameObject inVfx, Vector3 screenPos)
        {
            if (inVfx == null)
            {
                return;
            }

            // Unlike the touch overload, this one does not check UguiCamera or CanvasTran first.
            Vector3 vfxPos = UguiCamera.ScreenToWorldPoint(screenPos);
            vfxPos.z += 1.0f;
            var vfx = Singleton<VisualEffectSingleton>.Instance.Play(inVfx, vfxPos, Vector3.zero, true);
            if (vfx != null)
            {
                // worldPositionStays is false here, so the effect's current position values are
                // applied as local coordinates under the canvas.
                vfx.transform.SetParent(CanvasTran, false);
            }
        }

        public void BlackBGActive(bool bActive)
        {
            BlackBGImage.enabled = bActive;
        }

        public void ShowBlackBG(bool bShow)
        {
            // Fades to half alpha when shown and to zero when hidden. The image stays enabled, so
            // the Image component is not turned off.
            BlackBGImage.DOFade(bShow ? 0.5f : 0f, 0.5f).SetEase(Ease.OutSine);
        }

        public void TapTweenPlay(bool bPlay)
        {
            // The enabled flag is set even when false, which halts the tweener; Play runs only
            // when starting.
            TapTween.enabled = bPlay;
            if (bPlay && TapTween != null)
            {
                TapTween.Play(bPlay);
            }
        }

        /// <summary>
        /// 復位：Tap旋轉
        /// </summary>
        public void TapRecoverRotation()
        {
            // Eases the tap image back to a 14-degree tilt over 0.2 seconds.
            TapImage.rectTransform.DOLocalRotate(new Vector3(0, 0, 14f), 0.2f);
        }

        public void ScoreImageFade()
        {
            // Completing the last ghost tweens snaps them to their end first, so they do not fight
            // the new ones over scale and color.
            if (GhostScaleTween != null)
            {
                GhostScaleTween.Complete();
            }

            if (GhostFadeTweenl != null)
            {
                GhostFadeTweenl.Complete();
            }
            // 殘影
            TapGhostImage.color = Color.white;
            TapGhostImage.rectTransform.localScale = Vector3.one;

            // The ghost grows from scale 1 to 3 and fades out over one second, starting from full
            // white.
            GhostScaleTween = TapGhostImage.rectTransform.DOScale(3f, 1f).SetEase(Ease.OutQuad);
            GhostFadeTweenl = TapGhostImage.DOFade(0f, 1f).SetEase(Ease.OutQuart);
        }

        /// <summary>
        /// Tap大小縮放
        /// </summary>
        /// <param name="inFrom">起始</param>
        /// <param name="inDuration">執行時間</param>
        public void TapScalePlay(bool bPlay, Vector3 inFrom, float inDuration)
        {
            TapScaleTween.enabled = bPlay;
            if (bPlay && TapScaleTween != null)
            {
                TapScaleTween.from = inFrom;
                // The target is 0.1 larger on each axis, e.g. from (1,1,1) to (1.1,1.1,1.1),
                // played from the start over inDuration.
                TapScaleTween.to = inFrom + Vector3.one * 0.1f;
                TapScaleTween.duration = inDuration;
                TapScaleTween.ResetToBeginning();
                TapScaleTween.Play(bPlay);
            }
        }

        public void TapFadePlay(bool bPlay)
        {
            // The previous fade is jumped to its end value before the new fade to 1 or 0 over one
            // second begins.
            if (TapFadeTween != null)
            {
                TapFadeTween.Complete();
            }

            TapFadeTween = TapImage.DOFade(bPlay ? 1f : 0f, 1f)
                .SetAutoKill(true)
                .SetEase(Ease.OutQuad);
        }

        public void SetTapImage(eLittleGameResult inResult, bool bInit = false)
        {
            SetTapImageActive(true);
            // In init mode only the tap image gets the default sprite and the ghost is left alone;
            // otherwise both show the score sprite, with Bad shown as Good.
            if (bInit)
            {
                TapImage.sprite = TapSprite;
                return;
            }

            Image GhostImg = TapGhostImage;
            Sprite FinnalSprite = GetScoreSprite(inResult);
            TapImage.sprite = FinnalSprite;
            GhostImg.sprite = FinnalSprite;
        }

        public void SetTapImageActive(bool bActive)
        {
            TapImage.enabled = bActive;
        }
    }
}
