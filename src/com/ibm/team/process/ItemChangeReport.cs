/*
 * Reports item changes as three arrays of repository items, written in the order added, deleted,
 * updated. A category absent from the input comes back as null rather than an empty array.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.process
{
    [DataContract(Namespace = "com.ibm.team.process")]
    public class ItemChangeReport : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name = "internalAddedItems", Order = 1)]
        public com.ibm.team.repository.Item[] InternalAddedItems {get; set; }
        
        [DataMember(Name = "internalDeletedItems", Order = 2)]
        public com.ibm.team.repository.Item[] InternalDeletedItems {get; set; }
        
        [DataMember(Name = "internalUpdatedItems", Order = 3)]
        public com.ibm.team.repository.Item[] InternalUpdatedItems {get; set; }
        
    }
}
