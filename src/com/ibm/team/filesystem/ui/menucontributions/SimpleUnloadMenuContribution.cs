/*
 * Builds the Unload menu item for one workspace, or for components of a single workspace, and
 * binds it to a handler that also receives the command given to the constructor. A workspace
 * selection must hold exactly one workspace, and that workspace is rejected only when it is a
 * stream seen outside the ALL context. A component selection is rejected if any component has no
 * workspace, belongs to a different workspace, or belongs to a stream. For every other selection
 * the item is added and enabled.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.filesystem.ui.menucontributions;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui;
using com.ibm.team.foundation.core.wrappers;

namespace com.ibm.team.filesystem.ui.menucontributions
{
    public class SimpleUnloadMenuContribution : MenuContribution
    {
        /// <summary>
        /// Passed unchanged to every handler this class creates.
        /// </summary>
        private ICommand unloadCommand;

        public SimpleUnloadMenuContribution(ICommand command)
        {
	    unloadCommand = command;
        }

        /// <summary>
        /// Create the 'Unload Workspace/Component' menu items
        /// </summary>
        /// <param name="selection"></param>
        /// <param name="result"></param>
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            // Stays null for a workspace selection; only a component selection fills it.
            List<string> componentItemIDs = null;
            WorkspaceWrapper workspace = null;

            if (selection.AreAllOfType(typeof(WorkspaceWrapper)))
            {
                // we only need handle one workspace selection.
                if (selection.Count != 1)
                {
                    return;
                }

                workspace = selection.SelectedElements[0] as WorkspaceWrapper;

                if (workspace != null)
                {
                    // non-all Workspace are handled on sending side, because the component information is not available
                    WrapperViewContext? context = workspace.ViewHint;
                    // Both conditions must hold, so a stream seen in the ALL context, or a
                    // non-stream workspace in any context, still gets the item.
                    if ((context == null || (WrapperViewContext)context != WrapperViewContext.ALL) && (workspace.IsStream))
                    {
                        return;
                    }
                }
                else
                {
                    return;
                }
            }
            else if (selection.AreAllOfType(typeof(ComponentWrapper)))
            {
                componentItemIDs = new List<string>(selection.Count);
                // The first component fixes the workspace; each later one must share its ID.
                foreach (ComponentWrapper component in selection.SelectedElements)
                {
                    if (workspace == null)
                    {
                        workspace = component.WorkspaceWrapper;
                        if ((workspace == null) || (workspace.IsStream))
                        {
                            // this is impossible. because a component is included by a workspace
                            return;
                        }
                    }
                    // only selections in the same workspace
                    else if (workspace.ItemId != component.WorkspaceId || workspace.IsStream)
                    {
                        return;
                    }

                    componentItemIDs.Add(component.ComponentId);
                }
            }
            // When the selection is neither all workspaces nor all components, both workspace and
            // componentItemIDs reach the handler as null.
            SimpleUnloadWorkspaceAndComponentHandler handler = new SimpleUnloadWorkspaceAndComponentHandler(selection.ParentView, 
                workspace, componentItemIDs, unloadCommand);
            
            // Unload is also available on Personal Sandbox workspace, so the menu item always shows.
            ContributedMenuItem item = new ContributedMenuItem();
            item.Command = handler.Command;
            item.Header = FilesystemUILibraryResources.Unload_Menu;
            item.CommandBindings.Add(handler.Binding);
            item.MenuGroup = MenuGroup.SECTION3;
            item.Relevance = 7;
            // Enabled unconditionally, with no check on component state.
            item.IsEnabled = true;
            item.Icon = FilesystemImageCollection.GetImage(FilesystemImageCollection.ACTION_UNLOAD_WS);
            item.SnapsToDevicePixels = true;
            result.Add(item);
        }
    }
}
