/*
 * Pairs a full ProcessDefinition, embedded rather than referenced by handle, with an array of
 * TranslationEntry values. The definition is written first.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;
using com.ibm.team.repository;

namespace com.ibm.team.process
{
    [DataContract(Namespace = "com.ibm.team.process")]
    public class ProcessDefinitionTranslation : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name = "processDefinition", Order = 1)]
        public ProcessDefinition ProcessDefinition { get; set; }
        
        [DataMember(Name = "internalTranslationEntries", Order = 2)]
        public TranslationEntry[] InternalTranslationEntries {get; set; }
        
    }
}
