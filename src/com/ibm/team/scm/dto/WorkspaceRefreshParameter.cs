/*
 * Describes a known state of one workspace for a refresh: its handle, its active change-set
 * handles, an ActiveState long, component summaries, contributor state and unreachable components.
 * WorkspaceRefreshResult carries the matching reply fields, such as ActiveState and the active
 * change sets.
 */
namespace com.ibm.team.scm.dto {
  using System.Runtime.Serialization;
  
  /**
   * Auto-generated class for WorkspaceRefreshParameter.
   */
  [DataContractAttribute(Namespace="com.ibm.team.scm.dto")]
  public class WorkspaceRefreshParameter : com.ibm.team.repository.dtos.Value {
    [DataMemberAttribute(Name = "workspace", Order = 1)]
    public IWorkspaceHandle Workspace {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "activeChangeSets", Order = 2)]
    public IChangeSetHandle[] ActiveChangeSets {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "activeState", Order = 3)]
    public long ActiveState {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "currentComponents", Order = 4)]
    public ComponentStateSummary[] CurrentComponents {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "contributorState", Order = 5)]
    public ContributorRefreshParameter ContributorState {
      get;
      set;
    }
    
    /// <summary>
    /// This holds handles only. On the result side, changes to this set come back in two arrays,
    /// NewUnreachableComponents and UnreachableComponentsRemoved.
    /// </summary>
    [DataMemberAttribute(Name = "unreachableComponents", Order = 6)]
    public IComponentHandle[] UnreachableComponents {
      get;
      set;
    }
  }
}
