/*
 * Renames the component selected in a tree view. The constructor captures the selected item's
 * component. CreateOperation finds the repository from the selected item's parent (workspace,
 * stream or component folder), or from the component itself. It then asks for a new name in an
 * input dialog and returns a RenameComponentOperation, or null when there is no component or no
 * name. After the run, PostRun raises a component-renamed event and a sync cache event.
 */
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.operations;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.filesystem.client;

namespace com.ibm.team.scm.ui.handlers
{
    public class RenameComponentCommandHandler : OperationCommandHandler
    {
        private TreeView parent;
        /// <summary>
        /// Fixed at construction from the selection at that moment; CreateOperation reads the
        /// selection again only to find the repository.
        /// </summary>
        private ComponentWorkingCopy component;

        public RenameComponentCommandHandler(TreeView parentUI)
            : base(parentUI, SCMUILibraryCommands.RenameComponent)
        {
            parent = parentUI;
            // The cast requires the selection to be a TreeItem. If its Handle isn't a
            // ComponentWorkingCopy, component stays null and CreateOperation returns null.
            TreeItem item = (TreeItem)parent.SelectedItem;
            component = item.Handle as ComponentWorkingCopy;
            OperationContext = new OperationContext();
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            TreeItem item = (TreeItem)parent.SelectedItem;
            TreeItem parentItem = item.Parent;
            ITeamRepository repo = null;
            // The parent's type decides where repo comes from: a workspace's Parent, or the
            // Repository of a stream or component folder.
            if (parentItem.Handle is WorkspaceWorkingCopy)
            {
                WorkspaceWorkingCopy workspace = parentItem.Handle as WorkspaceWorkingCopy;
                repo = workspace.Parent;
            }
            else if (parentItem.Handle is StreamWorkingCopy)
            {
                StreamWorkingCopy stream = parentItem.Handle as StreamWorkingCopy;
                repo = stream.Repository;
            }
            else if (parentItem.Handle is ComponentFolderWorkingCopy)
            {
                ComponentFolderWorkingCopy folder = parentItem.Handle as ComponentFolderWorkingCopy;
                repo = folder.Repository;
            }
            else if (item.Handle is ComponentWorkingCopy)
            {
                ComponentWorkingCopy comp = item.Handle as ComponentWorkingCopy;
                repo = comp.Repository;
            }

            if (null != component)
            {
                string message = SCMUILibraryResources.ENTER_COMPONENT_NAME;
                InputDialog nameDialog = new InputDialog(parent, SCMUILibraryResources.RENAME_TITLE, message, component.Name);
                WPFUtil.ShowModalDialog(nameDialog);
                // A null or empty result, for example when the dialog is dismissed, returns null
                // instead of an operation.
                if (!string.IsNullOrEmpty(nameDialog.Result))
                {
                    return new RenameComponentOperation(repo, component, nameDialog.Result);
                }
                else
                {
                    return null;
                }

            }
            return null;
        }

        public override string ActionTitle
        {
            get
            {
                return "RenameComponent";
            }
        }

        protected override string ErrorMessage
        {
            get
            {
                // With no captured component the name is empty, so the format string still
                // receives its one argument.
                string name = string.Empty;
                if (null != component)
                {
                    name = component.Name;
                }
                return string.Format(SCMUILibraryResources.RENAME_COMPONENT_FAILED_MESSAGE, name);
            }
        }

        public override bool PostRun(AbstractOperation operation, bool exceptionOrCancelled)
        {
            RenameComponentOperation op = operation as RenameComponentOperation;
            // The events fire on success, or after a failure or cancel when the operation isn't
            // cancellable. For example, exceptionOrCancelled false fires them, while true with
            // IsCancellable true skips them.
            if (!exceptionOrCancelled || !op.IsCancellable)
            {
                // Fire the component changed event
                ScmEventMediator mediator = ScmEventMediator.DefaultInstance;
                System.Collections.Generic.List<ComponentWorkingCopy> components = new System.Collections.Generic.List<ComponentWorkingCopy>();
                // The renamed component from the operation is wrapped in a one-element list,
                // because OnComponentRenamed takes a list.
                components.Add(op.Component);
                mediator.OnComponentRenamed(parent, op.Repository,
		                                    op.Workspace, components);
                PendingChangesSynchronizer.RaiseSyncCacheEvent();
            }
            return true;
        }
    }
}
