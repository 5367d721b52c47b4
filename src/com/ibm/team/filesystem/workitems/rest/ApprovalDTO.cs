/*
 * One approval on a review: its name, type and state as strings, a due date kept as an unparsed
 * string, and the approvers with their own states.
 */
using System.Runtime.Serialization;
using System;
namespace com.ibm.team.filesystem.workitems.rest {
	[DataContract(Namespace="com.ibm.team.filesystem.workitems.rest")]
	public class ApprovalDTO : com.ibm.team.repository.dtos.Value {
		[DataMember(Name="name",Order=1)]
		public string Name { get; set; }
		[DataMember(Name="type",Order=2)]
		public string Type { get; set; }
		[DataMember(Name="state",Order=3)]
		public string State { get; set; }
		[DataMember(Name="dueDate",Order=4)]
		public string DueDate { get; set; }
		[DataMember(Name="approvers",Order=5)]
		public ApproverDTO[] Approvers { get; set; }
	}
}
