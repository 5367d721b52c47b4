/*
 * Builds a single "Show" submenu for the context menu when exactly one workspace is selected. It
 * creates four sub-contributions on every call (tracking in pending changes, snapshots, files and
 * operation history), three of which share the stored provider. Each child item they return is
 * appended in a fixed order, and then the parent item is added to the caller's collection.
 */
using com.ibm.team.foundation.ui.search;
using com.ibm.team.scm.common.wrappers;
using System.Collections.Generic;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.filesystem.ui.menucontributions;

namespace com.ibm.team.scm.ui.menucontributions
{
    public class ShowMenuContribution : MenuContribution
    {
        /// <summary>
        /// This provider is passed to the snapshot, file and operation history contributions; the
        /// pending-change contribution is built without it.
        /// </summary>
        private readonly JazzSccProvider sccProvider;

        public ShowMenuContribution(JazzSccProvider sccProvider)
        {
            this.sccProvider = sccProvider;
        }

        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            // Only a single selected workspace gets a Show submenu; any other selection adds
            // nothing.
            if (selection.SelectedElements.Length != 1)
            {
                // Returning here leaves the result collection untouched.
                return;
            }
            var selectedWrapper = selection.SelectedElements[0];
            // A null element also fails this test, so it adds nothing.
            if (!(selectedWrapper is WorkspaceWrapper))
            {
                return;
            }
            // The Show item is always enabled, even if it ends up with no children; the group and
            // relevance place it among view entries.
            ContributedMenuItem showMenuItem = new ContributedMenuItem()
            {
                Header = ScmUIResources.ShowRepositoryWorkspaceMenu,
                MenuGroup = MenuGroup.VIEWS,
                Relevance = GroupRelevance.VIEWS,
                IsEnabled = true
            };

            //Pending Change
            TrackInPendingChangeMenuContribution trackInPcMenu = new TrackInPendingChangeMenuContribution();
            // Each sub-contribution may return null and is then left out, so the Show item can be
            // added with no children.
            ContributedMenuItem menuItem = trackInPcMenu.CreateTrackInPcMenuItem(selection);
            if (menuItem != null)
            {
                // The order of these Add calls sets the submenu order: pending changes, snapshots,
                // files, then operation history.
                showMenuItem.Items.Add(menuItem);
            }

            //Snapshots
            ShowSnapshotsMenuContribution newSnapshotsItem = new ShowSnapshotsMenuContribution(this.sccProvider);
            // The snapshot, file and operation history entries are built from the wrapper, while
            // pending changes uses the whole selection.
            ContributedMenuItem snapshotMenuItem = newSnapshotsItem.CreateMenuItem(selectedWrapper);
            if (snapshotMenuItem != null)
            {
                showMenuItem.Items.Add(snapshotMenuItem);
            }

            //Files
			WorkspaceShowFilesMenuContribution workspaceShowFilesMenuContribution = new WorkspaceShowFilesMenuContribution(this.sccProvider);
            ContributedMenuItem repositoryFileBrowserMenuItem = workspaceShowFilesMenuContribution.CreateMenuItem(selectedWrapper);
            if (repositoryFileBrowserMenuItem != null)
            {
                showMenuItem.Items.Add(repositoryFileBrowserMenuItem);
            }
            
            //Operation History
            com.ibm.team.scm.ui.historyview.menucontributions.OperationHistoryMenuContribution newOpHistoryItem = new com.ibm.team.scm.ui.historyview.menucontributions.OperationHistoryMenuContribution(this.sccProvider);
            ContributedMenuItem opHistoryMenuItem =newOpHistoryItem.CreateMenuItem(selectedWrapper);
            if (opHistoryMenuItem != null)
            {
                showMenuItem.Items.Add(opHistoryMenuItem);
            }
            // Each call that reaches this point adds exactly one item to the result.
            result.Add(showMenuItem);
        }
    }
}
