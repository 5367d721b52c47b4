/*
 * Bundles an array of RoleDTO definitions with an array of RoleAssignmentDTO entries. The arrays
 * are independent, so their lengths need not match, and nothing here links an assignment's role
 * ids to a definition.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.transport;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.repository.service.@internal.dto { 
  [DataContract(Namespace="http://repository_DTO/dto.ecore")]
  public class RoleInfoDTO : global::com.ibm.team.repository.dtos.Value {
    [DataMember(Name="roleDTOs", Order=1)]
    public global::com.ibm.team.repository.service.@internal.dto.RoleDTO[] RoleDTOs {
      get;
      set;
    }
    [DataMember(Name="roleAssignmentDTOs", Order=2)]
    public global::com.ibm.team.repository.service.@internal.dto.RoleAssignmentDTO[] RoleAssignmentDTOs {
      get;
      set;
    }
  }
}
