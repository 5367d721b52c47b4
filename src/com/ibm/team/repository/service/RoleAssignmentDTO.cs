/*
 * Assigns roles to one contributor: the contributor's item id and name, plus the item ids of the
 * roles as strings. Nothing here checks RoleItemIds against any RoleDTO entries.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.transport;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.repository.service.@internal.dto { 
  [DataContract(Namespace="http://repository_DTO/dto.ecore")]
  public class RoleAssignmentDTO : global::com.ibm.team.repository.dtos.Value {
    [DataMember(Name="contributorItemId", Order=1)]
    public string ContributorItemId {
      get;
      set;
    }
    [DataMember(Name="contributorName", Order=2)]
    public string ContributorName {
      get;
      set;
    }
    [DataMember(Name="roleItemIds", Order=3)]
    public string[] RoleItemIds {
      get;
      set;
    }
  }
}
