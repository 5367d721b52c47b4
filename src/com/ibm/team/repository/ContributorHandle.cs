/*
 * Handle counterpart of Contributor; it references a contributor without carrying that
 * contributor's fields.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.repository
{
    [DataContract(Namespace="com.ibm.team.repository")]
    public class ContributorHandle : AuditableHandle, IContributorHandle
    {
    }
}
