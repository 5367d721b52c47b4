/*
 * Holds one access group member: a context-type string plus the repository item it refers to,
 * written as internalContextType and then item.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.process
{
    [DataContract(Namespace = "com.ibm.team.process")]
    public class AccessGroupMember : Helper
    {
        [DataMember(Name = "internalContextType", Order = 1)]
        public string InternalContextType { get; set; }
        
        [DataMember(Name = "item", Order = 2)]
        public com.ibm.team.repository.Item Item { get; set; }
        
    }
}
