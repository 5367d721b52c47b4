/*
 * Builds a ResumeOperation for suspended change sets, taking them from one of two sources. The
 * first two constructors use pending-changes tree items. The third constructor uses
 * ChangeSetWrappers, and CreateOperation and EvaluateCanExecute tell the modes apart by whether
 * changeSetWrappers is empty. In wrapper mode the wrappers are grouped by component, and each
 * group is matched to a loaded workspace from SyncCache, sometimes by asking the user. All
 * resulting artifacts must belong to one workspace, or no operation is created. After the run,
 * PostRun calls ResumePostRun and, in wrapper mode only, raises a change-sets-resumed event.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.ui.handlers;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.filesystem.rest.client.sync;

namespace com.ibm.team.filesystem.ui.handlers
{
    public class ResumeChangeSetHandler : AbstractResumeChangeSetHandler
    {
        private readonly AbstractPendingChangesControl pendingChangesControl;
        /// <summary>
        /// Captured when the handler is built. CreateOperation uses this list, while
        /// EvaluateCanExecute reads the control's current selection instead.
        /// </summary>
        private readonly List<PCTreeItem> treeitems;
        /// <summary>
        /// Starts empty, which marks tree-item mode. Only the wrapper constructor replaces it.
        /// </summary>
        private readonly List<ChangeSetWrapper> changeSetWrappers = new List<ChangeSetWrapper>();

        /// <summary>Returns an OperationCommandHandler that uses the input control to perform its work.</summary>
        /// <param name="control">the AbstractPendingChangesControl</param>
        /// <param name="changeSets">changeSets that will be listed in the dialog</param>
        /// <param name="contextManager">a context manager to provide applicable context for this handler</param>
        public ResumeChangeSetHandler(AbstractPendingChangesControl control, List<PCTreeItem> changeSets, FilesystemOperationContextManager contextManager)
            : base(control, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.ResumeChangeSetsCommand)
        {
            this.pendingChangesControl = control;
            this.treeitems = changeSets;
            // OperationContext is set only when a context manager is given. The wrapper
            // constructor never sets it.
            if (contextManager != null)
            {
                this.OperationContext = (OperationContext)contextManager.CreateFilesystemOperationContext(control);
            }
        }

        /// <summary>
        /// Takes the control's selection at construction time as the tree items.
        /// </summary>
        public ResumeChangeSetHandler(AbstractPendingChangesControl control, FilesystemOperationContextManager contextManager)
            : this(control, control.GetSelectedItems(), contextManager)
        {
        }

        /// <summary>
        /// treeitems stays null here, so this handler runs only in wrapper mode.
        /// </summary>
        public ResumeChangeSetHandler(AbstractPendingChangesControl control, List<ChangeSetWrapper> changeSetWrappers)
            : base(control, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.ResumeChangeSetsCommand)
        {
            this.pendingChangesControl = control;
            this.changeSetWrappers = changeSetWrappers;
        }

        protected override AbstractOperation CreateOperation(Object sender, ExecutedRoutedEventArgs ea)
        {
            List<ChangeSetArtifact> changeSetArtifacts = new List<ChangeSetArtifact>();

            if (changeSetWrappers.Count == 0)
            {
                if (treeitems == null || treeitems.Count == 0)
                {
                    return null;
                }
                foreach (PCTreeItem item in treeitems)
                {
                    // For a SUSPENDED node, the artifact is treated as a ComponentArtifact and
                    // expands to every suspended change set of that component, each marked
                    // SuspendedPending. A node whose artifact is not a ComponentArtifact adds
                    // nothing.
                    if (item.Type == PCTreeItemType.SUSPENDED)
                    {
                        ComponentArtifact component = item.ToArtifact() as ComponentArtifact;
                        if (component != null)
                        {
                            foreach (ChangeSetSyncDTO changeSetSync in component.component.Suspended)
                            {
                                changeSetArtifacts.Add(new ChangeSetArtifact(component, changeSetSync, ArtifactStatus.SuspendedPending));
                            }
                        }
                    }
                    else if (item.Type == PCTreeItemType.SUSPENDED_CHANGESET)
                    {
                        // A SUSPENDED_CHANGESET node adds its own artifact. Nodes of any other
                        // type are ignored.
                        changeSetArtifacts.Add(item.ToArtifact() as ChangeSetArtifact);
                    }
                }
            }
            else
            {
                // Groups wrappers by ComponentId and keeps their order within each group. For
                // example, wrappers A(c1), B(c2), C(c1) give c1:[A, C] and c2:[B].
                Dictionary<string, List<ChangeSetWrapper>> components = new Dictionary<string, List<ChangeSetWrapper>>();
                foreach (ChangeSetWrapper changeSetWrapper in changeSetWrappers)
                {
                    if (!components.ContainsKey(changeSetWrapper.ComponentId))
                    {
                        components.Add(changeSetWrapper.ComponentId, new List<ChangeSetWrapper>() { changeSetWrapper });
                    }
                    else
                    {
                        components[changeSetWrapper.ComponentId].Add(changeSetWrapper);
                    }
                }

                foreach (string componentId in components.Keys)
                {
                    WorkspaceArtifact workspaceArtifact = null;
                    ComponentSyncDTO componentSyncDTO = null;
                    // Finds every loaded workspace that holds this component. The out value is the
                    // component DTO from the first match, or null if there is none.
                    List<WorkspaceSyncDTO> workspaceSyncDTOs = GetLoadedWorkspacesForComponent(componentId, out componentSyncDTO);

                    // With no loaded workspace, an info dialog is shown and workspaceArtifact
                    // stays null. That component's change sets are skipped and the loop goes on to
                    // the next group.
                    if (workspaceSyncDTOs.Count == 0)
                    {
                        WPFUtil.ShowModalDialog(new BasicMessageDialog(null, FilesystemUILibraryResources.ResumeChangesetHandler_NoWorkspacesFound, FilesystemUILibraryResources.ResumeChangesetHandler_NoWorkspacesFound_Message, System.Drawing.SystemIcons.Information, BasicMessageDialog.OK, MessageBoxResult.OK));
                    }
                    else if (workspaceSyncDTOs.Count == 1)
                    {
                        workspaceArtifact = new WorkspaceArtifact(SyncCache.Instance.GetCopyFileArea(), workspaceSyncDTOs[0]);
                    }
                    else
                    {
                        // With several workspaces, the first wrapper's WorkspaceId decides for the
                        // whole group. If no loaded workspace matches it, workspaceArtifact stays
                        // null and the group is skipped. If the id is null, the user chooses
                        // instead.
                        if (components[componentId][0].WorkspaceId != null)
                        {
                            foreach (WorkspaceSyncDTO workspaceSyncDTO in workspaceSyncDTOs)
                            {
                                if (components[componentId][0].WorkspaceId.Equals(workspaceSyncDTO.WorkspaceItemId))
                                {
                                    workspaceArtifact = new WorkspaceArtifact(SyncCache.Instance.GetCopyFileArea(), workspaceSyncDTO);
                                    break;
                                }
                            }
                        }
                        else
                        {
                            List<SelectionListItem> selectiveListItems = new List<SelectionListItem>();
                            foreach (WorkspaceSyncDTO dto in workspaceSyncDTOs)
                            {
                                System.Uri uri = SCMImageCollection.GetImageUri(dto.IsStream ? "stream_obj.gif" : "workspace_obj.gif");
                                // The workspace DTO is stored as the item's handle, so the chosen
                                // entry can be turned back into a WorkspaceArtifact below.
                                selectiveListItems.Add(new SelectionListItem(null, null, dto.WorkspaceName, uri, null, null, false, null, dto));
                            }
                            String title = FilesystemUILibraryResources.OverlappingComponents;
                            String message = String.Format(FilesystemUILibraryResources.OverlappingComponentsMessage, componentSyncDTO.ComponentName);
                            SimpleSelectionDialog dialog = new SimpleSelectionDialog(null, title, message, selectiveListItems, 600, 400);
                            WPFUtil.ShowModalDialog(dialog);
                            // DialogResult is a bool?, so only an explicit true with a selected
                            // item counts. Cancelling leaves workspaceArtifact null and skips this
                            // component.
                            if (dialog.DialogResult == true && dialog.GetSelectedItem() != null)
                            {
                                workspaceArtifact = new WorkspaceArtifact(SyncCache.Instance.GetCopyFileArea(), dialog.GetSelectedItem().Handle as WorkspaceSyncDTO);
                            }
                        }
                    }

                    if (workspaceArtifact != null)
                    {
                        ComponentArtifact componentArtifact = new ComponentArtifact(workspaceArtifact, componentSyncDTO);

                        changeSetArtifacts.AddRange(CreateChangeSetArtifacts(componentArtifact, components[componentId]));
                    }
                }
            }

            // Every artifact's WorkspaceItemId is compared with the first one's. For example, tree
            // items from two workspaces return null here.
            if (changeSetArtifacts.Count > 0)
            {
                string workspaceItemId = changeSetArtifacts[0].componentArtifact.workspaceArtifact.contextWorkspace.WorkspaceItemId;
                foreach (ChangeSetArtifact changeSetArtifact in changeSetArtifacts)
                {
                    if (!workspaceItemId.Equals(changeSetArtifact.componentArtifact.workspaceArtifact.contextWorkspace.WorkspaceItemId))
                    {
                        // change sets from different workspaces can not be resumed together
                        return null;
                    }
                }
            }

            // An empty list still reaches this point, for instance when every component group was
            // skipped.
            return new ResumeOperation(changeSetArtifacts);
        }

        /// <summary>
        /// The wrapper's own DTO is used when present. Otherwise the component's suspended list is
        /// searched by ChangeSetItemId, and the first match is taken.
        /// </summary>
        private List<ChangeSetArtifact> CreateChangeSetArtifacts(ComponentArtifact compArtifact, List<ChangeSetWrapper> csWrappers)
        {
            List<ChangeSetArtifact> result = new List<ChangeSetArtifact>();
            foreach (ChangeSetWrapper csWrapper in csWrappers)
            {
                ChangeSetSyncDTO csDTO = csWrapper.ChangeSetDTO;
                if (csDTO == null)
                {
                    foreach (ChangeSetSyncDTO suspChangeSet in compArtifact.component.Suspended)
                    {
                        if (suspChangeSet.ChangeSetItemId.Equals(csWrapper.ChangeSetId))
                        {
                            csDTO = suspChangeSet;
                            break;
                        }
                    }
                }
                ChangeSetArtifact changeSetArtifact = new ChangeSetArtifact(compArtifact, csDTO, ArtifactStatus.SuspendedPending);
                result.Add(changeSetArtifact);
            }
            return result;
        }

        /// <summary>
        /// Scans all loaded workspaces in SyncCache. Any workspace whose Components list contains
        /// componentId is added to the result, and the component DTO is taken only from the first
        /// such hit.
        /// </summary>
        private List<WorkspaceSyncDTO> GetLoadedWorkspacesForComponent(string componentId, out ComponentSyncDTO componentSyncDTO)
        {
            List<WorkspaceSyncDTO> result = new List<WorkspaceSyncDTO>();
            componentSyncDTO = null;
            foreach (WorkspaceWrapper workspaceWrapper in SyncCache.Instance.GetLoadedWorkspaces())
            {
                WorkspaceSyncDTO workspaceSyncDTO = workspaceWrapper.DescribingDTO as WorkspaceSyncDTO;
                foreach (ComponentSyncDTO componentSyncDTO1 in workspaceSyncDTO.Components)
                {
                    if (componentSyncDTO1.ComponentItemId.Equals(componentId))
                    {
                        result.Add(workspaceSyncDTO);
                        if (componentSyncDTO == null)
                        {
                            componentSyncDTO = componentSyncDTO1;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Tree mode checks only that the current selection is non-empty and under one workspace,
        /// not the item types. Wrapper mode requires every wrapper to share the first wrapper's
        /// WorkspaceId. When that first id is null, no comparison is made.
        /// </summary>
        protected override bool EvaluateCanExecute(Object sender, CanExecuteRoutedEventArgs args)
        {
            if (changeSetWrappers.Count == 0)
            {
                List<PCTreeItem> selectedItems = pendingChangesControl.GetSelectedItems();
                if (selectedItems == null || selectedItems.Count == 0)
                {
                    return false;
                }

                if (!TreeItemsUtil.AreUnderOneWorkspace(selectedItems))
                {
                    return false; // multi-workspace in a repository workspace not supported
                }
            }
            else
            {
                if (changeSetWrappers == null || changeSetWrappers.Count == 0)
                {
                    return false;
                }

                string workspaceItemId = changeSetWrappers[0].WorkspaceId;
                if (workspaceItemId != null)
                {
                    foreach (ChangeSetWrapper changeSetWrapper in changeSetWrappers)
                    {
                        if (!workspaceItemId.Equals(changeSetWrapper.WorkspaceId))
                        {
                            // wrappers from different workspaces can not be resumed
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        public override bool PostRun(AbstractOperation operation, bool exceptionOrCancelled)
        {
            // ResumePostRun runs first in every case. The event then uses the first wrapper's
            // RepositoryURL for all ids, and the method returns true regardless of the outcome.
            ResumePostRun(operation, exceptionOrCancelled);

            // Fire the event when the resume operation carried out successfully.
            if (!exceptionOrCancelled && changeSetWrappers != null && changeSetWrappers.Count > 0)
            {
                List<string> changeSetIds = new List<string>();
                foreach (ChangeSetWrapper wrapper in changeSetWrappers)
                {
                    changeSetIds.Add(wrapper.ChangeSetId);
                }
                com.ibm.team.scm.common.events.ScmEventMediator.DefaultInstance.OnChangeSetsResumed(ParentControl, changeSetWrappers[0].RepositoryURL,changeSetIds);
            }
            return true;
        }

    }

}
