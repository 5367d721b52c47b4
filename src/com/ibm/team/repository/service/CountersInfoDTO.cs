/*
 * Sits at the top of the counters tree as a single Groups array of CounterGroupDTO. A null array
 * and an empty array stay distinct after serialization.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.transport;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.repository.service.@internal.dto { 
  [DataContract(Namespace="http://repository_DTO/dto.ecore")]
  public class CountersInfoDTO : global::com.ibm.team.repository.dtos.Value {
    [DataMember(Name="groups", Order=1)]
    public global::com.ibm.team.repository.service.@internal.dto.CounterGroupDTO[] Groups {
      get;
      set;
    }
  }
}
