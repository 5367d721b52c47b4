/*
 * Describes a timeline by name and item id; IsDefault is a bool, so a payload that omits it reads
 * as false rather than unknown.
 */
using System.Runtime.Serialization;
using System.CodeDom.Compiler;

namespace com.ibm.team.workitem.rest.dto
{
	#pragma warning disable 1591
	[DataContract(Name = "WorkItemTimeLineDTO",Namespace = "com.ibm.team.workitem.rest.dto")]
	public class WorkItemTimeLineDTO : com.ibm.team.repository.dtos.Value
	{
		[DataMember(Name = "name", Order = 1)]
		public string Name    { get; set; }
		[DataMember(Name = "itemId", Order = 2)]
		public string ItemId    { get; set; }
		[DataMember(Name = "isDefault", Order = 3)]
		public bool IsDefault    { get; set; }
	}
}
