/*
 * Formats UTC offsets for display and reads time zone ids and names.
 */
using System;

namespace Tordaza.BowTieXP.Data.UI
{
    public static class DateTimeUtils
    {
        public static string GetUtcOffsetText(TimeSpan offset)
        {
            // Seconds are ignored, so an offset under one minute shows as plain (UTC).
            if (offset.Hours == 0 && offset.Minutes == 0)
                return "(UTC)";

            string textFormat = "(UTC{0}{1:D2}:{2:D2})";
            // Hours and Minutes are negative for negative offsets, so the sign is taken separately
            // and Abs applied: -3:30 gives (UTC-03:30).
            char sign = offset.TotalMinutes > 0 ? '+' : '-';
            return string.Format(textFormat, sign, Math.Abs(offset.Hours), Math.Abs(offset.Minutes));
        }

        public static string GetLocalTimeZoneId()
        {
            var localTz = TimeZoneInfo.Local;
            return localTz?.Id ?? "";
        }

        public static string GetTimeZoneName(TimeZoneInfo tz, DateTime dateTime)
        {
            return tz.IsDaylightSavingTime(dateTime) ? tz.DaylightName : tz.StandardName;
        }

    }
}
