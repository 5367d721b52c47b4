/*
 * Assembles one build result with its definition, engine, requestor, requests, average data,
 * counts, abandoner, current activities, project area, modification time and scheduled flag. It is
 * the base of BuildResultPresentationDTO, whose members are written after these.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.build.rest {
    [DataContract(Namespace = "com.ibm.team.build.rest")]
    public class BuildResultRecordDTO : Virtual {
        [DataMember(Name="buildDefinition", Order=1)]
        public BuildDefinition BuildDefinition { get; set; }

        [DataMember(Name="buildEngine", Order=2)]
        public BuildEngine BuildEngine { get; set; }

        [DataMember(Name="requestor", Order=3)]
        public com.ibm.team.repository.Contributor /*Contributor*/ Requestor { get; set; }

        [DataMember(Name="buildRequests", Order=4)]
        public BuildRequest[]/*BuildRequest[]*/ BuildRequests { get; set; }

        [DataMember(Name="buildResult", Order=5)]
        public BuildResult BuildResult { get; set; }

        [DataMember(Name="buildAverageData", Order=6)]
        public BuildAverageData BuildAverageData { get; set; }

        #region "int fields"
        [DataMember(Name="buildCount", Order=7)]
        public int /*int*/ BuildCount { get; set; }

        /// <summary>
        /// PercentComplete is a plain int with no 0 to 100 check here, and it reads as 0 when
        /// absent.
        /// </summary>
        [DataMember(Name="percentComplete", Order=9)]
        public int /*int*/ PercentComplete { get; set; }
        #endregion

        /// <summary>
        /// Abandoner has Order 8 although it is declared after PercentComplete (Order 9), so on the
        /// wire buildCount, abandoner and percentComplete follow one another.
        /// </summary>
        [DataMember(Name="abandoner", Order=8)]
        public com.ibm.team.repository.Contributor /*Contributor*/ Abandoner { get; set; }

        [DataMember(Name="currentBuildActivities", Order=10)]
        public BuildActivity[]/*BuildActivity[]*/ CurrentBuildActivities { get; set; }

        /// <summary>
        /// ProjectArea is a handle interface, while the other related objects here are embedded in
        /// full.
        /// </summary>
        [DataMember(Name="projectArea", Order=11)]
        public com.ibm.team.process.IProjectAreaHandle /*IProjectAreaHandle*/ ProjectArea { get; set; }

        #region "long fields"
        [DataMember(Name="lastModified", Order=12)]
        public long /*long*/ LastModified { get; set; }
        #endregion

        #region "boolean fields"
        [DataMember(Name="scheduledBuild", Order=13)]
        public bool /*boolean*/ ScheduledBuild { get; set; }
        #endregion

    }
}
