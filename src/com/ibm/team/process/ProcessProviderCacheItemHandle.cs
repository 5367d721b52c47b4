/*
 * A member-less reference to a ProcessProviderCacheItem, built on AuditableHandle like the item it
 * points to.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.process
{
    [DataContract(Namespace = "com.ibm.team.process")]
    public class ProcessProviderCacheItemHandle : com.ibm.team.repository.AuditableHandle, IProcessProviderCacheItemHandle
    {
    }
}
