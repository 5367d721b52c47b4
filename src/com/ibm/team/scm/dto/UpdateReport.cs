/*
 * Reports a workspace update as before and after snapshots: component state summaries and a long
 * state value for each side. It also carries item updates, conflicts, component deltas, locks to
 * release and remote repository info. Updates and IncidentalUpdates share the ItemUpdateReport
 * type but sit in separate arrays, so a reader must look at both.
 */
namespace com.ibm.team.scm.dto {
  using System.Runtime.Serialization;
  
  /**
   * Auto-generated class for UpdateReport.
   */
  [DataContractAttribute(Namespace="com.ibm.team.scm.dto")]
  public class UpdateReport : com.ibm.team.repository.dtos.Value {
    [DataMemberAttribute(Name = "componentStateSummariesBefore", Order = 1)]
    public ComponentStateSummary[] ComponentStateSummariesBefore {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "componentStateSummaries", Order = 2)]
    public ComponentStateSummary[] ComponentStateSummaries {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "conflicts", Order = 3)]
    public ItemConflictReport[] Conflicts {
      get;
      set;
    }
    
    /// <summary>
    /// StateBefore and StateAfter are plain longs, and this class never compares them.
    /// </summary>
    [DataMemberAttribute(Name = "stateBefore", Order = 4)]
    public long StateBefore {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "stateAfter", Order = 5)]
    public long StateAfter {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "updates", Order = 6)]
    public ItemUpdateReport[] Updates {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "incidentalUpdates", Order = 7)]
    public ItemUpdateReport[] IncidentalUpdates {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "componentDeltas", Order = 8)]
    public ComponentUpdateReport[] ComponentDeltas {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "locksToRelease", Order = 9)]
    public WorkspaceLocks[] LocksToRelease {
      get;
      set;
    }

    [DataMemberAttribute(Name = "remoteRepositoryInfo", Order = 10)]
    public RepositoryInfo RemoteRepositoryInfo {
      get;
      set;
    }
  }
}
