/*
 * Lets the user mark selected port changes or port change details as resolved. ValidateSelection
 * decides whether the selection qualifies. CreateOperation builds an UpdateCurrentPortOperation
 * from the ids gathered by GetVersionablesAndChangeDetails and the action type "mark_as_resolved".
 * ShowMessageForUncheckedInChange overrides a base hook: it shows a modal three-button
 * confirmation and returns the user's choice. The menu entry joins the port property-change group.
 */
namespace com.ibm.team.filesystem.ui.handlers.port
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Input;

    using com.ibm.team.filesystem.ui.resources;
    using com.ibm.team.filesystem.common.wrappers;

    using com.ibm.team.foundation.ui.registry;
    using com.ibm.team.foundation.ui.dialogs;

    using com.ibm.team.filesystem.client.operations.port;

    using System.Drawing;

    public class MarkChangeAsResolvedHandler : AbstractUpdateChangeDetailHandler
    {
        public MarkChangeAsResolvedHandler(DependencyObject parent, RoutedUICommand command, List<PCTreeItem> selection, string repositoryUrl, string workspaceId, string componentId)
            : base(parent, command, selection, repositoryUrl, workspaceId, componentId)
        {
        }

        /// <summary>
        /// Starts from the base menu entry and only changes its group and relevance. The unresolve
        /// handler uses the same group and relevance 8.
        /// </summary>
        public override ContributedMenuItem GetContributedMenuItem()
        {
            ContributedMenuItem cmi = base.GetContributedMenuItem();
            cmi.MenuGroup = MenuGroup.PortPropertyChange;
            cmi.Relevance = 8;
            return cmi;
        }

        public override string ActionTitle
        {
            get {
                return FilesystemUILibraryResources.PortAction_MarkAsResolved;
            }
        }

        protected override string ErrorMessage
        {
            get {
                return FilesystemUILibraryResources.PortErrorMessage_MarkAsResolved;
            }
        }

        protected override com.ibm.team.foundation.core.operations.AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            // The same UpdateCurrentPortOperation type serves the unresolve and reparent handlers
            // too; this string, with "mark_as_unresolved" and "reparent" in the others, is what
            // tells the updates apart.
            const string actionType = "mark_as_resolved";
            string[] changeDetailIds = GetVersionablesAndChangeDetails();
            // Unlike the unresolve handler, this one sets forceOperation to true on the operation.
            return new UpdateCurrentPortOperation(RepositoryUrl, WorkspaceId, ComponentId, changeDetailIds, actionType) { forceOperation = true };
        }

        protected override MessageBoxResult ShowMessageForUncheckedInChange(bool isMultiple, String versionableType, String versionableName)
        {   
            // The multiple-change text is formatted with the versionable type only; the
            // single-change text also takes the versionable name.
            string messageText = isMultiple ? 
                                    string.Format(FilesystemUILibraryResources.MarkAsDone_ConfirmCheckInChanges_MultipleUncheckedInChanges, versionableType) :
                                    string.Format(FilesystemUILibraryResources.MarkAsDone_ConfirmCheckInChanges_SingleUnresolvedChange, versionableType, versionableName);
            // Cancel is passed as the default result. Three custom labels accompany the
            // Yes_No_Cancel button set: check in and mark, mark only, and cancel.
            BasicMessageDialog dialog = new BasicMessageDialog(Parent, 
                                                               FilesystemUILibraryResources.CONFIRM_CHECKIN_TITLE,
                                                               messageText,
                                                               SystemIcons.Warning,
                                                               BasicMessageDialog.Yes_No_Cancel,
                                                               MessageBoxResult.Cancel,
                                                               new string[] { FilesystemUILibraryResources.CheckinAndMarkAsDoneButtonLabel, FilesystemUILibraryResources.MarkAsDoneButtonLabel, FilesystemUILibraryResources.CancelButtonLabel }
                                                              );

            com.ibm.team.foundation.ui.wpf.WPFUtil.ShowModalDialog(dialog);
            // Read after ShowModalDialog returns, so it holds the button the user picked.
            return dialog.Result;
        }

        internal override bool ValidateSelection(List<PCTreeItem> selection)
        {
            return ValidateSelection(selection, RepositoryUrl, WorkspaceId, ComponentId);
        }

        /// <summary>
        /// Being static, it can be called without a handler instance. Returns true only when every
        /// item is a port change item or port change detail that is not yet resolved. An item whose
        /// handle is not the expected wrapper type is skipped rather than rejected. Example: an
        /// unresolved port plus an unresolved detail gives true; adding one resolved detail gives
        /// false.
        /// </summary>
        public static bool ValidateSelection(List<PCTreeItem> selection, string repositoryUrl, string workspaceId, string componentId)
        {

            // mark/unmark defects/gaps as resolved from port editor
            if (selection == null || selection.Count == 0)
            {
                return false;
            }

            // check that all of the items are ports or port change details and they are not already resolved
            foreach (PCTreeItem item in selection)
            {
                // check for port change item
                if (item.Type == PCTreeItemType.PORT_CHANGE_ITEM)
                {
                    PortChangeWrapper portWrapper = item.Handle as PortChangeWrapper;
                    if (portWrapper == null || !portWrapper.IsResolved)
                    {
                        continue;
                    }
                    return false;
                }

                // port change details
                if (item.Type == PCTreeItemType.PORT_CHANGE_DETAIL)
                {
                    ChangeDetailWrapper changeDetailWrapper = item.Handle as ChangeDetailWrapper;
                    if (changeDetailWrapper == null || !changeDetailWrapper.IsResolved)
                    {
                        continue;
                    }
                    return false;
                }

                // Any item type other than the two above rejects the whole selection.
                return false;
            }

            return true;
        }

    }
}
