namespace com.ibm.team.scm {
  using System.Runtime.Serialization;
  
  /**
   * Auto-generated class for BaselineSetHandle.
   */
  [DataContractAttribute(Namespace="com.ibm.team.scm")]
  public class BaselineSetHandle : com.ibm.team.repository.SimpleItemHandle, IBaselineSetHandle {
  }
}
