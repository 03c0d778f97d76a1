/*
 * Drives a fill image from a countdown to EndTime, calling Update→Refresh every frame while
 * active. Each setter stores the total span, end time and optional callback, activates the object
 * and refreshes at once; reaching zero fires the callback and deactivates the object.
 */
using UnityEngine;
using System;
using Util;

namespace UGui
{
	public class TimerProgressUI : MonoBehaviour
	{
		public enum E_FillType
		{
			FillUp,

			Countdwon,
		}

		public UnityEngine.UI.Image ImageProgress;

		public E_FillType FillType;


		public DateTime EndTime { get; protected set; }

		private Action _finishedCallback;

		/// <summary>
		/// Denominator of the fill ratio; the setters clamp it to at least 1, so the division never
		/// uses zero.
		/// </summary>
		private int MaxSeconds = 1;


		private void Update()
		{
			Refresh();
		}

		public void Refresh()
		{
			int leftSeconds = GetLeftSeconds();
			// Example: 30 seconds left of 120 gives 0.25; Countdwon shows 0.25, FillUp shows 0.75.
			float progress = Mathf.Clamp((float)leftSeconds / (float)MaxSeconds, 0.0f, 1.0f);

			if (FillType == E_FillType.FillUp)
			{
				progress = 1.0f - progress;
			}

			if (ImageProgress != null)
			{
				ImageProgress.fillAmount = progress;
			}

			if (leftSeconds <= 0)
			{
				if (_finishedCallback != null)
				{
					// Cleared right after invoking, so the callback runs once per countdown even
					// if Refresh is called again.
					_finishedCallback();
					_finishedCallback = null;
				}

				gameObject.SetActive(false);
			}
		}

		public int GetLeftSeconds()
		{
			// Rounds up, so 0.2 seconds left reads as 1 and zero appears only once EndTime is
			// reached.
			return (DateTimeHelper.DateTimeNow >= EndTime)
				? 0
				: Mathf.CeilToInt((float)(EndTime - DateTimeHelper.DateTimeNow).TotalSeconds);
		}

		public void SetCountdownSeconds(float inSecond, int inMaxSeconds, Action inFinishedCallback = null)
		{
			MaxSeconds = Mathf.Clamp(inMaxSeconds, 1, int.MaxValue);
			EndTime = DateTimeHelper.DateTimeNow.AddSeconds(inSecond);
			_finishedCallback = inFinishedCallback;
			// Activated before Refresh so Update resumes; an end time already passed deactivates
			// it again in the same call.
			gameObject.SetActive(true);

			Refresh();
		}

		public void SetCountdownDateTime(DateTime inDateTime, int inMaxSeconds, Action inFinishedCallback = null)
		{
			MaxSeconds = Mathf.Clamp(inMaxSeconds, 1, int.MaxValue);
			EndTime = inDateTime;
			_finishedCallback = inFinishedCallback;
			gameObject.SetActive(true);

			Refresh();
		}
	}
}
