/*
 * Supplies the game's idea of now and the date arithmetic built on it. GetNowDateTime returns the
 * frozen Unix time when a freeze is set, otherwise the device clock shifted by a seconds offset;
 * GetNowUnixTime, IsTimeOfBetween with a negative check time, GetTimeZone and GetSeason all read
 * through it, so changing the offset or freeze changes each of them. Daily boundaries come from
 * DAILY_INTERVAL_TIME parsed as a TimeSpan, and the next daily, weekly and monthly reset moments
 * are computed from a given time. Both settings live in static fields shared across the process.
 */
using System;
using System.Text;

namespace Amazing
{
    // ゲーム内時刻 (端末時刻 + デバッグ用オフセット、または凍結時刻)
    public static class TimeUtil
    {
        public static void SetTimeOffset(float timeOffset)
        {
            // The cast truncates toward zero, so 2.9 becomes 2 seconds and -1.5 becomes -1.
            _timeOffset = (long)timeOffset;
        }

        public static long GetTimeOffset()
        {
            return _timeOffset;
        }

        /// <summary>
        /// 指定時刻(UnixTime)に時間を凍結させる。0 で解除
        /// </summary>
        public static void SetTimeFreeze(long unixTime)
        {
            _timeFreeze = unixTime;
        }

        public static long GetTimeFreeze()
        {
            return _timeFreeze;
        }

        public static DateTimeOffset GetNowDateTime()
        {
            // Because 0 means no freeze, the clock cannot be frozen at Unix time 0 itself.
            if (_timeFreeze != 0)
            {
                // While frozen, the offset is ignored entirely.
                return ToDateTimeOffset(_timeFreeze);
            }
            // The offset is in seconds and added to the local clock, e.g. 3600 moves now one hour
            // ahead.
            return DateTimeOffset.Now.AddSeconds(_timeOffset);
        }

        public static long GetNowUnixTime()
        {
            return ToUnixTime(GetNowDateTime());
        }

        public static DateTimeOffset ToDateTimeOffset(long unixTime)
        {
            // ToLocalTime converts to the device's offset, which matters because GetDaily formats
            // the local calendar date.
            return DateTimeOffset.FromUnixTimeSeconds(unixTime).ToLocalTime();
        }

        public static DateTimeOffset ToDateTimeOffset(string time)
        {
            // DateTimeOffset.Parse throws on unreadable text, and a string without an offset is
            // taken as local time.
            return DateTimeOffset.Parse(time);
        }

        public static long ToUnixTime(DateTimeOffset dateTime)
        {
            return dateTime.ToUnixTimeSeconds();
        }

        // 日時文字列または UnixTime の文字列。空は 0
        public static long ToUnixTime(string time)
        {
            if (string.IsNullOrEmpty(time)) return 0;
            long unixTime;
            // Digits-only text such as "1000" is read directly as seconds; anything else goes
            // through DateTimeOffset.Parse.
            if (long.TryParse(time, out unixTime)) return unixTime;
            return ToUnixTime(ToDateTimeOffset(time));
        }

        // 時間が範囲内で有るか判定する。0 以下の開始・終了は無制限、checkTime が負なら現在時刻
        public static bool IsTimeOfBetween(long startTime, long endTime, long checkTime = -1)
        {
            long check = checkTime < 0 ? GetNowUnixTime() : checkTime;
            // A start or end of 0 or less imposes no limit, and both ends are inclusive: start
            // 100, end 200 accepts 100 and 200 but not 201.
            bool bflag = startTime <= 0 || startTime <= check;
            bool eflag = endTime <= 0 || check <= endTime;
            return bflag && eflag;
        }

        // 時間文字列が範囲内で有るか判定する。空の開始・終了は無制限、checkTime が空なら現在時刻
        public static bool IsTimeOfBetween(string startTime, string endTime, string checkTime = null)
        {
            // An empty check string maps to -1 so the long overload uses the current time; empty
            // start or end become 0 through ToUnixTime, which the long overload treats as
            // unlimited.
            long check = string.IsNullOrEmpty(checkTime) ? -1 : ToUnixTime(checkTime);
            return IsTimeOfBetween(ToUnixTime(startTime), ToUnixTime(endTime), check);
        }

        // デイリー切り替え時刻を境にした日付
        public static string GetDaily(DateTimeOffset dateTime)
        {
            // Subtracting the reset interval before taking the date makes times before the reset
            // count as the previous day: if the interval were 05:00, 04:59 on the 2nd would give
            // the 1st.
            return (dateTime - DailyInterval).ToString("yyyy-MM-dd");
        }

        public static bool IsSameDaily(long time1, long time2)
        {
            // Both Unix times are converted to local time first, so the comparison follows the
            // device's offset.
            return GetDaily(ToDateTimeOffset(time1)) == GetDaily(ToDateTimeOffset(time2));
        }

        public static DateTimeOffset GetNextDailyDateTime(DateTimeOffset dateTime)
        {
            return GetNextDailyDateTimeOffset(dateTime, Allavo.Core.Define.DAILY_INTERVAL_TIME);
        }

        // dateTime より後の最初の「日付 + interval」
        public static DateTimeOffset GetNextDailyDateTimeOffset(DateTimeOffset dateTime, string interval)
        {
            // Midnight of the same date in the input offset, plus the interval; if that is not
            // strictly after dateTime, the next day's is used, so a time exactly at the reset
            // gives the following day's.
            var next = new DateTimeOffset(dateTime.Date, dateTime.Offset) + TimeSpan.Parse(interval);
            return next > dateTime ? next : next.AddDays(1);
        }

        // dateTime より後の最初の「月曜日 + interval」
        public static DateTimeOffset GetNextWeeklyDateTimeOffset(DateTimeOffset dateTime, string interval)
        {
            // DayOfWeek counts Sunday as 0, so adding 6 modulo 7 gives days since Monday: Monday
            // 0, Sunday 6.
            int fromMonday = ((int)dateTime.DayOfWeek + 6) % 7;
            var next = new DateTimeOffset(dateTime.Date.AddDays(-fromMonday), dateTime.Offset) + TimeSpan.Parse(interval);
            // Strictly later again: a time exactly at the weekly reset yields the reset seven days
            // on.
            return next > dateTime ? next : next.AddDays(7);
        }

        // dateTime より後の最初の「1日 + interval」
        public static DateTimeOffset GetNextMonthlyDateTimeOffset(DateTimeOffset dateTime, string interval)
        {
            // Starts from the first of the month at midnight in the input offset; with interval
            // 00:00 and dateTime at 1st 00:00 exactly, the result is the 1st of the next month.
            var next = new DateTimeOffset(dateTime.Year, dateTime.Month, 1, 0, 0, 0, dateTime.Offset) + TimeSpan.Parse(interval);
            return next > dateTime ? next : next.AddMonths(1);
        }

        // 0:日曜 ～ 6:土曜
        public static int GetWeekNumber(DateTimeOffset dateTime)
        {
            return (int)dateTime.DayOfWeek;
        }

        public static TimeFormatter.TimeZone GetTimeZone()
        {
            // The DateTime part of the offset value keeps the local clock reading, so hour and
            // month are those of the game's now.
            return TimeFormatter.GetTimeZone(GetNowDateTime().DateTime);
        }

        public static TimeFormatter.Season GetSeason()
        {
            return TimeFormatter.GetSeason(GetNowDateTime().DateTime);
        }

        // 残り時間の文字列 (例: "1日3時間20分5秒")
        public static string GetLeftTimeString(this TimeSpan time, bool isShowDay = true, bool isShowSecond = true)
        {
            if (time < TimeSpan.Zero) time = TimeSpan.Zero;
            var sb = new StringBuilder();
            // TotalHours is truncated, and without the day part it can exceed 23, e.g. 27 hours
            // shows "27時間".
            long hours = (long)time.TotalHours;
            if (isShowDay && time.Days > 0)
            {
                sb.AppendFormat("{0}日", time.Days);
                // With days shown, only the remaining hours follow, e.g. 1 day 3 hours.
                hours = time.Hours;
            }
            // Once a larger unit is written, smaller ones follow even when zero: exactly 1 day
            // gives "1日0時間0分0秒".
            if (sb.Length > 0 || hours > 0) sb.AppendFormat("{0}時間", hours);
            // Minutes are also forced when seconds are hidden, so 30 seconds with isShowSecond
            // false gives "0分".
            if (sb.Length > 0 || time.Minutes > 0 || !isShowSecond) sb.AppendFormat("{0}分", time.Minutes);
            if (isShowSecond) sb.AppendFormat("{0}秒", time.Seconds);
            return sb.ToString();
        }

        private static TimeSpan DailyInterval
        {
            // Parsed on every access, so an unparseable DAILY_INTERVAL_TIME throws from GetDaily
            // and IsSameDaily.
            get { return TimeSpan.Parse(Allavo.Core.Define.DAILY_INTERVAL_TIME); }
        }

        // ゲーム内時刻のオフセット(秒)
        private static long _timeOffset = 0;
        // 凍結中の時刻(UnixTime)
        private static long _timeFreeze = 0;
    }
}
