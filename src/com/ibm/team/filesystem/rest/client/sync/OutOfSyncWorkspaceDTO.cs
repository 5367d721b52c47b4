/*
 * Wraps an array of OutOfSyncComponentDTO for one workspace item id, with its repository id and
 * URL, forming the middle level of a workspace, component and share tree.
 */
namespace com.ibm.team.filesystem.rest.client.sync {
	using System.Runtime.Serialization;

	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.sync")]
	public class OutOfSyncWorkspaceDTO : com.ibm.team.repository.dtos.Value {
		/// <summary>
		/// Null when the key is absent, since the property has no initializer.
		/// </summary>
		[DataMember(Name="components", Order=1)]
		public OutOfSyncComponentDTO[] Components { get; set; }
		[DataMember(Name="repositoryId", Order=2)]
		public string RepositoryId { get; set; }
		[DataMember(Name="repositoryUrl", Order=3)]
		public string RepositoryUrl { get; set; }
		[DataMember(Name="workspaceItemId", Order=4)]
		public string WorkspaceItemId { get; set; }
	}
}
