/*
 * Adds an Unload item for the selected components only when they all belong to one workspace that
 * is not a stream. It walks the selection once and takes the first component's workspace wrapper
 * as the reference. Each later component's workspace id is compared with it, and component ids are
 * collected along the way. A missing wrapper, a mismatch or a stream owner produces no item. The
 * ids, the workspace and the current unload workspace command are passed to a handler that
 * supplies the item's command and binding.
 */
using System.Collections.Generic;

using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common.wrappers;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.handlers;
using System.Windows.Automation;

namespace com.ibm.team.filesystem.ui.menucontributions
{
    public class UnloadComponentsMenuContribution : MenuContribution
    {
        private readonly IScmFunctions scmFunctions;
    
        public UnloadComponentsMenuContribution(IScmFunctions scmFunctions)
        {
            this.scmFunctions = scmFunctions;
        }

        override public void CreateMenuItems(Selection selection, System.Collections.Generic.ICollection<ContributedMenuItem> result)
        {
            if (!selection.AreAllOfType(typeof(com.ibm.team.scm.common.wrappers.ComponentWrapper))) return;
            WorkspaceWrapper wrapper = null;
            bool isStream = false;
            List<string> componentIds = new List<string>(selection.Count);
            foreach (com.ibm.team.scm.common.wrappers.ComponentWrapper item in selection.SelectedElements)
            {
                if (wrapper == null)
                {
                    // The first component fixes the workspace. Without a wrapper there is nothing
                    // to compare against, so no item is offered.
                    wrapper = item.WorkspaceWrapper;
                    if (wrapper == null) return;
                }
                else
                {
                    // Example: components from workspaces A and A pass, while A then B returns
                    // here and no item is added.
                    if (wrapper.ItemId != item.WorkspaceId) return;
                }
                // The reference wrapper never changes after the first element, so this flag
                // reflects only that one workspace.
                if (wrapper.IsStream) isStream = true;
                componentIds.Add(item.ComponentId);
            }
            if (isStream) return;
            UnloadWorkspaceAndComponentHandler unloadHandler = new UnloadWorkspaceAndComponentHandler(selection.ParentView, wrapper, componentIds,
                FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.UnloadWorkspaceCommand, scmFunctions);
            ContributedMenuItem menuItem = new ContributedMenuItem();
            menuItem.Command = unloadHandler.Command;
            menuItem.Header = FilesystemUIResources.Unload_Menu;
            menuItem.CommandBindings.Add(unloadHandler.Binding);
            menuItem.MenuGroup = MenuGroup.Modify;
            menuItem.Relevance = 7;
            menuItem.Icon = FilesystemImageCollection.GetImage(FilesystemImageCollection.ACTION_UNLOAD_WS);
            menuItem.SnapsToDevicePixels = true;
            // Gives UI automation a fixed identifier for finding this item.
            AutomationProperties.SetAutomationId(menuItem, "RtcNetFS_UnloadComponentsMenu");
            result.Add(menuItem);
        }
    }
}
