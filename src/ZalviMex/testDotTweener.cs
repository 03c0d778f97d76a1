/*
 * Shows buttons that replay, rewind or pause every DOTween tween. Before a replay, RootObject and
 * the listed particle objects are restarted by toggling them off and on.
 */
using System.Collections.Generic;
using DG.Tweening;
using ZalviMex;
using UGui;
using UnityEngine;

namespace ZalviMex
{
    public class testDotTweener : MonoBehaviour
    {
        public GameObject RootObject;
        public List<GameObject> ParticleList;

        private void OnGUI()
        {
            int Size_X = Screen.width / 10;
            int Size_Y = Screen.height / 12;

            if (GUI.Button(new Rect(Screen.width - Size_X, 0, Size_X, Size_Y), "Play"))
            {
                Reset();
                UIHelper.SetActive(RootObject, false);
                UIHelper.SetActive(RootObject, true);
                // RestartAll acts on all DOTween tweens, not only those under RootObject.
                DOTween.RestartAll();
            }

            if (GUI.Button(new Rect(Screen.width - Size_X * 2, 0, Size_X, Size_Y), "Rewind"))
            {
                DOTween.RewindAll();
            }

            if (GUI.Button(new Rect(Screen.width - Size_X * 3, 0, Size_X, Size_Y), "Pause"))
            {
                DOTween.PauseAll();
            }
        }

        /// <summary>
        /// Unity also calls a MonoBehaviour's Reset in the editor when the component is added or
        /// reset. Null entries in ParticleList are skipped.
        /// </summary>
        private void Reset()
        {
            for (int i = 0; i < ParticleList.Count; ++i)
            {
                if (ParticleList[i] != null)
                {
                    ParticleList[i].SetActive(false);
                    ParticleList[i].SetActive(true);
                }
            }
        }
    }
}
