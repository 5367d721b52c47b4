/*
 * Describes an installed product by id, build id, name and version, with its patches as
 * PatchInfoDTO entries. Since PatchInfoDTO derives from this class, each patch carries these same
 * members and its own Patches array, so the structure can nest to any depth.
 */
using System;
using System.Runtime.Serialization;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.transport;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.repository.service.@internal.dto { 
  [DataContract(Namespace="http://repository_DTO/dto.ecore")]
  public class ProductInfoDTO : global::com.ibm.team.repository.dtos.Value {
    [DataMember(Name="id", Order=1)]
    public string Id {
      get;
      set;
    }
    [DataMember(Name="buildId", Order=2)]
    public string BuildId {
      get;
      set;
    }
    [DataMember(Name="name", Order=3)]
    public string Name {
      get;
      set;
    }
    [DataMember(Name="version", Order=4)]
    public string Version {
      get;
      set;
    }
    [DataMember(Name="patches", Order=5)]
    public global::com.ibm.team.repository.service.@internal.dto.PatchInfoDTO[] Patches {
      get;
      set;
    }
  }
}
