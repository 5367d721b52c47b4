/*
 * Reverses the resolve handler: it accepts only port changes and change details that are already
 * resolved. It then builds an UpdateCurrentPortOperation with the action type
 * "mark_as_unresolved". Its menu group, relevance and static validation match the resolve handler,
 * with each resolved test inverted.
 */
namespace com.ibm.team.filesystem.ui.handlers.port
{
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Input;

    using com.ibm.team.filesystem.client.operations.port;
    using com.ibm.team.filesystem.common.wrappers;

    using com.ibm.team.filesystem.ui.resources;

    using com.ibm.team.foundation.ui.registry;

    using com.ibm.team.foundation.core.operations;
    using com.ibm.team.foundation.ui.dialogs;

    /// <summary> Handler for marking port changes as unresolved</summary>
    public class MarkChangeAsUnresolvedHandler : AbstractUpdateChangeDetailHandler
    {
        public MarkChangeAsUnresolvedHandler(DependencyObject parent, RoutedUICommand command, List<PCTreeItem> selection, string repositoryUrl, string workspaceId, string componentId)
            : base(parent, command, selection, repositoryUrl, workspaceId, componentId)
        {
        }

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
                return FilesystemUILibraryResources.PortAction_MarkAsUnresolved;
            }
        }

        protected override string ErrorMessage
        {
            get {
                return FilesystemUILibraryResources.PortErrorMessage_MarkAsUnresolved;
            }
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            const string actionType = "mark_as_unresolved";
            string[] changeDetailIds = GetVersionablesAndChangeDetails();
            // Built without forceOperation, unlike the resolve handler, and this class adds no
            // confirmation step for unchecked-in changes.
            return new UpdateCurrentPortOperation(RepositoryUrl, WorkspaceId, ComponentId, changeDetailIds, actionType);
        }

        internal override bool ValidateSelection(List<PCTreeItem> selection)
        {
            return ValidateSelection(selection, RepositoryUrl, WorkspaceId, ComponentId);
        }

        /// <summary>
        /// Returns true only when every item is a resolved port change item or a resolved change
        /// detail. A handle that is not the expected wrapper type is skipped, and a null or empty
        /// selection gives false. Example: two resolved details give true; a single unresolved port
        /// makes it false.
        /// </summary>
        public static bool ValidateSelection(List<PCTreeItem> selection, string repositoryUrl, string workspaceId, string componentId)
        {
            if (selection == null || selection.Count == 0)
            {
                return false;
            }
            foreach (PCTreeItem item in selection)
            {
                if (item.Type == PCTreeItemType.PORT_CHANGE_ITEM)
                {
                    PortChangeWrapper portWrapper = item.Handle as PortChangeWrapper;
                    if (portWrapper == null || portWrapper.IsResolved)
                    {
                        continue;
                    }
                    return false;
                }
                if (item.Type == PCTreeItemType.PORT_CHANGE_DETAIL)
                {
                    ChangeDetailWrapper changeDetailWrapper = item.Handle as ChangeDetailWrapper;
                    if (changeDetailWrapper == null || changeDetailWrapper.IsResolved)
                    {
                        continue;
                    }
                    return false;
                }
                // Any other item type rejects the selection.
                return false;
            }
            return true;
        }
    }
}
