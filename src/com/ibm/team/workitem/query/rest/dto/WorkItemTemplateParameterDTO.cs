/*
 * One template parameter made of id, name and default value, all strings; a missing default
 * element leaves ParameterDefault null rather than an empty string.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.workitem.query.rest.dto
{
    [DataContract(Namespace="com.ibm.team.workitem.query.rest.dto")]
    public class WorkItemTemplateParameterDTO : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name="parameterId", Order=1)]    
        public string ParameterId { get; set; }
        [DataMember(Name="parameterName", Order=2)]    
        public string ParameterName { get; set; }
        [DataMember(Name="parameterDefault", Order=3)]    
        public string ParameterDefault { get; set; }
    }
}
