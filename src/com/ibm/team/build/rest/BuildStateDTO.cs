/*
 * Reports a build result's state and status as two strings, linked to the result by handle.
 */
using System;
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.build.rest {
    [DataContract(Namespace = "com.ibm.team.build.rest")]
    public class BuildStateDTO : Virtual {
        #region "Handle fields"
        [DataMember(Name="buildResult", Order=1)]
        public IBuildResultHandle /*IBuildResultHandle*/ BuildResult { get; set; }
        #endregion

        #region "String fields"
        /// <summary>
        /// State and status are plain strings rather than enumerations, so any value the producer
        /// sends is accepted on read.
        /// </summary>
        [DataMember(Name="buildState", Order=2)]
        public String /*String*/ BuildState { get; set; }

        [DataMember(Name="buildStatus", Order=3)]
        public String /*String*/ BuildStatus { get; set; }
        #endregion

    }
}
