/*
 * Holds a pruning policy: how many successful and failed results to keep, and whether pruning is
 * enabled.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.build.rest {
    [DataContract(Namespace = "com.ibm.team.build.rest")]
    public class BuildResultPruningPolicyDTO : Virtual {
        #region "int fields"
        /// <summary>
        /// The counts default to 0 when absent, and no range check here rejects a negative value.
        /// </summary>
        [DataMember(Name="successfulResultsToKeep", Order=1)]
        public int /*int*/ SuccessfulResultsToKeep { get; set; }
        
        [DataMember(Name="failedResultsToKeep", Order=2)]
        public int /*int*/ FailedResultsToKeep { get; set; }
        #endregion

        #region "boolean fields"
        [DataMember(Name="enabled", Order=3)]
        public bool /*boolean*/ Enabled { get; set; }
        #endregion

    }
}
