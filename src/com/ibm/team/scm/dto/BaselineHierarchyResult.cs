/*
 * Wraps the single root node of a baseline hierarchy for transfer; a caller reaches every other
 * node by descending Children from Root, and Root stays null until it is set.
 */
using System.Runtime.Serialization;
namespace com.ibm.team.scm.dto
{
	/// <summary>Result of a baseline hierarchy query, analogous to ComponentHierarchyResult.</summary>
	[DataContract(Name = "BaselineHierarchyResult", Namespace = "com.ibm.team.scm.dto")]
	public class BaselineHierarchyResult : com.ibm.team.repository.dtos.Value
	{
		private BaselineHierarchyNode _root;

		[DataMember(Name = "root", Order = 1)]
		public  BaselineHierarchyNode Root
		{
			get
			{
				return _root;
			}
			set
			{
				_root = value;
			}
		}

	}
}
