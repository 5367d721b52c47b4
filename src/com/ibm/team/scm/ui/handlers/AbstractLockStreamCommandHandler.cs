/*
 * Serves as an abstract base for commands that lock a whole stream from a tree view, binding the
 * handler to the shared SCMUILibraryCommands.LockStream command. Its one helper builds a single
 * lock request that names just the stream and sends it through FilesystemClient.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.repository.service;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui;
using com.ibm.team.scm.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.locks;

namespace com.ibm.team.scm.ui.handlers
{
    public abstract class AbstractLockStreamCommandHandler : CommandHandler
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        protected AbstractLockStreamCommandHandler(TreeView parentUI) : base(parentUI, SCMUILibraryCommands.LockStream)
        {
        }

        /// <summary>
        /// Gets the title to be used for this action.
        /// </summary>
        public override String ActionTitle
        {
            get { return SCMUIConstants.LOCK_STREAM_ACTION_NAME; }
        }

        #region Helper Functions

        /// <summary>
        /// Checks for cancellation before building anything. The one ParmsLock sets only the
        /// workspace (the stream id and repository URL) and leaves the component and versionable
        /// unset.
        /// </summary>
        protected LockResourcesResultDTO LockStream(string streamId, string repositoryURL, IProgressMonitor monitor)
        {
            if (monitor.Canceled)
            {
                // A cancelled monitor throws instead of returning a result, and no request is
                // sent.
                throw new System.OperationCanceledException();
            }

            ParmsLock[] locks = new ParmsLock[1];
            locks[0] = new ParmsLock();
            locks[0].workspace = new ParmsWorkspace();
            locks[0].workspace.repositoryUrl = repositoryURL;
            locks[0].workspace.workspaceItemId = streamId;
            ParmsLockResources lockResources = new ParmsLockResources();
            lockResources.locks = locks;

            // The caller's monitor is passed straight through, not wrapped in a sub-monitor.
            return FilesystemClient.DefaultInstance.LockResources(lockResources, monitor);
        }

        #endregion
    }

}
