/*
 * Combines child filters under one operator string; because Operands is FilterDTO[], logical nodes
 * can nest other logical or relational nodes to any depth.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.reports.dto
{
    [DataContract(Namespace="com.ibm.team.reports.dto")]
    public class LogicalOperatorDTO : FilterDTO
    {
        [DataMember(Name="operator", Order=1)]    
        public string Operator { get; set; }
        [DataMember(Name="operands", Order=2)]    
        public FilterDTO[] Operands { get; set; }
    }
}
