/*
 * Base for command handlers that unlock a stream. It binds the handler to the UnlockStream command
 * on a tree view and gives subclasses two helpers: one sends a single-stream unlock request
 * through the filesystem client, the other asks the user to confirm with OK/Cancel. Subclasses can
 * confirm first and then call UnlockStream with their operation's progress monitor.
 */
using System;
using System.Windows.Controls;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.locks;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.util;
using System.Windows;
using com.ibm.team.scm.ui.commands;

namespace com.ibm.team.scm.ui.handlers
{
	public abstract class AbstractUnlockStreamCommandHandler : CommandHandler
	{
		public AbstractUnlockStreamCommandHandler(TreeView parentUI)
            : base(parentUI, SCMUILibraryCommands.UnlockStream)
		{
		}

        

        public override string ActionTitle
        {
            get { return SCMUIConstants.UNLOCK_STREAM_ACTION_NAME; }
        }

        protected UnlockResourcesResultDTO UnlockStream(string streamId, string repositoryURL, bool unlockLockOfOther, IProgressMonitor monitor)
        {
            // Cancellation is checked before the request is built, so a cancelled operation never
            // reaches the unlock call.
            if (monitor.Canceled)
            {
                throw new OperationCanceledException();
            }
            ParmsUnlock[] ws_locks = new ParmsUnlock[1];
            ws_locks[0] = new ParmsUnlock();
            ws_locks[0].workspace = new ParmsWorkspace();
            ws_locks[0].workspace.repositoryUrl = repositoryURL;
            ws_locks[0].workspace.workspaceItemId = streamId;

            ParmsUnlockResources parms = new ParmsUnlockResources();
            parms.locks = ws_locks;
            parms.lockDilemmaHandler = new ParmsLockDilemmaHandler();
            // true sends "continue", letting the unlock proceed on locks owned by another user;
            // false sends "cancel".
            parms.lockDilemmaHandler.currentUserDoesntOwnLock = unlockLockOfOther ? "continue" : "cancel";
            return FilesystemClient.DefaultInstance.UnlockResources(null, parms, monitor);
        }

        protected bool PromptOkCancel(String title, String message)
        {
            MessageBoxResult res = com.ibm.team.foundation.ui.MessageDialog.OkCancel(ParentControl, title, message, MessageBoxResult.OK);
            return res == MessageBoxResult.OK;
        }
        

	}
}
