/*
 * Describes a friend server entry: a title, a root services URL, an id, an internal flag, an SCR
 * URL, and an OAuth consumer key with its secret.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.transport;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.repository.service.@internal.dto { 
  [DataContract(Namespace="http://repository_DTO/dto.ecore")]
  public class FriendDTO : global::com.ibm.team.repository.dtos.Value {
    [DataMember(Name="title", Order=1)]
    public string Title {
      get;
      set;
    }
    [DataMember(Name="rootServicesURL", Order=2)]
    public string RootServicesURL {
      get;
      set;
    }
    [DataMember(Name="oAuthConsumerKey", Order=3)]
    public string OAuthConsumerKey {
      get;
      set;
    }
    [DataMember(Name="internal", Order=4)]
    public bool Internal {
      get;
      set;
    }
    [DataMember(Name="id", Order=5)]
    public string Id {
      get;
      set;
    }
    /// <summary>
    /// The secret is a plain string member like any other, so every serialized copy of this object
    /// includes it unless the member is cleared first.
    /// </summary>
    [DataMember(Name="oAuthConsumerSecret", Order=6)]
    public string OAuthConsumerSecret {
      get;
      set;
    }
    [DataMember(Name="scrURL", Order=7)]
    public string ScrURL {
      get;
      set;
    }
  }
}
