/*
 * A reference to a ProcessChangeEventCheck, built on SimpleItemHandle rather than AuditableHandle,
 * with no members of its own.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.process
{
    [DataContract(Namespace = "com.ibm.team.process")]
    public class ProcessChangeEventCheckHandle : com.ibm.team.repository.SimpleItemHandle, IProcessChangeEventCheckHandle
    {
    }
}
