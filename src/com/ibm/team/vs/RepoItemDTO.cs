/*
 * Base for repository item DTOs, holding an item id and a state id as strings. Every subclass here
 * serializes these two before its own members.
 */
using System.Runtime.Serialization;

using com.ibm.team.repository;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.vs.@internal.service.dto {
	[DataContract(Namespace="com.ibm.team.vs.internal.service.dto")]
	public class RepoItemDTO
		: Value
	{
		
		[DataMember(Name=@"itemId", Order=1)]
		public string ItemId { get; set; } 
		
		[DataMember(Name=@"stateId", Order=2)]
		public string StateId { get; set; } 
		
	}
}
