/*
 * Data contract with the same five members, wire keys and Order values as
 * UndoCheckedInChangesResultDTO, kept as a separate type.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;
using com.ibm.team.filesystem.rest.client.locks;

namespace com.ibm.team.filesystem.rest.client.changeset {
	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.changeset")]
	public class UndoLocalChangesResultDTO : Value {
		/// <summary>
		/// When keys are absent, cancelled stays false and the reference members stay null, not
		/// empty.
		/// </summary>
		[DataMember(Name="cancelled", Order=1)]
		public bool Cancelled { get; set; }

		[DataMember(Name="outOfSyncShares", Order=2)]
		public com.ibm.team.filesystem.rest.client.core.ShareDTO[] OutOfSyncShares { get; set; }
		
		[DataMember(Name="sandboxUpdateDilemma", Order=3)]
		public com.ibm.team.filesystem.rest.client.dilemma.SandboxUpdateDilemmaDTO SandboxUpdateDilemma { get; set; }

		[DataMember(Name="updateDilemma", Order=4)]
		public com.ibm.team.filesystem.rest.client.dilemma.UpdateDilemmaDTO UpdateDilemma { get; set; }
		
		/// <summary>
		/// This uses the same StreamLockReportDTO array type as the other result contracts.
		/// </summary>
		[DataMember(Name="locksToRelease", Order=5)]
		public StreamLockReportDTO[] LocksToRelease { get; set; }
	}
}
