/*
 * Lets the user unlock the selected repository files from a file-browser page or a file-search
 * result list, mirroring the lock handler. CreateOperation resolves the target stream from the
 * first selected item's locked-items cache, shows an error and returns null if none is found, and
 * otherwise hands the non-null selections to a private UnlockRepositoryFileOperation. Run sends
 * one batched UnlockResources request that carries a dilemma setting, which starts as "cancel".
 * When the server cancels because the current user does not own some of the locks,
 * HandleOperationFailure asks the user, switches the setting to "continue" and reruns the same
 * operation object. PostRun refreshes each non-null selected item's lock status.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.locks;
using com.ibm.team.repository;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.service;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.itemssources.filebrowser;
using com.ibm.team.scm.ui.usercontrols.filebrowser;
using com.ibm.team.scm.ui.usercontrols.filesearch;
using com.ibm.team.scm.ui.searchdata;
using com.ibm.team.scm.ui.itemssources;
using System.Windows.Threading;
namespace com.ibm.team.scm.ui.filemenu.handlers
{
    public class UnlockRepositoryFileHandler : OperationCommandHandler
    {
        public UnlockRepositoryFileHandler(DependencyObject parentControl)
            : base(parentControl, new RoutedUICommand())
        {
        }

        public override String ActionTitle
        {
            get { return SCMUILibraryResources.UnlockResourcesTitle; }
        }

        protected override String ErrorMessage
        {
            get { return SCMUILibraryResources.UnlockResourcesFailed; }
        }

        /// <summary>
        /// Intercepts one specific failure: an unlock the server cancelled because some locks
        /// belong to another user. Any other operation type, a missing result, or the user
        /// declining the prompt falls back to the base handling.
        /// </summary>
        protected override bool HandleOperationFailure(AbstractOperation operation)
        {
            UnlockRepositoryFileOperation unlockOperation = operation as UnlockRepositoryFileOperation;
            if (unlockOperation == null)
            {
                return base.HandleOperationFailure(operation);
            }

            UnlockResourcesResultDTO result = unlockOperation.resultDTO;
            // resultDTO is null when Run threw before UnlockResources returned, so there is
            // nothing to inspect in that case.
            if (result != null)
            {
                // All three conditions are needed: the server cancelled, it returned the list of
                // locks the current user does not own, and that list is not empty.
                if (result.Cancelled
                    && result.CurrentUserDoesntOwnLocks != null
                    && result.CurrentUserDoesntOwnLocks.Length > 0)
                {
                    // Cancel is the default button, so the user must actively choose OK to go
                    // ahead with the unlock.
                    MessageBoxResult continueOnCurrentUsersLocks = MessageDialog.OkCancel(
                        ParentControl,
                      SCMUILibraryResources.ForceUnlock_TITLE,
                        SCMUILibraryResources.ForceUnlockMessage,
                        MessageBoxResult.Cancel);
                    
                    if (continueOnCurrentUsersLocks == MessageBoxResult.OK)
                    {
                        // Changes the setting that Run sends in lockDilemmaHandler from its
                        // initial "cancel" to "continue". Because the same operation object is
                        // rerun, its file list and stream id are reused unchanged.
                        unlockOperation.currentUserDoesntOwnLockDilemma = "continue";
                        // re-running the operation
                        this.RunOperationWithProgressViewer(unlockOperation);
                        // Reports the failure as handled here instead of falling through to the
                        // base failure handling.
                        return true;
                    }
                }

            }
            return base.HandleOperationFailure(operation);
        }

        /// <summary>
        /// Same flow as the lock handler's CreateOperation, except that it builds an
        /// UnlockRepositoryFileOperation and uses the unlock titles and messages.
        /// </summary>
        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            if (ParentControl is FileBrowserListViewPage)
            {
                List<RepositoryItemViewModel> selectedNodes = (ParentControl as FileBrowserListViewPage).SelectedNodes;
                List<RepositoryItemViewModel> filesToUnlock = new List<RepositoryItemViewModel>();               
                if (selectedNodes.Count > 0)
                {
                    #region ItemBrowser
                    // Only the first selected node's cache is used to find the stream, so all
                    // selected files are unlocked against that one stream.
                    RepositoryItemViewModel selectedNode = selectedNodes[0];
                    
                    LockedRepositoryItemsCache cache = selectedNode.Input.LockedItemsCache;
                    string targetStreamId = cache.FindTargetStreamInBackground(ParentControl);
                    if (string.IsNullOrEmpty(targetStreamId))
                    {
                        // Shows the not-a-stream explanation only when the cache reports that the
                        // target is not a stream; any other lookup failure gets the plain failure
                        // message.
                        if (selectedNode.Input.LockedItemsCache.IsLockUnlockOperationNotOnStream())
                        {
                            MessageDialog.DetailedError(ParentControl, SCMUILibraryResources.UnlockResourcesTitle, SCMUILibraryResources.UnlockResourcesFailed, SCMUILibraryResources.LockTargetNotStream);
                        }else
                        {
                            MessageDialog.SimpleErrorMessage(ParentControl, SCMUILibraryResources.UnlockResourcesTitle, SCMUILibraryResources.UnlockResourcesFailed);
                        }
                        return null;
                    }
                    // Null entries are dropped before the operation is built.
                    foreach (RepositoryItemViewModel node in selectedNodes)
                    {
                        if (node != null)
                        {
                            filesToUnlock.Add(node);
                        }
                    }
                    
                    return new UnlockRepositoryFileOperation(filesToUnlock, targetStreamId);
                    #endregion
                }
            }
            else if (ParentControl is FileResultListView)
            {
                List<FileViewObject> selectedNodes = (ParentControl as FileResultListView).SelectedNodes;
                List<FileViewObject> filesToUnlock = new List<FileViewObject>();
                
                if (selectedNodes.Count > 0)
                {
                    FileViewObject selectedNode = selectedNodes[0];
                    // A search-result FileViewObject holds its LockedItemsCache directly.
                    LockedRepositoryItemsCache cache = selectedNode.LockedItemsCache;
                    string targetStreamId = cache.FindTargetStreamInBackground(ParentControl);
                    if (string.IsNullOrEmpty(targetStreamId))
                    {
                        if (cache.IsLockUnlockOperationNotOnStream())
                        {
                            MessageDialog.DetailedError(ParentControl, SCMUILibraryResources.UnlockResourcesTitle, SCMUILibraryResources.UnlockResourcesFailed, SCMUILibraryResources.LockTargetNotStream);
                        }else
                        {
                            MessageDialog.SimpleErrorMessage(ParentControl, SCMUILibraryResources.UnlockResourcesTitle, SCMUILibraryResources.UnlockResourcesFailed);
                        }
                        
                        return null;
                    }
                    // This is the same null filtering as the browser branch, done with LINQ.
                    filesToUnlock.AddRange(selectedNodes.Where(selItem => selItem != null));
                    
                    return new UnlockRepositoryFileOperation(filesToUnlock, targetStreamId);
                }
            }
            // This is reached for an unsupported ParentControl type or an empty selection.
            return null;
        }

        /// <summary>
        /// In the browser page, enablement depends only on showLocks, the same test the lock
        /// handler uses. In search results, enablement requires lockInfo to be present, which is
        /// the opposite of the lock handler, so there exactly one of lock or unlock is enabled for
        /// a given file.
        /// </summary>
        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            if (ParentControl is FileBrowserListViewPage)
            {
                RepositoryItemViewModel selectedNode = (ParentControl as FileBrowserListViewPage).SelectedNode;
                if (selectedNode != null
                    && selectedNode.Input != null
                    && selectedNode.Input.showLocks)
                {
                    return true;
                }
            }
            else if (ParentControl is FileResultListView)
            {
                FileViewObject selectedNode = (ParentControl as FileResultListView).SelectedNode;
                if ((selectedNode != null) && (selectedNode.lockInfo != null))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Runs the refresh whether or not the unlock succeeded, so lock icons reflect the server
        /// state after any outcome.
        /// </summary>
        public override bool PostRun(AbstractOperation operation, bool exceptionOrCancelled)
        {
            if (ParentControl is FileBrowserListViewPage)
            {
                List<RepositoryItemViewModel> selectedNodes = (ParentControl as FileBrowserListViewPage).SelectedNodes;
                foreach (RepositoryItemViewModel node in selectedNodes)
                {
                    if (node != null)
                    {
                        node.RefreshLockStatus();
                    }
                }
            }else if (ParentControl is FileResultListView)
            {
                List<FileViewObject> files = (ParentControl as FileResultListView).SelectedNodes;
                foreach (FileViewObject selectedItem in files.Where(selectedItem => selectedItem != null)) {
                    selectedItem.RefreshLockStatus();
                }
            }
            return true;
        }

        /// <summary>
        /// Holds either the browser list or the search-result list, depending on the constructor,
        /// plus the dilemma setting that HandleOperationFailure can change between runs.
        /// </summary>
        private class UnlockRepositoryFileOperation : AbstractOperation
        {
            private readonly List<RepositoryItemViewModel> filesToUnlock;
            private readonly List<FileViewObject> filesToUnlockFromView;
            /// <summary>
            /// Sent to the server as currentUserDoesntOwnLock. Both constructors set it to
            /// "cancel", and HandleOperationFailure sets it to "continue" before a rerun.
            /// </summary>
            public string currentUserDoesntOwnLockDilemma;
            /// <summary>
            /// Read by HandleOperationFailure to decide whether to offer the user the option to
            /// continue; it is assigned only after UnlockResources returns.
            /// </summary>
            public UnlockResourcesResultDTO resultDTO;
            private readonly string targetStreamId;
            public UnlockRepositoryFileOperation(List<RepositoryItemViewModel> filesToUnlock, string targetStreamId)
            {
                this.filesToUnlock = filesToUnlock;
                this.targetStreamId = targetStreamId;
                this.currentUserDoesntOwnLockDilemma = "cancel";
            }
            public UnlockRepositoryFileOperation(List<FileViewObject> filesToUnlock, string targetStreamId)
            {
                this.filesToUnlockFromView = filesToUnlock;
                this.targetStreamId = targetStreamId;
                this.currentUserDoesntOwnLockDilemma = "cancel";
            }

            /// <summary>
            /// Begins 10 units of work, gives 5 to the server call and reports 2 in finally. The
            /// search-result path also spends 1 unit per file that needs a server lookup of the
            /// current contributor.
            /// </summary>
            public override bool Run(IProgressMonitor monitor)
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.Operation_UnlockingResources, 10);                
                try
                {
                    if (filesToUnlock != null)
                    {
                        int numFiles = filesToUnlock.Count;
                        // locks[i] mirrors filesToUnlock[i]; a slot is left unset when no stream
                        // id is present.
                        ParmsUnlock[] locks = new ParmsUnlock[numFiles];                        
                        for (int i = 0; i < filesToUnlock.Count; i++)
                        {
                            RepositoryItemViewModel file = filesToUnlock[i];
                            if (filesToUnlock != null)
                            {
                                ITeamRepository repositoryURL = file.Input.repository;
                                string componentId = file.ComponentId;
                                if (!string.IsNullOrEmpty(targetStreamId))
                                {
                                    // In the browser path the contributor is left null in each
                                    // request.
                                    ParmsUnlock parm = new ParmsUnlock()
                                    {
                                        workspace = new ParmsWorkspace()
                                        {
                                            repositoryUrl = repositoryURL.ConnectionInfo.RepositoryURI,
                                            workspaceItemId = targetStreamId
                                        },
                                        componentItemId = componentId,
                                        versionable = new ParmsVersionable()
                                        {
                                            itemId = file.ItemId,
                                            versionableItemType = file.GetVersionableItemType()
                                        },
                                        contributorItemId = null
                                    };
                                    locks[i] = parm;
                                }
                            }
                        }

                        // The dilemma handler tells the server how to treat locks the current user
                        // does not own, using the value current at the time of this run.
                        ParmsUnlockResources unlockResources = new ParmsUnlockResources()
                        {
                            locks = locks,
                            lockDilemmaHandler = new ParmsLockDilemmaHandler()
                            {
                                 currentUserDoesntOwnLock = currentUserDoesntOwnLockDilemma
                            }
                        };

                        // Passes the calling thread's Dispatcher.CurrentDispatcher along with the
                        // request and a 5-unit sub-monitor.
                        resultDTO = FilesystemClient.DefaultInstance.UnlockResources(Dispatcher.CurrentDispatcher, unlockResources, new SubProgressMonitor(monitor, 5));
                        // A server-side cancel makes Run return false, which is the case
                        // HandleOperationFailure inspects.
                        return (!resultDTO.Cancelled);
                    }
                    else
                    {
                        if (filesToUnlockFromView != null)
                        {
                            int numFiles = filesToUnlockFromView.Count;
                            ParmsUnlock[] locks = new ParmsUnlock[numFiles];
                            for (int i = 0; i < filesToUnlockFromView.Count; i++)
                            {
                                FileViewObject file = filesToUnlockFromView[i];
                                if (file != null)
                                {
                                    // Search-result objects expose their repository directly
                                    // instead of through Input.
                                    ITeamRepository repositoryURL = file.repository;
                                    string componentId = file.ComponentId;
                                    if (!string.IsNullOrEmpty(targetStreamId))
                                    {
                                        ParmsUnlock parm = new ParmsUnlock()
                                        {
                                            workspace = new ParmsWorkspace()
                                            {
                                                repositoryUrl = repositoryURL.ConnectionInfo.RepositoryURI,
                                                workspaceItemId = targetStreamId
                                            },
                                            componentItemId = componentId,
                                            versionable = new ParmsVersionable()
                                            {
                                                itemId = file.ItemId,
                                                versionableItemType = file.GetVersionableItemType()
                                            }
                                        };
                                        // Uses the contributor already known for the logged-in
                                        // session when there is one; only when that is null is the
                                        // current contributor fetched through FilesystemClient
                                        // with a 1-unit sub-monitor. For example, with 2 files
                                        // that both need the fetch, 2 units are used for the
                                        // lookups, 5 for the unlock and 2 in finally, for 9 of the
                                        // 10.
                                        Contributor currentUserBuddy = TeamRepositoryClient.DefaultInstance.GetCurrentLoggedInContributor(repositoryURL);
                                        parm.contributorItemId = null == currentUserBuddy ? FilesystemClient.DefaultInstance.GetCurrentContributor(repositoryURL.ConnectionInfo.RepositoryURI, new SubProgressMonitor(monitor, 1)) : currentUserBuddy.ItemId;
                                        locks[i] = parm;
                                    }
                                }
                            }
                            ParmsUnlockResources unlockResources = new ParmsUnlockResources()
                            {
                                locks = locks,
                                lockDilemmaHandler = new ParmsLockDilemmaHandler()
                                {
                                    currentUserDoesntOwnLock = currentUserDoesntOwnLockDilemma
                                }
                            };
                            // The search-result unlock goes out in one batched call, just like the
                            // browser path.
                            resultDTO = FilesystemClient.DefaultInstance.UnlockResources(Dispatcher.CurrentDispatcher, unlockResources, new SubProgressMonitor(monitor, 5));
                            return (!resultDTO.Cancelled);
                        }
                        else
                        {
                            // With neither list set, the run succeeds without any server request.
                            return true;
                        }
                    }
                }
                finally
                {
                    // Completes the monitor even when the lookups or the unlock call throw.
                    monitor.Worked(2);
                    monitor.Done();
                }
            }
        }

    }
}
