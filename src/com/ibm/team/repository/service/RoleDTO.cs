/*
 * Names one role by item id and name. RoleInfoDTO lists these in RoleDTOs, next to the assignments
 * in RoleAssignmentDTOs.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.transport;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.repository.service.@internal.dto { 
  [DataContract(Namespace="http://repository_DTO/dto.ecore")]
  public class RoleDTO : global::com.ibm.team.repository.dtos.Value {
    [DataMember(Name="itemId", Order=1)]
    public string ItemId {
      get;
      set;
    }
    [DataMember(Name="name", Order=2)]
    public string Name {
      get;
      set;
    }
  }
}
