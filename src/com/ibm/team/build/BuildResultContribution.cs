namespace com.ibm.team.build
{
    using System;
    using System.Runtime.Serialization;



    //<summary> A build result contribution. Each build will probably have at least one of these, which contains at least the data required to start the final part of the build process. </summary>
    [DataContract(Namespace="com.ibm.team.build")]
    public partial class BuildResultContribution : com.ibm.team.repository.dtos.Value
    {
        //<summary> A name that allow for unique identification of the data.  Note that this does not have to be unique across results. </summary>
        // <value>A name that allow for unique identification of the data.  Note that this does not have to be unique across results.</value>
        [DataMember(Order = 1, Name="label")]
        public System.String Label {get; set; }

        //<summary> An overall result that describes the success of this particular contribution to the overall build result. </summary>
        // <value>An overall result that describes the success of this particular contribution to the overall build result.</value>
        [DataMember(Order = 2, Name="contributionStatus")]
        public System.String ContributionStatus {get; set; }


        //<summary> The time taken to create this contribution. </summary>
        // <value>The time taken to create this contribution.</value>
        [DataMember(Order = 3, Name="timeTaken")]
        public System.Int64 TimeTaken {get; set; }


        //<summary> Whether or not the success/failure of this contribution should impact the overall result of the build result to which it is added. </summary>
        // <value>Whether or not the success/failure of this contribution should impact the overall result of the build result to which it is added.</value>
        [DataMember(Order = 4, Name="impactsPrimaryResult")]
        public System.Boolean ImpactsPrimaryResult {get; set; }


        //<summary> The unique identifier of the contribution type for extended results. </summary>
        // <value>The unique identifier of the contribution type for extended results.</value>
        [DataMember(Order = 5, Name="extendedContributionTypeId")]
        public System.String ExtendedContributionTypeId {get; set; }


        //<summary> The external data, if any. This data will be retrieved in streaming fashion.  Depending upon the use case you may want to ensure that the data has been requested from the server before processing it.  This generally won't block UI updates. </summary>
        // <value>The external data, if any. This data will be retrieved in streaming fashion.  Depending upon the use case you may want to ensure that the data has been requested from the server before processing it.  This generally won't block UI updates.</value>
        [DataMember(Order = 6, Name="extendedContributionData")]
        public com.ibm.team.repository.Content ExtendedContributionData {get; set; }


        //<summary> The name of the logical component this contribution refers to. </summary>
        // <value>The name of the logical component this contribution refers to.</value>
        [DataMember(Order = 7, Name="componentName")]
        public System.String ComponentName {get; set; }


        //<summary> The item in the repository to which this contribution refers. </summary>
        // <value>The item in the repository to which this contribution refers.</value>
        [DataMember(Order = 8, Name="extendedContribution")]
        public com.ibm.team.repository.Item ExtendedContribution {get; set; }


        //<summary> The extended contribution properties associated with the contribution. </summary>
        // <value>The extended contribution properties associated with the contribution.</value>
        [DataMember(Order = 9, Name="extendedContributionProperties")]
        public ContributionProperty[] ExtendedContributionProperties {get; set; }
    }
}
