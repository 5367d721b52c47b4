/*
 * Contributes a Reload entry whose handler combines the parent view, an optional workspace and the
 * command given to the constructor. A selection of exactly one non-stream workspace passes that
 * workspace to the handler. A selection that is not entirely workspaces still gets the entry, with
 * a null workspace.
 */
using System.Collections.Generic;
using System.Windows.Automation;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.ui;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.foundation.ui.registry;
using System.Windows.Input;

namespace com.ibm.team.filesystem.ui.menucontributions
{
    /// <summary>
    /// Provide link to refresh workspace.
    /// </summary>
    public class SimpleReloadMenuContribution : MenuContribution
    {
        /// <summary>
        /// Set once by the constructor and passed unchanged to every handler this contribution
        /// creates.
        /// </summary>
        private ICommand reloadCommand;

        public SimpleReloadMenuContribution(ICommand command)
            : base()
        {
            reloadCommand = command;
        }

        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            /*
             *  Validate we are dealing with a regular local Workspace
             */
            WorkspaceWrapper wtrackWorkspaceWrapper = null;
            // When the selection is not all workspaces, this block is skipped and the workspace
            // stays null, yet the entry is still built below.
            if (selection.AreAllOfType(typeof(WorkspaceWrapper)))
            {
                // Two or more selected workspaces produce no entry.
                if (selection.Count != 1)
                {
                    return;
                }
                wtrackWorkspaceWrapper = ((object[])selection.SelectedElements)[0] as WorkspaceWrapper;
                // Streams are excluded, and a failed cast also ends the method without an entry.
                if ( (wtrackWorkspaceWrapper == null) || 
                    (wtrackWorkspaceWrapper.IsStream) )
                {
                    return;
                }
            }

            /*
             *  Create our menu in view context with our command, handler, command binding 
             *  assigned to this menu item.
             *  NOTE: We are always handling the single selection.
             */
            SimpleReloadWorkspaceHandler reloadHandler = new SimpleReloadWorkspaceHandler( selection.ParentView, 
                wtrackWorkspaceWrapper,
                reloadCommand);
            var syncReloadContributedMenuItem = new ContributedMenuItem()
            {
                Command = reloadHandler.Command,
                Header = FilesystemUILibraryResources.Reload_Menu,
                MenuGroup = MenuGroup.Reload,
                Relevance = 8,
                IsEnabled = true,
                Icon = FilesystemImageCollection.GetImage(FilesystemImageCollection.ACTION_LOAD_WS),
                SnapsToDevicePixels = true
            };

            // The binding comes from the same handler as the command, so executing the entry
            // reaches that handler.
            syncReloadContributedMenuItem.CommandBindings.Add(reloadHandler.Binding);
            result.Add(syncReloadContributedMenuItem);

        }
    }
}
