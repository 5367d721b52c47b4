/*
 * Key-value pair holding a boolean; a missing value element leaves Value false, and a missing key
 * leaves Key null.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.repository
{
    [DataContract(Namespace="com.ibm.team.repository")]
    public class BooleanExtensionEntry : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name="key", Order=1)]    
        public string Key { get; set; }
        [DataMember(Name="value", Order=2)]    
        public bool Value { get; set; }
    }
}
