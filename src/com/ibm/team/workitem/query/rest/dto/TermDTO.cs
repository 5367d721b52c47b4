/*
 * Query term node combining attribute expressions and nested TermDTO children under one operator
 * string, so terms nest to any depth; either array may be null.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.workitem.query.rest.dto
{
    [DataContract(Namespace="com.ibm.team.workitem.query.rest.dto")]
    public class TermDTO : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name="operator", Order=1)]    
        public string Operator { get; set; }
        [DataMember(Name="attributeExpressions", Order=2)]    
        public AttributeExpressionDTO[] AttributeExpressions { get; set; }
        [DataMember(Name="termExpressions", Order=3)]    
        public TermDTO[] TermExpressions { get; set; }
    }
}
