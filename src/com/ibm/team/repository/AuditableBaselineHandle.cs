/*
 * Handle counterpart of AuditableBaseline; both implement IAuditableBaselineHandle, and it adds no
 * members.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.repository
{
    [DataContract(Namespace="com.ibm.team.repository")]
    public class AuditableBaselineHandle : AuditableHandle, IAuditableBaselineHandle
    {
    }
}
