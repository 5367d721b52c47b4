/*
 * A member-less reference to a ProcessDomainDefinition. It implements the interface that
 * ProcessDefinition.ProcessDomainDefinitions holds.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.process
{
    [DataContract(Namespace = "com.ibm.team.process")]
    public class ProcessDomainDefinitionHandle : com.ibm.team.repository.AuditableHandle, IProcessDomainDefinitionHandle
    {
    }
}
