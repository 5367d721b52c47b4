/*
 * Bundles full ChangeSet objects under ReplicatedChangeSets, ClonedChangeSet values under
 * ClonedChangeSets, and one ContributorRefreshResult. Any array whose element is missing on read
 * stays null.
 */
namespace com.ibm.team.scm.dto {
  using System.Runtime.Serialization;
  
  /**
   * Auto-generated class for TransferChangeSetsResult.
   */
  [DataContractAttribute(Namespace="com.ibm.team.scm.dto")]
  public class TransferChangeSetsResult : com.ibm.team.repository.dtos.Value {
    [DataMemberAttribute(Name = "replicatedChangeSets", Order = 1)]
    public ChangeSet[] ReplicatedChangeSets {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "contributorInfo", Order = 2)]
    public ContributorRefreshResult ContributorInfo {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "clonedChangeSets", Order = 3)]
    public ClonedChangeSet[] ClonedChangeSets {
      get;
      set;
    }
  }
}
