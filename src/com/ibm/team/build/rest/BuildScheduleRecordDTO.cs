/*
 * Holds a definition's schedule: the definition, an enabled flag, a time zone id string and the
 * schedule entries.
 */
using System;
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.build.rest {
    [DataContract(Namespace = "com.ibm.team.build.rest")]
    public class BuildScheduleRecordDTO : Virtual {
        [DataMember(Name="buildDefinition", Order=1)]
        public BuildDefinition BuildDefinition { get; set; }

        #region "boolean fields"
        [DataMember(Name="scheduleEnabled", Order=2)]
        public bool /*boolean*/ ScheduleEnabled { get; set; }
        #endregion

        #region "String fields"
        /// <summary>
        /// This record-level time zone is a string, while each entry carries its own TimeZoneDTO,
        /// and nothing here keeps the two matching.
        /// </summary>
        [DataMember(Name="timeZoneID", Order=3)]
        public String /*String*/ TimeZoneID { get; set; }
        #endregion

        [DataMember(Name="entries", Order=4)]
        public com.ibm.team.build.rest.BuildScheduleRecordEntryDTO[]/*BuildScheduleRecordEntryDTO[]*/ Entries { get; set; }
    }
}
