/*
 * Data contract pairing an array of change set item ids with a repository id, a repository URL and
 * a workspace item id; several result DTOs here hold arrays of it.
 */
using System;
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.changeset {
	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.changeset")]
	public class ProblemChangeSetsDTO : Value {

		/// <summary>
		/// This is null when the key is absent, so callers should not assume an empty array.
		/// </summary>
		[DataMember(Name="changeSetItemIds", Order=1)]
		public string[] ChangeSetItemIds { get; set; }

		[DataMember(Name="repositoryId", Order=2)]
		public string RepositoryId { get; set; }

		[DataMember(Name="repositoryURL", Order=3)]
		public String RepositoryURL { get; set; }

		[DataMember(Name="workspaceItemId", Order=4)]
		public String WorkspaceItemId { get; set; }

	}
}
