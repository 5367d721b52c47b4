/*
 * Adds a contributions array to all members of BuildResultRecordDTO.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.build.rest {
    [DataContract(Namespace = "com.ibm.team.build.rest")]
    public class BuildResultPresentationDTO : BuildResultRecordDTO {

        /// <summary>
        /// Order 1 does not clash with the base class's Order 1, because base members are written
        /// first and this one follows them.
        /// </summary>
        [DataMember(Name="contributions", Order=1)]
        public BuildResultContributionDTO[]/*BuildResultContributionDTO[]*/ Contributions { get; set; }
    }
}
