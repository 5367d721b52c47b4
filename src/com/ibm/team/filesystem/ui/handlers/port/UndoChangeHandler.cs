/*
 * Applies an undo or an unresolve to resolved changes of the current port. A static check enables
 * the command and accepts only resolved port change items and change details. On execution, a
 * three-way prompt picks the resolution type, and only then are the selected versionables and
 * change details gathered into an UpdateCurrentPortOperation with the handler's repository,
 * workspace and component ids. A cancelled prompt yields no operation.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.client.operations.port;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.filesystem.ui.commands;
using com.ibm.team.foundation.core.operations;

namespace com.ibm.team.filesystem.ui.handlers.port
{
    /// <summary>
    /// Either undoes resolved port changes or marks them unresolved again, depending on the user's
    /// choice in the prompt.
    /// </summary>
    public class UndoChangeHandler : AbstractUpdateChangeDetailHandler
    {
        public UndoChangeHandler(DependencyObject parent, RoutedUICommand command, List<PCTreeItem> selection,
            String repositoryUrl, String workspaceId, String componentId)
            : base(parent, command, selection, repositoryUrl, workspaceId, componentId)
        {
        }

        public override ContributedMenuItem GetContributedMenuItem()
        {
            ContributedMenuItem item = base.GetContributedMenuItem();
            item.MenuGroup = FilesystemUIRegistryConstants.MenuGroup_PortAll;
            item.Relevance = 7;
            return item;
        }

        public override String ActionTitle
        {
            get { return FilesystemUILibraryResources.PortAction_UndoChange; }
        }

        protected override String ErrorMessage
        {
            get { return FilesystemUILibraryResources.PortErrorMessage_UndoChange; }
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            // This initial value is always either replaced in the prompt branch below or dropped
            // when the method returns null.
            String resolutionType = "undo";

            String title = FilesystemUILibraryResources.PortUndoChange_ConfirmationDialogTitle;
            String message = FilesystemUILibraryResources.PortUndoChange_ConfirmationMessage;
            String unresolveButtonLabel = FilesystemUILibraryResources.PortUndoButtonLabel_Unresolve;
            String undoButtonLabel = FilesystemUILibraryResources.PortUndoButtonLabel_Undo;
            String cancelButtonLabel = FilesystemUILibraryResources.PortUndoButtonLabel_Cancel;
            // Yes maps to the undo label and No to the unresolve label; any other result,
            // including Cancel, builds no operation.
            BasicMessageDialog promptDialoag = new BasicMessageDialog(Parent, title, message, System.Drawing.SystemIcons.Exclamation, BasicMessageDialog.Yes_No_Cancel,
                            MessageBoxResult.Yes, MessageBoxResult.Cancel, undoButtonLabel, unresolveButtonLabel, cancelButtonLabel);
            // Shown as a modal dialog, so the result read below is the user's final answer.
            WPFUtil.ShowModalDialog(promptDialoag);
            if (promptDialoag.Result == MessageBoxResult.Yes)
                resolutionType = "undo";
            else if (promptDialoag.Result == MessageBoxResult.No)
                resolutionType = "mark_as_unresolved";
            else
                return null;

            // Gathered only after a Yes or No, so a cancelled prompt does no selection work.
            String[] versionableAndChangeDetails = GetVersionablesAndChangeDetails();
            AbstractOperation op = new UpdateCurrentPortOperation(RepositoryUrl, WorkspaceId, ComponentId, versionableAndChangeDetails,
                resolutionType);

            // The resolution type is the only value in the operation that depends on the prompt.
            return op;
        }

        internal override bool ValidateSelection(List<PCTreeItem> selection)
        {
            // Passes the handler's ids, but the static check never reads them; only the selection
            // decides.
            return ValidateSelection(selection, RepositoryUrl, WorkspaceId, ComponentId);
        }

        /// <summary>
        /// Only resolved change items or details pass. An item whose handle is not the expected
        /// wrapper is skipped rather than rejected.
        /// </summary>
        public static Boolean ValidateSelection(List<PCTreeItem> selection, String repositoryUrl, String workspaceId, String componentId)
        {
            // A null or empty selection disables the command.
            if (selection == null || selection.Count == 0)
                return false;

            foreach (PCTreeItem item in selection)
            {
                // Any unresolved item fails the whole selection wherever it sits; e.g. a resolved
                // change item followed by an unresolved change detail returns false at the detail.
                if (item.Type == PCTreeItemType.PORT_CHANGE_ITEM)
                {
                    PortChangeWrapper changelet = item.Handle as PortChangeWrapper;
                    if (changelet != null && !changelet.IsResolved)
                        return false;
                }
                else if (item.Type == PCTreeItemType.PORT_CHANGE_DETAIL)
                {
                    ChangeDetailWrapper detail = item.Handle as ChangeDetailWrapper;
                    if (detail != null && !detail.IsResolved)
                        return false;
                }
                else
                    return false;
            }
            // Reached only when every item is a change item or change detail and no wrapper that
            // could be read is unresolved.
            return true;
        }
    }
}
