/*
 * Sorts a DateTime into a part of day and a season, converts it to total seconds, parses strings
 * with an empty-string default, and formats an elapsed span in its largest whole unit with a
 * Japanese suffix.
 */
using System;

namespace Amazing
{
    public static class TimeFormatter
    {
        public enum TimeZone
        {
            Morning,
            Noon,
            Night,
        }

        public enum Season
        {
            Spring,
            Summer,
            Autumn,
            Winter,
        }

        // 朝 5:00-10:59 / 昼 11:00-16:59 / 夜 それ以外
        public static TimeZone GetTimeZone(DateTime dateTime)
        {
            // The hour is read as given, with no time-zone conversion.
            int hour = dateTime.Hour;
            if (hour >= 5 && hour < 11) return TimeZone.Morning;
            if (hour >= 11 && hour < 17) return TimeZone.Noon;
            return TimeZone.Night;
        }

        // 春 3-5月 / 夏 6-8月 / 秋 9-11月 / 冬 12-2月
        public static Season GetSeason(DateTime dateTime)
        {
            int month = dateTime.Month;
            if (month >= 3 && month <= 5) return Season.Spring;
            if (month >= 6 && month <= 8) return Season.Summer;
            if (month >= 9 && month <= 11) return Season.Autumn;
            return Season.Winter;
        }

        // 0001/01/01 からの通算秒。DateTime.MinValue(未指定)は 0
        public static double DateTimeSumSecond(DateTime dateTime)
        {
            // Ticks are 100 ns units, so dividing by TicksPerSecond gives fractional seconds; one
            // day past MinValue gives 86400.
            return dateTime.Ticks / (double)TimeSpan.TicksPerSecond;
        }

        // 空文字列は DateTime.MinValue
        public static DateTime String2DateTime(string time)
        {
            if (string.IsNullOrEmpty(time)) return DateTime.MinValue;
            // DateTime.Parse uses the current culture and throws FormatException on text it cannot
            // read.
            return DateTime.Parse(time);
        }

        // 経過時間を一番大きい単位で表す (例: "3日", "5時間", "10分")
        public static string DiffTimeUnit(DateTimeOffset startTime, DateTimeOffset endTime)
        {
            TimeSpan span = endTime - startTime;
            // A negative span, where end is before start, is clamped so the result reads "0秒"
            // rather than a negative count.
            if (span < TimeSpan.Zero) span = TimeSpan.Zero;
            // Each unit truncates, e.g. 25 hours 50 minutes gives "1日" and 90 seconds gives "1分".
            if (span.TotalDays >= 1) return string.Format("{0}日", (int)span.TotalDays);
            if (span.TotalHours >= 1) return string.Format("{0}時間", (int)span.TotalHours);
            if (span.TotalMinutes >= 1) return string.Format("{0}分", (int)span.TotalMinutes);
            return string.Format("{0}秒", (int)span.TotalSeconds);
        }
    }
}
