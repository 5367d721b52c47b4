/*
 * Names a group and holds its CounterDTO entries. It is the element type of
 * CountersInfoDTO.Groups, so a counters tree nests as info, groups, counters, facets.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.transport;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.repository.service.@internal.dto { 
  [DataContract(Namespace="http://repository_DTO/dto.ecore")]
  public class CounterGroupDTO : global::com.ibm.team.repository.dtos.Value {
    [DataMember(Name="name", Order=1)]
    public string Name {
      get;
      set;
    }
    [DataMember(Name="counters", Order=2)]
    public global::com.ibm.team.repository.service.@internal.dto.CounterDTO[] Counters {
      get;
      set;
    }
  }
}
