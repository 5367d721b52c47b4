/*
 * Key-value pair with a decimal value; decimal keeps exact base-10 digits rather than binary
 * floating-point approximations.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.repository
{
    [DataContract(Namespace="com.ibm.team.repository")]
    public class BigDecimalExtensionEntry : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name="key", Order=1)]    
        public string Key { get; set; }
        [DataMember(Name="value", Order=2)]    
        public decimal Value { get; set; }
    }
}
