using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace UGui
{
    /// <summary>
    /// A number on a Text that can count up or down to a new value instead of jumping to it.
    /// </summary>
    public class CountNumberUI : MonoBehaviour
    {
        public Text TextNumber;

        /// <summary>
        /// Seconds that UpdateNumber takes to reach the new value.
        /// </summary>
        public float Duration = 0.5f;

        private int _number;

        /// <summary>
        /// Shows inNumber at once and stops a running count.
        /// </summary>
        public void SetNumber(int inNumber)
        {
            StopAllCoroutines();
            _number = inNumber;
            UIHelper.SetText(TextNumber, inNumber.ToString());
        }

        /// <summary>
        /// Counts from the number shown to inNumber over Duration; while the object is hidden the
        /// number is set at once.
        /// </summary>
        public void UpdateNumber(int inNumber)
        {
            if (!gameObject.activeInHierarchy)
            {
                SetNumber(inNumber);
                return;
            }
            StopAllCoroutines();
            StartCoroutine(ProcessCount(_number, inNumber));
        }

        private IEnumerator ProcessCount(int inFrom, int inTo)
        {
            for (float time = 0f; time < Duration; time += Time.deltaTime)
            {
                _number = Mathf.RoundToInt(Mathf.Lerp(inFrom, inTo, time / Duration));
                UIHelper.SetText(TextNumber, _number.ToString());
                yield return null;
            }
            SetNumber(inTo);
        }
    }
}
