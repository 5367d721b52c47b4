/*
 * Describes one change as a Value rather than an item, and ChangeSet holds these in full. Kind is
 * a bare int with no mapping defined here, Item points at the changed versionable, and Before and
 * After are strings carried as given.
 */
namespace com.ibm.team.scm {
  using System.Runtime.Serialization;
  
  /**
   * Auto-generated class for Change.
   */
  [DataContractAttribute(Namespace="com.ibm.team.scm")]
  public class Change : com.ibm.team.repository.dtos.Value {
    [DataMemberAttribute(Name = "kind", Order = 1)]
    public int Kind {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "item", Order = 2)]
    public IVersionableHandle Item {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "before", Order = 3)]
    public string Before {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "after", Order = 4)]
    public string After {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "merges", Order = 5)]
    public MergeState[] Merges {
      get;
      set;
    }
  }
}
