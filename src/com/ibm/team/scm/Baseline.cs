/*
 * Carries a baseline as a data contract: it extends Auditable and implements IBaselineHandle, so a
 * full Baseline fits any member typed by that interface. Each property is an auto-property with a
 * fixed wire name and Order. DataContractSerializer writes the base class's members first, then
 * these by ascending Order.
 */
namespace com.ibm.team.scm {
  using System.Runtime.Serialization;
  
  /**
   * Auto-generated class for Baseline.
   */
  [DataContractAttribute(Namespace="com.ibm.team.scm")]
  public class Baseline : com.ibm.team.repository.Auditable, IBaselineHandle {
    [DataMemberAttribute(Name = "name", Order = 1)]
    public string Name {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "owner", Order = 2)]
    public com.ibm.team.repository.IAuditableHandle Owner {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "history", Order = 3)]
    public IChangeHistoryHandle History {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "comment", Order = 4)]
    public string Comment {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "component", Order = 5)]
    public IComponentHandle Component {
      get;
      set;
    }
    
    /// <summary>
    /// Id is an int rather than a nullable value, so when its element is missing on read it stays
    /// 0.
    /// </summary>
    [DataMemberAttribute(Name = "id", Order = 6)]
    public int Id {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "creator", Order = 7)]
    public com.ibm.team.repository.IContributorHandle Creator {
      get;
      set;
    }
    
    /// <summary>
    /// CreationDate travels as a plain string, and this class neither parses nor checks its format.
    /// </summary>
    [DataMemberAttribute(Name = "creationDate", Order = 8)]
    public string CreationDate {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "normalizedName", Order = 9)]
    public string NormalizedName {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "properties", Order = 10)]
    public Property[] Properties {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "historyGraphNode", Order = 11)]
    public string HistoryGraphNode {
      get;
      set;
    }
  }
}
