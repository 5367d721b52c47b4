/*
 * Holds an attachment stored by path, with its Content, a summary and the item that owns it.
 * ProcessArea and ProcessDefinition reference these through IProcessAttachmentHandle arrays.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.process
{
    [DataContract(Namespace = "com.ibm.team.process")]
    public class ProcessAttachment : com.ibm.team.repository.Auditable, IProcessAttachmentHandle
    {
        [DataMember(Name = "path", Order = 1)]
        public string Path { get; set; }
        
        [DataMember(Name = "content", Order = 2)]
        public com.ibm.team.repository.Content Content { get; set; }
        
        [DataMember(Name = "descSummary", Order = 3)]
        public string DescSummary { get; set; }
        
        [DataMember(Name = "internalOwningItem", Order = 4)]
        public com.ibm.team.repository.Item InternalOwningItem { get; set; }
        
        /// <summary>
        /// An absent element leaves the default false.
        /// </summary>
        [DataMember(Name = "internalOnProcessProvider", Order = 5)]
        public bool InternalOnProcessProvider { get; set; }
        
    }
}
