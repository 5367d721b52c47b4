/*
 * Nests a single BuildResultContributionDTO under contributionDTO, adding another wrapping level
 * around the contribution.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.build.rest {
    [DataContract(Namespace = "com.ibm.team.build.rest")]
    public class BuildResultContributionContentDTO : Virtual {

        [DataMember(Name="contributionDTO", Order=1)]
        public BuildResultContributionDTO ContributionDTO { get; set; }
    }
}
