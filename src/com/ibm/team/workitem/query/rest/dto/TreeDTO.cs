/*
 * Generic tree node made of an untyped Item plus child TreeDTO nodes; the object-typed Item
 * serializes only when its runtime type is known to the serializer.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.workitem.query.rest.dto
{
    [DataContract(Namespace="com.ibm.team.workitem.query.rest.dto")]
    public class TreeDTO : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name="item", Order=1)]
        public object Item { get; set; }
        [DataMember(Name="children", Order=2)]    
        public TreeDTO[] Children { get; set; }
    }
}
