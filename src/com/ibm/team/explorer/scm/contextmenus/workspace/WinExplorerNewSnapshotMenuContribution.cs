using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common.wrappers;
using System.Collections.Generic;
using com.ibm.team.explorer.scm.resources;

namespace com.ibm.team.explorer.scm.contextmenus.workspace {
    /// <summary>
    /// Generates a menu item for the context-sensitive menu for Workspace elements (to create a snapshot of a workspace)
    /// </summary>
    public class WinExplorerNewSnapshotMenuContribution : MenuContribution {
        /// <summary>
        /// Create a new menu contribution to create a snapshot
        /// </summary>
        public WinExplorerNewSnapshotMenuContribution() {
        }

        /// <summary>
        /// Determine relevance based on the current selection
        /// </summary>
        /// <param name="selection"></param>
        /// <param name="result"></param>
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result) {
            ContributedMenuItem menuItem = CreateMenuItem(selection);
            if (menuItem != null) {
                result.Add(menuItem);
            }
        }

        /// <summary>
        /// Create the menu item for creating a snapshot
        /// </summary>
        /// <param name="selection">The current selection</param>
        /// <returns></returns>
        public ContributedMenuItem CreateMenuItem(Selection selection) {
            // Only a selection made up entirely of workspace wrappers qualifies. Any other element
            // type yields no item.
            if (!selection.AreAllOfType(typeof(WorkspaceWrapper)))
                return null;

            // A snapshot is taken of exactly one workspace, so a multiple or empty selection
            // yields no item.
            if (selection.Count != 1)
                return null;

            ContributedMenuItem newSnapshotMenuItem = new ContributedMenuItem();
            newSnapshotMenuItem.Header = ScmTANContributions_WinExplorerResources.NewSnapshot_Menu;
            newSnapshotMenuItem.MenuGroup = MenuGroup.New;
            // Relevance orders this item among the others in the New group.
            newSnapshotMenuItem.Relevance = 19;
            newSnapshotMenuItem.Icon = FilesystemImageCollection.GetImage("images\\create_snapshot.gif");
            // The cast assumes SelectedElements is an object array. The count check above
            // guarantees that index 0 exists.
            WorkspaceWrapper workspaceWrapper = ((object[])selection.SelectedElements)[0] as WorkspaceWrapper;
            // The handler is bound to this one workspace when the item is built, so the item acts
            // on the selection at menu-build time.
            CreateSnapshotHandler handler = new CreateSnapshotHandler(selection.ParentView, workspaceWrapper);
            newSnapshotMenuItem.Command = handler.Command;
            newSnapshotMenuItem.CommandBindings.Add(handler.Binding);
            return newSnapshotMenuItem;
        }
    }

}
