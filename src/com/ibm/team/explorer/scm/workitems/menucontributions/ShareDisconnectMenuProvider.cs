using System;
using System.Collections.Generic;
using System.Windows;
using com.ibm.team.explorer.scm.data;
using com.ibm.team.explorer.scm.workitems.resources;
using com.ibm.team.foundation.core.explorer.preferences;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.explorer.utils;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.operationparms;
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.workitem.data;
using com.ibm.team.scm.workitem.util;
using com.ibm.team.filesystem.ui.sandboxexplorer;
using com.ibm.team.filesystem.rest.client.share;
using com.ibm.team.filesystem.common.exceptions;

namespace com.ibm.team.explorer.scm.workitems.menucontributions
{
    /// <summary>
    /// This class manages the state of the Share and Disconnect menu items.
    /// </summary>
    /// <remarks>
    /// The methods here run in the context of the Sandbox Explorer (SCM Window Explorer).
    /// </remarks>
    internal sealed class ShareDisconnectMenuProvider
    {
        /// <summary>
        /// This provider's memoizer.
        /// </summary>
        private Memoizer _m;

        /// <summary>
        /// Provides the contributed menu items.
        /// </summary>
        /// <param name="m">The memoizer provided by the Sandbox Explorer.</param>
        /// <returns>The contributed menu items</returns>
        public ICollection<ExplorerMenuItem> GetContributions(Memoizer m)
        {
            // The memoizer is kept in a field because the CanShow callbacks take only the item
            // list and read selection facts through it, so it must be set before any of them run.
            _m = m;
            var menus = new List<ExplorerMenuItem>
                 {
                     new ExplorerMenuItem(
                         ScmWorkItemCommonResources.Share,
                         MenuItemType.Normal,
                         CanShowShare,
                         DoShareFolders,
                         ScmWorkItemCommonResources.ShareHelp,
                         41,
                         ExplorerImageCollection.GetImagePath("share-menu.ico")
                     ),
                     new ExplorerMenuItem(
                         ScmWorkItemCommonResources.Disconnect,
                         MenuItemType.Normal,
                         CanShowDisconnect,
                         DoDisconnect,
                         ScmWorkItemCommonResources.DisconnectHelp,
                         41,
                         ExplorerImageCollection.GetImagePath("disconnect-menu.ico")
                     )
                 };
            // Both Share entries use the same label and order value; the share folders and share
            // files checks need disjoint selections (folders against files), so only one of them
            // shows at a time.
            menus.Add(new ExplorerMenuItem(
                         ScmWorkItemCommonResources.Share,
                         MenuItemType.Normal,
                         CanShowShareFiles,
                         DoShareFiles,
                         ScmWorkItemCommonResources.ShareHelp,
                         41,
                         ExplorerImageCollection.GetImagePath("share-menu.ico")
                     ));
            return menus;
        }

        /// <summary>
        /// Provides the Share state.
        /// </summary>
        /// <param name="items">The file items the user selected in the Sandbox Explorer.</param>
        private bool CanShowShare(IList<FileItem> items)
        {
            // Check for the pre-requisites here...
            if (_m.PreRequisiteChecksFailed())
            {
                return false;
            }

            // A folder selection is shareable only when nothing in it is already shared and no
            // metadata folder is selected; any shared or non-folder item hides the entry.
            if (_m.AllAreUnShared() && _m.AllAreFolders() && !_m.HasDotJazzFolders())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Presents the Share wizard.  Share the selected items to the repository.
        /// </summary>
        /// <param name="hwnd">The parent window, if any.</param>
        /// <param name="items">The selected Sandbox Explorer file items.</param>
        private static void DoShareFolders(System.IntPtr hwnd, IList<FileItem> items)
        {
            DoShare(hwnd, items, ShareTypes.Folders);
        }

        /// <summary>
        /// Present the user with the share UI for folders or files.
        /// </summary>
        /// <param name="hwnd">The parent window, if any.</param>
        /// <param name="items">The selected Sandbox Explorer file items.</param>
        /// <param name="shareType">The type of share, file or folder.</param>
        private static void DoShare(System.IntPtr hwnd, IList<FileItem> items, ShareTypes shareType)
        {
            // Get the sandbox info.
            ProgressMonitorDialog dlg = new ProgressMonitorDialog(null, ScmWorkItemCommonResources.Share);
            // This first pass only gathers sandbox and path information, so it may be cancelled;
            // cancelling shows nothing and never opens the wizard.
            OperationRunner<SCMDelegateInParms, SCMDelegateOutParms> runner = new OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>(dlg) { IsBlocking = true, CanCancel = true };
            runner.Run(
                delegate(SCMDelegateInParms inparms, IProgressMonitor monitor)
                {
                    try
                    {
                        // Work is begun with a total of 10 while the sub-monitor claims 100 of it;
                        // the sub-task reports against its own scale, so the outer bar's totals
                        // are uneven.
                        monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWorkItemCommonResources.GettingResourceProperties, 10);
                        return ScmWinExplorerUtils.PreOp(inparms, new SubProgressMonitor(monitor, 100));
                    }
                    finally
                    {
                        // Done is called in finally so the progress dialog closes even when PreOp
                        // throws; the exception then reaches the completion delegate as e.
                        monitor.Done();
                    }
                },
                new SCMDelegateInParms(items, dlg.Dispatcher),
                delegate(SCMDelegateInParms inparms, SCMDelegateOutParms outparms, System.Boolean isCancelled, System.Exception e)
                {
                    // Completed operation.
                    if (isCancelled)
                    {
                        return;
                    }

                    if (e != null)
                    {
                        ScmWinExplorerUtils.CreateAndShowErrorDialog(inparms.Dispatcher, e);
                        return;
                    }

                    // Both parameter objects are checked because a run can finish with no error
                    // and no result; ShareHelper reads from both.
                    if (inparms == null || outparms == null)
                    {
                        return;
                    }

                    // Finished running delegate so run the nonblocking UI code - which should be thin.
                    ScmWinExplorerUtils.RunNonBlockingUiDelegate(inparms.Dispatcher, (Action)(() => ShareHelper(inparms, outparms, shareType)));
                });
        }

        /// <summary>
        /// Provides the enabled state of the Share files menu item.
        /// </summary>
        /// <param name="items">The file items the user selected in the Sandbox Explorer.</param>
        private bool CanShowShareFiles(IList<FileItem> items)
        {
            // Check for the pre-requisites here...
            if (_m.PreRequisiteChecksFailed())
            {
                return false;
            }

            // File sharing needs every selected item to be an unshared file with the same parent,
            // so a mixed or multi-folder selection hides this entry.
            if (_m.AllAreFiles() && _m.AllAreSiblings() && _m.AllAreUnShared())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Presents the Share wizard in file sharing mode.  Share the selected files to the repository.
        /// </summary>
        /// <param name="hwnd">The parent window, if any.</param>
        /// <param name="items">The selected Sandbox Explorer file items.</param>
        private static void DoShareFiles(System.IntPtr hwnd, IList<FileItem> items)
        {
            DoShare(hwnd, items, ShareTypes.Files);
        }

        /// <summary>
        /// Helper method for presenting the UI in the non-blocking thread.
        /// </summary>
        /// <param name="inparms">The input paramters.</param>
        /// <param name="outparms">The output parameters.</param>
        /// <param name="shareType">The type of share, either folder or file.</param>
        private static void ShareHelper(SCMDelegateInParms inparms, SCMDelegateOutParms outparms, ShareTypes shareType)
        {
            var patterns = new List<com.ibm.team.scm.ui.Pattern>();
            // The wizard starts with all selected paths chosen, and the ignore review is turned on
            // only when the path list is empty.
            var input = new ShareWizardInput
            {
                Sandbox = outparms.Sandbox,
                ShareRoots = inparms.Paths,
                SelectedShareRoots = inparms.Paths,
                ReviewIgnores = inparms.Paths.Count == 0,
                DefaultIgnoreList = patterns,
                SetComponentCreateVisibility = VisibilityData.PUBLIC_SCOPE,
                ShareType = shareType
            };

            var dialog = new WizardDialogBox(null, input);

            // The dialog will run the share operation.
            var success = WPFUtil.ShowModalDialog(dialog).Value;
            // Output is read before the success check, but it is used only after the wizard
            // reports success; a cancelled or closed wizard ends here.
            var output = dialog.WizardOutput;

            if (!success)
            {
                return;
            }
            // Visibility is forced to public after the wizard closes, replacing whatever the
            // wizard output held, so new components always get public scope.
            output.NewComponentVisibility = new SourceArtifactVisibility(VisibilityData.PUBLIC_SCOPE, null);
            var shareArgs = new ShareArguments
            {
                Output = output,
                Sandbox = outparms.Sandbox,
                ShareSolution = false,
                ShareRoots = output.ShareRoots
            };
            var dlg = new ProgressMonitorDialog(null, ScmWorkItemCommonResources.Share);
            // Unlike the preparation pass, the share run sets no CanCancel, so once it starts it
            // runs to completion or fails.
            OperationRunner<ShareArguments, ShareResultWithWorkspace> runner = new OperationRunner<ShareArguments, ShareResultWithWorkspace>(dlg) { IsBlocking = true };
            runner.Run(
                delegate(ShareArguments arguments, IProgressMonitor monitor)
                {
                    return ShareOperation(arguments, shareType, monitor);
                },
                shareArgs,
                delegate(ShareArguments arguments, ShareResultWithWorkspace result, System.Boolean isCancelled, System.Exception error)
                {
                    ShareCompleted(dlg, arguments, shareType, result, isCancelled, error);
                });
        }

        /// <summary>
        /// Performs the share operation.
        /// </summary>
        /// <param name="args">The arguments for the share operation.</param>
        /// <param name="shareType">The type of share performed.</param>
        /// <param name="monitor">The operation's progress monitor.</param>
        /// <returns>The result of the share operation.</returns>
        private static ShareResultWithWorkspace ShareOperation(ShareArguments args, ShareTypes shareType, IProgressMonitor monitor)
        {
            try
            {
                // The monitor total is 100: 90 goes to the share call through the sub-monitor and
                // the last 10 are reported in finally.
                monitor = ProgressMonitorUtil.BeginWork(monitor, shareType == ShareTypes.Files ? ScmWorkItemCommonResources.Sharing_File_Message : ScmWorkItemCommonResources.Sharing_Folder_Message, 100);

                bool workspaceUpdated;
                bool sync;
                WorkspaceWorkingCopy wwc;
                var result = ShareDisconnectUtility.Share(args, out sync, out workspaceUpdated, out wwc, new SubProgressMonitor(monitor, 90));

                // Get a new Workspace if it was updated.
                var workspace = workspaceUpdated ? wwc.DTO : args.Output.Workspace;

                return new ShareResultWithWorkspace(result, workspace);
            }
            finally
            {
                // The final 10 units and Done run even when Share throws, so the progress bar
                // completes and closes on failure too.
                monitor.Worked(10);
                monitor.Done();
            }
        }

        /// <summary>
        /// Completed the Share operation.
        /// </summary>
        /// <param name="viewer">The dialog serving as the operation's IProgressViewer.</param>
        /// <param name="args">The share arguments for the operation.</param>
        /// <param name="shareType">The type of Share operation.</param>
        /// <param name="result">The operations result.</param>
        /// <param name="isCancelled">Indicates if the operation was cancelled.</param>
        /// <param name="error">Indicates if an error occurred.</param>
        private static void ShareCompleted(ProgressMonitorDialog viewer, ShareArguments args, ShareTypes shareType,
            ShareResultWithWorkspace result, bool isCancelled, System.Exception error)
        {
            if (isCancelled)
            {
                return;
            }

            if (error != null)
            {
                // An out-of-sync workspace gets its own warning instead of the generic error
                // dialog; either way nothing further, including deliver, happens.
                if (error is WorkspaceOutofSyncException)
                {
                    FilesystemUtil.WarnOutOfSyncWorkspaces(error as WorkspaceOutofSyncException);
                }
                else
                {
                    ScmWinExplorerUtils.CreateAndShowErrorDialog(viewer.Dispatcher, error);
                }
                return;
            }

            // Overlapping share roots are reported as an error and skip the deliver prompt, even
            // though no exception was raised.
            if (result != null && result.ShareResult != null && result.ShareResult.ShareOverlaps != null && result.ShareResult.ShareOverlaps.Length > 0)
            {
                MessageDialog.SimpleErrorMessage(null, ScmWinExplorerWorkItemResources.SHARE_TITLE, ScmWinExplorerWorkItemResources.OVERLAPS_DETECTED);

                return;
            }

            // We need to do deliver, if user wants.

            // Get deliver status.
            RTCShellPreferencesManager prefManager = RTCShellPreferencesManager.DefaultInstance;
            SourceControlPreferences sourceControlPreferences = prefManager.GetSourceControlPreferences();
            // Deliver is offered only when the user preference asks for it; with it off, the share
            // ends here.
            if (sourceControlPreferences.DeliverWithShare)
            {
                if (result.Workspace != null)
                {
                    string flowTable = result.Workspace.CurrentFlows.CurrentDeliverFlow;
                    string workspaceStreamUUID = result.Workspace.ItemId;
                    // A deliver is offered only when a deliver flow target is set and is not the
                    // workspace itself; an empty target or one equal to the workspace ID means
                    // nothing to deliver to.
                    if (!string.IsNullOrEmpty(flowTable) && !flowTable.Equals(workspaceStreamUUID))
                    {
                        // We need to do deliver, as the workspace does not have delivery policy set to workspace stream.
                        string messageFmt = shareType == ShareTypes.Files ? 
                                            ScmWorkItemCommonResources.ShareWithDeliverMessageOneFile : 
                                            ScmWorkItemCommonResources.ShareWithDeliverMessageOneFolder;
                        // The message is singular only for exactly one share root; zero or several
                        // roots use the plural text.
                        if (args.ShareRoots.Count != 1)
                        {
                            messageFmt = shareType == ShareTypes.Files ? 
                                         ScmWorkItemCommonResources.ShareWithDeliverMessageManyFiles : 
                                         ScmWorkItemCommonResources.ShareWithDeliverMessageManyFolders;
                        }
                        
                        MessageBoxResult msgRes = MessageDialog.YesNo(null, 
                            shareType == ShareTypes.Files ? 
                                ScmWorkItemCommonResources.ShareFilesWithDeliverTitle : 
                                ScmWorkItemCommonResources.ShareWithDeliverTitle, 
                            messageFmt, 
                            MessageBoxResult.Yes, 
                            MessageBoxResult.No
                        );

                        if (msgRes == MessageBoxResult.Yes)
                        {
                            // The share roots are copied into an array because the deliver call
                            // takes string[]; order follows the collection's enumeration.
                            string[] paths = new string[args.ShareRoots.Count];
                            {
                                int ii = 0;
                                foreach (string path in args.ShareRoots)
                                {
                                    paths[ii++] = path;
                                }
                            }
                            DeliverScmPreferences deliverScmOptions;
                            DeliverWorkItemPreferences deliverWorkItemOptions;
                            GetDeliverOptions(out deliverScmOptions, out deliverWorkItemOptions);
                            
                            DeliverAndAssociateWorkItem.DeliverWithProgress(args.Sandbox,
                                                                            paths,
                                                                            null,
                                                                            deliverScmOptions,
                                                                            deliverWorkItemOptions);
                        }
                    }
                }                
            }
        }

        /// <summary>
        /// Get the deliver options.
        /// </summary>
        /// <param name="deliverScmOptions"></param>
        /// <param name="deliverWorkItemOptions"></param>
        private static void GetDeliverOptions(out DeliverScmPreferences deliverScmOptions, out DeliverWorkItemPreferences deliverWorkItemOptions)
        {
            RTCShellPreferencesManager prefManager = RTCShellPreferencesManager.DefaultInstance;
            GeneralPreferences generalPreferences = prefManager.GetGeneralPreferences();
            
            // Sharing never delivers other pending changes: if any exist, the deliver is set to
            // deliver nothing and fail.
            deliverScmOptions = new DeliverScmPreferences(false, DeliverScmPreferences.PendingChangesOption.DeliverNothingAndFail);
            deliverWorkItemOptions = new DeliverWorkItemPreferences(generalPreferences.PromptWorkItem);
        }

        /// <summary>
        /// Provides the enabled state of the Disconnect menu item.
        /// </summary>
        /// <param name="items">The file items the user selected in the Sandbox Explorer.</param>
        private bool CanShowDisconnect(IList<FileItem> items)
        {
            // Check for the pre-requisites here...
            if (_m.PreRequisiteChecksFailed())
            {
                return false;
            }

            // Disconnect applies only to top-level items that are all shared, and never when a
            // metadata folder is among them.
            if (_m.AllAreTopLevelFilesOrFolders() && _m.AllAreShared() && !_m.HasDotJazzFolders())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Disconnects the selected Sandbox Explorer resources from the repository.
        /// </summary>
        /// <param name="hwnd">The parent window, if any.</param>
        /// <param name="items">The selected resources in the Sandbox Explorer.</param>
        private static void DoDisconnect(System.IntPtr hwnd, IList<FileItem> items)
        {
            // Get the sandbox info.
            ProgressMonitorDialog dlg = new ProgressMonitorDialog(null, ScmWorkItemCommonResources.Disconnect);
            OperationRunner<SCMDelegateInParms, SCMDelegateOutParms> runner = new OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>(dlg) { IsBlocking = true, CanCancel = true };
            runner.Run(
                delegate(SCMDelegateInParms inparms, IProgressMonitor monitor)
                {
                    try
                    {
                        monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWorkItemCommonResources.GettingResourceProperties, 10);
                        return ScmWinExplorerUtils.PreOp(inparms, new SubProgressMonitor(monitor, 100));
                    }
                    finally
                    {
                        monitor.Done();
                    }
                },
                new SCMDelegateInParms(items, dlg.Dispatcher),
                delegate(SCMDelegateInParms inparms, SCMDelegateOutParms outparms, System.Boolean isCancelled, System.Exception e)
                {
                    // Completed operation.
                    if (isCancelled)
                    {
                        return;
                    }

                    if (e != null)
                    {
                        ScmWinExplorerUtils.CreateAndShowErrorDialog(inparms.Dispatcher, e);
                        return;
                    }

                    if (inparms == null || outparms == null)
                    {
                        return;
                    }

                    // Ask the user whether to proceed in the case of jazz conflicts
                    bool needWarning = false;
                    // The warning is needed if any selected item, or any descendant seen by the
                    // cache, has outgoing, incoming, conflicting or unresolved changes; the first
                    // hit stops the scan.
                    foreach (FileItem item in items)
                    {
                        if (item.SyncInfo.StructuralChanges || item.SyncInfo.DeepStructuralChanges || item.SyncInfo.Outgoing || 
                            item.SyncInfo.Incoming || item.SyncInfo.Conflict || item.SyncInfo.LocalConflict || item.SyncInfo.Unresolved)
                        {
                            needWarning = true;
                            break;
                        }
                        SandboxItemSyncInfo syncInfo = ScmWinExplorerSyncInfo.GetSandboxItemSyncInfo(item.SyncInfo);
                        SandboxItemSyncInfo childrenInfo = SandboxInformatonCache.DefaultInstance.GetSandboxItemSyncInfoBasedOnChildren(item.Path, syncInfo);
                        // A null result from the cache means no child information is known, so
                        // only the item's own state counts.
                        if (childrenInfo != null)
                        {
                            if (childrenInfo.Outgoing || childrenInfo.Incoming || childrenInfo.Conflict || childrenInfo.LocalConflict || childrenInfo.Unresolved)
                            {
                                needWarning = true;
                                break;
                            }
                        }
                    }
                    if (needWarning)
                    {
                        MessageBoxResult warnResult = MessageBoxResult.Yes;
                        // The prompt runs through the dispatcher because this completion can run
                        // off the UI thread; warnResult starts as Yes, so the default is to go on.
                        inparms.Dispatcher.Invoke((Action)(() =>
                        {
                            warnResult = MessageDialog.YesNo(ScmWorkItemCommonResources.Disconnect, 
                                                             ScmWinExplorerWorkItemResources.DisconnectWarning, 
                                                             MessageBoxResult.Yes, MessageBoxResult.No);
                        }));
                        if (warnResult == MessageBoxResult.No)
                        {
                            return;
                        }
                    }

                    // Finished running delegate so run the nonblocking UI code - which should be thin.
                    ScmWinExplorerUtils.RunNonBlockingUiDelegate(inparms.Dispatcher, (Action)(() => DisconnectHelper(inparms, outparms)));
                });
        }

        /// <summary>
        /// Helper method for presenting the UI in the non-blocking thread.
        /// </summary>
        /// <param name="inparms">The input paramters.</param>
        /// <param name="outparms">The output parameters.</param>
        private static void DisconnectHelper(SCMDelegateInParms inparms, SCMDelegateOutParms outparms)
        {
            DisconnectArguments disconnectArgs = new DisconnectArguments
            {
                IncludesSolution = false,
                Sandbox = outparms.Sandbox,
                ShareRoots = inparms.Paths
            };
            var dlg = new ProgressMonitorDialog(null, ScmWorkItemCommonResources.Disconnect);
            // The disconnect run sets no CanCancel, so it cannot be cancelled once it starts.
            var runner2 = new OperationRunner<DisconnectArguments, object>(dlg)
            {
                IsBlocking = true
            };
            runner2.Run(
                DisconnectOperation,
                disconnectArgs,
                delegate(DisconnectArguments args, object o, System.Boolean isCancelled, System.Exception error)
                {
                    DisconnectCompleted(dlg, args, o, isCancelled, error);
                });
        }

        /// <summary>
        /// Disconnects.
        /// </summary>
        /// <param name="args">The arguments for the operation.</param>
        /// <param name="monitor">The operation's progress monitor.</param>
        /// <returns>The result of the operation.</returns>
        private static object DisconnectOperation(DisconnectArguments args, IProgressMonitor monitor)
        {
            try
            {
                // As with share, 90 of 100 units go to the disconnect call and the remaining 10
                // are reported in finally.
                monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWorkItemCommonResources.Disconnect, 100);
                return ShareDisconnectUtility.Disconnect(args, new SubProgressMonitor(monitor, 90));
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }
        }

        /// <summary>
        /// Completed the disconnect operation.
        /// </summary>
        /// <param name="dlg">The dialog serving as the operation's IProgressViewer.</param>
        /// <param name="args">The share arguments for the operation.</param>
        /// <param name="o">The result of the operation.</param>
        /// <param name="isCancelled">Indicates if the operation was cancelled.</param>
        /// <param name="error">Indicates if an error occurred.</param>
        private static void DisconnectCompleted(ProgressMonitorDialog dlg, DisconnectArguments args, object o, System.Boolean isCancelled,
            System.Exception error)
        {
            if (isCancelled)
            {
                return;
            }

            // A successful disconnect shows nothing, and the returned object is not inspected.
            if (error != null)
            {
                if (error is WorkspaceOutofSyncException)
                {
                    // This warning is marshalled to the dialog's dispatcher here, while the
                    // matching share path calls it directly.
                    dlg.Dispatcher.Invoke((Action)(() => { FilesystemUtil.WarnOutOfSyncWorkspaces(error as WorkspaceOutofSyncException); }));
                }
                else
                {
                    ScmWinExplorerUtils.CreateAndShowErrorDialog(dlg.Dispatcher, error);
                }
            }
        }
    }
}
