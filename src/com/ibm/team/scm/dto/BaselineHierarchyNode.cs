/*
 * Carries one baseline plus its child nodes in a data contract, extending HierarchyNode so the
 * component, ancestor path and cycle flags are serialized with it; a tree is walked by following
 * Children recursively.
 */
using System.Runtime.Serialization;
namespace com.ibm.team.scm.dto
{
	/// <summary>Node in the result of a baseline hierarchy query, analogous to ComponentHierarchyNode.</summary>
	[DataContract(Name = "BaselineHierarchyNode", Namespace = "com.ibm.team.scm.dto")]
	public class BaselineHierarchyNode : HierarchyNode
	{
		private Baseline _baseline;
		private BaselineHierarchyNode[] _children;

		[DataMember(Name = "baseline", Order = 1)]
		public  Baseline Baseline
		{
			get
			{
				return _baseline;
			}
			set
			{
				_baseline = value;
			}
		}

		[DataMember(Name = "children", Order = 2)]
		public  BaselineHierarchyNode[] Children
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
