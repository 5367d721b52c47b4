/*
 * Reports one build engine's state: its in-progress builds, the engine itself, a threshold flag
 * and the last contact time.
 */
using System;
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.build.rest {
    [DataContract(Namespace = "com.ibm.team.build.rest")]
    public class BuildEngineStatusRecordDTO : Virtual {
        [DataMember(Name="inProgressBuilds", Order=1)]
        public com.ibm.team.build.rest.InProgressBuildDTO[]/*InProgressBuildDTO[]*/ InProgressBuilds { get; set; }

        [DataMember(Name="buildEngine", Order=2)]
        public BuildEngine BuildEngine { get; set; }

        #region "boolean fields"
        /// <summary>
        /// Defaults to false when absent.
        /// </summary>
        [DataMember(Name="monitoringThresholdExceeded", Order=3)]
        public bool /*boolean*/ MonitoringThresholdExceeded { get; set; }
        #endregion

        #region "String fields"
        /// <summary>
        /// LastContactTime is carried as a string rather than a long or date, so its format is
        /// whatever the producer wrote.
        /// </summary>
        [DataMember(Name="lastContactTime", Order=4)]
        public String /*String*/ LastContactTime { get; set; }
        #endregion

    }
}
