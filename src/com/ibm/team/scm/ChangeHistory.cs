/*
 * Holds change history as a chain: Previous points to another ChangeHistory and CachedAllPrevious
 * holds more handles of the same type, while RecentEntries carries ChangeHistoryEntry values.
 * Nothing here checks that ActiveCount matches RecentEntries or that the chain of Previous links
 * ends.
 */
namespace com.ibm.team.scm {
  using System.Runtime.Serialization;
  
  /**
   * Auto-generated class for ChangeHistory.
   */
  [DataContractAttribute(Namespace="com.ibm.team.scm")]
  public class ChangeHistory : com.ibm.team.repository.SimpleItem, IChangeHistoryHandle {
    [DataMemberAttribute(Name = "previous", Order = 1)]
    public IChangeHistoryHandle Previous {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "activeCount", Order = 2)]
    public int ActiveCount {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "recentEntries", Order = 3)]
    public ChangeHistoryEntry[] RecentEntries {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "component", Order = 4)]
    public IComponentHandle Component {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "cachedAllPrevious", Order = 5)]
    public IChangeHistoryHandle[] CachedAllPrevious {
      get;
      set;
    }
  }
}
