/*
 * Builds the Load and Load As menu items for either one selected workspace or a set of components
 * from a single workspace. It first works out the target workspace and the component IDs, which
 * stay null for a workspace selection. It also sets two flags: whether the view context is ALL,
 * and whether every component is still contained, judged from the sync DTOs. Streams, and
 * selections that yield no workspace, get no items. Load is added for every other case and Load As
 * only for exactly one component; both are disabled only when the context is ALL and some
 * component is locally removed or target-added.
 */
using System;
using System.Collections.Generic;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.scm.ui;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.filesystem.ui.data;
using com.ibm.team.scm.common;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.wrappers;


namespace com.ibm.team.filesystem.ui.menucontributions
{
    public class SimpleLoadMenuContribution : MenuContribution
    {
        /// <summary>
        /// Passed unchanged to each LoadWorkspaceHandler this class creates.
        /// </summary>
        private ICommand loadCommand;

        public SimpleLoadMenuContribution(ICommand command)
        {
            loadCommand = command;
        }


        /// <summary>
        /// Create Load Workspaces menu items
        /// </summary>
        /// <param name="selection"></param>
        /// <param name="result"></param>
        public override
        void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            WorkspaceWrapper workspace = null;
            string[] componentItemIDs = null;
 
            // enabled by default
            bool isenabled = true;
            // Cleared when any component's sync DTO marks it as locally removed or as added on the
            // target.
            bool isContained = true;
            if (selection.Count == 1 && selection.AreAllOfType(typeof(WorkspaceWrapper)))
            {
                workspace = ((WorkspaceWrapper)selection.SelectedElements[0]) as WorkspaceWrapper;
                if (workspace != null)
                {
                    WrapperViewContext? context = workspace.ViewHint;
                    // A null view hint counts the same as a non-ALL one.
                    if ((context == null) || ((WrapperViewContext)context != WrapperViewContext.ALL))
                    {
                        isenabled = false;
                    }
                }

                // Only a WorkspaceSyncDTO is inspected; the loop stops at the first component that
                // is locally removed or target-added.
                WorkspaceSyncDTO workspaceSyncDTO = workspace.DescribingDTO as WorkspaceSyncDTO;
                if ((workspaceSyncDTO != null) && (workspaceSyncDTO.Components != null))
                {
                    foreach(ComponentSyncDTO component in workspaceSyncDTO.Components)
                    {
                        if (component.LocalRemovedType || component.TargetAddedType)
                        {
                            isContained = false;
                            break;
                        }
                    }
                }
            }
            else if (selection.AreAllOfType(typeof(ComponentWrapper)))
            {
                List<string> componentIDs = new List<string>(selection.Count);
                foreach (ComponentWrapper component in selection.SelectedElements)
                {
                    // The first component fixes the workspace; each later one must carry the same
                    // workspace ID.
                    if (workspace == null)
                    {
                        workspace = component.WorkspaceWrapper;
                        if (workspace == null)
                        {
                            // this is impossible. because a component is included by a workspace
                            return;
                        }
                    }
                    // only selections in the same workspace

                    else if (workspace.ItemId != component.WorkspaceId)
                    {
                        return;
                    }

                    componentIDs.Add(component.ComponentId);

                    // The context is read from the workspace, so every pass gives the same answer.
                    WrapperViewContext? context = workspace.ViewHint;
                    if ((context == null) || ((WrapperViewContext)context != WrapperViewContext.ALL))
                    {
                        isenabled = false;
                    }

                    ComponentSyncDTO componentSyncDTO = component.DescribingDTO as ComponentSyncDTO;
                    if (componentSyncDTO != null)
                    {
                        // A component whose DTO is not a ComponentSyncDTO leaves the flag
                        // unchanged.
                        isContained = isContained && !componentSyncDTO.LocalRemovedType && !componentSyncDTO.TargetAddedType;
                    }
                }
                componentItemIDs = componentIDs.ToArray();
            }

            // for 'Load..' menu
            if ((workspace == null) || (workspace.IsStream))
                return;

            // Reached only with a non-stream workspace; componentItemIDs is still null here for a
            // workspace selection.
            LoadWorkspaceHandler handler = new LoadWorkspaceHandler(workspace, componentItemIDs, loadCommand);
            ContributedMenuItem item = new ContributedMenuItem();
            item.Header = FilesystemUILibraryResources.Load_Menu;
            item.MenuGroup = MenuGroup.SECTION3;
            item.Relevance = 9;
            item.Command = handler.Command;
            item.CommandBindings.Add(handler.Binding);
            item.Icon = FilesystemImageCollection.GetImage(FilesystemImageCollection.ACTION_LOAD_WS);
            item.SnapsToDevicePixels = true;
            // Example: an ALL context with one target-added component gives isenabled true and
            // isContained false, so the item is shown disabled; a non-ALL context leaves the item
            // enabled whatever state the components are in.
            if (isenabled && !isContained)
            {
                item.IsEnabled = false;
            }
            result.Add(item);

            // for 'Load As..' menu
            if (selection.Count == 1 && selection.AreAllOfType(typeof(ComponentWrapper)))
            {
                // Load As needs exactly one component, and by this point that component belongs to
                // a non-stream workspace.
                LoadComponentAsHandler handler2 = new LoadComponentAsHandler(
                    selection.SelectedElements[0] as ComponentWrapper);

                ContributedMenuItem item2 = new ContributedMenuItem();
                item2.Header = FilesystemUILibraryResources.LoadAs_Menu;
                item2.MenuGroup = MenuGroup.SECTION3;
                item2.Relevance = 8;
                item2.Command = handler2.Command;
                item2.CommandBindings.Add(handler2.Binding);
                item2.Icon = SCMImageCollection.GetImage("load_as.gif");
                item2.SnapsToDevicePixels = true;
                // Follows the same enable rule as the Load item.
                if (isenabled && !isContained)
                {
                    item2.IsEnabled = false;
                }
                result.Add(item2);
            }
        }
    }
}
