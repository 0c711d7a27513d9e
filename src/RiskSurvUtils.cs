using System;

namespace RiskSurvPlugin
{
    public static class RiskSurvUtils
    {
        /// <summary>
        /// India Standard Time, UTC+05:30 with no daylight saving, made here so that it exists on
        /// every system.
        /// </summary>
        public static readonly TimeZoneInfo INDIAN_ZONE = TimeZoneInfo.CreateCustomTimeZone("India Standard Time", TimeSpan.FromMinutes(330), "India Standard Time", "India Standard Time");

        public static DateTime FromUnixTime(long seconds)
        {
            return DateTimeOffset.FromUnixTimeSeconds(seconds).UtcDateTime;
        }

        public static Double GetInPreci(Double value, int precision)
        {
            return Math.Round(value, precision);
        }
    }
}
