/*
 * Describes one report as a serializable record: identifying strings, sharing, caching and
 * local-contents flags, resource names, owning process and project area identifiers, and a nested
 * engine descriptor. Its twelve members carry Order 1 to 12 and are written in that sequence after
 * any members of its base.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.reports.dto
{
    [DataContract(Namespace="com.ibm.team.reports.dto")]
    public class ReportDescriptorDTO : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name="name", Order=1)]    
        public string Name { get; set; }
        [DataMember(Name="description", Order=2)]    
        public string Description { get; set; }
        [DataMember(Name="shared", Order=3)]    
        public bool Shared { get; set; }
        [DataMember(Name="reportId", Order=4)]    
        public string ReportId { get; set; }
        [DataMember(Name="reportUUID", Order=5)]    
        public string ReportUUID { get; set; }
        /// <summary>
        /// Same ReportEngineDescriptorDTO type as ReportQueryDescriptorDTO.Engine; null when the
        /// element is absent.
        /// </summary>
        [DataMember(Name="engine", Order=6)]    
        public ReportEngineDescriptorDTO Engine { get; set; }
        [DataMember(Name="processAreaUUID", Order=7)]    
        public string ProcessAreaUUID { get; set; }
        [DataMember(Name="supportsDataCaching", Order=8)]    
        public bool SupportsDataCaching { get; set; }
        /// <summary>
        /// A plain string array; a missing element leaves Resources null rather than empty.
        /// </summary>
        [DataMember(Name="resources", Order=9)]    
        public string[] Resources { get; set; }
        [DataMember(Name="projectAreaUUID", Order=10)]    
        public string ProjectAreaUUID { get; set; }
        [DataMember(Name="localContents", Order=11)]    
        public bool LocalContents { get; set; }
        [DataMember(Name="source", Order=12)]    
        public string Source { get; set; }
    }
}
