/*
 * Lets the user choose a new parent folder for a port change. ValidateSelection accepts a
 * selection whose first item is an unresolved port change item with one of three conditions: its
 * parent is missing, its resolution depends on its parent, or it has an unresolved move that needs
 * a target. CreateOperation then collects the change detail ids and opens a modal folder picker
 * for the workspace and component. It builds an UpdateCurrentPortOperation with the chosen
 * folder's item id and the action type "reparent". Cancelling the picker, or confirming without a
 * choice, gives no operation.
 */
namespace com.ibm.team.filesystem.ui.handlers.port
{
    using System.Windows;
    using System.Windows.Input;

    using System.Collections.Generic;

    using com.ibm.team.filesystem.client.operations.port;
    using com.ibm.team.filesystem.common.wrappers;
    using com.ibm.team.filesystem.ui.resources;

    using com.ibm.team.foundation.core.operations;
    using com.ibm.team.foundation.ui.dialogs;
    using com.ibm.team.foundation.ui.handlers;
    using com.ibm.team.foundation.ui.registry;
    using com.ibm.team.foundation.ui.wpf;

    using com.ibm.team.repository.client;
    using com.ibm.team.repository.common;

    using com.ibm.team.scm.common;
    using com.ibm.team.scm.ui.dialogs;

    public class SetParentFolderHandler : AbstractUpdateChangeDetailHandler
    {
        public SetParentFolderHandler(DependencyObject parent, RoutedUICommand command, List<PCTreeItem> selection, string repositoryUrl, string workspaceId, string componentId)
            : base(parent, command, selection, repositoryUrl, workspaceId, componentId)
        {
        }

        /// <summary>
        /// Placed in the open-change group at relevance 6, unlike the resolve handlers'
        /// property-change group.
        /// </summary>
        public override ContributedMenuItem GetContributedMenuItem()
        {
            ContributedMenuItem cmi = base.GetContributedMenuItem();
            cmi.MenuGroup = MenuGroup.OpenChange;
            cmi.Relevance = 6;
            return cmi;
        }

        public override string ActionTitle
        {
            get {
                return FilesystemUILibraryResources.PortAction_SetParentFolder;
            }
        }

        protected override string ErrorMessage
        {
            get {
                return FilesystemUILibraryResources.PortErrorMessage_SetParentFolder;
            }
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            const string actionType = "reparent";
            // The ids are gathered before the dialog opens, so they do not depend on anything the
            // user does in it.
            string[] changeDetailIds = GetVersionablesAndChangeDetails();
            string newFolderItemId = null;

            // The repository client for RepositoryUrl is handed to the folder picker.
            ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(RepositoryUrl);
            ReparentFolderSelectionDialog dialog = new ReparentFolderSelectionDialog(Parent, repository, WorkspaceId, ComponentId, null);
            WPFUtil.ShowModalDialog(dialog);
            // DialogResult is a nullable bool, so only an explicit true passes. A dialog closed
            // any other way, or with no selected resource, returns null.
            if (dialog.DialogResult == true && dialog.SelectedResource != null)
            {
                newFolderItemId = dialog.SelectedResource.ItemId;
                return new UpdateCurrentPortOperation(RepositoryUrl, WorkspaceId, ComponentId, changeDetailIds, newFolderItemId, actionType);
            }
            return null;
        }

        internal override bool ValidateSelection(List<PCTreeItem> selection)
        {
            return ValidateSelection(selection, RepositoryUrl, WorkspaceId, ComponentId);
        }


        /// <summary>
        /// The loop returns on its first pass, so only selection[0] decides the result. A null or
        /// empty selection, a change detail, a null wrapper or a resolved port all give false.
        /// Example: an unresolved port whose parent is missing gives true.
        /// </summary>
        public static bool ValidateSelection(List<PCTreeItem> selection, string repositoryUrl, string workspaceId, string componentId)
        {
            if (selection == null || selection.Count == 0)
            {
                return false;
            }

            // need to check if the parent is missing and if the selection is a port
            foreach (PCTreeItem item in selection)
            {
                if (item.Type == PCTreeItemType.PORT_CHANGE_ITEM)
                {
                    PortChangeWrapper portChange = item.Handle as PortChangeWrapper;
                    if (portChange == null || portChange.IsResolved)
                    {
                        return false;
                    }
                    // check for parent missing
                    return (com.ibm.team.filesystem.ui.util.PortsUtil.IsParentMissing(portChange) ||
                            com.ibm.team.filesystem.ui.util.PortsUtil.IsDependentOnParentResolution(portChange) ||
                            CanSetParentDueToMoveChange(portChange));
                }
                else // it has to be port change item
                {
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Only the first MoveChangeDetailDTO among the port's details is examined. The result is
        /// true when that move is unresolved and either depends on target resolution or has a
        /// missing target parent. A port with no details, or no move detail, gives false.
        /// </summary>
        private static bool CanSetParentDueToMoveChange(PortChangeWrapper portWrapper)
        {
            if (portWrapper == null || portWrapper.ChangeDetails == null || portWrapper.ChangeDetails.Length == 0)
            {
                return false;
            }

            foreach (ChangeDetailWrapper cdw in portWrapper.ChangeDetails)
            {
                if (cdw.ChangeDetailDto is com.ibm.team.filesystem.rest.client.patch.MoveChangeDetailDTO)
                {
                    com.ibm.team.filesystem.rest.client.patch.MoveChangeDetailDTO moveDTO = cdw.ChangeDetailDto as com.ibm.team.filesystem.rest.client.patch.MoveChangeDetailDTO;
                    return (!moveDTO.Resolved && 
                            (com.ibm.team.filesystem.ui.util.PortsUtil.IsMoveDependentOnTargetResolution(moveDTO) ||
                             com.ibm.team.filesystem.ui.util.PortsUtil.IsMoveTargetParentMissing(moveDTO))   
                           );
                }
            }

            return false;
        }
    }
}
