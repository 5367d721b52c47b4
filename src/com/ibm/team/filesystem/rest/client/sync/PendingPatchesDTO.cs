/*
 * Holds one ChangeSetSyncDTO array under the key patches, with no other members or logic.
 */
namespace com.ibm.team.filesystem.rest.client.sync {
	using System.Runtime.Serialization;

	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.sync")]
	public class PendingPatchesDTO : com.ibm.team.repository.dtos.Value {
		[DataMember(Name="patches", Order=1)]
		public ChangeSetSyncDTO[] Patches { get; set; }
	}
}
