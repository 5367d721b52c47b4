/*
 * Couples a BuildResultContribution with a content URI string and the owning build result's item
 * id.
 */
using System;
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.build.rest {
    [DataContract(Namespace = "com.ibm.team.build.rest")]
    public class BuildResultContributionDTO : Virtual {

        [DataMember(Name="contribution", Order=1)]
        public BuildResultContribution Contribution { get; set; }

        #region "String fields"
        [DataMember(Name="contentUri", Order=2)]
        public String /*String*/ ContentUri { get; set; }

        /// <summary>
        /// The build result is named here by an id string rather than by a handle, unlike in the
        /// compile DTOs.
        /// </summary>
        [DataMember(Name="buildResultItemId", Order=3)]
        public String /*String*/ BuildResultItemId { get; set; }
        #endregion

    }
}
