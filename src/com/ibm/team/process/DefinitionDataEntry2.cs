/*
 * Has the same string key and Content value as DefinitionDataEntry but is its own contract type.
 * ProcessDomainDefinition.DefinitionData uses it, so its entries serialize under a different type
 * name.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.process
{
    [DataContract(Namespace = "com.ibm.team.process")]
    public class DefinitionDataEntry2 : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name = "key", Order = 1)]
        public string Key { get; set; }
        
        [DataMember(Name = "value", Order = 2)]
        public com.ibm.team.repository.Content Value { get; set; }
        
    }
}
