/*
 * Offers the port action that resolves selected port changes with the proposed result and builds
 * the update operation for it. ValidateSelection decides whether the action applies.
 * CreateOperation then asks for confirmation of content overwrites, or hands a change whose parent
 * folder is missing or still pending to SetParentFolderHandler, or returns an
 * UpdateCurrentPortOperation with the resolve-with-proposed resolution type and its force flag
 * set. A dialog also replaces the base warning shown for changes that are not checked in.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.client.operations.port;
using com.ibm.team.filesystem.ui.handlers.port;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.filesystem.rest.client.patch;
using com.ibm.team.filesystem.ui.commands;

namespace com.ibm.team.filesystem.ui.handlers.port
{
    public class ResolveWithProposedActionHandler : AbstractUpdateChangeDetailHandler
    {
        public ResolveWithProposedActionHandler(DependencyObject parent, RoutedUICommand command, List<PCTreeItem> selection,
            String repositoryUrl, String workspaceId, String componentId)
            : base(parent, command, selection, repositoryUrl, workspaceId, componentId)
        {
        }

        public override ContributedMenuItem GetContributedMenuItem()
        {
            ContributedMenuItem item = base.GetContributedMenuItem();
            // Places the entry in the port-all menu group with a relevance of 9; the other
            // settings come from the base item.
            item.MenuGroup = FilesystemUIRegistryConstants.MenuGroup_PortAll;
            item.Relevance = 9;
            return item;
        }

        public override String ActionTitle
        {
            get { return FilesystemUILibraryResources.PortAction_ResolveChangeWithProposed; }
        }

        protected override String ErrorMessage
        {
            get { return FilesystemUILibraryResources.PortErrorMessage_ResolveChangeWithProposed; }
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            //Strings
            String resolutionType = "resolve_with_proposed";

            String[] versionableAndChangeDetails = GetVersionablesAndChangeDetails();

            // check if a overwrite dialog is needed
            PCTreeItem change = Selection[0];
            if (change.Type == PCTreeItemType.PORT_CHANGE_DETAIL)
            {
                // if there is a content overwrite - display prompt
                if (DoesSelectionHaveContentOverwrite())
                {
                    String actionTitle = FilesystemUILibraryResources.PortAction_ResolveChangeWithProposed;
                    String overwriteMessage = FilesystemUILibraryResources.ResolveContentChangeWithProposed_OverwriteConfirmation;
                    BasicMessageDialog confirmationDialog = new BasicMessageDialog(Parent, actionTitle, overwriteMessage,
                        System.Drawing.SystemIcons.Warning, BasicMessageDialog.OK_Cancel, MessageBoxResult.Cancel);
                    WPFUtil.ShowModalDialog(confirmationDialog);
                    // Any result other than OK returns null, so no operation is created.
                    if (confirmationDialog.Result != MessageBoxResult.OK)
                    {
                        return null;
                    }
                }
            }
            else if (change.Type == PCTreeItemType.PORT_CHANGE_ITEM)
            {
                PortChangeWrapper portLine = change.Handle as PortChangeWrapper;
                if (portLine == null)
                    return null;
                // A missing parent is not checked during validation, so either condition can lead
                // here; the parent-folder command then runs in place of the resolution, and null
                // means no port update is created.
                bool isMissingParent = PortsUtil.IsParentMissing(portLine);
                bool isDependentOnParentResolution = PortsUtil.IsDependentOnParentResolution(portLine);

                if (isMissingParent || isDependentOnParentResolution)
                {
                    new SetParentFolderHandler(Parent, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.SetParentFolder, Selection, RepositoryUrl, WorkspaceId, ComponentId).ExecuteCommandExplicitly(this);
                    return null;
                }
            }

            UpdateCurrentPortOperation op = new UpdateCurrentPortOperation(RepositoryUrl, WorkspaceId, ComponentId,
                versionableAndChangeDetails, resolutionType);

            //set ad forced operation
            op.forceOperation = true;

            return op;
        }

        /// <summary>
        /// Check if there is any change detail that is going to overwrite a workspace based change.
        /// </summary>
        /// <returns>True if there is one or more content change overwrites in the selection. False in all other cases.</returns>
        private Boolean DoesSelectionHaveContentOverwrite()
        {
            // Returns on the first change detail whose DTO is a content change; other detail kinds
            // and version change lines never prompt, and an empty selection gives false.
            foreach (PCTreeItem item in Selection)
            {
                //if the item is a change detail
                if (item.Type == PCTreeItemType.PORT_CHANGE_DETAIL)
                {
                    ChangeDetailWrapper change = item.Handle as ChangeDetailWrapper;
                    if (change != null && change.ChangeDetailDto is ContentChangeDetailDTO)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        protected override MessageBoxResult ShowMessageForUncheckedInChange(bool isMultiple, String versionableType, String versionableName)
        {
            string confirmationMessage = string.Format(FilesystemUILibraryResources.ResolveChangeWarningCheckIn);
            BasicMessageDialog yesNoDialog = new BasicMessageDialog(Parent,
                FilesystemUILibraryResources.ConfirmOverwrite,
                confirmationMessage,
                System.Drawing.SystemIcons.Warning,
                BasicMessageDialog.OK_Cancel,
                MessageBoxResult.Cancel,
                FilesystemUILibraryResources.ConfirmOverwriteButtonLabel,
                FilesystemUILibraryResources.CancelButtonLabel);
            WPFUtil.ShowModalDialog(yesNoDialog);
            MessageBoxResult answer = yesNoDialog.Result;
            // An OK click on the overwrite button is reported to the caller as No; any other
            // result passes through unchanged.
            return (answer == MessageBoxResult.OK) ? MessageBoxResult.No : answer;
        }

        internal override bool ValidateSelection(List<PCTreeItem> selection)
        {
            // Forwards this handler's own repository, workspace and component, so the static check
            // can also be used without an instance.
            return ValidateSelection(selection, RepositoryUrl, WorkspaceId, ComponentId);
        }

        public static bool ValidateSelection(List<PCTreeItem> selection, String repositoryUrl, String workspaceId, String componentId)
        {
            if (selection == null || selection.Count == 0)
                return false;

            Boolean hasVersionableChange = false;
            Boolean hasChangeDetail = false;
            foreach (PCTreeItem item in selection)
            {
                if (item.Type == PCTreeItemType.PORT_CHANGE_DETAIL)
                {
                    hasChangeDetail = true;
                    ChangeDetailWrapper changeDetail = item.Handle as ChangeDetailWrapper;
                    // A change detail rejects the selection only when it is already resolved; a
                    // detail whose handle is of another type is still accepted.
                    if (changeDetail != null && changeDetail.IsResolved)
                        return false;
                    continue;
                }

                // no other type then version change line
                if (item.Type != PCTreeItemType.PORT_CHANGE_ITEM)
                    return false;

                //can't resolve with proposed if selection contains both change detail and changeset
                if (selection.Count != 1)
                    return false;

                // Reaching here needs a one-item selection, so a version change line can never be
                // mixed with change details: for example, [detail, line] fails at the count check
                // when the line is visited.
                hasVersionableChange = true;
                PortChangeWrapper portLine = item.Handle as PortChangeWrapper;
                if (portLine == null)
                    return false;

                //prevent resolving with proposed for resolved changes
                if (portLine.IsResolved)
                    return false;

                // Only add and delete changes qualify; any other change type disables the action.
                if (!string.Equals(portLine.ChangeType, "add") && !string.Equals(portLine.ChangeType, "delete"))
                    return false;
                
                // The parent dependency matters only for adds; a dependent delete passes and is
                // redirected to the parent-folder command in CreateOperation.
                Boolean isDependentOnParentResolution = (string.Equals(portLine.ChangeType, "add")) && PortsUtil.IsDependentOnParentResolution(portLine);
                if (isDependentOnParentResolution)
                    return false;
            }

            // With the count check above, both flags can never be true together, so this returns
            // true for any selection that got through the loop.
            return !hasChangeDetail || !hasVersionableChange;
        }
    }
}
