/*
 * Builds the context-menu items for the pending changes tree from the set of tree item types that
 * are selected. GetMenuItems takes one of two paths: when every selected item shares a single
 * type, a large switch adds handler-backed items for that type. When types are mixed, at most the
 * expand-children item is offered. Every handler is built around the shared control field, so each
 * command acts on that control. A port editor item is offered only for a single selection that
 * passes the checks in ShowGapEditorMenu, and an empty result is returned as null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui;
using com.ibm.team.filesystem.ui.handlers.port;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;

namespace com.ibm.team.filesystem.ui
{
    public class VisualStudioPendingChangesMenuItemManager
    {

        /// <summary>
        /// Assigned once in the constructor and handed to every handler this class creates. It is
        /// typed as the abstract base, so the rest of the class relies only on that contract.
        /// </summary>
        AbstractPendingChangesControl control;

        public VisualStudioPendingChangesMenuItemManager(PendingChangesControl pcControl)
        {
            control = pcControl;
        }

        /// <summary>
        /// The types set holds the distinct types of the selection, not one entry per item. For
        /// example, selecting three FileContent rows gives a set of one, so the homogeneous path
        /// runs with all three rows. The result is null rather than an empty list, so callers must
        /// check for null before using it.
        /// </summary>
        public List<ContributedMenuItem> GetMenuItems(HashSet<PCTreeItemType> types, List<PCTreeItem> selectedTreeItems)
        {
            List<ContributedMenuItem> menuItems = new List<ContributedMenuItem>();

            //If a single type was selected, drive off that
            if (types.Count == 1)
            {
                AddMenuItemsForHomogeneous(types.First(), menuItems, selectedTreeItems);
            }
            //If there was more than one type selected, drive off the excluded types
            else
            {
                AddMenuItemsForNonhomogeneous(types, menuItems);
            }
            
            // Types such as Conflicts or LoadFailures add nothing, so their menus reach this point
            // empty and are reported as null.
            if (menuItems.Count == 0)
            {
                menuItems = null;
            }

            return menuItems;
        }

        /// <summary>
        /// Each call creates a new handler, menu item and command binding. Most switch cases finish
        /// with this call, so expand-children usually comes last in the list, in the default group
        /// with relevance 0.
        /// </summary>
        private ContributedMenuItem GetExpandChildrenMenu()
        {
            ContributedMenuItem menuItem = new ContributedMenuItem();
            ExpandChildrenHandler handler = new ExpandChildrenHandler(control);
            menuItem.Command = handler.Command;
            menuItem.CommandBindings.Add(handler.Binding);
            menuItem.MenuGroup = MenuGroup.DEFAULT;
            menuItem.Relevance = 0;
            return menuItem;
        }

        /// <summary>
        /// Items are appended in the order the Add calls run. selectedTreeItems is read only by the
        /// cases that inspect individual items: completed change set items, work item groups,
        /// ports, base components and the port editor check.
        /// </summary>
        private void AddMenuItemsForHomogeneous(PCTreeItemType type, List<ContributedMenuItem> collection, List<PCTreeItem> selectedTreeItems)
        {
            switch (type)
            {
                // For these types the method returns before adding anything, and GetMenuItems then
                // yields null.
                case PCTreeItemType.Conflicts:
                case PCTreeItemType.IncomingCompress:
                case PCTreeItemType.OutgoingCompress:
                case PCTreeItemType.LoadFailures:
                case PCTreeItemType.LoadRulesRoot:
                case PCTreeItemType.SharingOptions:
                case PCTreeItemType.SharingConfigation:
                case PCTreeItemType.SharingProject:
                case PCTreeItemType.SharingComponent:
                case PCTreeItemType.WorkspaceSharing:
                case PCTreeItemType.SharingFolderOrFileToParent:
                case PCTreeItemType.SharingFolderOrFileToComponentRoot:
                case PCTreeItemType.SharingFileToChild:
                case PCTreeItemType.SharingOptionsToComponentRoot:
                    //Don't include anything for these items.
                    return;

                case PCTreeItemType.IncomingPatch:

                    //Add the menu items
                    collection.Add(new RemovePendingPatchesHandler(control).GetContributedMenuItem());
                    collection.Add(GetExpandChildrenMenu());
                    break;

                // Outgoing patches get a merge action in addition to the remove and expand items
                // that incoming patches also get.
                case PCTreeItemType.OutgoingPatch:

                    //Add the menu items
                    collection.Add(new MergePatchHandler(control).GetContributedMenuItem());
                    collection.Add(new RemovePendingPatchesHandler(control).GetContributedMenuItem());
                    collection.Add(GetExpandChildrenMenu());
                    break;

                case PCTreeItemType.BaseContainer:
                case PCTreeItemType.WorkspaceContainer:

                    //Add the menu items
                    collection.Add(new UndoLocalChangesHandler(control, FilesystemOperationInVSContextManager.DefaultInstance).GetContributedMenuItem());
                    collection.Add(new CheckInHandler(control).GetContributedMenuItem());
                    collection.Add(new AutoResolveHandler(control).GetContributedMenuItem());
                    collection.Add(new ResolveWithProposedHandler(control).GetContributedMenuItem());
                    collection.Add(new ResolveWithMineHandler(control).GetContributedMenuItem());
                    collection.Add(new ResolveAsMergedHandler(control).GetContributedMenuItem());
                    
                    // Only the base container gets check-in-all. The workspace container shares
                    // every other item in this case.
                    if (type == PCTreeItemType.BaseContainer)
                    {
                        collection.Add(new CheckInAllHandler(control).GetContributedMenuItem());
                    }

                    collection.Add(GetExpandChildrenMenu());
                    break;

                case PCTreeItemType.FileContent:

                    //Add the menu items
                    collection.Add(new OpenInCompareEditorHandler(control).GetContributedMenuItem());
                    collection.Add(new UndoLocalChangesHandler(control, FilesystemOperationInVSContextManager.DefaultInstance).GetContributedMenuItem());
                    collection.Add(new CheckInHandler(control).GetContributedMenuItem());
                    collection.Add(new CompareFileWithRemoteHandler(control).GetContributedMenuItem());
                    break;

                case PCTreeItemType.MergeConflict:

                    //Add the menu items
                    collection.Add(new OpenInCompareEditorHandler(control).GetContributedMenuItem());
                    collection.Add(new AutoResolveHandler(control).GetContributedMenuItem());
                    collection.Add(new ResolveWithProposedHandler(control).GetContributedMenuItem());
                    collection.Add(new ResolveWithMineHandler(control).GetContributedMenuItem());
                    collection.Add(new ResolveAsMergedHandler(control).GetContributedMenuItem());
                    collection.Add(new MoveConflictsHandler(control).GetContributedMenuItem());
                    collection.Add(new CompareFileWithRemoteHandler(control).GetContributedMenuItem());
                    break;

                case PCTreeItemType.MergeConflictRoot:

                    //Add the menu items
                    collection.Add(new OpenInCompareEditorHandler(control).GetContributedMenuItem());
                    collection.Add(new AutoResolveHandler(control).GetContributedMenuItem());
                    collection.Add(new ResolveWithProposedHandler(control).GetContributedMenuItem());
                    collection.Add(new ResolveAsMergedHandler(control).GetContributedMenuItem());
                    collection.Add(new ResolveWithMineHandler(control).GetContributedMenuItem());
                    collection.Add(new CompareFileWithRemoteHandler(control).GetContributedMenuItem());
                    break;

                case PCTreeItemType.OutgoingComponent:
                case PCTreeItemType.OutgoingRepositoryWorkitemContainer:
                case PCTreeItemType.OutgoingChangeSet:
                // Deliver applies to all four outgoing types. The suspend, complete, set-current
                // and port editor items below are added only for a single outgoing change set
                // type.
                case PCTreeItemType.CompletedChangeSet:

                    //Allow delivery context for these items
                    collection.Add(new DeliverHandler(control).GetContributedMenuItem());

                    //Add additional menu items for the outgoing change set
                    if (type == PCTreeItemType.OutgoingChangeSet)
                    {
                        //Add menu items for flow context
                        collection.Add(new SuspendChangeSetHandler(control, FilesystemOperationInVSContextManager.DefaultInstance).GetContributedMenuItem());
                        collection.Add(new CompleteChangeSetHandler(control).GetContributedMenuItem());
                        collection.Add(new SetCurrentChangeSetHandler(control).GetContributedMenuItem());
                        ContributedMenuItem gapEditorMenuItem;
                        // Always false for multi-selections, because ShowGapEditorMenu requires
                        // exactly one selected item.
                        bool showGapMenu = ShowGapEditorMenu(control, type, selectedTreeItems, out gapEditorMenuItem);
                        if (showGapMenu)
                        {
                            collection.Add(gapEditorMenuItem);
                        }
                    }

                    collection.Add(GetExpandChildrenMenu());
                    break;

                case PCTreeItemType.IncomingComponent:
                case PCTreeItemType.IncomingRepositoryWorkitemContainer:
                case PCTreeItemType.IncomingChangeSet:
                    //Add the menu items
                    collection.Add(new AcceptHandler(control, FilesystemOperationInVSContextManager.DefaultInstance).GetContributedMenuItem());
                    collection.Add(GetExpandChildrenMenu());
                    break;

                case PCTreeItemType.SuspendedChangeSets:
                case PCTreeItemType.SuspendedChangeSet:
                    collection.Add(new ResumeChangeSetHandler(control, FilesystemOperationInVSContextManager.DefaultInstance).GetContributedMenuItem());
                    collection.Add(new DiscardSuspendedChangeSetHandler(control).GetContributedMenuItem());
                    collection.Add(new CompleteChangeSetHandler(control).GetContributedMenuItem());
                    collection.Add(GetExpandChildrenMenu());
                    break;

                case PCTreeItemType.ChangeSetItem:
                case PCTreeItemType.CompletedChangeSetItem:
                    collection.Add(new UndoCheckedInChangesHandler(control, FilesystemOperationInVSContextManager.DefaultInstance).GetContributedMenuItem());
                    collection.Add(new RelocateHandler(control).GetContributedMenuItem());
                    // Undo merges is offered only when every selected item has a LastMergeState.
                    // For example, with three items where one has no merge state, the flag ends up
                    // false and the item is left out. The loop does not stop early, so the result
                    // is the same whatever the order of the items.
                    if (type == PCTreeItemType.CompletedChangeSetItem)
                    {
                        bool shouldAddUndoMerge = true;
                        foreach (PCTreeItem treeItem in selectedTreeItems)
                        {
                            ChangeSyncDTO dto = treeItem.Handle as ChangeSyncDTO;
                            if (dto.LastMergeState == null)
                            {
                                shouldAddUndoMerge = false;
                            }
                        }

                        if (shouldAddUndoMerge)
                        {
                            collection.Add(new UndoMergesHandler(control, FilesystemOperationInVSContextManager.DefaultInstance).GetContributedMenuItem());
                        }
                        collection.Add(new OpenInCompareEditorHandler(control).GetContributedMenuItem());
                        collection.Add(new CompareFileWithRemoteHandler(control).GetContributedMenuItem());
                    }
                    collection.Add(GetExpandChildrenMenu());
                    break;

                case PCTreeItemType.IncomingCompressContent:
                case PCTreeItemType.IncomingCompressContentFile:
                case PCTreeItemType.IncomingCompressContentFolder:
                    collection.Add(GetExpandChildrenMenu());
                    break;

                case PCTreeItemType.OutgoingCompressContent:
                case PCTreeItemType.OutgoingCompressContentFile:
                case PCTreeItemType.OutgoingCompressContentFolder:
                    collection.Add(new OpenInCompareEditorHandler(control).GetContributedMenuItem());
                    collection.Add(new CompareFileWithRemoteHandler(control).GetContributedMenuItem());
                    collection.Add(GetExpandChildrenMenu());
                    break;

                case PCTreeItemType.ChangeRequestOutgoing:
                case PCTreeItemType.Workitems:

                    // The work item context alone is not enough. GetContributedMenuOnWorkitemGroup
                    // also needs a non-empty selection and the outgoing work item context, and
                    // otherwise returns an empty list.
                    if (control.IsGroupByWorkitemContext())
                    {
                        //Also allow deliver and suspend, applying to all the change sets for that work item
                        collection.AddRange(GetContributedMenuOnWorkitemGroup(type, selectedTreeItems));
                    }
                    break;

                case PCTreeItemType.ChangeRequest:

                    collection.Add(new RemoveChangeRequest(control).GetContributedMenuItem());
                    collection.Add(new OpenChangeRequest(control).GetContributedMenuItem());
                    break;

                case PCTreeItemType.Projects:
                case PCTreeItemType.Configurations:
                case PCTreeItemType.OutgoingProject:
                case PCTreeItemType.IncomingProject:
                case PCTreeItemType.BaseProject:
                case PCTreeItemType.Ports:
                case PCTreeItemType.PortedChangeSets:
                case PCTreeItemType.OutgoingPortedChangeSet:
                case PCTreeItemType.IncomingPortedChangeSet:
                case PCTreeItemType.BasePortedChangeSet:
                case PCTreeItemType.PortedChangeSetItem:

                    // The ports helper may return null, so the AddRange is guarded. The expand
                    // item is added either way.
                    IList<ContributedMenuItem> menuItems = PortsUtil.GetContributedMenuItems(type, selectedTreeItems, control);

                    if (menuItems != null)
                    {
                        collection.AddRange(menuItems);
                    }
                    collection.Add(GetExpandChildrenMenu());
                    break;

                // Base components may get hierarchical deliver and accept items in addition to the
                // plain ones added under WorkspaceRoot.
                case PCTreeItemType.BaseComponent:

                    //Determine if we are hierarchical. If so, allow deliver / accept context
                    bool deliverOk = true;
                    bool allAreHierarchical = true;
                    bool hasOutgoingHierarchy = true;
                    bool hasIncomingHierarchy = true;

                    foreach (PCTreeItem item in selectedTreeItems)
                    {
                        ComponentSyncDTO componentDto = item.Handle as ComponentSyncDTO;
                        WorkspaceSyncDTO wsDto = item.FindHandleOfType<WorkspaceSyncDTO>();

                        //If any of the selected items is non-hierarchical, we can't deliver
                        if (wsDto == null)
                        {
                            allAreHierarchical = false;
                            break;
                        }

                        // The hierarchy check is skipped when the repository URL is null. A
                        // repository with hierarchy disabled clears deliverOk, which suppresses
                        // both hierarchical items, not just deliver.
                        if(wsDto.RepositoryUrl != null && !ComponentHierarchyManager.Instance.IsComponentHierarchyEnabled(wsDto.RepositoryUrl))
                        {
                            deliverOk = false;
                            break;
                        }

                        if (TreeItemsUtil.AreHierarchicalChildrenFlowingHomogenously(wsDto, componentDto) == false)
                        {
                            allAreHierarchical = false;
                            break;
                        }

                        // These flags are combined with AND across items. A hierarchical item is
                        // offered only if every item inspected has that direction: for example,
                        // outgoing, outgoing, and incoming-only leaves hasOutgoingHierarchy false.
                        hasOutgoingHierarchy &= TreeItemsUtil.HasOutgoingHierarchy(wsDto, componentDto);
                        hasIncomingHierarchy &= TreeItemsUtil.HasIncomingHierarchy(wsDto, componentDto);
                        
                        //Do not evaluate the other components in the set since we know that they are not hierarchical
                        if (!hasIncomingHierarchy && !hasOutgoingHierarchy)
                        {
                            break;
                        }
                    }

                    if (deliverOk)
                    {
                        if (allAreHierarchical)
                        {
                            //Only allow deliver to hierarchical parents
                            if (hasOutgoingHierarchy)
                            {
                                collection.Add(new DeliverHandler(control, true).GetContributedMenuItem());
                            }

                            //Only accept from hierarchical children
                            if (hasIncomingHierarchy)
                            {
                                collection.Add(new AcceptHandler(control, FilesystemOperationInVSContextManager.DefaultInstance, true).GetContributedMenuItem());
                            }
                        }
                    }

                    // Falls into the WorkspaceRoot case, so a base component also gets the plain
                    // deliver, accept and change-flow-target items and reaches the nested switch
                    // below.
                    goto case PCTreeItemType.WorkspaceRoot;

                case PCTreeItemType.WorkspaceRoot:

                    //Add the non-hierarchical context menu items
                    collection.Add(new DeliverHandler(control).GetContributedMenuItem());
                    collection.Add(new AcceptHandler(control, FilesystemOperationInVSContextManager.DefaultInstance).GetContributedMenuItem());
                    collection.Add(new ChangeFlowTargetHandler(control, FilesystemOperationInVSContextManager.DefaultInstance).GetContributedMenuItem());
                    {
                        ContributedMenuItem gapEditorMenuItem;
                        // When the type is WorkspaceRoot this returns false, because
                        // ShowGapEditorMenu accepts only BaseComponent and OutgoingChangeSet.
                        bool showGapMenu = ShowGapEditorMenu(control, type, selectedTreeItems, out gapEditorMenuItem);
                        if (showGapMenu)
                        {
                            collection.Add(gapEditorMenuItem);
                        }
                    }

                    // Runs for both WorkspaceRoot and BaseComponent, the latter arriving through
                    // the goto, and adds the item that is specific to each.
                    switch (type)
                    {
                        case PCTreeItemType.WorkspaceRoot:
                            collection.Add(new ReplaceWorkspaceHandler(control).GetContributedMenuItem());
                            break;

                        case PCTreeItemType.BaseComponent:
                            // Builds a parent "New" item in the primary group whose sub-items
                            // create a change set or a baseline in the selected component.
                            ContributedMenuItem newChangesetMenu = new ContributedMenuItem();
                            newChangesetMenu.Header = FilesystemUIResources.NewMenuItem;
                            newChangesetMenu.MenuGroup = MenuGroup.PRIMARY;
                            newChangesetMenu.Relevance = 9;

                            newChangesetMenu.Items.Add(new NewChangeSetHandler(control).GetContributedMenuItem());
                            newChangesetMenu.Items.Add(new NewBaselineHandler(control).GetContributedMenuItem());

                            collection.Add(newChangesetMenu);
                            break;
                    }

                    collection.Add(GetExpandChildrenMenu());
                    break;
            }
        }

        /// <summary>
        /// With mixed types only the expand item can be offered, and only when no excluded type is
        /// present. For example, BaseContainer with WorkspaceContainer gives expand alone, while
        /// BaseContainer with FileContent gives nothing, so GetMenuItems returns null. A null set
        /// adds nothing.
        /// </summary>
        private void AddMenuItemsForNonhomogeneous(HashSet<PCTreeItemType> types, List<ContributedMenuItem> collection)
        {
            if (types != null)
            {
                bool addExpand = true;
                foreach (PCTreeItemType type in types)
                {
                    switch (type)
                    {
                        //If any of these item types are selected, don't add any menu items
                        case PCTreeItemType.FileContent:
                        case PCTreeItemType.MergeConflict:
                        case PCTreeItemType.MergeConflictRoot:
                        case PCTreeItemType.ChangeRequest:
                        case PCTreeItemType.ChangeRequestOutgoing:
                            addExpand = false;
                            // This break leaves only the inner switch. The check below is what
                            // ends the foreach once an excluded type has been seen.
                            break;
                    }

                    if (!addExpand)
                    {
                        break;
                    }
                }

                //Add the expand menu item if none of the exclusions applied
                if (addExpand)
                {
                    collection.Add(GetExpandChildrenMenu());
                }
            }
        }

        /// <summary>
        /// Returns true with menuItem set to an open-port-editor item, or false with menuItem null.
        /// Only a single selection of either a base component whose component has ports, or an
        /// active outgoing change set that its component's current patch targets, qualifies. Every
        /// other type or selection size returns false.
        /// </summary>
        private bool ShowGapEditorMenu(AbstractPendingChangesControl control, PCTreeItemType type, List<PCTreeItem> selectedTreeItems, out ContributedMenuItem menuItem)
        {
            menuItem = null;

            if (type == PCTreeItemType.BaseComponent && (selectedTreeItems.Count == 1))
            {
                PCTreeItem treeItem = selectedTreeItems[0];
                // If the item does not convert to a component artifact, the method falls through
                // to return false.
                ComponentArtifact artifact = treeItem.ToArtifact() as ComponentArtifact;
                if (artifact != null)
                {
                    string repositoryUrl = artifact.workspaceArtifact.contextWorkspace.RepositoryUrl;
                    string workspaceItemId = artifact.workspaceArtifact.contextWorkspace.WorkspaceItemId;
                    string componentItemId = artifact.component.ComponentItemId;
                    // The repository URL, workspace id and component id taken from the artifact
                    // decide whether the component has ports, and they are reused for the editor
                    // input below.
                    bool hasPorts = PortsUtil.HasPorts(repositoryUrl, workspaceItemId, componentItemId);
                    if (hasPorts)
                    {
                        PortEditorInput input = new PortEditorInput(repositoryUrl, workspaceItemId,
                                                                     artifact.workspaceArtifact.contextWorkspace.WorkspaceName,
                                                                     componentItemId, artifact.component.ComponentName,
                                                                     treeItem.CFA);
                        OpenPortEditorHandler handler = new OpenPortEditorHandler(control, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.OpenPortEditor, input);
                        menuItem = handler.GetContributedMenuItem();
                        return true;
                    }
                }
            }
            else if (type == PCTreeItemType.OutgoingChangeSet &&
                     (selectedTreeItems.Count == 1))
            {
                PCTreeItem treeItem = selectedTreeItems[0];
                ChangeSetArtifact changesetArtifact = treeItem.ToArtifact() as ChangeSetArtifact;
                if (changesetArtifact != null)
                {
                    ChangeSetSyncDTO changeSet = changesetArtifact.changeSet;
                    // An inactive change set is rejected before its component's patch state is
                    // read.
                    if (!changeSet.IsActive)
                    {
                        return false;
                    }
                    ComponentArtifact COMPONENT_ARTIFACT = changesetArtifact.componentArtifact;
                    ComponentSyncDTO COMPONENT = COMPONENT_ARTIFACT.component;
                    // A component with no current patch gets no port editor item for any of its
                    // change sets.
                    if (COMPONENT.CurrentPatch != null)
                    {
                        string activeChangeSetId = COMPONENT.CurrentPatch.TargetChangeSetId;
                        // Only the change set the current patch targets qualifies. If
                        // activeChangeSetId is null, Equals returns false and no item is offered.
                        if (changeSet.ChangeSetItemId.Equals(activeChangeSetId))
                        {
                            string repositoryUrl = COMPONENT_ARTIFACT.workspaceArtifact.contextWorkspace.RepositoryUrl;
                            string workspaceItemId = COMPONENT_ARTIFACT.workspaceArtifact.contextWorkspace.WorkspaceItemId;
                            string componentItemId = COMPONENT_ARTIFACT.component.ComponentItemId;
                            PortEditorInput input = new PortEditorInput(repositoryUrl, workspaceItemId,
                                                                         COMPONENT_ARTIFACT.workspaceArtifact.contextWorkspace.WorkspaceName,
                                                                         componentItemId, COMPONENT_ARTIFACT.component.ComponentName,
                                                                         treeItem.CFA);
                            OpenPortEditorHandler handler = new OpenPortEditorHandler(control, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.OpenPortEditor, input);
                            menuItem = handler.GetContributedMenuItem();
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        private List<ContributedMenuItem> GetContributedMenuOnWorkitemGroup(PCTreeItemType type, List<PCTreeItem> selectedTreeItems)
        {
            // The list is returned even when nothing qualifies, so the caller's AddRange simply
            // adds nothing.
            List<ContributedMenuItem> list = new List<ContributedMenuItem>(1);
            if (type == PCTreeItemType.ChangeRequestOutgoing || type == PCTreeItemType.Workitems)

            {
                // Deliver and suspend act on all the change sets grouped under the work item. They
                // are offered only when the view groups by outgoing work item and something is
                // selected.
                if (selectedTreeItems.Count > 0 && control.IsGroupByOutgoingWorkitemContext())
                {
                    list.Add(new DeliverHandler(control).GetContributedMenuItem());
                    list.Add(new SuspendChangeSetHandler(control, FilesystemOperationInVSContextManager.DefaultInstance).GetContributedMenuItem());
                }
            }
            return list;
        }
    }
}
