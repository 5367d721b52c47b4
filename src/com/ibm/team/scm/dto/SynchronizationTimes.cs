/*
 * Groups one workspace handle with a long WorkspaceTime and an array of ComponentStateSummary
 * entries. As in SynchronizationTime, no unit is fixed here, and nothing ties the array's entries
 * to that workspace.
 */
namespace com.ibm.team.scm.dto {
  using System.Runtime.Serialization;
  
  /**
   * Auto-generated class for SynchronizationTimes.
   */
  [DataContractAttribute(Namespace="com.ibm.team.scm.dto")]
  public class SynchronizationTimes : com.ibm.team.repository.dtos.Value {
    [DataMemberAttribute(Name = "workspaceTime", Order = 1)]
    public long WorkspaceTime {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "workspace", Order = 2)]
    public IWorkspaceHandle Workspace {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "componentTimes", Order = 3)]
    public ComponentStateSummary[] ComponentTimes {
      get;
      set;
    }
  }
}
