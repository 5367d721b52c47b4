/*
 * Extends WorkspaceItemListResult, so it carries the inherited Items array plus a refresh result
 * for the target and one WorkspaceLocks value. UpdateReport, by contrast, holds an array of
 * WorkspaceLocks.
 */
namespace com.ibm.team.scm.dto {
  using System.Runtime.Serialization;
  
  /**
   * Auto-generated class for WorkspaceDeliveryResult.
   */
  [DataContractAttribute(Namespace="com.ibm.team.scm.dto")]
  public class WorkspaceDeliveryResult : WorkspaceItemListResult {
    [DataMemberAttribute(Name = "targetRefreshResult", Order = 1)]
    public WorkspaceRefreshResult TargetRefreshResult {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "locksToRelease", Order = 2)]
    public WorkspaceLocks LocksToRelease {
      get;
      set;
    }
  }
}
