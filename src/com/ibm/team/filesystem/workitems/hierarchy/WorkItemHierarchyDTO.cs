/*
 * A recursive tree node: Children holds this same base type, so the node subclasses can nest, and
 * each level lists its own change sets.
 */
using System.Runtime.Serialization;
namespace com.ibm.team.filesystem.workitems.hierarchy {
	[DataContract(Namespace="com.ibm.team.filesystem.workitems.hierarchy")]
	public class WorkItemHierarchyDTO : com.ibm.team.repository.dtos.Value {
		[DataMember(Name="children",Order=1)]
		public WorkItemHierarchyDTO[] Children { get; set; }
		/// <summary>
		/// This is the rest.client.core ChangeSetDTO, not the one in workitems.rest.
		/// </summary>
		[DataMember(Name="changeSets",Order=2)]
		public com.ibm.team.filesystem.rest.client.core.ChangeSetDTO[] ChangeSets { get; set; }
	}
}
