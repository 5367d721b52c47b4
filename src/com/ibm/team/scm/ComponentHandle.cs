namespace com.ibm.team.scm {
  using System.Runtime.Serialization;
  
  /**
   * Auto-generated class for ComponentHandle.
   */
  [DataContractAttribute(Namespace="com.ibm.team.scm")]
  public class ComponentHandle : com.ibm.team.repository.AuditableHandle, IComponentHandle {
  }
}
