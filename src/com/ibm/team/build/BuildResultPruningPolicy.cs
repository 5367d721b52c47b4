namespace com.ibm.team.build
{
    using System;
    using System.Runtime.Serialization;



    //<summary> A policy for pruning existing build results under a build definition. </summary>
    [DataContract(Namespace="com.ibm.team.build")]
    public partial class BuildResultPruningPolicy : com.ibm.team.repository.dtos.Value
    {

        //<summary> The number of successful builds results that will be kept after attempting to prune out the unnecessary results. </summary>
        // <value>The number of successful builds results that will be kept after attempting to prune out the unnecessary results.</value>
        [DataMember(Order = 1, Name="successfulResultsToKeep")]
        public System.Int32 SuccessfulResultsToKeep {get; set; }


        //<summary> The number of failed builds results that will be kept after attempting to prune out the unnecessary results. </summary>
        // <value>The number of failed builds results that will be kept after attempting to prune out the unnecessary results.</value>
        [DataMember(Order = 2, Name="failedResultsToKeep")]
        public System.Int32 FailedResultsToKeep {get; set; }


        //<summary> Indicates whether the policy is enabled </summary>
        // <value>Indicates whether the policy is enabled</value>
        [DataMember(Order = 3, Name="enabled")]
        public System.Boolean Enabled {get; set; }
    }
}
