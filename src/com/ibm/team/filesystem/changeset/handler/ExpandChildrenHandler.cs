/*
 * Handles the ExpandChildren command for a change set tree control. When the command runs, it asks
 * the control for the current selection and has the control expand each selected item's children
 * in turn. The command is enabled only while at least one item is selected. Exceptions raised
 * during expansion go to the shared exception handler and are not propagated.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.filesystem.changeset.commands;
using com.ibm.team.filesystem.changeset.data;
using com.ibm.team.filesystem.changeset.resources;
using com.ibm.team.filesystem.changeset.ui;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using System.Windows;
using com.ibm.team.filesystem.changeset.util;
using System.Windows.Input;

namespace com.ibm.team.filesystem.changeset.handler {
    /// <summary>
    /// this handler class handles the event to recursively expand a items children
    /// </summary>
    public class ExpandChildrenHandler : CommandHandler {
        /// <summary>
        /// Gives access to the selection and the expand operation, which the base class does not
        /// provide.
        /// </summary>
        private readonly ChangeSetBaseControl control;
        public ExpandChildrenHandler(ChangeSetBaseControl parentControl) : base(parentControl, ChangeSetExplorerCommands.ExpandChildren) {
            control = parentControl;
        }

        public override String ActionTitle {
            get {
                return ChangeSetExplorerResources.ExpandChildrenMenu;
            }
        }

        protected override String ErrorMessage {
            get {
                return ChangeSetExplorerResources.ErrorFilesOperation;
            }
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args) {
            try {
                // A null or empty selection ends the method at once, before args.Handled is set.
                List<ChangesetTreeItem> items = control.GetSelectedItems();
                if (items == null || items.Count == 0) {
                    return;
                }

                foreach (ChangesetTreeItem item in items) {
                    // Items are expanded in selection order. A failure on one item stops the loop,
                    // so the items after it are not expanded.
                    control.ExpandChildren(item, false);
                }

            } catch (Exception e) {
                ExceptionHandler.Handle(ChangeSetExplorerResources.Expand, ChangeSetExplorerResources.ProblemRefreshChangeSets, e);
            }

            args.Handled = true;
        }

        /// <summary>
        /// The control is queried again on every CanExecute evaluation, so enablement follows the
        /// live selection.
        /// </summary>
        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args) {
            List<ChangesetTreeItem> items = control.GetSelectedItems();
            if (items == null || items.Count == 0) {
                return false;
            }
            return true;
        }

    }
}
