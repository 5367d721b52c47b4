namespace com.ibm.team.build
{
    using System;
    using System.Runtime.Serialization;



    //<summary> A build request. </summary>
    [DataContract(Namespace="com.ibm.team.build")]
    public partial class BuildRequestHandle : com.ibm.team.repository.AuditableHandle, IBuildRequestHandle
    {
    }



    //<summary> A build request. </summary>
    [DataContract(Namespace="com.ibm.team.build")]
    public partial class BuildRequest : com.ibm.team.repository.Auditable, IBuildRequestHandle
    {

        //<summary> Indicates whether this request has been assigned to a build engine. </summary>
        // <value>Indicates whether this request has been assigned to a build engine.</value>
        [DataMember(Order = 1, Name="processed")]
        public System.Boolean Processed {get; set; }


        //<summary> The contributor that requested this build.  May be unresolved if the build was requested as part of an atomic operation. </summary>
        // <value>The contributor that requested this build.  May be unresolved if the build was requested as part of an atomic operation.</value>ElementType
        [DataMember(Order = 2, Name="initiatingContributor")]
        public com.ibm.team.repository.IContributorHandle InitiatingContributor {get; set; }


        //<summary> The contributor engaged with handling this build.  This will be null until a build engine starts handling the build. </summary>
        // <value>The contributor engaged with handling this build.  This will be null until a build engine starts handling the build.</value>ElementType
        [DataMember(Order = 3, Name="handlingContributor")]
        public com.ibm.team.repository.IContributorHandle HandlingContributor {get; set; }


        //<summary> The build that this request will cause to be run.  This link will exist as soon as the  request is added to the system. </summary>
        // <value>The build that this request will cause to be run.  This link will exist as soon as the  request is added to the system.</value>ElementType
        [DataMember(Order = 4, Name="buildResult")]
        public IBuildResultHandle BuildResult {get; set; }


        //<summary> The list of build engines that may handle this build request.  This will be null until a build engine starts handling the build request. </summary>
        // <value>The list of build engines that may handle this build request.  This will be null until a build engine starts handling the build request.</value>
        [DataMember(Order = 5, Name="potentialHandlers")]
        public IBuildEngineHandle[] PotentialHandlers {get; set; }


        //<summary> The build engine that has a lock on this request.  This will be null until a build engine starts handling the build request. </summary>
        // <value>The build engine that has a lock on this request.  This will be null until a build engine starts handling the build request.</value>ElementType
        [DataMember(Order = 6, Name="handler")]
        public IBuildEngineHandle Handler {get; set; }


        //<summary> The build action requested for the build. </summary>
        // <value>The build action requested for the build.</value>
        [DataMember(Order = 7, Name="buildAction")]
        public BuildAction BuildAction {get; set; }


        //<summary> The definition instance describing the desired build. </summary>
        // <value>The definition instance describing the desired build.</value>
        [DataMember(Order = 8, Name="buildDefinitionInstance")]
        public BuildDefinitionInstance BuildDefinitionInstance {get; set; }


        //<summary> Created time of the BuildRequest </summary>
        // <value>Created time of the BuildRequest</value>
        [DataMember(Order = 9, Name="created")]
        public System.String Created {get; set; }
    }
}
