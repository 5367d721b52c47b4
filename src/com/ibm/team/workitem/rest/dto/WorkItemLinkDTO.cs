/*
 * Extends LinkDTO with an int id, serialized after any data members LinkDTO declares.
 */
using System.Runtime.Serialization;
using System.CodeDom.Compiler;

namespace com.ibm.team.workitem.rest.dto
{
	#pragma warning disable 1591
	[DataContract(Name = "WorkItemLinkDTO",Namespace = "com.ibm.team.workitem.rest.dto")]
	public class WorkItemLinkDTO : LinkDTO
	{
		[DataMember(Name = "id", Order = 1)]
		public int Id    { get; set; }
	}
}
