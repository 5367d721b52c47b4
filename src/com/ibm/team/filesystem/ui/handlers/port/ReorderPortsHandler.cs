/*
 * Moves one or more ports to a new place in the port list. The handler stores the target port id
 * and the ids to move, and passes no selection to its base. It accepts any selection and builds a
 * ReorderPortsOperation only when both ids are present.
 */
namespace com.ibm.team.filesystem.ui.handlers.port
{
    using System.Windows;
    using System.Windows.Input;

    using com.ibm.team.filesystem.client.operations.port;
    using com.ibm.team.filesystem.ui.util;

    using com.ibm.team.foundation.core.operations;

    using com.ibm.team.filesystem.ui.resources;

    using System.Collections.Generic;

    /// <summary> Handler for reordering the ports in the list of ports.</summary>
    public class ReorderPortsHandler : AbstractPortOperationHandler
    {
        private readonly string targetPortId;
        /// <summary>
        /// Ids of the ports being moved; their placement relative to targetPortId is left to
        /// ReorderPortsOperation.
        /// </summary>
        private readonly string[] movePortIds;

        public ReorderPortsHandler(DependencyObject parent, RoutedUICommand command, string repositoryUrl, string workspaceId, string componentId, string targetPortId, string[] movePortIds)
            : base(parent, command, null, repositoryUrl, workspaceId, componentId)
        {
            this.targetPortId = targetPortId;
            this.movePortIds = movePortIds;
        }

        public override string ActionTitle
        {
            get {
                return FilesystemUILibraryResources.PortAction_ReorderPorts;
            }
        }

        protected override string ErrorMessage
        {
            get {
                return FilesystemUILibraryResources.PortErrorMessage_ReorderPorts;
            }
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            // A null target, a null list or an empty list yields no operation.
            if (targetPortId != null && movePortIds != null && movePortIds.Length != 0)
            {
                return new ReorderPortsOperation(RepositoryUrl, WorkspaceId, ComponentId, targetPortId, movePortIds);
            }
            return null;
        }

        internal override bool ValidateSelection(List<PCTreeItem> selection)
        {
            // The ports to move come from the constructor, not the selection, so selection
            // contents do not matter.
            return true; 
        }
    }
}
