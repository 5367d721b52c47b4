/*
 * Pairs a key with a timestamp carried as a plain string rather than a Timestamp object; this
 * class does no parsing.
 */
namespace com.ibm.team.repository
{
    using System.Runtime.Serialization;
    using com.ibm.team.repository.dtos;
    
    
    [DataContractAttribute(Namespace="com.ibm.team.repository")]
    public class TimestampExtensionEntry : Value
    {
        [DataMemberAttribute(Name="key", Order=1)]
        public string Key { get; set; }
        [DataMemberAttribute(Name="value", Order=2)]
        public string Value { get; set; }
    }

}
