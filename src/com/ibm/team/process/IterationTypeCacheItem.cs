/*
 * Caches one iteration type, pairing its handle with a remote item id and a remote last-modified
 * string. ProcessProviderCacheItem keeps an array of these.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.process
{
    [DataContract(Namespace = "com.ibm.team.process")]
    public class IterationTypeCacheItem : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name = "internalRemoteItemId", Order = 1)]
        public string InternalRemoteItemId { get; set; }
        
        /// <summary>
        /// Kept as text, and no date parsing happens in this class.
        /// </summary>
        [DataMember(Name = "internalRemoteLastModified", Order = 2)]
        public string InternalRemoteLastModified { get; set; }
        
        [DataMember(Name = "internalIterationType", Order = 3)]
        public IIterationTypeHandle InternalIterationType { get; set; }
        
    }
}
