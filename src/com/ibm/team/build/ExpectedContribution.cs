/*
 * Holds a single contribution identifier string, written as contributionId, which deserializes to
 * null when absent.
 */
using System;
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.build {
    [DataContract(Namespace = "com.ibm.team.build")]
    public class ExpectedContribution : Value {
        #region "String fields"
        [DataMember(Name="contributionId", Order=1)]
        public String /*String*/ ContributionId { get; set; }
        #endregion

    }
}
