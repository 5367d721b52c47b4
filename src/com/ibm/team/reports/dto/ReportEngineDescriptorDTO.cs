/*
 * Describes engine options for a report: boolean capability flags plus export value and label
 * string arrays, nested in both ReportDescriptorDTO and ReportQueryDescriptorDTO.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.reports.dto
{
    [DataContract(Namespace="com.ibm.team.reports.dto")]
    public class ReportEngineDescriptorDTO : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name="titleHidden", Order=1)]    
        public bool TitleHidden { get; set; }
        /// <summary>
        /// ExportValues and ExportLabels are separate arrays, and either may be null when absent.
        /// </summary>
        [DataMember(Name="exportValues", Order=2)]    
        public string[] ExportValues { get; set; }
        [DataMember(Name="exportLabels", Order=3)]    
        public string[] ExportLabels { get; set; }
        [DataMember(Name="hasCustomParams", Order=4)]    
        public bool HasCustomParams { get; set; }
        [DataMember(Name="supportsArchived", Order=5)]    
        public bool SupportsArchived { get; set; }
    }
}
