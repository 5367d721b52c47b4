/*
 * Data contract holding a cancelled flag, three dilemma objects, arrays of configurations with
 * unchecked-in changes and of out-of-sync shares, and a locksToRelease array of stream lock
 * reports.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;
using com.ibm.team.filesystem.rest.client.locks;

namespace com.ibm.team.filesystem.rest.client.changeset {
	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.changeset")]
	public class SuspendResultDTO : Value {

		/// <summary>
		/// Order starts with cancelled here, while ResumeResultDTO places it second; each contract
		/// keeps its own sequence.
		/// </summary>
		[DataMember(Name="cancelled", Order=1)]
		public bool Cancelled { get; set; }

		[DataMember(Name="commitDilemma", Order=2)]
		public com.ibm.team.filesystem.rest.client.dilemma.CommitDilemmaDTO CommitDilemma { get; set; }

		[DataMember(Name="configurationsWithUncheckedInChanges", Order=3)]
		public com.ibm.team.filesystem.rest.client.core.ConfigurationWithUncheckedInChangesDTO[] ConfigurationsWithUncheckedInChanges { get; set; }

		[DataMember(Name="outOfSyncShares", Order=4)]
		public com.ibm.team.filesystem.rest.client.core.ShareDTO[] OutOfSyncShares { get; set; }

		[DataMember(Name="sandboxUpdateDilemma", Order=5)]
		public com.ibm.team.filesystem.rest.client.dilemma.SandboxUpdateDilemmaDTO SandboxUpdateDilemma { get; set; }

		[DataMember(Name="updateDilemma", Order=6)]
		public com.ibm.team.filesystem.rest.client.dilemma.UpdateDilemmaDTO UpdateDilemma { get; set; }
		
		/// <summary>
		/// Only locksToRelease appears here, not the locksWereHeld and locksToAcquire pair used by
		/// ResumeResultDTO and WorkspaceUpdateResultDTO.
		/// </summary>
		[DataMember(Name="locksToRelease", Order=7)]
		public StreamLockReportDTO[] LocksToRelease { get; set; }
	}
}
