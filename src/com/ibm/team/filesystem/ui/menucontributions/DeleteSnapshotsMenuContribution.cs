using System.Collections.Generic;
using System.Windows.Automation;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.scm.common.wrappers;

namespace com.ibm.team.filesystem.ui.menucontributions
{
    /// <summary>
    /// Adds a Delete item for snapshot-only selections, with its own automation id. It is enabled
    /// only for a single snapshot, whose handler receives the parent view and the search view
    /// provider given to the constructor.
    /// </summary>
    public class DeleteSnapshotsMenuContribution : MenuContribution
    {
        /// <summary>
        /// Stored from the constructor and passed unchanged to every delete handler this
        /// contribution creates.
        /// </summary>
        private readonly ISearchViewProvider searchViewProvider;

        public DeleteSnapshotsMenuContribution(ISearchViewProvider searchViewProvider)
        {
            this.searchViewProvider = searchViewProvider;
        }

        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            if (!selection.AreAllOfType(typeof(SnapshotWrapper)))
            {
                return;
            }

            var item = new ContributedMenuItem();
            item.Header = FilesystemUIResources.SnapshotDelete_Menu;
            item.MenuGroup = MenuGroup.SECONDARY;
            item.Relevance = 8;
            // A multi-snapshot selection still shows the item, but disabled and without a command.
            if (selection.Count != 1)
            {
                item.IsEnabled = false;
            }
            else
            {
                // The earlier type check ensures that every element is a SnapshotWrapper, so this
                // cast yields the snapshot to delete.
                var snapshotWrapper = selection.SelectedElements[0] as SnapshotWrapper;

                var handler = new DeleteSnapshotHandler(selection.ParentView, snapshotWrapper, searchViewProvider);
                item.Command = handler.Command;
                item.CommandBindings.Add(handler.Binding);
            }
            AutomationProperties.SetAutomationId(item, "RtcNetFS_DeleteSnapshotsMenu");
            result.Add(item);
        }
    }
}
