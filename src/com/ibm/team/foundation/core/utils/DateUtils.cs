using System;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace com.ibm.team.foundation.core.utils
{
    /// <summary>
    /// Date helpers that convert between Unix epoch milliseconds and DateTime.
    /// </summary>
    public class DateUtils
    {
        /// <summary>
        /// Formats a date into ISO 8601 format.
        /// </summary>
        /// <param name="dateTime">The date.</param>
        /// <returns>The date in the ISO 8601 format.</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static String FormatTimeISO8601(DateTime dateTime)
        {
            CultureInfo ci = CultureInfo.InvariantCulture;
            // The literal Z is appended without converting the value. The caller must pass a UTC
            // time, or the output is wrong by the local offset.
            return dateTime.ToString("yyyy-MM-ddTHH:mm:ssZ", (IFormatProvider)ci);
        }


        /// <summary>
        /// return time stamp in total milli seconds from datetime stringss
        /// </summary>
        /// <param name="dateModified">Date Modified</param>
        /// <returns> Time stamp in aggregate milli seconds</returns>
        public static long GetTotalMilliseconds(String dateModified)
        {
            // The epoch has Kind Unspecified. The subtraction ignores Kind, so it is treated as
            // UTC.
            DateTime startdt = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            // Parsing uses the current culture and throws on null or text it does not recognise.
            DateTime dt = DateTime.Parse(dateModified);
            return (long)(dt.ToUniversalTime().Subtract(startdt)).TotalMilliseconds;
        }

        /// <summary>
        /// converts timestamp to datetime object
        /// </summary>
        /// <param name="timeStamp">Timestamp</param>
        /// <returns> Date</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static DateTime GetDateFromTimestamp(long timeStamp)
        {
            DateTime startdt = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            // For example, 86400000 gives 2 January 1970 00:00 UTC, shown as local time.
            return startdt.AddMilliseconds(timeStamp).ToLocalTime();
        }

        /// <summary>
        /// Formats a date to short date time
        /// </summary>
        /// <param name="dateTime">The date time.</param>
        /// <returns>The date time in short date time format.</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static String FormatTimeToShortTime(DateTime dateTime)
        {
            CultureInfo ci = CultureInfo.CurrentCulture;
            // This builds a "date time" pattern from the current culture. For example, en-US gives
            // "M/d/yyyy h:mm tt".
            return dateTime.ToString(String.Format("{0} {1}", ci.DateTimeFormat.ShortDatePattern, ci.DateTimeFormat.ShortTimePattern));
        }
    }
}
