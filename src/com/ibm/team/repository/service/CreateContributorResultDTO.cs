/*
 * Reports the outcome of creating a contributor: its id as a string and an array of
 * LicenseAssignmentResultDTO entries, serialized in that order. Its elements are qualified by the
 * exact namespace string given below, which any peer must match.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.transport;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.repository.service.@internal.dto { 
  [DataContract(Namespace="http:///repository_DTO/dto.ecore")]
  public class CreateContributorResultDTO : global::com.ibm.team.repository.dtos.Value {
    [DataMember(Name="contributorId", Order=1)]
    public string ContributorId {
      get;
      set;
    }
    [DataMember(Name="licenseAssignmentResults", Order=2)]
    public global::com.ibm.team.repository.LicenseAssignmentResultDTO[] LicenseAssignmentResults {
      get;
      set;
    }
  }
}
