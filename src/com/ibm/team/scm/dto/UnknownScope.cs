namespace com.ibm.team.scm.dto {
  using System.Runtime.Serialization;
  
  /**
   * Auto-generated class for UnknownScope.
   */
  [DataContractAttribute(Namespace="com.ibm.team.scm.dto")]
  public class UnknownScope : com.ibm.team.repository.dtos.Value {
  }
}
