/*
 * Describes an iteration as a tree node: label, id, start and end dates, an archived flag, and
 * nested child iterations of the same type.
 */
using System.Runtime.Serialization;

using com.ibm.team.repository;

namespace com.ibm.team.vs.@internal.service.dto {
	[DataContract(Namespace="com.ibm.team.vs.internal.service.dto")]
	public class IterationDTO
		: RepoItemDTO
	{
		
		[DataMember(Name=@"label", Order=1)]
		public string Label { get; set; } 
		
		[DataMember(Name=@"id", Order=2)]
		public string Id { get; set; } 
		
		/// <summary>
		/// This member is recursive, since each child may hold its own Iterations, so walking the
		/// tree needs recursion or a stack. A null array means no children were sent.
		/// </summary>
		[DataMember(Name=@"iterations", Order=3)]
		public IterationDTO[] Iterations { get; set; } 
		
		[DataMember(Name=@"startDate", Order=4)]
		public string StartDate { get; set; } 
		
		[DataMember(Name=@"endDate", Order=5)]
		public string EndDate { get; set; } 
		
		[DataMember(Name=@"archived", Order=6)]
		public bool Archived { get; set; } 
		
	}
}
