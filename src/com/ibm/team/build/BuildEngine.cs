namespace com.ibm.team.build
{
    using System;
    using System.Runtime.Serialization;



    //<summary> A build engine listed in the system </summary>
    // <seealso cref="IBuildEngine" /> 
    [DataContract(Namespace="com.ibm.team.build")]
    public partial class BuildEngineHandle : com.ibm.team.repository.AuditableHandle, IBuildEngineHandle
    {
    }



    //<summary> This class cannot be extended. </summary>
    [DataContract(Namespace="com.ibm.team.build")]
    public partial class BuildEngine : com.ibm.team.repository.Auditable, IBuildEngineHandle
    {

        //<summary> Indicates whether or not cancellation is supported. </summary>
        // <value>Indicates whether or not cancellation is supported.</value>
        [DataMember(Order = 1, Name="supportsCancellation")]
        public System.Boolean SupportsCancellation {get; set; }


        //<summary> The polling interval for this engine in milliseconds </summary>
        // <value>The polling interval for this engine in milliseconds</value>
        [DataMember(Order = 2, Name="engineContactInterval")]
        public System.Int64 EngineContactInterval {get; set; }


        //<summary> Should the engine use the vanilla scheduler within Team Concert (that handles scheduling depending upon definition settings...e.g hour, minute, days of week), the default is true </summary>
        // <value>Should the engine use the vanilla scheduler within Team Concert (that handles scheduling depending upon definition settings...e.g hour, minute, days of week), the default is true</value>
        [DataMember(Order = 3, Name="useTeamScheduler")]
        public System.Boolean UseTeamScheduler {get; set; }


        //<summary> The array of IBuildDefinition objects that this engine supports </summary>
        // <value>The array of IBuildDefinition objects that this engine supports</value>
        // <seealso cref="IBuildDefinition" /> 
        [DataMember(Order = 4, Name="supportedBuildDefinitions")]
        public IBuildDefinitionHandle[] SupportedBuildDefinitions {get; set; }


        //<summary> The IBuildEngineActivity object associated with this engine </summary>
        // <value>The IBuildEngineActivity object associated with this engine</value>
        [DataMember(Order = 5, Name="buildEngineActivity")]
        public IBuildEngineActivityHandle BuildEngineActivity {get; set; }


        //<summary> The unique ID of this build engine </summary>
        // <value>The unique ID of this build engine</value>
        [DataMember(Order = 6, Name="id")]
        public System.String Id {get; set; }


        //<summary> Indicates whether or not the build engine is active </summary>
        // <value>Indicates whether or not the build engine is active</value>
        [DataMember(Order = 7, Name="active")]
        public System.Boolean Active {get; set; }


        //<summary> The process area to which the build engine belongs.  If null, the  build engine is global. </summary>
        // <value>The process area to which the build engine belongs.  If null, the  build engine is global.</value>ElementType
        [DataMember(Order = 8, Name="processArea")]
        public com.ibm.team.process.IProcessAreaHandle ProcessArea {get; set; }


        //<summary> The properties associated with the build engine </summary>
        // <value>The properties associated with the build engine</value>
        [DataMember(Order = 9, Name="properties")]
        public BuildProperty[] Properties {get; set; }


        //<summary> Configuration elements associated with this build engine. </summary>
        // <value>Configuration elements associated with this build engine.</value>
        [DataMember(Order = 10, Name="configurationElements")]
        public BuildConfigurationElement[] ConfigurationElements {get; set; }


        //<summary> A simple description </summary>
        // <value>A simple description</value>
        [DataMember(Order = 11, Name="description")]
        public System.String Description {get; set; }
    }



    //<summary> Represents a handle to an IBuildEngineActivity object </summary>
    // <seealso cref="IBuildEngineActivity" /> 
    [DataContract(Namespace="com.ibm.team.build")]
    public partial class BuildEngineActivityHandle : com.ibm.team.repository.SimpleItemHandle, IBuildEngineActivityHandle
    {
    }



    //<summary> This class cannot be extended. </summary>
    [DataContract(Namespace="com.ibm.team.build")]
    public partial class BuildEngineActivity : com.ibm.team.repository.SimpleItem, IBuildEngineActivityHandle
    {

        //<summary> Holds the last time that the engine contacted the repo </summary>
        // <value>Holds the last time that the engine contacted the repo</value>
        [DataMember(Order = 1, Name="lastContact")]
        public System.String LastContact {get; set; }
    }
}
