/*
 * Carries a timestamp as an unparsed string; no format is checked or converted here.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.reports.dto
{
    [DataContract(Namespace="com.ibm.team.reports.dto")]
    public class TimestampValueDTO : ValueDTO
    {
        [DataMember(Name="value", Order=1)]    
        public string Value { get; set; }
    }
}
