/*
 * Turns a TimeSpan into text for the work item editor in two ways: a localized phrase built from
 * whole hours, minutes and seconds, or a plain number in one chosen unit rounded to two decimals.
 * The two methods share no state and can be called in any order.
 */
using com.ibm.team.workitem.ui.resources;
using System;
using WorkItemResources = com.ibm.team.workitem.ui.resources.WorkItemUILibraryResources;

namespace com.ibm.team.workitem.ui.editors.utils
{
    /// <summary>
    /// A utility class for the Editor Duration.
    /// </summary>
    public static class DurationUtil
    {
        /// <summary>
        /// This method constructs a Display String for a given TimeSpan
        /// </summary>
        /// <param name="timeSpan">TimeSpan</param>
        /// <returns>Display String</returns>
        public static string ConstructDurationDisplayString(TimeSpan timeSpan)
        {
            // Each part stays 0 unless the matching TimeSpan component is positive, so a negative
            // span yields all zeros and milliseconds are never shown.
            var totalHours = 0;
            var totalMinutes = 0;
            var totalSeconds = 0;

            if (timeSpan.Days > 0)
            {
                // Days are folded into hours, so no day unit ever appears: 1 day 2 hours gives
                // totalHours = 24 + 2 = 26.
                totalHours = timeSpan.Days * 24;
            }
            if (timeSpan.Hours > 0)
            {
                totalHours += timeSpan.Hours;
            }
            if (timeSpan.Minutes > 0)
            {
                totalMinutes = timeSpan.Minutes;
            }
            if (timeSpan.Seconds > 0)
            {
                totalSeconds = timeSpan.Seconds;
            }

            // The nested checks pick one of seven resource formats by which parts are nonzero,
            // leaving zero parts out; for 26 h 0 m 5 s the Hours_Seconds format receives 26 and 5.
            if (totalHours > 0)
            {
                if (totalMinutes > 0)
                {
                    if (totalSeconds > 0)
                    {
                        return string.Format(WorkItemResources.EstimateDuration_Hours_Minutes_Seconds_Message, totalHours, totalMinutes, totalSeconds);
                    }

                    return string.Format(WorkItemResources.EstimateDuration_Hours_Minutes_Message, totalHours, totalMinutes);
                }

                if (totalSeconds > 0)
                {
                    return string.Format(WorkItemResources.EstimateDuration_Hours_Seconds_Message, totalHours, totalSeconds);
                }

                return string.Format(WorkItemResources.EstimateDuration_Hours_Message, totalHours);
            }

            if (totalMinutes > 0)
            {
                if (totalSeconds > 0)
                {
                    return string.Format(WorkItemResources.EstimateDuration_Minutes_Seconds_Message, totalMinutes, totalSeconds);  
                }

                return string.Format(WorkItemResources.EstimateDuration_Minutes_Message, totalMinutes);
            }

            if (totalSeconds > 0)
            {
                return string.Format(WorkItemResources.EstimateDuration_Seconds_Message, totalSeconds);
            }

            // Reached when all three parts are zero, for example TimeSpan.Zero, a span under one
            // second, or any negative span.
            return string.Empty;
        }

        /// <summary>
        /// Different Types of TimeUnits
        /// </summary>
        public enum TimeUnitEnum 
        {
            Hours,
            Minutes,
            Seconds
        }

        /// <summary>
        /// This method converts a TimeSpan into a string value based on the given Time Unit
        /// </summary>
        /// <param name="timeSpan">TimeSpan</param>
        /// <param name="mode">TimeUnit</param>
        /// <returns>TimeUnit Value</returns>
        public static string ConvertedDurationValuesByTimeUnits(TimeSpan timeSpan, DurationUtil.TimeUnitEnum mode)
        {
            string durationValue;
            // Each unit uses the whole span in that unit with fractions, rounded to two decimals
            // with halves away from zero and written in the invariant culture so the separator is
            // a dot: 100 seconds as Minutes is 1.666... and becomes "1.67".
            switch (mode)
            {
                case TimeUnitEnum.Hours:
                    double hours = Math.Round(timeSpan.TotalHours, 2, MidpointRounding.AwayFromZero);
                    durationValue = hours.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    return durationValue;
                case TimeUnitEnum.Minutes:
                    double minutes = Math.Round(timeSpan.TotalMinutes, 2, MidpointRounding.AwayFromZero);
                    durationValue = minutes.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    return durationValue;
                case TimeUnitEnum.Seconds:
                    durationValue = Math.Round(timeSpan.TotalSeconds, 2, MidpointRounding.AwayFromZero)
                                        .ToString(System.Globalization.CultureInfo.InvariantCulture);
                    return durationValue;
            }

            // Only a value outside the three enum members, such as an integer cast to
            // TimeUnitEnum, gets here.
            return string.Empty;
        }
    }
}
