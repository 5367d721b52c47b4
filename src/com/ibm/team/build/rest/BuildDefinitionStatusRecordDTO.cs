/*
 * Pairs a full BuildDefinition with the status string of its last completed build, written in that
 * order.
 */
using System;
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.build.rest {
    [DataContract(Namespace = "com.ibm.team.build.rest")]
    public class BuildDefinitionStatusRecordDTO : Virtual {
        /// <summary>
        /// Embeds the whole definition object rather than a handle.
        /// </summary>
        [DataMember(Name="buildDefinition", Order=1)]
        public BuildDefinition BuildDefinition { get; set; }

        #region "String fields"
        [DataMember(Name="lastCompletedBuildStatus", Order=2)]
        public String /*String*/ LastCompletedBuildStatus { get; set; }
        #endregion

    }
}
