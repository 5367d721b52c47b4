/*
 * Wraps per-contributor availability details in one array; each entry carries its own allocation
 * buckets.
 */
using System.Runtime.Serialization;

using com.ibm.team.repository;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.tpt.rest.dto {
	[DataContract(Namespace="com.ibm.team.tpt.rest.dto")]
	public class AvailabilitySearchResultDTO
		: Value
	{
		
		[DataMember(Name=@"availabilityDetails", Order=1)]
		public ContributorAvailabilityDetails[] AvailabilityDetails { get; set; } 
		
	}
}
