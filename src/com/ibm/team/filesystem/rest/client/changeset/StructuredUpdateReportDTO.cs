/*
 * Data contract for a per-workspace report holding component entries, a conflicts flag, and
 * workspace and repository identifiers; WorkspaceUpdateResultDTO.StructuredResult carries an array
 * of it.
 */
using System;
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.changeset {
	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.changeset")]
	public class StructuredUpdateReportDTO : Value {

		[DataMember(Name="components", Order=1)]
		public StructuredComponentUpdateReportDTO[] Components { get; set; }

		[DataMember(Name="hasConflicts", Order=2)]
		public bool HasConflicts { get; set; }

		[DataMember(Name="repositoryId", Order=3)]
		public String RepositoryId { get; set; }

		/// <summary>
		/// The wire key here is repositoryUrl, not the repositoryURL used by the other DTOs; keys
		/// match case-sensitively, so neither spelling can be swapped for the other.
		/// </summary>
		[DataMember(Name="repositoryUrl", Order=4)]
		public String RepositoryUrl { get; set; }

		[DataMember(Name="workspaceItemId", Order=5)]
		public String WorkspaceItemId { get; set; }

		[DataMember(Name="workspaceName", Order=6)]
		public String WorkspaceName { get; set; }
	}
}
