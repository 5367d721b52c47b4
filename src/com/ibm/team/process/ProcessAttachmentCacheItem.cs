/*
 * Caches one process attachment, pairing its handle with an attachment id and a remote
 * last-modified string. The Order here writes last-modified before the id.
 * ProcessProviderCacheItem keeps an array of these.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.process
{
    [DataContract(Namespace = "com.ibm.team.process")]
    public class ProcessAttachmentCacheItem : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name = "internalRemoteLastModified", Order = 1)]
        public string InternalRemoteLastModified { get; set; }
        
        [DataMember(Name = "internalProcessAttachmentId", Order = 2)]
        public string InternalProcessAttachmentId { get; set; }
        
        [DataMember(Name = "processAttachment", Order = 3)]
        public IProcessAttachmentHandle ProcessAttachment { get; set; }
        
    }
}
