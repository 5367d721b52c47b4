/*
 * Describes one contributor's availability: a finish date, identity fields as strings, a photo
 * URI, and an array of AllocationBucket spans.
 */
using System.Runtime.Serialization;

using com.ibm.team.repository;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.tpt.rest.dto {
	[DataContract(Namespace="com.ibm.team.tpt.rest.dto")]
	public class ContributorAvailabilityDetails
		: Value
	{
		
		[DataMember(Name=@"finishDate", Order=1)]
		public string FinishDate { get; set; } 
		
		[DataMember(Name=@"contributorItemId", Order=2)]
		public string ContributorItemId { get; set; } 
		
		[DataMember(Name=@"contributorUserId", Order=3)]
		public string ContributorUserId { get; set; } 
		
		[DataMember(Name=@"contributorName", Order=4)]
		public string ContributorName { get; set; } 
		
		/// <summary>
		/// The contributor handle here is a string, not an IContributorHandle as in the process
		/// types.
		/// </summary>
		[DataMember(Name=@"contributorHandle", Order=5)]
		public string ContributorHandle { get; set; } 
		
		[DataMember(Name=@"contributorPhotoURI", Order=6)]
		public string ContributorPhotoURI { get; set; } 
		
		/// <summary>
		/// Unlike every other member, this wire name starts with a capital letter. Contract names
		/// match case-sensitively, so incoming data must use "AllocationDetails" exactly.
		/// </summary>
		[DataMember(Name=@"AllocationDetails", Order=7)]
		public AllocationBucket[] AllocationDetails { get; set; } 
		
	}
}
