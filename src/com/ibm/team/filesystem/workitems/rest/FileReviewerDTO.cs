/*
 * Groups the contributors who reviewed a file under one state id string.
 */
using System.Runtime.Serialization;
namespace com.ibm.team.filesystem.workitems.rest {
	[DataContract(Namespace="com.ibm.team.filesystem.workitems.rest")]
	public class FileReviewerDTO : com.ibm.team.repository.dtos.Value {
		[DataMember(Name="stateId",Order=1)]
		public string StateId { get; set; }
		[DataMember(Name="reviewers",Order=2)]
		public ContributorDTO[] Reviewers { get; set; }
	}
}
