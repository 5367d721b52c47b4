/*
 * Describes one compile problem as a serializable value. Members are written by Order rather than
 * declaration order, so the wire sequence is lineNumber, messageText, sourceText, sourceStart,
 * sourceEnd, compileProblemType.
 */
using System;
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.build {
    [DataContract(Namespace = "com.ibm.team.build")]
    public class CompileProblem : Value {
        #region "int fields"
        [DataMember(Name="lineNumber", Order=1)]
        public int /*int*/ LineNumber { get; set; }

        /// <summary>
        /// SourceStart and SourceEnd default to 0 when absent on read, so a zero pair cannot be
        /// told apart from a missing range.
        /// </summary>
        [DataMember(Name="sourceStart", Order=4)]
        public int /*int*/ SourceStart { get; set; }

        [DataMember(Name="sourceEnd", Order=5)]
        public int /*int*/ SourceEnd { get; set; }
        #endregion

        #region "String fields"
        [DataMember(Name="messageText", Order=2)]
        public String /*String*/ MessageText { get; set; }

        [DataMember(Name="sourceText", Order=3)]
        public String /*String*/ SourceText { get; set; }

        [DataMember(Name="compileProblemType", Order=6)]
        public String /*String*/ CompileProblemType { get; set; }
        #endregion

    }
}
