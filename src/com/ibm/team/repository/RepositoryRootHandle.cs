/*
 * Empty handle that shares IRepositoryRootHandle with the full RepositoryRoot item.
 */
namespace com.ibm.team.repository
{
    using System.Runtime.Serialization;
    
    
    [DataContractAttribute(Namespace="com.ibm.team.repository")]
    public class RepositoryRootHandle : AuditableHandle, IRepositoryRootHandle
    {
    }

}
