/*
 * Names one counter and holds its facets as CounterFacetDTO entries. CounterGroupDTO collects
 * counters and CountersInfoDTO collects groups, so the data nests as groups, counters, facets.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.transport;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.repository.service.@internal.dto { 
  [DataContract(Namespace="http://repository_DTO/dto.ecore")]
  public class CounterDTO : global::com.ibm.team.repository.dtos.Value {
    [DataMember(Name="name", Order=1)]
    public string Name {
      get;
      set;
    }
    [DataMember(Name="facets", Order=2)]
    public global::com.ibm.team.repository.service.@internal.dto.CounterFacetDTO[] Facets {
      get;
      set;
    }
  }
}
