/*
 * Data contract listing added, removed and replaced components as ComponentDTO arrays, together
 * with a source workspace and a target workspace.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.changeset {
	using Workspace = com.ibm.team.filesystem.rest.client.core.WorkspaceDTO;
	using ComponentDTO = com.ibm.team.filesystem.rest.client.core.ComponentDTO;

	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.changeset")]
	public class WorkspaceComponentOperationsDTO : Value {

		[DataMember(Name="addedComponents", Order=1)]
		public ComponentDTO[] AddedComponents { get; set; }

		[DataMember(Name="removedComponents", Order=2)]
		public ComponentDTO[] RemovedComponents { get; set; }

		[DataMember(Name="replacedComponents", Order=3)]
		public ComponentDTO[] ReplacedComponents { get; set; }

		/// <summary>
		/// Workspace is an alias for core.WorkspaceDTO declared inside the namespace; the source
		/// and target use the same type and are told apart only by key.
		/// </summary>
		[DataMember(Name="sourceWorkspace", Order=4)]
		public Workspace SourceWorkspace { get; set; }

		[DataMember(Name="targetWorkspace", Order=5)]
		public Workspace TargetWorkspace { get; set; }
	}
}
