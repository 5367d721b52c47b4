/*
 * Holds flags, values and labels for one named parameter, and nests further
 * ReportParameterValuesDTO entries through Children, so values can form a tree of any depth.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.reports.dto
{
    [DataContract(Namespace="com.ibm.team.reports.dto")]
    public class ReportParameterValuesDTO : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name="parameterName", Order=1)]    
        public string ParameterName { get; set; }
        [DataMember(Name="flags", Order=2)]    
        public int Flags { get; set; }
        [DataMember(Name="values", Order=3)]    
        public string[] Values { get; set; }
        [DataMember(Name="labels", Order=4)]    
        public string[] Labels { get; set; }
        /// <summary>
        /// A null or empty Children array ends a branch.
        /// </summary>
        [DataMember(Name="children", Order=5)]    
        public ReportParameterValuesDTO[] Children { get; set; }
    }
}
