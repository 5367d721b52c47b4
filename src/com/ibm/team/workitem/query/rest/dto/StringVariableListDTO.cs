/*
 * Wraps a list of strings in one named contract; a missing element leaves StringVariables null,
 * not empty.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.workitem.query.rest.dto
{
    [DataContract(Namespace="com.ibm.team.workitem.query.rest.dto")]
    public class StringVariableListDTO : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name="stringVariables", Order=1)]    
        public string[] StringVariables { get; set; }
    }
}
