/*
 * Returns one change set item id and an array of child item ids, all as strings.
 */
namespace com.ibm.team.filesystem.rest.client.workspace {
	using System.Runtime.Serialization;

	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.workspace")]
	public class ComponentHierarchyUpdateResultDTO : com.ibm.team.repository.dtos.Value {
		[DataMember(Name="affectedChangeSetItemId", Order=1)]
		public string AffectedChangeSetItemId { get; set; }
		/// <summary>
		/// Null rather than empty when the key is missing from the payload.
		/// </summary>
		[DataMember(Name="updatedChildrenItemIds", Order=2)]
		public string[] UpdatedChildrenItemIds { get; set; }
	}
}
