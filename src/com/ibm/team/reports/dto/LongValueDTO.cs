/*
 * Carries one 64-bit long as a ValueDTO subtype under element "value".
 */
using System.Runtime.Serialization;

namespace com.ibm.team.reports.dto
{
    [DataContract(Namespace="com.ibm.team.reports.dto")]
    public class LongValueDTO : ValueDTO
    {
         [DataMember(Name="value", Order=1)]   
        public long Value { get; set; }
    }
}
