/*
 * Groups three arrays of conflict and local-change records under one folder path and integer id.
 */
namespace com.ibm.team.filesystem.rest.client.sync {
	using System.Runtime.Serialization;

	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.sync")]
	public class UnresolvedFolderSyncDTO : com.ibm.team.repository.dtos.Value {
		[DataMember(Name="conflicts", Order=1)]
		public ConflictSyncDTO[] Conflicts { get; set; }
		[DataMember(Name="id", Order=2)]
		public int Id { get; set; }
		[DataMember(Name="localChanges", Order=3)]
		public LocalChangeSyncDTO[] LocalChanges { get; set; }
		[DataMember(Name="path", Order=4)]
		public string Path { get; set; }
		/// <summary>
		/// Declared last but given Order 5, after Path, so the Order value and not the position in
		/// source decides where it is serialized.
		/// </summary>
		[DataMember(Name="localConflicts", Order=5)]
		public LocalConflictSyncDTO[] LocalConflicts { get; set; }
	}
}
