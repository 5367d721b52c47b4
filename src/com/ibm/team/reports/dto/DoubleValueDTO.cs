/*
 * Carries one double as a ValueDTO subtype; a missing "value" element leaves Value at 0.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.reports.dto
{
    [DataContract(Namespace="com.ibm.team.reports.dto")]
    public class DoubleValueDTO : ValueDTO
    {
        [DataMember(Name="value", Order=1)]    
        public double Value { get; set; }
    }
}
