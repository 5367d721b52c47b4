/*
 * Base for report parameters and parameter groups, holding name and display name; these members
 * serialize before any subclass members.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.reports.dto
{
    [DataContract(Namespace="com.ibm.team.reports.dto")]
    public class ReportBaseParameterDTO : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name="name", Order=1)]    
        public string Name { get; set; }
        [DataMember(Name="displayName", Order=2)]    
        public string DisplayName { get; set; }
    }
}
