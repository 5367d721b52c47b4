/*
 * Wraps an array of LicenseUploadResultDTO so several license upload results travel as one object.
 * A null array and an empty array serialize differently.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.transport;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.repository.service.@internal.dto { 
  [DataContract(Namespace="http://repository_DTO/dto.ecore")]
  public class MultiLicenseUploadResultDTO : global::com.ibm.team.repository.dtos.Value {
    [DataMember(Name="licenses", Order=1)]
    public global::com.ibm.team.repository.service.@internal.dto.LicenseUploadResultDTO[] Licenses {
      get;
      set;
    }
  }
}
