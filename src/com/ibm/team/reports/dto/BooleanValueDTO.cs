/*
 * Carries one boolean as a ValueDTO subtype, written under the element "value".
 */
using System.Runtime.Serialization;

namespace com.ibm.team.reports.dto
{
    [DataContract(Namespace="com.ibm.team.reports.dto")]
    public class BooleanValueDTO : ValueDTO
    {
        [DataMember(Name="value", Order=1)]
        public bool Value { get; set; }
    }
}
