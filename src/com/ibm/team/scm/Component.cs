/*
 * Carries a component as an Auditable implementing IComponentHandle. RootFolder and
 * InitialBaseline are typed by handle interfaces, so they may hold either a handle or a full
 * object. No code here derives NormalizedName from Name.
 */
namespace com.ibm.team.scm {
  using System.Runtime.Serialization;
  
  /**
   * Auto-generated class for Component.
   */
  [DataContractAttribute(Namespace="com.ibm.team.scm")]
  public class Component : com.ibm.team.repository.Auditable, IComponentHandle {
    [DataMemberAttribute(Name = "name", Order = 1)]
    public string Name {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "rootFolder", Order = 2)]
    public IFolderHandle RootFolder {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "initialBaseline", Order = 3)]
    public IBaselineHandle InitialBaseline {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "normalizedName", Order = 4)]
    public string NormalizedName {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "properties", Order = 5)]
    public Property[] Properties {
      get;
      set;
    }
  }
}
