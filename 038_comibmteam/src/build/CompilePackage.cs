namespace com.ibm.team.build
{
    using System;
    using System.Runtime.Serialization;



    //<summary> A handle onto a compile package, stored outside the parent contribution. </summary>
    // <seealso cref="ICompilePackage" /> 
    [DataContract(Namespace="com.ibm.team.build")]
    public partial class CompilePackageHandle : com.ibm.team.repository.SimpleItemHandle, ICompilePackageHandle
    {
    }



    //<summary> A package that represents the data returned from a 'compile' step in UrbanCode BuildForge, including errors, warnings, files built, file version. </summary>
    [DataContract(Namespace="com.ibm.team.build")]
    public partial class CompilePackage : com.ibm.team.repository.SimpleItem, ICompilePackageHandle
    {

        //<summary> The count of errors (optional). </summary>
        // <value>The count of errors (optional).</value>
        [DataMember(Order = 1, Name="errorCount")]
        public System.Int32 ErrorCount {get; set; }


        //<summary> The count of warnings. </summary>
        // <value>The count of warnings.</value>
        [DataMember(Order = 2, Name="warningCount")]
        public System.Int32 WarningCount {get; set; }


        //<summary> The path to an XML file that is local to the build engine. Must be processed locally and uploaded in array of ICompilePackage upon build complete.  The basic format is that the XML file has a root XML element of class 'compile-errors', this root element may be empty or contain 'compile-error' child XML elements.  The attribute 'type' should be set to 'error', 'warning', or 'info' for these elements.  You can also include other attributes to include structured descriptions for errors/warnings (e.g. 'message' or 'file') that you can use in the build result browser when you click on a record matching the type that you set. </summary>
        // <value>The path to an XML file that is local to the build engine. Must be processed locally and uploaded in array of ICompilePackage upon build complete.  The basic format is that the XML file has a root XML element of class 'compile-errors', this root element may be empty or contain 'compile-error' child XML elements.  The attribute 'type' should be set to 'error', 'warning', or 'info' for these elements.  You can also include other attributes to include structured descriptions for errors/warnings (e.g. 'message' or 'file') that you can use in the build result browser when you click on a record matching the type that you set.</value>
        [DataMember(Order = 3, Name="errors")]
        public com.ibm.team.repository.Content Errors {get; set; }


        //<summary> The number of classes in the compile package </summary>
        // <value>The number of classes in the compile package</value>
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
    }
}
