/*
 * Top-level wrapper holding a single OutOfSyncWorkspaceDTO array under the key workspaces, and
 * nothing else.
 */
namespace com.ibm.team.filesystem.rest.client.sync {
	using System.Runtime.Serialization;

	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.sync")]
	public class OutOfSyncWorkspacesDTO : com.ibm.team.repository.dtos.Value {
		[DataMember(Name="workspaces", Order=1)]
		public OutOfSyncWorkspaceDTO[] Workspaces { get; set; }
	}
}
