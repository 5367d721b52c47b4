/*
 * Attaches an array of ExternalLinkEntry values to a full Versionable. This class does not check
 * that the links belong to that item.
 */
namespace com.ibm.team.scm.dto {
  using System.Runtime.Serialization;
  
  /**
   * Auto-generated class for VersionableWithExtraInfo.
   */
  [DataContractAttribute(Namespace="com.ibm.team.scm.dto")]
  public class VersionableWithExtraInfo : com.ibm.team.repository.dtos.Value {
    [DataMemberAttribute(Name = "links", Order = 1)]
    public ExternalLinkEntry[] Links {
      get;
      set;
    }
    
    [DataMemberAttribute(Name = "versionable", Order = 2)]
    public Versionable Versionable {
      get;
      set;
    }
  }
}
