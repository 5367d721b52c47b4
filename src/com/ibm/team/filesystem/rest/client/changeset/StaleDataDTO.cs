/*
 * Data contract holding two sets of repository id, repository URL and workspace item id: one plain
 * set and one with the source prefix.
 */
using System;
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.changeset {
	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.changeset")]
	public class StaleDataDTO : Value {

		[DataMember(Name="repositoryId", Order=1)]
		public String RepositoryId { get; set; }

		[DataMember(Name="repositoryURL", Order=2)]
		public String RepositoryURL { get; set; }
		
		/// <summary>
		/// The Order values place the source keys between repositoryURL and workspaceItemId, so
		/// serialized output is not grouped into plain and source fields.
		/// </summary>
		[DataMember(Name="sourceRepositoryId", Order=3)]
		public String SourceRepositoryId { get; set; }

		[DataMember(Name="sourceRepositoryURL", Order=4)]
		public String SourceRepositoryURL { get; set; }

		[DataMember(Name="sourceWorkspaceItemId", Order=5)]
		public String SourceWorkspaceItemId { get; set; }

		[DataMember(Name="workspaceItemId", Order=6)]
		public String WorkspaceItemId { get; set; }
	}
}
