/*
 * Adds only a typed Children array to HierarchyNode, so each node carries its component and cycle
 * flags and the tree nests recursively.
 */
using System.Runtime.Serialization;
namespace com.ibm.team.scm.dto
{
	/// <summary>A node in a component hierarchy result.</summary>
	[DataContract(Name = "ComponentHierarchyNode", Namespace = "com.ibm.team.scm.dto")]
	public class ComponentHierarchyNode : HierarchyNode
	{
		private ComponentHierarchyNode[] _children;

		[DataMember(Name = "children", Order = 1)]
		public  ComponentHierarchyNode[] Children
		{
			get
			{
				return _children;
			}
			set
			{
				_children = value;
			}
		}

	}
}
