/*
 * Describes a compile contribution: its handle, component name, label, counts, and two flags that
 * mark error and warning data.
 */
using System;
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.build.rest {
    [DataContract(Namespace = "com.ibm.team.build.rest")]
    public class CompileContributionDTO : Virtual {
        [DataMember(Name="compileContribution", Order=1)]
        public ICompileContributionHandle CompileContribution { get; set; }

        #region "String fields"
        [DataMember(Name="componentName", Order=2)]
        public String /*String*/ ComponentName { get; set; }

        [DataMember(Name="label", Order=3)]
        public String /*String*/ Label { get; set; }
        #endregion

        #region "int fields"
        [DataMember(Name="errorCount", Order=4)]
        public int /*int*/ ErrorCount { get; set; }

        [DataMember(Name="warningCount", Order=5)]
        public int /*int*/ WarningCount { get; set; }

        /// <summary>
        /// Counts packages, whereas the sibling compile DTOs count classes.
        /// </summary>
        [DataMember(Name="packageCount", Order=6)]
        public int /*int*/ PackageCount { get; set; }
        #endregion

        #region "boolean fields"
        /// <summary>
        /// HasErrorData and HasWarningData are stored separately from ErrorCount and WarningCount,
        /// so a flag and its count are not tied together here.
        /// </summary>
        [DataMember(Name="hasErrorData", Order=7)]
        public bool /*boolean*/ HasErrorData { get; set; }

        [DataMember(Name="hasWarningData", Order=8)]
        public bool /*boolean*/ HasWarningData { get; set; }
        #endregion

    }
}
