/*
 * Groups ComponentLocks entries under one workspace handle. UpdateReport holds an array of these,
 * while WorkspaceDeliveryResult holds a single one.
 */
namespace com.ibm.team.scm.dto {
  using System.Runtime.Serialization;
  
  /**
   * Auto-generated class for WorkspaceLocks.
   */
  [DataContractAttribute(Namespace="com.ibm.team.scm.dto")]
  public class WorkspaceLocks : com.ibm.team.repository.dtos.Value {
    [DataMemberAttribute(Name = "workspace", Order = 1)]
    public IWorkspaceHandle Workspace {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "componentLocks", Order = 2)]
    public ComponentLocks[] ComponentLocks {
      get;
      set;
    }
  }
}
