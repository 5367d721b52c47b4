/*
 * Describes one filter test as a field, an operator string and string values; unlike
 * LogicalOperatorDTO it has no child filters.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.reports.dto
{
    [DataContract(Namespace="com.ibm.team.reports.dto")]
    public class RelationalOperatorDTO : FilterDTO
    {
        [DataMember(Name="operator", Order=1)]    
        public string Operator { get; set; }
        [DataMember(Name="field", Order=2)]    
        public string Field { get; set; }
        [DataMember(Name="values", Order=3)]    
        public string[] Values { get; set; }
    }
}
