/*
 * Describes one report parameter on top of the inherited name and display name: kind, default
 * value, required and concealment flags, and display, sort and settings codes. Several members are
 * bare ints whose codes are not defined here.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.reports.dto
{
    [DataContract(Namespace="com.ibm.team.reports.dto")]
    public class ReportParameterDTO : ReportBaseParameterDTO
    {
        /// <summary>
        /// Order restarts at 1 because base members come first, so the wire sequence is name,
        /// displayName, kind, defaultValue and so on.
        /// </summary>
        [DataMember(Name="kind", Order=1)]    
        public int Kind { get; set; }
        [DataMember(Name="defaultValue", Order=2)]    
        public string DefaultValue { get; set; }
        [DataMember(Name="required", Order=3)]    
        public bool Required { get; set; }
        [DataMember(Name="concealed", Order=4)]    
        public bool Concealed { get; set; }
        [DataMember(Name="flags", Order=5)]    
        public int Flags { get; set; }
        [DataMember(Name="display", Order=6)]    
        public int Display { get; set; }
        [DataMember(Name="sort", Order=7)]    
        public int Sort { get; set; }
        [DataMember(Name="valueConcealed", Order=8)]    
        public bool ValueConcealed { get; set; }
        [DataMember(Name="displayHint", Order=9)]    
        public string DisplayHint { get; set; }
        [DataMember(Name="settings", Order=10)]    
        public int Settings { get; set; }
    }
}
