/*
 * Reports a contributor's state before and after an external registry update, with all three
 * members as strings. Its contract namespace is the .NET namespace text rather than the URI form
 * its neighbors use, so its elements are qualified differently from theirs.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.transport;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.repository.service.@internal.dto { 
  [DataContract(Namespace="com.ibm.team.repository.service.@internal.dto")]
  public class ExternalUserRegistryUpdateResponseDTO : global::com.ibm.team.repository.dtos.Value {
    [DataMember(Name="oldContributorState", Order=1)]
    public string OldContributorState {
      get;
      set;
    }
    [DataMember(Name="newContributorState", Order=2)]
    public string NewContributorState {
      get;
      set;
    }
    [DataMember(Name="contributor", Order=3)]
    public string Contributor {
      get;
      set;
    }
  }
}
