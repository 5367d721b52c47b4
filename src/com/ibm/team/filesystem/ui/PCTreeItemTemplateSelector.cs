/*
 * Picks the WPF HierarchicalDataTemplate that renders each node of a tree of PCTreeItem values by
 * looking up a keyed resource from the container element. Each PCTreeItemType maps to a fixed
 * resource key, and several related types share one key. Workspace and component nodes choose
 * between a plain template and a flow-target template by comparing the ids of their incoming and
 * outgoing target workspaces. A type with no matching branch falls back to CommonDataTemplate. The
 * selector holds no state, so each call depends only on the node, the handles reachable from it
 * and the sandbox setting read for components.
 */
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.filesystem.rest.client.sync;
using System;
using com.ibm.team.filesystem.client;

namespace com.ibm.team.filesystem.ui
{
    public class PCTreeItemTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// The branches test item.Type in turn and the first match returns, so each call performs
        /// at most one resource lookup. It returns null when the container is not a
        /// FrameworkElement or the node is not a PCTreeItem.
        /// </summary>
        public override DataTemplate SelectTemplate(object node, DependencyObject container)
        {
            // TryFindResource is defined on FrameworkElement and searches from this element up
            // through its ancestors' and the application's resources, so the container must be
            // cast before any key can be resolved.
            FrameworkElement element = container as FrameworkElement;
            if((element != null) && (node is PCTreeItem))
            {
                PCTreeItem item = node as PCTreeItem;
                if(item.Type == PCTreeItemType.PENDING_PATCHES)
                {
                    // TryFindResource returns null for a missing key, and the "as" cast also gives
                    // null if the key resolves to something other than a HierarchicalDataTemplate,
                    // such as a plain DataTemplate, so every branch can yield null instead of
                    // throwing.
                    return element.TryFindResource("PendingPatchesDataTemplate") as HierarchicalDataTemplate;
                }
                else if(item.Type == PCTreeItemType.PATCH)
                {
                    return element.TryFindResource("PatchDataTemplate") as HierarchicalDataTemplate;
                }
                else if (item.Type == PCTreeItemType.PATCH_FOLDER)
                {
                    return element.TryFindResource("PatchFolderDataTemplate") as HierarchicalDataTemplate;
                }
                else if (item.Type == PCTreeItemType.CHANGE_PATCH)
                {
                    return element.TryFindResource("PatchChangeDataTemplate") as HierarchicalDataTemplate;
                }
                else if(item.Type == PCTreeItemType.WORKSPACE)
                {
                    // The plain template is used only when the workspace is both its own incoming
                    // and its own outgoing target. For example, ids "A", "A", "A" give
                    // WorkspaceDataTemplate, while an incoming target of "B" gives
                    // WorkspaceWithFlowTargetDataTemplate. The comparison is string equality.
                    WorkspaceSyncDTO handle = item.Handle as WorkspaceSyncDTO;
                    if (handle.WorkspaceItemId.Equals(handle.TargetIncomingWorkspaceItemId) &&
                        handle.WorkspaceItemId.Equals(handle.TargetOutgoingWorkspaceItemId))
                    {
                        return element.TryFindResource("WorkspaceDataTemplate") as HierarchicalDataTemplate;
                    }
                    else
                    {
                        return element.TryFindResource("WorkspaceWithFlowTargetDataTemplate") as HierarchicalDataTemplate;
                    }
                }
                else if (item.Type == PCTreeItemType.COMPONENT)
                {
                    // The WorkspaceSyncDTO returned here supplies the target ids that this
                    // component's targets are compared against below.
                    WorkspaceSyncDTO wsParent = item.FindHandleOfType<WorkspaceSyncDTO>();
                    ComponentSyncDTO handle = item.Handle as ComponentSyncDTO;

                    // When this per-sandbox setting for the current copy file area is true, every
                    // component gets the flow-target template and the id comparisons are skipped.
                    bool needsFlowTargets = SandboxHistoryManager.DefaultInstance.GetShowFlowTargetsForSandbox(SyncCache.Instance.GetCopyFileArea());
                    if (!needsFlowTargets)
                    {
                        // A null or empty component target counts the same as matching the
                        // workspace. For example, a component whose incoming target is empty,
                        // under a workspace whose incoming target is "B", passes this test. A
                        // component whose target is "C" fails it.
                        if (string.IsNullOrEmpty(handle.TargetIncomingWorkspaceItemId) ||
                            handle.TargetIncomingWorkspaceItemId.Equals(wsParent.TargetIncomingWorkspaceItemId))
                        {
                            // The outgoing target is checked the same way. Only when both the
                            // incoming and the outgoing checks pass does the component get the
                            // plain ComponentDataTemplate. Any failed check falls through to the
                            // flow-target return.
                            if (string.IsNullOrEmpty(handle.TargetOutgoingWorkspaceItemId) ||
                                handle.TargetOutgoingWorkspaceItemId.Equals(wsParent.TargetOutgoingWorkspaceItemId))
                            {
                                return element.TryFindResource("ComponentDataTemplate") as HierarchicalDataTemplate;
                            }
                        }
                    }
                    //use the flow target template if the flow targets are different from the parent
                    return element.TryFindResource("ComponentWithFlowTargetDataTemplate") as HierarchicalDataTemplate;
                }
                else if (item.Type == PCTreeItemType.INCOMING_SUB_COMPONENT || item.Type == PCTreeItemType.OUTGOING_SUB_COMPONENT)
                {
                    // Incoming and outgoing sub-components share one template, so their direction
                    // is not shown by this selection.
                    return element.TryFindResource("SubComponentDataTemplate") as HierarchicalDataTemplate;
                }
                else if(item.Type == PCTreeItemType.UNRESOLVED)
                {
                    return element.TryFindResource("UnresolvedDataTemplate") as HierarchicalDataTemplate;
                }
                else if(item.Type == PCTreeItemType.OUTGOING || item.Type == PCTreeItemType.OUTGOING_GROUP_DIS)
                {
                    // OUTGOING_GROUP_DIS nodes use the same template as OUTGOING nodes.
                    return element.TryFindResource("OutgoingDataTemplate") as HierarchicalDataTemplate;
                }
                else if(item.Type == PCTreeItemType.INCOMING)
                {
                    return element.TryFindResource("IncomingDataTemplate") as HierarchicalDataTemplate;
                }
                else if(item.Type == PCTreeItemType.SUSPENDED)
                {
                    return element.TryFindResource("SuspendedDataTemplate") as HierarchicalDataTemplate;
                }
                else if(item.Type == PCTreeItemType.OUTGOING_BASELINE)
                {
                    return element.TryFindResource("OutgoingBaselineDataTemplate") as HierarchicalDataTemplate;
                }
                else if(item.Type == PCTreeItemType.INCOMING_BASELINE)
                {
                    return element.TryFindResource("IncomingBaselineDataTemplate") as HierarchicalDataTemplate;
                }
                else if(item.Type == PCTreeItemType.OUTGOING_CHANGESET)
                {
                    return element.TryFindResource("OutgoingChangesetDataTemplate") as HierarchicalDataTemplate;
                }
                else if(item.Type == PCTreeItemType.INCOMING_CHANGESET)
                {
                    return element.TryFindResource("IncomingChangesetDataTemplate") as HierarchicalDataTemplate;
                }
                else if(item.Type == PCTreeItemType.SUSPENDED_CHANGESET)
                {
                    return element.TryFindResource("SuspendedChangesetDataTemplate") as HierarchicalDataTemplate;
                }
                else if(item.Type == PCTreeItemType.RELATED_CHANGESET)
                {
                    return element.TryFindResource("RelatedChangeSetDataTemplate") as HierarchicalDataTemplate;
                }
                else if(item.Type == PCTreeItemType.UNRESOLVED_FOLDER)
                {
                    return element.TryFindResource("UnresolvedFolderDataTemplate") as HierarchicalDataTemplate;
                }
                else if(item.Type == PCTreeItemType.OUTGOING_FOLDER)
                {
                    return element.TryFindResource("OutgoingFolderDataTemplate") as HierarchicalDataTemplate;
                }
                else if(item.Type == PCTreeItemType.INCOMING_FOLDER)
                {
                    return element.TryFindResource("IncomingFolderDataTemplate") as HierarchicalDataTemplate;
                }
                else if(item.Type == PCTreeItemType.SUSPENDED_FOLDER)
                {
                    return element.TryFindResource("SuspendedFolderDataTemplate") as HierarchicalDataTemplate;
                }
                else if(item.Type == PCTreeItemType.LOCALCHANGE)
                {
                    return element.TryFindResource("LocalChangeDataTemplate") as HierarchicalDataTemplate;
                }
                else if(item.Type == PCTreeItemType.CONFLICT)
                {
                    return element.TryFindResource("ConflictDataTemplate") as HierarchicalDataTemplate;
                }
                else if(item.Type == PCTreeItemType.LOCAL_CONFLICT)
                {
                    return element.TryFindResource("LocalConflictDataTemplate") as HierarchicalDataTemplate;
                }
                else if(item.Type == PCTreeItemType.CHANGE_OUTGOING)
                {
                    return element.TryFindResource("OutgoingChangeDataTemplate") as HierarchicalDataTemplate;
                }
                else if(item.Type == PCTreeItemType.CHANGE_INCOMING)
                {
                    return element.TryFindResource("IncomingChangeDataTemplate") as HierarchicalDataTemplate;
                }
                else if(item.Type == PCTreeItemType.CHANGE_SUSPENDED)
                {
                    return element.TryFindResource("SuspendedChangeDataTemplate") as HierarchicalDataTemplate;
                }
                else if(item.Type == PCTreeItemType.WORKITEM || item.Type == PCTreeItemType.NO_ASSOC_WORKITEM_BUCKET)
                {
                    // Work items and the NO_ASSOC_WORKITEM_BUCKET node share one template.
                    return element.TryFindResource("WorkItemDataTemplate") as HierarchicalDataTemplate;
                }
                else if (item.Type == PCTreeItemType.CHANGE_REQUEST)
                {
                    return element.TryFindResource("ChangeRequestDataTemplate") as HierarchicalDataTemplate;
                }
                else if (item.Type == PCTreeItemType.PORT_CHANGE_ITEM || 
                    item.Type == PCTreeItemType.PORT_CHANGE_DETAIL ||
                    item.Type == PCTreeItemType.CURRENT_PORT ||
                    item.Type == PCTreeItemType.PENDING_PORT ||
                    item.Type == PCTreeItemType.PORT_FOLDER ||
                    item.Type == PCTreeItemType.PORT_CHANGE_PARENT ||
                    item.Type == PCTreeItemType.PORTED_CHANGES_FOLDER ||
                    item.Type == PCTreeItemType.UNPORTED_CHANGES_FOLDER ||
                    item.Type == PCTreeItemType.CURRENT_PORT_FOLDER ||
                    item.Type == PCTreeItemType.PENDING_PORT_FOLDER ||
                    item.Type == PCTreeItemType.ALL_PORT_CHANGES_FOLDER)
                {
                    // Every port-related node kind listed in the condition, including items,
                    // details, parents and the various port folders, renders with this single
                    // template.
                    return element.TryFindResource("PortItemDataTemplate") as HierarchicalDataTemplate;
                }
                else if(item.Type == PCTreeItemType.UNEXPANDED_BASELINES_BUCKET)
                {
                    return element.TryFindResource("UnexpandedBaselineGroupDataTemplate") as HierarchicalDataTemplate;
                }
                // Any PCTreeItemType not named in the branches above, for example a newly added
                // enum value, is rendered with CommonDataTemplate.
                return element.TryFindResource("CommonDataTemplate") as HierarchicalDataTemplate;
            }
            // A null result here comes from a container that is not a FrameworkElement or a node
            // that is not a PCTreeItem. It is separate from the null a failed resource lookup can
            // give above.
            return null;
        }
    }
}
