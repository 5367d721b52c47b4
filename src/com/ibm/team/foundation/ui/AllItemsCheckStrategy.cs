using System.Windows.Threading;
 
namespace com.ibm.team.foundation.ui {
	/// <summary>
	/// A Tri-State approach that works like the Eclipse Tree widget's checkbox selection where the state of a parent 
	/// is not dependent on the state of each child (empty, none or all checked).  However, when a child is checked, 
	/// the parent state becomes 'gray' and shows the user that part of the children are checked, but not all.
	/// Default Behaviour for a <code>CheckboxTreeView</code>.
	/// </summary>
	public class AllItemsCheckStrategy : CheckStrategy {

		/// <summary>
		/// Constructor for the <code>AllItemsCheckStrategy</code>.
		/// </summary>
		/// <param name="dispatcher">Used in case the operation triggers a UI update.</param>
		public AllItemsCheckStrategy(Dispatcher dispatcher) : base(dispatcher) {}
		
		/// <summary>
		/// Updates the parents of the item to determine if the parent needs to zenvonor's gray state.
		/// </summary>
		/// <param name="item">The item that changed and triggered this update.</param>
		/// <param name="updateParent">If true, will update parent's in addition to item.</param>
		/// <param name="updateChildren">If true, will update children in addition to item.</param>
		/// <param name="isInitialSet">True if this is the first time a selection was made.  Used for lazy loading. </param>
		protected override void UpdateGrayState(CheckboxTreeItem item, bool updateParent, bool updateChildren, bool isInitialSet) {
			// A checked item keeps its state. Only unchecked or gray items are recomputed from
			// their direct children. For example, children {false, true} make an unchecked parent
			// null, and children {false, false} make it false.
			if (item.IsChecked != true) {
				// The state of the parent is dependent on it's children. 
				bool? state = (CheckStrategy.HasCheckedChildren(item) ? (bool?)null : false);
				// Both flags are false so this set does not start its own walk; the upward walk is
				// done below.
				CheckStrategy.SetCheckedState(item, false, false, state);
			}
			// Since this is a case where the parent dependent on the children (e.g. at least one item changing forces the parent to the gray state)...
			// we need to always change the parents until we reach the root to see if one of the parents need to update.
			if (updateParent) {
				CheckboxTreeItem ctParent = item.Parent as CheckboxTreeItem;
				if (ctParent != null) {
					// This recurses one level at a time until it reaches an item whose parent is
					// not a CheckboxTreeItem, such as the root.
					UpdateGrayState(ctParent, true, false, false);
				}
			}
		}
	}
}
