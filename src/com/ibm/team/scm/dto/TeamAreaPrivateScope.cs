/*
 * Wraps one team-area reference typed only as the broad IAuditableHandle, so the type does not
 * limit which auditable it may hold.
 */
namespace com.ibm.team.scm.dto {
  using System.Runtime.Serialization;
  
  /**
   * Auto-generated class for TeamAreaPrivateScope.
   */
  [DataContractAttribute(Namespace="com.ibm.team.scm.dto")]
  public class TeamAreaPrivateScope : com.ibm.team.repository.dtos.Value {
    [DataMemberAttribute(Name = "teamArea", Order = 1)]
    public com.ibm.team.repository.IAuditableHandle TeamArea {
      get;
      set;
    }
  }
}
