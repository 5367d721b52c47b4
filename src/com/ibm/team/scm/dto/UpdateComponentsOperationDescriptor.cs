/*
 * Extends WorkspaceOperationDescriptor with an array of ComponentOperationDescriptor entries,
 * which the serializer writes after the base class's members.
 */
namespace com.ibm.team.scm.dto {
  using System.Runtime.Serialization;
  
  /**
   * Auto-generated class for UpdateComponentsOperationDescriptor.
   */
  [DataContractAttribute(Namespace="com.ibm.team.scm.dto")]
  public class UpdateComponentsOperationDescriptor : WorkspaceOperationDescriptor {
    [DataMemberAttribute(Name = "componentOperations", Order = 1)]
    public ComponentOperationDescriptor[] ComponentOperations {
      get;
      set;
    }
  }
}
