/*
 * Renames the stream selected in a tree view. The constructor records the selection's
 * StreamWorkingCopy. CreateOperation prompts for a name, prefilled with the stream's current name,
 * and returns a RenameStreamOperation against the stream's repository. PostRun raises a
 * stream-renamed event and a sync cache event. When the selection isn't a stream, stream stays
 * null and CreateOperation returns null.
 */
using System.Windows.Controls;
using System.Windows.Input;

using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.foundation.ui;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.operations;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.filesystem.client;

namespace com.ibm.team.scm.ui.handlers
{
    public class RenameStreamCommandHandler : OperationCommandHandler
    {
        private TreeView parent;
        private StreamWorkingCopy stream;

        public RenameStreamCommandHandler(TreeView parentUI) :
            base(parentUI, SCMUILibraryCommands.RenameStream)
        {
            parent = parentUI;
            OperationContext = new OperationContext();

            // The selection is read once here, so later changes in the tree don't change which
            // stream is renamed.
            TreeItem item = (TreeItem)parent.SelectedItem;
            if ( item.Handle is StreamWorkingCopy)
            {
                stream = item.Handle as StreamWorkingCopy;
            }
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
           
            ITeamRepository repo = null;
            string message = null;
           
            if (null != stream)
            {
                repo = stream.Repository;

                message = SCMUILibraryResources.ENTER_STREAM_NAME;

                InputDialog nameDialog = new InputDialog(parent, SCMUILibraryResources.RENAME_TITLE,
                    message, stream.DTO.Name);
                WPFUtil.ShowModalDialog(nameDialog);
                // A null or zero-length name returns null instead of an operation.
                if (nameDialog.Result != null && nameDialog.Result.Length > 0)
                {
                    return new RenameStreamOperation(repo, stream, nameDialog.Result);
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
                return SCMUIConstants.RENAME_STREAM_ACTION;
            }
        }

        protected override string ErrorMessage
        {
            get
            {
                // With no captured stream the name is empty, so the format string still gets its
                // argument.
                string name = string.Empty;
                if (null != stream)
                {
                    name = stream.DTO.Name;
                }
                return string.Format(SCMUIConstants.RENAME_WORKSPACE_ACTION, name);
            }
        }

        public override bool PostRun(AbstractOperation operation, bool exceptionOrCancelled)
        {
            RenameStreamOperation op = operation as RenameStreamOperation;
            // The events fire on success, or after a failure or cancel when the operation isn't
            // cancellable; the operation is the one CreateOperation returned, cast back.
            if (!exceptionOrCancelled || !op.IsCancellable)
            {
                // Fire the stream changed event
                ScmEventMediator mediator = ScmEventMediator.DefaultInstance;
                mediator.OnStreamRenamed(parent, op.Stream);
                PendingChangesSynchronizer.RaiseSyncCacheEvent();
            }
            return true;
        }
    }
}
