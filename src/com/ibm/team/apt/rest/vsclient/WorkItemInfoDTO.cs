/*
 * Pairs a string item id with an integer id for one work item. A missing integer id deserializes
 * as 0, which looks the same as an explicit 0.
 */
using System.Runtime.Serialization;

using com.ibm.team.repository;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.apt.rest.vsclient {
	[DataContract(Namespace="com.ibm.team.apt.rest.vsclient")]
	public class WorkItemInfoDTO
		: Value
	{
		
		[DataMember(Name=@"itemId", Order=1)]
		public string ItemId { get; set; } 
		
		[DataMember(Name=@"id", Order=2)]
		public int Id { get; set; } 
		
	}
}
