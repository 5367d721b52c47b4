/*
 * Wraps a SameOccurrenceSyncDTO array under the key occurrences, which is null when the payload
 * omits it.
 */
namespace com.ibm.team.filesystem.rest.client.sync {
	using System.Runtime.Serialization;

	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.sync")]
	public class SameOccurrencesSyncDTO : com.ibm.team.repository.dtos.Value {
		[DataMember(Name="occurrences", Order=1)]
		public SameOccurrenceSyncDTO[] Occurrences { get; set; }
	}
}
