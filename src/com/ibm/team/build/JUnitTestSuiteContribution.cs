/*
 * Summarises a test suite run: its counts, suite class name, references to its test classes, error
 * content and owning build result, in Order 1 through 7.
 */
using System;
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.build {
    [DataContract(Namespace = "com.ibm.team.build")]
    public class JUnitTestSuiteContribution : SimpleItem, IJUnitTestSuiteContributionHandle {
        #region "int fields"
        /// <summary>
        /// The three counts are stored values with no enforced link to TestClasses, and each reads
        /// as 0 when absent.
        /// </summary>
        [DataMember(Name="testCount", Order=1)]
        public int /*int*/ TestCount { get; set; }

        [DataMember(Name="errorCount", Order=2)]
        public int /*int*/ ErrorCount { get; set; }

        [DataMember(Name="failureCount", Order=3)]
        public int /*int*/ FailureCount { get; set; }
        #endregion

        #region "String fields"
        [DataMember(Name="testSuiteClassName", Order=4)]
        public String /*String*/ TestSuiteClassName { get; set; }
        #endregion

        /// <summary>
        /// Test classes are held as handles rather than embedded objects, so either a full
        /// JUnitTestClass or the empty JUnitTestClassHandle can fill a slot.
        /// </summary>
        [DataMember(Name="testClasses", Order=5)]
        public IJUnitTestClassHandle[]/*JUnitTestClassHandle[]*/ TestClasses { get; set; }

        #region "Blob (Content) fields"
        [DataMember(Name="errorData", Order=6)]
        public com.ibm.team.repository.Content /*Blob*/ ErrorData { get; set; }
        #endregion

        #region "Handle fields"
        [DataMember(Name="buildResult", Order=7)]
        public IBuildResultHandle /*IBuildResultHandle*/ BuildResult { get; set; }
        #endregion

    }
}
