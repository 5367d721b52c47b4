using System.Runtime.Serialization;
namespace com.ibm.team.scm.dto
{
	/// <summary>Holder class for the roots of a component hierarchy result.</summary>
	[DataContract(Name = "ComponentHierarchyResult", Namespace = "com.ibm.team.scm.dto")]
	public class ComponentHierarchyResult : com.ibm.team.repository.dtos.Value
	{
		/// <summary>
		/// There can be several roots, unlike the single root of a baseline hierarchy.
		/// </summary>
		private ComponentHierarchyNode[] _roots;

		[DataMember(Name = "roots", Order = 1)]
		public  ComponentHierarchyNode[] Roots
		{
			get
			{
				return _roots;
			}
			set
			{
				_roots = value;
			}
		}

	}
}
