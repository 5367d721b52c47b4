/*
 * Holds PlanDTO results together with a token string, a result index and a total plan count. Both
 * counts are plain ints, so an absent value reads as 0.
 */
using System.Runtime.Serialization;

using com.ibm.team.repository;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.apt.rest.vsclient {
	[DataContract(Namespace="com.ibm.team.apt.rest.vsclient")]
	public class PlanSearchResultDTO
		: Value
	{
		
		[DataMember(Name=@"token", Order=1)]
		public string Token { get; set; } 
		
		[DataMember(Name=@"resultIndex", Order=2)]
		public int ResultIndex { get; set; } 
		
		[DataMember(Name=@"totalPlans", Order=3)]
		public int TotalPlans { get; set; } 
		
		[DataMember(Name=@"results", Order=4)]
		public PlanDTO[] Results { get; set; } 
		
	}
}
