/*
 * Pairs one component item id with a count and an array of ShareDTO records.
 */
namespace com.ibm.team.filesystem.rest.client.sync {
	using System.Runtime.Serialization;

	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.sync")]
	public class OutOfSyncComponentDTO : com.ibm.team.repository.dtos.Value {
		[DataMember(Name="componentItemId", Order=1)]
		public string ComponentItemId { get; set; }
		/// <summary>
		/// Nothing here makes this count equal OutOfSyncShares.Length, so read each on its own.
		/// </summary>
		[DataMember(Name="outOfSyncSharesCount", Order=2)]
		public int OutOfSyncSharesCount { get; set; }
		[DataMember(Name="outOfSyncShares", Order=3)]
		public com.ibm.team.filesystem.rest.client.core.ShareDTO[] OutOfSyncShares { get; set; }
	}
}
