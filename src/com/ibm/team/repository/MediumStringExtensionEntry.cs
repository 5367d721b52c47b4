/*
 * Pairs a string key with a string value under the wire names key and value; a missing element
 * leaves that property null.
 */
namespace com.ibm.team.repository
{
    using System.Runtime.Serialization;
    using com.ibm.team.repository.dtos;
    
    
    [DataContractAttribute(Namespace="com.ibm.team.repository")]
    public class MediumStringExtensionEntry : Value
    {
        [DataMemberAttribute(Name="key", Order=1)]
        public string Key { get; set; }
        [DataMemberAttribute(Name="value", Order=2)]
        public string Value { get; set; }
    }

}
