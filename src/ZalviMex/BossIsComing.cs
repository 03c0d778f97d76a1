/*
 * Plays a boss-entrance overlay. Init loads the boss portrait and name art, resets the texts,
 * button, position and particles, then hides the panel. ShowBossHud activates the panel, starts
 * the tween, title particles and sound, stores a callback and runs a timed sequence that shakes
 * the panel, fades in the texts and enables the continue button. OnClickContinue plays thunder,
 * waits 1.5 s, hides the panel and runs the stored callback once. The continue prompt appears 3 s
 * after it is requested, together with a ping-pong tween on the boss.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using System.Collections;

namespace ZalviMex
{
    public class BossIsComing : UGui.BaseUiPanel
    {
        public const string Name = "UGuiPrefabs/BossIsComing";

        public CS_TweenPlayer BossTween;
        public Image BossImage;
        public RectTransform BossTran;
        public TweenPosition BossMoveTween;

        public ParticleSystemRenderer BossNameRenderer;
        public ParticleSystemRenderer BossTitleRenderer;
        public ParticleSystem Thunder;
        public ParticleSystem TitleParticle;
        public Text Slogan;
        public Text TitleText;

        public Button ContinueButton;
        public GameObject Continueobject;

        /// <summary>
        /// Set by Init from the character's DataID; CheckIsSameBoss compares against it.
        /// </summary>
        int BossID = 0;
        Transform MyTransform;
        /// <summary>
        /// Set by ShowBossHud, run and cleared by ProcessEnding, and dropped on destroy.
        /// </summary>
        Action EndEvent;

        void OnDestroy()
        {
            this.MyTransform = null;
            this.EndEvent = null;
        }
        void Start()
        {
            // ProcessPerform first uses this after a 1.2 s wait.
            MyTransform = transform;
        }

        public void Init(unitCharacter inChar, string inTalkText)
        {
            BossID = inChar.DataID;
            ManagerBundle.GameBundle.GetSpriteAsync(inChar.Picture, E_BundleKind.Characters, this.BossImage);
            BossNameRenderer.gameObject.SetActive(false);
            BossTitleRenderer.gameObject.SetActive(false);
            // The name renderers stay hidden until a non-null texture arrives, and then both share
            // it.
            StartCoroutine(ManagerBundle.GameBundle.GetTexture(inChar.ArtName, E_BundleKind.ArtNickName,
                (Texture callback) =>
                {
                    if (callback != null)
                    {
                        this.BossNameRenderer.material.mainTexture = this.BossTitleRenderer.material.mainTexture = callback;
                        this.BossNameRenderer.gameObject.SetActive(true);
                        this.BossTitleRenderer.gameObject.SetActive(true);
                    }
                }));

            Slogan.text = inTalkText;
            // The title line is the art title and the name, separated by a tab.
            TitleText.text = inChar.ArtTitle + "\t" + inChar.Name;
            Slogan.DOFade(0, 0);
            TitleText.DOFade(0, 0);
            SetContinueButtonActive(false);
            ResetBossImagePosition();
            TitleParticle.Stop();
            Thunder.Stop();

            // Init ends with the panel hidden; ShowBossHud makes it active again.
            UGui.CanvasControl.Instance.HidePanel<BossIsComing>();
        }

        /// <summary>
        /// 出現boss
        /// </summary>
        public void ShowBossHud(Action inCallback)
        {
            gameObject.SetActive(true);
            SetContinueButtonActive(false);

            BossTween.ResetAll(false);
            BossTween.PlayForward();

            TitleParticle.Play();
            // Thunder stays stopped until the continue click.
            Thunder.Stop();

            ShowContinueImage(false);

            // Replaces any earlier callback, so one that has not run yet is dropped.
            EndEvent = inCallback;

            //播放音效
            Obrivel.AudioSingleton.Instance.PlayPool(InfoSP.SfxBossName, 0);

            StartCoroutine(ProcessPerform());
        }

        /// <summary>
        /// Timeline from ShowBossHud, in seconds: shakes at 1.2 and 2.0, texts fade in from 2.5,
        /// and the button is enabled at 3.0. The prompt then appears at 6.0 through the 3 s Invoke.
        /// </summary>
        IEnumerator ProcessPerform()
        {
            yield return new WaitForSeconds(1.2f);
            MyTransform.DOPunchPosition(new Vector3(5, 5, 0), 0.3f, 30, 1f);

            yield return new WaitForSeconds(0.8f);
            MyTransform.DOPunchPosition(new Vector3(5, 5, 0), 0.3f, 30, 1f);

            yield return new WaitForSeconds(0.5f);
            Slogan.DOFade(1, 0.5f).SetEase(Ease.InSine);
            TitleText.DOFade(1, 0.5f).SetEase(Ease.InSine);
            TitleParticle.Pause();

            yield return new WaitForSeconds(0.5f);

            SetContinueButtonActive(true);
            ShowContinueImage();
        }

        public void OnClickContinue()
        {
            //播放音效
            Obrivel.AudioSingleton.Instance.PlayPool(InfoSP.SfxBossBoom, 0);

            // Disabling the button keeps a second click from starting another ending. Hiding the
            // prompt also cancels a pending LateShowContinue, and the ping-pong tween is stopped.
            SetContinueButtonActive(false);
            ShowContinueImage(false);
            BossPingPongTween(false);
            StartCoroutine(ProcessEnding());
        }

        IEnumerator ProcessEnding()
        {
            Thunder.Play();
            yield return new WaitForSeconds(1.5f);
            UGui.CanvasControl.Instance.HidePanel<BossIsComing>();
            if (EndEvent != null)
            {
                EndEvent();
                // Cleared after running, so the callback runs once.
                EndEvent = null;
            }
        }

        void SetContinueButtonActive(bool bActive)
        {
            ContinueButton.interactable = bActive;
        }

        public bool CheckIsSameBoss(int inID)
        {
            return (BossID == inID);
        }

        public void ShowContinueImage(bool bShow = true)
        {
            if (Continueobject == null)
                return;

            if (bShow)
            {
                // Invoke and CancelInvoke refer to LateShowContinue by name, so renaming that
                // method breaks the delay.
                Invoke("LateShowContinue", 3.0f);
            }
            else
            {
                CancelInvoke("LateShowContinue");
                Continueobject.SetActive(bShow);
            }
        }

        void LateShowContinue()
        {
            BossPingPongTween();
            if (Continueobject != null)
                Continueobject.SetActive(true);
        }

        public void BossPingPongTween(bool bPlay = true)
        {
            if (BossMoveTween == null)
                return;

            // Playing starts the tween, while stopping only disables the component.
            if (bPlay)
                BossMoveTween.Play(bPlay);
            else
                BossMoveTween.enabled = bPlay;
        }

        public void ResetBossImagePosition()
        {
            if (BossTran != null)
                BossTran.localPosition = Vector3.zero;
        }
    }
}
