/*
 * Extends ProductInfoDTO with a parent version string. Because base members serialize first,
 * ParentVersion comes after the five base members despite Order 1, and a patch can itself list
 * Patches.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.transport;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.repository.service.@internal.dto { 
  [DataContract(Namespace="http:///repository_DTO/dto.ecore")]
  public class PatchInfoDTO : global::com.ibm.team.repository.service.@internal.dto.ProductInfoDTO {
    [DataMember(Name="parentVersion", Order=1)]
    public string ParentVersion {
      get;
      set;
    }
  }
}
