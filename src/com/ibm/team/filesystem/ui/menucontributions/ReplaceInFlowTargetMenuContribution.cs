/*
 * Adds a Replace in flow target item for incoming workspaces or for incoming components, each
 * handled by its own branch of CreateMenuItems. Both branches require every element to carry the
 * incoming view hint and a sync DTO of the matching kind, and both derive the header's target name
 * from the DTOs. Each branch then either binds a replace handler or leaves the item visible but
 * disabled. Workspaces allow only a single selection with a distinct flow target; components allow
 * several, provided each has a distinct target and all are local.
 */
using System;
using System.Collections.Generic;
using System.Windows.Automation;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.labels;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common.wrappers;
using System.Collections;

namespace com.ibm.team.filesystem.ui.menucontributions
{
    public class ReplaceInFlowTargetMenuContribution : MenuContribution
    {
        public ReplaceInFlowTargetMenuContribution()
        {
        }

        /// <summary>
        /// Assumes every selected element is a ComponentWrapper, which the caller checks first.
        /// Stops at the first element marked as a sub-component change.
        /// </summary>
        private Boolean isSubComponentChangePresent(Selection selection)
        {
            foreach (ComponentWrapper componentWrapper in selection.SelectedElements)
            {
                if (componentWrapper.IsSubComponentChange)
                {                    
                    return true;
                }
            }
            return false;
        }

        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> menus)
        {
            // A bad element in this branch returns from the whole method, so the component branch
            // below is not reached either.
            if (selection.AreAllOfType(typeof(WorkspaceWrapper)))
            {

                List<WorkspaceWrapper> workspaceWrappers = new List<WorkspaceWrapper>(selection.SelectedElements.Length);
                List<WorkspaceSyncDTO> wssDTOs = new List<WorkspaceSyncDTO>(selection.SelectedElements.Length);

                string flowTargetName = null;
                foreach (WorkspaceWrapper workspaceWrapper in selection.SelectedElements)
                {
                    if (workspaceWrapper.ViewHint == null
                        || workspaceWrapper.ViewHint != WrapperViewContext.INCOMING)
                    {
                        return;
                    }

                    if (workspaceWrapper.DescribingDTO == null
                        || !(workspaceWrapper.DescribingDTO is WorkspaceSyncDTO))
                    {
                        return;
                    }

                    // The first target name is kept while the others match it, and any mismatch
                    // switches to the generic flow-target label for good. Example: targets A, A
                    // give A; A, B, A give the generic label, because later names are then
                    // compared with that label. A null first name leaves flowTargetName null, so
                    // the next element's name is taken instead.
                    if (flowTargetName == null)
                    {
                        flowTargetName = ((WorkspaceSyncDTO)workspaceWrapper.DescribingDTO).TargetOutgoingWorkspaceName;
                    }
                    else if (!(flowTargetName.Equals(((WorkspaceSyncDTO)workspaceWrapper.DescribingDTO).TargetOutgoingWorkspaceName)))
                    {
                        flowTargetName = FilesystemUILibraryResources.FlowTarget;
                    }
                    wssDTOs.Add((WorkspaceSyncDTO)workspaceWrapper.DescribingDTO);
                    workspaceWrappers.Add(workspaceWrapper);
                }
                if (workspaceWrappers.Count == 0)
                {
                    return;
                }

                ContributedMenuItem replaceInFlowTargetMenu;
                replaceInFlowTargetMenu = new ContributedMenuItem();
                replaceInFlowTargetMenu.Header = LabelUtil.PreserveAcceleratorCharacter(
                    String.Format(FilesystemUILibraryResources.ReplaceInFlowTarget_Menu, flowTargetName));
                replaceInFlowTargetMenu.MenuGroup = MenuGroup.MENU_GROUP_RESOLUTION;
                replaceInFlowTargetMenu.Relevance = 7;

                // Only the first workspace's target id is read, which is enough because selecting
                // more than one workspace disables the item anyway.
                string targetNotFlowedItemId = ((WorkspaceSyncDTO)(workspaceWrappers[0].DescribingDTO)).TargetOutgoingWorkspaceItemId;

                // The item stays in the menu but disabled, with no command, in any of these cases:
                // several workspaces are selected, any component is not local, there is no flow
                // target, or the workspace flows to itself.
                if (workspaceWrappers.Count > 1
                    || TreeItemsUtil.AreComponentsNotLocal(wssDTOs)
                    || targetNotFlowedItemId == null
                    || workspaceWrappers[0].ItemId.Equals(targetNotFlowedItemId))
                {
                    replaceInFlowTargetMenu.IsEnabled = false;
                }
                else
                {
                    ReplaceInFlowTargetWorkspaceHandler ReplaceInFlowTargetWorkspaceHandler =
                        new ReplaceInFlowTargetWorkspaceHandler(selection.ParentView, workspaceWrappers);

                    replaceInFlowTargetMenu.Command = ReplaceInFlowTargetWorkspaceHandler.Command;
                    replaceInFlowTargetMenu.CommandBindings.Add(ReplaceInFlowTargetWorkspaceHandler.Binding);
                }
                menus.Add(replaceInFlowTargetMenu);
            }

            if (selection.AreAllOfType(typeof(ComponentWrapper)))
            {
                // A single sub-component change in the selection suppresses the item altogether
                // rather than disabling it.
                if (isSubComponentChangePresent(selection))
                {
                    return;
                }
                List<ComponentWrapper> componentWrappers = new List<ComponentWrapper>(selection.SelectedElements.Length);
                List<ComponentSyncDTO> csDTOs = new List<ComponentSyncDTO>(selection.SelectedElements.Length);                

                string flowTargetName = null;
                // toBeRemoved stays true only while every component has a target id different from
                // its local workspace id. One component without a target, or one that flows to its
                // own workspace, clears it for the whole selection.
                Boolean toBeRemoved = true;
                foreach (ComponentWrapper componentWrapper in selection.SelectedElements)
                {
                    if (componentWrapper.ViewHint == null
                        || componentWrapper.ViewHint != WrapperViewContext.INCOMING)
                    {
                        return;
                    }

                    if (componentWrapper.DescribingDTO == null
                        || !(componentWrapper.DescribingDTO is ComponentSyncDTO))
                    {
                        return;
                    }

                    if (flowTargetName == null)
                    {
                        // Null target names become empty here, so unlike in the workspace branch a
                        // null first name is fixed as the header name. For example, null followed
                        // by B gives the generic label.
                        flowTargetName = (((ComponentSyncDTO)componentWrapper.DescribingDTO).TargetOutgoingWorkspaceName) ?? string.Empty;                        
                    }
                    else if (!flowTargetName.Equals((((ComponentSyncDTO)componentWrapper.DescribingDTO).TargetOutgoingWorkspaceName) ?? string.Empty))
                    {
                        flowTargetName = FilesystemUILibraryResources.FlowTarget;
                    }                     
                    csDTOs.Add((ComponentSyncDTO)componentWrapper.DescribingDTO);
                    componentWrappers.Add(componentWrapper);
                    string targetNotFlowedItemId = ((ComponentSyncDTO)(componentWrapper.DescribingDTO)).TargetOutgoingWorkspaceItemId;
                    string localWorkspaceItemId = ((ComponentSyncDTO)(componentWrapper.DescribingDTO)).LocalWorkspaceItemId;
                    
                    if (targetNotFlowedItemId == null
                        || localWorkspaceItemId.Equals(targetNotFlowedItemId))
                    {
                        toBeRemoved = false;
                    }                    
                }
                if (componentWrappers.Count == 0)
                {
                    return;
                }

                ContributedMenuItem replaceInFlowTargetMenu;
                replaceInFlowTargetMenu = new ContributedMenuItem();
                replaceInFlowTargetMenu.Header = LabelUtil.PreserveAcceleratorCharacter(
                    String.Format(FilesystemUILibraryResources.ReplaceInFlowTarget_Menu, flowTargetName));
                replaceInFlowTargetMenu.MenuGroup = MenuGroup.MENU_GROUP_RESOLUTION;
                replaceInFlowTargetMenu.Relevance = 7;

                // As in the workspace branch, the item is disabled rather than omitted when any
                // component fails the target check or any component is not local.
                if (!toBeRemoved
                    || TreeItemsUtil.AreComponentsNotLocal(csDTOs))
                {
                    replaceInFlowTargetMenu.IsEnabled = false;
                }
                else
                {
                    ReplaceInFlowTargetComponentHandler ReplaceInFlowTargetComponentHandler =
                        new ReplaceInFlowTargetComponentHandler(selection.ParentView, componentWrappers);

                    replaceInFlowTargetMenu.Command = ReplaceInFlowTargetComponentHandler.Command;
                    replaceInFlowTargetMenu.CommandBindings.Add(ReplaceInFlowTargetComponentHandler.Binding);
                }
                AutomationProperties.SetAutomationId(replaceInFlowTargetMenu, "RtcNetFS_ReplaceInFlowTargetMenu");

                menus.Add(replaceInFlowTargetMenu);
            }
        }
    }
}
