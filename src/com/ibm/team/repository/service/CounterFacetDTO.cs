/*
 * Holds one named facet of a counter: a long count, double statistics and a CounterType, each
 * serialized under the wire name given in its DataMember.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.transport;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.repository.service.@internal.dto { 
  [DataContract(Namespace="http://repository_DTO/dto.ecore")]
  public class CounterFacetDTO : global::com.ibm.team.repository.dtos.Value {
    [DataMember(Name="name", Order=1)]
    public string Name {
      get;
      set;
    }
    [DataMember(Name="count", Order=2)]
    public long Count {
      get;
      set;
    }
    [DataMember(Name="min", Order=3)]
    public double Min {
      get;
      set;
    }
    [DataMember(Name="max", Order=4)]
    public double Max {
      get;
      set;
    }
    [DataMember(Name="stdv", Order=5)]
    public double Stdv {
      get;
      set;
    }
    [DataMember(Name="total", Order=6)]
    public double Total {
      get;
      set;
    }
    [DataMember(Name="counterType", Order=7)]
    public global::com.ibm.team.repository.service.@internal.dto.CounterType CounterType {
      get;
      set;
    }
    /// <summary>
    /// Average is stored, not computed. With Total 10 and Count 4, nothing here yields 2.5, so
    /// whoever fills the object must set Average alongside the other members.
    /// </summary>
    [DataMember(Name="average", Order=8)]
    public double Average {
      get;
      set;
    }
  }
}
