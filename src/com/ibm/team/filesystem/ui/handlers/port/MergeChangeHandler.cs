/*
 * Resolves one unresolved port conflict picked in a pending-changes tree by turning the user's
 * choice into an operation that the base handler then runs. A whole versionable change (add,
 * delete or missing item) and a single change detail (content, content type, encoding, execute
 * bit, line delimiter, move, property or symbolic link) each take their own path. Along that path
 * the item is first located in the sandbox through blocking progress-dialog runs, then a conflict
 * dialog is shown, and the result becomes an update-port action or a compare-editor operation. The
 * attemptingAutoResolve field is set while the operation is created and read again in RunCompleted
 * after it has run.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Input;

using Microsoft.Win32;

using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.client.operations.port;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rest.client.patch;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.foundation.core.io;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.ui.util;


namespace com.ibm.team.filesystem.ui.handlers.port
{
    /// <summary>
    /// Merge command for the port conflicts view. CreateOperation gathers local facts about the
    /// selected conflict and asks the user through modal dialogs. It returns null whenever there is
    /// nothing to run, for example after a cancel, after a warning-only dialog, or after another
    /// handler was started instead.
    /// </summary>
    public class MergeChangeHandler : AbstractUpdateChangeDetailHandler
    {
        /// <summary>
        /// Set to true only when a deletion conflict of kind "autoresolve" produces an auto-resolve
        /// operation. RunCompleted reads it afterwards to decide whether to warn that the automatic
        /// merge left something unresolved.
        /// </summary>
        private bool attemptingAutoResolve;

        public MergeChangeHandler(DependencyObject parent, RoutedUICommand command, List<PCTreeItem> selection, string repositoryUrl, string workspaceId, string componentId)
            : base(parent, command, selection, repositoryUrl, workspaceId, componentId)
        { }

        public override string ActionTitle
        {
            get
            {
                return FilesystemUILibraryResources.PortAction_MergeChange;
            }
        }

        protected override string ErrorMessage
        {
            get
            {
                return FilesystemUILibraryResources.PortErrorMessage_MergeChange;
            }
        }

        /// <summary>
        /// Takes the base menu item and files it under the Conflicts group with relevance 11, so it
        /// sits among the other conflict actions.
        /// </summary>
        public override ContributedMenuItem GetContributedMenuItem()
        {
            ContributedMenuItem cmi = base.GetContributedMenuItem();
            cmi.MenuGroup = MenuGroup.Conflicts;
            cmi.Relevance = 11;
            return cmi;
        }

        /// <summary>
        /// Only the first selected item is used; ValidateSelection accepts exactly one. A tree item
        /// that is neither a port change nor a change detail leaves the operation null, and
        /// RunPreCheckBeforeOperation accepts a null operation.
        /// </summary>
        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            PCTreeItem selectedNode = Selection[0];

            AbstractOperation operation = null;
            if (IsVersionableChange(selectedNode))
            {
                PortChangeWrapper portWrapper = selectedNode.Handle as PortChangeWrapper;
                operation = CreateOperationToMergeVersionableChange(portWrapper, selectedNode);
            }
            else if (IsChangeDetail(selectedNode))
            {
                ChangeDetailWrapper detailWrapper = selectedNode.Handle as ChangeDetailWrapper;
                operation = CreateOperationToMergeChangeDetail(detailWrapper, selectedNode);
            }

            // Runs after the merge dialogs have been answered, so any hidden-outgoing-changes
            // warning appears only once the user has actually chosen to compare.
            RunPreCheckBeforeOperation(operation, selectedNode);
            return operation;
        }

        /// <summary>
        /// Compare-editor operations report their failure through CompareUtility using the
        /// operation's compareResult, and this method then returns true instead of deferring to the
        /// base. Every other operation type gets the base handling.
        /// </summary>
        protected override bool HandleOperationFailure(AbstractOperation operation)
        {
            OpenChangeInCompareEditorOperation compareOp = operation as OpenChangeInCompareEditorOperation;
            if (compareOp == null)
            {
                return base.HandleOperationFailure(operation);
            }

            CompareUtility.HandleExternalCompareFailure(compareOp.compareResult);
            return true;
        }

        /// <summary>
        /// Warns only for compare-editor operations, and only when OpenChangeInCompareEditorHandler
        /// says outgoing changes would be hidden for this node. Null and update-port operations
        /// pass through silently.
        /// </summary>
        private void RunPreCheckBeforeOperation(AbstractOperation operation, PCTreeItem selectedNode)
        {
            if (operation != null)
            {
                if (operation is OpenChangeInCompareEditorOperation)
                {
                    if (OpenChangeInCompareEditorHandler.IsWarningNeededForHiddenOutgoingChange(selectedNode))
                    {
                        WarnForHiddenOutgoingChanges();
                    }
                }
            }
        }

        /// <summary>
        /// Handles a whole-versionable conflict. A null or already resolved wrapper yields null.
        /// The sandbox path is looked up without resource properties, because the add, delete and
        /// missing paths need only whether and where the item exists locally.
        /// </summary>
        private AbstractOperation CreateOperationToMergeVersionableChange(PortChangeWrapper portWrapper, PCTreeItem selectedNode)
        {
            if (portWrapper == null || portWrapper.IsResolved)
            {
                return null;
            }

            string sandbox = selectedNode.CFA;
            string versionableId = portWrapper.VersionableItemId;
            string versionableType = portWrapper.VersionableType;
            string localShareablePath;
            ResourcePropertiesDTO resourceProperties;
            GetShareableInfoInSandbox(sandbox, versionableId, versionableType, false, out localShareablePath, out resourceProperties);
            // Reset before branching, because only the auto-resolve deletion branch sets it again.
            // Without the reset, a warning from an earlier run could reappear.
            attemptingAutoResolve = false;

            // Change type is checked in this order: delete, then add, then missing item. Any other
            // kind of versionable change produces no operation, which matches what
            // ValidateSelection accepts for port change items.
            if (portWrapper.ChangeType == "delete")
            {
                return MergeResourceDeletion(portWrapper, localShareablePath, sandbox);
            }
            else if (portWrapper.ChangeType == "add")
            {
                return MergeResourceAddition(portWrapper, localShareablePath, sandbox);
            }
            else if (PortsUtil.IsItemMissing(portWrapper))
            {
                return MergeMissingResource(portWrapper, localShareablePath, sandbox);
            }

            return null;
        }

        /// <summary>
        /// Handles one detail of a versionable change. The sandbox path is resolved from the parent
        /// versionable's id and type, because details have no sandbox item of their own.
        /// </summary>
        private AbstractOperation CreateOperationToMergeChangeDetail(ChangeDetailWrapper detailWrapper, PCTreeItem selectedNode)
        {
            if (detailWrapper == null || detailWrapper.IsResolved)
            {
                return null;
            }

            string sandbox = selectedNode.CFA;
            ChangeDetailDTO changeDetail = detailWrapper.ChangeDetailDto;
            string changeDetailId = detailWrapper.ChangeDetailId;
            VersionableChangeDTO versionable = detailWrapper.Parent.VersionableChangeDto;

            // need resourceProperties only for changes related to content, encoding, line delimiter, content type, properties change
            // to identify its type and to open in compare
            bool needResourceProperties = IsPropertyRelatedChange(changeDetail);

            string versionableId = detailWrapper.Parent.VersionableItemId;
            string versionableType = detailWrapper.Parent.VersionableType;

            string localShareablePath;
            ResourcePropertiesDTO resourceProperties;
            GetShareableInfoInSandbox(sandbox, versionableId, versionableType, needResourceProperties, out localShareablePath, out resourceProperties);
            // A null path means the parent versionable was not found in the sandbox.
            // MergeMissingResource returns null unless the parent is an item-missing port, so
            // nothing runs in that case. When it does produce an operation, it runs here
            // synchronously, and null is returned so the base handler starts nothing further.
            if (localShareablePath == null)
            {
                // All (minus delete) sub conflicts dependent on a parent conflict missing. So merge the containing version able
                AbstractOperation missingResourceOperation = MergeMissingResource(detailWrapper.Parent, localShareablePath, sandbox);
                if (missingResourceOperation != null)
                {
                    RunOperation(missingResourceOperation);
                }

                return null;
            }

            // Dispatches on the runtime detail type. Each branch casts to the matching DTO and
            // hands over the change detail id as the item to resolve. A type not listed here falls
            // through to null.
            if (changeDetail is ContentChangeDetailDTO)
            {
                ContentChangeDetailDTO contentChangeDto = changeDetail as ContentChangeDetailDTO;
                return GetOperationForContentChange(contentChangeDto, versionable, changeDetailId, resourceProperties, sandbox);
            }
            else if (changeDetail is ContentTypeChangeDetailDTO)
            {
                ContentTypeChangeDetailDTO contentTypeChangeDto = changeDetail as ContentTypeChangeDetailDTO;
                return GetOperationForContentTypeChange(contentTypeChangeDto, versionable, changeDetailId, resourceProperties);
            }
            else if (changeDetail is EncodingChangeDetailDTO)
            {
                EncodingChangeDetailDTO encodingChangeDto = changeDetail as EncodingChangeDetailDTO;
                return GetOperationForEncodingChange(encodingChangeDto, versionable, changeDetailId, resourceProperties);
            }
            else if (changeDetail is ExecuteBitChangeDetailDTO)
            {
                ExecuteBitChangeDetailDTO executeChangeDto = changeDetail as ExecuteBitChangeDetailDTO;
                return GetOperationForExecuteBitChange(executeChangeDto, changeDetailId);
            }
            else if (changeDetail is LineDelimiterChangeDetailDTO)
            {
                LineDelimiterChangeDetailDTO lineDelimiterChangeDto = changeDetail as LineDelimiterChangeDetailDTO;
                return GetOperationForLineDelimiterChange(lineDelimiterChangeDto, versionable, changeDetailId, resourceProperties);
            }
            else if (changeDetail is MoveChangeDetailDTO)
            {
                MoveChangeDetailDTO moveChangeDto = changeDetail as MoveChangeDetailDTO;
                return GetOperationForMoveChange(moveChangeDto, versionable, detailWrapper, changeDetailId, localShareablePath, resourceProperties, sandbox);
            }
            else if (changeDetail is PropertyChangeDetailDTO)
            {
                PropertyChangeDetailDTO propertyChangeDto = changeDetail as PropertyChangeDetailDTO;
                return GetOperationForPropertyChange(propertyChangeDto, versionable, changeDetailId, localShareablePath, resourceProperties, sandbox);
            }
            else if (changeDetail is SymbolicLinkChangeDetailDTO)
            {
                SymbolicLinkChangeDetailDTO symlinkChangeDto = changeDetail as SymbolicLinkChangeDetailDTO;
                return GetOperationForSymbolicLinkChange(symlinkChangeDto, versionable, changeDetailId, localShareablePath, sandbox);
            }
            // This should not happen, because a change detail has certain subclass and we cannot create
            // a new subclass added after this class was written.
            return null;
        }

        #region Merge versionable change

        /// <summary>
        /// Builds the answer for an incoming deletion. When the item is absent locally, the
        /// deletion is accepted without asking. An auto-resolve kind is sent as such. A versionable
        /// with descendants gets a warning-icon dialog. A file gets a compare option. Any other
        /// type gets the plain three-button dialog.
        /// </summary>
        private AbstractOperation MergeResourceDeletion(PortChangeWrapper portWrapper, string localVersionablePath, string sandbox)
        {
            // Message dialog's content, based on the nature of proposal differs
            string dialogTitle = string.Format(FilesystemUILibraryResources.MergeVersionableChange_DeleteDialogTitle, GetPrintableVersionableType(portWrapper.VersionableType, /*startWithCaps*/true));
            string buttonYes = FilesystemUILibraryResources.MergeVersionableChange_DeleteButtonLabel;
            string buttonNo = FilesystemUILibraryResources.MergeVersionableChange_IgnoreButtonLabel;
            string buttonCancel = FilesystemUILibraryResources.CancelButtonLabel;
            string compareButton = FilesystemUILibraryResources.MergeConflictDialog_OpenCompareButton;
            string[] buttonLabels = new string[] { buttonNo, buttonYes, buttonCancel };
            string versionableId = portWrapper.VersionableItemId;
            // Nothing exists in the sandbox to delete, so the proposed deletion is accepted with
            // no dialog.
            if (string.IsNullOrEmpty(localVersionablePath))
            {
                return CreateResolveWithProposedOperation(versionableId);
            }
            else if (portWrapper.Kind == "autoresolve")
            {
                // Marks this run as an auto-resolve attempt, so that RunCompleted can check the
                // selection afterwards and warn if the attempt left anything unresolved.
                attemptingAutoResolve = true;
                return CreateAutoResolveOperation(versionableId);
            }

            else if (PortsUtil.HasDecendants(portWrapper))
            {
                string message = string.Format(FilesystemUILibraryResources.MergeVersionableChange_DeleteWithDescendantsMessage, GetPrintableVersionableType(portWrapper.VersionableType, /*startWithCaps*/false));
                // Uses the warning icon without Cancel overloading, so Cancel or closing the
                // dialog maps to null through CreateOperationBasedOnUserInput.
                MessageBoxResult result = OpenConflictDialog(dialogTitle, message, buttonLabels, SystemIcons.Warning, /*isCancelOverloaded*/false);
                return CreateOperationBasedOnUserInput(result, versionableId);
            }
            else
            {
                string message;
                if (portWrapper.VersionableType == "file")
                {
                    message = string.Format(FilesystemUILibraryResources.MergeVersionableChange_DeleteFileMessage, portWrapper.VersionableName);
                    buttonLabels = new string[] { buttonNo, buttonYes, compareButton };
                    // Cancel is overloaded as Compare here. OpenConflictDialog turns Escape into
                    // None so that closing the dialog does not open the compare editor, and None
                    // falls through every branch to the final null.
                    MessageBoxResult result = OpenConflictDialog(dialogTitle, message, buttonLabels, /*isCancelOverloaded*/true);
                    if (result == MessageBoxResult.Yes) // Delete
                    {
                        // Yes marks the conflict as resolved and keeps the local file.
                        return CreateMarkAsDoneOperation(versionableId);
                    }
                    else if (result == MessageBoxResult.No) // Ignore
                    {
                        // No accepts the proposed deletion.
                        return CreateResolveWithProposedOperation(versionableId);
                    }
                    else if (result == MessageBoxResult.Cancel) // Compare. Cancel button is overloaded as Compare button.
                    {
                        // Opens the whole versionable in the compare editor for this sandbox
                        // instead of resolving anything.
                        return GetOperationToOpenInCompareEditor(sandbox, portWrapper.VersionableChangeDto);
                    }
                }
                else
                {
                    message = string.Format(FilesystemUILibraryResources.MergeVersionableChange_DeleteMessage, GetPrintableVersionableType(portWrapper.VersionableType, /*startWithCaps*/false), portWrapper.VersionableName);
                    buttonLabels = new string[] { buttonNo, buttonYes, buttonCancel };
                    MessageBoxResult result = OpenConflictDialog(dialogTitle, message, buttonLabels);
                    // Yes marks the conflict as resolved, No resolves with proposed, and anything
                    // else gives null.
                    return CreateOperationBasedOnUserInput(result, versionableId);
                }
            }
            return null;
        }

        /// <summary>
        /// Builds the answer for an incoming addition. The cases are tried in order: the item
        /// already has a local path, it depends on its parent's resolution, its parent is missing,
        /// or neither. The last case is further split into a name conflict or a plain add.
        /// </summary>
        private AbstractOperation MergeResourceAddition(PortChangeWrapper portWrapper, string localVersionablePath, string sandbox)
        {
            // Message dialog's content, based on the nature of proposal differs
            string buttonYes = FilesystemUILibraryResources.MergeversionableChange_AddButtonLabel;
            string buttonNo = FilesystemUILibraryResources.MergeConflictDialog_OverwriteButtonLabel;
            string buttonCancel = FilesystemUILibraryResources.MergeVersionableChange_IgnoreButtonLabel;
            string CancelButton = FilesystemUILibraryResources.CancelButtonLabel;
            string compareButton = FilesystemUILibraryResources.MergeConflictDialog_OpenCompareButton;
            string changeToResolve = portWrapper.VersionableItemId;
            string versionableType = portWrapper.VersionableType;
            string versionableName = portWrapper.VersionableName;
            // A non-empty local path means the versionable being added is already present in the
            // sandbox, so the user chooses between keeping it, overwriting it and, for files only,
            // comparing.
            if (!string.IsNullOrEmpty(localVersionablePath))
            {
                // If versionable with same name exists in the location then user is asked to overwrite or ignore or cancel the conflict
                string dialogTitle = string.Format(FilesystemUILibraryResources.MergeVersionableChange_AddDialogTitle_FileAlreadyExists, GetPrintableVersionableType(versionableType, /*startWithCaps*/true));
                if (portWrapper.VersionableType == "file")
                {
                    string message = string.Format(FilesystemUILibraryResources.MergeVersionableChange_AddMessage_FileAlreadyExists, versionableName);
                    string[] buttonLabels = new string[] { buttonCancel, buttonNo, compareButton };
                    // Same Cancel-as-Compare arrangement as in the deletion dialog: Yes marks as
                    // resolved, No resolves with proposed, Cancel opens compare, and Escape (None)
                    // ends at the final null.
                    MessageBoxResult result = OpenConflictDialog(dialogTitle, message, buttonLabels, /*isCancelOverloaded*/true);
                    if (result == MessageBoxResult.Yes)
                    {
                        return CreateMarkAsDoneOperation(changeToResolve);
                    }
                    else if (result == MessageBoxResult.No)
                    {
                        return CreateResolveWithProposedOperation(changeToResolve);
                    }
                    else if (result == MessageBoxResult.Cancel) // compare is overloaded onto Cancel
                    {
                        return GetOperationToOpenInCompareEditor(sandbox, portWrapper.VersionableChangeDto);
                    }
                }
                else
                {
                    string message = string.Format(FilesystemUILibraryResources.MergeVersionableChange_AddMessage_VersionableAlreadyExists, GetPrintableVersionableType(versionableType), versionableName);
                    string[] buttonLabels = new string[] { buttonCancel, buttonNo, CancelButton };
                    MessageBoxResult result = OpenConflictDialog(dialogTitle, message, buttonLabels);
                    return CreateOperationBasedOnUserInput(result, changeToResolve);
                }
            }
            else if (PortsUtil.IsDependentOnParentResolution(portWrapper))
            {
                // Warning dialog should be shown if the versionable is added but dependent on parent resolution
                string dialogTitle = string.Format(FilesystemUILibraryResources.MergeVersionableChange_AddDialogTitle_DependsOnParent, GetPrintableVersionableType(versionableType, /*startWithCaps*/true));
                string message = string.Format(FilesystemUILibraryResources.MergeVersionableChange_AddMessage_DependsOnParent, GetPrintableVersionableType(versionableType), versionableName);
                // Only a warning is shown here; the method then reaches its final null, so the
                // user must first resolve the parent conflict.
                OpenWarningDialog(dialogTitle, message);
            }
            else if (PortsUtil.IsParentMissing(portWrapper))
            {
                // parent versionable is not available in workspace / sandbox
                string dialogTitle = string.Format(FilesystemUILibraryResources.MergeVersionableChange_AddDialogTitle_MissingParent, GetPrintableVersionableType(versionableType, /*startWithCaps*/true));
                string message = string.Format(FilesystemUILibraryResources.MergeVersionableChange_AddMessage_MissingParent, GetPrintableVersionableType(versionableType), versionableName);

                string buttonAlt = FilesystemUILibraryResources.MergeConflictDialog_SetParentButtonLabel;
                string[] buttonLabels = new string[] { buttonCancel, buttonAlt, CancelButton };
                MessageBoxResult result = OpenConflictDialog(dialogTitle, message, buttonLabels);
                // Yes adds the item as proposed. No starts SetParentFolderHandler explicitly with
                // this handler's selection, repository, workspace and component, and returns null
                // so that this handler runs nothing itself. Any other result cancels.
                switch (result)
                {
                    case MessageBoxResult.Yes: // add as is
                        return CreateResolveWithProposedOperation(changeToResolve);
                    case MessageBoxResult.No: // set parent
                        CommandHandler setParentHandler = new SetParentFolderHandler(Parent, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.SetParentFolder, Selection, RepositoryUrl, WorkspaceId, ComponentId);
                        setParentHandler.ExecuteCommandExplicitly(this);
                        return null;
                    default: // cancel
                        return null;
                }
            }
            else
            {
                // when adding a new versionable, it could also represent a name conflict
                // Show relevant dialog
                ResourcePropertiesDTO parentResource = GetParentVersionable(portWrapper.VersionableChangeDto, sandbox);
                bool isVersionableNameInUse = false;
                string conflictingSandboxPath = null;
                if (parentResource != null)
                {
                    // Candidate path for a clash on disk: the parent's full path joined with the
                    // incoming name. For a parent at C:\ws\proj and name lib, this gives
                    // C:\ws\proj\lib.
                    conflictingSandboxPath = ResilientPath.Combine(parentResource.FullPath, versionableName);
                    isVersionableNameInUse = ResilientPath.Exists(conflictingSandboxPath);
                }
                if (isVersionableNameInUse || PortsUtil.HasNameConflict(portWrapper))
                {
                    string buttonOverwrite = FilesystemUILibraryResources.MergeConflictDialog_MergeButtonLabel;
                    string dialogTitle = string.Format(FilesystemUILibraryResources.MergeVersionableChange_AddDialogTitle_NameConflict, GetPrintableVersionableType(versionableType, /*startWithCaps*/true));
                    // True only when an existing directory already occupies the name and the
                    // incoming versionable is also a folder. The dialog then offers Merge instead
                    // of Overwrite as the second button. Both choices still come back as No and
                    // are handled alike by CreateOperationBasedOnUserInput.
                    bool isMergeButtonSufficient = isVersionableNameInUse &&
                        versionableType.Equals("folder") && conflictingSandboxPath != null && Directory.Exists(conflictingSandboxPath);
                    string message = isMergeButtonSufficient
                                         ? string.Format(FilesystemUILibraryResources.MergeVersionableChange_AddFolder_NameConflict, versionableName)
                                         : string.Format(FilesystemUILibraryResources.MergeVersionableChange_AddMessage_NameConflict, GetPrintableVersionableType(versionableType), versionableName);
                
                    string[] buttonLabels = isMergeButtonSufficient ? new string[] { buttonCancel, buttonOverwrite, CancelButton } : new string[] { buttonCancel, buttonNo, CancelButton };
                    MessageBoxResult result = OpenConflictDialog(dialogTitle, message, buttonLabels);
                    return CreateOperationBasedOnUserInput(result, changeToResolve);
                }
                else
                {
                    // just an add conflict, no name conflict or dependency conflict
                    string dialogTitle = FilesystemUILibraryResources.MergeVersionableChange_AddDialogTitle;
                    string message = string.Format(FilesystemUILibraryResources.MergeVersionableChange_AddMessage, GetPrintableVersionableType(portWrapper.VersionableType), portWrapper.VersionableName);
                    string[] buttonLabels = new string[] { buttonCancel, buttonYes, CancelButton };
                    MessageBoxResult result = OpenConflictDialog(dialogTitle, message, buttonLabels);
                    return CreateOperationBasedOnUserInput(result, changeToResolve);
                }
            }
            return null;
        }

        /// <remarks>
        /// Although this method is used to merge missing/validation error, for certain scenarios it could be used to merge an unknown error. 
        /// Hence, validation is performed to make sure merge operation is valid for a missing port.
        /// </remarks>
        private AbstractOperation MergeMissingResource(PortChangeWrapper portWrapper, string localVersionablePath, string sandbox)
        {
            if (PortsUtil.IsItemMissing(portWrapper))
            {
                // Message dialog's content, based on the nature of proposal differs
                string buttonYes = FilesystemUILibraryResources.MergeversionableChange_AddButtonLabel;
                string buttonNo = FilesystemUILibraryResources.MergeConflictDialog_OverwriteButtonLabel;
                string buttonAlt = FilesystemUILibraryResources.MergeVersionableChange_IgnoreButtonLabel;
                string buttonSetParent = FilesystemUILibraryResources.MergeConflictDialog_SetParentButtonLabel;
                string buttonCancel = FilesystemUILibraryResources.CancelButtonLabel;
                string changeToResolve = portWrapper.VersionableItemId;
                string versionableType = portWrapper.VersionableType;
                string versionableName = portWrapper.VersionableName;
                // The dependency warning comes first. As in the add path, nothing is returned, and
                // the user must settle the parent conflict before this one.
                if (PortsUtil.IsDependentOnParentResolution(portWrapper))
                {
                    // warning dialog should be shown if the versionable is added but dependent on parent resolution
                    string dialogTitle = string.Format(FilesystemUILibraryResources.MergeVersionableChange_MissingItemTitle_DependsOnParent, GetPrintableVersionableType(versionableType, /*startWithCaps*/true));
                    string message = string.Format(FilesystemUILibraryResources.MergeVersionableChange_MissingItemMessage_DependsOnParent, GetPrintableVersionableType(versionableType), versionableName);
                    OpenWarningDialog(dialogTitle, message);
                }
                else if (PortsUtil.IsParentMissing(portWrapper))
                {
                    string dialogTitle = string.Format(FilesystemUILibraryResources.MergeVersionableChange_MissingItemTitle_MissingParent, GetPrintableVersionableType(versionableType, /*startWithCaps*/true));
                    string message = string.Format(FilesystemUILibraryResources.MergeVersionableChange_MissingItemMessage_MissingParent, GetPrintableVersionableType(versionableType), versionableName);
                    string[] buttonLabels = new string[] { buttonAlt, buttonSetParent, buttonCancel };
                    MessageBoxResult result = OpenConflictDialog(dialogTitle, message, buttonLabels);
                    // Yes resolves with proposed (adds as is), No hands off to
                    // SetParentFolderHandler and returns null, and anything else is treated as
                    // cancel.
                    switch (result)
                    {
                        case MessageBoxResult.Yes: // add as is
                            return CreateResolveWithProposedOperation(changeToResolve);
                        case MessageBoxResult.No: // set parent 
                            CommandHandler setParentHandler = new SetParentFolderHandler(Parent, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.SetParentFolder, Selection, RepositoryUrl, WorkspaceId, ComponentId);
                            setParentHandler.ExecuteCommandExplicitly(this);
                            return null;
                        default: // cancel
                            return null;
                    }
                }
                else
                {
                    ResourcePropertiesDTO parentResource = GetParentVersionable(portWrapper.VersionableChangeDto, sandbox);
                    bool isVersionableNameInUse = false;
                    string conflictingSandboxPath = null;
                    // Starts as the generic file-or-folder wording and is replaced by "file" or
                    // "folder" when something is found on disk at the conflicting path. It fills
                    // the fourth format slot of the name-conflict message.
                    string conflictingVersionableType = FilesystemUILibraryResources.MergeVersionableItemType_FileOrFolder;
                    if (parentResource != null)
                    {
                        conflictingSandboxPath = ResilientPath.Combine(parentResource.FullPath, versionableName);
                        isVersionableNameInUse = ResilientPath.Exists(conflictingSandboxPath);
                        // Determine if the name is used by a RTC file or folder.
                        if (File.Exists(conflictingSandboxPath))
                        {
                            conflictingVersionableType = "file";
                        }
                        else if (Directory.Exists(conflictingSandboxPath))
                        {
                            conflictingVersionableType = "folder";
                        }
                    }
                    if (isVersionableNameInUse || PortsUtil.HasNameConflict(portWrapper))
                    {
                        string buttonMerge = FilesystemUILibraryResources.MergeConflictDialog_MergeButtonLabel;
                        string dialogTitle = string.Format(FilesystemUILibraryResources.MergeVersionableChange_MissingItemTitle_NameConflict, GetPrintableVersionableType(versionableType, /*startWithCaps*/true));
                        // Same rule as in the add path: merge wording only for an incoming folder
                        // whose name is held by an existing directory. The result mapping is
                        // unchanged either way.
                        bool isMergeButtonSufficient = isVersionableNameInUse &&
                            versionableType.Equals("folder") && conflictingSandboxPath != null && Directory.Exists(conflictingSandboxPath);
                        string message = isMergeButtonSufficient
                                             ? string.Format(FilesystemUILibraryResources.MergeVersionableChange_MissingFolderMessage_NameConflict, versionableName)
                                             : string.Format(FilesystemUILibraryResources.MergeVersionableChange_MissingItemMessage_NameConflict, GetPrintableVersionableType(versionableType), versionableName, conflictingVersionableType);
                        string[] buttonLabels = isMergeButtonSufficient ? new string[] { buttonAlt, buttonMerge, buttonCancel } : new string[] { buttonAlt, buttonNo, buttonCancel };
                        MessageBoxResult result = OpenConflictDialog(dialogTitle, message, buttonLabels);
                        return CreateOperationBasedOnUserInput(result, changeToResolve);
                    }
                    else
                    {
                        // Plain missing-item case with no dependency and no name clash. Yes marks
                        // as resolved, No resolves with proposed, and anything else returns null.
                        string dialogTitle = string.Format(FilesystemUILibraryResources.MergeVersionableChange_MissingItemTitle, GetPrintableVersionableType(versionableType));
                        string message = string.Format(FilesystemUILibraryResources.MergeVersionableChange_MissingItemMessage, GetPrintableVersionableType(portWrapper.VersionableType), portWrapper.VersionableName);
                        string[] buttonLabels = new string[] { buttonAlt, buttonYes, buttonCancel };
                        MessageBoxResult result = OpenConflictDialog(dialogTitle, message, buttonLabels);
                        return CreateOperationBasedOnUserInput(result, changeToResolve);
                    }
                }
            }
            
            return null;

        }


        /// <summary>
        /// Keeps the local state and records the conflict as resolved, using the mark_as_resolved
        /// action.
        /// </summary>
        private AbstractOperation CreateMarkAsDoneOperation(string changeToResolve)
        {
            return CreateUpdatePortOperation(changeToResolve, /*.i18n_off*/"mark_as_resolved"/*i18n_on*/, true);
        }

        /// <summary>
        /// Accepts the incoming proposal for the item, using the resolve_with_proposed action.
        /// </summary>
        private AbstractOperation CreateResolveWithProposedOperation(string changeToResolve)
        {
            return CreateUpdatePortOperation(changeToResolve, /*.i18n_off*/"resolve_with_proposed"/*.i18n_on*/, true);
        }

        /// <summary>
        /// Only the autoresolve kind of deletion uses this factory, and it is always paired with
        /// setting attemptingAutoResolve.
        /// </summary>
        private AbstractOperation CreateAutoResolveOperation(string changeToResolve)
        {
            return CreateUpdatePortOperation(changeToResolve, /*.i18n_off*/"autoresolve"/*.i18n_on*/, true);
        }

        /// <summary>
        /// Every resolve path funnels through here. The single item id is wrapped in a one-element
        /// array for UpdateCurrentPortOperation, and all three callers pass force as true.
        /// </summary>
        private AbstractOperation CreateUpdatePortOperation(string changeToResolve, string action, bool force)
        {
            return new UpdateCurrentPortOperation(RepositoryUrl, WorkspaceId, ComponentId, new string[] { changeToResolve }, action) { forceOperation = force };
        }

        /// <summary>
        /// Compares the whole versionable identified by its item id and name within the given
        /// sandbox. It is used for deletions, additions and content changes.
        /// </summary>
        private AbstractOperation GetOperationToOpenInCompareEditor(string sandbox, VersionableChangeDTO versionableChange)
        {
            return new OpenChangeInCompareEditorOperation(RepositoryUrl, WorkspaceId, ComponentId, sandbox, versionableChange.VersionableItemId, versionableChange.Name);
        }

        /// <summary>
        /// Detail-level compare: the extra arguments pass true and the detail id so the compare
        /// targets that property change. Any detail that is not a property change yields null.
        /// </summary>
        private AbstractOperation GetOperationToOpenInCompareEditor(string sandbox, ChangeDetailDTO changeDetail, VersionableChangeDTO versionableChange)
        {
            if (changeDetail is PropertyChangeDetailDTO)
            {
                return new OpenChangeInCompareEditorOperation(RepositoryUrl, WorkspaceId, ComponentId, sandbox, versionableChange.VersionableItemId, versionableChange.Name, true, changeDetail.Id);
            }
            return null;
        }
        #endregion

        #region Merge change detail

        /// <summary>
        /// Binary or executable content gets a dialog, because a text compare may not help there.
        /// Yes opens compare, with an extra warning if the resource is ignored. No resolves with
        /// proposed. Anything else returns null. Text content opens compare directly, after the
        /// same ignored-resource warning.
        /// </summary>
        private AbstractOperation GetOperationForContentChange(ContentChangeDetailDTO contentChangeDto, VersionableChangeDTO versionable, string changeToResolve, ResourcePropertiesDTO resourceProperties, string sandbox)
        {
            if (resourceProperties != null) // If resourceProperties are null, it indicates versionable is missing / deleted and hence not checking for content-type / executable, and proceeding to compare editor
            {
                FilePropertiesDTO resourceFileInfo = resourceProperties.FileProperties;

                // Executable files count as non-text even when their content type is text. A null
                // or empty content type also counts as non-text through IsText.
                if (resourceFileInfo.Executable || !IsText(resourceFileInfo.ContentType))
                {
                    // versionable is not text
                    string dialogTitle = FilesystemUILibraryResources.ContentNotTextTitle;
                    string message = string.Format(FilesystemUILibraryResources.ContentNotTextMessage, versionable.Name);
                    string[] buttonLabels = new string[] { FilesystemUILibraryResources.MergeConflictDialog_OpenCompareButton, FilesystemUILibraryResources.MergeConflictDialog_OverwriteButtonLabel, FilesystemUILibraryResources.CancelButtonLabel };
                    MessageBoxResult result = OpenConflictDialog(dialogTitle, message, buttonLabels);
                    if (result == System.Windows.MessageBoxResult.Yes) // Compare
                    {
                        if (resourceProperties.Ignored)
                        {
                            WarnForIgnoredResource(versionable.Name);
                        }
                        return GetOperationToOpenInCompareEditor(sandbox, versionable);
                    }
                    else if (result == System.Windows.MessageBoxResult.No) // Ignore
                    {
                        return CreateResolveWithProposedOperation(changeToResolve);
                    }
                    return null;
                }
                else if (resourceProperties.Ignored)
                {
                    WarnForIgnoredResource(versionable.Name);
                }
            }
            return GetOperationToOpenInCompareEditor(sandbox, versionable);
        }

        /// <summary>
        /// If the local content type already equals either side of the change, the conflict is
        /// resolved with the proposal without asking. Example: before text/plain, after text/html,
        /// local text/html leads straight to resolve-with-proposed. Otherwise the default dialog is
        /// shown, where Yes marks as done, No resolves with proposed, and anything else returns
        /// null.
        /// </summary>
        private AbstractOperation GetOperationForContentTypeChange(ContentTypeChangeDetailDTO contentTypeDto, VersionableChangeDTO versionable, string changeToResolve, ResourcePropertiesDTO resourceProperties)
        {
            string contentType = resourceProperties.FileProperties.ContentType;
            string beforeContentType = contentTypeDto.BeforeContentType;
            string afterContentType = contentTypeDto.AfterContentType;
            if (beforeContentType.Equals(contentType) || afterContentType.Equals(contentType))
            {
                return CreateResolveWithProposedOperation(changeToResolve);
            }
            else
            {
                string dialogTitle = FilesystemUILibraryResources.MergeConflictDialogTitle_ContentTypeChange;
                string message = string.Format(FilesystemUILibraryResources.MergeConflictDialogMessage_ContentTypeChange,
                                               GetPrintableVersionableType(versionable.VersionableType),
                                               versionable.Name, beforeContentType, afterContentType, contentType);
                MessageBoxResult result = OpenConflictDialog(dialogTitle, message);
                if (result == System.Windows.MessageBoxResult.Yes)
                {
                    return CreateMarkAsDoneOperation(changeToResolve);
                }
                else if (result == System.Windows.MessageBoxResult.No)
                {
                    return CreateResolveWithProposedOperation(changeToResolve);
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Same pattern as the content-type case, applied to character encoding. Example: before
        /// UTF-8, after UTF-16, local UTF-8 is resolved silently. A local encoding matching neither
        /// side brings up the three-choice dialog.
        /// </summary>
        private AbstractOperation GetOperationForEncodingChange(EncodingChangeDetailDTO encodingChangeDto, VersionableChangeDTO versionable, string changeToResolve, ResourcePropertiesDTO resourceProperties)
        {
            string encoding = resourceProperties.FileProperties.Encoding;
            string beforeEncoding = encodingChangeDto.BeforeCharacterEncoding;
            string afterEncoding = encodingChangeDto.AfterCharacterEncoding;
            if (beforeEncoding.Equals(encoding) || afterEncoding.Equals(encoding))
            {
                return CreateResolveWithProposedOperation(changeToResolve);
            }
            else
            {
                string dialogTitle = FilesystemUILibraryResources.MergeConflictDialogTitle_EncodingChange;
                string message = string.Format(FilesystemUILibraryResources.MergeConflictDialogMessage_EncodingChange,
                                               GetPrintableVersionableType(versionable.VersionableType),
                                               versionable.Name, beforeEncoding, afterEncoding, encoding);
                MessageBoxResult result = OpenConflictDialog(dialogTitle, message);
                if (result == System.Windows.MessageBoxResult.Yes)
                {
                    return CreateMarkAsDoneOperation(changeToResolve);
                }
                else if (result == System.Windows.MessageBoxResult.No)
                {
                    return CreateResolveWithProposedOperation(changeToResolve);
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Execute-bit details are always resolved with the proposal, with no check of the local
        /// file and no dialog.
        /// </summary>
        private AbstractOperation GetOperationForExecuteBitChange(ExecuteBitChangeDetailDTO executeBitChangeDto, string changeToResolve)
        {
            return CreateResolveWithProposedOperation(changeToResolve);
        }

        /// <summary>
        /// Same before/after/local comparison as for encoding, using the line delimiter from the
        /// local file properties. A match on either side resolves silently; otherwise the user
        /// chooses.
        /// </summary>
        private AbstractOperation GetOperationForLineDelimiterChange(LineDelimiterChangeDetailDTO lineDelimiterChangeDto, VersionableChangeDTO versionable, string changeToResolve, ResourcePropertiesDTO resourceProperties)
        {
            string lineDelimiter = resourceProperties.FileProperties.LineDelimiter;
            string beforeLineDelimiter = lineDelimiterChangeDto.BeforeLineDelimiter;
            string afterLineDelimiter = lineDelimiterChangeDto.AfterLineDelimiter;
            if (beforeLineDelimiter.Equals(lineDelimiter) || afterLineDelimiter.Equals(lineDelimiter))
            {
                return CreateResolveWithProposedOperation(changeToResolve);
            }
            else
            {
                string dialogTitle = FilesystemUILibraryResources.MergeConflictDialogTitle_LineDelimiterChange;
                string message = string.Format(FilesystemUILibraryResources.MergeConflictDialogMessage_LineDelimiterChange,
                                               GetPrintableVersionableType(versionable.VersionableType),
                                               versionable.Name, beforeLineDelimiter, afterLineDelimiter, lineDelimiter);
                MessageBoxResult result = OpenConflictDialog(dialogTitle, message);
                if (result == System.Windows.MessageBoxResult.Yes)
                {
                    return CreateMarkAsDoneOperation(changeToResolve);
                }
                else if (result == System.Windows.MessageBoxResult.No)
                {
                    return CreateResolveWithProposedOperation(changeToResolve);
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// May show up to two dialogs before the compare. The first asks for confirmation whenever
        /// the versionable is still unresolved in the sync view. The second, for property deletions
        /// only, lets the user remove the property directly. Only after both does it open the
        /// property compare.
        /// </summary>
        private AbstractOperation GetOperationForPropertyChange(PropertyChangeDetailDTO propertyChangeDto, VersionableChangeDTO versionable, string changeToResolve, string localShareablePath, ResourcePropertiesDTO resourceProperties, string sandbox)
        {
            // SyncView DTO will be available even when there are no unresolved changes, so the DTO cannot be null.
            SyncViewDTO syncView = SyncCache.Instance.GetSyncView();
            string parentPath = ResilientPath.GetDirectoryName(localShareablePath);

            // The parent directory of the local path is passed with the workspace, component and
            // item ids, so PortsUtil can look the versionable up in the cached sync view.
            if (PortsUtil.CheckIfVersionableIsUnresolved(syncView, WorkspaceId, ComponentId, versionable.VersionableItemId, parentPath))
            {
                // Show new pop up for confirmation - to be shown in all cases even in delete case.
                string dialogTitle = FilesystemUILibraryResources.MergeConflictDialogTitle_PropertyChange_ConfirmCheckin;
                string message = string.Format(FilesystemUILibraryResources.MergeConflictDialogMessage_PropertyChange_ConfirmCheckinText, GetPrintableVersionableType(versionable.VersionableType), versionable.Name);
                string continueButtonLabel = FilesystemUILibraryResources.MergeConflictDialog_PropertyChange_ContinueButtonLabel;
                string cancelButtonLabel = FilesystemUILibraryResources.CancelButtonLabel;

                string[] buttonLabels = new string[] { continueButtonLabel, cancelButtonLabel };

                BasicMessageDialog dialog = new BasicMessageDialog(
                        this.Parent,
                        dialogTitle,
                        message,
                        SystemIcons.Question,
                        BasicMessageDialog.OK_Cancel, MessageBoxResult.Cancel,
                        buttonLabels
                );
                WPFUtil.ShowModalDialog(dialog);

                // Any result other than OK, including closing the dialog, stops here without an
                // operation.
                if (dialog.Result != MessageBoxResult.OK)
                {
                    return null;
                }
            }

            if (propertyChangeDto.Type == /*.i18n_off*/"delete"/*.i18n_on*/)
            {
                string dialogTitle = FilesystemUILibraryResources.MergeConflictDialogTitle_PropertyDeletion;
                string message = string.Format(FilesystemUILibraryResources.MergeConflictDialogMessage_PropertyDeletionDialogDescription, propertyChangeDto.PropertyName);

                string openCompareButtonLabel = FilesystemUILibraryResources.MergeConflictDialog_OpenCompareButton;
                string removePropertyButtonLabel = FilesystemUILibraryResources.MergeConflictDialog_RemovePropertyButton;
                string cancelButtonLabel = FilesystemUILibraryResources.CancelButtonLabel;

                string[] buttonLabels = new string[] 
                    { openCompareButtonLabel, removePropertyButtonLabel, cancelButtonLabel };

                MessageBoxResult result = OpenConflictDialog(dialogTitle, message, buttonLabels);
                // No removes the property by accepting the proposal. Yes falls through to the
                // compare editor. Anything else, such as Cancel or None, returns null.
                if (result == MessageBoxResult.No) // Remove Property
                {
                    return CreateResolveWithProposedOperation(changeToResolve);
                }
                else if (result != MessageBoxResult.Yes) // Cancel
                {
                    return null;
                }
            }
            if (resourceProperties != null && resourceProperties.Ignored)
            {
                WarnForIgnoredResource(versionable.Name);
            }
            return GetOperationToOpenInCompareEditor(sandbox, propertyChangeDto, versionable);
        }

        /// <summary>
        /// The local path must currently be a symbolic link. If it is not, a missing-shareable
        /// warning is shown and nothing runs.
        /// </summary>
        private AbstractOperation GetOperationForSymbolicLinkChange(SymbolicLinkChangeDetailDTO symlinkChangeDto, VersionableChangeDTO versionable, string changeToResolve, string localShareablePath, string sandbox)
        {
            if (!SymbolicLinkUtil.IsPathSymlink(localShareablePath))
            {
                string changeType = GetChangeType(symlinkChangeDto);
                OpenMissingShareableDialog(versionable, changeType);
                return null;
            }

            string targetPath = SymbolicLinkUtil.FindTargetForSymlink(localShareablePath);
            string beforeTarget = symlinkChangeDto.BeforeTarget;
            string afterTarget = symlinkChangeDto.AfterTarget;
            // Either target missing from the change makes a comparison impossible, so the case is
            // only traced at Info level and no operation is produced.
            if(beforeTarget == null || afterTarget == null)
            {
                RTCTrace.Msg(TraceLevel.Info, "Merge for the symlink " + localShareablePath + " failed. beforeTarget=" + beforeTarget + ", afterTarget=" + afterTarget);
                return null;
            }
            // The current link target is compared with both sides. Example: before ../a, after
            // ../b, and the local link points to ../b; this resolves with proposed silently. A
            // third target brings up the choice dialog.
            if (beforeTarget.Equals(targetPath) || afterTarget.Equals(targetPath))
            {
                return CreateResolveWithProposedOperation(changeToResolve);
            }
            else
            {
                string dialogTitle = FilesystemUILibraryResources.MergeConflictDialogTitle_SymlinkChange;
                string message = string.Format(FilesystemUILibraryResources.MergeConflictDialogMessage_SymlinkChange,
                                               GetPrintableVersionableType(versionable.VersionableType),
                                               versionable.Name, beforeTarget, afterTarget, targetPath);
                MessageBoxResult result = OpenConflictDialog(dialogTitle, message);
                if (result == System.Windows.MessageBoxResult.Yes)
                {
                    return CreateMarkAsDoneOperation(changeToResolve);
                }
                else if (result == System.Windows.MessageBoxResult.No)
                {
                    return CreateResolveWithProposedOperation(changeToResolve);
                }
                else
                {
                    return null;
                }
            }
        }

        // MoveChange may be rename or actually a move; conditional checks added to handle move and/or rename vs. modifiRename but not modifiMove
        private AbstractOperation GetOperationForMoveChange(MoveChangeDetailDTO moveChangeDto, VersionableChangeDTO versionable, ChangeDetailWrapper detailWrapper, string changeToResolve, string localShareablePath, ResourcePropertiesDTO resourceProperties, string sandbox)
        {
            string fileName = ResilientPath.GetFileName(localShareablePath);
            string currentName = versionable.Name;
            string beforeName = moveChangeDto.BeforeName;
            string afterName = moveChangeDto.AfterName;
            if (IsRename(moveChangeDto) && !IsMove(moveChangeDto))
            {
                // renaming problem
                if (!afterName.Equals(fileName))
                {
                    string afterSandboxPath = null;
                    if (localShareablePath != null)
                    {
                        string afterPath = ResilientPath.Combine(ResilientPath.GetDirectoryName(localShareablePath), afterName);
                        afterSandboxPath = ResilientPath.Combine(sandbox, afterPath);
                    }

                    // Something already sits at the rename target. Yes marks as done, No
                    // overwrites by resolving with proposed, and anything else returns null.
                    if (ResilientPath.Exists(afterSandboxPath))
                    {
                        string dialogTitle = FilesystemUILibraryResources.MergeAction_RenameConflictDialogTitle;
                        string message = string.Format(FilesystemUILibraryResources.MergeAction_RenameConflictMessage,
                                                       GetPrintableVersionableType(versionable.VersionableType),
                                                       versionable.Name, afterName);
                        string[] buttonLabels = new string[] { FilesystemUILibraryResources.MergeConflictDialog_MarkAsDoneButtonLabel, FilesystemUILibraryResources.MergeConflictDialog_OverwriteButtonLabel, FilesystemUILibraryResources.CancelButtonLabel };
                        MessageBoxResult result = OpenConflictDialog(dialogTitle, message, buttonLabels);
                        if (result == System.Windows.MessageBoxResult.Yes)
                        {
                            return CreateMarkAsDoneOperation(changeToResolve);
                        }
                        else if (result == System.Windows.MessageBoxResult.No)
                        {
                            return CreateResolveWithProposedOperation(changeToResolve);
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
                // Example: before a.txt, after b.txt, local a.txt, and no b.txt on disk. The clash
                // check finds nothing, the before name matches here, and the detail is resolved
                // with the proposal.
                if (beforeName.Equals(fileName) || afterName.Equals(fileName))
                {
                    return CreateResolveWithProposedOperation(changeToResolve);
                }
                else
                {
                    string dialogTitle = FilesystemUILibraryResources.MergeConflictDialogTitle_RenameConflict;
                    string message = string.Format(FilesystemUILibraryResources.MergeConflictDialogMessage_RenameConflict,
                                                   GetPrintableVersionableType(versionable.VersionableType),
                                                   versionable.Name, moveChangeDto.BeforeName,
                                                   moveChangeDto.AfterName, fileName);
                    MessageBoxResult result = OpenConflictDialog(dialogTitle, message);
                    if (result == System.Windows.MessageBoxResult.Yes)
                    {
                        return CreateMarkAsDoneOperation(changeToResolve);
                    }
                    else if (result == System.Windows.MessageBoxResult.No)
                    {
                        return CreateResolveWithProposedOperation(changeToResolve);
                    }
                    else
                    {
                        return null;
                    }
                }
            }
            else if (IsMove(moveChangeDto))
            {
                // Parent item id of the local copy, looked up from the local path. It is null for
                // an empty path or for a parent outside the sandbox, and it is compared further
                // down with the move's before and after parent ids.
                string parentVersionableId = GetParentVersionableId(localShareablePath, sandbox, resourceProperties);
                string beforeParentVersionableId = moveChangeDto.BeforeParentId;
                string afterParentVersionableId = moveChangeDto.AfterParentId;
                string afterParentPath = FindShareableInSandbox(sandbox, afterParentVersionableId);
                // The move target folder could not be found in the sandbox or is not a directory.
                // The user is either told to resolve the target conflict first or offered
                // mark-as-done and set-parent.
                if (string.IsNullOrEmpty(afterParentPath) ||
                    !Directory.Exists(afterParentPath))
                {
                    if (PortsUtil.IsDependentOnMoveTargetResolution(detailWrapper.Parent))
                    {
                        string dialogTitle = FilesystemUILibraryResources.MergeConflictDialogTitle_DependsOnTargetResolution;
                        string message = FilesystemUILibraryResources.MergeConflictDialogMessage_DependsOnTargetResolution;
                        OpenWarningDialog(dialogTitle, message);
                        return null;
                    }
                    else
                    {
                        string dialogTitle = FilesystemUILibraryResources.MergeConflictDialogTitle_MoveTargetMissing;
                        string message = string.Format(FilesystemUILibraryResources.MergeConflictDialogMessage_MoveTargetMissingBasicMessage, GetPrintableVersionableType(versionable.VersionableType), versionable.Name);
                        // The message gains the target folder path when the change carries a path
                        // hint or the after parent can be found, and keeps the basic wording
                        // otherwise.
                        string afterParentPathHint = GetAfterParentPath(moveChangeDto, sandbox, currentName, /*includeVersionableName*/false);
                        if (afterParentPathHint != null)
                        {
                            message = string.Format(FilesystemUILibraryResources.MergeConflictDialogMessage_MoveTargetMissingAdvancedMessage, GetPrintableVersionableType(versionable.VersionableType), versionable.Name, afterParentPathHint);
                        }
                        string[] buttonLabels = new string[] { FilesystemUILibraryResources.MergeConflictDialog_MarkAsDoneButtonLabel, FilesystemUILibraryResources.MergeConflictDialog_SetParentButtonLabel, FilesystemUILibraryResources.CancelButtonLabel };
                        MessageBoxResult result = OpenConflictDialog(dialogTitle, message, buttonLabels);
                        if (result == System.Windows.MessageBoxResult.Yes) // Mark As Done could rename or move versionable but not both
                        {
                            return CreateMarkAsDoneOperation(changeToResolve);
                        }
                        else if (result == System.Windows.MessageBoxResult.No) // Set Parent
                        {
                            CommandHandler setParentHandler = new SetParentFolderHandler(Parent, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.SetParentFolder, Selection, RepositoryUrl, WorkspaceId, ComponentId);
                            setParentHandler.ExecuteCommandExplicitly(this);
                            return null;
                        }
                        else // Cancel
                        {
                            return null;
                        }
                    }
                }
                else
                {
                    // Expected destination inside the target folder. When the detail is also a
                    // rename, the versionable's current name is used; for a pure move, the
                    // detail's after name is used.
                    string afterParentVersionableSandboxPath = IsRename(moveChangeDto) ? ResilientPath.Combine(afterParentPath, currentName) : ResilientPath.Combine(afterParentPath, moveChangeDto.AfterName);
                    if (File.Exists(afterParentVersionableSandboxPath)
                        || Directory.Exists(afterParentVersionableSandboxPath))
                    {
                        // Whichever entry occupies the destination decides whether the message
                        // says file or folder. If the target path hint cannot be worked out, the
                        // missing-folder decorator text stands in for it.
                        string type = File.Exists(afterParentVersionableSandboxPath) ? "file" : "folder";
                        string afterParentPathHint = GetAfterParentPath(moveChangeDto, sandbox, currentName, /*includeVersionableName*/false) ?? FilesystemUILibraryResources.DecoratorText_MissingFolder;
                        string dialogTitle = FilesystemUILibraryResources.MergeConflictDialogTitle_MovConflictDialog;
                        string message = string.Format(FilesystemUILibraryResources.MergeConflictDialogMessage_MoveConflictDialog,
                                                       type, currentName, afterParentPathHint);
                        string[] buttonLabels = new string[] { FilesystemUILibraryResources.MergeConflictDialog_MarkAsDoneButtonLabel, FilesystemUILibraryResources.MergeConflictDialog_OverwriteButtonLabel, FilesystemUILibraryResources.CancelButtonLabel };
                        MessageBoxResult result = OpenConflictDialog(dialogTitle, message, buttonLabels);
                        if (result == System.Windows.MessageBoxResult.Yes) // Mark As Done could rename or move versionable but not both
                        {
                            return CreateMarkAsDoneOperation(changeToResolve);
                        }
                        else if (result == System.Windows.MessageBoxResult.No)
                        {
                            return CreateResolveWithProposedOperation(changeToResolve);
                        }
                        else // Cancel
                        {
                            return null;
                        }
                    }
                    else if (beforeParentVersionableId.Equals(parentVersionableId) || afterParentVersionableId.Equals(parentVersionableId))
                    {
                        return CreateResolveWithProposedOperation(changeToResolve);
                    }
                    else
                    {
                        // Neither parent matches. The dialog shows the before and after locations
                        // including the name, together with the current local path.
                        string before = localShareablePath;
                        string beforeParentPathHint = GetBeforeParentPath(moveChangeDto, sandbox, currentName, /*includeVersionableName*/true);
                        string afterParentPathHint = GetAfterParentPath(moveChangeDto, sandbox, currentName, /*includeVersionableName*/true);

                        string dialogTitle = FilesystemUILibraryResources.MergeAction_MoveDialogTitle;
                        string message = string.Format(FilesystemUILibraryResources.MergeAction_MoveDialogMessage,
                                                       GetPrintableVersionableType(versionable.VersionableType),
                                                       currentName, beforeParentPathHint, afterParentPathHint, before);
                        MessageBoxResult result = OpenConflictDialog(dialogTitle, message);
                        if (result == System.Windows.MessageBoxResult.Yes)
                        {
                            return CreateMarkAsDoneOperation(changeToResolve);
                        }
                        else if (result == System.Windows.MessageBoxResult.No)
                        {
                            return CreateResolveWithProposedOperation(changeToResolve);
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Shared mapping for three-choice dialogs: Yes marks the conflict resolved, No resolves
        /// with proposed, and Cancel or None (closed dialog) yields null.
        /// </summary>
        private AbstractOperation CreateOperationBasedOnUserInput(MessageBoxResult input, string changeToResolve)
        {
            switch (input)
            {
                case MessageBoxResult.Yes:
                    return CreateMarkAsDoneOperation(changeToResolve);

                case MessageBoxResult.No:
                    return CreateResolveWithProposedOperation(changeToResolve);

                default:
                    break;
            }
            return null;
        }

        /// <summary>
        /// Tells the user the local item needed for this kind of change was not found. The
        /// change-type text, printable versionable type and name fill the message.
        /// </summary>
        private void OpenMissingShareableDialog(VersionableChangeDTO versionable, string changeType)
        {
            string dialogTitle = FilesystemUILibraryResources.MergeAction_MissingFileDialogTitle;
            string message = string.Format(FilesystemUILibraryResources.MergeAction_MissingFileMessage, changeType, GetPrintableVersionableType(versionable.VersionableType), versionable.Name);
            OpenWarningDialog(dialogTitle, message);
        }

        /// <summary>
        /// Modal dialog with only an OK button and the exclamation icon. It returns nothing, so
        /// callers continue or return null after it closes.
        /// </summary>
        private void OpenWarningDialog(string title, string message)
        {
            WPFUtil.ShowModalDialog(new BasicMessageDialog(
                                    this.Parent,
                                    title,
                                    message,
                                    SystemIcons.Exclamation,
                                    BasicMessageDialog.OK,
                                    MessageBoxResult.OK
                            ));
        }

        /// <summary>
        /// Default button set. The three labels line up with Yes, No and Cancel, which is how
        /// callers of this overload read the result: mark as done, resolve with proposed, cancel.
        /// </summary>
        private MessageBoxResult OpenConflictDialog(string title, string message)
        {
            string[] buttonLabels = new string[] { FilesystemUILibraryResources.MergeConflictDialog_MarkAsDoneButtonLabel, FilesystemUILibraryResources.MergeConflictDialog_ResolveWithProposedButtonLabel, FilesystemUILibraryResources.CancelButtonLabel };
            return OpenConflictDialog(title, message, buttonLabels);
        }

        private MessageBoxResult OpenConflictDialog(string title, string message, string[] buttonLabels)
        {
            return OpenConflictDialog(title, message, buttonLabels, SystemIcons.Question, /*isCancelOverloaded*/false);
        }

        private MessageBoxResult OpenConflictDialog(string title, string message, string[] buttonLabels, bool isCancelOverloaded)
        {
            return OpenConflictDialog(title, message, buttonLabels, SystemIcons.Question, isCancelOverloaded);
        }
        /// <summary>
        /// To open dialog in conflict which replicates closing of dialog by X or Esc button by returning MessageBoxResult.None
        /// </summary>
        private MessageBoxResult OpenConflictDialog(string title, string message, string[] buttonLabels, System.Drawing.Icon icon, bool isCancelOverloaded)
        {
            // Cancel doesn't have separate button in conflict dialog
            bool isEscapePressed = false;
            BasicMessageDialog dialog = new BasicMessageDialog(this.Parent, title, message, icon, BasicMessageDialog.Yes_No_Cancel, MessageBoxResult.None, buttonLabels);
            if (isCancelOverloaded)
            {
                // The lambda captures isEscapePressed, so the key handler can tell the code after
                // the modal dialog that Escape closed it.
                dialog.KeyDown += (sender, args) =>
                {
                    if (sender is BasicMessageDialog && args.Key == Key.Escape)
                    {
                        isEscapePressed = true;
                    }
                };
            }

            WPFUtil.ShowModalDialog(dialog);

            MessageBoxResult result = dialog.Result;
            // With Cancel standing in for Compare, an Escape close would otherwise come back as
            // Cancel and open the compare editor. Turning it into None makes callers fall through
            // to their null return.
            if (isCancelOverloaded && isEscapePressed && result == MessageBoxResult.Cancel)
            {
                // Cancel was got hacked (overloaded) with compare so equation X (Escape) button = Cancel doesn't stand anymore
                result = MessageBoxResult.None;
            }
            return result;
        }

        private void WarnForFailedAutoResolveAttempt()
        {
            string title = FilesystemUILibraryResources.PortAction_AutoMergeDialogTitle;
            string message = FilesystemUILibraryResources.PortAction_FailedAutoMergeMessage;
            WPFUtil.ShowModalDialog(new BasicMessageDialog(this.Parent, title, message, SystemIcons.Warning, BasicMessageDialog.OK, MessageBoxResult.OK));
        }

        private void WarnForIgnoredResource(string versionableName)
        {
            string dialogTitle = FilesystemUILibraryResources.MergeChangeAction_IgnoredResourceTitle;
            string message = string.Format(FilesystemUILibraryResources.MergeChangeAction_IgnoredResourceMessage, versionableName);
            OpenWarningDialog(dialogTitle, message);
        }

        private void WarnForHiddenOutgoingChanges()
        {
            string dialogTitle = FilesystemUILibraryResources.OpenInCompareEditor_HidingOutgoingChangesTitle;
            string message = FilesystemUILibraryResources.OpenInCompareEditor_HidingOutgoingChangesMessage;
            BasicMessageDialog dialog = new BasicMessageDialog(this.Parent, dialogTitle, message, SystemIcons.Warning, BasicMessageDialog.OK, MessageBoxResult.OK);
            // ShowDialogWithRememberDecision receives the dialog together with a fixed decision
            // key.
            ShowDialogWithRememberDecision(dialog, /*.i18n_off*/"compare_change_hide_warning_outgoing_changes_hidded"/*.i18n_on*/);
        }

        /// <summary>
        /// The base completion handling runs first. The auto-resolve warning follows only when this
        /// run was an auto-resolve attempt and the selection still holds an unresolved port change
        /// or detail.
        /// </summary>
        protected override void RunCompleted(AbstractOperation operation, bool result, bool cancelled, Exception error)
        {
            base.RunCompleted(operation, result, cancelled, error);

            if (attemptingAutoResolve && this.FailedToAutoResolve())
            {
                WarnForFailedAutoResolveAttempt();
            }
        }

        #endregion

        /// <summary>
        /// Checks if any change in the selection indicates a failure to auto resolve
        /// </summary>
        private bool FailedToAutoResolve()
        {
            if (Selection == null || Selection.Count < 1)
            {
                return false;
            }
            foreach (PCTreeItem item in Selection)
            {
                if (item.Type == PCTreeItemType.PORT_CHANGE_ITEM)
                {
                    PortChangeWrapper portWrapper = item.Handle as PortChangeWrapper;
                    if (portWrapper == null || portWrapper.IsResolved) continue;
                    return true;
                }
                else if (item.Type == PCTreeItemType.PORT_CHANGE_DETAIL)
                {
                    ChangeDetailWrapper detailWrapper = item.Handle as ChangeDetailWrapper;
                    if (detailWrapper != null && !detailWrapper.IsResolved)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Decides whether GetShareableInfoInSandbox also loads resource properties. These five
        /// detail types are the ones whose handlers read the file properties or the ignored flag.
        /// </summary>
        private bool IsPropertyRelatedChange(ChangeDetailDTO changeDetailDto)
        {
            return changeDetailDto is ContentChangeDetailDTO
                   || changeDetailDto is PropertyChangeDetailDTO
                   || changeDetailDto is ContentTypeChangeDetailDTO
                   || changeDetailDto is EncodingChangeDetailDTO
                   || changeDetailDto is LineDelimiterChangeDetailDTO;
        }

        /// <summary>
        /// Maps a detail type to its display label for the missing-shareable warning. A type with
        /// no matching branch returns string.Empty.
        /// </summary>
        private string GetChangeType(ChangeDetailDTO changeDetailDto)
        {
            if (changeDetailDto is PropertyChangeDetailDTO)
            {
                return FilesystemUILibraryResources.ChangeType_PropertyChange;
            }
            else if (changeDetailDto is EncodingChangeDetailDTO)
            {
                return FilesystemUILibraryResources.ChangeType_EncodingChange;
            }
            else if (changeDetailDto is ContentTypeChangeDetailDTO)
            {
                return FilesystemUILibraryResources.ChangeType_ContentTypeChange;
            }
            else if (changeDetailDto is ExecuteBitChangeDetailDTO)
            {
                return FilesystemUILibraryResources.ChangeType_ExecuteBitChange;
            }
            else if (changeDetailDto is LineDelimiterChangeDetailDTO)
            {
                return FilesystemUILibraryResources.ChangeType_LineDelimiterChange;
            }
            else if (changeDetailDto is MoveChangeDetailDTO)
            {
                return FilesystemUILibraryResources.ChangeType_MoveChange;
            }
            else if (changeDetailDto is ContentChangeDetailDTO)
            {
                return FilesystemUILibraryResources.ChangeType_ContentChange;
            }
            return string.Empty;
        }

        private string GetPrintableVersionableType(string versionableType)
        {
            return GetPrintableVersionableType(versionableType, false);
        }

        /// <summary>
        /// Produces the English word used in dialog text. For example, symbolic_link with
        /// startWithCaps true gives "Symbolic link", and any unrecognised type is shown as a file.
        /// </summary>
        private string GetPrintableVersionableType(string versionableType, bool startWithCaps)
        {
            switch (versionableType)
            {
                case "file":
                    return startWithCaps ? "File" : "file";
                case "folder":
                    return startWithCaps ? "Folder" : "folder";
                case "symbolic_link":
                    return startWithCaps ? "Symbolic link" : "symbolic link";
                default:
                    return startWithCaps ? "File" : "file";
            }
        }

        /// <summary>
        /// Runs on a blocking progress dialog, so the caller waits for the outputs. Of the 10 work
        /// units, 5 go to locating the item and 5 to reading properties. Both results are captured
        /// by the delegate's closure, and the completion callback does nothing, so each output
        /// stays null unless the work delegate assigned it.
        /// </summary>
        private void GetShareableInfoInSandbox(string sandbox, string versionableId, string versionableType, bool needResourceProperties, out string localShareablePath, out ResourcePropertiesDTO resourcePropertiesDto)
        {
            string resultShareablePath = null;
            ResourcePropertiesDTO resultPropertiesDto = null;

            OperationRunner<object, object> operationRunner = new OperationRunner<object, object>(new ProgressMonitorDialog(this.Parent, FilesystemUILibraryResources.MergeAction_ProgressDialogTitle))
                                                              {
                                                                  IsBlocking = true
                                                              };

            operationRunner.Run(
                    delegate(object input, IProgressMonitor monitor)
                    {
                        monitor.BeginWork(FilesystemUILibraryResources.MergeProgressMessage, 10);
                        // Find sandbox path for the shareable item with the given versionable id
                        resultShareablePath = FilesystemClient.DefaultInstance.FindShareableInSandbox(sandbox,
                                                                                                      RepositoryUrl,
                                                                                                      WorkspaceId,
                                                                                                      ComponentId,
                                                                                                      versionableId,
                                                                                                      versionableType,
                                                                                                      new SubProgressMonitor(monitor, 5));

                        // Get resource properties
                        if (resultShareablePath != null & needResourceProperties)
                        {
                            // The located path is combined with the sandbox before validation.
                            // Properties are read only when that path validates and they were
                            // asked for.
                            string shareablePath = ResilientPath.Combine(sandbox, resultShareablePath);
                            if (ResilientPath.ValidatePath(shareablePath))
                            {
                                resultPropertiesDto = FilesystemClient.DefaultInstance.GetResourceProperties(sandbox,
                                                                                                             shareablePath,
                                                                                                             /*recurse*/false,
                                                                                                             new SubProgressMonitor(monitor, 5));
                            }
                        }

                        return null;
                    },
                    null,
                    delegate(object input, object result, bool cancelled, Exception error)
                    {
                        return;
                    }
            );

            localShareablePath = resultShareablePath;
            resourcePropertiesDto = resultPropertiesDto;
        }

        /// <summary>
        /// Asks for the properties of one OS path on a blocking progress dialog and keeps the first
        /// result. It returns null when the run is cancelled, fails, or returns nothing.
        /// </summary>
        private ResourcePropertiesDTO GetResourcePropertiesFromOsPath(string osPath, string sandbox)
        {
            ResourcePropertiesDTO resourceProperties = null;

            OperationRunner<object, ResourcePropertiesDTO[]> operationRunner = new OperationRunner<object, ResourcePropertiesDTO[]>(new ProgressMonitorDialog(this.Parent, FilesystemUILibraryResources.MergeAction_ProgressDialogTitle))
                                                                               {
                                                                                   IsBlocking = true
                                                                               };

            operationRunner.Run(
                    delegate(object input, IProgressMonitor monitor)
                    {
                        monitor.BeginWork(FilesystemUILibraryResources.MergeProgressMessage, 10);
                        return FilesystemClient.DefaultInstance.GetResourcePropertiesFromOSPaths(
                                                                     sandbox,
                                                                     new string[] { osPath },
                                                                     /*recurse*/false,
                                                                     new SubProgressMonitor(monitor, 8));
                    },
                    null,
                    delegate(object input, ResourcePropertiesDTO[] result, bool cancelled, Exception error)
                    {
                        if (cancelled || error != null || result == null || result.Length == 0)
                        {
                            return;
                        }

                        resourceProperties = result[0];
                    }
            );

            return resourceProperties;
        }

        /// <summary>
        /// Locates an item by id, always searching with the folder type, because only parent
        /// folders are looked up this way. An empty id returns null without starting a run, and a
        /// cancel or error also leaves null.
        /// </summary>
        private string FindShareableInSandbox(string sandbox, string versionableId)
        {
            if (string.IsNullOrEmpty(versionableId))
            {
                return null;
            }

            string path = null;
            OperationRunner<object, string> operationRunner = new OperationRunner<object, string>(new ProgressMonitorDialog(this.Parent, FilesystemUILibraryResources.MergeAction_ProgressDialogTitle))
                                                              {
                                                                  IsBlocking = true
                                                              };

            operationRunner.Run(
                    delegate(object input, IProgressMonitor monitor)
                    {
                        monitor.BeginWork(FilesystemUILibraryResources.MergeProgressMessage, 10);
                        return FilesystemClient.DefaultInstance.FindShareableInSandbox(
                                                                    sandbox,
                                                                    RepositoryUrl,
                                                                    WorkspaceId,
                                                                    ComponentId,
                                                                    versionableId,
                                                                    "folder",
                                                                    new SubProgressMonitor(monitor, 8));
                    },
                    null,
                    delegate(object input, string result, bool cancelled, Exception error)
                    {
                        if (cancelled || error != null)
                        {
                            return;
                        }

                        path = result;
                    }
            );

            return path;
        }

        /// <summary>
        /// Takes the full path of the versionable's parent directory. Only when that directory lies
        /// inside the sandbox are its properties read and its item id returned; otherwise the
        /// result is null.
        /// </summary>
        private string GetParentVersionableId(string versionablePath, string sandbox, ResourcePropertiesDTO resourceProperties)
        {
            string parentPath = null;
            if (string.IsNullOrEmpty(versionablePath))
            {
                return null;
            }

            parentPath = Directory.GetParent(versionablePath).FullName;

            if (ResilientPath.IsChildOf(parentPath, sandbox))
            {
                ResourcePropertiesDTO parentPropertiesDto = GetResourcePropertiesFromOsPath(parentPath, sandbox);
                if (parentPropertiesDto != null)
                {
                    return parentPropertiesDto.ItemId;
                }
            }
            return null;
        }

        /// <summary>
        /// Resolves the parent path hint against the sandbox and reads that folder's properties on
        /// a blocking progress dialog. A failure is only traced, and the method returns null when
        /// there is no hint or no result.
        /// </summary>
        private ResourcePropertiesDTO GetParentVersionable(VersionableChangeDTO versionable, string sandbox)
        {
            if (versionable != null && versionable.ParentPathHint != null)
            {
                string parentPathHint = versionable.ParentPathHint; //i.e. parent's path relative to sandbox root
                string parentAbsolutePath = ResilientPath.Combine(sandbox, parentPathHint); // i.e. parent's abs path
                ResourcePropertiesDTO parentResource = null;
                OperationRunner<string, ResourcePropertiesDTO> operationRunner = new OperationRunner<string, ResourcePropertiesDTO>(new ProgressMonitorDialog(this.Parent, FilesystemUILibraryResources.MergeAction_ProgressDialogTitle))
                                                                                 {
                                                                                     IsBlocking = true
                                                                                 };
                operationRunner.Run(
                        delegate(string path, IProgressMonitor monitor)
                        {
                            return FilesystemClient.DefaultInstance.GetResourceProperties(sandbox, path, /*recurse*/false, monitor);
                        },
                        parentAbsolutePath,
                        delegate(string path, ResourcePropertiesDTO result, bool isCancelled, Exception error)
                        {
                            if (error != null)
                            {
                                RTCTrace.Msg(TraceLevel.Info, "GetParentVersionable failed while getting parent resource properties: " + error);
                            }
                            if (result != null)
                            {
                                parentResource = result;
                            }
                        }
                );
                return parentResource;
            }

            return null;
        }

        /// <summary>
        /// Prefers the move's after-parent path hint and otherwise locates the after-parent id in
        /// the sandbox. With includeVersionableName the name is appended; for example, hint
        /// src/util and name A.cs give src/util/A.cs. Null means neither source gave a path.
        /// </summary>
        private string GetAfterParentPath(MoveChangeDetailDTO moveChangeDto, string sandbox, string versionableName, bool includeVersionableName)
        {
            if (!string.IsNullOrEmpty(moveChangeDto.AfterParentPathHint))
            {
                if (!includeVersionableName)
                {
                    return moveChangeDto.AfterParentPathHint;
                }
                else
                {
                    return ResilientPath.Combine(moveChangeDto.AfterParentPathHint, versionableName);
                }
            }
            else
            {
                string afterParentVersionableId = moveChangeDto.AfterParentId;
                if (!string.IsNullOrEmpty(afterParentVersionableId))
                {
                    string afterParentPath = FindShareableInSandbox(sandbox, afterParentVersionableId);
                    if (afterParentPath != null)
                    {
                        if (!includeVersionableName)
                        {
                            return afterParentPath;
                        }
                        else
                        {
                            return ResilientPath.Combine(afterParentPath, versionableName);
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Same as GetAfterParentPath but for the move's before parent: hint first, then a sandbox
        /// lookup by id, with the name optionally appended.
        /// </summary>
        private string GetBeforeParentPath(MoveChangeDetailDTO moveChangeDto, string sandbox, string versionableName, bool includeVersionableName)
        {
            if (!string.IsNullOrEmpty(moveChangeDto.BeforeParentPathHint))
            {
                if (!includeVersionableName)
                {
                    return moveChangeDto.BeforeParentPathHint;
                }
                else
                {
                    return ResilientPath.Combine(moveChangeDto.BeforeParentPathHint, versionableName);
                }
            }
            else
            {
                string beforeParentVersionableId = moveChangeDto.BeforeParentId;
                if (!string.IsNullOrEmpty(beforeParentVersionableId))
                {
                    string beforeParentPath = FindShareableInSandbox(sandbox, beforeParentVersionableId);
                    if (beforeParentPath != null)
                    {
                        if (!includeVersionableName)
                        {
                            return beforeParentPath;
                        }
                        else
                        {
                            return ResilientPath.Combine(beforeParentPath, versionableName);
                        }
                    }
                }
            }
            return null;
        }

        private bool IsVersionableChange(PCTreeItem treeitem)
        {
            return treeitem.Type == PCTreeItemType.PORT_CHANGE_ITEM;
        }

        private bool IsChangeDetail(PCTreeItem treeitem)
        {
            return treeitem.Type == PCTreeItemType.PORT_CHANGE_DETAIL;
        }
        private bool IsRename(MoveChangeDetailDTO moveChangeDetail)
        {
            return PortsUtil.IsRename(moveChangeDetail);
        }

        private bool IsMove(MoveChangeDetailDTO moveChangeDetail)
        {
            return PortsUtil.IsMove(moveChangeDetail);
        }

        /// <summary>
        /// A content type counts as text only if it is non-empty and starts with "text"; for
        /// example, text/plain qualifies but application/json does not.
        /// </summary>
        private bool IsText(string contentType)
        {
            return (!string.IsNullOrEmpty(contentType) && contentType.StartsWith("text"));
        }

        /// <summary>
        /// Runs the operation through the base RunOperationInBackground on a blocking progress
        /// dialog. Success means the run was neither cancelled nor failed, and errors are traced.
        /// </summary>
        private bool RunOperation(AbstractOperation operation)
        {
            bool operationSuccess = true;

            OperationRunner<AbstractOperation,bool> operationRunner = new OperationRunner<AbstractOperation, bool>(new ProgressMonitorDialog(this.Parent, FilesystemUILibraryResources.MergeAction_ProgressDialogTitle))
                                                                    {
                                                                        IsBlocking = true
                                                                    };

            operationRunner.Run(
                    this.RunOperationInBackground,
                    operation,
                    delegate(AbstractOperation input, bool result, bool isCancelled, Exception error)
                    {
                        if (error != null)
                        {
                            RTCTrace.Msg(TraceLevel.Info, "Failed to merge missing resource: " + error);
                        }
                        operationSuccess = (!isCancelled && error == null);
                    }
            );

            return operationSuccess;
        }

        internal override bool ValidateSelection(List<PCTreeItem> selection)
        {
            return ValidateSelection(selection, this.RepositoryUrl, this.WorkspaceId, this.ComponentId);
        }

        /// <summary>
        /// Accepts exactly one selected item. A port change item must be unresolved and be an add,
        /// a delete or a missing item. A change detail is rejected only when its wrapper is present
        /// and resolved; CreateOperationToMergeChangeDetail returns null for a null wrapper. Every
        /// other item type is rejected.
        /// </summary>
        public static bool ValidateSelection(List<PCTreeItem> selection, String repositoryUrl, String workspaceId, String componentId)
        {
            // Doesn't support multiple selection.
            if (selection == null || selection.Count != 1)
            {
                return false;
            }

            PCTreeItem treeitem = selection[0];
            if (treeitem.Type == PCTreeItemType.PORT_CHANGE_ITEM)
            {
                PortChangeWrapper portWrapper = treeitem.Handle as PortChangeWrapper;
                if (portWrapper == null || portWrapper.IsResolved)
                {
                    return false;
                }
                return (portWrapper.ChangeType == "add"
                        || portWrapper.ChangeType == "delete"
                        || PortsUtil.IsItemMissing(portWrapper));
            }
            else if (treeitem.Type == PCTreeItemType.PORT_CHANGE_DETAIL)
            {
                ChangeDetailWrapper detailWrapper = treeitem.Handle as ChangeDetailWrapper;
                if (detailWrapper != null && detailWrapper.IsResolved)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
            return true;
        }
    }
}
