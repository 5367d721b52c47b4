/*
 * Carries a change set as an Auditable that implements IChangeSetHandle and bundles its Change
 * values with the component, owner, comment and properties. The source fields form two pairs, a
 * string id and an int type for the current source and again for the original one. Nothing here
 * enforces any rule linking the two pairs. ChangeHistoryEntry refers to a change set by handle,
 * while TransferChangeSetsResult and WorkspaceRefreshResult hold full ChangeSet objects.
 */
namespace com.ibm.team.scm {
  using System.Runtime.Serialization;
  
  /**
   * Auto-generated class for ChangeSet.
   */
  [DataContractAttribute(Namespace="com.ibm.team.scm")]
  public class ChangeSet : com.ibm.team.repository.Auditable, IChangeSetHandle {
    /// <summary>
    /// Changes holds full Change values rather than handles, so the whole list is serialized inside
    /// this object.
    /// </summary>
    [DataMemberAttribute(Name = "changes", Order = 1)]
    public Change[] Changes {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "active", Order = 2)]
    public bool Active {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "component", Order = 3)]
    public IComponentHandle Component {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "comment", Order = 4)]
    public string Comment {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "owner", Order = 5)]
    public com.ibm.team.repository.IContributorHandle Owner {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "lastUpdatedDate", Order = 6)]
    public string LastUpdatedDate {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "xComponentLink", Order = 7)]
    public CrossComponentLink XComponentLink {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "properties", Order = 8)]
    public Property[] Properties {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "sourceId", Order = 9)]
    public string SourceId {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "sourceType", Order = 10)]
    public int SourceType {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "originalSourceId", Order = 11)]
    public string OriginalSourceId {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "originalSourceType", Order = 12)]
    public int OriginalSourceType {
      get;
      set;
    }
  }
}
