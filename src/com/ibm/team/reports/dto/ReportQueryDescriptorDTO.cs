/*
 * Describes a report query: its identifier, name, description and shared flag, the report and
 * folder identifiers it refers to, parameter names and values as string arrays, and a nested
 * engine descriptor.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.reports.dto
{
    [DataContract(Namespace="com.ibm.team.reports.dto")]
    public class ReportQueryDescriptorDTO : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name="queryUUID", Order=1)]    
        public string QueryUUID { get; set; }
        [DataMember(Name="name", Order=2)]    
        public string Name { get; set; }
        [DataMember(Name="description", Order=3)]    
        public string Description { get; set; }
        [DataMember(Name="shared", Order=4)]    
        public bool Shared { get; set; }
        [DataMember(Name="reportUUID", Order=5)]    
        public string ReportUUID { get; set; }
        [DataMember(Name="folderUUID", Order=6)]    
        public string FolderUUID { get; set; }
        /// <summary>
        /// ParameterNames and ParameterValues are independent arrays; nothing in this class keeps
        /// their lengths or positions in step.
        /// </summary>
        [DataMember(Name="parameterNames", Order=7)]    
        public string[] ParameterNames { get; set; }
        [DataMember(Name="parameterValues", Order=8)]    
        public string[] ParameterValues { get; set; }
        [DataMember(Name="engine", Order=9)]    
        public ReportEngineDescriptorDTO Engine { get; set; }
    }
}
