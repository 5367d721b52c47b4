/*
 * Groups approvals under one descriptor with an integer id, a name, an approval type, a cumulative
 * state and a due date; all but the id are strings.
 */
using System.Runtime.Serialization;

using com.ibm.team.repository;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.workitem.rest.dto {
	[DataContract(Namespace="com.ibm.team.workitem.rest.dto")]
	public class ApprovalDescriptorDTO
		: Value
	{
		
		[DataMember(Name=@"id", Order=1)]
		public int Id { get; set; } 
		
		[DataMember(Name=@"name", Order=2)]
		public string Name { get; set; } 
		
		[DataMember(Name=@"approvalType", Order=3)]
		public string ApprovalType { get; set; } 
		
		/// <summary>
		/// The cumulative state is sent as given and is not computed here from the Approvals array.
		/// </summary>
		[DataMember(Name=@"cumulativeState", Order=4)]
		public string CumulativeState { get; set; } 
		
		[DataMember(Name=@"dueDate", Order=5)]
		public string DueDate { get; set; } 
		
		[DataMember(Name=@"approvals", Order=6)]
		public ApprovalDTO[] Approvals { get; set; } 
		
	}
}
