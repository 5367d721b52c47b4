/*
 * Pairs an attribute name with the UI items that may fill it, serialized as attributeName then
 * uiItems; WorkItemEditableProperties.AllValues holds arrays of these.
 */
using System.Runtime.Serialization;
using System.CodeDom.Compiler;

namespace com.ibm.team.workitem.rest.dto
{
	#pragma warning disable 1591
	[DataContract(Name = "UIItemSetDTO",Namespace = "com.ibm.team.workitem.rest.dto")]
	public class UIItemSetDTO : com.ibm.team.repository.dtos.Value
	{
		[DataMember(Name = "attributeName", Order = 1)]
		public string AttributeName    { get; set; }
		[DataMember(Name = "uiItems", Order = 2)]
		public com.ibm.team.workitem.query.rest.dto.UIItemDTO[] UiItems    { get; set; }
	}
}
