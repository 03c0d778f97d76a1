/*
 * Shows the time left until EndTime as hours, minutes and seconds in a text, refreshed every
 * frame. The text colour depends on how much time remains, using palette indices resolved through
 * ColorSetting. When time runs out the text is hidden and the optional callback runs once; unlike
 * the progress bar, the component itself stays active.
 */
using ZalviMex;
using UnityEngine;
using System;
using Util;

namespace UGui
{
	public class TimerUI : MonoBehaviour
	{
		public UnityEngine.UI.Text TextTimer;

		public ETimerKeep Keep = ETimerKeep.Hour;

		public bool UseDay;

		[TextColorMenu("")]
		public int ColorDayIndex;

		[TextColorMenu("")]
		public int ColorHourIndex;

		[TextColorMenu("")]
		public int ColorMinuteIndex;

		[TextColorMenu("")]
		public int ColorSecondIndex;


		/// <summary>
		/// Each colour property looks up its index in ColorSetting on every read, so palette
		/// changes apply on the next Refresh.
		/// </summary>
		public Color ColorDay
		{
			get { return ColorSetting.Instance.GetTextColor(ColorDayIndex); }
		}

		public Color ColorHour
		{
			get { return ColorSetting.Instance.GetTextColor(ColorHourIndex); }
		}

		public Color ColorMinute
		{
			get { return ColorSetting.Instance.GetTextColor(ColorMinuteIndex); }
		}

		public Color ColorSecond
		{
			get { return ColorSetting.Instance.GetTextColor(ColorSecondIndex); }
		}


		public DateTime EndTime { get; protected set; }
		
		private Action _finishedCallback;


		private void Update()
		{
			Refresh();
		}

		public void Refresh()
		{
			int leftSeconds = GetLeftSeconds();

			// Zero or less hides the text; Update keeps calling Refresh afterwards, but the
			// callback was cleared and does not run again.
			if (leftSeconds <= 0)
			{
				UIHelper.SetActive(TextTimer, false);

				if (_finishedCallback != null)
				{
					_finishedCallback();
					_finishedCallback = null;
				}
			}
			else
			{
				UIHelper.SetActive(TextTimer, true);

				// Hours are not wrapped at 24: 90061 seconds gives 25 hours, 1 minute, 1 second
				// and displays "25:01:01".
				int leftHours = leftSeconds / 3600;
				int leftMinutes = leftSeconds / 60 % 60;
				int leftSec = leftSeconds % 60;

				UIHelper.SetActive(TextTimer, true);
				string format = string.Empty;

				format = "{0:00}:{1:00}:{2:00}";
				UIHelper.SetText(TextTimer, string.Format(format, leftHours, leftMinutes, leftSec));

				// Picks the colour of the largest unit still remaining: 86400 or more uses the day
				// colour, 3600 the hour colour, 60 the minute colour, and 59 or less the second
				// colour.
				if (leftSeconds >= 86400)
				{
					UIHelper.SetColor(TextTimer, ColorDay);
				}
				else if (leftSeconds >= 3600)
				{
					UIHelper.SetColor(TextTimer, ColorHour);
				}
				else if (leftSeconds >= 60)
				{
					UIHelper.SetColor(TextTimer, ColorMinute);
				}
				else
				{
					UIHelper.SetColor(TextTimer, ColorSecond);
				}
			}
		}

		public int GetLeftSeconds()
		{
			// Rounds up, so any fraction of a second still counts as one whole second.
			return (DateTimeHelper.DateTimeNow >= EndTime)
				? 0
				: Mathf.CeilToInt((float)(EndTime - DateTimeHelper.DateTimeNow).TotalSeconds);
		}

		public void SetCountdownSeconds(float inSecond, Action inFinishedCallback = null)
		{
			// Only sets the end time and callback; the text becomes visible through the Refresh
			// that follows.
			EndTime = DateTimeHelper.DateTimeNow.AddSeconds(inSecond);
			_finishedCallback = inFinishedCallback;

			Refresh();
		}

		public void SetCountdownDateTime(DateTime inDateTime, Action inFinishedCallback = null)
		{
			EndTime = inDateTime;
			_finishedCallback = inFinishedCallback;

			Refresh();
		}
	}
}
