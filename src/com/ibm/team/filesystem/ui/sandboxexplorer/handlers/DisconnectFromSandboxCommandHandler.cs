/*
 * Disconnects the selected share roots in the sandbox tree from the repository. PerformExecute
 * collects a path for each selected SandboxTreeItem whose handle is a SandboxItemWrapper. It puts
 * those paths and the sandbox path into DisconnectArguments and hands them to a blocking
 * OperationRunner behind a progress dialog. DisconnectOperation does the work through
 * ShareDisconnectUtility. DisconnectCompleted then reports an error or announces the disconnected
 * folders through ScmEventMediator. The sandbox path is read once, in the constructor, and both
 * steps use it.
 */
using System;
using System.Collections.Generic;


using System.IO;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows;

using com.ibm.team.foundation.ui.util;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.ui.sandboxexplorer.commands;
using com.ibm.team.filesystem.ui.sandboxexplorer.resources;
using com.ibm.team.filesystem.client;
using com.ibm.team.scm.ui;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.scm.ui.util;
using com.ibm.team.filesystem.ui;
using com.ibm.team.scm.common.events;



namespace com.ibm.team.filesystem.ui.sandboxexplorer.handlers
{
   internal class DisconnectFromSandboxCommandHandler : SandboxAbstractCommandHandler
   {
        private TreeView parent;
        private SandboxItemWrapper wrapper;
        private string sandbox;
        /// <summary>
        /// This is set from the tree's selection when the handler is built, not when it executes,
        /// and ErrorMessage formats its FullName.
        /// </summary>
        private FileSystemInfo fileSystemInfo;

        public DisconnectFromSandboxCommandHandler(TreeView parentUI) :base(parentUI, SandboxExplorerCommands.DisconnectFromRepository)
        {
            parent = parentUI;

            // The selection is read only once, here. An empty selection or a non-wrapper handle
            // leaves wrapper and fileSystemInfo null, and later selection changes do not update
            // them.
            TreeItem treeItem = (TreeItem)parent.SelectedItem;
            if (treeItem != null && treeItem.Handle is SandboxItemWrapper)
            {
                wrapper =  treeItem.Handle as SandboxItemWrapper;
                fileSystemInfo = wrapper.Handle;
            }

            // This is the cached copy file area path. It is passed to GetSandboxItemPath for every
            // selected item and stored in the arguments, so the completion event names the same
            // sandbox.
            sandbox = SyncCache.Instance.GetCopyFileArea();
        }



        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs e)
        {
            object treeObj = e.Parameter;
            // Only a CustomTreeView parameter leads to a disconnect; any other parameter makes the
            // command do nothing.
            if (treeObj is CustomTreeView)
            {
                CustomTreeView view = (CustomTreeView)treeObj;

                List<object> selectedFiles = view.GetSelectedItems();

                IList<string> shareRoots = new List<string>();

                foreach (object obj in selectedFiles)
                {                    
                    // Selected objects that are not SandboxTreeItems with a SandboxItemWrapper
                    // handle are skipped without notice. A selection with none of them still runs
                    // the disconnect, with an empty ShareRoots list.
                    if (obj is SandboxTreeItem)
                    {
                        SandboxTreeItem item = obj as SandboxTreeItem;
                        object itemHandle = item.Handle;
                        if (itemHandle is SandboxItemWrapper)
                        {
                            SandboxItemWrapper wrapper = itemHandle as SandboxItemWrapper;
                            string path = GetSandboxItemPath(wrapper, sandbox);
                            shareRoots.Add(path);
                        }
                    }
                }

                DisconnectArguments args = new DisconnectArguments();
                args.IncludesSolution = false;
                args.Sandbox = sandbox;
                args.ShareRoots = shareRoots;


                IProgressViewer progressViewer = new ProgressMonitorDialog(parent, SandboxExplorerResources.DISCONNECT_TITLE);
                OperationRunner<DisconnectArguments, object> runner = new OperationRunner<DisconnectArguments, object>(progressViewer);
                runner.IsBlocking = true;
                // Run receives the work method and the completion callback. DisconnectCompleted
                // gets the same args back, together with the result, the cancel flag and any
                // exception.
                runner.Run(this.DisconnectOperation, args, DisconnectCompleted);
                
            }
        }

        private object DisconnectOperation(DisconnectArguments args, IProgressMonitor monitor)
        {
            try
            {
                // Progress is split into 100 units: 90 go to the sub monitor used by Disconnect,
                // and the last 10 are reported in finally. The reassigned monitor therefore
                // reaches its end whether Disconnect returns or throws.
                monitor = ProgressMonitorUtil.BeginWork(monitor, SandboxExplorerResources.DISCONNECTING_PROJECTS, 100);
                return ShareDisconnectUtility.Disconnect(args, new SubProgressMonitor(monitor, 90));
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }
        }
        private void DisconnectCompleted(DisconnectArguments argument, object result, bool iscanceled, Exception exception)
        {
            // A cancelled run ends here, with neither an error dialog nor a disconnect event.
            if (iscanceled)
            {
                return;
            }
            if (exception != null)
            {

                // A failure is shown to the user, and no folders are announced as disconnected.
                ExceptionHandler.Handle(SandboxExplorerResources.DISCONNECT_TITLE, SandboxExplorerResources.COULD_NOT_DISCONNECT, exception);
                return;
            }
            
     
            // The roots sent to listeners are copied into a new List from the arguments that were
            // passed to the operation.
            List<string> shareRootPaths = new List<string>();
            shareRootPaths.AddRange(argument.ShareRoots);

            ScmEventMediator.DefaultInstance.OnFoldersDisconnected(argument.Sandbox, shareRootPaths);
            
         }      

        public override string ActionTitle
        {
            get
            {
                return SandboxExplorerConstants.DISCONNECT_FROM_REPOSITORY_ACTION_NAME;
            }
        }

        protected override string ErrorMessage
        {
            get
            {
                return String.Format(SandboxExplorerResources.DISCONNECT_FROM_REPOSITORY_FAILED_MESSAGE, fileSystemInfo.FullName);
            }
        }
    }

}
