using System.Runtime.Serialization;
namespace com.ibm.team.scm.dto
{
	/// <summary>This Dto is a holder of items for a generic ancestry report.  The pairs array represents
	///  name-item mappings for the components that are related in hierarchical tree. Component with   one or more components that appear between it and the root of the iterated hierarchical   tree.  (The root's ancestor is the null item.)</summary>
	[DataContract(Name = "AncestorReport", Namespace = "com.ibm.team.scm.dto")]
	public class AncestorReport : com.ibm.team.repository.dtos.Value
	{
		/// <summary>
		/// Each pair maps a name to an item. Left null, the array is serialized as a nil element,
		/// which a reader should treat differently from an empty array.
		/// </summary>
		private NameItemPair[] _pairs;

		/// <summary>
		/// The wire name "pairs" is fixed by Name, so renaming the property leaves the contract
		/// unchanged, while changing Name breaks existing peers.
		/// </summary>
		[DataMember(Name = "pairs", Order = 1)]
		public  NameItemPair[] Pairs
		{
			get
			{
				return _pairs;
			}
			set
			{
				_pairs = value;
			}
		}

	}
}
