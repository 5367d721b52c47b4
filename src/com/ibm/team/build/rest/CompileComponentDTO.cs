/*
 * Summarises one compile component: its name, its error, warning and class counts, and its build
 * result handle.
 */
using System;
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.build.rest {
    [DataContract(Namespace = "com.ibm.team.build.rest")]
    public class CompileComponentDTO : Virtual {
        #region "String fields"
        [DataMember(Name="name", Order=1)]
        public String /*String*/ Name { get; set; }
        #endregion

        #region "int fields"
        /// <summary>
        /// These counts have the same wire names as CompilePackage's, but here they belong to a
        /// named component, and nothing here sums them from packages.
        /// </summary>
        [DataMember(Name="errorCount", Order=2)]
        public int /*int*/ ErrorCount { get; set; }

        [DataMember(Name="warningCount", Order=3)]
        public int /*int*/ WarningCount { get; set; }

        [DataMember(Name="classCount", Order=4)]
        public int /*int*/ ClassCount { get; set; }
        #endregion

        #region "Handle fields"
        [DataMember(Name="buildResult", Order=5)]
        public IBuildResultHandle /*IBuildResultHandle*/ BuildResult { get; set; }
        #endregion

    }
}
