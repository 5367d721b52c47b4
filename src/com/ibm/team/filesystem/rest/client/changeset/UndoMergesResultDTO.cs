/*
 * Data contract with the first four members of UndoLocalChangesResultDTO under the same keys and
 * Order values, but with no locksToRelease array.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.changeset {
	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.changeset")]
	public class UndoMergesResultDTO : Value {
		[DataMember(Name="cancelled", Order=1)]
		public bool Cancelled { get; set; }

		[DataMember(Name="outOfSyncShares", Order=2)]
		public com.ibm.team.filesystem.rest.client.core.ShareDTO[] OutOfSyncShares { get; set; }
		
		/// <summary>
		/// The sandbox and update dilemma objects are separate members, so either, both or neither
		/// can be present.
		/// </summary>
		[DataMember(Name="sandboxUpdateDilemma", Order=3)]
		public com.ibm.team.filesystem.rest.client.dilemma.SandboxUpdateDilemmaDTO SandboxUpdateDilemma { get; set; }

		[DataMember(Name="updateDilemma", Order=4)]
		public com.ibm.team.filesystem.rest.client.dilemma.UpdateDilemmaDTO UpdateDilemma { get; set; }
	}
}
