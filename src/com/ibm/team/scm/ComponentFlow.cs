/*
 * Pairs a component handle with a CurrentFlows value as a serializable Value. It has no logic, so
 * whoever fills it must keep the two consistent.
 */
namespace com.ibm.team.scm {
  using System.Runtime.Serialization;
  
  /**
   * Auto-generated class for ComponentFlow.
   */
  [DataContractAttribute(Namespace="com.ibm.team.scm")]
  public class ComponentFlow : com.ibm.team.repository.dtos.Value {
    [DataMemberAttribute(Name = "component", Order = 1)]
    public IComponentHandle Component {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "currentFlows", Order = 2)]
    public CurrentFlows CurrentFlows {
      get;
      set;
    }
  }
}
