/*
 * Returns refreshed workspace state: component info, the full Workspace, an ActiveState long and
 * the active change sets, along with removal lists for active change sets and components. Several
 * members come in pairs that a reader must combine, such as NewUnreachableComponents with
 * UnreachableComponentsRemoved. CurrentPatches is typed from the dto2 namespace rather than dto.
 */
namespace com.ibm.team.scm.dto {
  using System.Runtime.Serialization;
  
  /**
   * Auto-generated class for WorkspaceRefreshResult.
   */
  [DataContractAttribute(Namespace="com.ibm.team.scm.dto")]
  public class WorkspaceRefreshResult : com.ibm.team.repository.dtos.Value {
    [DataMemberAttribute(Name = "components", Order = 1)]
    public ComponentInfo[] Components {
      get;
      set;
    }
    
    /// <summary>
    /// WorkspaceItemId is a string kept beside the full Workspace member, and no code here checks
    /// that the two agree.
    /// </summary>
    [DataMemberAttribute(Name = "workspaceItemId", Order = 2)]
    public string WorkspaceItemId {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "activeRemoved", Order = 3)]
    public IChangeSetHandle[] ActiveRemoved {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "workspace", Order = 4)]
    public Workspace Workspace {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "activeState", Order = 5)]
    public long ActiveState {
      get;
      set;
    }
    
    /// <summary>
    /// Active change sets can appear twice, as full ChangeSet objects here and as handles in
    /// ActiveChangeSetHandles, and nothing here keeps the two arrays in step.
    /// </summary>
    [DataMemberAttribute(Name = "activeChangeSets", Order = 6)]
    public ChangeSet[] ActiveChangeSets {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "activeChangeSetHandles", Order = 7)]
    public IChangeSetHandle[] ActiveChangeSetHandles {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "removedComponents", Order = 8)]
    public IComponentHandle[] RemovedComponents {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "contributorState", Order = 9)]
    public ContributorRefreshResult ContributorState {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "newUnreachableComponents", Order = 10)]
    public IComponentHandle[] NewUnreachableComponents {
      get;
      set;
    }

    [DataMemberAttribute(Name = "unreachableComponentsRemoved", Order = 11)]
    public IComponentHandle[] UnreachableComponentsRemoved {
      get;
      set;
    }

    [DataMemberAttribute(Name = "currentPatches", Order = 12)]
    public com.ibm.team.scm.dto2.CurrentPatch[] CurrentPatches {
      get;
      set;
    }
  }
}
