/*
 * Extends WorkspaceOperationResult with an Items array. WorkspaceDeliveryResult derives from this
 * class and so inherits that array.
 */
namespace com.ibm.team.scm.dto {
  using System.Runtime.Serialization;
  
  /**
   * Auto-generated class for WorkspaceItemListResult.
   */
  [DataContractAttribute(Namespace="com.ibm.team.scm.dto")]
  public class WorkspaceItemListResult : WorkspaceOperationResult {
    [DataMemberAttribute(Name = "items", Order = 1)]
    public com.ibm.team.repository.Item[] Items {
      get;
      set;
    }
  }
}
