using System;
using System.Globalization;
using com.ibm.team.foundation.ui.resources;

namespace com.ibm.team.foundation.ui.labels
{
    /// <summary>
    /// Utility class for creating labels for Dates in the RTC client.
    /// These labels have an absolute format and a relative.  The relative 
    /// date format is used when the date is within the same day.
    /// </summary>
    public static class DateLabelProvider
    {
        private static readonly string UNASSIGNED_VALUE =
            UiUtilsResources.DateLabelProvider_unassigned;

        /// <summary>
        /// Creates a date label from a timestamp.  RTC uses GMT time at 1/1/1970 and counts
        /// the miliseconds since that date.  In order to construct the current date and time we
        /// add the number of miliseconds since 1/1/1970 to the beginning date time to get the elapsed
        /// time and convert it to the local time zone.
        /// </summary>
        /// <param name="timeStamp">The long timestamp</param>
        /// <returns>A date label based from the time</returns>
        public static string GetDateLabelFromTimeStamp(long timeStamp)
        {
            DateTime beginningOfTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            // The millisecond timestamp becomes fractional seconds, e.g. 1500 becomes 1.5 s. The
            // epoch has Unspecified kind, which ToLocalTime treats as UTC, so the label is in
            // local time.
            return GetDateLabel(beginningOfTime.AddSeconds(timeStamp / 1000d).ToLocalTime());
        }

        /// <summary>
        /// Creates an absolute date label to the second from a timestamp (milliseconds since
        /// 1/1/1970 GMT), in local time: the short date and the long time.
        /// </summary>
        public static string GetDateLabelWithSecondsFromTimeStamp(long timeStamp)
        {
            DateTime date = new DateTime(1970, 1, 1, 0, 0, 0, 0).AddSeconds(timeStamp / 1000d).ToLocalTime();
            return String.Format(
                UiUtilsResources.DateLabelProvider_date_format_normal,
                GetShortDatePattern(date),
                date.ToString(CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern));
        }

        /// <summary>
        /// Creates a date label from a String that is in a standard date format.  If the
        /// string provides is in a correct date format it will use it's value unless
        /// there is an error parsing it.
        /// </summary>
        /// <param name="timeStamp">A DateTime in string format</param>
        /// <returns>A date label based from the time</returns>
        public static string GetDateLabel(string timeStamp)
        {
            // Null, empty or unparseable input yields the unassigned label. Parsing follows the
            // current culture, and only FormatException is caught.
            if (!string.IsNullOrEmpty(timeStamp))
            {
                try
                {
                    return GetDateLabel(DateTime.Parse(timeStamp));
                }
                catch (FormatException)
                { }
            }
            return UNASSIGNED_VALUE;
        }

        /// <summary>
        /// This method accepts a DateTime object and converts it to a date label string
        /// </summary>
        /// <param name="date">A date time object</param>
        /// <returns>A date label based from the time</returns>
        public static string GetDateLabel(DateTime date)
        {
            DateTimeFormatInfo dateFormats = CultureInfo.CurrentCulture.DateTimeFormat;
            DateTime now = DateTime.Now;
            // A date on the same calendar day as now, compared by year and day of year, uses the
            // relative form of short time plus a difference. Any other day, past or future, uses
            // the short date and short time.
            if (now.Year == date.Year && now.DayOfYear == date.DayOfYear)
            {
                // A positive span means the date is in the past and selects the "ago" texts. A
                // later time today gives a negative span and selects the "in" texts.
                TimeSpan span = now - date;
                string diff = GetDiffString(span);
                return String.Format(
                    UiUtilsResources.DateLabelProvider_date_format_recently,
                    date.ToString(dateFormats.ShortTimePattern),
                    diff);
            }
            return String.Format(
                UiUtilsResources.DateLabelProvider_date_format_normal,
                GetShortDatePattern(date),
                date.ToString(dateFormats.ShortTimePattern));
        }

        /// <summary>
        /// Gets a relative difference from the provided Timespan from now.
        /// </summary>
        /// <param name="timeSpan">The timespan indicating the difference</param>
        /// <returns>A string representing the time span distance from now</returns>
        private static string GetDiffString(TimeSpan timeSpan)
        {
            // Only the Hours component is read, then Minutes, and the remainder is dropped. For
            // example, 90 minutes ago gives Hours 1 and the one-hour-ago text, without the 30
            // minutes. Spans under a minute in either direction give the now text.
            int diff = timeSpan.Hours;
            if (diff != 0)
            {
                if (diff < -1)
                {
                    return String.Format(
                        UiUtilsResources.DateLabelProvider_diff_in_hours,
                        -timeSpan.Hours);
                }
                else if (diff == -1)
                {
                    return UiUtilsResources.DateLabelProvider_diff_in_1_hour;
                }
                else if (diff == 1)
                {
                    return UiUtilsResources.DateLabelProvider_diff_1_hour_ago;
                }
                else if (diff > 1)
                {
                    return String.Format(
                        UiUtilsResources.DateLabelProvider_diff_hours_ago,
                        timeSpan.Hours);
                }
            }
            diff = timeSpan.Minutes;
            if (diff != 0)
            {
                if (diff < -1)
                {
                    return String.Format(
                        UiUtilsResources.DateLabelProvider_diff_in_minutes,
                        -timeSpan.Minutes);
                }
                else if (diff == -1)
                {
                    return UiUtilsResources.DateLabelProvider_diff_in_1_minute;
                }
                else if (diff == 1)
                {
                    return UiUtilsResources.DateLabelProvider_diff_1_minute_ago;
                }
                else if (diff > 1)
                {
                    return String.Format(
                        UiUtilsResources.DateLabelProvider_diff_minutes_ago,
                        timeSpan.Minutes);
                }
            }
            return UiUtilsResources.DateLabelProvider_diff_now;
        }
    
        /// <summary>
        /// This method creates a human-readable relative difference from a 
        /// provided Timespan from and to date.
        /// </summary>
        /// <param name="timeSpan">An ordered pair of dates to compare</param>
        /// <returns>A string representing the time span distance from and to</returns>
        public static string GetTimeString(TimeSpan timeSpan)
        {
            // Each positive component is appended, comma separated, in day, hour, minute, second
            // order, and zero components are skipped. For example, 1 day, 0 h, 0 min, 5 s gives
            // the Day and Seconds texts joined by ", ". A zero or negative span returns an empty
            // string.
            string result = string.Empty;

            // Days
            int intervalInteger = timeSpan.Days;
            if (intervalInteger > 0)
            {
                var intervalString = intervalInteger == 1
                    ? UiUtilsResources.DateLabelProvider_Day
                    : String.Format(UiUtilsResources.DateLabelProvider_Days, intervalInteger);
                result = intervalString;
            }

            // Hours
            intervalInteger = timeSpan.Hours;
            if (intervalInteger > 0)
            {
                var intervalString = intervalInteger == 1
                    ? UiUtilsResources.DateLabelProvider_Hour
                    : String.Format(UiUtilsResources.DateLabelProvider_Hours, intervalInteger);
                if (string.IsNullOrEmpty(result))
                    result = intervalString;
                else
                    result += ", " + intervalString;
            }

            // Minutes
            intervalInteger = timeSpan.Minutes;
            if (intervalInteger > 0)
            {
                var intervalString = intervalInteger == 1
                    ? UiUtilsResources.DateLabelProvider_Minute
                    : String.Format(UiUtilsResources.DateLabelProvider_Minutes, intervalInteger);
                if (string.IsNullOrEmpty(result))
                    result = intervalString;
                else
                    result += ", " + intervalString;
            }

            // Seconds
            intervalInteger = timeSpan.Seconds;
            if (intervalInteger > 0)
            {
                var intervalString = intervalInteger == 1
                    ? UiUtilsResources.DateLabelProvider_Second
                    : String.Format(UiUtilsResources.DateLabelProvider_Seconds, intervalInteger);
                if (string.IsNullOrEmpty(result))
                    result = intervalString;
                else
                    result += ", " + intervalString;
            }

            return result;
        }

        /// <summary>
        /// Converts a date time object to a value that represents the
        /// elapsed milliseconds since 1/1/1970.  (RTC timestamp)
        /// </summary>
        /// <param name="time">the date time that should be converted to a timestamp</param>
        /// <returns>a string timestamp</returns>
        public static string GetTimeStamp(DateTime time)
        {
            // The time is used as given; its Kind is not consulted and no time zone conversion is
            // made. TotalMilliseconds can be fractional and is formatted with the current culture.
            // For example, one and a half seconds past the epoch gives 1500.
            TimeSpan span = time - new DateTime(1970, 1, 1);
            double ticks = span.TotalMilliseconds;
            return ticks.ToString();
        }

        private static String GetShortDatePattern(DateTime date)
        {
            string[] separator = new string[] { System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.DateSeparator };
            // This applies only to cultures whose English name contains Hebrew or Arabic. Each
            // month field of the short date pattern is wrapped in U+200E marks so the date parts
            // keep left-to-right order. For example, pattern dd/MM/yyyy builds 05, then /, LRM 03
            // LRM, then /, 2014.
            if (System.Globalization.CultureInfo.CurrentCulture.EnglishName.Contains("Hebrew") ||
                System.Globalization.CultureInfo.CurrentCulture.EnglishName.Contains("Arabic"))
            {
                //Split the Short date pattern into corresponding dd, MM, yy
                string[] shortDatePattern = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern.Split(separator, StringSplitOptions.None);
                String dateStrFinal = null;
                String dateStr = null;

                foreach (string dateField in shortDatePattern)
                {
                    if (dateField.Contains("d"))
                    {
                        dateStr += date.ToString(dateField);
                    }

                    else if (dateField.Contains("M"))
                    {
                        dateStr = dateStr + '\u200E' + date.ToString(dateField) + '\u200E';
                    }
                    else dateStr += date.ToString(dateField);
                    dateStrFinal += dateStr;
                    // Every field after the first is prefixed with the separator now held in
                    // dateStr.
                    dateStr = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.DateSeparator;

                }
                return dateStrFinal;
            }
            return date.ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern);
        }

    }
}
