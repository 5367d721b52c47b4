namespace com.ibm.team.scm {
  using System.Runtime.Serialization;
  
  /**
   * Auto-generated class for ChangeHistoryHandle.
   */
  [DataContractAttribute(Namespace="com.ibm.team.scm")]
  public class ChangeHistoryHandle : com.ibm.team.repository.SimpleItemHandle, IChangeHistoryHandle {
  }
}
