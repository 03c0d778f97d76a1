using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace UGui
{
    /// <summary>
    /// The bubble talk: a speech bubble over the event object that started it. A random talk shows
    /// one line picked at random, any other talk shows its lines in order. Each line stays for
    /// LineTime seconds or until tapped; after the last one the talk ends.
    /// </summary>
    public class TalkBubbleUI : MonoBehaviour
    {
        public RectTransform BubbleRoot;
        public Text NameText;
        public Text TalkText;
        public float LineTime = 2.5f;
        /// <summary>
        /// Lifts the bubble above the object's feet, in world units.
        /// </summary>
        public Vector3 WorldOffset = new Vector3(0, 2f, 0);

        private Action onEnd;
        private bool skipLine;

        void OnDestroy()
        {
            onEnd = null;
        }

        public void Play(baseConversation inTalk, Action inCallback, Transform inEventObj)
        {
            StopAllCoroutines();
            onEnd = inCallback;
            if (inEventObj != null && BubbleRoot != null && Camera.main != null)
                BubbleRoot.position = Camera.main.WorldToScreenPoint(inEventObj.position + WorldOffset);
            StartCoroutine(PlayLines(inTalk));
        }

        public void OnNextClick()
        {
            skipLine = true;
        }

        IEnumerator PlayLines(baseConversation inTalk)
        {
            int count = inTalk.Talks != null ? inTalk.Talks.Count : 0;
            int first = 0;
            if (inTalk.IsRandomType && count > 0)
            {
                first = UnityEngine.Random.Range(0, count);
                count = first + 1;
            }

            for (int i = first; i < count; i++)
            {
                baseTalk line = inTalk.Talks[i];
                UIHelper.SetText(NameText, line.CharacterName);
                UIHelper.SetText(TalkText, line.ShowText);
                skipLine = false;
                float end = Time.time + LineTime;
                while (!skipLine && Time.time < end)
                    yield return null;
            }

            Action callback = onEnd;
            onEnd = null;
            if (callback != null) callback();
        }
    }
}
