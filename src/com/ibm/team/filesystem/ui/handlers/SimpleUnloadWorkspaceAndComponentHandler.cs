/*
 * Unloads a whole workspace, or a chosen set of its components, after a confirmation dialog.
 * CreateOperation reads the sync view from SyncCache twice: IsTrackedOrLoaded decides whether the
 * delete-folder warning applies, and HasUnresolvedChanges decides whether the unresolved warning
 * applies. ConfirmDeleteContent then joins the warnings into one Yes/No prompt. EvaluateCanExecute
 * reuses IsTrackedOrLoaded, and enables the command whenever that method returns a value rather
 * than null.
 */
using System;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.ui;
using com.ibm.team.foundation.core.operations;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.client;
using System.Text;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.filesystem.rest.client.sync;
using System.Collections.Generic;

namespace com.ibm.team.filesystem.ui.handlers {
    /// <summary>
    /// This is used primarily by the views which cannot do an intelligent single-load, primarily the Pending Changes Control
    ///  and the old Repository Workspaces view.
    /// </summary>
    /// <remarks>See UnloadHandler for a comment regarding the eclipse concepts of Commands and Handlers.</remarks>
    public class SimpleUnloadWorkspaceAndComponentHandler : OperationCommandHandler {

        protected readonly WorkspaceWrapper wrapper;
        /// <summary>
        /// Null means the whole workspace. Otherwise only the listed components are considered and
        /// unloaded.
        /// </summary>
        protected readonly List<string> componentItemIds;

        /// <summary>
        /// These warning texts are copied from the resources once, when the type is initialized.
        /// </summary>
        protected static String UnloadWorkspaceWarning = FilesystemUILibraryResources.UnloadWorkspaceWarning;
        protected static String UnloadWorkspaceAndComponentHandler_DeleteFolderWarning = FilesystemUILibraryResources.UnloadWorkspaceAndComponentHandler_DeleteFolderWarning;
        protected static String UnloadWorkspaceAndComponentHandler_UnloadComponentsWarning = FilesystemUILibraryResources.UnloadWorkspaceAndComponentHandler_UnloadComponentsWarning;
        protected static String UnloadWorkspaceAndComponentHandler_UnloadComponentWarning = FilesystemUILibraryResources.UnloadWorkspaceAndComponentHandler_UnloadComponentWarning;
        protected static String UnloadWorkspaceAndComponentHandler_UnresolvedChangesWarning = FilesystemUILibraryResources.UnloadWorkspaceAndComponentHandler_UnresolvedChangesWarning;

        public SimpleUnloadWorkspaceAndComponentHandler(DependencyObject parent, WorkspaceWrapper wrapper, List<String> componentItemIds, ICommand command) : base(parent, command) {
            this.wrapper = wrapper;
            this.componentItemIds = componentItemIds;
        }

        public override string ActionTitle {
            get { return FilesystemUILibraryResources.UnloadWorkspace; }
        }

        protected override string ErrorMessage {
            get { return FilesystemUILibraryResources.ProblemUnloadingWorkspace; }
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea) {
            String copyFileArea = SyncCache.Instance.GetCopyFileArea();
            // Without a copy file area there is nothing to unload, so null is returned before any
            // prompt.
            if (copyFileArea == null) {
                return null;
            }

            ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(ParentControl, ActionTitle);

            bool? isLoaded = IsTrackedOrLoaded();
            bool hasUnresolvedChanges = HasUnresolvedChanges();

            // isLoaded == true maps both null and false to false, so only a definite true adds the
            // delete-folder warning.
            if (!ConfirmDeleteContent(isLoaded == true, hasUnresolvedChanges)) {
                return null;
            }

            return new UnloadComponentsOperation(copyFileArea, wrapper, componentItemIds != null ? componentItemIds.ToArray() : null, true);
        }

        protected bool HasUnresolvedChanges() {
            SyncViewDTO syncView = SyncCache.Instance.GetSyncView();
            if (syncView == null || syncView.Workspaces == null) {
                return false;
            }
            foreach (WorkspaceSyncDTO workspaceSyncDTO in syncView.Workspaces) {
                // Only the wrapped workspace is examined. Within it, a component counts when every
                // component is in scope (null list) or when it is listed.
                if (workspaceSyncDTO.WorkspaceItemId.Equals(wrapper.ItemId)) {
                    if (workspaceSyncDTO.Components == null) {
                        return false;
                    }
                    foreach (ComponentSyncDTO compSyncDTO in workspaceSyncDTO.Components) {
                        if (componentItemIds == null || componentItemIds.Contains(compSyncDTO.ComponentItemId)) {
                            if (ContainsElements(compSyncDTO.Unresolved)) {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Gives true when a stream is wrapped or any in-scope component is loaded. Gives false
        /// when the workspace is absent from the sync view, or when the whole workspace has no
        /// loaded component. Gives null when the sync view is missing or the listed components
        /// cannot be unloaded. For example, ids ["c1"] with c1 not loaded give null and disable the
        /// command, while a null list with nothing loaded gives false.
        /// </summary>
        protected bool? IsTrackedOrLoaded() {
            if (wrapper.IsStream) {
                return true;
            }
            SyncViewDTO syncView = SyncCache.Instance.GetSyncView();
            if (syncView == null || syncView.Workspaces == null) {
                return null;
            }
            foreach (WorkspaceSyncDTO workspaceSyncDTO in syncView.Workspaces) {
                if (workspaceSyncDTO.WorkspaceItemId.Equals(wrapper.ItemId)) {
                    // With no component list in the sync view, a whole-workspace unload gives
                    // false, and a component unload gives null.
                    if (workspaceSyncDTO.Components == null) {
                        if (componentItemIds == null) {
                            return false;
                        }
                        return null;
                    }
                    bool anyLoadedComponents = false;
                    foreach (ComponentSyncDTO componentSyncDTO in workspaceSyncDTO.Components) {
                        // A listed component marked TargetAddedType or LocalRemovedType makes the
                        // result null at once, even if other listed components are loaded.
                        if (componentSyncDTO.TargetAddedType || componentSyncDTO.LocalRemovedType) {
                            if (componentItemIds != null && componentItemIds.Contains(componentSyncDTO.ComponentItemId)) {
                                return null;
                            }
                        }
                        if (componentSyncDTO.Loaded) {
                            if (componentItemIds == null || componentItemIds.Contains(componentSyncDTO.ComponentItemId)) {
                                anyLoadedComponents = true;
                            }
                        }
                    }
                    // For a component unload, having no loaded listed component means there is
                    // nothing to unload, so the result is null rather than false.
                    if (!anyLoadedComponents && componentItemIds != null) {
                        return null;
                    }
                    return anyLoadedComponents;
                }
            }
            return false;
        }

        protected static bool ContainsElements(object[] elements) {
            return elements != null && elements.Length > 0;
        }

        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args) {
            if (wrapper == null) {
                return false;
            }

            // Outside the default view context, streams are never offered for unload.
            if (wrapper.ViewHint != WrapperViewContext.Default && wrapper.IsStream) {
                return false;
            }
            return IsTrackedOrLoaded().HasValue;
        }

        /// <summary>
        /// The base warning is chosen by scope: workspace for a null list, singular for one id,
        /// plural otherwise. For example, two ids that are loaded and have unresolved changes give
        /// the plural warning, a space, the delete-folder warning, a new line, and the unresolved
        /// warning.
        /// </summary>
        protected bool ConfirmDeleteContent(bool isLoaded, bool hasUnresolvedChanges) {
            StringBuilder builder = new StringBuilder();
            if (componentItemIds == null)
            {
                builder.Append(UnloadWorkspaceWarning);
            }
            else if (componentItemIds.Count == 1)
            {
                builder.Append(UnloadWorkspaceAndComponentHandler_UnloadComponentWarning);
            }
            else
            {
                builder.Append(UnloadWorkspaceAndComponentHandler_UnloadComponentsWarning);
            }
            if (isLoaded) {
                builder.Append(' ');
                builder.Append(UnloadWorkspaceAndComponentHandler_DeleteFolderWarning);
            }
            if (hasUnresolvedChanges) {
                builder.Append(Environment.NewLine);
                builder.Append(UnloadWorkspaceAndComponentHandler_UnresolvedChangesWarning);
            }
            // Returns true only for Yes, and any other result cancels the unload.
            return MessageDialog.YesNo(ParentControl, ActionTitle, (builder.ToString()),
                System.Windows.MessageBoxResult.Yes, System.Windows.MessageBoxResult.No) == System.Windows.MessageBoxResult.Yes;
        }
    }
}
