/*
 * Rounds a tick count down to the start of its hour, day, Monday-based week, month or year. Each
 * result is built from date parts, so its Kind is Unspecified whatever the ticks meant.
 */
namespace com.ibm.team.foundation.ui.util
{
    using System;

    public class TimelineUtils
    {
        /// <summary>
        /// Drops minutes, seconds and milliseconds, so 10:45:30 becomes 10:00:00.
        /// </summary>
        public static DateTime TrimToHour(long ticks)
        {
            DateTime time = new DateTime(ticks);
            DateTime result = new DateTime(time.Year, time.Month, time.Day, time.Hour, 0, 0, 0);
            return result;
        }

        public static DateTime TrimToDay(long ticks)
        {
            DateTime time = new DateTime(ticks);
            DateTime result = new DateTime(time.Year, time.Month, time.Day);
            return result;
        }

        /// <summary>
        /// Weeks start on Monday: a Sunday goes back six days and a Wednesday two, and then the
        /// time of day is dropped.
        /// </summary>
        public static DateTime TrimToWeek(long ticks)
        {
            DateTime time = new DateTime(ticks);

            DateTime temp = time;

            switch (time.DayOfWeek)
            {
                case DayOfWeek.Monday:
                    temp = time;
                    break;
                case DayOfWeek.Tuesday:
                    temp = time.AddDays(-1.0);
                    break;
                case DayOfWeek.Wednesday:
                    temp = time.AddDays(-2.0);
                    break;
                case DayOfWeek.Thursday:
                    temp = time.AddDays(-3.0);
                    break;
                case DayOfWeek.Friday:
                    temp = time.AddDays(-4.0);
                    break;
                case DayOfWeek.Saturday:
                    temp = time.AddDays(-5.0);
                    break;
                case DayOfWeek.Sunday:
                    temp = time.AddDays(-6.0);
                    break;
            }

            return new DateTime(temp.Year, temp.Month, temp.Day);
        }

        /// <summary>
        /// Keeps the year and month and sets the day to 1.
        /// </summary>
        public static DateTime TrimToMonth(long ticks)
        {
            DateTime time = new DateTime(ticks);
            DateTime result = new DateTime(time.Year, time.Month, 1);
            return result;
        }

        public static DateTime TrimToYear(long ticks)
        {
            DateTime time = new DateTime(ticks);
            DateTime result = new DateTime(time.Year, 1, 1);
            return result;
        }
    }
}
