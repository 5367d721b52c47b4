/*
 * Carries a named set of baselines as a SimpleItem that implements IBaselineSetHandle. Its Owner
 * is typed as a workspace handle, whereas Baseline's owner is a broader auditable handle.
 */
namespace com.ibm.team.scm {
  using System.Runtime.Serialization;
  
  /**
   * Auto-generated class for BaselineSet.
   */
  [DataContractAttribute(Namespace="com.ibm.team.scm")]
  public class BaselineSet : com.ibm.team.repository.SimpleItem, IBaselineSetHandle {
    [DataMemberAttribute(Name = "name", Order = 1)]
    public string Name {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "owner", Order = 2)]
    public IWorkspaceHandle Owner {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "comment", Order = 3)]
    public string Comment {
      get;
      set;
    }
    
    /// <summary>
    /// This is typed by the handle interface, so it may hold BaselineHandle or full Baseline
    /// instances, since both implement it. A missing element leaves it null rather than an empty
    /// array.
    /// </summary>
    [DataMemberAttribute(Name = "baselines", Order = 4)]
    public IBaselineHandle[] Baselines {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "creator", Order = 5)]
    public com.ibm.team.repository.IContributorHandle Creator {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "creationDate", Order = 6)]
    public string CreationDate {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "normalizedName", Order = 7)]
    public string NormalizedName {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "properties", Order = 8)]
    public Property[] Properties {
      get;
      set;
    }
  }
}
