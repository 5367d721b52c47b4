/*
 * Holds an access group as a data contract, with each property written under the lower-camel key
 * in its DataMember and in the sequence its Order gives. The group links to repository items four
 * ways: two item arrays, a claiming item and an owning item. It reaches its members through
 * embedded AccessGroupMember entries. The archived and private flags are plain bools, so an absent
 * element leaves them false.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.process
{
    [DataContract(Namespace = "com.ibm.team.process")]
    public class AccessGroup : com.ibm.team.repository.Auditable, IAccessGroupHandle
    {
        [DataMember(Name = "groupContextId", Order = 1)]
        public string GroupContextId { get; set; }
        
        [DataMember(Name = "owningApplicationKey", Order = 2)]
        public string OwningApplicationKey { get; set; }
        
        [DataMember(Name = "description", Order = 3)]
        public string Description { get; set; }
        
        [DataMember(Name = "name", Order = 4)]
        public string Name { get; set; }
        
        [DataMember(Name = "archived", Order = 5)]
        public bool Archived { get; set; }
        
        [DataMember(Name = "privateGroup", Order = 6)]
        public bool PrivateGroup { get; set; }
        
        [DataMember(Name = "internalItems", Order = 7)]
        public com.ibm.team.repository.Item[] InternalItems {get; set; }
        
        [DataMember(Name = "claimingItem", Order = 8)]
        public com.ibm.team.repository.Item ClaimingItem { get; set; }
        
        [DataMember(Name = "internalItems2", Order = 9)]
        public com.ibm.team.repository.Item[] InternalItems2 {get; set; }
        
        /// <summary>
        /// Each entry pairs a context-type string with an item. When the element is absent this
        /// stays null, not an empty array.
        /// </summary>
        [DataMember(Name = "internalMembers", Order = 10)]
        public AccessGroupMember[] InternalMembers {get; set; }
        
        [DataMember(Name = "internalOwningItem", Order = 11)]
        public com.ibm.team.repository.Item InternalOwningItem { get; set; }
        
    }
}
