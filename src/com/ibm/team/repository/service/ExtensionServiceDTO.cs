/*
 * Carries only an extension service's implementation class name, as a string. Its wire name
 * "implementationClassName" is the same name ServiceDTO uses for its third member.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.transport;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.repository.service.@internal.dto { 
  [DataContract(Namespace="http://repository_DTO/dto.ecore")]
  public class ExtensionServiceDTO : global::com.ibm.team.repository.dtos.Value {
    [DataMember(Name="implementationClassName", Order=1)]
    public string ImplementationClassName {
      get;
      set;
    }
  }
}
