/*
 * Reports a check as a cancelled flag, an array of out-of-sync ShareDTO records and a
 * SandboxUpdateDilemmaDTO that is null when its key is absent.
 */
namespace com.ibm.team.filesystem.rest.client.sync {
	using System.Runtime.Serialization;

	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.sync")]
	public class VerifyInSyncResultDTO : com.ibm.team.repository.dtos.Value {
		/// <summary>
		/// False when omitted, which reads the same as an explicit false.
		/// </summary>
		[DataMember(Name="cancelled", Order=1)]
		public bool Cancelled { get; set; }
		[DataMember(Name="outOfSyncShares", Order=2)]
		public com.ibm.team.filesystem.rest.client.core.ShareDTO[] OutOfSyncShares { get; set; }
		[DataMember(Name="sandboxUpdateDilemma", Order=3)]
		public com.ibm.team.filesystem.rest.client.dilemma.SandboxUpdateDilemmaDTO SandboxUpdateDilemma { get; set; }
	}
}
