/*
 * Aggregates one test class's name, timing, counts and embedded test cases, linked to its build
 * result by handle. Its members follow SimpleItem's on the wire.
 */
using System;
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.build {
    [DataContract(Namespace = "com.ibm.team.build")]
    public class JUnitTestClass : SimpleItem, IJUnitTestClassHandle {

        #region "String fields"
        [DataMember(Name="className", Order=1)]
        public String /*String*/ ClassName { get; set; }
        #endregion

        #region "long fields"
        [DataMember(Name="timeTaken", Order=2)]
        public long /*long*/ TimeTaken { get; set; }
        #endregion

        #region "int fields"
        /// <summary>
        /// The counts are stored rather than computed from TestCases, so they may differ from that
        /// array's contents.
        /// </summary>
        [DataMember(Name="failureCount", Order=3)]
        public int /*int*/ FailureCount { get; set; }

        [DataMember(Name="errorCount", Order=4)]
        public int /*int*/ ErrorCount { get; set; }

        [DataMember(Name="testCount", Order=5)]
        public int /*int*/ TestCount { get; set; }

        /// <summary>
        /// Ordinal is declared before TestCases, but Order 7 places it after testCases. The written
        /// sequence is className, timeTaken, failureCount, errorCount, testCount, testCases,
        /// ordinal, buildResult.
        /// </summary>
        [DataMember(Name="ordinal", Order=7)]
        public int /*int*/ Ordinal { get; set; }
        #endregion

        [DataMember(Name="testCases", Order=6)]
        public JUnitTestCase[]/*JUnitTestCase[]*/ TestCases { get; set; }

        #region "Handle fields"
        [DataMember(Name="buildResult", Order=8)]
        public IBuildResultHandle /*IBuildResultHandle*/ BuildResult { get; set; }
        #endregion

    }
}
