/*
 * Pairs three filter settings with a matching Default member for each, so a reader can compare a
 * current value with its default, though nothing here links the pairs.
 */
namespace com.ibm.team.filesystem.rest.client.sync {
	using System.Runtime.Serialization;

	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.sync")]
	public class SyncViewFiltersDTO : com.ibm.team.repository.dtos.Value {
		[DataMember(Name="allFlowTargets", Order=1)]
		public bool AllFlowTargets { get; set; }
		[DataMember(Name="allFlowTargetsDefault", Order=2)]
		public bool AllFlowTargetsDefault { get; set; }
		/// <summary>
		/// An int with no bounds check, so zero or negative values pass through unchanged and their
		/// meaning is left to the reading code.
		/// </summary>
		[DataMember(Name="maxNumberChangesShownInChangeSet", Order=3)]
		public int MaxNumberChangesShownInChangeSet { get; set; }
		[DataMember(Name="maxNumberChangesShownInChangeSetDefault", Order=4)]
		public int MaxNumberChangesShownInChangeSetDefault { get; set; }
		[DataMember(Name="showAllBaselines", Order=5)]
		public bool ShowAllBaselines { get; set; }
		[DataMember(Name="showAllBaselinesDefault", Order=6)]
		public bool ShowAllBaselinesDefault { get; set; }
	}
}
