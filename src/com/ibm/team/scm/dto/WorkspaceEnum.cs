namespace com.ibm.team.scm.dto {
  using System.Runtime.Serialization;
  
  /**
   * Auto-generated class for WorkspaceEnum.
   */
  [DataContractAttribute(Namespace="com.ibm.team.scm.dto")]
  public class WorkspaceEnum : com.ibm.team.repository.dtos.Value {
  }
}
