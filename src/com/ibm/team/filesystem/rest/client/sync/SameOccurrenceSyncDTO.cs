/*
 * Describes one occurrence by an integer id and four independent boolean flags.
 */
namespace com.ibm.team.filesystem.rest.client.sync {
	using System.Runtime.Serialization;

	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.sync")]
	public class SameOccurrenceSyncDTO : com.ibm.team.repository.dtos.Value {
		[DataMember(Name="id", Order=1)]
		public int Id { get; set; }
		/// <summary>
		/// No check links the four flags, so any combination can arrive, and a missing key reads as
		/// false.
		/// </summary>
		[DataMember(Name="incoming", Order=2)]
		public bool Incoming { get; set; }
		[DataMember(Name="outgoing", Order=3)]
		public bool Outgoing { get; set; }
		[DataMember(Name="suspended", Order=4)]
		public bool Suspended { get; set; }
		[DataMember(Name="unresolved", Order=5)]
		public bool Unresolved { get; set; }
	}
}
