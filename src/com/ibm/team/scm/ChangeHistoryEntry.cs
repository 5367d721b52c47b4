/*
 * Records one element of a ChangeHistory's RecentEntries: a change-set handle, a contributor
 * handle and a creation date kept as an unparsed string. It implements no handle interface.
 */
namespace com.ibm.team.scm {
  using System.Runtime.Serialization;
  
  /**
   * Auto-generated class for ChangeHistoryEntry.
   */
  [DataContractAttribute(Namespace="com.ibm.team.scm")]
  public class ChangeHistoryEntry : com.ibm.team.repository.dtos.Value {
    [DataMemberAttribute(Name = "changeSet", Order = 1)]
    public IChangeSetHandle ChangeSet {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "createdBy", Order = 2)]
    public com.ibm.team.repository.IContributorHandle CreatedBy {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "creationDate", Order = 3)]
    public string CreationDate {
      get;
      set;
    }
  }
}
