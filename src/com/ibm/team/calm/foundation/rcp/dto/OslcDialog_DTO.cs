/*
 * Describes a dialog as seven data-contract members, each serialized under the camel-case name in
 * its DataMember attribute and in the listed Order. Every value, including the width and height
 * hints, is a string, so a caller needing numbers must parse them.
 */
namespace com.ibm.team.calm.foundation.rcp.dto
{
    using System.Runtime.Serialization;
    
    
    [DataContract(Namespace="com.ibm.team.calm.foundation.rcp.dto")]
    public class OslcDialog_DTO : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name="title", Order=1)]
        public string Title { get; set; }
        [DataMember(Name="label", Order=2)]
        public string Label { get; set; }
        [DataMember(Name="dialogUri", Order=3)]
        public string DialogUri { get; set; }
        [DataMember(Name="hintWidth", Order=4)]
        public string HintWidth { get; set; }
        [DataMember(Name="hintHeight", Order=5)]
        public string HintHeight { get; set; }
        [DataMember(Name="resourceTypeUri", Order=6)]
        public string ResourceTypeUri { get; set; }
        [DataMember(Name="domainUsageUri", Order=7)]
        public string DomainUsageUri { get; set; }
    }
}
