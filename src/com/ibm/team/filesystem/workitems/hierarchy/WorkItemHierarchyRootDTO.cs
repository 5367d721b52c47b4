/*
 * Marks a tree's root by its type alone and adds no members to the base.
 */
using System.Runtime.Serialization;
namespace com.ibm.team.filesystem.workitems.hierarchy {
	[DataContract(Namespace="com.ibm.team.filesystem.workitems.hierarchy")]
	public class WorkItemHierarchyRootDTO : WorkItemHierarchyDTO {
	}
}
