/*
 * Carries an identifier as a plain string; its format is not checked here.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.reports.dto
{
    [DataContract(Namespace="com.ibm.team.reports.dto")]
    public class UUIDValueDTO : ValueDTO
    {
        [DataMember(Name="value", Order=1)]    
        public string Value { get; set; }
    }
}
