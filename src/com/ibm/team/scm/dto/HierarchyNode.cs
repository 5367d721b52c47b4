/*
 * Supplies the members shared by the hierarchy node types: the component, its ancestor path as
 * strings, and two cycle flags. Subclasses add their own Children arrays, and the data contract
 * serializer writes these base members before theirs.
 */
using System.Runtime.Serialization;
namespace com.ibm.team.scm.dto
{
	/// <summary>Common base of the nodes in a hierarchy query result.</summary>
	[DataContract(Name = "HierarchyNode", Namespace = "com.ibm.team.scm.dto")]
	public class HierarchyNode : com.ibm.team.repository.dtos.Value
	{
		private Component _component;
		private string[] _ancestorPath;
		/// <summary>
		/// These are two independent flags; this class does not derive one from the other, so
		/// whoever builds the node must set both.
		/// </summary>
		private bool _inCycle;
		private bool _branchContainsCycles;

		[DataMember(Name = "component", Order = 1)]
		public  Component Component
		{
			get
			{
				return _component;
			}
			set
			{
				_component = value;
			}
		}

		[DataMember(Name = "ancestorPath", Order = 2)]
		public  string[] AncestorPath
		{
			get
			{
				return _ancestorPath;
			}
			set
			{
				_ancestorPath = value;
			}
		}

		[DataMember(Name = "inCycle", Order = 3)]
		public  bool InCycle
		{
			get
			{
				return _inCycle;
			}
			set
			{
				_inCycle = value;
			}
		}

		[DataMember(Name = "branchContainsCycles", Order = 4)]
		public  bool BranchContainsCycles
		{
			get
			{
				return _branchContainsCycles;
			}
			set
			{
				_branchContainsCycles = value;
			}
		}

	}
}
