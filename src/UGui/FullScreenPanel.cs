/*
 * Covers the screen with a colored image whose alpha is tweened with DOTween, either as a
 * fade-to-opaque-and-back sequence with callbacks or as a single one-way fade. The callback
 * overload runs a coroutine that makes the image opaque, runs the fade callback, clears the image,
 * runs the completion callback and then hides the panel.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace UGui
{
    public class FullScreenPanel : BaseUiPanel
    {
        public enum eFullScreenColor
        {
            Black,
            White,
            Red,
            Green,
            Blue,
            Yellow,
        }

        public const string Name = "UGuiPrefabs/FullScreenPanel";

        public Image MyImage;
        public EnumColor BgColor;

        private Action FadeCallback;
        private Action CompleteCallback;

        void OnDestroy()
        {
            FadeCallback = null;
            CompleteCallback = null;
        }

        public override void AfterOtherPanelShow()
        {
            // Moves the panel to the top whenever another panel is shown.
            transform.SetAsLastSibling();
            CanvasControl.Instance.ResortingPanel();
        }

        public void Play(float duration, Action inFading = null, Action inComplete = null, eFullScreenColor inColor = eFullScreenColor.Black)
        {
            FadeCallback = inFading;
            CompleteCallback = inComplete;

            SetColor(inColor);

            // With duration 0.5 the screen is opaque at 0.5 s, when the fade callback runs, and
            // clear at 1.0 s; the first tween starts from the image's current alpha.
            StartCoroutine(ProcessFade(duration));
        }

        public void Play(bool bFadeIn, float duration, eFullScreenColor inColor = eFullScreenColor.Black)
        {
            SetColor(inColor);

            // Sets the starting alpha so the tween runs from 1 to 0 when fading in and from 0 to 1
            // otherwise; this overload never hides the panel.
            SetAlpha(bFadeIn ? 1.0f : 0.0f);
            FadeIn(bFadeIn, duration);
        }

        public void SetColor(eFullScreenColor inColor)
        {
            // The enum's numeric value is passed, so member order decides the value used.
            BgColor.SetColor((int)inColor);
        }

        public void SetAlpha(float alpha)
        {
            var color = MyImage.color;
            color.a = alpha;
            MyImage.color = color;
        }

        private IEnumerator ProcessFade(float duration)
        {
            FadeIn(false, duration);

            yield return new WaitForSeconds(duration);

            if (FadeCallback != null)
            {
                FadeCallback();
                // Each callback is cleared after running so it fires at most once.
                FadeCallback = null;
            }

            FadeIn(true, duration);

            yield return new WaitForSeconds(duration);

            if (CompleteCallback != null)
            {
                CompleteCallback();
                CompleteCallback = null;
            }

            CanvasControl.Instance.HidePanel<FullScreenPanel>();
        }

        private void FadeIn(bool fadeIn, float duration, Ease inEase = Ease.Linear)
        {
            // Negative durations are clamped to zero; fadeIn true tweens alpha to 0, revealing the
            // screen.
            duration = Mathf.Max(duration, 0);
            DOTween.ToAlpha(() => MyImage.color, x => MyImage.color = x, fadeIn ? 0.0f : 1.0f, duration).SetEase(inEase);
        }
    }
}
