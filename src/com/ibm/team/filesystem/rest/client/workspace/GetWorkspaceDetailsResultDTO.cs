/*
 * Returns results and failures side by side, as a WorkspaceDetailsDTO array and a
 * GetWorkspaceDetailsErrorDTO array, so one response can hold both.
 */
namespace com.ibm.team.filesystem.rest.client.workspace {
	using System.Runtime.Serialization;

	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.workspace")]
	public class GetWorkspaceDetailsResultDTO : com.ibm.team.repository.dtos.Value {
		[DataMember(Name="workspaceDetails", Order=1)]
		public com.ibm.team.filesystem.rest.client.core.WorkspaceDetailsDTO[] WorkspaceDetails { get; set; }
		/// <summary>
		/// Either array may be null when its key is omitted.
		/// </summary>
		[DataMember(Name="errors", Order=2)]
		public GetWorkspaceDetailsErrorDTO[] Errors { get; set; }
	}
}
