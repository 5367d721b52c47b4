/*
 * Locks or unlocks files on behalf of the UI, either in the default flow target or in workspaces
 * the user picks from a dialog. Lock and unlock follow the same path: a background step resolves
 * the given OS paths to canonical paths in the current sandbox and fetches their resource
 * properties, then a completion callback checks that the resources share one workspace, confirms
 * the repository login and performs the lock or unlock. Only locking can run blocking, returning a
 * result and rethrowing errors to the caller. A separate helper maps outgoing target ids from the
 * cached sync view to repository URLs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.scm.common.wrappers;
using Alias = com.ibm.team.scm.ui.resources.SCMUILibraryResources;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.common;

namespace com.ibm.team.scm.ui.util
{
    /// <summary>
    /// Utility class for lock/unlock resources
    /// </summary>
    public class LockUnlockUtility
    {
        /// <summary>
        /// Locks resources represented by given file system paths.
        /// </summary>
        ///
        /// <param name="files">File system paths of resources to lock.</param>
        /// <param name="isBlocking">true if locking request is blocking</param>
        public static bool LockResourcesInDefaultFlowTarget(IList<string> files, bool isBlocking)
        {
            // Returns what the default-flow lock reported; with isBlocking true, an error from
            // fetching properties or from the lock itself is thrown to the caller instead of being
            // shown in a dialog.
            return LockResources(files, true, isBlocking);
        }

        /// <summary>
        /// Locks resources represented by given file system paths.
        /// </summary>
        ///
        /// <param name="files">File system paths of resources to lock</param>
        public static void LockResources(IList<string> files)
        {
            // Runs non-blocking, lets the user pick target workspaces in a dialog and discards the
            // result, so errors reach the user only through the error dialog.
            LockResources(files, false, false);
        }

        private static bool LockResources(IList<string> files, bool defaultFlow, bool isBlocking)
        {
            #region Get resource properties

            FilesystemClient fsClient = FilesystemClient.DefaultInstance;
            ProgressMonitorDialog progressDialogGetResource = new ProgressMonitorDialog(null, Alias.LOCKING_RESOURCES);
            OperationRunner<object, ResourcePropertiesDTO[]> operationRunnerGetResource = new OperationRunner<object, ResourcePropertiesDTO[]>(progressDialogGetResource);

            // The same flag drives both the runner and keepOrReport, so a blocking run keeps
            // errors for the throw after Run instead of showing them.
            operationRunnerGetResource.IsBlocking = isBlocking;

            // Both are written inside the completion callback and read after Run: exception holds
            // a kept error, and returnResult holds the default-flow lock result, which stays false
            // on every other path.
            System.Exception exception = null;
            bool returnResult = false;
            Action<System.Exception> keepOrReport = (System.Exception e) =>
            {
                if (isBlocking)
                {
                    exception = e;
                }
                else
                {
                    ExceptionHandler.Handle(Alias.LOCKING_RESOURCES, Alias.ERROR_LOCKING_RESOURCES, e);
                }
            };

            operationRunnerGetResource.Run((object nullObj, IProgressMonitor monitor) =>
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, Alias.GETTING_RESOURCE_PROPERTIES_LIST, 10);
                try
                {
                    // Paths are resolved against the current sandbox, or against the cached copy
                    // file area when no sandbox is current.
                    string copyFileArea = fsClient.CurrentSandbox ?? SyncCache.Instance.GetCopyFileArea();
                    // The properties query receives these canonical paths, while the default-flow
                    // lock further down gets the caller's original list.
                    List<string> realPath = SymbolicLinkUtil.GetCanonicalPath(files, copyFileArea);
                    return fsClient.GetResourcePropertiesFromOSPaths(realPath.ToArray(), new SubProgressMonitor(monitor, 10));
                }
                finally
                {
                    monitor.Done();
                }
            }, null,     /* ignore cancellation */
                 (object nullObj, ResourcePropertiesDTO[] result, bool isCancelled, System.Exception error) =>
                 {
                     // Cancellation ends quietly: nothing is locked, no error is kept and the
                     // method returns false.
                     if (isCancelled)
                     {
                         return;
                     }
                     if (error != null)
                     {
                         keepOrReport(error);
                         return;
                     }

                     string repoUri;
                     string workspaceName;
                     // When this check fails, a warning is shown and nothing is locked; when it
                     // passes, the out values name the repository and workspace used below.
                     if (!FilesystemUtil.AreResourcesFromSameWorkspace(result, out repoUri, out workspaceName))
                     {
                         MessageDialog.Warn(Alias.INVALID_RESOURCE_SELECTION, Alias.INVALID_SELECTION_MESSAGE);
                         return;
                     }

                     // The connection is validated on the dispatcher of the calling thread; if the
                     // repository is still not logged in afterwards, the operation stops without a
                     // message from this method.
                     ITeamRepository repo =
                         RepositoryConnectionUtils.ValidateRepositoryConnection(System.Windows.Threading.Dispatcher.CurrentDispatcher, repoUri);
                     if (!CommonLoginUtils.IsRepoLoggedIn(repo))
                     {
                         return;
                     }

                     #region refactore
                     if (defaultFlow)
                     {
                         try
                         {
                             // This is the only branch that assigns returnResult or passes
                             // isBlocking on, and it uses the original paths rather than the
                             // fetched DTOs.
                             returnResult = FilesystemUtil.LockInDefaultFlowTargetWithProgress(files, isBlocking);
                         }
                         catch (System.Exception e)
                         {
                             // Any error from the default-flow lock is captured here. It is
                             // rethrown only when isBlocking is true, and otherwise reported.
                             keepOrReport(e);
                         }
                     }
                     else
                     {
                         LockResourcesDialog selectionDialog = new LockResourcesDialog(repoUri, workspaceName);
                         // The dialog is modal, and its Selection is read only after it closes
                         // with a true result; a false or null DialogResult counts as cancel.
                         WPFUtil.ShowModalDialogOverridableByChildren(selectionDialog);

                         bool? result1 = selectionDialog.DialogResult;
                         if (!(result1 ?? false))
                         {
                             return;
                         }

                         WorkspaceWrapper[] targets = selectionDialog.Selection;
                         // Locks the fetched resources in each workspace the user selected;
                         // returnResult is not touched, so this branch yields false.
                         FilesystemUtil.LockWithProgress(result, targets);
                     }
                     #endregion
                 });
            // Because keepOrReport stores errors only when blocking, this throw fires only for
            // blocking calls, where it surfaces an error from the properties query or from the
            // default-flow lock.
            if (isBlocking && exception != null)
            {
                throw exception;
            }

            return returnResult;
            #endregion
        }

        /// <summary>
        /// Unlocks resources represented by given file system paths.
        /// </summary>
        ///
        /// <param name="files">File system paths of resources to unlock.</param>
        public static void UnlockResourcesInDefaultFlowTarget(IList<string> files)
        {
            UnlockResources(files, true);
        }

        /// <summary>
        /// Unlocks resources represented by given file system paths.
        /// </summary>
        ///
        /// <param name="files">File system paths of resources to unlock.</param>
        public static void UnlockResources(IList<string> files)
        {
            UnlockResources(files, false);
        }

        /// <summary>
        /// Same flow as the private lock routine, but it leaves the runner's blocking flag
        /// untouched, returns nothing and sends a failed properties query to the error dialog
        /// instead of rethrowing it.
        /// </summary>
        public static void UnlockResources(IList<string> files, bool defaultFlow)
        {
            #region Get resource properties

            FilesystemClient fsClient = FilesystemClient.DefaultInstance;
            ProgressMonitorDialog progressDialogGetResource = new ProgressMonitorDialog(null, Alias.UNLOCKING_RESOURCES);
            OperationRunner<object, ResourcePropertiesDTO[]> operationRunnerGetResource = new OperationRunner<object, ResourcePropertiesDTO[]>(progressDialogGetResource);

            operationRunnerGetResource.Run((object nullObj, IProgressMonitor monitor) =>
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, Alias.GETTING_RESOURCE_PROPERTIES_LIST, 10);
                try
                {
                    string copyFileArea = fsClient.CurrentSandbox ?? SyncCache.Instance.GetCopyFileArea();
                    List<string> realPath = SymbolicLinkUtil.GetCanonicalPath(files, copyFileArea);
                    return fsClient.GetResourcePropertiesFromOSPaths(realPath.ToArray(), new SubProgressMonitor(monitor, 10));
                }
                finally
                {
                    monitor.Done();
                }
            }, null,     /* ignore cancellation */
                 (object nullObj, ResourcePropertiesDTO[] result, bool isCancelled, System.Exception error) =>
                 {
                     if (isCancelled)
                     {
                         return;
                     }
                     if (error != null)
                     {
                         ExceptionHandler.Handle(Alias.UNLOCKING_RESOURCES, Alias.ERROR_UNLOCKING_RESOURCES, error);
                         return;
                     }

                     string repoUri;
                     string workspaceName;
                     if (!FilesystemUtil.AreResourcesFromSameWorkspace(result, out repoUri, out workspaceName))
                     {
                         MessageDialog.Warn(Alias.INVALID_RESOURCE_SELECTION, Alias.INVALID_SELECTION_MESSAGE);
                         return;
                     }

                     ITeamRepository repo =
                         RepositoryConnectionUtils.ValidateRepositoryConnection(System.Windows.Threading.Dispatcher.CurrentDispatcher, repoUri);
                     if (!CommonLoginUtils.IsRepoLoggedIn(repo))
                     {
                         return;
                     }

                     #region refactore
                     if (defaultFlow)
                     {
                         FilesystemUtil.UnlockInDefaultFlowTargetWithProgress(files);
                     }
                     else
                     {
                         UnlockResourcesDialog selectionDialog = new UnlockResourcesDialog(repoUri, workspaceName);
                         // A plain modal display here, whereas the lock dialog uses the variant
                         // that child windows can override.
                         WPFUtil.ShowModalDialog(selectionDialog);

                         bool? result1 = selectionDialog.DialogResult;
                         if (!(result1 ?? false))
                         {
                             return;
                         }

                         WorkspaceWrapper[] targets = selectionDialog.Selection;
                         FilesystemUtil.UnlockWithProgress(result, targets);
                     }
                     #endregion
                 });
            #endregion
        }

        /// <summary>
        /// Builds a map from each outgoing target item id in the cached sync view to that target's
        /// repository URL, and returns an empty map when there is no view or no workspaces.
        /// </summary>
        public static Dictionary<string, string> GetStreamId2RepositoryURL()
        {
            Dictionary<string, string> ret = new Dictionary<string, string>();
            com.ibm.team.filesystem.rest.client.sync.SyncViewDTO view = SyncCache.Instance.GetSyncView();
            if (view != null && view.Workspaces != null)
            {
                foreach (com.ibm.team.filesystem.rest.client.sync.WorkspaceSyncDTO wspace in view.Workspaces)
                {
                    string temp;
                    if (wspace.Components != null)
                    {
                        foreach ( com.ibm.team.filesystem.rest.client.sync.ComponentSyncDTO comp in wspace.Components)
                        {
                            // Blank ids are skipped and the first URL seen for an id wins: if
                            // components C1 and C2 both target id T, only C1's URL is stored, and
                            // the duplicate is ignored instead of making Add throw.
                            if (!string.IsNullOrEmpty(comp.TargetOutgoingWorkspaceItemId) && !ret.TryGetValue(comp.TargetOutgoingWorkspaceItemId, out temp))
                            {
                                ret.Add(comp.TargetOutgoingWorkspaceItemId, comp.TargetOutgoingRepositoryUrl);
                            }
                        }
                    }
                    // A workspace's own target is considered after its components, so a component
                    // entry with the same id takes precedence.
                    if (!string.IsNullOrEmpty(wspace.TargetOutgoingWorkspaceItemId) && !ret.TryGetValue(wspace.TargetOutgoingWorkspaceItemId, out temp))
                    {
                        ret.Add(wspace.TargetOutgoingWorkspaceItemId, wspace.TargetOutgoingRepositoryUrl);
                    }
                }
            }
            return ret;
        }
    }
}
