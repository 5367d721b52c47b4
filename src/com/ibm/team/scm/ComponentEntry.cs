/*
 * Carries the state of one component inside a workspace as a SimpleItem implementing
 * IComponentEntryHandle. It ties a Component to its Workspace, its Basis baseline and its change
 * history. Much of its state is held in long counters for configuration, change history, locks,
 * patches and the accept queue. This class only carries those counters and never increments or
 * compares them. OperationSource is the only member that holds a full Workspace rather than a
 * handle.
 */
namespace com.ibm.team.scm {
  using System;
  using System.Runtime.Serialization;
  
  /**
   * Auto-generated class for ComponentEntry.
   */
  [DataContractAttribute(Namespace="com.ibm.team.scm")]
  public class ComponentEntry : com.ibm.team.repository.SimpleItem, IComponentEntryHandle {
    [DataMemberAttribute(Name = "basis", Order = 1)]
    public IBaselineHandle Basis {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "component", Order = 2)]
    public IComponentHandle Component {
      get;
      set;
    }
    
    /// <summary>
    /// The wire name here is the all-lowercase "changehistory", unlike the camel case of
    /// "changeHistoryState". The Name must match the incoming element exactly, so changing it would
    /// leave this member unfilled.
    /// </summary>
    [DataMemberAttribute(Name = "changehistory", Order = 3)]
    public IChangeHistoryHandle Changehistory {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "configurationState", Order = 4)]
    public long ConfigurationState {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "deliveredBy", Order = 5)]
    public com.ibm.team.repository.IContributorHandle DeliveredBy {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "deliveryDate", Order = 6)]
    public string DeliveryDate {
      get;
      set;
    }
    
    /// <summary>
    /// Index and HistoricEntryIndex are longs, so a missing element reads back as 0, which cannot
    /// be told apart from a real zero.
    /// </summary>
    [DataMemberAttribute(Name = "index", Order = 7)]
    public long Index {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "workspace", Order = 8)]
    public IWorkspaceHandle Workspace {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "conflicts", Order = 9)]
    public Conflict[] Conflicts {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "changeHistoryState", Order = 10)]
    public long ChangeHistoryState {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "currentChangeSet", Order = 11)]
    public IChangeSetHandle CurrentChangeSet {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "lockState", Order = 12)]
    public long LockState {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "properties", Order = 13)]
    public Property[] Properties {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "currentPatchState", Order = 14)]
    public long CurrentPatchState {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "acceptQueueState", Order = 15)]
    public long AcceptQueueState {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "acceptQueueSize", Order = 16)]
    public long AcceptQueueSize {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "historyGraphNode", Order = 17)]
    public string HistoryGraphNode {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "lastOperation", Order = 18)]
    public int LastOperation {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "historicEntryIndex", Order = 19)]
    public long HistoricEntryIndex {
      get;
      set;
    }
    
    /// <summary>
    /// Unlike the Workspace member above, which is a handle interface, this holds a full Workspace
    /// object, so serializing the entry embeds that workspace's whole contract.
    /// </summary>
    [DataMemberAttribute(Name = "operationSource", Order = 20)]
    public Workspace OperationSource {
      get;
      set;
    }
  }
}
