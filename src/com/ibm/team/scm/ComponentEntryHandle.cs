namespace com.ibm.team.scm {
  using System.Runtime.Serialization;
  
  /**
   * Auto-generated class for ComponentEntryHandle.
   */
  [DataContractAttribute(Namespace="com.ibm.team.scm")]
  public class ComponentEntryHandle : com.ibm.team.repository.SimpleItemHandle, IComponentEntryHandle {
  }
}
