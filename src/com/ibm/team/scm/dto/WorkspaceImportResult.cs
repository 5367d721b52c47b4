/*
 * Adds one repository Item to what WorkspaceUpdateReportResult carries, and the base members are
 * serialized before this Item.
 */
namespace com.ibm.team.scm.dto {
  using System.Runtime.Serialization;
  
  /**
   * Auto-generated class for WorkspaceImportResult.
   */
  [DataContractAttribute(Namespace="com.ibm.team.scm.dto")]
  public class WorkspaceImportResult : WorkspaceUpdateReportResult {
    [DataMemberAttribute(Name = "item", Order = 1)]
    public com.ibm.team.repository.Item Item {
      get;
      set;
    }
  }
}
