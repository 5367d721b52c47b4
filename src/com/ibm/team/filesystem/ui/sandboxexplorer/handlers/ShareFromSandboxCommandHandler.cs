/*
 * Shares the selected sandbox files or folders into the repository through a wizard.
 * PerformExecute may ask for confirmation, gathers a path for each selected wrapper item, and
 * shows a modal share wizard seeded with those paths. It then passes the wizard output to a
 * blocking OperationRunner. ShareOperation calls ShareDisconnectUtility.Share, which also fills
 * three fields that record whether a workspace or component was created. ShareCompleted reads
 * those fields to choose a refresh and then announces the shared roots through ScmEventMediator.
 * ShareOperation must therefore finish before ShareCompleted runs.
 */
using System;
using System.Collections.Generic;


using System.IO;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using com.ibm.team.foundation.ui.dialogs;


using com.ibm.team.filesystem.ui.sandboxexplorer.resources;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.ui.sandboxexplorer.commands;
using com.ibm.team.foundation.ui;

using com.ibm.team.scm.client;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.common;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.scm.ui.util;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.common.events;
using com.ibm.team.filesystem.rest.client.share;
namespace com.ibm.team.filesystem.ui.sandboxexplorer.handlers
{
    /// <summary>
    /// This class is used to handle the share of a sandbox file or folder in the repository.
    /// </summary>
    internal class ShareFromSandboxCommandHandler : SandboxAbstractCommandHandler
    {        
        TreeView parent;

        /// <summary>
        /// This is read once, from FilesystemClient's current sandbox, when the handler is built.
        /// Every path and argument in later executions uses it.
        /// </summary>
        private string sandbox;
        private FileSystemInfo fileSystemInfo;

        /// <summary>
        /// The caller chooses this value. NegotiateWorkspace adds a confirmation prompt, and the
        /// value is always passed on to the wizard input.
        /// </summary>
        private ShareTypes shareType = ShareTypes.NegotiateWorkspace;
        /// <summary>
        /// These three fields are written by Share through out parameters in ShareOperation and
        /// read in ShareCompleted to decide which workspace view to refresh.
        /// </summary>
        bool newComponentCreated = false;
        bool newWorkspaceCreated = false;
        WorkspaceWorkingCopy shareToNewComponentWorkspace = null;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parentUI"> The tree view of the sandbox explorer.</param>
        /// <param name="shareType">The kind of share to perform.</param>
        public ShareFromSandboxCommandHandler(TreeView parentUI, ShareTypes shareType) : base(parentUI, SandboxExplorerCommands.ShareInRepository)       
        {
            parent = parentUI;
            
            this.sandbox = FilesystemClient.DefaultInstance.CurrentSandbox;

            this.shareType = shareType;
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs e)
        {
            if (shareType == ShareTypes.NegotiateWorkspace)
            {
                // Any answer other than Yes ends the command before the selection is read.
                MessageBoxResult result = MessageDialog.YesNo(SandboxExplorerResources.SHARE_TITLE, SandboxExplorerResources.SHARE_FROM_SANDBOX_WARNING, MessageBoxResult.Yes);
                if (result != MessageBoxResult.Yes)
                {
                    return;
                }
            }

            object treeObj = e.Parameter;

            if (treeObj is CustomTreeView)
            {
                IList<string> paths = new List<string>();
                CustomTreeView view = (CustomTreeView)treeObj;
                List<object> selectedFiles = view.GetSelectedItems();
                IList<Pattern> ignoreList = new List<Pattern>();

                foreach (object obj in selectedFiles)
                {
                    if (obj is SandboxTreeItem)
                    {
                        SandboxTreeItem item = obj as SandboxTreeItem;
                        object itemHandle = item.Handle;
                        if (itemHandle is SandboxItemWrapper)
                        {
                            SandboxItemWrapper wrapper = itemHandle as SandboxItemWrapper;
                            // This is overwritten for each wrapper item, so ErrorMessage names the
                            // last such item in the selection.
                            fileSystemInfo = wrapper.Handle;                           
                            
                            string path = GetSandboxItemPath(wrapper, sandbox);
                            paths.Add(path);                         

                        }
                        
                    }
                    
                }             
                
                ShareWizardInput input = new ShareWizardInput();
                input.Sandbox = sandbox;
                input.ShareRoots = paths;
                input.SelectedShareRoots = paths;      
                // Ignores are reviewed only when no path was collected. For example, a selection
                // of two wrapper items gives a Count of 2, so ReviewIgnores is false.
                input.ReviewIgnores = (paths.Count == 0);            
                // The ignore list is handed over empty, so the wizard starts with no default
                // patterns.
                input.DefaultIgnoreList = ignoreList;
                input.ShareType = shareType;

                
                WizardDialogBox shareDialog = new WizardDialogBox(null, input);
                bool? accepted = WPFUtil.ShowModalDialog(shareDialog);
                // The output is read before the acceptance check and is discarded if the wizard is
                // not accepted.
                ShareWizardOutput output = shareDialog.WizardOutput;

                if (!accepted.Value)
                {
                    return;
                }

                ShareArguments args = new ShareArguments();
                args.Output = output;
                args.Sandbox = sandbox;
                args.ShareSolution = false;
                // The roots that are shared come from the wizard output, not from the paths
                // collected above, so the roots chosen in the wizard replace the tree selection.
                args.ShareRoots = output.ShareRoots;
                IProgressViewer progressViewer = new ProgressMonitorDialog(parent, SandboxExplorerResources.SHARE_TITLE);
                OperationRunner<ShareArguments, ShareResultDTO> runner = new OperationRunner<ShareArguments, ShareResultDTO>(progressViewer);
                runner.IsBlocking = true;
                runner.Run(this.ShareOperation, args, ShareCompleted);

            }

            
        }
        
        private ShareResultDTO ShareOperation(ShareArguments args, IProgressMonitor monitor)
        {            
            try
            {
                // As with the disconnect, 90 of the 100 units go to Share and the last 10 are
                // reported in finally, whether Share returns or throws.
                monitor = ProgressMonitorUtil.BeginWork(monitor, SandboxExplorerResources.SHARING_SELECTED, 100);
                return ShareDisconnectUtility.Share(args, out newComponentCreated, out newWorkspaceCreated, out shareToNewComponentWorkspace, new SubProgressMonitor(monitor,90));
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }
        }
        private void ShareCompleted(ShareArguments args, ShareResultDTO result, bool isCancelled, Exception error)
        {
            // When a new workspace was created, all workspace groups are refreshed and the
            // component case is not checked. Only when no new workspace was created does a new
            // component refresh the single workspace that Share returned.
            if (newWorkspaceCreated)
            {
                this.RefreshMyWorkspaces();
            }
            else if (newComponentCreated)
            {
                this.RefreshWorkspaceWithNewComponent(shareToNewComponentWorkspace);
            }

            // Cancelling, an error, or a null result when wizard output was present all lead into
            // this branch, but only an error is reported. Execution then continues to the shared
            // event in every case.
            if (isCancelled || (args.Output != null && result == null) || error != null)
            {
                if (error != null)
                {
                    ExceptionHandler.Handle(SandboxExplorerResources.SHARE_TITLE, SandboxExplorerResources.ERROR_SHARING, error);
                }
            }

            List<string> shareRootPaths = new List<string>();


            // This holds the roots taken from the wizard output in PerformExecute.
            shareRootPaths.AddRange(args.ShareRoots);

            ScmEventMediator.DefaultInstance.OnFoldersShared(args.Sandbox, shareRootPaths);
            
        }

        private void RefreshWorkspaceWithNewComponent(WorkspaceWorkingCopy shareToNewComponentWorkspace)
        {            
                ScmEventMediator.DefaultInstance.OnWorkspaceRefreshed(shareToNewComponentWorkspace);
            
        }

        private void RefreshMyWorkspaces()
        {
            ScmEventMediator.DefaultInstance.OnWorkspaceGroupsRefreshed();
        }

        public override string ActionTitle
        {
            get
            {
                return "ShareSandboxFileOrFolder";
            }
        }

        protected override string ErrorMessage
        {
            get
            {
                return String.Format(SandboxExplorerResources.SHARE_IN_REPOSITORY_FAILED_MESSAGE, fileSystemInfo.FullName);
            }
        }
    }
}
