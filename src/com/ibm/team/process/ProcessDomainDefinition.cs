/*
 * Describes a process domain definition, identified by a process id and a domain id. It carries a
 * name, summary, detailed Content and its own key and Content definition data. ProcessDefinition
 * lists these through IProcessDomainDefinitionHandle.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.process
{
    [DataContract(Namespace = "com.ibm.team.process")]
    public class ProcessDomainDefinition : com.ibm.team.repository.Auditable, IProcessDomainDefinitionHandle
    {
        [DataMember(Name = "name", Order = 1)]
        public string Name { get; set; }
        
        [DataMember(Name = "processId", Order = 2)]
        public string ProcessId { get; set; }
        
        /// <summary>
        /// ProcessId and ProcessDomainId are separate strings, and no combined key is enforced
        /// here.
        /// </summary>
        [DataMember(Name = "processDomainId", Order = 3)]
        public string ProcessDomainId { get; set; }
        
        [DataMember(Name = "definitionData", Order = 4)]
        public DefinitionDataEntry2[] DefinitionData {get; set; }
        
        [DataMember(Name = "descSummary", Order = 5)]
        public string DescSummary { get; set; }
        
        [DataMember(Name = "descDetails", Order = 6)]
        public com.ibm.team.repository.Content DescDetails { get; set; }
        
    }
}
