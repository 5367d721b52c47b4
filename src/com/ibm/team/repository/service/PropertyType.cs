/*
 * Declares no data members of its own, so anything it serializes comes from the Value base class.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.transport;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.repository.service.@internal.dto { 
  [DataContract(Namespace="http://repository_DTO/dto.ecore")]
  public class PropertyType : global::com.ibm.team.repository.dtos.Value {
  }
}
