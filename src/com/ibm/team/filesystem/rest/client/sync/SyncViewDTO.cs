/*
 * Top of a sync view: an integer id plus an array of WorkspaceSyncDTO, each of which holds
 * ComponentSyncDTO arrays.
 */
namespace com.ibm.team.filesystem.rest.client.sync {
	using System.Runtime.Serialization;

	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.sync")]
	public class SyncViewDTO : com.ibm.team.repository.dtos.Value {
		[DataMember(Name="id", Order=1)]
		public int Id { get; set; }
		[DataMember(Name="workspaces", Order=2)]
		public WorkspaceSyncDTO[] Workspaces { get; set; }
	}
}
