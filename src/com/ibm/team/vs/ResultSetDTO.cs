/*
 * Pairs a count with an array of RepoItemDTO elements. The count is sent separately and is not
 * checked against the array length.
 */
using System.Runtime.Serialization;

using com.ibm.team.repository;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.vs.@internal.service.dto {
	[DataContract(Namespace="com.ibm.team.vs.internal.service.dto")]
	public class ResultSetDTO
		: Value
	{
		
		[DataMember(Name=@"count", Order=1)]
		public int Count { get; set; } 
		
		[DataMember(Name=@"elements", Order=2)]
		public RepoItemDTO[] Elements { get; set; } 
		
	}
}
