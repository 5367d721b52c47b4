/*
 * Contributes snapshot context-menu items: CreateMenuItems passes the selection on only when every
 * selected element is a SnapshotWrapper, and CreateContextMenu then adds an Open Snapshot item and
 * a Copy URL item to the caller's result collection. Both items require exactly one selected
 * element, and the open item is also left out when the snapshot is shown in the history view.
 */
using System.Collections.Generic;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.scm.ui.commands;
using System.Windows.Controls;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.foundation.ui.handlers;
namespace com.ibm.team.scm.ui.menucontributions
{
	/// <summary>
	/// Provides the context menu(right click) contributor.
	/// </summary>
	public class CommonSnapshotContextMenu : MenuContribution
	{
		#region Public Methods

		/// <summary>
		/// Create the context menu for the element selected in the tree.
		/// </summary>
		/// <param name="selection">Current selection</param>
		public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
		{
			if (selection.AreAllOfType(typeof(SnapshotWrapper)))
			{
				CreateContextMenu(selection, result);
			}
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Create context menu for snapshot wrapper 
		/// </summary>
		/// <param name="selection"></param>
		/// <param name="result"></param>
		private static void CreateContextMenu(Selection selection, ICollection<ContributedMenuItem> result)
		{
			// Despite its name, multi is true only for a single selected element; selecting two
			// snapshots makes it false, so neither item below is added.
			bool multi = selection.Count == 1;
			// The cast relies on CreateMenuItems having checked that all selected elements are
			// SnapshotWrapper instances.
			SnapshotWrapper wrapper = (SnapshotWrapper)selection.SelectedElements[0];
			//Open menu item
			if (!WrapperViewContext.HISTORY_VIEW.Equals(wrapper.ViewHint))
			{
				if (multi)
				{
				ContributedMenuItem viewInHistoryItem = new ContributedMenuItem();
				viewInHistoryItem.Command = SCMUILibraryCommands.OpenSnapshot;
				viewInHistoryItem.CommandParameter = selection.ParentView;
				viewInHistoryItem.Header = ScmUIResources.OPEN_SNAPSHOT_MENU;
				viewInHistoryItem.MenuGroup = MenuGroup.OPEN;
				viewInHistoryItem.Relevance = GroupRelevance.OPEN;
				// Always true here, since this code runs only inside the multi branch.
				viewInHistoryItem.IsEnabled = multi;
#pragma warning disable 612
				viewInHistoryItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateOpenSnapshotCommandBinding(wrapper, selection.ParentView));
#pragma warning restore 612
				result.Add(viewInHistoryItem);
				}
			}
			
			
			// Copy URL Menu item
			if (multi)
			{
				ContributedMenuItem copyUrlItem = new ContributedMenuItem();
				copyUrlItem.SnapsToDevicePixels = true;
				copyUrlItem.Header = ScmUIResources.CopyUrl_Menu;
				copyUrlItem.MenuGroup = MenuGroup.EXTENSIONS;
				copyUrlItem.Relevance = GroupRelevance.DIAGNOSTICS;
				// Unlike the open item, Copy URL is offered in every view, history included, and
				// its command parameter is the snapshot itself rather than the parent view.
				copyUrlItem.CommandParameter = wrapper;
#pragma warning disable 612
				copyUrlItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateCopyUrlCommandBinding(wrapper, selection.ParentView));
#pragma warning restore 612
				copyUrlItem.Command = SCMUILibraryCommands.CopyUrl;
				copyUrlItem.IsEnabled = true;
				result.Add(copyUrlItem);
			}
		}
		#endregion
	}
}
