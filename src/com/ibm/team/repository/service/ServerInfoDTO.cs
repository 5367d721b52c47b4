/*
 * Reports a server snapshot: version and build ids, uptime, three memory figures, database
 * availability, VM and Java details with any VM error message, the public URI, a repository-roles
 * flag and a ServerStateDTO. Every member is an independent property filled by whoever builds the
 * object.
 */
using System;
using System.Runtime.Serialization;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.transport;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.repository.service.@internal.dto { 
  [DataContract(Namespace="http://repository_DTO/dto.ecore")]
  public class ServerInfoDTO : global::com.ibm.team.repository.dtos.Value {
    [DataMember(Name="version", Order=1)]
    public string Version {
      get;
      set;
    }
    /// <summary>
    /// Uptime and the memory figures are longs with no unit stated here, and nothing derives one
    /// from another. Since longs default to 0, a value of 0 can mean either unset or a real zero.
    /// </summary>
    [DataMember(Name="uptime", Order=2)]
    public long Uptime {
      get;
      set;
    }
    [DataMember(Name="maxMemory", Order=3)]
    public long MaxMemory {
      get;
      set;
    }
    [DataMember(Name="totalMemory", Order=4)]
    public long TotalMemory {
      get;
      set;
    }
    [DataMember(Name="freeMemory", Order=5)]
    public long FreeMemory {
      get;
      set;
    }
    [DataMember(Name="databaseAvailable", Order=6)]
    public bool DatabaseAvailable {
      get;
      set;
    }
    [DataMember(Name="vmInfo", Order=7)]
    public string VmInfo {
      get;
      set;
    }
    [DataMember(Name="usingRepositoryRoles", Order=8)]
    public bool UsingRepositoryRoles {
      get;
      set;
    }
    [DataMember(Name="buildId", Order=9)]
    public string BuildId {
      get;
      set;
    }
    [DataMember(Name="javaVersion", Order=10)]
    public string JavaVersion {
      get;
      set;
    }
    [DataMember(Name="vmVendor", Order=11)]
    public string VmVendor {
      get;
      set;
    }
    [DataMember(Name="vmName", Order=12)]
    public string VmName {
      get;
      set;
    }
    /// <summary>
    /// VmErrorMessage is a string carried next to VmInfo, VmVendor and VmName, and it stays null
    /// when never set.
    /// </summary>
    [DataMember(Name="vmErrorMessage", Order=13)]
    public string VmErrorMessage {
      get;
      set;
    }
    [DataMember(Name="publicURI", Order=14)]
    public string PublicURI {
      get;
      set;
    }
    [DataMember(Name="serverState", Order=15)]
    public global::com.ibm.team.repository.ServerStateDTO ServerState {
      get;
      set;
    }
  }
}
