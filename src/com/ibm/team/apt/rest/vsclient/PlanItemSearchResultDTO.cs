/*
 * Wraps an array of WorkItemInfoDTO entries under the wire name "results". If the array is absent,
 * it deserializes as null rather than empty.
 */
using System.Runtime.Serialization;

using com.ibm.team.repository;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.apt.rest.vsclient {
	[DataContract(Namespace="com.ibm.team.apt.rest.vsclient")]
	public class PlanItemSearchResultDTO
		: Value
	{
		
		[DataMember(Name=@"results", Order=1)]
		public WorkItemInfoDTO[] Results { get; set; } 
		
	}
}
