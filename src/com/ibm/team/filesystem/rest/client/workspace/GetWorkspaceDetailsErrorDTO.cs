/*
 * Reports one failure as a message string together with the repository id, repository URL and
 * workspace id it concerns.
 */
namespace com.ibm.team.filesystem.rest.client.workspace {
	using System.Runtime.Serialization;

	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.workspace")]
	public class GetWorkspaceDetailsErrorDTO : com.ibm.team.repository.dtos.Value {
		/// <summary>
		/// All four are unvalidated strings, and any of them may be null when its key is absent.
		/// </summary>
		[DataMember(Name="message", Order=1)]
		public string Message { get; set; }
		[DataMember(Name="repositoryId", Order=2)]
		public string RepositoryId { get; set; }
		[DataMember(Name="repositoryUrl", Order=3)]
		public string RepositoryUrl { get; set; }
		[DataMember(Name="workspaceId", Order=4)]
		public string WorkspaceId { get; set; }
	}
}
