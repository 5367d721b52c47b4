namespace com.ibm.team.scm {
  using System.Runtime.Serialization;
  
  /**
   * Auto-generated class for ChangeSetHandle.
   */
  [DataContractAttribute(Namespace="com.ibm.team.scm")]
  public class ChangeSetHandle : com.ibm.team.repository.AuditableHandle, IChangeSetHandle {
  }
}
