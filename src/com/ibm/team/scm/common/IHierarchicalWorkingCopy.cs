namespace com.ibm.team.scm.common {

	/// <p>A node of a component hierarchy: a component in the context of a workspace or a
	/// baseline in the context of a snapshot. Each node knows its parent node, so the path from a
	/// node up to the root of its hierarchy can be walked.</p>
	public interface IHierarchicalWorkingCopy {

		/// <p>Returns the name of the node.</p>
		string Name {get;}

		/// <p>Returns the unique itemId of the node.</p>
		string ItemId {get;}

		/// <p>Returns the parent node, or null for the top node of the hierarchy.</p>
		IHierarchicalWorkingCopy ParentItem {get;}
	}
}
