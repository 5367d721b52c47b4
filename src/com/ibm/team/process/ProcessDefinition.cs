/*
 * Describes a process definition: descriptive fields, key and Content definition data, handles to
 * its domain definitions and attachments, and several identifiers. ProcessDefinitionTranslation
 * embeds a full instance of this class together with its translation entries.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.process
{
    [DataContract(Namespace = "com.ibm.team.process")]
    public class ProcessDefinition : com.ibm.team.repository.Auditable, IProcessDefinitionHandle
    {
        [DataMember(Name = "name", Order = 1)]
        public string Name { get; set; }
        
        /// <summary>
        /// ProcessId and UniqueProcessId are independent strings. This class neither derives one
        /// from the other nor checks them.
        /// </summary>
        [DataMember(Name = "processId", Order = 2)]
        public string ProcessId { get; set; }
        
        /// <summary>
        /// These entries use DefinitionDataEntry, while ProcessDomainDefinition uses
        /// DefinitionDataEntry2, which has the same shape.
        /// </summary>
        [DataMember(Name = "definitionData", Order = 3)]
        public DefinitionDataEntry[] DefinitionData {get; set; }
        
        [DataMember(Name = "processDomainDefinitions", Order = 4)]
        public IProcessDomainDefinitionHandle[] ProcessDomainDefinitions {get; set; }
        
        [DataMember(Name = "descSummary", Order = 5)]
        public string DescSummary { get; set; }
        
        [DataMember(Name = "descDetails", Order = 6)]
        public com.ibm.team.repository.Content DescDetails { get; set; }
        
        [DataMember(Name = "archived", Order = 7)]
        public bool Archived { get; set; }
        
        [DataMember(Name = "internalProcessAttachments", Order = 8)]
        public IProcessAttachmentHandle[] InternalProcessAttachments {get; set; }
        
        /// <summary>
        /// ProcessContentPath also appears on ProcessDescription, and nothing here keeps the two in
        /// step.
        /// </summary>
        [DataMember(Name = "processContentPath", Order = 9)]
        public string ProcessContentPath { get; set; }
        
        [DataMember(Name = "owningApplicationKey", Order = 10)]
        public string OwningApplicationKey { get; set; }
        
        [DataMember(Name = "uniqueProcessId", Order = 11)]
        public string UniqueProcessId { get; set; }
        
    }
}
