/*
 * Describes a user in an external registry, adding a user id, a name and an archived state to the
 * RepoItem base members, which the serializer writes first.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.transport;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.repository.service.@internal.dto { 
  [DataContract(Namespace="http:///repository_DTO/dto.ecore")]
  public class ExternalUserDTO : RepoItem {
    [DataMember(Name="userId", Order=1)]
    public string UserId {
      get;
      set;
    }
    [DataMember(Name="name", Order=2)]
    public string Name {
      get;
      set;
    }
    /// <summary>
    /// Because this is nullable, null stays distinct from false on the wire.
    /// </summary>
    [DataMember(Name="archived", Order=3)]
    public bool? Archived {
      get;
      set;
    }
  }
}
