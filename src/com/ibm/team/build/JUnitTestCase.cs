/*
 * Records one test case's name, class, time taken, outcome flags, captured failure or error
 * content and position, serialized in Order 1 through 8.
 */
using System;
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.build {
    [DataContract(Namespace = "com.ibm.team.build")]
    public class JUnitTestCase : Value {
        #region "String fields"
        [DataMember(Name="name", Order=1)]
        public String /*String*/ Name { get; set; }

        [DataMember(Name="className", Order=2)]
        public String /*String*/ ClassName { get; set; }
        #endregion

        #region "long fields"
        [DataMember(Name="timeTaken", Order=3)]
        public long /*long*/ TimeTaken { get; set; }
        #endregion

        #region "boolean fields"
        /// <summary>
        /// Failure and Error are separate flags with no check tying them together, and both read as
        /// false when the members are absent.
        /// </summary>
        [DataMember(Name="failure", Order=4)]
        public bool /*boolean*/ Failure { get; set; }

        [DataMember(Name="error", Order=5)]
        public bool /*boolean*/ Error { get; set; }
        #endregion

        #region "Blob (Content) fields"
        /// <summary>
        /// ErrorData and FailureData are Content references matched to the Error and Failure flags
        /// by name only, and either may be null.
        /// </summary>
        [DataMember(Name="errorData", Order=6)]
        public com.ibm.team.repository.Content /*Blob*/ ErrorData { get; set; }

        [DataMember(Name="failureData", Order=7)]
        public com.ibm.team.repository.Content /*Blob*/ FailureData { get; set; }
        #endregion

        #region "int fields"
        /// <summary>
        /// Ordinal is written last on the wire and defaults to 0 when absent.
        /// </summary>
        [DataMember(Name="ordinal", Order=8)]
        public int /*int*/ Ordinal { get; set; }
        #endregion

    }
}
