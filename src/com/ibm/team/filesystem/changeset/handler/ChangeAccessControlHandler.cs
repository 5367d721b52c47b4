/*
 * Adds a menu command that starts access-control handling for selected files, folders or symbolic
 * links in a change set tree. On execute, each selected item becomes a ReadAccessHandlerArguments
 * record carrying its component, its versionable item and the repository. The whole list then goes
 * to AccessPermissionHandler through an OperationRunner that reports progress in a dialog. The
 * can-execute check and the execute path read the same selection from the parent control.
 */
using System.Collections.Generic;

using System.Windows;
using System.Windows.Input;
using com.ibm.team.filesystem.changeset.data;
using com.ibm.team.filesystem.changeset.ui;
using com.ibm.team.filesystem.changeset.resources;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.filesystem.ui;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.filesystem.changeset.commands;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.scm.rich.rest.dto;

namespace com.ibm.team.filesystem.changeset.handler
{
    public class ChangeAccessControlHandler : CommandHandler, IMenuItemProvider
    {
        /// <summary>
        /// Parent control, used to read the current selection and as the owner of the progress
        /// dialog.
        /// </summary>
        private readonly ChangeSetBaseControl control;
        private readonly string repositoryURL;

        // Constructors:

        public ChangeAccessControlHandler(ChangeSetBaseControl parentControl)
            : base(parentControl, ChangeSetExplorerCommands.ChangeAccessControl)
        {
            this.control = parentControl;
            // The repository URL is read once here and reused for every later execution.
            repositoryURL = parentControl.RepositoryURL;
        }

        public override string ActionTitle
        {
            get
            {
                return ChangeSetExplorerResources.ChangeAccessControlMenu;
            }
        }

        protected override string ErrorMessage
        {
            get
            {
                return ChangeSetExplorerResources.ErrorFilesOperation;
            }
        }

        //IMenuItemProvider

        public ContributedMenuItem GetContributedMenuItem()
        {
            ContributedMenuItem menuItem = new ContributedMenuItem();
            menuItem.Command = ChangeSetExplorerCommands.ChangeAccessControl;
            menuItem.Header = ChangeSetExplorerResources.ChangeAccessControlMenu;
            // Attaches the inherited Binding so that invoking the menu item's command reaches this
            // handler.
            menuItem.CommandBindings.Add(Binding);
            menuItem.MenuGroup = MenuGroup.ITEMS_ACCESS;
            menuItem.Relevance = 8;
            return menuItem;
        }

        // CommandHandler implementation

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs eargs)
        {
            List<ChangesetTreeItem> selectedItems = control.GetSelectedItems();
            ProgressMonitorDialog progressDialog = new ProgressMonitorDialog(control, ChangeSetExplorerResources.OpeningCompareEditor);
            // The progress dialog serves as the viewer that the operation runner reports to.
            HandleChangeAccessControl(selectedItems, repositoryURL, progressDialog);
        }

        /// <summary>
        /// Builds the arguments for the whole selection before starting anything, so the selection
        /// is handled all or nothing. A single item that cannot be resolved ends the method before
        /// the operation runs, even if earlier items were valid.
        /// </summary>
        private static void HandleChangeAccessControl(List<ChangesetTreeItem> selectedItems, string repositoryURL, com.ibm.team.foundation.core.operationrunner.IProgressViewer viewer)
        {
            List<ReadAccessHandlerArguments> readAccessHandlerArguments = new List<ReadAccessHandlerArguments>();
            foreach (ChangesetTreeItem selected in selectedItems)
            {
                // Any null item, or any item that is not a file, folder or symbolic link, abandons
                // the whole request.
                if (selected == null)
                {
                    return;
                }
                if (selected.Type != ChangesetTreeItemType.FILE && selected.Type != ChangesetTreeItemType.FOLDER && selected.Type != ChangesetTreeItemType.SYMLINK)
                {
                    return;
                }
                ReadAccessHandlerArguments arguments = new ReadAccessHandlerArguments();
                // The component ID comes from the nearest COMPONENT node found from the item;
                // without one there is nothing to address, so the request is dropped.
                ChangesetTreeItem componentNode = selected.FindItemOfType(ChangesetTreeItemType.COMPONENT);
                if (componentNode == null)
                {
                    return;
                }
                arguments.componentID = componentNode.ComponentID;
                com.ibm.team.filesystem.rest.client.sync.ChangeSyncDTO change = null;
                // Files and symbolic links carry their change directly as a ChangeSyncDTO, while
                // folders wrap it in a ChangeFolderSyncDTO whose FolderChange holds it.
                if (selected.Type != ChangesetTreeItemType.FOLDER)
                {
                    change = selected.FindHandleOfType<com.ibm.team.filesystem.rest.client.sync.ChangeSyncDTO>();
                }
                else
                {
                    com.ibm.team.filesystem.rest.client.sync.ChangeFolderSyncDTO changeFolder = selected.FindHandleOfType<com.ibm.team.filesystem.rest.client.sync.ChangeFolderSyncDTO>();
                    if (changeFolder != null)
                    {
                        change = changeFolder.FolderChange;
                    }
                }
                if (change == null)
                {
                    return;
                }
                VersionableInfo versionableInfo = new VersionableInfo();
                versionableInfo.ItemID = change.VersionableItemId;
                versionableInfo.Type = change.VersionableItemType;
                // Folders are typed in the "com.ibm.team.scm" namespace, and files and symbolic
                // links in "com.ibm.team.filesystem".
                versionableInfo.TypeNamespace = selected.Type == ChangesetTreeItemType.FOLDER ? "com.ibm.team.scm" : "com.ibm.team.filesystem";
                // Each record holds exactly one versionable, so selecting three files produces
                // three records in the list.
                arguments.versionables = new List<VersionableInfo>() { versionableInfo };
                arguments.repositoryURL = repositoryURL;
                // Only folders also get a parent seed that points at their owning workspace, with
                // type "workspace".
                if (selected.Type == ChangesetTreeItemType.FOLDER)
                {
                    arguments.parentSeed_ItemID = selected.OwningWorkspaceID;
                    arguments.parentSeed_repoUrl = repositoryURL;
                    arguments.parentSeed_Type = "workspace";
                }
                readAccessHandlerArguments.Add(arguments);
            }
            {
                com.ibm.team.foundation.core.operationrunner.OperationRunner<List<ReadAccessHandlerArguments>, List<ScmVersionablePermissionsResult>> op = new com.ibm.team.foundation.core.operationrunner.OperationRunner<List<ReadAccessHandlerArguments>, List<ScmVersionablePermissionsResult>>(viewer);
                // The first delegate performs the permission work on the whole list, and the
                // second receives its List<ScmVersionablePermissionsResult> when it completes.
                op.Run(AccessPermissionHandler.HandleAccessOperationMultipleSelectionRun, readAccessHandlerArguments, AccessPermissionHandler.HandleAccessOperationMultipleSelectionRunCompleted);
            }
        }

        /// <summary>
        /// Enables the command only when every selected item is a FILE or FOLDER, so one symbolic
        /// link in the selection disables it. A null selection list disables it, while an empty
        /// list passes.
        /// </summary>
        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            List<ChangesetTreeItem> selectedItems = control.GetSelectedItems();
            if (selectedItems != null)
            {
                foreach (ChangesetTreeItem selected in selectedItems)
                {
                    if (selected.Type != ChangesetTreeItemType.FILE && selected.Type != ChangesetTreeItemType.FOLDER)
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }
    }
}
