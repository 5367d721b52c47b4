/*
 * Describes one schedule entry by interval, hour, minute, a days string and a time zone object.
 */
using System;
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.build.rest {
    [DataContract(Namespace = "com.ibm.team.build.rest")]
    public class BuildScheduleRecordEntryDTO : Virtual {
        #region "int fields"
        [DataMember(Name="interval", Order=1)]
        public int /*int*/ Interval { get; set; }

        /// <summary>
        /// Hour and Minute are unchecked ints that default to 0, so an entry missing both reads as
        /// hour 0, minute 0.
        /// </summary>
        [DataMember(Name="hour", Order=2)]
        public int /*int*/ Hour { get; set; }

        [DataMember(Name="minute", Order=3)]
        public int /*int*/ Minute { get; set; }
        #endregion

        #region "String fields"
        [DataMember(Name="days", Order=4)]
        public String /*String*/ Days { get; set; }
        #endregion

        [DataMember(Name="timeZone", Order=5)]
        public TimeZoneDTO TimeZone { get; set; }
    }
}
