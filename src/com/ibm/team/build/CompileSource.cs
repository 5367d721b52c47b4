/*
 * Represents one source file's compile outcome: its counts, output files, and error and warning
 * problem lists, serialized in Order 1 through 7.
 */
using System;
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.build {
    [DataContract(Namespace = "com.ibm.team.build")]
    public class CompileSource : Value {
        #region "String fields"
        [DataMember(Name="sourceName", Order=1)]
        public String /*String*/ SourceName { get; set; }

        [DataMember(Name="sourcePath", Order=2)]
        public String /*String*/ SourcePath { get; set; }
        #endregion

        #region "int fields"
        /// <summary>
        /// The counts are stored integers, and nothing here keeps them equal to the lengths of
        /// Errors and Warnings.
        /// </summary>
        [DataMember(Name="errorCount", Order=3)]
        public int /*int*/ ErrorCount { get; set; }

        [DataMember(Name="warningCount", Order=4)]
        public int /*int*/ WarningCount { get; set; }
        #endregion

        [DataMember(Name="compileOutputFiles", Order=5)]
        public com.ibm.team.build.CompileOutputFile[]/*CompileOutputFile[]*/ CompileOutputFiles { get; set; }

        /// <summary>
        /// Errors and Warnings both use CompileProblem, and an absent list reads back as null.
        /// </summary>
        [DataMember(Name="errors", Order=6)]
        public CompileProblem[]/*CompileProblem[]*/ Errors { get; set; }

        [DataMember(Name="warnings", Order=7)]
        public CompileProblem[]/*CompileProblem[]*/ Warnings { get; set; }
    }

}
