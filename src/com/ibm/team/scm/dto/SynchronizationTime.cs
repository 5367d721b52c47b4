/*
 * Wraps a single long Time as a serializable Value; this class defines neither its unit nor its
 * epoch.
 */
namespace com.ibm.team.scm.dto {
  using System.Runtime.Serialization;
  
  /**
   * Auto-generated class for SynchronizationTime.
   */
  [DataContractAttribute(Namespace="com.ibm.team.scm.dto")]
  public class SynchronizationTime : com.ibm.team.repository.dtos.Value {
    [DataMemberAttribute(Name = "time", Order = 1)]
    public long Time {
      get;
      set;
    }
  }
}
