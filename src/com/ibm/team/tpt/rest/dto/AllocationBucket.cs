/*
 * Describes one allocation span: hours available, start and end dates, and an integer percent
 * allocation.
 */
using System.Runtime.Serialization;

using com.ibm.team.repository;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.tpt.rest.dto {
	[DataContract(Namespace="com.ibm.team.tpt.rest.dto")]
	public class AllocationBucket
		: Value
	{
		
		/// <summary>
		/// Hours and dates stay strings, so callers must parse them before doing arithmetic or
		/// comparisons.
		/// </summary>
		[DataMember(Name=@"hoursAvailable", Order=1)]
		public string HoursAvailable { get; set; } 
		
		[DataMember(Name=@"startDate", Order=2)]
		public string StartDate { get; set; } 
		
		[DataMember(Name=@"endDate", Order=3)]
		public string EndDate { get; set; } 
		
		/// <summary>
		/// This is a plain int with no range check, and an absent value reads as 0.
		/// </summary>
		[DataMember(Name=@"percentAllocation", Order=4)]
		public int PercentAllocation { get; set; } 
		
	}
}
