/*
 * Holds a generic item in a project area. Its payload is an opaque Content, told apart by the
 * GenericItemType and GenericItemId strings, and nothing here interprets that content.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.process
{
    [DataContract(Namespace = "com.ibm.team.process")]
    public class ProcessGenericItem : com.ibm.team.repository.Auditable, IProcessGenericItemHandle
    {
        /// <summary>
        /// The serialized key is the all lower-case projectarea, unlike the projectArea key used
        /// elsewhere.
        /// </summary>
        [DataMember(Name = "projectarea", Order = 1)]
        public IProjectAreaHandle Projectarea { get; set; }
        
        [DataMember(Name = "content", Order = 2)]
        public com.ibm.team.repository.Content Content { get; set; }
        
        [DataMember(Name = "genericItemType", Order = 3)]
        public string GenericItemType { get; set; }
        
        [DataMember(Name = "genericItemId", Order = 4)]
        public string GenericItemId { get; set; }
        
    }
}
