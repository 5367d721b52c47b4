/*
 * Base for handlers that update the current port for selected change items or change details.
 * GetVersionablesAndChangeDetails turns the selection into ids for the UpdateCurrentPortOperation
 * a subclass builds. When that run fails, RunCompleted reports out-of-sync shares, or asks through
 * the overridable ShowMessageForUncheckedInChange about unchecked-in changes and reruns with the
 * answer. It then warns if the operation marked its target change set as spurious. The command is
 * enabled only for a non-empty selection made up entirely of change items and change details.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Xml.XPath;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations.port;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.patch;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.wpf;
using System.Windows.Input;
using com.ibm.team.filesystem.client.dilemma;

namespace com.ibm.team.filesystem.ui.handlers.port
{
    public abstract class AbstractUpdateChangeDetailHandler : AbstractPortOperationHandler
    {

        public AbstractUpdateChangeDetailHandler(DependencyObject parent, RoutedUICommand command,
            List<PCTreeItem> selection, String repositoryUrl, String workspaceId, String componentId) :
            base(parent, command, selection, repositoryUrl, workspaceId, componentId)
        {
        }

        /// <summary>
        /// Change items contribute their versionable id and change details their change detail id;
        /// other node types, and nodes whose Handle is not the expected wrapper, are skipped. For
        /// example, [item A, other node, detail D] gives [A.VersionableItemId, D.ChangeDetailId].
        /// Selection must not be null.
        /// </summary>
        protected String[] GetVersionablesAndChangeDetails()
        {
            List<String> versionableAndChangeDetails = new List<String>(Selection.Count);

            foreach (PCTreeItem node in Selection)
            {
                if (node.Type == PCTreeItemType.PORT_CHANGE_ITEM)
                {
                    PortChangeWrapper versionableChange = node.Handle as PortChangeWrapper;
                    if (versionableChange != null)
                    {
                        versionableAndChangeDetails.Add(versionableChange.VersionableItemId);
                    }
                }
                else if (node.Type == PCTreeItemType.PORT_CHANGE_DETAIL)
                {
                    ChangeDetailWrapper changeDetail = node.Handle as ChangeDetailWrapper;
                    if (changeDetail != null)
                    {
                        versionableAndChangeDetails.Add(changeDetail.ChangeDetailId);
                    }
                }
            }

            // When nothing was collected the result is null, not an empty array.
            if (versionableAndChangeDetails.Count > 0)
            {
                return versionableAndChangeDetails.ToArray();
            }

            return null;
        }

        protected bool IsOutOfSync(UpdateCurrentPatchResultDTO result)
        {
            // A null or empty share array both count as in sync.
            return (result.OutOfSyncShares != null && result.OutOfSyncShares.Length != 0);
        }

        /// <summary>
        /// Enablement follows the selection checks below.
        /// </summary>
        protected override bool EvaluateCanExecute(Object sender, CanExecuteRoutedEventArgs args)
        {
            return ValidateSelection(Selection);
        }

        /// <summary>
        /// Works on the handler's Selection property: null or empty gives false, and any node that
        /// is neither a change item nor a change detail gives false. For example, [item, detail]
        /// passes, while [item, folder] fails.
        /// </summary>
        internal override bool ValidateSelection(System.Collections.Generic.List<PCTreeItem> selection)
        {
            if (Selection == null || Selection.Count == 0)
            {
                return false;
            }
            else
            {
                foreach (PCTreeItem item in Selection)
                {
                    if (item.Type != PCTreeItemType.PORT_CHANGE_ITEM &&
                        item.Type != PCTreeItemType.PORT_CHANGE_DETAIL)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        #region OperationCommandHandler overrides
        protected override void RunCompleted(AbstractOperation operation, bool result, bool cancelled, Exception error)
        {
            // Cancelled or failed runs get the base class's standard handling.
            if (cancelled || error != null)
            {
                base.RunCompleted(operation, result, cancelled, error);
                return;
            }
            // Only an UpdateCurrentPortOperation carries the result DTO, the dilemma and the
            // spurious-target flag used here; any other operation gets base handling.
            UpdateCurrentPortOperation opWithDilemma = operation as UpdateCurrentPortOperation;
            if (opWithDilemma == null)
            {
                base.RunCompleted(operation, result, cancelled, error);
                return;
            }

            UpdateCurrentPatchResultDTO patchResult = opWithDilemma.Result;
            // Only a failed run that still returned a DTO is handled specially. In every other
            // case control goes straight to the spurious-target check, and base.RunCompleted is
            // not called.
            if (!result && patchResult != null)
            {

                // Out-of-sync shares take priority; after the warning the method returns early and
                // also skips the spurious-target check.
                if (IsOutOfSync(patchResult))
                {
                    String message = OutOfSyncDilemma.CreateMessageDetails(FilesystemUILibraryResources.CompleteCurrentPort_OutOfSyncMessage, patchResult.OutOfSyncShares);
                    ShowMessageForOutOfSync(patchResult.OutOfSyncShares, FilesystemUILibraryResources.MergeDialogTitle, message);
                    return;
                }
                else
                {
                    // "no" or "continue" means an earlier pass already recorded the user's answer,
                    // so the prompt is not repeated after a rerun.
                    String instruction = opWithDilemma.PendingChangesDilemma.Instruction.pendingChangesInstruction;

                    bool dontAskBefore = instruction.Equals("no") ||
                        instruction.Equals("continue");

                    bool pendingUpdated = false;
                    // With the default ShowMessageForUncheckedInChange returning None, no
                    // instruction is changed and nothing is rerun.
                    if (patchResult.ConfigurationsWithUncheckedInChanges != null && patchResult.ConfigurationsWithUncheckedInChanges.Length != 0 && !dontAskBefore)
                    {
                        bool isMultiple;
                        String versionableType;
                        String versionableName;
                        GetVersionableInfoFromSelection(out versionableType, out versionableName, out isMultiple);
                        MessageBoxResult dialogResult = ShowMessageForUncheckedInChange(isMultiple, versionableType, versionableName);
                        // Yes becomes "continue" and No becomes "no". Any other result leaves the
                        // instruction and pendingUpdated unchanged.
                        switch (dialogResult)
                        {
                            case MessageBoxResult.Yes:
                                opWithDilemma.PendingChangesDilemma.Instruction.pendingChangesInstruction = "continue";
                                pendingUpdated = true;
                                break;
                            case MessageBoxResult.No:
                                opWithDilemma.PendingChangesDilemma.Instruction.pendingChangesInstruction = "no";
                                pendingUpdated = true;
                                break;
                            default:
                                break;
                        }
                    }

                    if (pendingUpdated) // we need to perform the operation again with updated instructions
                    {
                        // The same operation object runs again, and its completion comes back into
                        // this method.
                        base.RunOperationWithProgressViewer(opWithDilemma);
                    }
                }
            }

            // Reached on success, on a failure without out-of-sync shares, and after a rerun has
            // been started.
            if (opWithDilemma.isTargetSpurious)
            {
                ShowMessageToDiscardTargetChangeSet();
            }
        }

        /// <summary>
        /// Subclasses override this to ask the user. Yes or No from it triggers a rerun, and any
        /// other value does not.
        /// </summary>
        protected virtual MessageBoxResult ShowMessageForUncheckedInChange(bool isMultiple, String versionableType, String versionableName)
        {
            return MessageBoxResult.None;
        }

        private void ShowMessageToDiscardTargetChangeSet()
        {
            WPFUtil.ShowModalDialog(new BasicMessageDialog(Parent, FilesystemUILibraryResources.MergeComplete_DialogTitle ,
                 FilesystemUILibraryResources.CurrentPortDetailsl_MergeCompleteWithNoOpsDialog, SystemIcons.Warning, BasicMessageDialog.OK, MessageBoxResult.OK));
        }

        /// <summary>
        /// Type and name come from the first selected node only, and isMultiple is true for more
        /// than one node. For example, three nodes led by a change detail give that detail's type
        /// and name with isMultiple true. Empty strings remain when the node's type or wrapper does
        /// not match.
        /// </summary>
        private void GetVersionableInfoFromSelection(out String versionableType, out String versionableName, out bool isMultiple)
        {
            versionableName = string.Empty;
            versionableType = string.Empty;
            isMultiple = false;

            if (Selection != null && Selection.Count > 0)
            {
                isMultiple = Selection.Count > 1;
                PCTreeItem item = Selection[0];
                if (item.Type == PCTreeItemType.PORT_CHANGE_ITEM)
                {
                    PortChangeWrapper versionableChange = item.Handle as PortChangeWrapper;
                    if (versionableChange != null)
                    {
                        versionableType = versionableChange.VersionableType;
                        versionableName = versionableChange.VersionableName;
                    }
                    return;
                }
                else if (item.Type == PCTreeItemType.PORT_CHANGE_DETAIL)
                {
                    ChangeDetailWrapper changeDetail = item.Handle as ChangeDetailWrapper;
                    if (changeDetail != null)
                    {
                        versionableType = changeDetail.VersionableType;
                        versionableName = changeDetail.VersionableName;
                    }
                }
            }
        }
        #endregion
    }// end abstract class AbstractUpdateChangeDetailHandler
}
