/*
 * Keeps a shared game clock. The current time is a base DateTime plus the Unity Time.time seconds
 * elapsed since that base was captured, plus an adjustable offset, unless a frozen Unix time
 * overrides it. The base is captured either from SetBaseTime or, on first read, from the device
 * clock. Now and NowDevice turn the clock into Unix seconds through UnixTime, and the daily and
 * range checks compare against it. All state is static, so every caller sees the same clock.
 */
using UnityEngine;
using System;

namespace Amazing
{
    public static class TimeManager
    {
        public static void SetBaseTime(DateTime time)
        {
            // Later reads add Time.time minus this stored value: a base of 12:00:00 set at
            // Time.time 10 and read at 25 gives 12:00:15.
            _get_time = time;
            _time = Time.time;
        }

        public static void AddBaseTime(float time)
        {
            // Raising _time shrinks the elapsed term, so a positive value moves the computed time
            // back by that many seconds.
            _time += time;
        }

        public static void SetTimeOffset(float time_offs)
        {
            _time_offs = time_offs;
        }

        public static float GetTimeOffset()
        {
            return _time_offs;
        }

        /// <summary>
        /// 指定時間に時間を凍結させる
        /// </summary>
        public static void SetTimeFreeze(long time)
        {
            // Zero means not frozen, because GetNowDateTime only checks for a nonzero value.
            _freeze_time = time;
        }

        public static long GetTimeFreeze()
        {
            return _freeze_time;
        }

        public static long Now()
        {
            DateTime now = GetNowDateTime();
            return UnixTime.FromDateTime(now);
        }        
        
        /// <summary>
        /// 時間オフセットを足さない時間を取得する。
        /// 端末側の経過時間をサーバーから送られてきた時刻に足して計算する。
        /// きりのいい時刻から再開する時などに使用する。
        /// </summary>
        public static long NowDevice()
        {
            // This ignores both the freeze and the offset, using only the base plus elapsed
            // seconds.
            DateTime now = GetNowDateTimeNoTimeOffs();
            return UnixTime.FromDateTime(now);
        }

        public static TimeSpan DiffTime(DateTime a_start_time, DateTime a_end_time)
        {
            TimeSpan timeSpan = a_end_time - a_start_time;

            return timeSpan;
        }

        public static bool IsSameDaily(long time1, long time2)
        {
            DateTime dateTime1 = UnixTime.FromUnixTime(time1);
            DateTime dateTime2 = UnixTime.FromUnixTime(time2);

            return IsSameDaily(dateTime1, dateTime2);
        }

        public static bool IsSameDaily(DateTime dateTime1, DateTime dateTime2)
        {
            // Both times shift back by the interval before their dates are compared, so the day
            // boundary moves from midnight to that time of day.
            var interval = TimeSpan.Parse(Allavo.Core.Define.DAILY_INTERVAL_TIME);
            dateTime1 = dateTime1.Add(-interval);
            dateTime2 = dateTime2.Add(-interval);

            // Both strings come from the same culture's short date format, so equal dates give
            // equal strings.
            if (dateTime1.ToShortDateString() == dateTime2.ToShortDateString())
            {
                return true;
            }

            return false;
        }

        public static DateTime GetNowDateTime()
        {
            // A freeze wins over the base, the elapsed time and the offset.
            if( _freeze_time != 0 )
            {
                DateTime ret = UnixTime.FromUnixTime(_freeze_time);
                return ret;
            }

            // -1 marks that no base exists yet, so the first read pins the device clock at the
            // current Time.time.
            if (_time == -1)
            {
                _get_time = DateTime.Now;
                _time = Time.time;
            }

            DateTime t = _get_time.AddSeconds(Time.time - _time);
            t = t.AddSeconds(_time_offs);

            return t;
        }

        private static DateTime GetNowDateTimeNoTimeOffs()
        {
            if (_time == -1)
            {
                _get_time = DateTime.Now;
                _time = Time.time;
            }

            DateTime t = _get_time.AddSeconds(Time.time - _time);

            return t;
        }

        public static TimeFormatter.TimeZone GetTimeZone()
        {
            return TimeFormatter.GetTimeZone(GetNowDateTime());
        }

        public static int GetWeekNumber(DateTime dateTime)
        {
            DayOfWeek week = dateTime.DayOfWeek;
            int weekNumber = (int)week;
            return weekNumber;
        }

        public static TimeFormatter.Season GetSeason()
        {
            return TimeFormatter.GetSeason(GetNowDateTime());
        }

        // 時間が範囲内で有るか判定する
        public static bool IsBetween(DateTime startDate, DateTime endDate, DateTime checkDate)
        {
            double start = TimeFormatter.DateTimeSumSecond(startDate);
            double end = TimeFormatter.DateTimeSumSecond(endDate);
            double check = TimeFormatter.DateTimeSumSecond(checkDate);
            
            // A bound whose summed seconds are zero or less counts as open, so a zero start with a
            // later end accepts any check before that end.
            bool bflag = start <= check || start <= 0;
            bool eflag = end >= check || end <= 0;
            bool ret = bflag && eflag;
            return ret;
        }

        // 時間文字列が範囲内で有るか判定する
        // checkTime時刻文字列。指定しない場合は現在時刻
        public static bool IsTimeOfBetween(string startTime, string endTime, string checkTime = "")
        {
            var check = GetNowDateTime();
            // With no checkTime, the current game time is used, including any freeze and offset.
            if (!string.IsNullOrEmpty(checkTime)) check = TimeFormatter.String2DateTime(checkTime);

            var start = TimeFormatter.String2DateTime(startTime);
            var end = TimeFormatter.String2DateTime(endTime);
            return IsBetween(start, end, check);
        }

        // 時間が範囲内で有るか判定する
        // checkTime時刻文字列。指定しない場合は現在時刻
        public static bool IsTimeOfBetween(long startTime, long endTime, string checkTime = "")
        {
            var check = GetNowDateTime();
            if (!string.IsNullOrEmpty(checkTime)) check = TimeFormatter.String2DateTime(checkTime);

            var start = UnixTime.FromUnixTime(startTime);
            var end = UnixTime.FromUnixTime(endTime);
            return IsBetween(start, end, check);
        }

        private static DateTime _get_time = new DateTime();
        // ゲーム内時刻のオフセット
        private static float _time_offs = 0.0f;
        /// <summary>
        /// -1 is the sentinel for "base not yet captured"; see GetNowDateTime.
        /// </summary>
        private static float _time = -1.0f;
        // 凍結中の時刻
        private static long _freeze_time = 0;
    }

    public static class UnixTime
    {
        /// <summary>
        /// The epoch is marked UTC so that subtracting it from ToUniversalTime results compares
        /// like with like.
        /// </summary>
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static long Now()
        {
            return UnixTime.FromDateTime(DateTime.UtcNow);
        }

        public static DateTime FromUnixTime(long unixTime)
        {
            // The result is converted to local time, so 0 gives 1970-01-01 00:00 UTC expressed in
            // the device's time zone.
            return UnixTime.UnixEpoch.AddSeconds((double)unixTime).ToLocalTime();
        }

        public static long FromDateTime(DateTime dateTime)
        {
            // The cast truncates fractional seconds toward zero. ToUniversalTime treats an
            // Unspecified kind as local time.
            return (long)(dateTime.ToUniversalTime() - UnixTime.UnixEpoch).TotalSeconds;
        }
    }
}
