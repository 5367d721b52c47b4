/*
 * A reviewed file, given by id, with its reviewers grouped under each state id.
 */
using System.Runtime.Serialization;
namespace com.ibm.team.filesystem.workitems.rest {
	[DataContract(Namespace="com.ibm.team.filesystem.workitems.rest")]
	public class FileDTO : com.ibm.team.repository.dtos.Value {
		[DataMember(Name="fileId",Order=1)]
		public string FileId { get; set; }
		[DataMember(Name="stateReviewers",Order=2)]
		public FileReviewerDTO[] StateReviewers { get; set; }
	}
}
