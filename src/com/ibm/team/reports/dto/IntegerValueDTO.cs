/*
 * Carries one 32-bit int as a ValueDTO subtype under element "value".
 */
using System.Runtime.Serialization;

namespace com.ibm.team.reports.dto
{
    [DataContract(Namespace="com.ibm.team.reports.dto")]
    public class IntegerValueDTO : ValueDTO
    {
        [DataMember(Name="value", Order=1)]    
        public int Value { get; set; }
    }
}
