/*
 * Pairs a ServiceDTO with its StatusDTO, with the status serialized before the service. Either
 * member may be null, since nothing here requires them.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.transport;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.repository.service.@internal.dto { 
  [DataContract(Namespace="http://repository_DTO/dto.ecore")]
  public class ServiceStatusDTO : global::com.ibm.team.repository.dtos.Value {
    [DataMember(Name="status", Order=1)]
    public global::com.ibm.team.repository.service.@internal.dto.StatusDTO Status {
      get;
      set;
    }
    [DataMember(Name="service", Order=2)]
    public global::com.ibm.team.repository.service.@internal.dto.ServiceDTO Service {
      get;
      set;
    }
  }
}
