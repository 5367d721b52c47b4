/*
 * Totals compile output for a build result: component, error, warning and class counts, plus the
 * result handle.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.build.rest {
    [DataContract(Namespace = "com.ibm.team.build.rest")]
    public class CompileSummaryDTO : Virtual {
        #region "int fields"
        /// <summary>
        /// The counts are stored values, nothing here computes them from components, and each reads
        /// as 0 when absent.
        /// </summary>
        [DataMember(Name="componentCount", Order=1)]
        public int /*int*/ ComponentCount { get; set; }

        [DataMember(Name="errorCount", Order=2)]
        public int /*int*/ ErrorCount { get; set; }

        [DataMember(Name="warningCount", Order=3)]
        public int /*int*/ WarningCount { get; set; }

        [DataMember(Name="classCount", Order=4)]
        public int /*int*/ ClassCount { get; set; }
        #endregion

        [DataMember(Name="buildResult", Order=5)]
        public IBuildResultHandle /*IBuildResultHandle*/ BuildResult { get; set; }
    }

}
