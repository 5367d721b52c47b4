/*
 * Describes an OAuth consumer registration: key, name, user id, a trust flag, a secret with its
 * OAuthSecretType, a registration status, and any reasons its deletion would be denied.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.transport;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.repository.service.@internal.dto { 
  [DataContract(Namespace="http://repository_DTO/dto.ecore")]
  public class OAuthConsumerRegistrationDTO : global::com.ibm.team.repository.dtos.Value {
    [DataMember(Name="key", Order=1)]
    public string Key {
      get;
      set;
    }
    [DataMember(Name="trusted", Order=2)]
    public bool Trusted {
      get;
      set;
    }
    [DataMember(Name="name", Order=3)]
    public string Name {
      get;
      set;
    }
    [DataMember(Name="userId", Order=4)]
    public string UserId {
      get;
      set;
    }
    [DataMember(Name="secretType", Order=5)]
    public global::com.ibm.team.repository.OAuthSecretType SecretType {
      get;
      set;
    }
    [DataMember(Name="secret", Order=6)]
    public string Secret {
      get;
      set;
    }
    /// <summary>
    /// Null and an empty array serialize differently, so a reader that treats only one of them as
    /// meaning no reasons will misread the other.
    /// </summary>
    [DataMember(Name="reasonsToDenyDeletion", Order=7)]
    public string[] ReasonsToDenyDeletion {
      get;
      set;
    }
    [DataMember(Name="registrationStatus", Order=8)]
    public global::com.ibm.team.repository.service.@internal.dto.ConsumerRegistrationStatus RegistrationStatus {
      get;
      set;
    }
  }
}
