/*
 * Names a script class and a type string and carries Property entries; it only describes a
 * provider and runs nothing itself.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.workitem.query.rest.dto
{
    [DataContract(Namespace="com.ibm.team.workitem.query.rest.dto")]
    public class ValueProviderDTO : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name="scriptClass", Order=1)]    
        public string ScriptClass { get; set; }
        [DataMember(Name="properties", Order=2)]    
        public Property[] Properties { get; set; }
        [DataMember(Name="type", Order=3)]    
        public string Type { get; set; }
    }
}
