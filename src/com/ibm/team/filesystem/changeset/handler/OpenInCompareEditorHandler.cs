/*
 * Handles the open-in-compare-editor command for a change set tree control and also contributes a
 * matching context-menu item. On execute, each selected item is converted to Arguments with
 * TreeUtils.getArguments. If the Arguments are valid for comparison, the item is run through a
 * shared OperationRunner, with FileOperationsHandlers.OpenInCompareEditor as the work and
 * RunCompleted as the callback. The command is enabled only when the selection is non-empty and
 * every selected item is a file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.handlers;
using System.Windows.Input;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.filesystem.changeset.resources;
using com.ibm.team.filesystem.changeset.commands;
using System.Windows.Controls;
using com.ibm.team.filesystem.changeset.data;
using com.ibm.team.filesystem.ui;
using System.Windows;
using com.ibm.team.filesystem.changeset.ui;
using com.ibm.team.filesystem.changeset.util;


namespace com.ibm.team.filesystem.changeset.handler
{
    public class OpenInCompareEditorHandler : CommandHandler, IMenuItemProvider
    {
        private readonly ChangeSetBaseControl control;
        private readonly String repositoryURL;

        public OpenInCompareEditorHandler(ChangeSetBaseControl parentControl)
            : base(parentControl, ChangeSetExplorerCommands.OpenInCompareEditor)
        {
            control = parentControl;
            // The URL is captured once at construction, so later changes to the control's
            // RepositoryURL are not seen by this handler.
            repositoryURL = parentControl.RepositoryURL;
        }

        public override string ActionTitle
        {
            get
            {
                return ChangeSetExplorerResources.OpenInCompareEditorMenu;
            }
        }

        protected override string ErrorMessage
        {
            get
            {
                return ChangeSetExplorerResources.ErrorFilesOperation;
            }
        }

        public ContributedMenuItem GetContributedMenuItem()
        {
            return new ContributedMenuItem
            {
                Command = ChangeSetExplorerCommands.OpenInCompareEditor,
                Header = ChangeSetExplorerResources.OpenInCompareEditorMenu,
                CommandBindings = { Binding },
                MenuGroup = default(MenuGroup),
                Relevance = 8
            };
        }

        
        protected override void PerformExecute(Object sender, ExecutedRoutedEventArgs eargs)
        {

            List<ChangesetTreeItem> items = control.GetSelectedItems();
            // One progress dialog and one runner serve all selected items, and each valid item
            // starts its own Run.
            IProgressViewer progress = new ProgressMonitorDialog(control, ChangeSetExplorerResources.OpeningCompareEditor);
            OperationRunner<Arguments, Object> runner = new OperationRunner<Arguments, Object>(progress);

            foreach (ChangesetTreeItem item in items)
            {
                Arguments args = TreeUtils.getArguments(item, repositoryURL, null);
                // Items with null Arguments, or with a missing repository URL, component, item id
                // or file name, are skipped without any message.
                if (args != null && args.areArgsValidForCompare())
                {
                    runner.Run(FileOperationsHandlers.OpenInCompareEditor, args, FileOperationsHandlers.RunCompleted);
                }
            }
        }

        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            List<ChangesetTreeItem> items = control.GetSelectedItems();
            if (items == null || items.Count == 0)
            {
                return false;
            }
            // All returns true on an empty sequence, so it is the count check above that disables
            // the command when nothing is selected.
            return items.All(item => item.Type == ChangesetTreeItemType.FILE);
        }
    }
}
