/*
 * Reports the server version, its build id and whether startup succeeded. ServicesInitSuccess is
 * an int while RepoInitSuccess is a bool, so the first can hold more than two values, and its
 * meaning is not fixed here.
 */
using System;
using System.Runtime.Serialization;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.transport;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.repository.service.@internal.dto { 
  [DataContract(Namespace="http:///repository_DTO/dto.ecore")]
  public class ServerStatusDTO : global::com.ibm.team.repository.dtos.Value {
    [DataMember(Name="version", Order=1)]
    public string Version {
      get;
      set;
    }
    [DataMember(Name="buildId", Order=2)]
    public string BuildId {
      get;
      set;
    }
    [DataMember(Name="servicesInitSuccess", Order=3)]
    public int ServicesInitSuccess {
      get;
      set;
    }
    [DataMember(Name="repoInitSuccess", Order=4)]
    public bool RepoInitSuccess {
      get;
      set;
    }
  }
}
