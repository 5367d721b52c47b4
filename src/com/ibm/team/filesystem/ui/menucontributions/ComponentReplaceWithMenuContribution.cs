/*
 * Builds a "Replace With" context menu entry for a selection of component wrappers. The entry
 * holds a baseline submenu and an "another workspace/stream" submenu, plus a "latest from flow
 * target" submenu when every component is in the Local view. CreateMenuItems runs its checks in
 * order and returns at the first one that fails, adding nothing. The entry appears only when every
 * element is a component wrapper, none is a subcomponent change, each has a workspace or a
 * describing DTO, and each view hint is Local or RemoteChanges. The public static
 * HasIncomingFlowTarget decides whether the latest submenu is enabled.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using com.ibm.team.filesystem.rest.client.sync;
using ContributedMenuItem = com.ibm.team.foundation.ui.registry.ContributedMenuItem;
using MenuContribution = com.ibm.team.foundation.ui.registry.MenuContribution;
using MenuGroup = com.ibm.team.foundation.ui.registry.MenuGroup;
using Selection = com.ibm.team.foundation.ui.registry.Selection;
using com.ibm.team.foundation.ui.labels;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.foundation.ui.registry;
using System.Windows.Automation;
using com.ibm.team.scm.ui.util;


namespace com.ibm.team.filesystem.ui.menucontributions
{
    /// <summary>
    /// Provide the "Replace With" menu for components.
    /// </summary>
    public class ComponentReplaceWithMenuContribution : MenuContribution
    {
        public ComponentReplaceWithMenuContribution()
            : base()
        {

        }

        /// <summary>
        /// Returns true on the first selected component flagged as a subcomponent change. The cast
        /// to ComponentWrapper relies on CreateMenuItems having already passed the AreAllOfType
        /// check.
        /// </summary>
        private bool isSubComponentChangePresent(Selection selection)
        {
            foreach (ComponentWrapper component in (object[])selection.SelectedElements)
            {
                if (component.IsSubComponentChange)
                {
                    return true;
                }
            }
            return false;
        }

        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            // A single element of any other type suppresses the whole menu.
            if (!selection.AreAllOfType(typeof(ComponentWrapper)))
            {
                return;
            }

            if (isSubComponentChangePresent(selection))
            {
                return;
            }

            List<ComponentWrapper> components = new List<ComponentWrapper>(((object[])selection.SelectedElements).Length);
            // Stays true only while every component is in the Local view. One RemoteChanges
            // component clears it, and the latest submenu is then never built.
            bool hasNoWorkspaceViewHint = true;

            foreach (ComponentWrapper component in (object[])selection.SelectedElements)
            {
                // One such component drops the menu for the whole selection, not just for that
                // element.
                if (component.WorkspaceWrapper == null && component.DescribingDTO == null)
                {
                    // loading up atoms
                    return;
                }

                // Any view other than Local or RemoteChanges ends the method without a menu.
                if (component.ViewHint != (WrapperViewContext.Local) &&
                    component.ViewHint != (WrapperViewContext.RemoteChanges))
                {
                    return;
                }

                if (component.ViewHint != (WrapperViewContext.Local))
                {
                    hasNoWorkspaceViewHint = false;
                }

                components.Add(component);

            }
            // Guards the components[0] access below, so an empty selection yields no menu.
            if (components.Count == 0)
            {
                return;
            }

            // "Replace With" menu is currently not supported for multi-selected remote changes
            if (components[0].ViewHint == WrapperViewContext.RemoteChanges &&
                    components.Count > 1)
            {
                return;
            }

            // The top-level entry is always enabled; only its submenus carry enablement.
            ContributedMenuItem replaceWithMenuItem = new ContributedMenuItem();
            replaceWithMenuItem.Header = FilesystemUILibraryResources.ReplaceWith_Menu;
            replaceWithMenuItem.MenuGroup = MenuGroup.Scm;
            replaceWithMenuItem.Relevance = 8;
            replaceWithMenuItem.IsEnabled = true;
            AutomationProperties.SetAutomationId(replaceWithMenuItem, "RtcNetFS_ComponentReplaceWithMenu");

            SyncCache.Instance.GetCopyFileArea();

            //Menu: Baseline
            MenuItem baselineSubMenu = new MenuItem();
            baselineSubMenu.Header = FilesystemUILibraryResources.Baseline_Menu;

            // The baseline and workspace submenus act on a single component. With two or more
            // Local components they are shown disabled rather than hidden. Multiple RemoteChanges
            // components never reach this point.
            if (components.Count != 1)
            {
                baselineSubMenu.IsEnabled = false;
            }
            else
            {
                // The handler supplies both the command and the binding that executes it. Adding
                // the binding to this submenu routes the command to this handler instance.
                ReplaceComponentBaselineHandler replaceComponentBaselineHandler = new ReplaceComponentBaselineHandler(selection.ParentView, components[0]);
                baselineSubMenu.Command = replaceComponentBaselineHandler.Command;
                baselineSubMenu.CommandBindings.Add(replaceComponentBaselineHandler.Binding);
            }
            AutomationProperties.SetAutomationId(baselineSubMenu, "RtcNetFS_ComponentReplaceWithBaselineMenu");
            replaceWithMenuItem.Items.Add(baselineSubMenu);

            //Menu: Component from another Workspace/Stream
            MenuItem workspaceSubMenu = new MenuItem();
            workspaceSubMenu.Header = FilesystemUILibraryResources.ComponentFromAnotherWorkspaceStream_Menu;
            if (components.Count != 1)
            {
                workspaceSubMenu.IsEnabled = false;
            }
            else
            {
                ReplaceComponentAnotherHandler replaceComponentAnotherHandler = new ReplaceComponentAnotherHandler(selection.ParentView, components[0]); 
                workspaceSubMenu.Command = replaceComponentAnotherHandler.Command;
                workspaceSubMenu.CommandBindings.Add(replaceComponentAnotherHandler.Binding);
            }
            AutomationProperties.SetAutomationId(workspaceSubMenu, "RtcNetFS_ComponentReplaceWithWorkspaceMenu");
            replaceWithMenuItem.Items.Add(workspaceSubMenu);

            // Example: two Local components reach this block; one Local and one RemoteChanges
            // component have already returned above.
            if (hasNoWorkspaceViewHint)
            {
                //Menu: Latest of incoming stream
                MenuItem latestSubMenu = new MenuItem();

                List<ComponentSyncDTO> componentDTOs = new List<ComponentSyncDTO>(components.Count);
                foreach (ComponentWrapper component in components)
                {
                    // Components whose DTO is not a ComponentSyncDTO are skipped, so componentDTOs
                    // can be shorter than components. The handler below still receives the full
                    // components list.
                    if (component.DescribingDTO != null && component.DescribingDTO is ComponentSyncDTO)
                    {
                        componentDTOs.Add(component.DescribingDTO as ComponentSyncDTO);
                    }
                }

                // With no DTOs, latestSubMenu is built but never added to the entry, although its
                // IsEnabled is still set further down.
                if (componentDTOs.Count > 0)
                {

                    ReplaceComponentLatestHandler replaceComponentLatestHandler = new ReplaceComponentLatestHandler(selection.ParentView, components);
                   
                    // With one DTO, the header names that DTO's target workspace; a null name
                    // becomes empty and is passed through LabelUtil.PreserveAcceleratorCharacter.
                    // With two or more DTOs, the generic FlowTarget text is used instead.
                    string targetIncomingWorkspaceName = 
                        componentDTOs.Count == 1 ?
                            LabelUtil.PreserveAcceleratorCharacter(componentDTOs[0].TargetIncomingWorkspaceName ?? string.Empty) :
                            FilesystemUILibraryResources.FlowTarget;
                    latestSubMenu.Header = string.Format(FilesystemUILibraryResources.LatestFromFlowTarget_Menu,
                        targetIncomingWorkspaceName);
                    latestSubMenu.Command = replaceComponentLatestHandler.Command;
                    latestSubMenu.CommandBindings.Add(replaceComponentLatestHandler.Binding);
                     
                    AutomationProperties.SetAutomationId(latestSubMenu, "RtcNetFS_ComponentReplaceWithLatestMenu");

                    //Add SubMenu to Main Menu
                    replaceWithMenuItem.Items.Add(latestSubMenu);
                }

                // When the DTOs are not local, all three submenus are disabled.
                if (TreeItemsUtil.AreComponentsNotLocal(componentDTOs))
                {
                    baselineSubMenu.IsEnabled = false;
                    workspaceSubMenu.IsEnabled = false;
                    latestSubMenu.IsEnabled = false;
                }

                // This assignment replaces the value set in the not-local branch above. The latest
                // submenu's final state therefore comes only from the flow-target check and the
                // added/removed check.
                latestSubMenu.IsEnabled = HasIncomingFlowTarget(componentDTOs) && !TreeItemsUtil.AreComponentsAddedRemoved(componentDTOs);
            }

            //Add replaceWithMenuItem and its subMenu
            result.Add(replaceWithMenuItem);
        }

        /// <summary>
        /// Returns true only for a non-empty list in which every DTO is non-null, has a target
        /// incoming workspace id, and that id differs from its local workspace id. Example: an
        /// empty list gives false; local X with target X gives false; local X with target Y gives
        /// true.
        /// </summary>
        public static bool HasIncomingFlowTarget(List<ComponentSyncDTO> componentDTOs)
        {
            if (componentDTOs.Count == 0)
            {
                return false;
            }

            foreach (ComponentSyncDTO componentDTO in componentDTOs)
            {
                if (componentDTO == null ||
                    componentDTO.TargetIncomingWorkspaceItemId == null ||
                    componentDTO.LocalWorkspaceItemId.Equals(componentDTO.TargetIncomingWorkspaceItemId))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
