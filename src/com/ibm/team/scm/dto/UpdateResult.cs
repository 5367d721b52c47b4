/*
 * Pairs an UpdateReport with a WorkspaceRefreshResult so one response carries both. Either member
 * stays null if its element is missing on read.
 */
namespace com.ibm.team.scm.dto {
  using System.Runtime.Serialization;
  
  /**
   * Auto-generated class for UpdateResult.
   */
  [DataContractAttribute(Namespace="com.ibm.team.scm.dto")]
  public class UpdateResult : com.ibm.team.repository.dtos.Value {
    [DataMemberAttribute(Name = "updateReport", Order = 1)]
    public UpdateReport UpdateReport {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "refreshResult", Order = 2)]
    public WorkspaceRefreshResult RefreshResult {
      get;
      set;
    }
  }
}
