/*
 * Removes pending ports from one component in a workspace. The constructors collect PortWrapper
 * handles into one list, the command is enabled only when every collected port belongs to the
 * handler's repository, workspace and component, and execution asks for confirmation before
 * handing off to the base execution. CreateOperation packs the same list into a
 * RemovePendingPortsOperation. The port list is the state all these steps share, and only the
 * constructors set it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
using com.ibm.team.filesystem.ui.commands;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.filesystem.ui.handlers.port
{
    /// <summary>
    /// Removes the selected pending ports after a Yes/No confirmation; only PENDING_PORT items
    /// whose handle is a PortWrapper are kept.
    /// </summary>
    public class RemovePendingPortsHandler : AbstractPortOperationHandler
    {
        /// <summary>
        /// Every later check and the operation read this list, never the raw tree selection.
        /// </summary>
        private List<PortWrapper> selectedPorts = null;

        public RemovePendingPortsHandler(DependencyObject parent, RoutedUICommand command, List<PCTreeItem> selection, String repositoryUrl, String workspaceId, String componentId)
            : base(parent, command, selection, repositoryUrl, workspaceId, componentId)
        {
            // Starts empty, so a null or empty selection still leaves a non-null list, which the
            // checks below treat as nothing to remove.
            selectedPorts = new List<PortWrapper>();
            if (selection != null && selection.Count > 0)
            {
                foreach (PCTreeItem current in selection)
                {
                    // Items of any other type, and pending-port items with another handle type,
                    // are dropped without notice; e.g. three selected rows of which one is a
                    // pending port give a one-element list.
                    if (current.Type == PCTreeItemType.PENDING_PORT && current.Handle is PortWrapper)
                    {
                        selectedPorts.Add(current.Handle as PortWrapper);
                    }
                }
            }
        }

        public RemovePendingPortsHandler(DependencyObject parent, RoutedUICommand command, List<PortWrapper> selection, String repositoryUrl, String workspaceId, String componentId)
            : base(parent, command, null, repositoryUrl, workspaceId, componentId)
        {
            // Passes no tree selection to the base and keeps the given list by reference; a null
            // list disables the command through the null checks.
            selectedPorts = selection;
        }

        public override ContributedMenuItem GetContributedMenuItem()
        {
            ContributedMenuItem item = base.GetContributedMenuItem();
            item.MenuGroup = FilesystemUIRegistryConstants.MenuGroup_PortStream;
            item.Relevance = 8;
            return item;
        }

        public override String ActionTitle
        {
            get { return FilesystemUILibraryResources.PortAction_RemovePendingPorts; }
        }

        protected override String ErrorMessage
        {
            get { return FilesystemUILibraryResources.PortErrorMessage_RemovePendingPorts; }
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs ea)
        {
            // An empty selection skips the prompt and the run altogether.
            if (selectedPorts != null && selectedPorts.Count > 0 && GetConfirmationToProceed())
            {
                // Reached only when GetConfirmationToProceed saw Yes; any other answer skips the
                // base execution.
                base.PerformExecute(sender, ea);
            }
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            // Returns no operation for a null or empty list; otherwise the ports go to the
            // operation as an array in list order.
            if (selectedPorts == null || selectedPorts.Count == 0)
                return null;

            //Remove pending port
            return new RemovePendingPortsOperation(RepositoryUrl, WorkspaceId, ComponentId, selectedPorts.ToArray());
        }

        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            // Checks the collected ports rather than the selection, so rows dropped in the
            // constructor do not disable the command as long as the remaining ports all match.
            return ValidateSelection(selectedPorts, RepositoryUrl, WorkspaceId, ComponentId);
        }

        /// <summary>
        /// Always true here; the real check is the static overload that EvaluateCanExecute uses on
        /// the collected ports.
        /// </summary>
        internal override bool ValidateSelection(List<PCTreeItem> selection)
        {
            return true;
        }

        public static Boolean ValidateSelection(List<PortWrapper> selectedPorts, String repositoryUrl, String workspaceId, String componentId)
        {
            if (selectedPorts == null || selectedPorts.Count == 0)
                return false;

            foreach (PortWrapper port in selectedPorts)
            {
                // A port lacking its component or workspace wrapper disables removal before its
                // ids are compared.
                if (port == null || port.ComponentWrapper == null || port.Workspace == null)
                    return false;
                // Every port must belong to this handler's repository, workspace and component,
                // otherwise removal is disabled. Null ids here would throw.
                if (!componentId.Equals(port.ComponentWrapper.ComponentId) || !workspaceId.Equals(port.Workspace.ItemId) || !repositoryUrl.Equals(port.RepositoryURL))
                    return false;
            }
            
            // Reached only when every port passed all three id comparisons.
            return true;
        }

        private bool GetConfirmationToProceed()
        {
            String title = FilesystemUILibraryResources.RemovePendingPort_ConfirmationDialogTitle;
            String message = FilesystemUILibraryResources.RemovePendingPort_ConfirmationDialogMessage;
            // No is the default button, so pressing Enter does not remove anything.
            return MessageDialog.YesNo(Parent, title, message, MessageBoxResult.No) == MessageBoxResult.Yes;
        }
    }
}
