using System;
using System.Collections;
using UnityEngine;

namespace UGui
{
    /// <summary>
    /// An effect that flies from where something was gained to this object (a counter in the
    /// header or dock), then calls back so the counter can update.
    /// </summary>
    public class FocusEffectUI : MonoBehaviour
    {
        public GameObject Effect;

        /// <summary>
        /// Seconds of the flight.
        /// </summary>
        public float Duration = 0.8f;

        /// <summary>
        /// Flies Effect from inWorldPos to this object; inCallback runs when it arrives, or at once
        /// while this object is hidden.
        /// </summary>
        public void Play(Vector3 inWorldPos, Action inCallback = null)
        {
            if (!gameObject.activeInHierarchy)
            {
                if (inCallback != null) inCallback();
                return;
            }
            StartCoroutine(ProcessPlay(inWorldPos, inCallback));
        }

        private IEnumerator ProcessPlay(Vector3 inWorldPos, Action inCallback)
        {
            UIHelper.SetActive(Effect, true);
            for (float time = 0f; time < Duration; time += Time.deltaTime)
            {
                Effect.transform.position = Vector3.Lerp(inWorldPos, transform.position, time / Duration);
                yield return null;
            }
            UIHelper.SetActive(Effect, false);
            if (inCallback != null) inCallback();
        }
    }
}
