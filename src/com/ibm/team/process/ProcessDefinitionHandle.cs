/*
 * A member-less reference to a ProcessDefinition. Both implement IProcessDefinitionHandle, so
 * either can fill a property of that type.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.process
{
    [DataContract(Namespace = "com.ibm.team.process")]
    public class ProcessDefinitionHandle : com.ibm.team.repository.AuditableHandle, IProcessDefinitionHandle
    {
    }
}
