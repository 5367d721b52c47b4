/*
 * Named group of ReportParameterDTO entries; inherits name and displayName, then writes its
 * parameters array.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.reports.dto
{
    [DataContract(Namespace="com.ibm.team.reports.dto")]
    public class ReportParameterGroupDTO : ReportBaseParameterDTO
    {
        [DataMember(Name="parameters", Order=1)]    
        public ReportParameterDTO[] Parameters { get; set; }
    }
}
