/*
 * Offers replace in flow target for a selection of components. Before building the operation, it
 * checks whether any selected component heads a flow-target hierarchy with subcomponents in its
 * own workspace, and chooses between two Yes/No warnings on that basis. Declining either warning
 * returns no operation. An accepted selection becomes a
 * WorkspaceUpdateByReplaceInFlowTargetOperation whose failures are handled by the base class
 * dialogs, and the command is enabled only for a non-empty selection.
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
    public class ReplaceInFlowTargetComponentHandler : ReplaceInFlowTargetHandler
    {
        private readonly List<ComponentWrapper> wrappers;

        public ReplaceInFlowTargetComponentHandler(DependencyObject parentControl, List<ComponentWrapper> wrappers)
            : base(parentControl, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.ReplaceInFlowTargetComponentCommand)
        {
            this.wrappers = wrappers;
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            // One matching component is enough to switch to the hierarchy warning, so the scan
            // stops at the first hit.
            bool compHierarchies = false;

            foreach (ComponentWrapper wrapper in wrappers)
            {
                WorkspaceWrapper wsWrapper = wrapper.WorkspaceWrapper;
               
                // Components without a workspace wrapper, or whose workspace is not described by a
                // WorkspaceSyncDTO, cannot trigger the hierarchy warning.
                if (wsWrapper != null)
                {
                    WorkspaceSyncDTO workspaceSyncDto = wsWrapper.DescribingDTO as WorkspaceSyncDTO;
                    if (workspaceSyncDto != null && CheckComponentHierarchy(workspaceSyncDto, wrapper.ComponentId))
                    {
                        compHierarchies = true;
                        break;
                    }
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

            // The component list goes in the second argument and the first is null; the workspace
            // handler passes its list the other way round.
            AbstractOperation operation = new WorkspaceUpdateByReplaceInFlowTargetOperation(null, wrappers);
            return operation;
        }

        private bool CompHierarchyConfirmReplaceInOnce()
        {
            MessageBoxResult rc;

            // No is the default button, and only an explicit Yes lets the replace go ahead.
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

        private bool CheckComponentHierarchy(WorkspaceSyncDTO workspaceSyncDto, string componentId)
        {
            // A hierarchy counts only when both its component id and its workspace id match and it
            // has at least one subcomponent; for example, an entry for the right component and
            // workspace with an empty Subcomponents array does not count.
            foreach( ComponentHierarchyDTO dto in workspaceSyncDto.FlowTargetHierarchies)
            {
                if( dto.ComponentItemId.Equals(componentId) && dto.WorkspaceItemId.Equals(workspaceSyncDto.WorkspaceItemId) &&
                    dto.Subcomponents != null && dto.Subcomponents.Length > 0)
                {
                    return true;
                }
            }

            return false;
        }

        private bool ConfirmReplaceInOnce()
        {
            MessageBoxResult rc;

            // Shows the ordinary warning, used when no selected component has a hierarchy; as with
            // the other dialog, only Yes proceeds.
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
            // A null list is treated like an empty one, so the command stays disabled.
            if (wrappers == null || wrappers.Count == 0)
            {
                return false;
            }
            return true;
        }
    }
}
