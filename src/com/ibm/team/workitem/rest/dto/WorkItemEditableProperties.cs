/*
 * Groups the allowed value sets per attribute with the names of required and read-only properties;
 * those names are plain strings, so matching them to attributes falls to callers.
 */
using System.Runtime.Serialization;
using System.CodeDom.Compiler;

namespace com.ibm.team.workitem.rest.dto
{
	#pragma warning disable 1591
	[DataContract(Name = "WorkItemEditableProperties",Namespace = "com.ibm.team.workitem.rest.dto")]
	public class WorkItemEditableProperties : com.ibm.team.repository.dtos.Value
	{
		[DataMember(Name = "allValues", Order = 1)]
		public UIItemSetDTO[] AllValues    { get; set; }
		[DataMember(Name = "requiredProperties", Order = 2)]
		public string[] RequiredProperties    { get; set; }
		[DataMember(Name = "readOnlyProperties", Order = 3)]
		public string[] ReadOnlyProperties    { get; set; }
	}
}
