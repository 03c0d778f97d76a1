/*
 * Plays a skill cut-in. Refresh shows the skill name and loads the fighter's profile picture into
 * the front and back images. It then restarts every child DOTween animation, waits until the
 * longest of them should have finished, and passes the fighter to the stored callback once. The
 * callback and fighter are held in fields from Refresh until the end of the wait.
 */
using DG.Tweening;
using ZalviMex;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UGui
{
    public class ActiveSkillPanel : BaseUiPanel
    {
        public const string Name = "UGuiPrefabs/SkillTransition";

        public Image CharacterFront;
        public Image CharacterBack;
        public Text TextSkillName;

        private Action<FighterCommander> mCallback;
        private FighterCommander mTempFighter;

        public void Refresh(FighterCommander inFighter, Action<FighterCommander> inCallback)
        {
            UIHelper.SetText(TextSkillName, inFighter.NowSkill.Name);

            mCallback = inCallback;
            mTempFighter = inFighter;

            ManagerBundle.GameBundle.GetSpriteAsync(inFighter.Sources.ProfilePic, E_BundleKind.Characters, 
                (Sprite outSprite) => 
            {
                // If no sprite comes back, the images keep what they showed before and the
                // animation still plays.
                if (outSprite != null) 
                {
                    CharacterFront.sprite = outSprite;
                    CharacterBack.sprite = outSprite;
                }

                Play();
            });
        }

        private void Play()
        {
            float dDelay = 0;

            var dTweenItems = this.gameObject.GetComponentsInChildren<DOTweenAnimation>();

            for (int i = 0; i < dTweenItems.Length; i++)
            {
                dTweenItems[i].DORestart();

                // The wait time is the largest delay plus duration, e.g. tweens of 0.2 + 0.5 and 0
                // + 0.6 give 0.7 seconds.
                float dDuration = dTweenItems[i].delay + dTweenItems[i].duration;

                if (dDelay < dDuration)
                {
                    dDelay = dDuration;
                }
            }

            StartCoroutine(ProcessPlay(dDelay));
        }

        IEnumerator ProcessPlay(float waitTime)
        {
            // Real time since startup ignores Time.timeScale, so the wait runs its full length
            // even when game time is slowed or paused.
            float startTime = Time.realtimeSinceStartup;

            while (Time.realtimeSinceStartup < (startTime + waitTime))
            {
                yield return new WaitForEndOfFrame();
            }

            if (mCallback != null)
            {
                mCallback(mTempFighter);
                // Clearing both fields stops a later finishing coroutine from firing the same
                // callback again.
                mCallback = null;
                mTempFighter = null;
            }
        }
    }
}
