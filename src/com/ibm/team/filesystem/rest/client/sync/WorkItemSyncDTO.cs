/*
 * Identifies one work item in a sync payload by an integer id, a label string and an item id
 * string.
 */
namespace com.ibm.team.filesystem.rest.client.sync {
	using System.Runtime.Serialization;

	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.sync")]
	public class WorkItemSyncDTO : com.ibm.team.repository.dtos.Value {
		/// <summary>
		/// This int is separate from the string WorkItemItemId, and nothing here ties the two
		/// together.
		/// </summary>
		[DataMember(Name="id", Order=1)]
		public int Id { get; set; }
		[DataMember(Name="label", Order=2)]
		public string Label { get; set; }
		[DataMember(Name="workItemItemId", Order=3)]
		public string WorkItemItemId { get; set; }
	}
}
