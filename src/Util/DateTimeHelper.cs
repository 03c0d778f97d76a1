using System;
using UnityEngine;

namespace Util
{
    /// <summary>
    /// Server clock and the time formats of the game. ServerTime is set from each server reply;
    /// DateTimeNow runs on from it with the game's clock, and is the local clock until the first
    /// reply.
    /// </summary>
    public static class DateTimeHelper
    {
        private static DateTime _serverTime;
        private static float _serverTimeAt;
        private static bool _hasServerTime;

        public static DateTime ServerTime
        {
            get { return _serverTime; }
            set
            {
                _serverTime = value;
                _serverTimeAt = Time.realtimeSinceStartup;
                _hasServerTime = true;
            }
        }

        public static DateTime DateTimeNow
        {
            get { return _hasServerTime ? _serverTime.AddSeconds(Time.realtimeSinceStartup - _serverTimeAt) : GetLocalTime(); }
        }

        public static DateTime GetLocalTime()
        {
            return DateTime.Now;
        }

        /// <summary>
        /// Today's local date as text, which GetDateTime reads back.
        /// </summary>
        public static string GetCurrentDate()
        {
            return GetLocalTime().ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// A date/time text as the server and GetCurrentDate write it; an empty or unreadable text
        /// (a missing field) gives DateTime.MinValue.
        /// </summary>
        public static DateTime GetDateTime(string inText)
        {
            DateTime result;
            DateTime.TryParse(inText, out result);
            return result;
        }

        /// <summary>
        /// A DateTime saved with DateTime.ToString().
        /// </summary>
        public static DateTime TimeStringToDate(string inText)
        {
            return GetDateTime(inText);
        }

        /// <summary>
        /// Milliseconds since 1970-01-01 UTC, as the server sends them, in local time. An empty text
        /// (a missing field) gives that epoch, a time long past.
        /// </summary>
        public static DateTime MsToDateTime(this string inMs)
        {
            long ms;
            long.TryParse(inMs, out ms);
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(ms).ToLocalTime();
        }

        /// <summary>
        /// "hh:mm:ss"; hours run past 24.
        /// </summary>
        public static string SecondsToTimeString(int inSeconds)
        {
            return string.Format("{0:00}:{1:00}:{2:00}", inSeconds / 3600, inSeconds / 60 % 60, inSeconds % 60);
        }

        /// <summary>
        /// "mm:ss"; minutes run past 60.
        /// </summary>
        public static string SecondsToMinuteString(int inSeconds)
        {
            return string.Format("{0:00}:{1:00}", inSeconds / 60, inSeconds % 60);
        }
    }
}
