/*
 * Couples a path string with the full Versionable and the full Component it refers to, rather than
 * their handles. The path is not checked against the item, so the code that builds one must keep
 * them consistent.
 */
namespace com.ibm.team.scm.dto {
  using System.Runtime.Serialization;
  
  /**
   * Auto-generated class for SiloedVersionablePath.
   */
  [DataContractAttribute(Namespace="com.ibm.team.scm.dto")]
  public class SiloedVersionablePath : com.ibm.team.repository.dtos.Value {
    [DataMemberAttribute(Name = "versionablePath", Order = 1)]
    public string VersionablePath {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "item", Order = 2)]
    public Versionable Item {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "component", Order = 3)]
    public Component Component {
      get;
      set;
    }
  }
}
