/*
 * Extends UIItemDTO with a template's project area id, description, attribute variables and
 * parameter list; each WorkItemTemplateParameterDTO carries an id, a name and a default value
 * string.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.workitem.query.rest.dto
{
    [DataContract(Namespace="com.ibm.team.workitem.query.rest.dto")]
    public class WorkItemTemplateDTO : UIItemDTO
    {
        [DataMember(Name="projectAreaItemId", Order=1)]    
        public string ProjectAreaItemId { get; set; }
        [DataMember(Name="description", Order=2)]    
        public string Description { get; set; }
        [DataMember(Name="attributeVariables", Order=3)]    
        public AttributeDTO[] AttributeVariables { get; set; }
        [DataMember(Name="parameters", Order=4)]    
        public WorkItemTemplateParameterDTO[] Parameters { get; set; }
    }
}
