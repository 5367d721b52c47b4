/*
 * Holds four LDAP query strings: one to find users by user id, one by name, one by any name, and
 * one to find a user's groups. They are stored as text only; nothing here builds or validates
 * them.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.transport;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.repository.service.@internal.dto { 
  [DataContract(Namespace="http://repository_DTO/dto.ecore")]
  public class LDAPPropertyValuesDTO : global::com.ibm.team.repository.dtos.Value {
    [DataMember(Name="findUsersByUserIdQuery", Order=1)]
    public string FindUsersByUserIdQuery {
      get;
      set;
    }
    [DataMember(Name="findUsersByNameQuery", Order=2)]
    public string FindUsersByNameQuery {
      get;
      set;
    }
    [DataMember(Name="findUsersByAnyNameQuery", Order=3)]
    public string FindUsersByAnyNameQuery {
      get;
      set;
    }
    [DataMember(Name="findGroupsForUserQuery", Order=4)]
    public string FindGroupsForUserQuery {
      get;
      set;
    }
  }
}
