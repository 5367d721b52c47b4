namespace com.ibm.team.build
{
    using System;
    using System.Runtime.Serialization;


    //<summary> Specifies required and optional parameters to request a new build. </summary>
    [DataContract(Namespace="com.ibm.team.build")]
    public partial class BuildRequestParams : com.ibm.team.repository.dtos.Value
    {

        //<summary> A fully-resolved handle to the build definition which will be used to perform the build, inclusive of all build properties. </summary>
        // <value>A fully-resolved handle to the build definition which will be used to perform the build, inclusive of all build properties.</value>ElementType
        [DataMember(Order = 1, Name="buildDefinition")]
        public IBuildDefinitionHandle BuildDefinition {get; set; }


        //<summary> Properties to add or replace on the definition. </summary>
        // <value>Properties to add or replace on the definition.</value>
        [DataMember(Order = 2, Name="newOrModifiedBuildProperties")]
        public BuildProperty[] NewOrModifiedBuildProperties {get; set; }


        //<summary> Properties to remove before running the definition. </summary>
        // <value>Properties to remove before running the definition.</value>
        [DataMember(Order = 3, Name="deletedBuildProperties")]
        public BuildProperty[] DeletedBuildProperties {get; set; }


        //<summary> Allow requests to duplicate other requests. If set to false, duplicate requests will not be honored.  Often useful for time-based requesters. </summary>
        // <value>Allow requests to duplicate other requests. If set to false, duplicate requests will not be honored.  Often useful for time-based requesters.</value>
        [DataMember(Order = 4, Name="allowDuplicateRequests")]
        public System.Boolean AllowDuplicateRequests {get; set; }


        //<summary> Indicates that the build that will result from this request will be a personal build. The outcome of a personal build does not affect the health of team elements. </summary>
        // <value>Indicates that the build that will result from this request will be a personal build. The outcome of a personal build does not affect the health of team elements.</value>
        [DataMember(Order = 5, Name="personalBuild")]
        public System.Boolean PersonalBuild {get; set; }


        //<summary> An optional preference for the build engine(s) that should process this build. If specified, these handlers will be preferred over other build engines that are active for this  build definition/personal build option, but will not exclude those competing build engines. </summary>
        // <value>An optional preference for the build engine(s) that should process this build. If specified, these handlers will be preferred over other build engines that are active for this  build definition/personal build option, but will not exclude those competing build engines.</value>
        [DataMember(Order = 6, Name="potentialHandlers")]
        public IBuildEngineHandle[] PotentialHandlers {get; set; }


        //<summary> An optional parameter that is used to set whether the build should be started or not. If started, the build state transitions from NOT_STARTED to either INCOMPLETE or COMPLETED depending on the build behaviour. </summary>
        // <value>An optional parameter that is used to set whether the build should be started or not. If started, the build state transitions from NOT_STARTED to either INCOMPLETE or COMPLETED depending on the build behaviour.</value>
        [DataMember(Order = 7, Name="startBuild")]
        public System.Boolean StartBuild {get; set; }
    }
}
