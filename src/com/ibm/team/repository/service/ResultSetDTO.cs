/*
 * Pairs an int Count with an array of RepoItem elements. Count is set on its own, so it need not
 * equal the array length; for example, it can be 40 with 10 elements.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.transport;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.repository.service.@internal.dto { 
  [DataContract(Namespace="http://repository_DTO/dto.ecore")]
  public class ResultSetDTO : global::com.ibm.team.repository.dtos.Value {
    [DataMember(Name="count", Order=1)]
    public int Count {
      get;
      set;
    }
    [DataMember(Name="elements", Order=2)]
    public RepoItem[] Elements {
      get;
      set;
    }
  }
}
