/*
 * Pairs a string key with a 64-bit value; if the value element is absent on input, Value keeps its
 * default of 0.
 */
namespace com.ibm.team.repository
{
    using System.Runtime.Serialization;
    using com.ibm.team.repository.dtos;
    
    
    [DataContractAttribute(Namespace="com.ibm.team.repository")]
    public class LongExtensionEntry : Value
    {
        [DataMemberAttribute(Name="key", Order=1)]
        public string Key { get; set; }
        [DataMemberAttribute(Name="value", Order=2)]
        public long Value { get; set; }
    }

}
