/*
 * A member-less reference to a ProcessArea, and the base class that ProjectAreaHandle extends.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.process
{
    [DataContract(Namespace = "com.ibm.team.process")]
    public class ProcessAreaHandle : com.ibm.team.repository.AuditableHandle, IProcessAreaHandle
    {
    }
}
