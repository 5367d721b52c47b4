/*
 * Workspace-level counterpart of the component replace-in-flow-target command. It scans the
 * selected workspaces for a flow-target hierarchy entry in the same workspace that has
 * subcomponents, and shows the matching Yes/No warning. On Yes it builds a
 * WorkspaceUpdateByReplaceInFlowTargetOperation from the workspace list, and declining returns no
 * operation. Failures are handled by the base class dialogs, and the command is enabled only for a
 * non-empty selection.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.scm.common.wrappers;

namespace com.ibm.team.filesystem.ui.handlers
{
    public class ReplaceInFlowTargetWorkspaceHandler : ReplaceInFlowTargetHandler
    {
        private readonly List<WorkspaceWrapper> wrappers;

        public ReplaceInFlowTargetWorkspaceHandler(DependencyObject parentControl, List<WorkspaceWrapper> wrappers)
            : base(parentControl, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.ReplaceInFlowTargetWorkspaceCommand)
        {
            this.wrappers = wrappers;
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            bool compHierarchies = false;

            // Stops at the first workspace with such a hierarchy; wrappers not described by a
            // WorkspaceSyncDTO are skipped.
            foreach (WorkspaceWrapper wrapper in wrappers)
            {
                WorkspaceSyncDTO workspaceSyncDto = wrapper.DescribingDTO as WorkspaceSyncDTO;
                if (workspaceSyncDto != null && CheckComponentHierarchy(workspaceSyncDto))
                {
                    compHierarchies = true;
                    break;
                }
            }

            if (compHierarchies)
            {
                if (!CompHierarchyConfirmReplaceInOnce())
                {
                    return null;
                }
            }
            else
            {
                if (!ConfirmReplaceInOnce())
                {
                    return null;
                }
            }

            // The workspace list is the first argument and the component list is null, the reverse
            // of the component handler.
            AbstractOperation operation = new WorkspaceUpdateByReplaceInFlowTargetOperation(wrappers, null);
            return operation;
        }

        private bool CheckComponentHierarchy(WorkspaceSyncDTO workspaceSyncDto)
        {
            // Unlike the component check, no component id is compared: any entry whose workspace
            // id matches and which has at least one subcomponent is enough. For example, a
            // hierarchy with two subcomponents returns true, while a workspace whose entries all
            // have null or empty Subcomponents returns false.
            foreach (ComponentHierarchyDTO dto in workspaceSyncDto.FlowTargetHierarchies)
            {
                if (dto.WorkspaceItemId.Equals(workspaceSyncDto.WorkspaceItemId) && dto.Subcomponents != null && dto.Subcomponents.Length > 0)
                {
                    return true;
                }
            }

            return false;
        }

        private bool CompHierarchyConfirmReplaceInOnce()
        {
            MessageBoxResult rc;

            // No is the default button, and only an explicit Yes proceeds to the replace.
            rc = MessageDialog.YesNo(
                FilesystemUILibraryResources.ReplaceInFlowTargetWarningTitle,
                FilesystemUILibraryResources.ReplaceInFlowTargetWorkspaceWarningMessage,
                MessageBoxResult.No);

            if (rc == MessageBoxResult.Yes)
            {
                return true;
            }

            return false;
        }

        private bool ConfirmReplaceInOnce()
        {
            MessageBoxResult rc;

            rc = MessageDialog.YesNo(
                FilesystemUILibraryResources.ReplaceInFlowTargetWarningTitle,
                FilesystemUILibraryResources.ReplaceInFlowTargetWarningMessage,
                MessageBoxResult.No);

            if (rc == MessageBoxResult.Yes)
            {
                return true;
            }

            return false;
        }

        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            // A null list counts as empty, which keeps the command disabled.
            if (wrappers == null || wrappers.Count == 0)
            {
                return false;
            }
            return true;
        }
    }
}
