/*
 * Carries eight integer counters, one per category named in its keys, as a plain summary with no
 * totals or derived values.
 */
namespace com.ibm.team.filesystem.rest.client.sync {
	using System.Runtime.Serialization;

	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.sync")]
	public class SyncStatusDTO : com.ibm.team.repository.dtos.Value {
		/// <summary>
		/// Each counter is an int with no range check, so any value is accepted as is, and an
		/// omitted key reads as 0, the same as a real zero.
		/// </summary>
		[DataMember(Name="nCollision", Order=1)]
		public int NCollision { get; set; }
		[DataMember(Name="nComponentChanges", Order=2)]
		public int NComponentChanges { get; set; }
		[DataMember(Name="nConflict", Order=3)]
		public int NConflict { get; set; }
		[DataMember(Name="nIncoming", Order=4)]
		public int NIncoming { get; set; }
		[DataMember(Name="nIncomingBaselines", Order=5)]
		public int NIncomingBaselines { get; set; }
		[DataMember(Name="nLocal", Order=6)]
		public int NLocal { get; set; }
		[DataMember(Name="nOutgoing", Order=7)]
		public int NOutgoing { get; set; }
		[DataMember(Name="nOutgoingBaselines", Order=8)]
		public int NOutgoingBaselines { get; set; }
	}
}
