/*
 * Drives the context-menu commands of the source-control provider. Each QueryStatus handler
 * decides whether its menu item is shown and enabled, using SetVisibility, ShouldAllowScmOperation
 * and, for some items, the per-file status held in SyncCache. Each Exec handler first checks
 * IsThereASolution. Most then collect the selected files and convert them to canonical (symbolic
 * link) paths under a sandbox folder. They filter those paths by sync status and hand the result
 * to sccService or to a utility class that performs the operation. Undo adds an asynchronous step:
 * it fetches resource properties through an OperationRunner before undoing.
 */
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using System;
using System.Collections;
using System.Collections.Generic;

namespace com.ibm.team.scm.ui
{
    using com.ibm.team.filesystem.client;
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.foundation.ui;
    using com.ibm.team.foundation.ui.operationrunner;
    using com.ibm.team.filesystem.ui.util;
    using com.ibm.team.scm.ui.util;
    using com.ibm.team.scm.ui.resources;
    using com.ibm.team.filesystem.rest.client.resource;

	public sealed partial class JazzSccProvider
	{
        #region Command Status Update Methods
        /// <summary>
        /// Updates the status of the Unignore menu item
        /// </summary>
        private void QueryStatus_icmdUnIgnore(object sender, EventArgs e)
        {
            OleMenuCommand menuCommand = sender as OleMenuCommand;
            // When SetVisibility returns false, the handler leaves both Visible and Enabled as
            // they were and does no further work.
            if (SetVisibility(menuCommand))
            {
                bool enable;
                IList<string> selectedNodes;
                // The returned value and the enable out-value play different roles. Enable decides
                // visibility on its own, while enabling also needs the returned value to be true.
                bool visible = ShouldAllowScmOperation(true, false, out enable, out selectedNodes);
                menuCommand.Visible = enable;
                bool sharedInd = false;

                // The scan runs only when the operation is allowed and there is a selection. It
                // stops at the first selected node that SyncCache reports as ignored.
                if (enable && selectedNodes != null && selectedNodes.Count > 0)
                {
                    foreach (string node in selectedNodes)
                    {
                        SyncInfo info = SyncCache.Instance.GetSyncStatus(node);
                        if (info.Ignored)
                        {
                            sharedInd = true;
                            break;
                        }
                    }
                }
                // This is true only when enable, visible and sharedInd all hold. For example, if
                // two files are selected and neither is ignored, the item stays visible but is
                // disabled.
                menuCommand.Enabled = !(!enable || (!visible) || !sharedInd);
            }
        }

        /// <summary>
        /// Updates the status of the Undo menu item
        /// </summary>
        private void QueryStatus_icmdUndo(object sender, EventArgs e)
        {
            OleMenuCommand menuCommand = sender as OleMenuCommand;
            if (SetVisibility(menuCommand))
            {
                bool enable;
                IList<string> selectedNodes;
                bool visible = ShouldAllowScmOperation(true, false, out enable, out selectedNodes);

                bool outgoingInd = false;

                if (enable && selectedNodes != null && selectedNodes.Count > 0)
                {
                    foreach (string node in selectedNodes)
                    {
                        SyncInfo info = SyncCache.Instance.GetSyncStatus(node);
                        // One unresolved node among the selection is enough to offer Undo.
                        if (info.Unresolved)
                        {
                            outgoingInd = true;
                            break;
                        }
                    }
                }
                // Unlike the Unignore handler, this one sets both Visible and Enabled from the
                // same test. The item is therefore hidden, not just greyed out, when no selected
                // node is unresolved.
                menuCommand.Visible = menuCommand.Enabled = (!enable || (!visible) || (!outgoingInd)) ? false : true;
            }
        }

        /// <summary>
        /// Updates the status of the Move resource in Repository menu item
        /// </summary>
        private void QueryStatus_icmdMoveInRepository(object sender, EventArgs e)
        {
            OleMenuCommand menuCommand = sender as OleMenuCommand;
            if (SetVisibility(menuCommand))
            {
                bool inSameHierarchy;

                IList<VSITEMSELECTION> multiSelectedNodes = GetSelectedNodes();
                // Only the inSameHierarchy flag is used here. The hashtable that
                // GetSelectedHierarchies returns is discarded.
                GetSelectedHierarchies(ref multiSelectedNodes, out inSameHierarchy);
                menuCommand.Visible = inSameHierarchy;
                if (inSameHierarchy)
                {
                    FilesystemClient fs = FilesystemClient.DefaultInstance;
                    String solutionDirectory = GetSolutionDirectory();
                    // Enabling requires two things: a project must pass the IsProjectControlled
                    // check (called with a null hierarchy), and the solution directory must map to
                    // a non-empty copy file area.
                    String fileArea = fs.GetCopyFileArea(solutionDirectory);
                    //Bug 232224: Check if any project is Jazz controlled and there is at least one sandbox avalable
                    menuCommand.Enabled = sccService.IsProjectControlled(null) && !String.IsNullOrEmpty(fileArea);
                }
            }
        }

        /// <summary>
        /// Updates the status of the Lock Unlock menu item
        /// </summary>
        private void QueryStatus_icmdLockUnlock(object sender, EventArgs e)
        {
            OleMenuCommand menuCommand = sender as OleMenuCommand;

            bool enable;
            // This overload does not return the selected nodes, so no per-file sync status is
            // consulted for this item.
            bool visible = ShouldAllowScmOperation(true, false, out enable);
            // SetVisibility is evaluated first and ShouldAllowScmOperation runs regardless of its
            // result. When SetVisibility returns false the item is hidden, but Enabled is still
            // set on the next line.
            menuCommand.Visible = (SetVisibility(menuCommand)) ? enable : false;
            // Enabled equals enable && visible. For example, enable=true and visible=false gives a
            // shown but disabled item.
            menuCommand.Enabled = !enable ? false : visible;
        }

        /// <summary>
        /// Updates the status of the Refresh menu item
        /// </summary>
        private void QueryStatus_icmdRefresh(object sender, EventArgs e)
        {
            OleMenuCommand menuCommand = sender as OleMenuCommand;

            // Since we can't cancel refresh in progress, disallow refresh from Editor
            if (IsScmOperationInvokedFromEditor())
            {
                // The item is hidden and disabled before SetVisibility or ShouldAllowScmOperation
                // are consulted, so editor invocations never reach the checks below.
                menuCommand.Visible = menuCommand.Enabled = false;
                return;
            }

            bool enable;
            bool visible = ShouldAllowScmOperation(true, false, out enable);
            menuCommand.Visible = (SetVisibility(menuCommand)) ? enable : false;
            menuCommand.Enabled = !enable ? false : visible;
        }

        /// <summary>
        /// Updates the status of the Annotate menu item
        /// </summary>
        private void QueryStatus_icmdAnnotate(object sender, EventArgs e)
        {
            OleMenuCommand menuCommand = sender as OleMenuCommand;

            bool enable;
            // Annotate uses the same visible and enabled rule as Lock/Unlock and Refresh.
            bool visible = ShouldAllowScmOperation(true, false, out enable);
            menuCommand.Visible = (SetVisibility(menuCommand)) ? enable : false;
            menuCommand.Enabled = !enable ? false : visible;
        }

        /// <summary>
        /// Updates the status of the Move Resource menu item
        /// </summary>
        private void QueryStatus_icmdMoveResource(object sender, EventArgs e)
        {
            OleMenuCommand menuCommand = sender as OleMenuCommand;

            bool enable;
            // Move Resource uses the same visible and enabled rule as Lock/Unlock.
            bool visible = ShouldAllowScmOperation(true, false, out enable);
            menuCommand.Visible = (SetVisibility(menuCommand)) ? enable : false;
            menuCommand.Enabled = !enable ? false : visible;
        }

        /// <summary>
        /// Updates the status of the Properties menu item
        /// </summary>
        private void QueryStatus_icmdProperties(object sender, EventArgs e)
        {
            OleMenuCommand menuCommand = sender as OleMenuCommand;

            bool enable;
            // Properties uses the same visible and enabled rule as Lock/Unlock.
            bool visible = ShouldAllowScmOperation(true, false, out enable);
            menuCommand.Visible = (SetVisibility(menuCommand)) ? enable : false;
            menuCommand.Enabled = !enable ? false : visible;
        }

        /// <summary>
        /// Updates the status of the Related artifacts menu item
        /// </summary>
        private void QueryStatus_icmdOpenRelatedArtifacts(object sender, EventArgs e)
        {
            OleMenuCommand menuCommand = sender as OleMenuCommand;
            bool enable;
            // The related-artifact handlers pass false as the first argument to
            // ShouldAllowScmOperation, where the handlers above pass true. Otherwise the visible
            // and enabled rule is the same.
            bool visible = ShouldAllowScmOperation(false, false, out enable);
            menuCommand.Visible = (SetVisibility(menuCommand)) ? enable : false;
            menuCommand.Enabled = !enable ? false : visible;
        }

        /// <summary>
        /// Updates the status of the Add related artifacts menu item
        /// </summary>
        private void QueryStatus_icmdAddRelatedArtifacts(object sender, EventArgs e)
        {
            OleMenuCommand menuCommand = sender as OleMenuCommand;

            bool enable;
            bool visible = ShouldAllowScmOperation(false, false, out enable);
            menuCommand.Visible = (SetVisibility(menuCommand)) ? enable : false;
            menuCommand.Enabled = !enable ? false : visible;
        }

        /// <summary>
        /// Updates the status of the Remove related artifacts menu item
        /// </summary>
        private void QueryStatus_icmdRemoveRelatedArtifacts(object sender, EventArgs e)
        {
            OleMenuCommand menuCommand = sender as OleMenuCommand;

            bool enable;
            bool visible = ShouldAllowScmOperation(false, false, out enable);
            menuCommand.Visible = (SetVisibility(menuCommand)) ? enable : false;
            menuCommand.Enabled = !enable ? false : visible;
        }
        #endregion

        #region Command Execution Methods
        /// <summary>
        /// Called when the Checkin menu item is clicked
        /// </summary>
        private void Exec_icmdCheckin(object sender, EventArgs e)
        {
            if (!IsThereASolution())
            {
                return;
            }
            IList<string> selectedNodes = null;
            try
            {
                // If the selection contains an unshared resource, the exception leaves
                // selectedNodes null. After the message is shown, the null check below ends the
                // handler.
                selectedNodes = GetFilesForPerformingScmOperation(false);
            }
            catch (ResourceNotSharedException)
            {
                ShowMessageForUnsharedFile(ScmUIResources.CompareWithRemoteTitle);
            }
            if (selectedNodes == null || selectedNodes.Count == 0)
            {
                return;
            }

            //Convert the node paths to use symbolic link path
            FilesystemClient fs = FilesystemClient.DefaultInstance;
            // The current sandbox takes precedence. The copy file area known to SyncCache is used
            // only when CurrentSandbox is null.
            String target = fs.CurrentSandbox ?? SyncCache.Instance.GetCopyFileArea();
            IList<string> path = SymbolicLinkUtil.GetCanonicalPath(selectedNodes, target);

            IList<string> sharedFiles = new List<string>();
            foreach (string node in path)
            {

                SyncInfo info = SyncCache.Instance.GetSyncStatus(node);
                // Only files whose sync status is Shared are checked in. The rest of the selection
                // is silently dropped.
                if (info.Shared)
                {
                    sharedFiles.Add(node);
                }
            }
            // If no selected file is shared, CheckinFiles still receives an array, but an empty
            // one.
            string[] pathArray = new string[sharedFiles.Count];
            sharedFiles.CopyTo(pathArray, 0);
            sccService.CheckinFiles(pathArray);
        }

        private void Exec_icmdCheckinAll(object sender, EventArgs e)
        {
            // Unlike Checkin, this handler does not require an open solution. It works from the
            // sandbox folder alone, preferring CurrentSandbox over the SyncCache copy file area.
            string sandboxLocalFolder = FilesystemClient.DefaultInstance.CurrentSandbox ?? SyncCache.Instance.GetCopyFileArea();

            // If both sources yield null or an empty string, nothing is checked in.
            if (!string.IsNullOrEmpty(sandboxLocalFolder))
            {
                CheckinUndoUtility.CheckInAll(sandboxLocalFolder);
            }
        }

        /// <summary>
        /// Called when the Deliver menu item is clicked
        /// </summary>
        private void Exec_icmdDeliver(object sender, EventArgs e)
        {
            if (!IsThereASolution())
            {
                return;
            }
            IList<string> selectedNodes = null;
            try
            {
                // An unshared resource in the selection leaves selectedNodes null, so the handler
                // returns after showing the message.
                selectedNodes = GetFilesForPerformingScmOperation(false);
            }
            catch (ResourceNotSharedException)
            {
                ShowMessageForUnsharedFile(ScmUIResources.NotificationCategoryDeliver);
            }
            if (selectedNodes == null || selectedNodes.Count == 0)
            {
                return;
            }

            //Convert the node paths to use symbolic link path
            FilesystemClient fs = FilesystemClient.DefaultInstance;
            // CurrentSandbox takes precedence and the SyncCache copy file area is the fallback,
            // the same order as in Checkin.
            String target = fs.CurrentSandbox ?? SyncCache.Instance.GetCopyFileArea();
            IList<string> path = SymbolicLinkUtil.GetCanonicalPath(selectedNodes, target);

            IList<string> outgoingFiles = new List<string>();
            foreach (string node in path)
            {

                SyncInfo info = SyncCache.Instance.GetSyncStatus(node);
                // Only paths reported as Outgoing are delivered. For example, if three files are
                // selected and one has outgoing changes, a one-element array is passed.
                if (info.Outgoing)
                {
                    outgoingFiles.Add(node);
                }
            }
            string[] pathArray = new string[outgoingFiles.Count];
            outgoingFiles.CopyTo(pathArray, 0);
            sccService.DeliverFiles(pathArray);
        }

        /// <summary>
        /// Called when the Add to Source Control menu item is clicked
        /// </summary>
        private void Exec_icmdAddToSourceControl(object sender, EventArgs e)
        {
            if (!IsThereASolution())
            {
                return;
            }
            IList<VSITEMSELECTION> multiSelectedNodes = GetSelectedNodes();
            bool inSameHierarchy = false;
            // The hashtable of hierarchies and the same-hierarchy flag are both forwarded, and
            // AddProjectsToSourceControl decides what to add from them.
            Hashtable selectedHierarchies = GetSelectedHierarchies(ref multiSelectedNodes, out inSameHierarchy);
            AddProjectsToSourceControl(inSameHierarchy, selectedHierarchies);
        }

        /// <summary>
        /// Called when the Disconnect from Jazz menu item is clicked
        /// </summary>
        private void Exec_icmdDisconnectFromJazz(object sender, EventArgs e)
        {

            if (!IsThereASolution())
            {
                return;
            }
            IList<VSITEMSELECTION> multiSelectedNodes = GetSelectedNodes();
            bool inSameHierarchy = false;
            Hashtable selectedHierarchies = GetSelectedHierarchies(ref multiSelectedNodes, out inSameHierarchy);

            Hashtable sccProjects = new Hashtable();

            // If in same hierarchy, get the enum for loaded controllable projects
            if (inSameHierarchy)
            {
                // This replaces the selection-derived hierarchies, so the loop below checks every
                // loaded controllable project instead of only the selected ones.
                selectedHierarchies = GetLoadedControllableProjectsEnum();
            }

            // Only hierarchies that sccService reports as controlled are put into sccProjects,
            // each mapped to true.
            foreach (IVsHierarchy projh in selectedHierarchies.Keys)
            {
                if (sccService.IsProjectControlled(projh))
                {
                    sccProjects[projh] = (Boolean)true;
                }
            }

            // sccProjects is passed by reference, so DisconnectProjectsFromSourceControl may
            // replace or modify the table.
            sccService.DisconnectProjectsFromSourceControl(null, ref sccProjects, inSameHierarchy);

        }

        /// <summary>
        /// Called when the Previous menu item is clicked
        /// </summary>
        private void Exec_icmdPrevious(object sender, EventArgs e)
        {
            if (!IsThereASolution())
            {
                return;
            }
            String selectedFilepath = null;
            IList<string> selectedNodes = null;
            try
            {
                selectedNodes = GetFilesForPerformingScmOperation(false);
            }
            catch (ResourceNotSharedException)
            {
                ShowMessageForUnsharedFile(ScmUIResources.CompareWithPrevious);
            }
            // selectedNodes is null when the unshared-resource exception was caught. The message
            // has already been shown, so the handler just returns.
            if (selectedNodes == null)
            {
                return;
            }

            if (selectedNodes.Count > 0)
            {
                // Only the first selected file is compared. Any further selections are ignored.
                selectedFilepath = selectedNodes[0];
            }
            if (selectedFilepath == null)
            {
                return;
            }

            //Convert the node paths to use symbolic link path
            String solutionDirectory = GetSolutionDirectory();
            FilesystemClient fs = FilesystemClient.DefaultInstance;
            String fileArea = fs.GetCopyFileArea(solutionDirectory);
            // Unlike Checkin and Deliver, the target comes first from the copy file area of the
            // solution directory. The SyncCache copy file area is the fallback when that is null.
            String target = fileArea ?? SyncCache.Instance.GetCopyFileArea();

            // The single-path overload of GetCanonicalPath returns one canonical string for the
            // one file being compared.
            String defaultPath = SymbolicLinkUtil.GetCanonicalPath(selectedFilepath, target);

            //Bug 227169: Launch the external compare tool with the absolute path
            //Bug 252116: Launch preview for the items selected.
            CompareWithUtility.Compare(defaultPath);

        }

        /// <summary>
        /// Called when the RemoteFile menu item is clicked
        /// </summary>
        private void Exec_icmdRemoteFile(object sender, EventArgs e)
        {
            if (!IsThereASolution())
            {
                return;
            }
            String selectedFilepath = null;
            IList<string> selectedNodes = null;
            try
            {
                selectedNodes = GetFilesForPerformingScmOperation(false);
            }
            catch (ResourceNotSharedException)
            {
                ShowMessageForUnsharedFile(ScmUIResources.CompareWithRemoteTitle);
            }
            if (selectedNodes == null)
            {
                return;
            }

            if (selectedNodes.Count > 0)
            {
                selectedFilepath = selectedNodes[0];
            }
            if (selectedFilepath == null)
            {
                return;
            }

            //Convert the node paths to use symbolic link path
            String solutionDirectory = GetSolutionDirectory();
            FilesystemClient fs = FilesystemClient.DefaultInstance;
            String fileArea = fs.GetCopyFileArea(solutionDirectory);
            // This resolves the target the same way as Compare with Previous: the solution
            // directory's copy file area first, then SyncCache.
            String target = fileArea ?? SyncCache.Instance.GetCopyFileArea();

            // As in Compare with Previous, only the first selected file is converted and compared.
            String defaultPath = SymbolicLinkUtil.GetCanonicalPath(selectedFilepath, target);


            //Bug 227169: Launch the external compare tool with the absolute path
            //Bug 252116: Launch preview for the items selected.
            CompareWithUtility.CompareWithRemote(defaultPath);
        }

        /// <summary>
        /// Called when the Ignore menu item is clicked
        /// </summary>
        private void Exec_icmdIgnore(object sender, EventArgs e)
        {
            if (!IsThereASolution())
            {
                return;
            }
            IList<string> selectedNodes = null;
            try
            {
                selectedNodes = GetFilesForPerformingScmOperation(false);
            }
            catch (ResourceNotSharedException)
            {
                ShowMessageForUnsharedFile(ScmUIResources.UNDO_FILES);
            }
            if (selectedNodes == null || selectedNodes.Count == 0)
            {
                return;
            }

            // The selection is copied into a List<string> because the path variable below is typed
            // List<string>, which the GetCanonicalPath result must satisfy.
            List<string> selectedNodesList = new List<string>();
            selectedNodesList.AddRange(selectedNodes);

            string sandbox = null;
            // This parameterless call supplies the initial share and sandbox. The sandbox is used
            // to canonicalize the paths, and both values remain in effect if the loop below does
            // not run.
            string sharedir = sccService.GetTopLevelShare(out sandbox);

            // Convert the node paths to use symbolic link path
            List<string> path = SymbolicLinkUtil.GetCanonicalPath(selectedNodesList, sandbox);

            // Each iteration overwrites sharedir and sandbox, so the values for the last path win.
            // For example, with paths A then B, the ignore runs against B's share and sandbox for
            // all paths.
            foreach (string item in path)
            {
                sharedir = sccService.GetTopLevelShare(item, out sandbox);
            }

            // If none of the shares were found ignore and return.
            if (sandbox == null)
                return;

            // All canonical paths are ignored together under the single share and sandbox left by
            // the loop.
            IgnoreUnignoreUtility.Ignore(sandbox, sharedir, path);
        }

        /// <summary>
        /// Called when the Unignore menu item is clicked
        /// </summary>
        private void Exec_icmdUnIgnore(object sender, EventArgs e)
        {
            if (!IsThereASolution())
            {
                return;
            }
            IList<string> selectedNodes = null;
            try
            {
                selectedNodes = GetFilesForPerformingScmOperation(false);
            }
            catch (ResourceNotSharedException)
            {
                ShowMessageForUnsharedFile(ScmUIResources.IGNORE);
            }
            if (selectedNodes == null || selectedNodes.Count == 0)
            {
                return;
            }

            // The capacity is preset to the selection count before the nodes are copied in. The
            // copy exists because GetCanonicalPath's result here is assigned to a List<string>.
            List<string> selectedNodesList = new List<string>(selectedNodes.Count);
            selectedNodesList.AddRange(selectedNodes);

            string sandbox = null;
            string sharedir = sccService.GetTopLevelShare(out sandbox);

            // Convert the node paths to use symbolic link path
            List<string> path = SymbolicLinkUtil.GetCanonicalPath(selectedNodesList, sandbox);

            // As in Ignore, the last path's top-level share and sandbox overwrite the initial ones
            // and are used for the whole unignore.
            foreach (string item in path)
            {
                sharedir = sccService.GetTopLevelShare(item, out sandbox);
            }

            // If none of the shares were found ignore and return.
            if (sandbox == null)
                return;

            // All canonical paths are unignored together under the share and sandbox left by the
            // loop.
            IgnoreUnignoreUtility.Unignore(sandbox, sharedir, path);
        }

        /// <summary>
        /// Called when the Undo menu item is clicked
        /// </summary>
        private void Exec_icmdUndo(object sender, EventArgs e)
        {

            if (!IsThereASolution()) 
			{
                return;
            }

            IList<string> selectedNodes = null;
            try
            {
                selectedNodes = GetFilesForPerformingScmOperation(false);
            }
            catch (ResourceNotSharedException)
            {
                ShowMessageForUnsharedFile(ScmUIResources.UNDO_FILES);
            }
            if (selectedNodes == null || selectedNodes.Count == 0)
            {
                return;
            }

            string sandbox = null;
            // This parameterless call gives the initial sandbox for canonicalizing the paths. It
            // also supplies the fallback share and sandbox if no file turns out to be unresolved.
            string sharedir = sccService.GetTopLevelShare(out sandbox);

            //Convert the node paths to use symbolic link path
            IList<string> path = SymbolicLinkUtil.GetCanonicalPath(selectedNodes, sandbox);


            List<string> files = new List<string>();
            foreach (string node in path)
            {

                SyncInfo info = SyncCache.Instance.GetSyncStatus(node);
                // Only unresolved files are undone, matching the condition QueryStatus_icmdUndo
                // uses to enable the item.
                if (info.Unresolved)
                {
                    files.Add(node);
                }
            }
            // get the filenames
            foreach (var file in files)
            {
                // The share and sandbox of the last unresolved file replace the initial ones. When
                // files is empty, the values from the parameterless call remain.
                sharedir = sccService.GetTopLevelShare(file, out sandbox);
            }
            // If none of the shares were found undo and return.
            if (sandbox == null)
                return;

            ProgressMonitorDialog progressMonitorDialog = new ProgressMonitorDialog(null, ScmUIResources.UNDO_FILES);

            // The runner is typed with an object input, which is unused and passed as null, and a
            // ResourcePropertiesDTO[] result. The first lambda does the fetch and the second
            // receives its outcome.
            OperationRunner<object, ResourcePropertiesDTO[]> runner = new OperationRunner<object, ResourcePropertiesDTO[]>(progressMonitorDialog);
            runner.Run(
                (nullObj, monitor) =>
                {
                    // Ten work units are declared and handed entirely to the SubProgressMonitor
                    // below, so the properties fetch accounts for all reported progress.
                    monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUIResources.GETTING_RESOURCE_PROPERTIES_LIST, 10);

                    try
                    {
                        FilesystemClient fs = FilesystemClient.DefaultInstance;
                        return fs.GetResourceProperties(sandbox, files.ToArray(), new SubProgressMonitor(monitor, 10));
                    }
                    finally
                    {
                        // Done runs in finally, so the monitor is closed even when
                        // GetResourceProperties throws.
                        monitor.Done();
                    }

                }, null, (nullObj, result, isCancelled, error) =>
                {
                    // A cancelled fetch skips the undo entirely.
                    if (isCancelled)
                    {
                        return;
                    }

                    // After the error is reported, execution continues. With a null result, siids
                    // stays empty and Undo is still called with the file list.
                    if (error != null)
                    {
                        ExceptionHandler.Handle(ScmUIResources.UNDO_FILES, ScmUIResources.ERROR_RESOURCE_PROPERTIES, error);
                    }

                    List<string> siids = new List<string>();
                    if (result != null)
                    {
                        // Null entries in the result are skipped, so siids can hold fewer ids than
                        // there are files.
                        foreach (ResourcePropertiesDTO r in result)
                        {
                            if (r != null)
                            {
                                // The DTO's own ItemId is used when present. Otherwise SyncCache
                                // resolves one from the share's context and component item ids
                                // plus the resource's full path.
                                siids.Add(r.ItemId == null? SyncCache.Instance.GetItemId(r.Share.ContextItemId, r.Share.ComponentItemId, r.FullPath): r.ItemId);
                            }
                        }
                    }

                    // Undo receives the unresolved file paths together with the collected item
                    // ids, under the share and sandbox chosen by the loop above.
                    CheckinUndoUtility.Undo(sandbox, sharedir, files, siids);
                });
        }

        #endregion

        #region Move and Lock command Execution


        /// <summary>
        /// Called when the Move in Repository menu item is clicked
        /// </summary>
        private void Exec_icmdMoveInRepository(object sender, EventArgs e)
        {
            if (!IsThereASolution())
            {
                return;
            }
            //Get the first node and SCC key that can be used to call SCC service interface functions
            string sandbox;
            // No selection is read. The move works from the top-level share and sandbox alone.
            string sharedir = sccService.GetTopLevelShare(out sandbox);
            MoveInRepositoryUtility.MoveResourcesInRepository(sandbox, sharedir);
        }

        /// <summary>
        /// Called when the lock menu item is clicked
        /// </summary>
        private void Exec_icmdLock(object sender, EventArgs e)
        {
            if (!IsThereASolution())
            {
                return;
            }

            try
            {
                // The result is passed to LockResources without the null or empty checks the other
                // handlers perform. If an unshared resource is selected, the exception skips the
                // lock call entirely.
                List<string> selectedNodes = GetFilesForPerformingScmOperation(false) as List<string>;
                LockUnlockUtility.LockResources(selectedNodes);
            }
            catch (ResourceNotSharedException)
            {
                // Unshared items cannot be locked
                ShowMessageForUnsharedFile(ScmUIResources.DIALOG_LOCK_TITLE);
            }
        }

        #endregion


    }
}
