/*
 * Describes one query variable by id, name and label. Arguments is one string rather than an
 * array, so any structure inside it is left to the code that reads it.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.workitem.query.rest.dto
{
    [DataContract(Namespace="com.ibm.team.workitem.query.rest.dto")]
    public class VariableDTO : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name="id", Order=1)]    
        public string Id { get; set; }
        [DataMember(Name="label", Order=2)]    
        public string Label { get; set; }
        [DataMember(Name="arguments", Order=3)]    
        public string Arguments { get; set; }
        [DataMember(Name="name", Order=4)]    
        public string Name { get; set; }
    }
}
