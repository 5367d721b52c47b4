/*
 * Adds an Unload item for a single selected workspace. It uses the same handler as the component
 * variant but passes a null component list where that variant passes ids. The handler supplies the
 * item's command and binding, and the item goes in the Modify group.
 */
using System.Collections.Generic;

using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common.wrappers;
using System.Windows.Controls;

namespace com.ibm.team.filesystem.ui.menucontributions
{
    public class UnloadWorkspaceMenuContribution : MenuContribution
    {
        private readonly IScmFunctions scmFunctions;
    
        public UnloadWorkspaceMenuContribution(IScmFunctions scmFunctions)
        {
            this.scmFunctions = scmFunctions;
        }

        override public void CreateMenuItems(Selection selection, System.Collections.Generic.ICollection<ContributedMenuItem> result)
        {
            // Zero or several selected elements produce no item.
            if (selection.Count != 1) return;
            WorkspaceWrapper wrapper = selection.SelectedElements[0] as WorkspaceWrapper;
            // Streams are skipped unless the wrapper's view hint is Summary. A stream shown in
            // summary context still gets the item, and so does any workspace that is not a stream.
            if (wrapper == null || (wrapper.ViewHint != com.ibm.team.foundation.core.wrappers.WrapperViewContext.Summary && wrapper.IsStream)) return;
            UnloadWorkspaceAndComponentHandler unloadHandler = new UnloadWorkspaceAndComponentHandler(selection.ParentView, wrapper, null, 
                FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.UnloadWorkspaceCommand, scmFunctions);
            ContributedMenuItem menuItem = new ContributedMenuItem();
            menuItem.Command = unloadHandler.Command;
            menuItem.Header = FilesystemUIResources.Unload_Menu;
            menuItem.CommandBindings.Add(unloadHandler.Binding);
            menuItem.MenuGroup = MenuGroup.Modify;
            menuItem.Relevance = 7;
            menuItem.Icon = FilesystemImageCollection.GetImage(FilesystemImageCollection.ACTION_UNLOAD_WS);
            menuItem.SnapsToDevicePixels = true;
            result.Add(menuItem);
        }
    }
}
