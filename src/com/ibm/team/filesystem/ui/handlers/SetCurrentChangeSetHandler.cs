/*
 * Lets the user make one selected outgoing change set the current one. The command is enabled only
 * for a single selected item that is neither a complete change set nor already current. Executing
 * it wraps that item's artifact in a SetCurrentChangeSetOperation for the base handler to run.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.filesystem.client.operations;

namespace com.ibm.team.filesystem.ui.handlers
{
    public class SetCurrentChangeSetHandler : OperationCommandHandler, IMenuItemProvider
    {
        /// <summary>
        /// The pending changes view whose selection both the enablement test and CreateOperation
        /// read.
        /// </summary>
        private readonly AbstractPendingChangesControl control;
        public SetCurrentChangeSetHandler(AbstractPendingChangesControl control)
            : base(control, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.SetCurrentChangeSetCommand)
        {
            this.control = control;
        }

        #region OperationCommandHandler

        public override string ActionTitle
        {
            get
            {
                return FilesystemUILibraryResources.SetCurrrentChangeSet;
            }
        }

        /// <summary>
        /// A general message for presentation when this command fails.
        /// </summary>
        protected override string ErrorMessage
        {
            get
            {
                return FilesystemUILibraryResources.ProblemSetCurrrentChangeSet;
            }
        }
        #endregion

        #region IMenuItemProvider

        /// <summary>
        /// Menu entry in the commands-end group with relevance 8, carrying this handler's Binding.
        /// </summary>
        public ContributedMenuItem GetContributedMenuItem()
        {
            ContributedMenuItem setCurrentChangeSetMenuItem = new ContributedMenuItem();
            setCurrentChangeSetMenuItem.Command = (ICommand)FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.SetCurrentChangeSetCommand;
            setCurrentChangeSetMenuItem.Header = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.SetCurrentChangeSetCommand.Text;
            setCurrentChangeSetMenuItem.Icon = FilesystemImageCollection.GetImage("images\\set_active.gif");
            setCurrentChangeSetMenuItem.CommandBindings.Add(Binding);
            setCurrentChangeSetMenuItem.MenuGroup = MenuGroup.COMMANDS_END;
            setCurrentChangeSetMenuItem.Relevance = 8;
            return setCurrentChangeSetMenuItem;
        }
        #endregion

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            // Returns null, so no operation is created, unless exactly one item is selected and it
            // is an outgoing change set; the enablement test does not check the item type, so
            // other kinds of items are turned away only here.
            List<PCTreeItem> selectedTreeItems = control.GetSelectedItems();
            if (selectedTreeItems == null || selectedTreeItems.Count != 1)
            {
                return null;
            }
            if (selectedTreeItems[0].Type != PCTreeItemType.OUTGOING_CHANGESET)
            {
                return null;
            }

            return new SetCurrentChangeSetOperation(
                (selectedTreeItems[0].ToArtifact() as ChangeSetArtifact));
        }

        /// <summary>
        /// Disabled for an empty selection or more than one item, for a complete change set, and
        /// for the change set that is already current.
        /// </summary>
        protected override bool EvaluateCanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs args)
        {
            List<PCTreeItem> selectedItems = control.GetSelectedItems();
            if (selectedItems == null || selectedItems.Count != 1)
            {
                return false;
            }
            if (TreeItemsUtil.AreThereCompleteChangeSets(selectedItems))
            {
                return false;
            }
            if (TreeItemsUtil.IsCurrentChangeSet(selectedItems[0]))
            {
                return false;
            }
            return true;
        }
    }
}
