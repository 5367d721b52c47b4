namespace com.ibm.team.build
{
    using System;
    using System.Runtime.Serialization;



    //<summary> A result of an actual build that was performed. </summary>
    [DataContract(Namespace="com.ibm.team.build")]
    public partial class BuildResultHandle : com.ibm.team.repository.AuditableHandle, IBuildResultHandle
    {
    }



    //<summary> A result of an actual build that was performed. </summary>
    // <seealso cref="IBuildResult" /> 
    [DataContract(Namespace="com.ibm.team.build")]
    public partial class BuildResult : com.ibm.team.repository.Auditable, IBuildResultHandle
    {

        //<summary> The build status, which is one of SUCCESS, WARNING, ERROR, or CANCELED. </summary>
        // <value>The build status, which is one of SUCCESS, WARNING, ERROR, or CANCELED.</value>
        [DataMember(Order = 1, Name="buildStatus")]
        public System.String BuildStatus {get; set; }


        //<summary> The build's state, which is either COMPLETE or INCOMPLETE. </summary>
        // <value>The build's state, which is either COMPLETE or INCOMPLETE.</value>
        [DataMember(Order = 2, Name="buildState")]
        public System.String BuildState {get; set; }


        //<summary> The build's label. </summary>
        // <value>The build's label.</value>
        [DataMember(Order = 3, Name="label")]
        public System.String Label {get; set; }


        //<summary> The total time taken by the build. </summary>
        // <value>The total time taken by the build.</value>
        [DataMember(Order = 4, Name="buildTimeTaken")]
        public System.Int64 BuildTimeTaken {get; set; }


        //<summary> The time that the build started. </summary>
        // <value>The time that the build started.</value>
        [DataMember(Order = 5, Name="buildStartTime")]
        public System.Int64 BuildStartTime {get; set; }


        //<summary> An optional summary for contributors who wish to  provide more information about the build than its name. </summary>
        // <value>An optional summary for contributors who wish to  provide more information about the build than its name.</value>
        [DataMember(Order = 6, Name="summary")]
        public System.String Summary {get; set; }


        //<summary> The build requests that will cause this build result to be created. </summary>
        // <value>The build requests that will cause this build result to be created.</value>
        [DataMember(Order = 7, Name="buildRequests")]
        public IBuildRequestHandle[] BuildRequests {get; set; }


        //<summary> Indicates whether or not to ignore warnings for the overall outcome of the build. Default is true. Will be ignored if warningStates is set </summary>
        // <value>Indicates whether or not to ignore warnings for the overall outcome of the build. Default is true. Will be ignored if warningStates is set</value>
        [DataMember(Order = 8, Name="ignoreWarnings")]
        public System.Boolean IgnoreWarnings {get; set; }


        //<summary> A list of build contributions contribute to this build result. </summary>
        // <value>A list of build contributions contribute to this build result.</value>
        [DataMember(Order = 9, Name="buildResultContributions")]
        public IBuildResultContributionsHandle BuildResultContributions {get; set; }


        //<summary> The build definition on which this build result is based </summary>
        // <value>The build definition on which this build result is based</value>
        [DataMember(Order = 10, Name="buildDefinition")]
        public IBuildDefinitionHandle BuildDefinition {get; set; }


        //<summary> The output of the build done performed before resulting in this build result. </summary>
        // <value>The output of the build done performed before resulting in this build result.</value>
        [DataMember(Order = 11, Name="buildActivities")]
        public IBuildActivitiesHandle BuildActivities {get; set; }


        //<summary> A string containing some tag information.  What those tags are exactly is determined by contributors to the build result. </summary>
        // <value>A string containing some tag information.  What those tags are exactly is determined by contributors to the build result.</value>
        [DataMember(Order = 12, Name="tags")]
        public System.String Tags {get; set; }


        //<summary> Indicates whether or not this build result is allowed to be deleted. For the time being, it is not possible to manually delete results of personal builds.  Automatic pruning policies still treat them normally. </summary>
        // <value>Indicates whether or not this build result is allowed to be deleted. For the time being, it is not possible to manually delete results of personal builds.  Automatic pruning policies still treat them normally.</value>
        [DataMember(Order = 13, Name="deleteAllowed")]
        public System.Boolean DeleteAllowed {get; set; }


        //<summary> Indicates whether or not this build result is a personal build and is only available locally. By default, builds are personal: false. </summary>
        // <value>Indicates whether or not this build result is a personal build and is only available locally. By default, builds are personal: false.</value>
        [DataMember(Order = 14, Name="personalBuild")]
        public System.Boolean PersonalBuild {get; set; }
    }
}
