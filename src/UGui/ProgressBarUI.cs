/*
 * Draws a progress bar by setting the Mask width to the value's share of the Bar width, and writes
 * value and maximum into the text with ProgressFormat. Setting Value or MaxValue redraws
 * immediately; ExecuteInEditMode makes Awake and Start run in the editor too, and Start draws once
 * only if no SetProgress call came first.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGui
{
    [ExecuteInEditMode]
    public class ProgressBarUI : MonoBehaviour
    {
        #region Inspector
        public Image Background;
        public Image Mask;
        public Image Bar;
        public Text  ProgressText;

        public string ProgressFormat = "{0}/{1}";

        public bool AllowOverMaxValue = false;
        #endregion

        #region propert
        private float _defaultWidth;

        private bool _initialized = false;

        public bool ShowProgeressText
        {
            get { return ProgressText != null && ProgressText.gameObject.activeSelf; }
            set
            {
                if(ProgressText == null)
                {
                    return;
                }
                ProgressText.gameObject.SetActive(value);
            }
        }

        private bool _showProgressText;

        private int _maxValue;

        public int MaxValue
        {
            get { return _maxValue; }
            set { _maxValue = value; SetProgress(_value,_maxValue); }
        }

        private int _value;
        public int Value
        {
            get { return _value; }
            set { _value = value; SetProgress(_value, _maxValue); }
        }
        #endregion

        #region Method
        void Awake()
        {
            _defaultWidth = Bar.rectTransform.GetWidth();
        }

        void Start()
        {
            if (!_initialized)
            {
                SetProgress(_value, _maxValue);
            }
        }

        public void SetProgress(float inValue, float inMaxValue)
        {
            // The float overload truncates toward zero, so 2.9 of 10.5 draws as 2 of 10.
            SetProgress((int)inValue, (int)inMaxValue);
        }

        public void SetProgress(int inValue,int inMaxValue)
        {
            // Bar width is re-read on each call so layout changes are picked up.
            _defaultWidth = Bar.rectTransform.GetWidth();

            _initialized = true;

            _maxValue = inMaxValue;
            // Unless AllowOverMaxValue, the value is clamped into 0 to max; the width ratio is
            // still capped at 1, e.g. 15 of 10 fills the bar yet the text reads 15/10.
            _value = AllowOverMaxValue ? inValue : Mathf.Clamp(inValue, 0, _maxValue);

            // A zero maximum empties the bar and leaves the text unchanged.
            if (_maxValue == 0)
            {
                Mask.rectTransform.SetWidth(0);
            }
            else
            {
                float wid = Mathf.Min(1, (float)_value/(float)_maxValue) * _defaultWidth;
                Mask.rectTransform.SetWidth(wid);
                if (ProgressText != null)
                {
                    ProgressText.text = string.Format(ProgressFormat, _value, MaxValue);
                }
            }
        }
        #endregion
    }
}
