/*
 * Carries one string as a ValueDTO subtype; a missing element leaves Value null.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.reports.dto
{
    [DataContract(Namespace="com.ibm.team.reports.dto")]
    public class StringValueDTO : ValueDTO
    {
        [DataMember(Name="value", Order=1)]    
        public string Value { get; set; }
    }
}
