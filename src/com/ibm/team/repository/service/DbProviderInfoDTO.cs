/*
 * Pairs a database provider id with the name of its implementation class, both as plain strings.
 * The class name is carried as text only, and nothing here loads or checks it.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.transport;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.repository.service.@internal.dto { 
  [DataContract(Namespace="http:///repository_DTO/dto.ecore")]
  public class DbProviderInfoDTO : global::com.ibm.team.repository.dtos.Value {
    [DataMember(Name="id", Order=1)]
    public string Id {
      get;
      set;
    }
    [DataMember(Name="implementationClass", Order=2)]
    public string ImplementationClass {
      get;
      set;
    }
  }
}
