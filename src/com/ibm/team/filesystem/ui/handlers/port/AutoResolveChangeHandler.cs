/*
 * Command that asks for the selected, still-unresolved port changes of the current port to be
 * auto-resolved. It sends the selected ids with the "autoresolve" instruction through the base
 * class's UpdateCurrentPortOperation flow. It also supplies the check-in prompt that the base
 * class uses when configurations have unchecked-in changes. The command is enabled only when every
 * selected node is a change item or change detail that is not already resolved.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations.port;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.wpf;
using System.Windows.Input;

namespace com.ibm.team.filesystem.ui.handlers.port
{
    public class AutoResolveChangeHandler : AbstractUpdateChangeDetailHandler
    {
        public AutoResolveChangeHandler(DependencyObject parent, RoutedUICommand command,
            List<PCTreeItem> selection, String repositoryUrl, String workspaceId, String componentId) :
            base(parent, command, selection, repositoryUrl, workspaceId, componentId)
        {
        }

        public override ContributedMenuItem GetContributedMenuItem()
        {
            // Places the entry in the CHANGES menu group with relevance 10.
            ContributedMenuItem menuItem = base.GetContributedMenuItem();
            menuItem.MenuGroup = MenuGroup.CHANGES;
            menuItem.Relevance = 10;
            return menuItem;
        }

        public override String ActionTitle
        {
            get { return FilesystemUILibraryResources.PortAction_AutoResolveChange; }
        }

        protected override String ErrorMessage
        {
            get { return FilesystemUILibraryResources.PortErrorMessage_AutoResolveChange; }
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            String pendingInstructions = "autoresolve";
            // The array is null when no selected node yielded an id.
            String[] changeDetails = GetVersionablesAndChangeDetails();
            return new UpdateCurrentPortOperation(RepositoryUrl, WorkspaceId, ComponentId, changeDetails, pendingInstructions);
        }

        /// <summary>
        /// The arguments are not used. OK (check in and resolve) maps to Yes, so the base sets
        /// "continue" and reruns. Cancel is returned unchanged and falls into the base's default
        /// case, so nothing reruns. This dialog has no choice that leads to the "no" instruction.
        /// </summary>
        protected override MessageBoxResult ShowMessageForUncheckedInChange(bool isMultiple, String versionableType, String versionableName)
        {
            String message;
            message = string.Format(FilesystemUILibraryResources.ResolveChangeWarningCheckIn);
            BasicMessageDialog dialog = new BasicMessageDialog(Parent, FilesystemUILibraryResources.CONFIRM_CHECKIN_TITLE,
                message, SystemIcons.Warning, BasicMessageDialog.OK_Cancel, MessageBoxResult.Cancel,
                FilesystemUILibraryResources.CheckInAndResolveButtonLabel, FilesystemUILibraryResources.CancelButtonLabel);

            WPFUtil.ShowModalDialog(dialog);

            MessageBoxResult res = dialog.Result;
            if (res == MessageBoxResult.OK)
            {
                return MessageBoxResult.Yes;
            }
            return res;
        }

        /// <summary>
        /// Passes the given selection, not the Selection property, to the static check.
        /// </summary>
        internal override bool ValidateSelection(System.Collections.Generic.List<PCTreeItem> selection)
        {
            return ValidateSelection(selection, RepositoryUrl, WorkspaceId, ComponentId);
        }

        /// <summary>
        /// Null or empty gives false. A change item or detail passes while unresolved or when its
        /// Handle is not the expected wrapper. A resolved one, or any other node type, returns
        /// false at once. For example, [unresolved item, resolved detail] gives false at the
        /// detail.
        /// </summary>
        public static bool ValidateSelection(System.Collections.Generic.List<PCTreeItem> selection, String repositoryUrl, String workspaceId, String componentId)
        {
            if (selection == null || selection.Count == 0)
            {
                return false;
            }
            else
            {
                foreach (PCTreeItem item in selection)
                {
                    if (item.Type == PCTreeItemType.PORT_CHANGE_ITEM)
                    {
                        PortChangeWrapper versionableChange = item.Handle as PortChangeWrapper;
                        if (versionableChange == null || !versionableChange.IsResolved)
                        {
                            continue;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else if (item.Type == PCTreeItemType.PORT_CHANGE_DETAIL)
                    {
                        ChangeDetailWrapper changeDetail = item.Handle as ChangeDetailWrapper;
                        if (changeDetail == null || !changeDetail.IsResolved)
                        {
                            continue;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                return true;
            }
        }
    }// end class AutoResolveChangeHandler
}
