/*
 * Carries one single-precision float as a ValueDTO subtype under element "value".
 */
using System.Runtime.Serialization;

namespace com.ibm.team.reports.dto
{
    [DataContract(Namespace="com.ibm.team.reports.dto")]
    public class FloatValueDTO : ValueDTO
    {
        [DataMember(Name="value", Order=1)]   
        public float Value { get; set; }
    }
}
