namespace com.ibm.team.build
{
    using System;
    using System.Runtime.Serialization;




    //<summary> A handle onto a result, stored outside the build result. </summary>
    // <seealso cref="IBuildResultContributions" /> 
    [DataContract(Namespace="com.ibm.team.build")]
    public partial class BuildResultContributionsHandle : com.ibm.team.repository.SimpleItemHandle, IBuildResultContributionsHandle
    {
    }



    //<summary> Store contributors that contribute to the build result outside the  build result. </summary>
    [DataContract(Namespace="com.ibm.team.build")]
    public partial class BuildResultContributions : com.ibm.team.repository.SimpleItem, IBuildResultContributionsHandle
    {

        //<summary> A set of build result contributions. </summary>
        // <value>A set of build result contributions.</value>
        [DataMember(Order = 1, Name="contributions")]
        public BuildResultContribution[] Contributions {get; set; }


        //<summary> Indicates the build result contributions is deleted. </summary>
        // <value>Indicates the build result contributions is deleted.</value>
        [DataMember(Order = 2, Name="deleted")]
        public System.Boolean Deleted {get; set; }


        //<summary> The build result that has this contributions </summary>
        // <value>The build result that has this contributions</value>
        // <seealso cref="IBuildResult" /> 
        [DataMember(Order = 3, Name="buildResult")]
        public IBuildResultHandle BuildResult {get; set; }
    }
}
