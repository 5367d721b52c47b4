/*
 * Pairs a group name string with an array of ReportParameterValuesDTO records, matching the shape
 * of ReportParameterGroupDTO on the values side.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.reports.dto
{
    [DataContract(Namespace="com.ibm.team.reports.dto")]
    public class ReportParameterGroupValuesDTO : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name="groupName", Order=1)]    
        public string GroupName { get; set; }
        [DataMember(Name="parameters", Order=2)]    
        public ReportParameterValuesDTO[] Parameters { get; set; }
    }
}
