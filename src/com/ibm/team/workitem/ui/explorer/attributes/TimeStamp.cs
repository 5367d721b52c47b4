using System;
using com.ibm.team.foundation.ui.labels;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.util;
using com.ibm.team.workitem.client;
using com.ibm.team.workitem.common;
using com.ibm.team.workitem.common.expression;
using ArrayList = System.Collections.ArrayList;
using Exception = System.Exception;
using String = System.String;
using Type = System.Type;
using Wrapper = com.ibm.team.foundation.core.wrappers.Wrapper;
using com.ibm.team.process.common;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;
using com.ibm.team.workitem.ui.resources;

namespace com.ibm.team.workitem.ui.explorer.attributes
{
    /// <summary>
    /// Represents a Time Stamp
    /// </summary>
    public class TimeStamp : IComparable
    {
        private readonly DateTime time;
        private readonly string formattedTime;
        private readonly long ticks;

        /// <summary>
        /// Text shown in place of a date when the input could not be parsed.
        /// </summary>
        private readonly string UNASSIGNED_VALUE = WorkItemUILibraryResources.TimeStamp_Unassigned_Value;

        public TimeStamp(string time)
        {
            this.time = FormatTime(time);
            // A failed parse yields the default DateTime made local, so an unparseable input is
            // shown as unassigned instead of as year one.
            this.formattedTime = this.time.Equals(new DateTime().ToLocalTime()) ? UNASSIGNED_VALUE
                                                                                : DateLabelProvider.GetDateLabel(this.time);
            this.ticks = this.time.Ticks;
        }

        /// <summary>
        /// This constructor has no unassigned check; every value is formatted as a date.
        /// </summary>
        public TimeStamp(DateTime time)
        {
            this.time = time;
            this.formattedTime = DateLabelProvider.GetDateLabel(time);
            this.ticks = this.time.Ticks;
        }

        /// <summary>
        /// Formatted Time of the Time Stamp.
        /// </summary>
        public string FormattedTime
        {
            get { return formattedTime; }
        }

        /// <summary>
        /// Time.
        /// </summary>
        public DateTime Time
        {
            get { return time; }
        }

        /// <summary>
        /// Ticks of the Time.
        /// Used for sorting.
        /// </summary>
        public long Ticks
        {
            get { return ticks; }
        }

        /// <summary>
        /// Populate the values of the Date Time and returns it for later use
        /// </summary>
        private static DateTime FormatTime(string value)
        {
            try
            {
                // Parsing to double
                double doubleValue;
                // A plain number is read as milliseconds since the Unix epoch in UTC: 86400000
                // becomes 1 January 1970 plus one day, then turned into local time.
                if (double.TryParse(value, out doubleValue))
                {
                    DateTime date = new DateTime(1970, 1, 1, 0, 0, 0, 0);
                    return date.AddSeconds(doubleValue / 1000).ToLocalTime();
                }

                // Parsing to default DateTime object
                DateTime dateValue;
                // Text that is not a number is parsed with the current culture.
                if (DateTime.TryParse(value, out dateValue))
                {
                    return dateValue;
                }
            }
            catch (FormatException exception) 
            {
                RTCTrace.Msg(TraceLevel.Warning, exception.Message);
            }
            //Default value if parse fails for all cases
            return new DateTime().ToLocalTime();
        }

        /// <summary>
        /// Handling the Comparison of the  Time Stamps.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public int CompareTo(object obj)
        {
            // Ordered by Time, not by the Ticks property; anything that is not a TimeStamp, null
            // included, sorts after this value.
            if (obj is TimeStamp)
            {
                TimeStamp another = (TimeStamp)obj;
                return this.Time.CompareTo(another.Time);
            }
            return -1;
        }

    }
}
