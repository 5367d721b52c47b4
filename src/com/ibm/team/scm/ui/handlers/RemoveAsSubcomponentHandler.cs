/*
 * Handles a tree command that removes one selected subcomponent from its parent component in a
 * workspace. CreateOperation reads the selection from the tree passed as the command parameter. It
 * asks the user to confirm, then builds a RemoveAsSubcomponentOperation. CreateOperation also
 * stores the repository and workspace in fields, and PostRun reads them when it raises the
 * hierarchy-changed event, so PostRun depends on CreateOperation having run first for the same
 * command. EvaluateCanExecute only checks the selection count; the detailed checks on the item
 * happen in CreateOperation.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.process.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.operations;
using com.ibm.team.scm.ui.util;
using com.ibm.team.repository.client;
using System.Diagnostics;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.scm.ui.handlers
{
    public class RemoveAsSubcomponentHandler : OperationCommandHandler
    {
        private readonly TreeView parent;
        /// <summary>
        /// Set by CreateOperation and read later by PostRun; they keep the last values assigned
        /// even when CreateOperation returns null.
        /// </summary>
        private ITeamRepository repository;
        Workspace workspace;
        
        public RemoveAsSubcomponentHandler(TreeView parentUI) : base(parentUI, SCMUILibraryCommands.RemoveAsSubcomponent)
        {
            this.parent = parentUI;
        }
        public override string ActionTitle
        {
            get { return SCMUILibraryResources.REMOVE_AS_SUBCOMPONENT_ACTION; }
        }
        protected override string ErrorMessage
        {
            get { return SCMUILibraryResources.RemoveAsSubcomponent_FailedMessage; }
        }
        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            Object p = ea.Parameter;
            // The command parameter is the tree control itself, not the selected item, so the
            // selection is read from the tree.
            if (p is CustomTreeView)
            {
                CustomTreeView tree = p as CustomTreeView;
                List<object> selectedItems = tree.GetSelectedItems();
                // Zero or several selected items yield no operation; the case is only traced at
                // verbose level, not reported to the user.
                if (selectedItems.Count != 1)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "Remove as Subcomponent command should be enabled for only single selection. Can not proceed with operation.");
                    return null;
                }
                Object selected = selectedItems[0];
                if (selected is ScmTreeItem)
                {
                    ScmTreeItem treeItem = selected as ScmTreeItem;
                    // Items whose handle is not a hierarchical component working copy fall through
                    // to the final null.
                    if(treeItem.Handle is IHierarchicalComponentWorkingCopy)
                    {
                        IHierarchicalComponentWorkingCopy workingCopy = treeItem.Handle as IHierarchicalComponentWorkingCopy;
                        repository = workingCopy.Repository;
                        workspace = workingCopy.Parent;
                        IHierarchicalComponentWorkingCopy parentComponent = workingCopy.ParentComponent;
                        // A component with no parent component cannot be detached from one, so
                        // nothing is built; the fields above are already assigned at this point.
                        if(parentComponent == null || repository == null || workspace == null)                        
                            return null;     
                      
                        // If the user answers No, the method falls through to return null and no
                        // operation is created.
                        if (ConfirmWithUser(workingCopy, parentComponent))
                        {
                            return new RemoveAsSubcomponentOperation(repository, workspace, parentComponent, workingCopy);
                        }
                    }
                }
            }
            return null;
        }
        public override bool PostRun(AbstractOperation operation, bool exceptionOrCancelled)
        {
            // The event is raised only after a successful, uncancelled run of this handler's own
            // operation type.
            if (!exceptionOrCancelled && operation is RemoveAsSubcomponentOperation)
            {
                RemoveAsSubcomponentOperation removeOp = operation as RemoveAsSubcomponentOperation;
                
                // The operation's result lists the parent components affected by the removal; it
                // is handed on unchanged to the event listeners.
                List<IHierarchicalComponentWorkingCopy> parentsOfDeleted = removeOp.Result;
                  
                ScmEventMediator.DefaultInstance.OnComponentHierarchyChanged(this, repository, workspace, parentsOfDeleted);
            }
            // Returns true whether or not the event was raised.
            return true;
        }

        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            Object p = args.Parameter;
            if (p is CustomTreeView)
            {
                CustomTreeView tree = p as CustomTreeView;
                List<object> selectedItems = tree.GetSelectedItems();
              
                // Only the count is checked, so the command can be enabled for a single item that
                // CreateOperation later ignores.
                return selectedItems.Count == 1;
            }
            return false;
        }
        
        /// <summary>
        /// Prompts users for confirmation to remove a subcomponent as a subcomponent.
        /// </summary>
        /// <returns>true iff user chose to proceed with Remove as subcomponent</returns>
        private bool ConfirmWithUser(IHierarchicalComponentWorkingCopy toRemove, IHierarchicalComponentWorkingCopy parentComponent)
        {
            // The missing-component message is formatted with the parent's name only, while the
            // normal message also names the component being removed.
            bool removeMissingComponent = toRemove is MissingComponentWorkingCopy;

            //message varies depending on whether the subcomponent to remove is a missing component
            string msg = removeMissingComponent ? string.Format(SCMUILibraryResources.RemoveAsSubcomponent_ConfirmationForMissingSubcomponent, parentComponent.Name) :
                string.Format(SCMUILibraryResources.RemoveAsSubcomponent_ConfirmationMessage, toRemove.Name, parentComponent.Name);

            // Yes is the default button, so pressing Enter confirms the removal.
            MessageBoxResult confirmed = MessageDialog.YesNo(parent, SCMUILibraryResources.RemoveAsSubcomponent_DialogTitle,
                msg, MessageBoxResult.Yes);

            return confirmed == MessageBoxResult.Yes;
        }
    }
}
