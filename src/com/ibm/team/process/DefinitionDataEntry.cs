/*
 * Holds one key and value entry for ProcessDefinition.DefinitionData. The key is a string and the
 * value a repository Content, written key first.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.process
{
    [DataContract(Namespace = "com.ibm.team.process")]
    public class DefinitionDataEntry : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name = "key", Order = 1)]
        public string Key { get; set; }
        
        [DataMember(Name = "value", Order = 2)]
        public com.ibm.team.repository.Content Value { get; set; }
        
    }
}
