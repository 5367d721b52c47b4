/*
 * A string key and Content value pair, used by ProcessArea.ProcessData and
 * ProcessProviderCacheItem.InternalProcessData. Nothing here prevents duplicate keys.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.process
{
    [DataContract(Namespace = "com.ibm.team.process")]
    public class ProcessDataEntry : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name = "key", Order = 1)]
        public string Key { get; set; }
        
        [DataMember(Name = "value", Order = 2)]
        public com.ibm.team.repository.Content Value { get; set; }
        
    }
}
