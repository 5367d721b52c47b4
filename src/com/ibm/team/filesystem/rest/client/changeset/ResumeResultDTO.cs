/*
 * Data contract holding a cancelled flag, three dilemma objects, arrays of problem change sets and
 * gaps, share and configuration arrays, and two stream lock report arrays.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;
using com.ibm.team.filesystem.rest.client.locks;

namespace com.ibm.team.filesystem.rest.client.changeset {
	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.changeset")]
	public class ResumeResultDTO : Value {
		/// <summary>
		/// Unlike SuspendResultDTO, this contract puts activeChangeSetsOverlap at Order 1 and
		/// cancelled at Order 2, so Order values cannot be copied between the sibling result DTOs.
		/// </summary>
		[DataMember(Name="activeChangeSetsOverlap", Order=1)]
		public ProblemChangeSetsDTO[] ActiveChangeSetsOverlap { get; set; }

		/// <summary>
		/// This is false when the key is absent, the same value as an explicit false.
		/// </summary>
		[DataMember(Name="cancelled", Order=2)]
		public bool Cancelled { get; set; }

		[DataMember(Name="commitDilemma", Order=3)]
		public com.ibm.team.filesystem.rest.client.dilemma.CommitDilemmaDTO CommitDilemma { get; set; }

		[DataMember(Name="configurationsWithUncheckedInChanges", Order=4)]
		public com.ibm.team.filesystem.rest.client.core.ConfigurationWithUncheckedInChangesDTO[] ConfigurationsWithUncheckedInChanges { get; set; }

		[DataMember(Name="outOfSyncShares", Order=5)]
		public com.ibm.team.filesystem.rest.client.core.ShareDTO[] OutOfSyncShares { get; set; }

		[DataMember(Name="sandboxUpdateDilemma", Order=6)]
		public com.ibm.team.filesystem.rest.client.dilemma.SandboxUpdateDilemmaDTO SandboxUpdateDilemma { get; set; }

		[DataMember(Name="updateDilemma", Order=7)]
		public com.ibm.team.filesystem.rest.client.dilemma.UpdateDilemmaDTO UpdateDilemma { get; set; }

		[DataMember(Name="gap", Order=8)]
		public GapChangeSetsDTO[] Gap { get; set; }

		[DataMember(Name="changeSetsBlockedByPortInProgress", Order=9)]
		public ProblemChangeSetsDTO[] ChangeSetsBlockedByPortInProgress  { get; set; }
		
		/// <summary>
		/// These are two separate arrays of the same StreamLockReportDTO type, told apart only by
		/// their wire names locksWereHeld and locksToAcquire.
		/// </summary>
		[DataMember(Name="locksWereHeld", Order=10)]
		public StreamLockReportDTO[] LocksWereHeld { get; set; }

		[DataMember(Name="locksToAcquire", Order=11)]
		public StreamLockReportDTO[] LocksToAcquire { get; set; }
	}
}
