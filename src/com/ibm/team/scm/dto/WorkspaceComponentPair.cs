/*
 * Holds one workspace handle and one component handle together as a Value. This class adds no
 * validation and no equality override of its own.
 */
namespace com.ibm.team.scm.dto {
  using System.Runtime.Serialization;
  
  /**
   * Auto-generated class for WorkspaceComponentPair.
   */
  [DataContractAttribute(Namespace="com.ibm.team.scm.dto")]
  public class WorkspaceComponentPair : com.ibm.team.repository.dtos.Value {
    [DataMemberAttribute(Name = "workspace", Order = 1)]
    public IWorkspaceHandle Workspace {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "component", Order = 2)]
    public IComponentHandle Component {
      get;
      set;
    }
  }
}
