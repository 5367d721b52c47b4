/*
 * Has the same three members, keys and Order values as VerifyInSyncResultDTO, a cancelled flag,
 * out-of-sync ShareDTO records and a sandbox update dilemma, but under the workspace contract
 * namespace.
 */
namespace com.ibm.team.filesystem.rest.client.workspace {
	using System.Runtime.Serialization;

	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.workspace")]
	public class DeleteFoldersInWorkspaceResultDTO : com.ibm.team.repository.dtos.Value {
		[DataMember(Name="cancelled", Order=1)]
		public bool Cancelled { get; set; }
		[DataMember(Name="outOfSyncShares", Order=2)]
		public com.ibm.team.filesystem.rest.client.core.ShareDTO[] OutOfSyncShares { get; set; }
		[DataMember(Name="sandboxUpdateDilemma", Order=3)]
		public com.ibm.team.filesystem.rest.client.dilemma.SandboxUpdateDilemmaDTO SandboxUpdateDilemma { get; set; }
	}
}
