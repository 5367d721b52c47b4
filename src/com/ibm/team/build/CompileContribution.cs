namespace com.ibm.team.build
{
    using System;
    using System.Runtime.Serialization;



    //<summary> A handle onto a compile contribution, stored outside the build result. </summary>
    // <seealso cref="ICompileContribution" /> 
    [DataContract(Namespace="com.ibm.team.build")]
    public partial class CompileContributionHandle : com.ibm.team.repository.SimpleItemHandle, ICompileContributionHandle
    {
    }



    //<summary> A contribution that represents the data returned from a 'compile' step per the build team. </summary>
    [DataContract(Namespace="com.ibm.team.build")]
    public partial class CompileContribution : com.ibm.team.repository.SimpleItem, ICompileContributionHandle
    {

        //<summary> The count of errors (optional). </summary>
        // <value>The count of errors (optional).</value>
        [DataMember(Order = 1, Name="errorCount")]
        public System.Int32 ErrorCount {get; set; }


        //<summary> The count of warnings (optional). </summary>
        // <value>The count of warnings (optional).</value>
        [DataMember(Order = 2, Name="warningCount")]
        public System.Int32 WarningCount {get; set; }


        //<summary> The path to an XML file that is local to the build engine. Must be processed locally and uploaded in array of ICompilePackage upon build complete.  The basic format is that the XML file has a root XML element of class 'compile-errors', this root element may be empty or contain 'compile-error' child XML elements.  The attribute 'type' should be set to 'error', 'warning', or 'info' for these elements.  You can also include other attributes to include structured descriptions for errors/warnings (e.g. 'message' or 'file') that you can use in the build result browser when you click on a record matching the type that you set. </summary>
        // <value>The path to an XML file that is local to the build engine. Must be processed locally and uploaded in array of ICompilePackage upon build complete.  The basic format is that the XML file has a root XML element of class 'compile-errors', this root element may be empty or contain 'compile-error' child XML elements.  The attribute 'type' should be set to 'error', 'warning', or 'info' for these elements.  You can also include other attributes to include structured descriptions for errors/warnings (e.g. 'message' or 'file') that you can use in the build result browser when you click on a record matching the type that you set.</value>
        [DataMember(Order = 3, Name="errors")]
        public com.ibm.team.repository.Content Errors {get; set; }


        //<summary> Class Count </summary>
        // <value>Class Count</value>
        [DataMember(Order = 4, Name="classCount")]
        public System.Int32 ClassCount {get; set; }


        //<summary> The full command-line used to compile the code. </summary>
        // <value>The full command-line used to compile the code.</value>
        [DataMember(Order = 5, Name="commandLine")]
        public System.String CommandLine {get; set; }


        //<summary> The name of the compiler used to compile the code. </summary>
        // <value>The name of the compiler used to compile the code.</value>
        [DataMember(Order = 6, Name="compilerName")]
        public System.String CompilerName {get; set; }


        //<summary> The version of the compiler used to compile the code. </summary>
        // <value>The version of the compiler used to compile the code.</value>
        [DataMember(Order = 7, Name="compilerVersion")]
        public System.String CompilerVersion {get; set; }


        //<summary> The path to an XML file that is local to the build engine. Must be processed locally and uploaded in array of ICompilePackage upon build complete.  The basic format is that the XML file has a root XML element of class 'compile-warnings', this root element may be empty or contain 'compile-warning' child XML elements.  The attribute 'type' should be set to 'warning', 'error', or 'info' for these elements.  You can also include other attributes to include structured descriptions for errors/warnings (e.g. 'message' or 'file') that you can use in the build result browser when you click on a record matching the type that you set. </summary>
        // <value>The path to an XML file that is local to the build engine. Must be processed locally and uploaded in array of ICompilePackage upon build complete.  The basic format is that the XML file has a root XML element of class 'compile-warnings', this root element may be empty or contain 'compile-warning' child XML elements.  The attribute 'type' should be set to 'warning', 'error', or 'info' for these elements.  You can also include other attributes to include structured descriptions for errors/warnings (e.g. 'message' or 'file') that you can use in the build result browser when you click on a record matching the type that you set.</value>
        [DataMember(Order = 8, Name="warnings")]
        public com.ibm.team.repository.Content Warnings {get; set; }


        //<summary> Array of ICompilePackage </summary>
        // <value>Array of ICompilePackage</value>
        [DataMember(Order = 9, Name="compilePackages")]
        public ICompilePackageHandle[] CompilePackages {get; set; }


        //<summary> The build result that has this contribution </summary>
        // <value>The build result that has this contribution</value>
        // <seealso cref="IBuildResult" /> 
        [DataMember(Order = 10, Name="buildResult")]
        public IBuildResultHandle BuildResult {get; set; }
    }
}
