using System;
using System.Windows.Threading;
using System.Threading;

namespace com.ibm.team.foundation.ui {
	/// <summary>
	/// Implementation of <code>CheckStrategy</code> controls the updating of a check-tree.  This includes setting the states based on children and parents.
	/// </summary>
	public abstract class CheckStrategy {
		
		/// <summary>
		/// The UI dispatcher necessary for making UI updates.
		/// </summary>
		readonly Dispatcher dispatcher;

		/// <summary>
		/// Implementation of strategy to evaluate the entire gray states of the tree.
		/// </summary>
		/// <remarks>
		/// Implementation of this method should include:
		/// * gray out the current item
		/// * traverse up the tree and re-evaluate the state of each parent
		/// </remarks>
		/// <param name="item">The item that changed and triggered this update.</param>
		/// <param name="updateParent">If true, will update parent's in addition to item.</param>
		/// <param name="updateChildren">If true, will update children in addition to item.</param>
		/// <param name="isInitialSet">True if this is the first time a selection was made.  Used for lazy loading. </param>
		protected abstract void UpdateGrayState(CheckboxTreeItem item, bool updateParent, bool updateChildren, bool isInitialSet);

		/// <summary>
		/// Constructor for abstract parent class.  Sets the UI's <code>Dispatcher</code>.
		/// </summary>
		/// <param name="dispatcher"></param>
		protected CheckStrategy(Dispatcher dispatcher) {
			// A missing dispatcher fails here at construction, not later when the first deferred
			// update is queued.
			if (dispatcher == null) {
				throw new ArgumentException("Dispatcher can not be null");
			}
			this.dispatcher = dispatcher;
		}
		
		/// <summary>
		/// Updates the state of the entire tree via the strategy.
		/// </summary>
		/// <param name="item">The item that changed and triggered this update.</param>
		/// <param name="oldState">The state of the item before the event that triggered the update.</param>
		/// <param name="updateParent">If true, will update parent's in addition to item.</param>
		/// <param name="updateChildren">If true, will update children in addition to item.</param>
		/// <param name="isInitialSet">True if this is the first time a selection was made.  Used for lazy loading. </param>
		public virtual void UpdateCheckStates(CheckboxTreeItem item, bool? oldState, bool updateParent, bool updateChildren, bool isInitialSet) {
			// When isInitialSet is true the update is queued on the UI dispatcher and runs after
			// the current dispatcher operation returns; otherwise it runs at once on the calling
			// thread, which for WPF elements must be the UI thread.
			if (isInitialSet) {
				dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() => {
					// oldState is captured by the lambda. An item that was gray before the change
					// is forced to checked, and no gray recalculation happens in this pass.
					if (oldState == null) {
						// The user checked it instead of the app doing it ... toggle the state because we're preevent the default behaviour.
						item.IsChecked = true;
						return;
					}
					UpdateGrayState(item, updateParent, updateChildren, isInitialSet);
				}));
			} else {
				UpdateGrayState(item, updateParent, updateChildren, false);
			}
		}

		/// <summary>
		/// Returns the check state for a parent when all children have no state.  Default is false.
		/// </summary>
		/// <param name="parent">The parent that is calculated the state.</param>
		/// <returns>The state for the parent which might be override by updates.</returns>
		public virtual bool? GetInitialCheckState(TreeItem parent) {
			// Subclasses may override this to start parents in another state, such as null for
			// gray.
			return false;
		}
		
		/// <summary>
		/// Utility method for setting the CheckboxTreeItem's state.  Ensures the public API is used.
		/// </summary>
		/// <param name="item">The node that state change.</param>
		/// <param name="updateParent">If true, will update parent's in addition to item.</param>
		/// <param name="updateChildren">If true, will update children in addition to item.</param>
		/// <param name="state">The state the node has changed to.</param>
		protected static void SetCheckedState(CheckboxTreeItem item, bool updateParent, bool updateChildren, bool? state) {
			item.SetCheckedState(state, updateParent, updateChildren, false);
		}
		
		/// <summary>
		/// Checks the state of each item, looking for one that is is checked.
		/// </summary>
		/// <param name="parent">The parent node of the children to evaluate.</param>
		/// <returns>True if one child is checked.</returns>
		protected static bool HasCheckedChildren(CheckboxTreeItem parent) {
		
			// Children that are not CheckboxTreeItem are ignored. A parent with no children, or
			// with only plain TreeItem children, yields false.
			foreach (TreeItem child in parent) {
				if (child is CheckboxTreeItem) {
					CheckboxTreeItem ct = child as CheckboxTreeItem;
					// A gray child (null) counts as checked, so a partial selection deep in the
					// tree shades every ancestor.
					if (ct.IsChecked == true || ct.IsChecked == null) {
						return true;
					}
				}
			}
			return false;
		}

	}
}
