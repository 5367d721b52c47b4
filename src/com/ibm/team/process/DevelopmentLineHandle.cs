/*
 * A reference to a DevelopmentLine that adds no members beyond AuditableHandle.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.process
{
    [DataContract(Namespace = "com.ibm.team.process")]
    public class DevelopmentLineHandle : com.ibm.team.repository.AuditableHandle, IDevelopmentLineHandle
    {
    }
}
