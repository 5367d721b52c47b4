/*
 * Identifies a user by UUID, id and name, all as strings. It is the shared person type for
 * authors, owners, approvers and reviewers across these records.
 */
using System.Runtime.Serialization;
namespace com.ibm.team.filesystem.workitems.rest {
	[DataContract(Namespace="com.ibm.team.filesystem.workitems.rest")]
	public class ContributorDTO : com.ibm.team.repository.dtos.Value {
		[DataMember(Name="userUUID",Order=1)]
		public string UserUUID { get; set; }
		[DataMember(Name="userId",Order=2)]
		public string UserId { get; set; }
		[DataMember(Name="userName",Order=3)]
		public string UserName { get; set; }
	}
}
