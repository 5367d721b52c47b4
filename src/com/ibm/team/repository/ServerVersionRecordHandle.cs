/*
 * Empty handle that shares IServerVersionRecordHandle with the full ServerVersionRecord item.
 */
namespace com.ibm.team.repository
{
    using System.Runtime.Serialization;
    
    
    [DataContractAttribute(Namespace="com.ibm.team.repository")]
    public class ServerVersionRecordHandle : AuditableHandle, IServerVersionRecordHandle
    {
    }

}
