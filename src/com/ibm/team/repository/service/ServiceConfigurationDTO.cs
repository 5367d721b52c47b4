/*
 * Serializes a service name, its configuration properties and an implementation class name as one
 * data contract, with the element names and orders fixing the wire form.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.transport;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.repository.service.@internal.dto { 
  /// <summary>
  /// Configuration for one service. Properties is null when the element is absent.
  /// </summary>
  [DataContract(Namespace="http://repository_DTO/dto.ecore")]
  public class ServiceConfigurationDTO : global::com.ibm.team.repository.dtos.Value {
    [DataMember(Name="service", Order=1)]
    public string Service {
      get;
      set;
    }
    /// <summary>
    /// An empty element gives an empty array, unlike the null from an absent one, so callers must
    /// check for both.
    /// </summary>
    [DataMember(Name="properties", Order=2)]
    public global::com.ibm.team.repository.service.@internal.dto.ConfigurationPropertyDTO[] Properties {
      get;
      set;
    }
    [DataMember(Name="implementationClassName", Order=3)]
    public string ImplementationClassName {
      get;
      set;
    }
  }
}
