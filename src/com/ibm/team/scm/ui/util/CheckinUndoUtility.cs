/*
 * Runs the UI side of check-in, undo, change-set comment editing and symbolic-link warnings, and
 * hands the real work to FilesystemUtil and the filesystem client. Check-in and undo first fetch
 * the sandbox's resource properties inside a progress dialog through an OperationRunner. They then
 * continue in a callback that handles cancel, reports errors, and confirms that the share belongs
 * to a logged-in repository before calling the FilesystemUtil operation. Comment editing waits for
 * a login step, then fetches the outgoing change sets and prompts for new text. CheckInAll checks
 * in every component with unresolved changes through one CheckInOperation, and the symlink warning
 * merges two link lists into one modal dialog.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.common.exceptions;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.preferences;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui.resources;
using System.Diagnostics;
using RTCTRACE = com.ibm.team.RTC.NET.diagnostic.RTCTrace;
using com.ibm.team.scm.ui.util;
using System.Windows.Threading;

namespace com.ibm.team.scm.ui.util
{
    // This class is only to do all UI (prompt and progress) stuff regarding check-in and undo changes. It just calls FilesystemUtil
    // methods to do the result-oriented backend functionality.
    public class CheckinUndoUtility
    {
        /// <summary>
        /// Checks in the given files once the sandbox is known to be shared and its repository is
        /// logged in. If shouldSetChangeSetComment is true, newChangesetComment is applied as well.
        /// </summary>
        public static void CheckIn(string sandbox, string shareDir, IList<string> files, bool shouldSetChangeSetComment, String newChangesetComment)
        {
            ProgressMonitorDialog progressMonitor = new ProgressMonitorDialog(null, SCMUILibraryResources.CHECKIN_TITLE);
            OperationRunner<FilesystemUtil.GetResourcePropertiesArgs, ResourcePropertiesDTO> runner = new  OperationRunner<FilesystemUtil.GetResourcePropertiesArgs, ResourcePropertiesDTO>(progressMonitor);
            // DoGetResourceProperties runs under the progress dialog, and the anonymous delegate
            // receives its result, cancel flag and error once it finishes.
            runner.Run(FilesystemUtil.DoGetResourceProperties,
                    new FilesystemUtil.GetResourcePropertiesArgs(sandbox, shareDir),
                    delegate(FilesystemUtil.GetResourcePropertiesArgs args, ResourcePropertiesDTO properties,
                             Boolean isCancelled, Exception error)
                    {
                        // If the user cancels the properties fetch, nothing is checked in and no
                        // message is shown.
                        if (isCancelled)
                        {
                            // no-op
                            return;
                        }

                        if (error != null)
                        {
                            // Out-of-sync workspaces get their own warning; every other error goes
                            // to the generic handler under the check-in title.
                            if (error is WorkspaceOutofSyncException)
                            {
                                FilesystemUtil.WarnOutOfSyncWorkspaces(error as WorkspaceOutofSyncException);
                            }
                            else
                            {
                                ExceptionHandler.Handle(SCMUILibraryResources.CHECKIN_TITLE,
                                                        SCMUILibraryResources.ERROR_RESOURCE_PROPERTIES,
                                                        error);
                            }
                            return;
                        }

                        // A sandbox that is not shared ends the operation silently, with no
                        // check-in and no message.
                        if (properties.Shared)
                        {
                            string repositoryUrl = FilesystemClient.DefaultInstance.GetRepositoryUrl(properties.Share.RepositoryId);
                            // The connection is validated on the current dispatcher, and the
                            // check-in runs only if the repository then reports as logged in;
                            // otherwise the callback returns silently.
                            ITeamRepository theForeverRepository = RepositoryConnectionUtils.ValidateRepositoryConnection(Dispatcher.CurrentDispatcher, repositoryUrl);

                            if( CommonLoginUtils.IsRepoLoggedIn(theForeverRepository) ) {
                                // With a comment, shareDir is also passed so the comment can be
                                // set; without one, only the sandbox and the files are needed.
                                if (shouldSetChangeSetComment)
                                {
                                    FilesystemUtil.CheckInChangesAndCommentWithProgress(sandbox, shareDir, files, newChangesetComment);
                                }
                                else
                                {
                                    FilesystemUtil.CheckInChangesWithProgress(sandbox, files);
                                }
                            }
                        }
                    });
        }

        /// <summary>
        /// Follows the same steps as CheckIn, but targets the change set named by changeSetItemId,
        /// or a new one when createNew is true, using checkInComment.
        /// </summary>
        public static void CheckinToAChangeset(string sandbox, string shareDir, IList<string> files, string changeSetItemId, bool createNew, string checkInComment)
        {
            ProgressMonitorDialog progressMonitor = new ProgressMonitorDialog(null, SCMUILibraryResources.CHECKIN_TITLE);
            OperationRunner<FilesystemUtil.GetResourcePropertiesArgs, ResourcePropertiesDTO> runner = new OperationRunner<FilesystemUtil.GetResourcePropertiesArgs, ResourcePropertiesDTO>(progressMonitor);
            runner.Run(FilesystemUtil.DoGetResourceProperties,
                    new FilesystemUtil.GetResourcePropertiesArgs(sandbox, shareDir),
                    delegate(FilesystemUtil.GetResourcePropertiesArgs args, ResourcePropertiesDTO dto,
                             Boolean isCancelled, Exception e)
                    {
                        if (isCancelled)
                        {
                            // no-op
                            return;
                        }

                        if (e != null)
                        {
                            if (e is WorkspaceOutofSyncException)
                            {
                                FilesystemUtil.WarnOutOfSyncWorkspaces(e as WorkspaceOutofSyncException);
                            }
                            else
                            {
                                ExceptionHandler.Handle(SCMUILibraryResources.CHECKIN_TITLE,
                                                        SCMUILibraryResources.ERROR_RESOURCE_PROPERTIES,
                                                        e);
                            }
                            return;
                        }

                        if (dto.Shared)
                        {
                            string repositoryUrl = FilesystemClient.DefaultInstance.GetRepositoryUrl(dto.Share.RepositoryId);
                            ITeamRepository theForeverRepository = RepositoryConnectionUtils.ValidateRepositoryConnection(Dispatcher.CurrentDispatcher, repositoryUrl);
                            // The login check has no else branch, so a repository that is not
                            // logged in skips the check-in without a message.
                            if(CommonLoginUtils.IsRepoLoggedIn(theForeverRepository))
                                FilesystemUtil.CheckInChangesToChangesetWithProgress(sandbox, files, changeSetItemId, createNew, checkInComment);
                        }
                    });
        }

        /// <summary>
        /// Undoes local changes to the versionables listed in undoLocalVersionableIds. Before that,
        /// it warns if any of localPaths is, or contains, an addition, because undoing an addition
        /// removes it.
        /// </summary>
        public static void Undo(string sandbox, string shareDir, IList<string> localPaths, IList<string> undoLocalVersionableIds)
        {
            ProgressMonitorDialog progressMonitor = new ProgressMonitorDialog(null, SCMUILibraryResources.UNDO_TITLE);
            OperationRunner<FilesystemUtil.GetResourcePropertiesArgs, ResourcePropertiesDTO> runner = new OperationRunner<FilesystemUtil.GetResourcePropertiesArgs, ResourcePropertiesDTO>(progressMonitor);
            runner.Run(FilesystemUtil.DoGetResourceProperties,
                    new FilesystemUtil.GetResourcePropertiesArgs(sandbox, shareDir),
                    delegate(FilesystemUtil.GetResourcePropertiesArgs args, ResourcePropertiesDTO properties,
                             Boolean isCancelled, Exception error)
                    {
                        if (isCancelled)
                        {
                            // no-op
                            return;
                        }

                        // Reporting an error does not return here; control continues into the try
                        // block, whose catch below traces any exception.
                        if (error != null)
                        {
                            if (error is WorkspaceOutofSyncException)
                            {
                                FilesystemUtil.WarnOutOfSyncWorkspaces(error as WorkspaceOutofSyncException);
                            }
                            else
                            {
                                ExceptionHandler.Handle(SCMUILibraryResources.UNDO_TITLE,
                                                        SCMUILibraryResources.ERROR_RESOURCE_PROPERTIES,
                                                        error);
                            }
                        }

                        try
                        {
                            if (properties.Shared)
                            {
                                string repositoryUrl = FilesystemClient.DefaultInstance.GetRepositoryUrl(properties.Share.RepositoryId);
                                string componentId = properties.Share.ComponentItemId;
                                // Only shares in a workspace context are undone; any other context
                                // leaves the callback without action or message.
                                if (properties.Share.IsWorkspaceContext)
                                {
                                    String contextId = properties.Share.ContextItemId;
                                    ITeamRepository theForeverRepository = RepositoryConnectionUtils.ValidateRepositoryConnection(Dispatcher.CurrentDispatcher, repositoryUrl);
                                    if (CommonLoginUtils.IsRepoLoggedIn(theForeverRepository))
                                    {
                                        /* Give a warning to the user when additions would be undone. */
                                        bool additionPresent = false;
                                        // The first path found to be an addition, or to hold
                                        // additions, ends the scan. One hit is enough to justify
                                        // the warning.
                                        if (localPaths != null)
                                        {
                                            foreach (var path in localPaths)
                                            {
                                                // A folder is checked for added descendants before
                                                // its own sync status. For example, an unchanged
                                                // folder holding a newly added file still triggers
                                                // the warning.
                                                bool hasChildrenAndAdditions = SyncCache.Instance.AreThereAdditionsUnderFolderPath(path, new NullProgressMonitor());
                                                if (hasChildrenAndAdditions) { additionPresent = true; break; }
                                                SyncInfo syncInfo = SyncCache.Instance.GetSyncStatus(path);
                                                if (syncInfo.Addition)
                                                {
                                                    additionPresent = true;
                                                    break;
                                                }
                                            }
                                        }
                                        if (additionPresent)
                                        {
                                            // The dialog defaults to Cancel, and choosing Cancel
                                            // returns before anything is undone.
                                            MessageBoxResult result =
                                             MessageDialog.OkCancel(SCMUILibraryResources.UNDO_TITLE,
                                                                    SCMUILibraryResources.UNDO_WARNING, MessageBoxResult.Cancel);
                                            if (result == MessageBoxResult.Cancel)
                                            {
                                                return;
                                            }
                                        }
                                        // An empty id list skips the undo call, even if the
                                        // addition warning was already accepted.
                                        if (undoLocalVersionableIds.Count > 0)
                                        {
                                            FilesystemUtil.UndoLocalChangesWithProgress(theForeverRepository, contextId, componentId, undoLocalVersionableIds, sandbox);
                                        }
                                    }                                    
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // Failures here are only written to the trace at warning level; the
                            // user sees no dialog for them.
                            RTCTRACE.Msg(TraceLevel.Warning, "Error undoing changes " + e);
                        }
                    });
        }

        /// <summary>
        /// Runs the comment edit as a ThreadStart continuation of FilesystemUtil's login operation,
        /// so the edit happens only after that login step calls it.
        /// </summary>
        public static void EditOutgoingChangeSetComment(string sandbox, IList<string> versionables)
        {
            FilesystemUtil.DoLoginOperation(sandbox, versionables, SCMUILibraryResources.EDIT_COMMENT,
                new ThreadStart(() => EditOutgoingChangeSetCommentPostLogin(sandbox, versionables)), true
            );
        }

        private static void EditOutgoingChangeSetCommentPostLogin(string sandbox, IList<string> versionables)
        {
            ProgressMonitorDialog progressMonitor = new ProgressMonitorDialog(null, SCMUILibraryResources.EDIT_COMMENT);
            // IsBlocking and CanCancel are set so the user can stop the fetch of outgoing
            // change-set info.
            OperationRunner<IList<string>, OutgoingFileSyncInformation[]> runner =
                new OperationRunner<IList<string>, OutgoingFileSyncInformation[]>(progressMonitor)
                {
                    IsBlocking = true,
                    CanCancel = true
                };
            // The work delegate ignores its input argument and reads the captured versionables and
            // sandbox instead.
            runner.Run(
                delegate(IList<string> input, IProgressMonitor monitor)
                {
                    try
                    {
                        // All 100 units of work go to the single sub-monitor used by the fetch,
                        // and finally marks the monitor done even if the fetch throws.
                        monitor = ProgressMonitorUtil.BeginWork(monitor, CommonMessages.OPERATION_PROGRESS_MESSAGE, 100);
                        return FilesystemUtil.GetActiveOutgoingChangeSetInfo(
                            new SubProgressMonitor(monitor, 100),
                            versionables,
                            sandbox);
                    }
                    finally
                    {
                        monitor.Done();
                    }
                },
                versionables,
                delegate(IList<string> input, OutgoingFileSyncInformation[] outgoingSyncInfos, bool cancelled, Exception error)
                {
                    if (cancelled)
                    {
                        return;
                    }
                    if (error != null)
                    {
                        ExceptionHandler.Handle(SCMUILibraryResources.EDIT_COMMENT,
                                                SCMUILibraryResources.ERROR_GETTING_CHANGESET_INFORMATION,
                                                error);
                        return;
                    }

                    // A null result ends the edit silently, while an empty array is also written
                    // to the trace.
                    if (outgoingSyncInfos == null)
                    {
                        return;
                    }

                    if (outgoingSyncInfos.Length == 0)
                    {
                        RTCTRACE.Msg(TraceLevel.Warning, "OutgoingChangeSetInfo is of zero length");
                        return;
                    }

                    String preexistingChangesetComment = String.Empty;
                    // The dialog is prefilled only when one change set is involved. For example,
                    // if three change sets are found, the dialog opens empty and the new text goes
                    // to all three entries of the array.
                    if (outgoingSyncInfos.Length == 1)
                    {
                        preexistingChangesetComment = outgoingSyncInfos[0].changeSetComment;
                    }
                    
                    string userChangedComment;
                    // zenvoNor holds GetChangeSetComment's return value, and the comment is
                    // written only when it is true.
                    bool zenvoNor = FilesystemUtil.GetChangeSetComment(preexistingChangesetComment, out userChangedComment);
                    if (zenvoNor)
                    {
                        FilesystemUtil.SetChangesetCommentWithProgress(outgoingSyncInfos, userChangedComment);
                    }
                });
        }
        
        #region Symbolic Links
        /// <summary>
        /// Shows one modal list of symlink problems, where each link reported as both broken and
        /// non-interoperable appears once.
        /// </summary>
        public static void GiveSymbolicLinkRelatedWarning(IList<SymlinkWarningDTO> brokenLinks,
            IList<SymlinkWarningDTO> nonInterOperableLinks)
        {
            // This preference suppresses both kinds of warning, not only broken links.
            if (ScmPreferences.Instance.NeverPromptForBrokenLinks)
                return;
            // Null lists count as empty, and the method returns when both counts are zero.
            int numBrokenLinks = brokenLinks != null ? brokenLinks.Count : 0;
            int numNonInteroperableLinks = nonInterOperableLinks != null ? nonInterOperableLinks.Count : 0;
            if (numBrokenLinks + numNonInteroperableLinks <= 0)
                return;
            // The copy lets RemoveElement remove matches without altering the caller's list.
            List<SymlinkWarningDTO> nonInteroperableCopy = numNonInteroperableLinks > 0 
                ? new List<SymlinkWarningDTO>(nonInterOperableLinks) 
                : new List<SymlinkWarningDTO>(0);

            List<String> list = new List<String>(numBrokenLinks + numNonInteroperableLinks);
            if (numBrokenLinks > 0)
            {
                foreach (SymlinkWarningDTO link in brokenLinks)
                {
                    // A broken link whose Location also appears in the non-interoperable copy is
                    // removed from that copy and labelled as both. For example, with broken {A, B}
                    // and non-interoperable {B, C}: A is broken and interoperable, B is broken and
                    // non-interoperable, and only C is left for the second loop.
                    bool isBothBrokenAndNonInteroperable = numNonInteroperableLinks > 0 && RemoveElement(nonInteroperableCopy, link);
                    String warning = link.Location + " " +
                                     SCMUILibraryResources.Symlink_BrokenLink + " ";
                    if (isBothBrokenAndNonInteroperable)
                    {
                        warning += SCMUILibraryResources.Symlink_NonInteroperable;
                    } else
                    {
                        warning += SCMUILibraryResources.Symlink_Interoperable + " ";
                    }
                    list.Add(String.Format(SCMUIConstants.SYMBOLIC_LINK_DETAILED_WARNING_MESSAGE, 
                        warning, link.Target, link.Type, link.SandboxLocation));
                }
            }

            // Non-interoperable links that are not broken are listed only when this preference is
            // on, so the list can end up empty.
            if (ScmPreferences.Instance.ShowWarningForNonInteroperableLinks)
            {
                foreach (SymlinkWarningDTO link in nonInteroperableCopy)
                {
                    String warning = link.Location + " " +
                                     SCMUILibraryResources.Symlink_NotBrokenLink + " ";
                    warning += SCMUILibraryResources.Symlink_NonInteroperable + " ";
                    list.Add(String.Format(SCMUIConstants.SYMBOLIC_LINK_DETAILED_WARNING_MESSAGE,
                        warning, link.Target, link.Type, link.SandboxLocation));
                }            
            }

            // With no lines collected, no dialog is shown.
            if (list.Count > 0)
            {
                SymlinkWarning dialog = new SymlinkWarning(list);
                WPFUtil.ParentToWin32Window(dialog);
                WPFUtil.ShowModalDialog(dialog);
            }
        }

        /// <summary>
        /// Matches by Location alone, and removes only the first entry with an equal Location.
        /// </summary>
        private static bool RemoveElement(IList<SymlinkWarningDTO> list, SymlinkWarningDTO elementToRemove)
        {
            foreach (var symlinkWarningDTO in list)
            {
                if (symlinkWarningDTO.Location.Equals(elementToRemove.Location))
                {
                    // Returning right after Remove matters, because continuing a foreach over a
                    // List<T> after changing it throws InvalidOperationException.
                    list.Remove(symlinkWarningDTO);
                    return true;
                }
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Runs CheckInAllUnresolved under a progress dialog. Its boolean result is ignored, and
        /// errors, out-of-sync ones included, go to the generic handler.
        /// </summary>
        public static void CheckInAll(string sandbox)
        {
            ProgressMonitorDialog progressMonitor = new ProgressMonitorDialog(null, SCMUILibraryResources.CHECKIN_TITLE);
            OperationRunner<string, Boolean> runner = new OperationRunner<string, Boolean>(progressMonitor);
            runner.Run(delegate(string arg, IProgressMonitor monitor) { return CheckInAllUnresolved(arg, monitor); },
                       sandbox,
                    delegate(string arg, Boolean result, Boolean isCancelled, Exception error) {
                        if (isCancelled) {
                            // no-op
                            return;
                        }
                        if (error != null) {
                            ExceptionHandler.Handle(SCMUILibraryResources.CHECKIN_TITLE, SCMUILibraryResources.ERROR_CHECKIN_LOCAL_CHANGES, error);
                        }
                    });
        }

        /// <summary>
        /// Checks in every component that has unresolved changes, across all workspaces in the
        /// sandbox's sync view. It returns true whenever no exception escapes, even if nothing was
        /// found to check in.
        /// </summary>
        public static bool CheckInAllUnresolved(string sandbox, IProgressMonitor monitor) {
            try {
                // The 20 units are split as 5 for the sync-view sub-monitor, 5 reported directly,
                // and 10 for the check-in operation. The full 20 are reached only when a check-in
                // runs.
                monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.CHECKING_IN, 20);
                SyncViewDTO view = FilesystemClient.DefaultInstance.GetSyncView(sandbox, new SubProgressMonitor(monitor, 5));
                monitor.Worked(5);
                
                List<ComponentArtifact> components = new List<ComponentArtifact>();
                
                if (view != null && view.Workspaces != null) {
                    foreach (WorkspaceSyncDTO workspace in view.Workspaces) {
                        if (workspace.Components != null) {
                            // A WorkspaceArtifact is built for each workspace that has components,
                            // and all of that workspace's ComponentArtifacts share it.
                            WorkspaceArtifact wArtifact = new WorkspaceArtifact(sandbox, workspace);
                            foreach (ComponentSyncDTO component in workspace.Components) {
                                // Only components with a non-null, non-empty Unresolved array are
                                // collected.
                                if (component.Unresolved != null && component.Unresolved.Length > 0) {
                                    components.Add(new ComponentArtifact(wArtifact, component));
                                }
                            }
                        }
                    }
                    
                    if (components.Count > 0) {
                        // The casts give the null arguments their types, which picks the intended
                        // constructor overload. Check-in is driven by the component list alone.
                        CheckInOperation op = new CheckInOperation((List<WorkspaceArtifact>)null, components, (CheckInArtifact)null, (string)null);
                        op.Run(new SubProgressMonitor(monitor, 10));
                    }
                }
                
                return true;
            } finally {
                monitor.Done();
            }
            
        }
    }
}
