/*
 * Single-item counterpart of WorkspaceItemListResult: both extend WorkspaceOperationResult, but
 * this one holds one Item instead of an array.
 */
namespace com.ibm.team.scm.dto {
  using System.Runtime.Serialization;
  
  /**
   * Auto-generated class for WorkspaceItemResult.
   */
  [DataContractAttribute(Namespace="com.ibm.team.scm.dto")]
  public class WorkspaceItemResult : WorkspaceOperationResult {
    [DataMemberAttribute(Name = "item", Order = 1)]
    public com.ibm.team.repository.Item Item {
      get;
      set;
    }
  }
}
