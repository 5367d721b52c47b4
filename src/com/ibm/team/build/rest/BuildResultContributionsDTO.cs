/*
 * Bundles a full BuildResult with an array of BuildResultContributionDTO, each of which also
 * carries its own buildResultItemId string.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.build.rest {
    [DataContract(Namespace = "com.ibm.team.build.rest")]
    public class BuildResultContributionsDTO : Virtual {
        [DataMember(Name="buildResult", Order=1)]
        public BuildResult BuildResult { get; set; }

        [DataMember(Name="contributions", Order=2)]
        public com.ibm.team.build.rest.BuildResultContributionDTO[]/*BuildResultContributionDTO[]*/ Contributions { get; set; }
    }

}
