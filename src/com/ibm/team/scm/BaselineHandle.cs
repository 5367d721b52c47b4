namespace com.ibm.team.scm {
  using System.Runtime.Serialization;
  
  /**
   * Auto-generated class for BaselineHandle.
   */
  [DataContractAttribute(Namespace="com.ibm.team.scm")]
  public class BaselineHandle : com.ibm.team.repository.AuditableHandle, IBaselineHandle {
  }
}
