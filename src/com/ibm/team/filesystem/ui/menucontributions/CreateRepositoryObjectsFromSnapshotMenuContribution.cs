/*
 * Adds two primary-group items for snapshot selections: new stream from snapshot, with relevance
 * 150, and new repository workspace from snapshot, with relevance 151. Both are shown for any
 * snapshot-only selection but are enabled and given commands only when exactly one snapshot is
 * selected.
 */
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui;

namespace com.ibm.team.filesystem.ui.menucontributions
{
    public class CreateRepositoryObjectsFromSnapshotMenuContribution : MenuContribution
    {
        public override void CreateMenuItems(Selection selection, System.Collections.Generic.ICollection<ContributedMenuItem> result)
        {
            if (!selection.AreAllOfType(typeof(SnapshotWrapper)))
            {
                return;
            }

            ContributedMenuItem item = new ContributedMenuItem();
            item.Header = FilesystemUIResources.NewStreamFromSnapshot_Menu;
            item.MenuGroup = MenuGroup.PRIMARY;
            item.Icon = SCMImageCollection.GetImage("new_strm_pal16.gif");
            item.Relevance = 150;
            // With several snapshots selected the item is shown but disabled, and it gets no
            // command or binding.
            if (selection.Count != 1)
            {
                item.IsEnabled = false;
            }
            else
            {
                // The selected snapshot wrapper becomes the command parameter for the shared
                // command, and the handler's static binding is attached so the command can run
                // from this item.
                item.CommandParameter = selection.SelectedElements[0];
                item.Command = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.NewStreamFromSnapshotCommand;
                item.CommandBindings.Add(CreateNewStreamFromSnapshotHandler.GetCommandBinding());
            }
            result.Add(item);

            item = new ContributedMenuItem();
            item.Header = FilesystemUIResources.NewRepositoryWorksapceFromSanpshot_Menu;
            item.MenuGroup = MenuGroup.PRIMARY;
            item.Icon = SCMImageCollection.GetImage("new_wrksp_pal16.gif");
            item.Relevance = 151;
            if (selection.Count != 1)
            {
                item.IsEnabled = false;
            }
            else
            {
                item.CommandParameter = selection.SelectedElements[0];
                item.Command = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.NewWorksapceFromSnapshotCommand;
                item.CommandBindings.Add(CreateNewWorkspaceFromSnapshotHandler.GetCommandBinding());
            }
            result.Add(item);
        }
    }
}
