/*
 * A tree node that adds its work item and repository URL. Inherited members are written first, so
 * the wire order is children, changeSets, workItem, repositoryURL.
 */
using System.Runtime.Serialization;
namespace com.ibm.team.filesystem.workitems.hierarchy {
	[DataContract(Namespace="com.ibm.team.filesystem.workitems.hierarchy")]
	public class WorkItemHierarchyNodeDTO : WorkItemHierarchyDTO {
		[DataMember(Name="workItem",Order=1)]
		public com.ibm.team.filesystem.workitems.rest.WorkItemDTO WorkItem { get; set; }
		[DataMember(Name="repositoryURL",Order=2)]
		public string RepositoryURL { get; set; }
	}
}
