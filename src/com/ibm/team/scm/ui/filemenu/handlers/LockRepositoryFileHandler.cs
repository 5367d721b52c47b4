/*
 * Lets the user lock the selected repository files from either a file-browser page or a
 * file-search result list, whichever control hosts the handler as ParentControl. CreateOperation
 * resolves one target stream from the first selected item's locked-items cache. If no stream is
 * found it shows an error dialog and creates no operation; otherwise it passes the non-null
 * selections and the stream id to a private LockRepositoryFileOperation. That operation's Run
 * builds one lock request per file and sends them all in a single LockResources call, keeping the
 * returned result. PostRun then asks each non-null selected item to refresh its lock status.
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
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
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

namespace com.ibm.team.scm.ui.filemenu.handlers
{
    public class LockRepositoryFileHandler : OperationCommandHandler
    {
        /// <summary>
        /// Each instance gets its own new RoutedUICommand, so the command is tied to this handler
        /// rather than to a shared command.
        /// </summary>
        public LockRepositoryFileHandler(DependencyObject parentControl)
            : base(parentControl, new RoutedUICommand())
        {
        }

        public override String ActionTitle
        {
            get { return SCMUILibraryResources.LockResourcesTitle; }
        }

        protected override String ErrorMessage
        {
            get { return SCMUILibraryResources.LockResourcesFailed; }
        }

        /// <summary>
        /// Branches on the concrete type of ParentControl because the two hosts expose different
        /// item types (RepositoryItemViewModel or FileViewObject) with different paths to the lock
        /// cache and repository.
        /// </summary>
        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            if (ParentControl is FileBrowserListViewPage)
            {
                List<RepositoryItemViewModel> selectedNodes = (ParentControl as FileBrowserListViewPage).SelectedNodes;
                List<RepositoryItemViewModel> filesToLock = new List<RepositoryItemViewModel>();               
                // An empty selection skips the block and falls through to the final return null,
                // so no operation is created.
                if (selectedNodes.Count > 0)
                {
                    #region ItemBrowser
                    // Only the first selected node's cache is consulted, so every selected file is
                    // locked against the single stream found for that node.
                    RepositoryItemViewModel selectedNode = selectedNodes[0];
                    
                    LockedRepositoryItemsCache cache = selectedNode.Input.LockedItemsCache;
                    string targetStreamId = cache.FindTargetStreamInBackground(ParentControl);
                    // A null or empty id means no target stream could be resolved, and nothing is
                    // sent to the server.
                    if (string.IsNullOrEmpty(targetStreamId))
                    {
                        // Shows the detailed dialog with the not-a-stream explanation only when
                        // the cache reports that the lock target is not a stream; any other lookup
                        // failure gets the plain failure message.
                        if (selectedNode.Input.LockedItemsCache.IsLockUnlockOperationNotOnStream())
                        {
                            MessageDialog.DetailedError(ParentControl, SCMUILibraryResources.LockResourcesTitle, SCMUILibraryResources.LockResourcesFailed, SCMUILibraryResources.LockTargetNotStream);
                        }else
                        {
                            MessageDialog.SimpleErrorMessage(ParentControl, SCMUILibraryResources.LockResourcesTitle, SCMUILibraryResources.LockResourcesFailed);
                        }
                        
                        return null;
                    }
                    // Null entries in the selection are dropped so the operation never receives a
                    // null node.
                    foreach (RepositoryItemViewModel node in selectedNodes)
                    {
                        if (node != null)
                        {
                            filesToLock.Add(node);
                        }
                    }
                    
                    // This call uses the RepositoryItemViewModel constructor, so only the
                    // operation's filesToLock list is set and Run takes its first branch.
                    return new LockRepositoryFileOperation(filesToLock, targetStreamId);
                    #endregion
                }
            }
            else if (ParentControl is FileResultListView)
            {
                List<FileViewObject> selectedNodes = (ParentControl as FileResultListView).SelectedNodes;
                List<FileViewObject> filesToLock = new List<FileViewObject>();
                
                if (selectedNodes.Count > 0)
                {
                    FileViewObject selectedNode = selectedNodes[0];
                    // Search results carry their own LockedItemsCache on each FileViewObject
                    // instead of reaching it through an Input object.
                    LockedRepositoryItemsCache cache = selectedNode.LockedItemsCache;
                    string targetStreamId = cache.FindTargetStreamInBackground(ParentControl);
                    if (string.IsNullOrEmpty(targetStreamId))
                    {
                       if (cache.IsLockUnlockOperationNotOnStream())
                        {
                            MessageDialog.DetailedError(ParentControl, SCMUILibraryResources.LockResourcesTitle, SCMUILibraryResources.LockResourcesFailed, SCMUILibraryResources.LockTargetNotStream);
                        }else
                        {
                            MessageDialog.SimpleErrorMessage(ParentControl, SCMUILibraryResources.LockResourcesTitle, SCMUILibraryResources.LockResourcesFailed);
                        }
                        
                        return null;
                    }
                    
                    // This is the same null filter as in the browser branch, written with LINQ.
                    filesToLock.AddRange(selectedNodes.Where(selItem => selItem != null));
                    
                    return new LockRepositoryFileOperation(filesToLock, targetStreamId);
                }
            }
            // This is reached when ParentControl is neither supported type or when the selection
            // is empty.
            return null;
        }

        /// <summary>
        /// Checks only the single SelectedNode, while CreateOperation acts on all of SelectedNodes.
        /// In the browser page the command is enabled whenever the node's Input has showLocks set,
        /// whether or not the file is already locked. In search results it is enabled only when the
        /// selected file has no lockInfo.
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
                if ((selectedNode != null) && (selectedNode.lockInfo == null))
                {
                    return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// Ignores exceptionOrCancelled and refreshes the lock status of every non-null selected
        /// item, so the display is updated after a success, a failure or a cancel alike.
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
            }
            else if (ParentControl is FileResultListView)
            {
                List<FileViewObject> files = (ParentControl as FileResultListView).SelectedNodes;
                foreach (FileViewObject selectedItem in files.Where(selectedItem => selectedItem != null)) {
                    selectedItem.RefreshLockStatus();
                }
            }
            return true;
        }

        /// <summary>
        /// Exactly one of the two file lists is set, depending on which constructor was used, and
        /// Run checks them in that order to choose its branch.
        /// </summary>
        private class LockRepositoryFileOperation : AbstractOperation
        {
            private readonly List<RepositoryItemViewModel> filesToLock;
            private readonly List<FileViewObject> filesToLockFromView;
            private readonly string targetStreamId;
            /// <summary>
            /// Filled by Run only after LockResources returns; it stays null if the call throws.
            /// </summary>
            public LockResourcesResultDTO resultDTO;
            
            public LockRepositoryFileOperation(List<RepositoryItemViewModel> filesToLock, string targetStreamId)
            {
                this.filesToLock = filesToLock;
                this.targetStreamId = targetStreamId;
            }
            
            public LockRepositoryFileOperation(List<FileViewObject> filesToLock, string targetStreamId)
            {
                this.filesToLockFromView = filesToLock;
                this.targetStreamId = targetStreamId;
            }

            /// <summary>
            /// Begins 10 units of work. The server call gets a 5-unit sub-monitor and the finally
            /// block reports 2 more, so 7 of the 10 are reported explicitly before Done closes the
            /// monitor.
            /// </summary>
            public override bool Run(IProgressMonitor monitor)
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.Operation_LockingResources, 10);                
                try
                {
                    if (filesToLock != null)
                    {
                        int numFiles = filesToLock.Count;
                        // The array is sized to the list and filled by index, so locks[i] always
                        // corresponds to filesToLock[i]. An entry stays unset when its file is
                        // null or no stream id is present.
                        ParmsLock[] locks = new ParmsLock[numFiles];                        
                        for (int i = 0; i < filesToLock.Count; i++)
                        {
                            RepositoryItemViewModel file = filesToLock[i];
                            if (file != null)
                            {
                                // The repository comes from the node's Input, and its connection
                                // URI becomes the repositoryUrl of the request.
                                ITeamRepository repositoryURL = file.Input.repository;
                                string componentId = file.ComponentId;
                                if (!string.IsNullOrEmpty(targetStreamId))
                                {
                                    // The stream is passed as the request's workspace, and the
                                    // file is identified by its component, item id and versionable
                                    // type.
                                    ParmsLock parm = new ParmsLock()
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
                                    locks[i] = parm;
                                }
                            }
                        }

                        ParmsLockResources lrs = new ParmsLockResources()
                        {
                            locks = locks
                        };

                        // All locks go out in one batched request rather than one call per file.
                        resultDTO = FilesystemClient.DefaultInstance.LockResources(lrs, new SubProgressMonitor(monitor, 5));
                        // A run counts as successful when the server did not report it as
                        // cancelled.
                        return (!resultDTO.Cancelled);
                    }
                    else
                    {
                        // Same request building as above, but for search-result objects, whose
                        // repository is read directly from file.repository.
                        if (filesToLockFromView != null)
                        {
                            int numFiles = filesToLockFromView.Count;
                            ParmsLock[] locks = new ParmsLock[numFiles];
                            for (int i = 0; i < filesToLockFromView.Count; i++)
                            {
                                FileViewObject file = filesToLockFromView[i];
                                if (file != null)
                                {
                                    ITeamRepository repositoryURL = file.repository;
                                    string componentId = file.ComponentId;
                                    if (!string.IsNullOrEmpty(targetStreamId))
                                    {
                                        ParmsLock parm = new ParmsLock()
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
                                        locks[i] = parm;
                                    }
                                }
                            }
                            ParmsLockResources lrs = new ParmsLockResources()
                            {
                                locks = locks
                            };
                            resultDTO = FilesystemClient.DefaultInstance.LockResources(lrs, new SubProgressMonitor(monitor, 5));
                            return (!resultDTO.Cancelled);
                        }
                        else
                        {
                            // When neither list is set, Run reports success without contacting the
                            // server.
                            return true;
                        }
                    }
                }
                finally
                {
                    // These calls sit in finally so the monitor is completed even if building the
                    // request or the LockResources call throws.
                    monitor.Worked(2);
                    monitor.Done();
                }
            }
        }

    }
}
