/*
 * Describes a development line on top of RepoItemDTO's item id and state id. It adds description,
 * label, summary, an id, start and end dates as strings, an archived flag, and the current
 * iteration's item id.
 */
using System.Runtime.Serialization;

using com.ibm.team.repository;

namespace com.ibm.team.vs.@internal.service.dto {
	[DataContract(Namespace="com.ibm.team.vs.internal.service.dto")]
	public class DevelopmentLineDTO
		: RepoItemDTO
	{
		
		[DataMember(Name=@"description", Order=1)]
		public string Description { get; set; } 
		
		[DataMember(Name=@"label", Order=2)]
		public string Label { get; set; } 
		
		[DataMember(Name=@"summary", Order=3)]
		public string Summary { get; set; } 
		
		[DataMember(Name=@"id", Order=4)]
		public string Id { get; set; } 
		
		/// <summary>
		/// ProjectTimeline and CurrentSelectedTimeline are independent booleans. Nothing here
		/// ensures that only one line in a set carries either flag.
		/// </summary>
		[DataMember(Name=@"projectTimeline", Order=5)]
		public bool ProjectTimeline { get; set; } 
		
		[DataMember(Name=@"startDate", Order=6)]
		public string StartDate { get; set; } 
		
		[DataMember(Name=@"endDate", Order=7)]
		public string EndDate { get; set; } 
		
		[DataMember(Name=@"archived", Order=8)]
		public bool Archived { get; set; } 
		
		/// <summary>
		/// The current iteration is referenced only by its item id string; it can be matched
		/// against IterationDTO.ItemId inherited from RepoItemDTO.
		/// </summary>
		[DataMember(Name=@"currentIterationItemId", Order=9)]
		public string CurrentIterationItemId { get; set; } 
		
		[DataMember(Name=@"currentSelectedTimeline", Order=10)]
		public bool CurrentSelectedTimeline { get; set; } 
		
	}
}
