/*
 * Carries the status of one property as a data contract: a message, the property name, a status
 * code object, an implementation class name and a numeric id, serialized in that order under the
 * repository DTO namespace.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.transport;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.repository.service.@internal.dto { 
  /// <summary>
  /// Status of one configuration property. Id is a long, so a missing element reads as zero.
  /// </summary>
  [DataContract(Namespace="http://repository_DTO/dto.ecore")]
  public class PropertyStatusDTO : global::com.ibm.team.repository.dtos.Value {
    [DataMember(Name="message", Order=1)]
    public string Message {
      get;
      set;
    }
    [DataMember(Name="name", Order=2)]
    public string Name {
      get;
      set;
    }
    /// <summary>
    /// StatusCode declares no data members, so this element carries only its type, and an absent
    /// element leaves Code null.
    /// </summary>
    [DataMember(Name="code", Order=3)]
    public global::com.ibm.team.repository.service.@internal.dto.StatusCode Code {
      get;
      set;
    }
    [DataMember(Name="implementationClassName", Order=4)]
    public string ImplementationClassName {
      get;
      set;
    }
    [DataMember(Name="id", Order=5)]
    public long Id {
      get;
      set;
    }
  }
}
