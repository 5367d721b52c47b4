/*
 * Static helpers that run source-control operations on a sandbox through the shared
 * FilesystemClient.DefaultInstance and SyncCache.Instance singletons: ignore rules, locks,
 * check-in, deliver, accept, undo, compare and reload. Most public "WithProgress" methods follow
 * one shape. They create a ProgressMonitorDialog (or a status viewer) and hand an OperationRunner
 * a work delegate, which claims units with ProgressMonitorUtil.BeginWork, passes slices to
 * SubProgressMonitor children and calls Done in a finally block. A completion delegate then drops
 * cancelled runs and sends errors to ExceptionHandler or a message dialog. Helpers that take an
 * IProgressMonitor (resource properties, out-of-sync checks, check-in to change sets, sync-info
 * lookups) run inside those work delegates. Lock, unlock and accept flows can start further runs
 * from their completion delegates after asking the user, passing along the same or updated
 * parameters.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Threading;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.common.exceptions;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rest.client.ignores;
using com.ibm.team.filesystem.rest.client.changeset;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.dtos;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.common.events;
using com.ibm.team.filesystem.rest.client.locks;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.scm.ui.wizards.loadrepositoryworkspace;
using com.ibm.team.process.ui.authentication;

namespace com.ibm.team.scm.ui.util
{
    /// <summary>
    /// Util class of all SCM Long Running Operations.
    /// </summary>
    public class FilesystemUtil
    {
        /// <summary>
        /// Utility class to wrap arguments for calls to GetResourceProperties.
        /// </summary>
        public class GetResourcePropertiesArgs
        {
            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="sandbox">absolute path to the top of the sandbox</param>
            /// <param name="path">path to be looked up, can be use sandbox root to not specify it</param>
            public GetResourcePropertiesArgs(string sandbox, string path)
            {
                // ComputeFully defaults to false, so this form behaves like the three-argument
                // constructor called with false. The list overload of DoGetResourceProperties
                // reads only Path from every entry and Sandbox from the first one, so ComputeFully
                // matters only for the single-argument lookup.
                Sandbox = sandbox;
                Path = path;
                ComputeFully = false;
            }

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="sandbox">absolute path to the top of the sandbox</param>
            /// <param name="path">path to be looked up, can be use sandbox root to not specify it</param>
            /// <param name="computeFully">boolean indicating if FS shoud compute the shared ids or not</param>
            public GetResourcePropertiesArgs(string sandbox, string path, bool computeFully)
            {
                // All three values are set once here; the private setters keep an instance
                // unchanged after construction, so one args object can be passed to several
                // lookups without being altered by them.
                Sandbox = sandbox;
                Path = path;
                ComputeFully = computeFully;
            }

            /// <summary>
            /// Gets the absolute path to the top of the sandbox
            /// </summary>
            public string Sandbox { get; private set; }
            /// <summary>
            /// Gets the path to the resource to discover
            /// </summary>
            public string Path { get; private set; }
            /// <summary>
            /// Gets whether FS should compute the shared IDs
            /// </summary>
            public bool ComputeFully { get; private set; }
        }

        /// <summary>
        /// Performs an operation to ignore specified patterns for a resource and context
        /// </summary>
        /// <param name="sandbox">absolute path to the top of the sandbox</param>
        /// <param name="repositoryUrl">url of the repository</param>
        /// <param name="workspaceItemId">workspace item id</param>
        /// <param name="ignorePatterns">list of patterns</param>
        public static void IgnoreWithProgress(string sandbox, string repositoryUrl, string workspaceItemId, IList<Pattern> ignorePatterns)
        {
            // The dialog has no owner window and is titled with the ignore caption; the runner
            // receives the work delegate, a null input object and a completion delegate. The
            // runner passes the cancel flag and any exception from the work delegate to the
            // completion delegate.
            ProgressMonitorDialog pmd = new ProgressMonitorDialog(null, SCMUILibraryResources.IGNORE);
            OperationRunner<object, object> runner = new OperationRunner<object, object>(pmd);
            runner.Run(
                delegate(object ignoreNullObj, IProgressMonitor ignoreMonitor)
                {
                    // The whole budget of 10 units is later handed to the single
                    // SubProgressMonitor given to AddIgnorePatterns, so the bar fills as the
                    // client reports progress.
                    ignoreMonitor = ProgressMonitorUtil.BeginWork(ignoreMonitor, SCMUILibraryResources.IGNORING_RESOURCES, 10);
                    try
                    {
                        // Each Pattern becomes exactly one rule in list order: Location becomes
                        // directoryPath, Scope is copied as is and Name becomes the pattern, with
                        // the same sandbox root on every rule. An empty list produces a
                        // zero-length array that is still sent to the client.
                        ParmsJazzIgnoreRule[] rules = new ParmsJazzIgnoreRule[ignorePatterns.Count];
                        int ind = 0;
                        foreach (Pattern ignorePattern in ignorePatterns)
                        {
                            ParmsJazzIgnoreRule rule = new ParmsJazzIgnoreRule();
                            rule.sandboxRoot = sandbox;
                            rule.directoryPath = ignorePattern.Location;
                            rule.scope = ignorePattern.Scope;
                            rule.pattern = ignorePattern.Name;
                            rules[ind++] = rule;
                        }

                        // All rules go to the client in one call, so every pattern in the list is
                        // added against the same repository URL and workspace item id given by the
                        // caller.
                        FilesystemClient client = FilesystemClient.DefaultInstance;

                        client.AddIgnorePatterns(sandbox,
                            repositoryUrl,
                            workspaceItemId,
                            rules,
                            new SubProgressMonitor(ignoreMonitor, 10));

                        // Nothing is produced, so null fills the runner's object result type; the
                        // completion delegate ignores it.
                        return null;

                    }
                    finally
                    {
                        // Done runs in the finally block so the dialog's progress finishes even
                        // when AddIgnorePatterns throws; the exception still leaves the delegate
                        // and reaches the completion handler as ignoreError.
                        ignoreMonitor.Done();
                    }
                },
                null,
                delegate(object ignoreNullObj, object nullResult, bool ignoreIsCancelled, Exception ignoreError)
                {
                    // A cancelled run ends quietly even if an error was also reported; only a
                    // non-cancelled error produces the ignore failure message.
                    if (ignoreIsCancelled)
                        return;
                    if (ignoreError != null)
                        ExceptionHandler.Handle(SCMUILibraryResources.IGNORE, SCMUILibraryResources.COULD_NOT_IGNORE, ignoreError);
                });
        }

        /// <summary>
        /// Performs an operation to unignore specified rules for a resource and context
        /// </summary>
        /// <param name="sandbox">absolute path to the top of the sandbox</param>
        /// <param name="paths">paths to the items that are to be unignored</param>
        /// <param name="ruleList">list of rules</param>
        public static void UnIgnoreWithProgress(string sandbox, IList<string> paths, IList<JazzIgnoreRuleDTO> ruleList)
        {
            // Removes ignore rules in one run. The repository and workspace for the removal are
            // derived from the first path's share, not passed in, so paths must hold at least one
            // entry and ruleList should belong to that same share.
            ProgressMonitorDialog pmd = new ProgressMonitorDialog(null, SCMUILibraryResources.UPDATING_IGNORES);
            OperationRunner<object, object> runner = new OperationRunner<object, object>(pmd);
            runner.Run(
                delegate(object nullObj, IProgressMonitor monitor)
                {
                    monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.REMOVING_RULES, 10);
                    try
                    {
                        FilesystemClient client = FilesystemClient.DefaultInstance;

                        // Since we don't know the item id of the item for which we're receiving the rules, 
                        // We assume that all of the rules are from the same share (enforced earlier).
                        // So if we get the resource properties of the first path and figure out what shared project
                        // that they are from, we can workspace and repo for the removal.
                        ResourcePropertiesDTO resourceProperties = client.GetResourceProperties(sandbox, paths[0], new SubProgressMonitor(monitor, 5));
                        // If the first path is not shared, nothing is removed and the run still
                        // completes without an error, so the user sees no message.
                        if (resourceProperties.Shared)
                        {
                            string workspaceItemId = resourceProperties.Share.ContextItemId;
                            // The repository URL is resolved from the share's repository id, and
                            // the share's ContextItemId is taken as the workspace, mirroring the
                            // explicit arguments that IgnoreWithProgress receives.
                            string repositoryUrl = FilesystemClient.DefaultInstance.GetRepositoryUrl(resourceProperties.Share.RepositoryId);
                            ParmsJazzIgnoreRule[] rules = new ParmsJazzIgnoreRule[ruleList.Count];
                            int ind = 0;
                            foreach (JazzIgnoreRuleDTO rule in ruleList)
                            {
                                ParmsJazzIgnoreRule parm = new ParmsJazzIgnoreRule();
                                parm.sandboxRoot = sandbox;
                                // Unlike the ignore path, which uses Pattern.Location directly,
                                // each rule's stored Path is passed through
                                // PathUtil.GetResourcePath before being sent as the directory
                                // path.
                                parm.directoryPath = PathUtil.GetResourcePath(rule.Path);
                                parm.scope = rule.Scope;
                                parm.pattern = rule.Pattern;
                                rules[ind++] = parm;
                            }

                            // The 10 units are split evenly: 5 for the property lookup and 5 for
                            // the removal call.
                            client.RemoveIgnorePatterns(sandbox,
                                repositoryUrl,
                                workspaceItemId,
                                rules,
                                new SubProgressMonitor(monitor, 5));
                        }

                        return null;
                    }
                    finally
                    {
                        monitor.Done();
                    }
                },
                null,
                delegate(object nullObj, object nullResult, bool isCancelled, Exception error)
                {
                    if (isCancelled)
                        return;
                    if (error != null)
                        ExceptionHandler.Handle(SCMUILibraryResources.IGNORE, SCMUILibraryResources.COULD_NOT_UNIGNORE, error);
                });
        }


        /// <summary>
        /// Calls LockInDefaultFlowTargetWithProgress with default parameters
        /// </summary>
        /// <param name="files">fully qualified absolute paths of all the files to lock</param>
        /// <returns>bool indicating if lock was performed</returns>
        public static bool LockInDefaultFlowTargetWithProgress(IList<string> files, bool isBlocking)
        {
            // Convenience overload: it never continues past another user's lock or past incoming
            // changes on the first attempt, and it uses a modal ProgressMonitorDialog rather than
            // the status viewer.
            return LockInDefaultFlowTargetWithProgress(files, isBlocking, false, false, false);
        }

        /// <summary>
        /// Performs a recursive lock call to lock the specified files in the default flow target.
        /// In default flow target, the method retrieves the user's workspace to use.
        /// </summary>
        /// <param name="files">fully qualified absolute paths of all the files to lock</param>
        /// <param name="isBlocking">Is this call blocking</param>
        /// <param name="continueOnOtherUserLock">Continue on other user lock</param>
        /// <param name="continueOnIncoming">Continue on incoming</param>
        /// <returns>bool indicating if lock was performed</returns>
        public static bool LockInDefaultFlowTargetWithProgress(IList<string> files, bool isBlocking, bool continueOnOtherUserLock, bool continueOnIncoming, bool useStatusViewer = false)
        {
            // If this in non-blocking, use the status viewer
            IProgressViewer progressViewer = (useStatusViewer) ? ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(Dispatcher.CurrentDispatcher, SCMUILibraryResources.LOCKING_RESOURCES) : new ProgressMonitorDialog(null, SCMUILibraryResources.LOCKING_RESOURCES);
            // The viewer is chosen only by useStatusViewer: true asks the current client UI
            // provider for a status viewer on the calling thread's dispatcher, and false opens a
            // modal ProgressMonitorDialog.
            OperationRunner<object, LockResourcesResultDTO> runner = new OperationRunner<object, LockResourcesResultDTO>(progressViewer);
            // With isBlocking set, an error is not shown in a dialog; it is stored in
            // runnerException and rethrown to the caller after Run returns.
            runner.IsBlocking = isBlocking;
            // These captured locals are written by the completion delegate and read after Run
            // returns; returnResult stays false unless the completion delegate sets it.
            Exception runnerException = null;
            bool returnResult = false;

            runner.Run(
                delegate(object nullObj, IProgressMonitor monitor)
                {
                    monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.APPLYING_LOCKS, 10);
                    {
                        try
                        {
                            // LockResourcesOperation resolves the user's workspace for the default
                            // flow target itself and receives all 10 units.
                            return LockResourcesOperation.RunInDefaultFlowTarget(files, continueOnOtherUserLock, continueOnIncoming, new SubProgressMonitor(monitor, 10));
                        }
                        finally
                        {
                            monitor.Done();
                        }
                    }
                },
                null,
                delegate(object nullObj, LockResourcesResultDTO result, bool isCancelled, Exception error)
                {
                    // A cancelled run returns before anything is recorded, so the method returns
                    // false and never rethrows.
                    if (isCancelled)
                        return;
                    // Non-blocking callers get the error dialog here. Blocking callers get the
                    // exception rethrown instead, so a failure is never reported both ways.
                    if (!isBlocking && error != null)
                    {
                        ExceptionHandler.HandleException(SCMUILibraryResources.LOCKING_RESOURCES, SCMUILibraryResources.ERROR_LOCKING_RESOURCES, error);
                    }
                    runnerException = error;
                    // The server cancelled the lock because locked files have incoming changes.
                    // The user is asked Yes/No with No as the default. Yes repeats the whole lock
                    // with continueOnIncoming set to true, using a modal dialog and the same
                    // isBlocking, and that repeat's outcome becomes this call's return value. No
                    // leaves the result false.
                    if (result != null && result.Cancelled && result.IncomingChangesToLockedFiles != null && result.IncomingChangesToLockedFiles.Length > 0)
                    {
                        MessageBoxResult messageBoxResult = MessageDialog.YesNo(SCMUILibraryResources.LockUnlockAction_IncomingChanges_Title,
                        SCMUILibraryResources.LockUnlockAction_IncomingChanges_Message,
                        MessageBoxResult.No, MessageBoxResult.No);
                        if (messageBoxResult == MessageBoxResult.Yes)
                        {
                            continueOnIncoming = true;
                            returnResult = LockInDefaultFlowTargetWithProgress(files, isBlocking, continueOnOtherUserLock, continueOnIncoming, false);
                            return;
                        }
                        else { returnResult = false; return; }
                    }
                    // Success needs a non-null result that was not cancelled; for example, an
                    // error that arrived with a null result yields false.
                    returnResult = (result != null && !result.Cancelled) ? true : false;
                    return;
                }
            );
            // Rethrowing here, outside the runner, lets blocking callers catch the lock failure
            // directly.
            if (isBlocking && runnerException != null)
                throw runnerException;
            return returnResult;
        }

        /// <summary>
        /// Performs a recursive lock call to lock the specified resources
        /// </summary>
        /// <param name="resources">list of all resources</param>
        /// <param name="streams">list of all streams</param>
        public static void LockWithProgress(ResourcePropertiesDTO[] resources, WorkspaceWrapper[] streams)
        {
            // Same defaults as the default-flow-target overload: do not continue past another
            // user's lock or past incoming changes.
            LockWithProgress(resources, streams, false, false);
        }

        /// <summary>
        /// Performs a recursive lock call to lock the specified resources
        /// </summary>
        /// <param name="resources">list of all resources</param>
        /// <param name="streams">list of all streams</param>
        /// <param name="continueOnOtherUserLock">Continue on other user lock</param>
        /// <param name="continueOnIncoming">Continue on incoming</param>
        public static void LockWithProgress(ResourcePropertiesDTO[] resources, WorkspaceWrapper[] streams, bool continueOnOtherUserLock, bool continueOnIncoming)
        {
            // Always a modal dialog. IsBlocking is not set, so the runner keeps its default mode,
            // and the method returns nothing to report success.
            ProgressMonitorDialog progressViewer = new ProgressMonitorDialog(null, SCMUILibraryResources.LOCKING_RESOURCES);
            OperationRunner<object, LockResourcesResultDTO> runner = new OperationRunner<object, LockResourcesResultDTO>(progressViewer);

            runner.Run(
                delegate(object nullObj, IProgressMonitor monitor)
                {
                    monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.APPLYING_LOCKS, 10);
                    {
                        try
                        {
                            return LockResourcesOperation.Run(resources, streams, continueOnOtherUserLock, continueOnIncoming, new SubProgressMonitor(monitor, 10));
                        }
                        finally
                        {
                            monitor.Done();
                        }
                    }
                },
                null,
                delegate(object nullObj, LockResourcesResultDTO lockResult, bool isCancelled, Exception error)
                {
                    if (isCancelled)
                        return;
                    // An error ends the completion after the dialog, so the result object is only
                    // examined for runs that finished without an exception.
                    if (error != null)
                    {
                        ExceptionHandler.HandleException(SCMUILibraryResources.LOCKING_RESOURCES, SCMUILibraryResources.ERROR_LOCKING_RESOURCES, error);
                        return;
                    }
                    // The prompt appears only when the server cancelled because of incoming
                    // changes to files being locked. Answering Yes starts a new lock run with
                    // continueOnIncoming true; No (the default) drops the request without further
                    // messages.
                    if (lockResult.Cancelled && lockResult.IncomingChangesToLockedFiles != null && lockResult.IncomingChangesToLockedFiles.Length > 0)
                    {
                        MessageBoxResult messageBoxResult = MessageDialog.YesNo(SCMUILibraryResources.LockUnlockAction_IncomingChanges_Title,
                        SCMUILibraryResources.LockUnlockAction_IncomingChanges_Message,
                        MessageBoxResult.No, MessageBoxResult.No);

                        if (messageBoxResult == MessageBoxResult.Yes)
                        {
                            continueOnIncoming = true;
                            // The retry creates its own dialog and runner. Because this overload
                            // returns void, the caller learns nothing about the retry's outcome.
                            LockWithProgress(resources, streams, continueOnOtherUserLock, continueOnIncoming);
                        }
                    }
                });
        }

        /// <summary>
        /// Performs a recursive unlock call to unlock the specified files in the default flow target.
        /// In default flow target, the method retrieves the user's workspace to use.
        /// </summary>
        /// <param name="files">fully qualified absolute paths of all the files to unlock</param>
        public static void UnlockInDefaultFlowTargetWithProgress(IList<string> files)
        {
            // Captured on the calling thread before Run, so the unlock operation receives that
            // thread's dispatcher rather than whatever Dispatcher.CurrentDispatcher would return
            // inside the work delegate.
            Dispatcher dispatcher = Dispatcher.CurrentDispatcher;

            ProgressMonitorDialog progressViewer = new ProgressMonitorDialog(null, SCMUILibraryResources.UNLOCKING_RESOURCES);
            OperationRunner<object, UnlockResourcesResultDTO> runner = new OperationRunner<object, UnlockResourcesResultDTO>(progressViewer);
            runner.Run(
                delegate(object nullObj, IProgressMonitor monitor)
                {
                    monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.REMOVING_LOCKS, 10);
                    {
                        try
                        {
                            // The operation resolves the user's workspace for the default flow
                            // target itself; its second constructor argument is passed as null.
                            UnlockResourcesOperation unlockOperation = new UnlockResourcesOperation(dispatcher, null);
                            return unlockOperation.RunInDefaultFlowTarget(files, new SubProgressMonitor(monitor, 10));
                        }
                        finally
                        {
                            monitor.Done();
                        }
                    }
                },
                null,
                delegate(object nullObj, UnlockResourcesResultDTO result, bool isCancelled, Exception error)
                {
                    // Only errors are reported; the UnlockResourcesResultDTO is not examined, so
                    // cancellations signalled inside the result produce no prompt here, unlike the
                    // resource/stream overload.
                    if (isCancelled)
                        return;
                    if (error != null)
                        ExceptionHandler.HandleException(SCMUILibraryResources.UNLOCKING_RESOURCES, SCMUILibraryResources.ERROR_UNLOCKING_RESOURCES, error);
                }
                );
        }

        /// <summary>
        /// Performs a recursive unlock call to unlock the specified resources
        /// </summary>
        /// <param name="resources">list of all resources</param>
        /// <param name="streams">list of all streams</param>
        public static void UnlockWithProgress(ResourcePropertiesDTO[] resources, WorkspaceWrapper[] streams)
        {
            // Two-stage unlock. This first run only builds the ParmsUnlockResources from the
            // resources and streams. The completion delegate then starts the private
            // UnlockWithProgress(parms) run, which sends the request and may repeat it after
            // asking about locks the user does not own.
            Dispatcher dispatcher = Dispatcher.CurrentDispatcher;

            ProgressMonitorDialog progressViewer = new ProgressMonitorDialog(null, SCMUILibraryResources.UNLOCKING_RESOURCES);
            OperationRunner<object, ParmsUnlockResources> runner = new OperationRunner<object, ParmsUnlockResources>(progressViewer);
            runner.Run(
                delegate(object nullObj, IProgressMonitor monitor)
                {
                    monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.REMOVING_LOCKS, 10);
                    {
                        try
                        {
                            // The returned value is the parameter object for the unlock, not an
                            // unlock result; the actual server call happens later in BeginUnlock.
                            return UnlockResourcesOperation.Run(dispatcher, resources, streams, new SubProgressMonitor(monitor, 10));
                        }
                        finally
                        {
                            monitor.Done();
                        }
                    }
                },
                null,
                delegate(object nullObj, ParmsUnlockResources parms, bool isCancelled, Exception error)
                {
                    if (isCancelled)
                        return;
                    // An error while building the parameters stops the flow before any unlock
                    // request is sent.
                    if (error != null)
                    {
                        ExceptionHandler.HandleException(SCMUILibraryResources.UNLOCKING_RESOURCES, SCMUILibraryResources.ERROR_UNLOCKING_RESOURCES, error);
                        return;
                    }

                    // A fresh handler replaces whatever handler the operation put on parms, so the
                    // first request always uses the "cancel" answer for locks owned by someone
                    // else.
                    parms.lockDilemmaHandler = new ParmsLockDilemmaHandler();
                    parms.lockDilemmaHandler.currentUserDoesntOwnLock = "cancel";
                    // Initial call to UnlockWithProgress is needed to check for the user ownership of other's locks. If user 
                    // does not own the lock, by default calls CANCEL request so that we get a chance to prompt user 
                    // for current user ownership of lock in the recursive call so that the user has chance to continue 
                    UnlockWithProgress(parms);
                }
                );
        }

        /// <summary>
        /// Sends one unlock request with the given parameters. BeginUnlock performs the call and
        /// UnlockComplete decides whether to ask the user and send it again. The same parms object
        /// flows through both as the runner's input.
        /// </summary>
        private static void UnlockWithProgress(ParmsUnlockResources parms)
        {
            Dispatcher dispatcher = Dispatcher.CurrentDispatcher;

            ProgressMonitorDialog progressViewer = new ProgressMonitorDialog(null, SCMUILibraryResources.UNLOCKING_RESOURCES);
            OperationRunner<ParmsUnlockResources, UnlockResourcesResultDTO> runner = new OperationRunner<ParmsUnlockResources, UnlockResourcesResultDTO>(progressViewer);
            // parms is the runner's input object, so the BeginUnlock work delegate and the
            // UnlockComplete completion both receive this same instance; a retry mutates it and
            // passes it back here.
            runner.Run(BeginUnlock, parms, UnlockComplete);
        }

        /// <summary>
        /// Error handling does not return early: after the error dialog, the result is still
        /// checked for locks the current user does not own, so one failure can be followed by a
        /// force-unlock prompt.
        /// </summary>
        private static void UnlockComplete(ParmsUnlockResources parms, UnlockResourcesResultDTO result, bool isCanceled, Exception exception)
        {
            try
            {
                if (isCanceled)
                    return;

                if (exception != null)
                {
                    ExceptionHandler.HandleException(SCMUILibraryResources.UNLOCKING_RESOURCES, SCMUILibraryResources.ERROR_UNLOCKING_RESOURCES, exception);
                }

                // The server cancelled because some locks belong to other users. After the user
                // confirms with OK, the handler is switched to "continue" and the same parms are
                // sent again. Each cancelled pass that reports such locks prompts again.
                if (result != null && result.Cancelled
                    && result.CurrentUserDoesntOwnLocks != null && result.CurrentUserDoesntOwnLocks.Length > 0)
                {
                    if (PromptOkCancel(SCMUILibraryResources.ForceUnlock_TITLE, SCMUILibraryResources.ForceUnlockMessage) == true)
                    {
                        parms.lockDilemmaHandler = new ParmsLockDilemmaHandler();
                        parms.lockDilemmaHandler.currentUserDoesntOwnLock = "continue";
                        UnlockWithProgress(parms);
                    }

                }
            }
            catch (Exception e)
            {
                // Any exception thrown while prompting or starting the retry is only traced at
                // warning level and not rethrown, so the runner's completion never fails because
                // of it.
                RTCTrace.Msg(TraceLevel.Warning, "FilesystemUtil::UnlockComplete error " + e);
            }
        }

        /// <summary>
        /// OK is the default button; only an explicit OK counts, and every other dialog result
        /// returns false.
        /// </summary>
        private static bool PromptOkCancel(string forceUnlock, string forceUnlockMessage)
        {
            MessageBoxResult result = MessageDialog.OkCancel(null, forceUnlock, forceUnlockMessage, MessageBoxResult.OK);
            return (result == MessageBoxResult.OK);
        }

        /// <summary>
        /// Work delegate for the private unlock run. It claims 10 units and sends parms straight to
        /// FilesystemClient.UnlockResources with a null first argument; the monitor is closed in
        /// the finally block even when the call throws.
        /// </summary>
        private static UnlockResourcesResultDTO BeginUnlock(ParmsUnlockResources parms, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.REMOVING_LOCKS, 10);
            {
                try
                {
                    return FilesystemClient.DefaultInstance.UnlockResources(null, parms, new SubProgressMonitor(monitor, 50));
                }
                finally
                {
                    monitor.Done();
                }
            }
        }

        /// <summary>
        /// Performs a recursive unlock call to unlock the resources from the specified wrappers
        /// </summary>
        /// <param name="wrappers">list of all resources</param>
        public static void UnlockWithProgress(List<LockWrapper> wrappers)
        {
            // Releases locks described by LockWrapper entries, such as those the user picked in
            // the prompt after an undo. The dispatcher is captured before Run so
            // UnlockLocksOperation gets the calling thread's dispatcher.
            Dispatcher dispatcher = Dispatcher.CurrentDispatcher;

            ProgressMonitorDialog progressViewer = new ProgressMonitorDialog(null, SCMUILibraryResources.UNLOCKING_RESOURCES);
            OperationRunner<object, bool> runner = new OperationRunner<object, bool>(progressViewer);
            runner.Run(
                delegate(object nullObj, IProgressMonitor monitor)
                {
                    monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.REMOVING_LOCKS, 10);
                    {
                        try
                        {
                            UnlockLocksOperation operation = new UnlockLocksOperation(dispatcher, wrappers);
                            // The operation's bool result only becomes the runner's result; the
                            // completion delegate looks at errors alone.
                            return operation.Run(new SubProgressMonitor(monitor, 10));
                        }
                        finally
                        {
                            monitor.Done();
                        }
                    }
                },
                null,
                delegate(object nullObj, bool result, bool isCancelled, Exception error)
                {
                    if (isCancelled)
                        return;
                    if (error != null)
                        ExceptionHandler.HandleException(SCMUILibraryResources.UNLOCKING_RESOURCES, SCMUILibraryResources.ERROR_UNLOCKING_RESOURCES, error);
                }
                );
        }

        /// <summary>
        /// Checks whether the resources are all from the same workspace
        /// </summary>
        /// <param name="resources">list of all resources</param>
        /// <param name="repositoryUrl">the repository URL</param>
        /// <param name="workspaceId">the workspace ID</param>
        /// <returns>bool indicating if resources are from same workspace</returns>
        public static bool AreResourcesFromSameWorkspace(ResourcePropertiesDTO[] resources, out string repositoryUrl, out string workspaceId)
        {
            // Both outputs start as null. The first shared resource fixes workspaceId and
            // repositoryUrl, and every later resource must have the same ContextItemId. An empty
            // array returns true with both outputs still null. On a false return the outputs may
            // already hold the first resource's values.
            repositoryUrl = null;
            workspaceId = null;

            foreach (ResourcePropertiesDTO resource in resources)
            {
                // An unshared resource, or one without an item id, fails the check at once. For
                // example, [shared in W, unshared] returns false while workspaceId is already "W".
                if (!resource.Shared || String.IsNullOrEmpty(resource.ItemId))
                {
                    return false;
                }

                if (workspaceId == null)
                {
                    // The repository URL comes from the first resource only; later resources are
                    // compared by workspace item id, not by repository.
                    workspaceId = resource.Share.ContextItemId;
                    repositoryUrl = FilesystemClient.DefaultInstance.GetRepositoryUrl(resource.Share.RepositoryId);
                }

                // C# string != compares contents, so equal ids from different string instances
                // still match. Example: ContextItemIds W, W, X return false at the third resource.
                if (workspaceId != resource.Share.ContextItemId)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Check if there is any outgoing changes on the given paths
        /// </summary>
        /// <param name="paths">paths to be checked</param>
        /// <returns>bool indicating if there are any outgoing changes on the give paths</returns>
        public static bool HasPendingChanges(IList<string> paths)
        {
            // Reads cached sync status only and makes no server call; the first path reporting
            // outgoing changes returns true, and an empty list returns false.
            foreach (string path in paths)
            {
                SyncInfo syncInfo = SyncCache.Instance.GetSyncStatus(path);
                if (syncInfo.Outgoing)
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Performs GetResourceProperties
        /// </summary>
        /// <param name="args">Parameters for GetResourceProperties</param>
        /// <param name="monitor">Progress monitor</param>
        /// <returns>ResourcePropertiesDTO for the resource</returns>
        public static ResourcePropertiesDTO DoGetResourceProperties(GetResourcePropertiesArgs args, IProgressMonitor monitor)
        {
            // 15 units: 5 for the out-of-sync workspace check, 10 for the property lookup. The
            // check runs first, so a lookup is never attempted while any loaded workspace is out
            // of sync.
            monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, String.Format(SCMUILibraryResources.GETTING_RESOURCE_PROPERTIES, args.Path), 15);
            // Declared outside the try so the catch block can still pass the component names
            // collected by the check.
            List<string> outOfSyncComponentNames = null;
            try
            {
                FilesystemClient client = FilesystemClient.DefaultInstance;
                bool outOfSync = AreThereOutOfSyncWorkspaces(out outOfSyncComponentNames, new SubProgressMonitor(monitor, 5));
                if (outOfSync)
                {
                    // Throwing here skips the lookup and lands in the catch below, which
                    // broadcasts the out-of-sync event before rethrowing.
                    throw new WorkspaceOutofSyncException(FilesystemClientCommonMessages.OUT_OF_SYNC_WORKSPACE, outOfSyncComponentNames);
                }

                return client.GetResourceProperties(args.Sandbox, args.Path, args.ComputeFully, new SubProgressMonitor(monitor, 10));

            }
            catch (WorkspaceOutofSyncException)
            {
                // ScmEventMediator is told which sandbox and components are out of sync. The bare
                // throw then rethrows the same exception with its original stack, so callers such
                // as the deliver flows can still recognise WorkspaceOutofSyncException.
                ScmEventMediator.DefaultInstance.OnResourcesOutOfSync(args.Sandbox, outOfSyncComponentNames);
                throw;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Gets whether there is any OOS or missing Workspaces and returns the names of their components
        /// </summary>
        /// <param name="outOfSyncComponentNames">names of any OOS components</param>
        /// <param name="monitor">monitor to use for progress</param>
        /// <returns>true if there is any OOS workspace</returns>
        public static bool AreThereOutOfSyncWorkspaces(out List<string> outOfSyncComponentNames, IProgressMonitor monitor)
        {
            // Claims 10 units and gives 5 to the client. The out parameter is filled by the client
            // call; the catch rethrows unchanged, so callers receive the client's exception as
            // thrown.
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.Checking_outofsync_workspaces, 10);
                FilesystemClient client = FilesystemClient.DefaultInstance;
                bool outOfSync = client.AreThereOutofSyncWorkspaces(out outOfSyncComponentNames, new SubProgressMonitor(monitor, 5));
                return outOfSync;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Builds and shows the out-of-sync error dialog from the exception's component list. The
        /// user action text gains the team-artifacts navigation hint and instructions only when the
        /// environment says the user needs that help.
        /// </summary>
        public static void WarnOutOfSyncWorkspaces(WorkspaceOutofSyncException exp)
        {
            string userAction = FilesystemClientCommonMessages.OUT_OF_SYNC_WORKSPACE_UserAction;
            if (FilesystemClientEnvironment.NeedHelpToNavigateToTeamArtifacts)
            {
                userAction += " " + FilesystemClientCommonMessages.OUT_OF_SYNC_WORKSPACE_USETAN;
                userAction += " " + FilesystemClientCommonMessages.USE_TAN_Instructions;
            }
            string message = FilesystemClientCommonMessages.OUT_OF_SYNC_WORKSPACE;
            // Component names are deduplicated with a HashSet and appended after the reload
            // instruction and a blank line, one per line. For example, components [A, B, A] are
            // listed as A and B.
            if (exp.OutOfSyncComponents.Count > 0)
            {
                HashSet<string> set = new HashSet<string>();
                foreach (string wkspName in exp.OutOfSyncComponents)
                {
                    set.Add(wkspName);
                }
                string[] items = new string[exp.OutOfSyncComponents.Count];
                set.CopyTo(items);

                string addMessageForCmp = FilesystemClientCommonMessages.OUT_OF_SYNC_WORKSPACE_RELOAD_COMPONENT_INSTRUCTION + "\n\n" + string.Join("\n", items);

                message += " " + addMessageForCmp;
            }

            // MessageDetails pairs the assembled message with its message id, the user action text
            // and the explanation. The dialog has no owner window.
            MessageDetails details = new MessageDetails(
                message,
                FilesystemClientCommonMessages.OUT_OF_SYNC_WORKSPACE_MessageId,
                userAction,
                FilesystemClientCommonMessages.OUT_OF_SYNC_WORKSPACE_UserExplanation);
            MessageDialog.Error(null, FilesystemClientCommonMessages.OUT_OF_SYNC_WORKSPACE_Title, details);
        }

        /// <summary>
        /// Performs GetResourceProperties
        /// </summary>
        /// <param name="args">Parameters for GetResourceProperties</param>
        /// <param name="monitor">Progress monitor</param>
        /// <returns>ResourcePropertiesDTO for the resource</returns>
        public static ResourcePropertiesDTO[] DoGetResourceProperties(GetResourcePropertiesArgs[] args, IProgressMonitor monitor)
        {
            // List form of the property lookup. Unlike the single form, it skips the out-of-sync
            // check. It uses the Sandbox of the first entry for every path and ignores
            // ComputeFully. Null or empty args return null after the monitor is closed.
            monitor = ProgressMonitorUtil.BeginWork(monitor, String.Format(SCMUILibraryResources.GETTING_RESOURCE_PROPERTIES_LIST), 10);
            try
            {
                if (args != null && args.Length > 0)
                {
                    FilesystemClient client = FilesystemClient.DefaultInstance;
                    string[] paths = new string[args.Length];
                    int ind = 0;
                    foreach (GetResourcePropertiesArgs requestArg in args)
                    {
                        paths[ind++] = requestArg.Path;
                    }

                    // One client call covers all paths, so all entries are assumed to be in the
                    // same sandbox as args[0].
                    return client.GetResourceProperties(args[0].Sandbox, paths, new SubProgressMonitor(monitor, 10));
                }
                return null;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Calls CheckInChanges to check in the specified changes
        /// </summary>
        /// <param name="sandbox">local path to the sandbox</param>
        /// <param name="files">relative paths of files to check in</param>
        public static void CheckInChangesWithProgress(string sandbox, IList<string> files)
        {
            // Checks in each file with its own client call. The monitor total equals files.Count
            // and each call takes one unit. A failure stops the loop, so files earlier in the list
            // stay checked in and later ones are skipped.
            ProgressMonitorDialog progressViewer = new ProgressMonitorDialog(null, SCMUILibraryResources.CHECKIN_TITLE);
            OperationRunner<object, object> runner = new OperationRunner<object, object>(progressViewer);

            runner.Run(
                delegate(object nullObj, IProgressMonitor monitor)
                {
                    monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.CHECKING_IN, files.Count);
                    try
                    {
                        FilesystemClient client = FilesystemClient.DefaultInstance;
                        foreach (string file in files)
                        {
                            client.CheckInChanges(sandbox, file, new SubProgressMonitor(monitor, 1));
                        }

                        return null;
                    }
                    finally
                    {
                        monitor.Done();
                    }
                },
                null,
                delegate(object inparm, object outparm, bool isCancelled, Exception e)
                {
                    if (isCancelled)
                        return;
                    if (e != null)
                        ExceptionHandler.Handle(SCMUILibraryResources.CHECKIN_TITLE, SCMUILibraryResources.ERROR_CHECKIN_LOCAL_CHANGES, e);

                }
                );
        }

        /// <summary>
        /// Calls CheckInChanges to check in the specified changes and sets new changeset comments
        /// </summary>
        /// <param name="sandbox">local path to the sandbox</param>
        /// <param name="shareDir">project directory </param>
        /// <param name="paths">relative paths of files to check in</param>
        /// <param name="newComment">New comments for the changeset</param>
        public static void CheckInChangesAndCommentWithProgress(string sandbox, string shareDir, IList<string> paths, string newComment)
        {
            // Checks in paths and then puts newComment on every change set the check-in committed.
            // shareDir is only used to find the repository URL through its share. Units out of
            // 100: 1 property lookup, 70 check-in, 2 comment update.
            ProgressMonitorDialog progressViewer = new ProgressMonitorDialog(null, SCMUILibraryResources.CHECKIN_TITLE);
            OperationRunner<object, object> runner = new OperationRunner<object, object>(progressViewer);

            runner.Run(
                delegate(object nullObj, IProgressMonitor monitor)
                {
                    monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.CHECKING_IN, 100);
                    try
                    {
                        FilesystemClient client = FilesystemClient.DefaultInstance;
                        // Going through DoGetResourceProperties adds the out-of-sync check, so an
                        // out-of-sync workspace aborts the whole operation before anything is
                        // checked in.
                        ResourcePropertiesDTO res = FilesystemUtil.DoGetResourceProperties(new GetResourcePropertiesArgs(sandbox, shareDir), new SubProgressMonitor(monitor, 1));
                        string url = FilesystemClient.DefaultInstance.GetRepositoryUrl(res.Share.RepositoryId);
                        // All paths go to CheckInChanges in one call, unlike
                        // CheckInChangesWithProgress, which sends one call per file.
                        string[] versionables = paths.ToArray<string>();
                        CheckInResultDTO checkinRes = client.CheckInChanges(sandbox, versionables, new SubProgressMonitor(monitor, 70));

                        // Set the new comment for checkedIn changeset
                        if (!checkinRes.Cancelled && checkinRes.ChangeSetsCommitted != null && checkinRes.ChangeSetsCommitted.Length > 0)
                        {
                            // The comment is set only when the check-in was not cancelled and
                            // committed at least one change set; all committed change sets receive
                            // the same comment on the share's repository.
                            SetChangesetComment(checkinRes.ChangeSetsCommitted, url, newComment, new SubProgressMonitor(monitor, 2));
                        }

                        return null;
                    }
                    finally
                    {
                        monitor.Done();
                    }
                },
                null,
                delegate(object inparms, object outparms, bool iscancelled, Exception error)
                {
                    if (iscancelled)
                        return;
                    if (error != null)
                        ExceptionHandler.HandleException(SCMUILibraryResources.CHECKIN_TITLE, SCMUILibraryResources.ERROR_CHECKIN_LOCAL_CHANGES, error);
                });
        }

        /// <summary>
        /// Calls DeliverFiles to Deliver the specified changeSets
        /// </summary>
        /// <param name="sandbox">local path to the sandbox</param>
        /// <param name="syncInfos">sync information of the outgoing changes to deliver</param>
        public static void DeliverFiles(string sandbox,
            ParmsDeliverDilemmaHandler deliverDilemmaHandler,
            ParmsPendingChangesDilemmaHandler pendingChangesDilemmaHandler,
            ParmsOutOfSyncInstructions outOfSyncInstructions,
            ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler,
            ParmsDeliveryRequiresHistoryReorderingDilemmaHandler deliveryRequiresHistoryReorderingDilemmaHandler,
            OutgoingFileSyncInformation[] syncInfos)
        {
            // Delivers outgoing changes with caller-supplied dilemma handlers. 100 units: 10 for
            // the out-of-sync check, 70 for the delivery.
            ProgressMonitorDialog progressViewer = new ProgressMonitorDialog(null, SCMUILibraryResources.DELIVER_TITLE);
            OperationRunner<object, DeliverResultDTO> runner = new OperationRunner<object, DeliverResultDTO>(progressViewer);

            runner.Run(
                delegate(object nullObj, IProgressMonitor monitor)
                {
                    monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.Deliver_Files, 100);
                    try
                    {
                        FilesystemClient client = FilesystemClient.DefaultInstance;
                        List<string> outOfSyncComponentNames = null;
                        bool outOfSync = AreThereOutOfSyncWorkspaces(out outOfSyncComponentNames, new SubProgressMonitor(monitor, 10));
                        if (outOfSync)
                        {
                            // This throw is recognised by the completion delegate, which shows the
                            // dedicated out-of-sync dialog instead of the generic delivery
                            // failure.
                            throw new WorkspaceOutofSyncException(FilesystemClientCommonMessages.OUT_OF_SYNC_WORKSPACE, outOfSyncComponentNames);
                        }

                        DeliverResultDTO result = client.DeliverFiles(sandbox, deliverDilemmaHandler, pendingChangesDilemmaHandler,
                            outOfSyncInstructions, sandboxUpdateDilemmaHandler, deliveryRequiresHistoryReorderingDilemmaHandler,
                            syncInfos, new SubProgressMonitor(monitor, 70));

                        // The DeliverResultDTO reaches the completion delegate but is not
                        // inspected there; only exceptions produce messages.
                        return result;
                    }
                    finally
                    {
                        monitor.Done();
                    }
                },
                null,
                delegate(object nullObj, DeliverResultDTO dto, bool cancelled, Exception e)
                {
                    if (cancelled)
                        return;
                    if (e != null)
                    {
                        // Out-of-sync failures get WarnOutOfSyncWorkspaces with component names
                        // and reload hints; every other exception goes to the generic
                        // deliver-failed handler.
                        if (e is WorkspaceOutofSyncException)
                        {
                            WarnOutOfSyncWorkspaces(e as WorkspaceOutofSyncException);
                        }
                        else
                        {
                            ExceptionHandler.Handle(SCMUILibraryResources.DELIVER_FAILED_TITLE, SCMUILibraryResources.DELIVER_FAILED, e);
                        }
                    }
                }
            );
        }

        /// <summary>
        /// Calls DeliverFiles to Deliver the specified changeSets
        /// </summary>
        /// <param name="sandbox">local path to the sandbox</param>
        /// <param name="files">fully qualified absolute paths to the files to deliver</param>
        public static void DeliverFiles(string sandbox, OutgoingFileSyncInformation[] files)
        {
            // Variant without dilemma handlers: 10 units for the out-of-sync check and 80 for the
            // delivery. Its error handling splits the same way as the overload above.
            ProgressMonitorDialog progressViewer = new ProgressMonitorDialog(null, SCMUILibraryResources.DELIVER_TITLE);
            OperationRunner<object, object> runner = new OperationRunner<object, object>(progressViewer);

            runner.Run(
                delegate(object nullObj, IProgressMonitor monitor)
                {
                    monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.Deliver_Files, 100);
                    try
                    {
                        List<string> outOfSyncComponentNames = null;
                        bool outOfSync = AreThereOutOfSyncWorkspaces(out outOfSyncComponentNames, new SubProgressMonitor(monitor, 10));
                        if (outOfSync)
                        {
                            throw new WorkspaceOutofSyncException(FilesystemClientCommonMessages.OUT_OF_SYNC_WORKSPACE, outOfSyncComponentNames);
                        }
                        FilesystemClient client = FilesystemClient.DefaultInstance;
                        // The client's return value is discarded; the run's result is null.
                        client.DeliverFiles(sandbox, files, new SubProgressMonitor(monitor, 80));

                        return null;
                    }
                    finally
                    {
                        monitor.Done();
                    }
                },
                null,
                delegate(object args, object result, bool isCancelled, Exception error)
                {
                    if (isCancelled)
                        return;

                    if (error != null)
                    {
                        if (error is WorkspaceOutofSyncException)
                        {
                            WarnOutOfSyncWorkspaces(error as WorkspaceOutofSyncException);
                        }
                        else
                        {
                            ExceptionHandler.Handle(SCMUILibraryResources.DELIVER_FAILED_TITLE, SCMUILibraryResources.DELIVER_FAILED, error);
                        }
                    }
                }
            );
        }

        /// <summary>
        /// Null inputs return at once without opening a dialog. Otherwise one run sets the comment
        /// on every change set named by the sync infos.
        /// </summary>
        public static void SetChangesetCommentWithProgress(OutgoingFileSyncInformation[] outgoingSyncInfos, string changeSetComment)
        {
            if (changeSetComment == null || outgoingSyncInfos == null)
            {
                return;
            }

            ProgressMonitorDialog progressViewer = new ProgressMonitorDialog(null, SCMUILibraryResources.SETTING_CHANGESET_COMMENT);
            OperationRunner<object, object> runner = new OperationRunner<object, object>(progressViewer);

            runner.Run(
                delegate(object nullObj, IProgressMonitor monitor)
                {
                    monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.SETTING_CHANGESET_COMMENT, 100);
                    try
                    {
                        SetChangesetComment(outgoingSyncInfos, changeSetComment, new SubProgressMonitor(monitor, 80));
                        return null;
                    }
                    finally
                    {
                        monitor.Done();
                    }
                },
                null,
                delegate(object inparms, object outparms, bool isCancelled, Exception e)
                {
                    // The cancel flag is not checked; any exception reaches the error handler even
                    // if the run was cancelled.
                    if (e != null)
                        ExceptionHandler.HandleException(SCMUILibraryResources.SETTING_CHANGESET_COMMENT, SCMUILibraryResources.ERROR_SETTING_CHANGESET_COMMENT, e);
                }
                );
        }

        /// <summary>
        /// Null inputs return after BeginWork, and the finally block still closes the monitor. Each
        /// sync info becomes one request holding its changeset id and source repository URI, so one
        /// call can span several repositories. Units: 20 for building the requests, 80 for the
        /// client call.
        /// </summary>
        public static void SetChangesetComment(OutgoingFileSyncInformation[] outgoingSyncInfos, string changeSetComment, IProgressMonitor monitor)
        {
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.SETTING_CHANGESET_COMMENT, 100);
                if (changeSetComment == null || outgoingSyncInfos == null)
                {
                    return;
                }
                List<ParmsSetChangeSetComment> changeSetsToUpdate = new List<ParmsSetChangeSetComment>();
                foreach (OutgoingFileSyncInformation outgoingSyncInfo in outgoingSyncInfos)
                {
                    ParmsSetChangeSetComment changeSetToUpdate = new ParmsSetChangeSetComment();
                    changeSetToUpdate.changeSet = new ParmsChangeSet();
                    changeSetToUpdate.changeSet.changeSetItemId = outgoingSyncInfo.changesetId;
                    changeSetToUpdate.changeSet.repositoryUrl = outgoingSyncInfo.sourceRepositoryURI;
                    changeSetToUpdate.comment = changeSetComment;
                    changeSetsToUpdate.Add(changeSetToUpdate);
                }
                monitor.Worked(20);
                FilesystemClient.DefaultInstance.SetChangeSetComment(changeSetsToUpdate.ToArray(), new SubProgressMonitor(monitor, 80));
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Same update for bare change set ids that all live in one repository: every id is paired
        /// with repoUrl and the same comment. Units: 10 for building, 90 for the client call.
        /// </summary>
        public static void SetChangesetComment(IEnumerable<string> changeSetIds, string repoUrl, string changeSetComment, IProgressMonitor monitor)
        {
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.SETTING_CHANGESET_COMMENT, 100);
                List<ParmsSetChangeSetComment> changeSetsToUpdate = new List<ParmsSetChangeSetComment>();
                foreach (string changeSetId in changeSetIds)
                {
                    ParmsSetChangeSetComment changeSetToUpdate = new ParmsSetChangeSetComment()
                    {
                        changeSet =
                        new ParmsChangeSet()
                        {
                            changeSetItemId = changeSetId,
                            repositoryUrl = repoUrl
                        },
                        comment = changeSetComment
                    };
                    changeSetsToUpdate.Add(changeSetToUpdate);
                }
                monitor.Worked(10);
                FilesystemClient.DefaultInstance.SetChangeSetComment(changeSetsToUpdate.ToArray(), new SubProgressMonitor(monitor, 90));
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Calls AcceptFiles to accepts the changes on incoming changesets
        /// </summary>
        /// <param name="sandbox">local path to the sandbox</param>
        /// <param name="versionablePaths">all versionables that are affected by this call</param>
        /// <param name="fileChangeSetSyncInfos">all incoming changesets</param>
        public static void AcceptFiles(string sandbox, IList<string> versionablePaths,
            IncomingFileSyncInformation[] fileChangeSetSyncInfos)
        {
            // Accepts the given incoming change sets into the sandbox with 80 of 100 units. The
            // completion hands everything to PostAcceptFiles, which also runs the conflict check
            // on versionablePaths.
            ProgressMonitorDialog progressViewer = new ProgressMonitorDialog(null, SCMUILibraryResources.ACCEPT_TITLE);
            OperationRunner<object, WorkspaceUpdateResultDTO> runner = new OperationRunner<object, WorkspaceUpdateResultDTO>(progressViewer);
            runner.Run(
                delegate(object nullObj, IProgressMonitor monitor)
                {
                    monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.ACCEPT_FILES, 100);
                    try
                    {
                        FilesystemClient client = FilesystemClient.DefaultInstance;
                        // The third argument is passed as null and no dilemma handlers are given,
                        // so the client uses its own defaults for every dilemma.
                        return client.AcceptFiles(sandbox, fileChangeSetSyncInfos, null, new SubProgressMonitor(monitor, 80));
                    }
                    finally
                    {
                        monitor.Done();
                    }
                },
                null,
                delegate(object nullObj, WorkspaceUpdateResultDTO dto, bool cancelled, Exception e)
                {
                    PostAcceptFiles(sandbox, versionablePaths, dto, cancelled, e);
                }
            );
        }

        /// <summary>
        /// Same as AcceptFiles, but the workspace update, pending changes, out-of-sync and sandbox
        /// update dilemma handlers supplied by the caller are passed to the client.
        /// </summary>
        public static void AcceptWithDilemmas(string sandbox, IList<string> versionablePaths,
            IncomingFileSyncInformation[] fileChangeSetSyncInfos,
            ParmsWorkspaceUpdateDilemmaHandler workspaceUpdateDilemma,
            ParmsPendingChangesDilemmaHandler pendingChangesDilemma,
            ParmsOutOfSyncInstructions outOfSyncInstructionsDilemma,
            ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemma)
        {
            ProgressMonitorDialog progressViewer = new ProgressMonitorDialog(null, SCMUILibraryResources.ACCEPT_TITLE);
            OperationRunner<object, WorkspaceUpdateResultDTO> runner = new OperationRunner<object, WorkspaceUpdateResultDTO>(progressViewer);
            runner.Run(
                delegate(object nullObj, IProgressMonitor monitor)
                {
                    monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.ACCEPT_FILES, 100);
                    try
                    {
                        FilesystemClient client = FilesystemClient.DefaultInstance;
                        return client.AcceptFiles(sandbox, fileChangeSetSyncInfos, null, workspaceUpdateDilemma, pendingChangesDilemma, outOfSyncInstructionsDilemma, sandboxUpdateDilemma, new SubProgressMonitor(monitor, 80));
                    }
                    finally
                    {
                        monitor.Done();
                    }
                },
                null,
                delegate(object nullObj, WorkspaceUpdateResultDTO dto, bool cancelled, Exception e)
                {
                    PostAcceptFiles(sandbox, versionablePaths, dto, cancelled, e);
                }
            );
        }

        /// <summary>
        /// Shared completion for both accept flows. A cancelled run stops here. An error is
        /// reported but does not stop processing, so a partial result may still produce the
        /// messages below. A null result ends the method; otherwise every dilemma category checked
        /// below can add its own error dialog, and the conflict check always runs last.
        /// </summary>
        public static void PostAcceptFiles(string sandbox, IList<string> versionables, WorkspaceUpdateResultDTO dto, bool cancelled, Exception e)
        {
            if (cancelled)
                return;

            if (e != null)
            {
                ExceptionHandler.Handle(SCMUILibraryResources.ACCEPT_TITLE, SCMUILibraryResources.ACCEPT_FAILED, e);

            }
            if (dto == null)
            {
                return;
            }

            if (dto.CommitDilemma != null)
            {
                // Any non-empty list among broken links, encoding failures, line delimiter
                // failures, non-interoperable links or deleted predecessors gives one dialog
                // pointing to the pending changes view.
                if ((dto.CommitDilemma.BrokenLinks != null && dto.CommitDilemma.BrokenLinks.Length > 0) ||
                    (dto.CommitDilemma.EncodingFailures != null && dto.CommitDilemma.EncodingFailures.Length > 0) ||
                    (dto.CommitDilemma.LineDelimiterFailures != null && dto.CommitDilemma.LineDelimiterFailures.Length > 0) ||
                    (dto.CommitDilemma.NonInteroperableLinks != null && dto.CommitDilemma.NonInteroperableLinks.Length > 0) ||
                    (dto.CommitDilemma.PredecessorDeletedShareables != null && dto.CommitDilemma.PredecessorDeletedShareables.Length > 0))
                {
                    MessageDialog.Error(null, SCMUILibraryResources.ACCEPT_TITLE,
                        new MessageDetails(
                            SCMUILibraryResources.ACCEPT_FAILED_USE_PC));
                }
            }

            // Configurations holding changes that are not checked in get a separate message that
            // joins the unresolved text and the pending changes hint with a newline.
            if (dto.ConfigurationsWithUncheckedInChanges != null && dto.ConfigurationsWithUncheckedInChanges.Length > 0)
            {
                MessageDialog.Error(null, SCMUILibraryResources.ACCEPT_TITLE,
                    new MessageDetails(
                        SCMUILibraryResources.ACCEPT_FAILED_UNRESOLVED + "\n" + SCMUILibraryResources.USE_PC));
            }
            if (dto.SandboxUpdateDilemma != null)
            {
                // Files backed up to the shed or shareables whose content was deleted during the
                // sandbox update lead to the same pending-changes message.
                if ((dto.SandboxUpdateDilemma.BackedUpToShed != null && dto.SandboxUpdateDilemma.BackedUpToShed.Length > 0) ||
                        (dto.SandboxUpdateDilemma.DeletedContentShareables != null && dto.SandboxUpdateDilemma.DeletedContentShareables.Length > 0))
                {
                    MessageDialog.Error(null, SCMUILibraryResources.ACCEPT_TITLE,
                           new MessageDetails(
                               SCMUILibraryResources.ACCEPT_FAILED_USE_PC));
                }
            }
            if (dto.UpdateDilemma != null)
            {
                // Items that could not be updated, or sibling shares that would need adding, also
                // lead to the pending-changes message.
                if ((dto.UpdateDilemma.InaccessibleForUpdate != null && dto.UpdateDilemma.InaccessibleForUpdate.Length > 0) ||
                      (dto.UpdateDilemma.SiblingSharesToAdd != null && dto.UpdateDilemma.SiblingSharesToAdd.Length > 0))
                {
                    MessageDialog.Error(null, SCMUILibraryResources.ACCEPT_TITLE,
                        new MessageDetails(
                            SCMUILibraryResources.ACCEPT_FAILED_USE_PC));
                }
            }
            if (dto.OutOfSyncShares != null && dto.OutOfSyncShares.Length > 0)
            {
                MessageDialog.Error(null, SCMUILibraryResources.ACCEPT_TITLE,
                    new MessageDetails(
                        SCMUILibraryResources.ACCEPT_FAILED_USE_PC));
            }



            // Runs even after the dialogs above and after a reported error, as long as a result
            // was returned.
            WarnOnConflict(versionables, sandbox);
        }

        /// <summary>
        /// Warns if any other operation should be performed to avoid/handle conflicts and resolve them
        /// This method is used after an operation like DeliverFiles or AcceptFiles is performed.
        /// </summary>
        /// <param name="versionablePaths">all versionables that are affected by this call</param>
        /// <param name="sandbox">local path to the sandbox</param>
        public static void WarnOnConflict(IList<string> versionablePaths, string sandbox)
        {
            // Blocking, cancellable check of versionablePaths for conflicts. CheckFilesInConflict
            // gets 90 of 100 units and its bool becomes isInConflict in the completion. The new
            // object() input is never read.
            ProgressMonitorDialog progressViewer = new ProgressMonitorDialog(null, SCMUILibraryResources.CHECKING_FOR_CONFLICTS);
            OperationRunner<object, bool> runner = new OperationRunner<object, bool>(progressViewer);
            runner.IsBlocking = true;
            runner.CanCancel = true;
            runner.Run(
                delegate(object nullObj, IProgressMonitor monitor)
                {
                    try
                    {
                        monitor = ProgressMonitorUtil.BeginWork(monitor, CommonMessages.OPERATION_PROGRESS_MESSAGE, 100);
                        return CheckFilesInConflict(versionablePaths, sandbox, new SubProgressMonitor(monitor, 90));
                    }
                    finally
                    {
                        monitor.Done();
                    }
                },
                new object(),
                delegate(object nullObj, bool isInConflict, bool isCancelled, Exception error)
                {
                    if (isCancelled)
                    {
                        return;
                    }

                    if (error != null)
                    {
                        ExceptionHandler.Handle(SCMUILibraryResources.CHECKING_FOR_CONFLICTS, SCMUILibraryResources.CHECKING_FOR_CONFLICTS_ERROR, error);
                        return;
                    }

                    // The action text depends on the mode: Basic mode gets its own instruction.
                    // Other modes point to the pending changes view, with the navigation
                    // instruction appended when the environment says the user needs help finding
                    // that view.
                    if (isInConflict)
                    {
                        string userAction = String.Empty;
                        if (ClientEnvironment.ModeOfOperation.Equals(ModeOfOperation.Basic))
                        {
                            userAction = FilesystemClientCommonMessages.CONFLICT_STATE_USE_UserAction_BASIC_MODE;
                        }
                        else
                        {
                            userAction = FilesystemClientCommonMessages.CONFLICT_STATE_USE_PC_VIEW_UserAction;
                            if (FilesystemClientEnvironment.NeedHelpToNavigateToPendingChanges)
                            {
                                userAction = FilesystemClientCommonMessages.CONFLICT_STATE_USE_PC_VIEW_UserAction + " " + FilesystemClientCommonMessages.NAVIGATE_PC_VIEW_INSTRUCTION;
                            }

                        }

                        MessageDetails details = new MessageDetails(FilesystemClientCommonMessages.CONFLICT_STATE_USE_PC_VIEW,
                                            FilesystemClientCommonMessages.CONFLICT_STATE_USE_PC_VIEW_MessageId,
                                            userAction,
                                            FilesystemClientCommonMessages.CONFLICT_STATE_USE_PC_VIEW_UserExplanation);
                        MessageDialog.Error(null, FilesystemClientCommonMessages.CONFLICT_STATE_USE_PC_VIEW_Title, details);
                    }
                }
                );
        }

        /// <summary>
        /// Returns true at the first file whose sync status is Conflict. A null list returns false
        /// and null entries are skipped. A status with no value counts as not in conflict.
        /// </summary>
        public static bool CheckFilesInConflict(IList<string> versionablePaths, string sandbox, IProgressMonitor monitor)
        {
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.CHECKING_FOR_CONFLICTS, 100);
                if (versionablePaths == null)
                {
                    return false;
                }

                foreach (string file in versionablePaths)
                {
                    if (file != null)
                    {
                        FilesystemClient client = FilesystemClient.DefaultInstance;

                        // The properties result is discarded; only GetSyncStatus decides the
                        // outcome. Each file is given 30 units for this lookup and 50 for the
                        // status query.
                        client.GetResourceProperties(sandbox, file, new SubProgressMonitor(monitor, 30));
                        FilesystemClient.SyncStatus? status = client.GetSyncStatus(sandbox, file, new SubProgressMonitor(monitor, 50));
                        if (status.HasValue && status.Value == FilesystemClient.SyncStatus.Conflict)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            finally
            {
                monitor.Done();
            }
        }


        /// <summary>
        /// Undo local change 
        /// </summary>
        /// <param name="repository"></param>
        /// <param name="workspaceId"></param>
        /// <param name="componentId"></param>
        /// <param name="versionableIds"></param>
        /// <param name="sandbox"></param>
        /// <param name="result"></param>
        /// <param name="monitor"></param>
        /// <returns>true if sucessful</returns>
        public static bool UndoLocalChanges(ITeamRepository repository, string workspaceId, string componentId, IList<string> versionableIds,
            string sandbox, out UndoLocalChangesResultDTO result, IProgressMonitor monitor)
        {
            // Undoes local changes for one component. The two dilemma objects supply the
            // out-of-sync and sandbox-update instructions and are kept so the out-of-sync dilemma
            // can handle the result. Progress is 10 units up front, 80 for the client, and 10 in
            // the finally block.
            OutOfSyncDilemma outofSyncDilemma = new OutOfSyncDilemma();
            UpdateSandboxDilemma sandboxUpdateDilemma = new UpdateSandboxDilemma();
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.UNDOING_LOCAL_CHANGES, 100);
            try
            {
                monitor.Worked(10);
                FilesystemClient client = FilesystemClient.DefaultInstance;
                ParmsUndoLocalChanges undoParms = new ParmsUndoLocalChanges();

                ParmsUndoLocalChangesRequest undoRequest = new ParmsUndoLocalChangesRequest();
                // Exactly one undo request is sent; it is attached to the parameters before being
                // filled, which works because it is the same object reference.
                undoParms.undoRequests = new ParmsUndoLocalChangesRequest[] { undoRequest };

                undoRequest.componentItemId = componentId;
                undoRequest.sandboxPath = sandbox;
                undoRequest.workspace = new ParmsWorkspace();
                // The workspace is identified by the repository connection's URI plus workspaceId;
                // componentId and sandbox complete the request.
                undoRequest.workspace.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
                undoRequest.workspace.workspaceItemId = workspaceId;
                // Ids are copied in enumeration order into an array of the same size.
                undoRequest.versionableItemIds = new string[versionableIds.Count];
                int i = 0;
                foreach (string versionableId in versionableIds)
                {
                    undoRequest.versionableItemIds[i] = versionableId;
                    i++;
                }

                //handlers
                undoParms.outOfSyncInstructions = outofSyncDilemma.Instruction;
                undoParms.sandboxUpdateDilemmaHandler = sandboxUpdateDilemma.Instruction;

                IAutoLockOptions autoLockOptions = ScmClient.DefaultInstance.AutoLockOptions;
                // The user's saved UndoLockedAction option decides whether locks are released
                // automatically. When it resolves to null, UndoLocalChangesWithProgress asks the
                // user afterwards.
                undoParms.autoReleaseLocks = AutoLockDilemma.GetAutoLockAction(autoLockOptions.UndoLockedAction, true);

                result = client.UndoLocalChanges(sandbox, undoParms, new SubProgressMonitor(monitor, 80));
                // A null result is treated as success.
                if (result == null)
                {
                    return true;
                }

                // Only nullness is tested, so even an empty OutOfSyncShares array goes through the
                // dilemma's Handle with the undo title and makes the method return false.
                if (result.OutOfSyncShares != null)
                {
                    outofSyncDilemma.Handle(null, SCMUILibraryResources.UNDO_LOCAL_CHANGES_TITLE, result.OutOfSyncShares);
                    return false;
                }
                return true;
            }
            finally
            {
                // The last 10 units are reported in the finally block, so progress completes
                // whether the undo succeeded, returned early or threw.
                monitor.Worked(10);
                monitor.Done();
            }
        }


        /// <summary>
        /// Undo local changes with the progress; run the undo operation with interacting with user for any
        /// dilemma and locks
        /// </summary>
        /// <param name="repository"></param>
        /// <param name="workspaceId"></param>
        /// <param name="componentId"></param>
        /// <param name="versionableIds"></param>
        /// <param name="sandbox"></param>
        public static void UndoLocalChangesWithProgress(ITeamRepository repository, string workspaceId, string componentId, IList<string> versionableIds, string sandbox)
        {
            // Runs UndoLocalChanges and returns its result to the completion delegate; the bool
            // success value is discarded.
            ProgressMonitorDialog progressViewer = new ProgressMonitorDialog(null, SCMUILibraryResources.UNDO_TITLE);
            OperationRunner<object, UndoLocalChangesResultDTO> runner = new OperationRunner<object, UndoLocalChangesResultDTO>(progressViewer);
            runner.Run(
                delegate(object nullObj, IProgressMonitor monitor)
                {
                    UndoLocalChangesResultDTO result;
                    UndoLocalChanges(repository, workspaceId, componentId, versionableIds, sandbox, out result, monitor);
                    return result;
                },
                null,
                delegate(object nullObj, UndoLocalChangesResultDTO result, bool isCanceled, Exception exception)
                {               
                    if (isCanceled)
                        return;
                    if (exception != null)
                    {
                        // The exception's own message is used as the dialog text, and the method
                        // stops before any lock handling.
                        ExceptionHandler.HandleException(SCMUILibraryResources.UNDO_TITLE, exception.Message, exception);
                        return;
                    }
                    IAutoLockOptions autoLockOptions = ScmClient.DefaultInstance.AutoLockOptions;
                    string undoLockedActionState = autoLockOptions.UndoLockedAction;
                    // Lock handling here only applies when the saved undo action resolves to no
                    // automatic action, meaning the request did not already say what to do with
                    // locks.
                    if (AutoLockDilemma.GetAutoLockAction(undoLockedActionState, true) == null)
                    {
                        if (result != null && result.LocksToRelease != null && result.LocksToRelease.Length > 0)
                        {
                            // The user picks locks to release, and undoLockedActionState may be
                            // changed by the dialog through the ref argument. The option is saved
                            // only if it changed, and any chosen locks are released in a separate
                            // unlock run.
                            List<LockWrapper> lockWrappers = AutoLockUtil.PromptForLocks(null, result.LocksToRelease, true, SCMUILibraryResources.Locks_Undo, ref undoLockedActionState);
                            // Save the undo locked action only if it differs from the one in user's options
                            if (autoLockOptions.UndoLockedAction != undoLockedActionState)
                            {
                                autoLockOptions.UndoLockedAction = undoLockedActionState;
                                autoLockOptions.Save();
                            }
                            if (lockWrappers != null)
                            {
                                UnlockWithProgress(lockWrappers);
                            }
                        }
                    }
                }
            );
        }


        /// <summary>
        /// Roll back any check-ins in local changes to the selected changeset
        /// </summary>
        /// <param name="repository"></param>
        /// <param name="workspaceId"></param>
        /// <param name="componentId"></param>
        /// <param name="versionableIds"></param>
        /// <param name="changesetId"></param>
        /// <param name="sandbox"></param>
        /// <param name="monitor"></param>
        /// <returns>true if successful</returns>
        public static bool UndoCheckedInChanges(ITeamRepository repository, string workspaceId, string componentId, List<string> versionableIds, string changesetId,
            string sandbox, IProgressMonitor monitor)
        {
            // Rolls back one change set for the given versionable ids. The request has a single
            // ParmsUndoChanges entry holding changesetId. Progress and out-of-sync handling mirror
            // UndoLocalChanges; componentId is not used in building the request.
            OutOfSyncDilemma outofSyncDilemma = new OutOfSyncDilemma();
            UpdateSandboxDilemma sandboxUpdateDilemma = new UpdateSandboxDilemma();
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.UNDOING_LOCAL_CHANGES, 100);
            try
            {
                monitor.Worked(10);
                FilesystemClient client = FilesystemClient.DefaultInstance;
                ParmsUndoCheckedInChanges undoCheckinParms = new ParmsUndoCheckedInChanges();
                undoCheckinParms.changesToUndo = new ParmsUndoChanges[1] { new ParmsUndoChanges() };
                undoCheckinParms.workspace = new ParmsWorkspace();
                undoCheckinParms.workspace.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
                undoCheckinParms.workspace.workspaceItemId = workspaceId;
                undoCheckinParms.changesToUndo[0].changeSetItemId = changesetId;
                undoCheckinParms.changesToUndo[0].versionableItemIds = new string[versionableIds.Count];
                int i = 0;
                foreach (string versionableId in versionableIds)
                {
                    undoCheckinParms.changesToUndo[0].versionableItemIds[i] = versionableId;
                    i++;
                }
                // Only the out-of-sync and sandbox-update instructions are set; unlike
                // UndoLocalChanges, no auto-release-locks action is sent.
                undoCheckinParms.outOfSyncInstructions = outofSyncDilemma.Instruction;
                undoCheckinParms.sandboxUpdateDilemmaHandler = sandboxUpdateDilemma.Instruction;

                //Undo change sets for the given files in sandbox
                UndoCheckedInChangesResultDTO scmResult = client.UndoCheckedInChanges(sandbox, undoCheckinParms, new SubProgressMonitor(monitor, 80));
                if (scmResult == null)
                {
                    return true;
                }

                // As in UndoLocalChanges, a non-null OutOfSyncShares array, even an empty one, is
                // handled and returns false.
                if (scmResult.OutOfSyncShares != null)
                {
                    outofSyncDilemma.Handle(null, SCMUILibraryResources.UNDO_LOCAL_CHANGES_TITLE, scmResult.OutOfSyncShares);
                    return false;
                }
                return true;
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }
        }

        /// <summary>
        /// Undo checkins until the latest completion with progress
        /// </summary>
        /// <param name="repository"></param>
        /// <param name="workspaceId"></param>
        /// <param name="componentId"></param>
        /// <param name="versionableIds"></param>
        /// <param name="changesetId"></param>
        /// <param name="sandbox"></param>
        public static void UndoCheckedInChangesWithProgress(ITeamRepository repository, string workspaceId, string componentId, List<string> versionableIds, string changesetId,
            string sandbox)
        {
            ProgressMonitorDialog progressViewer = new ProgressMonitorDialog(null, SCMUILibraryResources.UNDO_TITLE);
            OperationRunner<object, object> runner = new OperationRunner<object, object>(progressViewer);
            // The completion delegate is null, so this method shows nothing for errors and ignores
            // the returned bool, which the runner carries as its object result.
            runner.Run(
                delegate(object nullObj, IProgressMonitor monitor)
                {
                    return UndoCheckedInChanges(repository, workspaceId, componentId, versionableIds, changesetId, sandbox, monitor);
                },
                null,
                null);
        }

        /// <summary>
        /// Object compare the shared file with its previous
        /// </summary>
        /// <param name="sandbox"></param>
        /// <param name="file"></param>
        public static void CompareWithProgress(string sandbox, string file)
        {
            // Opens a compare editor between a shared file's previous state and its local copy.
            // Units out of 10: 1 for properties, 1 for the sandbox path, 8 for the editor.
            ProgressMonitorDialog progressViewer = new ProgressMonitorDialog(null, SCMUILibraryResources.CompareWithPrevious);
            OperationRunner<object, object> runner = new OperationRunner<object, object>(progressViewer);
            runner.Run(
                delegate(object nullObj, IProgressMonitor monitor)
                {
                    monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.COMPARING, 10);
                    try
                    {
                        FilesystemClient fsClient = FilesystemClient.DefaultInstance;
                        ResourcePropertiesDTO props = fsClient.GetResourceProperties(sandbox, file, new SubProgressMonitor(monitor, 1));
                        if (props.Shared)
                        {
                            string repoUrl = FilesystemClient.DefaultInstance.GetRepositoryUrl(props.Share.RepositoryId);
                            string itemId = props.ItemId;
                            string previousState;
                            // When the client has no recorded previous state for the item, the
                            // current StateId is used as the comparison base instead.
                            if (!fsClient.GetPreviousStateId(itemId, out previousState))
                            {
                                previousState = props.StateId;
                            }
                            string localPath = fsClient.GetSandboxPath(sandbox, file, new SubProgressMonitor(monitor, 1));
                            OpenCompareEditor.OpenOnChangeAndLocal(repoUrl, sandbox, itemId, previousState, localPath, props.VersionableItemType, new SubProgressMonitor(monitor, 8));
                        }
                        else
                        {
                            // An unshared file is turned into an exception carrying the
                            // no-remote-file text, which the completion delegate reports under the
                            // compare title.
                            throw new Exception(SCMUILibraryResources.NO_REMOTE_FILE);
                        }

                        return null;
                    }
                    finally
                    {
                        monitor.Done();
                    }
                },
                null,
                delegate(object nullObj, object nullResult, bool isCancelled, Exception error)
                {
                    if (isCancelled)
                        return;
                    if (error != null)
                        ExceptionHandler.Handle(SCMUILibraryResources.CompareWithPrevious, SCMUILibraryResources.COULD_NOT_COMPARE_PREVIOUS, error);
                }
            );
        }

        /// <summary>
        /// Object compare the shared file with its incoming
        /// </summary>
        /// <param name="sandbox"></param>
        /// <param name="filePath"></param>
        public static void CompareIncomingWithPreviousProgress(string sandbox, string filePath)
        {
            // Blocking, cancellable compare between a file's incoming state and its local copy.
            // isContentChange is captured so the completion delegate can tell the user when there
            // was nothing to compare; it stays false for unshared files and when no incoming
            // change is found.
            ProgressMonitorDialog progressViewer = new ProgressMonitorDialog(null, SCMUILibraryResources.CompareWithIncoming);
            OperationRunner<object, object> runner = new OperationRunner<object, object>(progressViewer);
            runner.IsBlocking = true;
            runner.CanCancel = true;
            bool isContentChange = false;
            runner.Run(
                delegate(object inparms, IProgressMonitor monitor)
                {
                    monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.COMPARING, 100);
                    try
                    {
                        ResourcePropertiesDTO props = FilesystemClient.DefaultInstance.GetResourceProperties(sandbox, filePath, new SubProgressMonitor(monitor, 40));
                        if (props.Shared)
                        {
                            SyncCache cache = SyncCache.Instance;
                            string[] filePaths = { filePath };
                            IncomingFileSyncInformation[] syncInfos;
                            // The cache is asked about this one path and its item id only, so
                            // syncInfos holds at most the entry for this file.
                            cache.GetChangesetDataForIncomingFiles(filePaths, new string[] { props.ItemId }, out syncInfos, new SubProgressMonitor(monitor, 40));

                            string incomingStateId = string.Empty;

                            // Takes the first change in the first sync info whose versionable id
                            // matches. It is a content change only if it modifies without
                            // deleting, and its AfterStateId is the incoming state. The inner
                            // break plus the check after the inner loop leave both loops once a
                            // state id is found.
                            if (syncInfos != null && syncInfos.Length > 0 && syncInfos[0] != null)
                            {
                                IncomingFileSyncInformation fileInfo = syncInfos[0];

                                foreach (ChangeFolderSyncDTO changeFolder in fileInfo.changeSetSyncDTO.Changes)
                                {
                                    foreach (ChangeSyncDTO changeSyncDTO in changeFolder.Changes)
                                    {
                                        if (changeSyncDTO.VersionableItemId == props.ItemId)
                                        {
                                            isContentChange = changeSyncDTO.ModifyType && !changeSyncDTO.DeleteType;
                                            incomingStateId = changeSyncDTO.AfterStateId;
                                            break;
                                        }
                                    }

                                    if (!string.IsNullOrEmpty(incomingStateId))
                                        break;
                                }

                                if (!string.IsNullOrEmpty(incomingStateId))
                                {
                                    // The editor opens only for content changes; renames, deletes
                                    // and similar changes fall through to the info message in the
                                    // completion.
                                    if (isContentChange)
                                    {
                                        string repoUrl = FilesystemClient.DefaultInstance.GetRepositoryUrl(props.Share.RepositoryId);
                                        string localPath = FilesystemClient.DefaultInstance.GetSandboxPath(sandbox, filePath, new SubProgressMonitor(monitor, 1));
                                        OpenCompareEditor.OpenOnChangeAndLocal(repoUrl, sandbox, props.ItemId, incomingStateId, localPath, new SubProgressMonitor(monitor, 20));
                                    }
                                }

                            }

                        }
                        // The unchanged input object is returned as the result; the outcome is
                        // read from isContentChange.
                        return inparms;
                    }
                    finally
                    {
                        monitor.Done();
                    }
                },
                new object(),
                delegate(object inparms, object outparms, bool isCancelled, Exception exp)
                {
                    if (isCancelled)
                        return;
                    // Any exception is dropped without a message.
                    if (exp != null)
                        return;
                    if (!isContentChange)
                    {
                        MessageDialog.Info(SCMUILibraryResources.CompareWithIncoming, SCMUILibraryResources.CompareWithIncomingNoContentChange);
                        return;
                    }
                });
        }

        /// <summary>
        /// Conflict compare to merge and resolve the conflict
        /// </summary>
        /// <param name="sandbox"></param>
        /// <param name="file"></param>
        public static void ConflictCompareWithProgress(string sandbox, string file)
        {

            // Blocking, cancellable run that opens the merge editor for a shared file's conflict.
            // The conflict is found by item id in SyncCache and only the first match is used. An
            // unshared file or a file with no conflict does nothing and shows no message.
            ProgressMonitorDialog progressViewer = new ProgressMonitorDialog(null, SCMUILibraryResources.Merge);
            OperationRunner<object, object> runner = new OperationRunner<object, object>(progressViewer);
            runner.IsBlocking = true;
            runner.CanCancel = true;
            runner.Run(
                delegate(object inparms, IProgressMonitor monitor)
                {

                    monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.OpeningForMerge, 10);
                    try
                    {
                        FilesystemClient client = FilesystemClient.DefaultInstance;
                        ResourcePropertiesDTO props = client.GetResourceProperties(sandbox, file, new SubProgressMonitor(monitor, 1));
                        if (props.Shared)
                        {
                            List<ConflictFileSyncInfo> conflictFiles;
                            string itemId = props.ItemId;
                            SyncCache.Instance.GetConflictChangesDataById(new List<string>() { itemId }, out conflictFiles, new SubProgressMonitor(monitor, 50));
                            if (conflictFiles != null && conflictFiles.Count > 0 && conflictFiles[0] != null)
                            {
                                ConflictFileSyncInfo conflictFile = conflictFiles[0];
                                OpenCompareEditor.ToMerge(sandbox, conflictFile.conflictId, new SubProgressMonitor(monitor, 50));

                            }
                        }
                        return inparms;
                    }
                    finally
                    {
                        monitor.Done();
                    }
                },
                new object(),
                delegate(object inparms, object outparms, bool isCancelled, Exception exp)
                {
                    if (isCancelled)
                        return;
                    if (exp != null)
                        ExceptionHandler.HandleException(SCMUILibraryResources.Merge, SCMUILibraryResources.ErrorOpeningMergeEditor, exp);
                }
            );
        }

        /// <summary>
        /// Get Repositories from resources, ignoring duplicates
        /// </summary>
        /// <param name="sandbox"></param>
        /// <param name="paths"></param>
        /// <param name="monitor"></param>
        /// <returns>string array containing repository urls</returns>
        public static string[] GetRepositoryURLs(string sandbox, IList<string> paths, IProgressMonitor monitor)
        {
            // Returns the distinct repository URLs of the shares behind paths, in first-seen
            // order. A null or empty list returns an empty array before the monitor is started.
            // Each path costs one unit; for example, three paths in two repositories give two
            // URLs.
            List<string> urls = new List<string>();
            if (paths == null)
            {
                return urls.ToArray();
            }
            if (paths.Count == 0)
            {
                return urls.ToArray();
            }
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, CommonMessages.OPERATION_PROGRESS_MESSAGE, paths.Count);
                foreach (string file in paths)
                {
                    ResourcePropertiesDTO res = FilesystemClient.DefaultInstance.GetResourceProperties(sandbox, file, new SubProgressMonitor(monitor, 1));
                    // Only resources with a share contribute. The else branch traces the same
                    // warning both for a null result and for an unshared resource.
                    if (res != null && res.Share != null)
                    {
                        string url = FilesystemClient.DefaultInstance.GetRepositoryUrl(res.Share.RepositoryId);
                        if (url != null && !urls.Contains(url))
                        {
                            urls.Add(url);
                        }
                    }
                    else
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "Obtained null resourceDTO");
                    }
                }
            }
            finally
            {
                monitor.Done();
            }
            return urls.ToArray();
        }

        /// <summary>
        /// Get item ids for versionables
        /// </summary>
        /// <param name="sandbox"></param>
        /// <param name="versionables"></param>
        /// <param name="monitor"></param>
        /// <returns>string array of item ids for versionables</returns>
        public static string[] GetVersionableIds(string sandbox, IList<string> versionables, IProgressMonitor monitor)
        {
            // Starts as an empty array so that an empty versionables list, for which the list
            // lookup returns null, yields no ids rather than null.
            string[] ids = new List<string>().ToArray();
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.GETTING_RESOURCE_PROPERTIES, 100);

                // Each versionable becomes a lookup entry with the same sandbox and default
                // ComputeFully. Units: 30 for building, 30 for the lookup, 40 after.
                GetResourcePropertiesArgs[] propertyArgs = new GetResourcePropertiesArgs[versionables.Count];
                int i = 0;
                foreach (string versionable in versionables)
                {
                    GetResourcePropertiesArgs args = new FilesystemUtil.GetResourcePropertiesArgs(sandbox, versionable);
                    propertyArgs[i++] = args;
                }

                monitor.Worked(30);

                ResourcePropertiesDTO[] resourceDTOs = FilesystemUtil.DoGetResourceProperties(propertyArgs, new SubProgressMonitor(monitor, 30));

                if (resourceDTOs != null)
                {
                    i = 0;
                    ids = new string[resourceDTOs.Length];
                    foreach (ResourcePropertiesDTO pr in resourceDTOs)
                    {
                        // One id per returned DTO in the client's order, so the result matches the
                        // input order only as far as the client keeps it.
                        ids[i++] = pr.ItemId;
                    }
                }
                monitor.Worked(40);
            }
            finally
            {
                monitor.Done();
            }

            return ids;
        }

        /// <summary>
        /// Get outgoing file sync info for the resources
        /// </summary>
        /// <param name="monitor"></param>
        /// <param name="versionables"></param>
        /// <param name="sandbox"></param>
        /// <returns>array of OutgoingFileSyncInformation</returns>
        public static OutgoingFileSyncInformation[] GetOutgoingChangeSetInfo(IProgressMonitor monitor, IList<string> versionables, string sandbox)
        {
            // Item ids come from GetVersionableIds (20 units), then the cache returns change set
            // data for the outgoing files (80 units). A null answer is traced and returned as
            // null, so callers must allow for it.
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, CommonMessages.OPERATION_PROGRESS_MESSAGE, 100);
                string[] ids = GetVersionableIds(sandbox, versionables, new SubProgressMonitor(monitor, 20));

                OutgoingFileSyncInformation[] fileSyncInfo = null;
                SyncCache.Instance.GetChangesetDataForOutgoingFiles(ids, out fileSyncInfo, new SubProgressMonitor(monitor, 80));
                if (fileSyncInfo == null)
                {
                    RTCTrace.Msg(TraceLevel.Warning, "ChangeSet information is null");
                }
                return fileSyncInfo;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Get active outgoing file sync info for the resources
        /// </summary>
        /// <param name="monitor"></param>
        /// <param name="versionables"></param>
        /// <param name="sandbox"></param>
        /// <returns>array of OutgoingFileSyncInformation</returns>
        public static OutgoingFileSyncInformation[] GetActiveOutgoingChangeSetInfo(IProgressMonitor monitor, IList<string> versionables, string sandbox)
        {
            // Same as GetOutgoingChangeSetInfo, but asks the cache only for active outgoing change
            // sets.
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, CommonMessages.OPERATION_PROGRESS_MESSAGE, 100);
                string[] ids = GetVersionableIds(sandbox, versionables, new SubProgressMonitor(monitor, 20));

                OutgoingFileSyncInformation[] fileSyncInfo = null;
                SyncCache.Instance.GetActiveChangesetDataForOutgoingFiles(ids, out fileSyncInfo, new SubProgressMonitor(monitor, 80));
                if (fileSyncInfo == null)
                {
                    RTCTrace.Msg(TraceLevel.Warning, "ChangeSet information is null");
                }
                return fileSyncInfo;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Get outgoing file sync info for ChangeSetIds
        /// </summary>
        /// <param name="monitor"></param>
        /// <param name="changeSetIds"></param>
        /// <returns>array of OutgoingFileSyncInformation</returns>
        public static OutgoingFileSyncInformation[] GetOutgoingChangeSetInfoFromChangeSetIds(IProgressMonitor monitor, string[] changeSetIds)
        {
            // Looks change sets up directly by id in the cache, which gets the whole budget; a
            // null answer is traced and returned.
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, CommonMessages.OPERATION_PROGRESS_MESSAGE, 100);
                OutgoingFileSyncInformation[] fileSyncInfo = null;
                SyncCache.Instance.GetChangeSetDataForChangeSetIds(changeSetIds, out fileSyncInfo, new SubProgressMonitor(monitor, 100));
                if (fileSyncInfo == null)
                {
                    RTCTrace.Msg(TraceLevel.Warning, "ChangeSet information is null");
                }
                return fileSyncInfo;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Get incoming baseline sync info for these shares. That is, in the list,
        /// if any of the item id is of a share, fetch the incoming baselines for that
        /// component.
        /// </summary>
        /// <param name="files"></param>
        /// <param name="monitor"></param>
        /// <returns>array of BaselineSyncInformation</returns>
        public static BaselineSyncInformation[] GetIncomingBaslinesForShares(string sandbox, string[] files, IProgressMonitor monitor)
        {
            // Collects the distinct component ids of every input path that belongs to a share and
            // asks the cache for their incoming baselines. A null properties result returns null.
            // For example, four files in two components give one query with two component ids.
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, CommonMessages.OPERATION_PROGRESS_MESSAGE, 100);

                GetResourcePropertiesArgs[] propertyArgs = new GetResourcePropertiesArgs[files.Length];
                int i = 0;
                foreach (string versionable in files)
                {
                    GetResourcePropertiesArgs args = new FilesystemUtil.GetResourcePropertiesArgs(sandbox, versionable);
                    propertyArgs[i++] = args;
                }

                ResourcePropertiesDTO[] resourceDTOs = FilesystemUtil.DoGetResourceProperties(propertyArgs, new SubProgressMonitor(monitor, 30));

                if (resourceDTOs == null)
                {
                    return null;
                }

                List<string> componentIds = new List<string>();
                foreach (ResourcePropertiesDTO resourceDTO in resourceDTOs)
                {
                    // if its a share, get its incoming baselines and add it to the list
                    if (resourceDTO.Share != null && !componentIds.Contains(resourceDTO.Share.ComponentItemId))
                    {
                        componentIds.Add(resourceDTO.Share.ComponentItemId);
                    }
                    // Five units per resource, counted whether or not it adds a component.
                    monitor.Worked(5);
                }

                BaselineSyncInformation[] baselineInfo = null;
                SyncCache.Instance.GetIncomingBaselinesInformation(componentIds, out baselineInfo, new SubProgressMonitor(monitor, 70));
                return baselineInfo;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Determine if set1 is a proper subset of set2
        /// 
        /// From wikipedia:
        /// The set of all squares is a proper subset of the set of all rectangles.
        /// Every set is a subset of itself, but no set is a proper subset of itself.
        /// </summary>
        /// <param name="set1"></param>
        /// <param name="set2"></param>
        /// <returns>bool</returns>
        public static bool IsProperSubSetOf(List<string> set1, List<string> set2)
        {
            // The size test runs first: a list at least as long as set2 is never a proper subset.
            // Counts are list lengths, duplicates included. Example: [a,b] against [a,b,c] is
            // true, [a,d] against [a,b,c] is false, and [a,b,c] against itself is false.
            if (set1.Count >= set2.Count)
            {
                return false;
            }
            bool allInSet2 = true;
            foreach (string item in set1)
            {
                if (!set2.Contains(item))
                {
                    allInSet2 = false;
                    break;
                }
            }
            return allInSet2;
        }

        /// <summary>
        /// Shows a modal multiline input prefilled with oldComment. Any non-null Result counts as
        /// confirmed and is returned through newComment; otherwise newComment is null and the
        /// method returns false.
        /// </summary>
        public static bool GetChangeSetComment(string oldComment, out string newComment)
        {
            InputDialog inputDialog = new InputDialog(null, SCMUILibraryResources.EDIT_COMMENT, SCMUILibraryResources.ENTER_CHECKIN_COMMENT, oldComment);
            inputDialog.EnableMultiline();
            WPFUtil.ShowModalDialog(inputDialog);
            newComment = null;
            if (inputDialog.Result != null)
            {
                newComment = inputDialog.Result;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Blocking, cancellable run that collects the repository URLs of versionables and then
        /// validates each connection on the calling thread's dispatcher. The first repository that
        /// is not logged in stops the flow without invoking dlg. With no URLs, the default
        /// connection is validated instead, unless createNewRepositoryConnection is false, in which
        /// case nothing happens. dlg is invoked with no arguments, so it must take none.
        /// </summary>
        public static void DoLoginOperation(string sandbox, IList<string> versionables, string parentOperationTitle, Delegate dlg, bool createNewRepositoryConnection = true)
        {
            ProgressMonitorDialog progressViewer = new ProgressMonitorDialog(null, SCMUILibraryResources.VALIDATE_REPOSITORIES);
            OperationRunner<object, object> runner = new OperationRunner<object, object>(progressViewer);
            //run blocking since we need to interact with user
            runner.IsBlocking = true;
            runner.CanCancel = true;

            // Written by the work delegate and read by the completion delegate through the
            // closure; the runner's own result stays null.
            string[] repoUrls = new string[0];
            runner.Run(
                delegate(object inputObject, IProgressMonitor monitor)
                {

                    try
                    {
                        monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.VALIDATING_REPOSITORIES, 10);
                        repoUrls = GetRepositoryURLs(sandbox, versionables, new SubProgressMonitor(monitor, 100));
                        return null;
                    }
                    finally
                    {
                        monitor.Done();
                    }
                },
                null,
                delegate(object inputObject, object outputObject, bool isCancelled, Exception e)
                {
                    if (isCancelled)
                        return;
                    if (e != null)
                        ExceptionHandler.Handle(parentOperationTitle, SCMUILibraryResources.ERROR_GETTING_REPO_URL, e);
                    else
                    {
                        if (repoUrls != null && repoUrls.Length > 0)
                        {
                            foreach (string repoUrl in repoUrls)
                            {
                                // ValidateRepositoryConnection may interact with the user, which
                                // is why the runner is blocking. Validation stops at the first
                                // repository that is not logged in.
                                ITeamRepository repo = RepositoryConnectionUtils.ValidateRepositoryConnection(Dispatcher.CurrentDispatcher, repoUrl);
                                if (!CommonLoginUtils.IsRepoLoggedIn(repo))
                                {
                                    return;
                                }
                            }
                        }
                        else
                        {
                            if (!createNewRepositoryConnection)
                            {
                                return;
                            }

                            ITeamRepository repo = RepositoryConnectionUtils.ValidateRepositoryConnection(Dispatcher.CurrentDispatcher, null);
                            if (!CommonLoginUtils.IsRepoLoggedIn(repo))
                            {
                                return;
                            }
                        }

                        // Reached only when every found repository, or the default connection, is
                        // logged in.
                        dlg.DynamicInvoke();
                    }
                }
            );
        }

        /// <summary>
        /// Checks in changes to the given changeset id
        /// </summary>
        /// <param name="sandbox"></param>
        /// <param name="files"></param>
        /// <param name="changeSetItemtId"></param>
        /// <param name="createNew">indicate is to create new changset or not</param>
        /// <param name="comment">the new changeset comment</param>
        public static void CheckInChangesToChangesetWithProgress(string sandbox, IList<string> files, string changeSetItemtId, bool createNew, string comment)
        {
            // Blocking, non-cancellable check-in. With createNew false the files go into
            // changeSetItemtId on the repository of the first file's share, after the out-of-sync
            // check in DoGetResourceProperties. With createNew true a new change set is created
            // and commented.
            ProgressMonitorDialog progressViewer = new ProgressMonitorDialog(null, SCMUILibraryResources.CHECKIN_TITLE);
            OperationRunner<object, object> runner = new OperationRunner<object, object>(progressViewer);
            runner.IsBlocking = true;
            runner.CanCancel = false;

            runner.Run(
                delegate(object inparm, IProgressMonitor monitor)
                {
                    monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.CHECKING_IN, 100);
                    try
                    {
                        if (!createNew)
                        {
                            GetResourcePropertiesArgs resArg = new FilesystemUtil.GetResourcePropertiesArgs(sandbox, files[0]);
                            ResourcePropertiesDTO resDto = DoGetResourceProperties(resArg, new SubProgressMonitor(monitor, 10));
                            string repoUrl = FilesystemClient.DefaultInstance.GetRepositoryUrl(resDto.Share.RepositoryId);

                            CheckInChangesToChangeset(repoUrl, sandbox, files, changeSetItemtId, comment, new SubProgressMonitor(monitor, 90));
                        }
                        else
                        {
                            CheckInChangesToNewChangeset(sandbox, files, comment, new SubProgressMonitor(monitor, 90));
                        }
                        return null;
                    }
                    finally
                    {
                        monitor.Done();
                    }
                },
                new object(),
                delegate(object inparm, object outparm, bool isCancelled, Exception e)
                {
                    if (isCancelled)
                        return;
                    if (e != null)
                        ExceptionHandler.HandleException(SCMUILibraryResources.CHECKIN_TITLE, SCMUILibraryResources.ERROR_CHECKIN_LOCAL_CHANGES, e);

                }
                );
        }

        /// <summary>
        /// Checks in changes to a new changeset and sets the comments
        /// </summary>
        /// <param name="monitor"></param>
        /// <param name="files"></param>
        /// <param name="comment">New changeset comment</param>
        /// <param name="sandbox"></param>
        /// <returns></returns>
        public static CheckInResultDTO CheckInChangesToNewChangeset(string sandbox, IList<string> files, string comment, IProgressMonitor monitor)
        {
            // Null or empty files return null before BeginWork, though the finally block still
            // calls Done on the monitor passed in. The first file's share supplies the repository,
            // workspace (ContextItemId) and component for the new change set, and all files are
            // then checked into it.
            try
            {
                if (files == null)
                {
                    return null;
                }

                if (files.Count == 0)
                {
                    return null;
                }
                monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.CREATING_CHANGESET, 100);
                GetResourcePropertiesArgs resArg = new FilesystemUtil.GetResourcePropertiesArgs(sandbox, files[0]);
                ResourcePropertiesDTO resDto = DoGetResourceProperties(resArg, new SubProgressMonitor(monitor, 10));
                string repoUrl = FilesystemClient.DefaultInstance.GetRepositoryUrl(resDto.Share.RepositoryId);
                CreateResultDTO res = FilesystemClient.DefaultInstance.CreateNewChangeSet(sandbox, repoUrl, resDto.Share.ContextItemId, resDto.Share.ComponentItemId, new SubProgressMonitor(monitor, 40));
                return CheckInChangesToChangeset(repoUrl, sandbox, files, res.ChangeSetItemId, comment, new SubProgressMonitor(monitor, 60));
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Checks in changes to an existing changeset and sets the comments if it is not null
        /// </summary>
        /// <param name="monitor"></param>
        /// <param name="files"></param>
        /// <param name="changesetItemId">Changeset item id</param>
        /// <param name="comment">Changeset comment, set comment only if it is not null</param>
        /// <param name="sandbox"></param>
        /// <returns></returns>
        public static CheckInResultDTO CheckInChangesToChangeset(string repositoryUrl, string sandbox, IList<string> files, string changesetItemId, string comment, IProgressMonitor monitor)
        {
            // Each absolute file path is converted to a path relative to the sandbox before
            // CheckInShareables, and the comment is applied only when the check-in returned a
            // result and comment is not null.
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.CHECKING_IN, 100);
                List<string> processLocations = new List<string>();
                foreach (string file in files)
                {
                    processLocations.Add(FilesystemClient.DefaultInstance.GetRelativePath(file, sandbox));
                }

                CheckInResultDTO resDto = FilesystemClient.DefaultInstance.CheckInShareables(sandbox, repositoryUrl, changesetItemId,
                    null, processLocations.ToArray(), null, null, null, new SubProgressMonitor(monitor, 40));

                if (resDto != null && comment != null)
                {
                    SetChangesetComment(new string[] { changesetItemId }, repositoryUrl, comment, new SubProgressMonitor(monitor, 10));
                }
                return resDto;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Checkin versionables with the given versionable ids into a new changeset
        /// </summary>
        /// <param name="sandbox"></param>
        /// <param name="repositoryUrl"></param>
        /// <param name="versionableIds"></param>
        /// <param name="workspaceItemId"></param>
        /// <param name="componentItemId"></param>
        /// <param name="monitor"></param>
        /// <returns>the check-in result</returns>
        public static CheckInResultDTO CheckinVersionableIdsToNewChangeset(string sandbox, string repositoryUrl, string[] versionableIds,
            string workspaceItemId, string componentItemId, IProgressMonitor monitor)
        {
            // Null or empty ids return null before any server call. Otherwise one new change set
            // is created in the given workspace and component (30 units) and the versionables are
            // checked in by id (70 units).
            try
            {
                if (versionableIds == null)
                {
                    return null;
                }

                if (versionableIds.Length == 0)
                {
                    return null;
                }
                monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.CREATING_CHANGESET, 100);

                CreateResultDTO createResult = FilesystemClient.DefaultInstance.CreateNewChangeSet(sandbox, repositoryUrl, workspaceItemId,
                    componentItemId, new SubProgressMonitor(monitor, 30));

                return FilesystemClient.DefaultInstance.CheckInVersionables(sandbox, repositoryUrl, workspaceItemId, componentItemId,
                    createResult.ChangeSetItemId, null, versionableIds, null, null, new SubProgressMonitor(monitor, 70));
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Checks out of sync flow targets and their containing components and calls reload 
        /// on them client specific reload is called
        /// </summary>
        public static void ReloadLoadedWorkspaces()
        {
            // Needs a current sandbox with a non-empty display name. Its top-level folders are
            // used to find which repositories must be logged in. The login helper is called with
            // createNewRepositoryConnection false, so nothing happens if none of the folders is
            // shared.
            if (SyncCache.Instance.CurrentSandbox == null)
                return;

            string sandboxpath = SyncCache.Instance.CurrentSandbox.DisplayName;

            if (String.IsNullOrEmpty(sandboxpath))
                return;
            IList<string> versionables = SandboxUtil.GetTopLevelFoldersInTheSandbox(sandboxpath);


            DoLoginOperation(sandboxpath, versionables, SCMUILibraryResources.RELOAD_OUTOFSYNC_RESOURCES,
                new ThreadStart(() =>
                {
                    ProgressMonitorDialog progressDialog = new ProgressMonitorDialog(null, SCMUILibraryResources.RELOAD_OUTOFSYNC_RESOURCES);
                    OperationRunner<object, object> runner = new OperationRunner<object, object>(progressDialog);
                    runner.IsBlocking = true;
                    runner.CanCancel = true;

                    // Keyed by workspace item id so a workspace reported twice is only offered for
                    // reload once.
                    Dictionary<string, WorkspaceWrapper> outOfSyncWorkspaces = new Dictionary<string, WorkspaceWrapper>();

                    runner.Run(
                        delegate(object inparm, IProgressMonitor monitor)
                        {
                            try
                            {
                                monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING_WORKSPACES_INFO, 100);
                                List<WorkspaceWrapper> workspaces = SyncCache.Instance.GetLoadedWorkspaces();
                                foreach (WorkspaceWrapper ws in workspaces)
                                {
                                    // Every loaded workspace is asked for out-of-sync items; one
                                    // with at least one out-of-sync share is recorded.
                                    VerifyInSyncResultDTO res = FilesystemClient.DefaultInstance.GetOutOfSyncItems(ws.RepositoryURL, ws.ItemId,
                                        null, false, new SubProgressMonitor(monitor, 100));
                                    if (res != null && res.OutOfSyncShares != null && res.OutOfSyncShares.Length > 0 && !outOfSyncWorkspaces.ContainsKey(ws.ItemId))
                                    {
                                        outOfSyncWorkspaces.Add(ws.ItemId, ws);
                                    }
                                }
                                return inparm;
                            }
                            finally
                            {
                                monitor.Done();
                            }
                        },
                        new object(),
                        delegate(object inparm, object outparm, bool isCancelled, Exception e)
                        {
                            if (isCancelled)
                                return;
                            if (e != null)
                            {
                                ExceptionHandler.HandleException(SCMUILibraryResources.RELOAD_OUTOFSYNC_RESOURCES, SCMUILibraryResources.ERROR_FETCHING_WORKSPACES_INFORMATION, e);
                                return;
                            }

                            if (outOfSyncWorkspaces.Count == 0)
                            {
                                // When nothing is out of sync, the message names a work area in
                                // Basic mode and a sandbox otherwise.
                                string goodMessage = ClientEnvironment.ModeOfOperation.Equals(ModeOfOperation.Basic) ?
                                    String.Format(SCMUILibraryResources.SandboxIsInSync, SCMUILibraryResources.WORK_AREA) :
                                    String.Format(SCMUILibraryResources.SandboxIsInSync, SCMUILibraryResources.SANDBOX);
                                MessageDialog.Info(SCMUILibraryResources.RELOAD_OUTOFSYNC_RESOURCES, goodMessage);
                            }
                            else
                            {
                                foreach (string wsItemId in outOfSyncWorkspaces.Keys)
                                {
                                    WorkspaceWrapper ws = outOfSyncWorkspaces[wsItemId];
                                    // Each out-of-sync workspace gets its own load wizard in
                                    // reload-out-of-sync mode, using the repository registered for
                                    // its URL.
                                    ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(ws.RepositoryURL);
                                    LoadWizardData loadData = new LoadWizardData(null, repo, ws.ItemId, null,
                                        LoadWizardData.LoadRepoOption.RELOAD_OUT_OF_SYNC);

                                    loadData.Show();
                                }
                            }
                        });
                }),
                false
                );

        }

        /// <summary>
        /// Decides whether accepting the incoming files could resolve any new unresolved conflict.
        /// The first pass matches by workspace, component and path hint. The second pass treats an
        /// accept on the same workspace and component as resolving conflicts whose share is a
        /// top-level folder. Example: an unresolved "p/a.txt" matches an incoming file with
        /// pathHint or newPathHint "p/a.txt" in the same workspace and component.
        /// </summary>
        public static bool DoesUnresolvedConflictWithIncoming(string sandbox, IEnumerable<UnresolvedFileSyncInfo> newUnresolvedFileSyncInfos,
            IEnumerable<IncomingFileSyncInformation> incomingFileSyncInfos, IProgressMonitor monitor)
        {
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.CHECKING_FOR_POTENTIAL_CONFLICTS, 100);

                // check if any of the ids of new unresolved conflict will be accepted
                // by the new incoming file sync info
                foreach (UnresolvedFileSyncInfo unresSyncInfo in newUnresolvedFileSyncInfos)
                {
                    foreach (IncomingFileSyncInformation fileSyncInfo in incomingFileSyncInfos)
                    {
                        // new incoming files will potentially resolve the unresolved dilemma
                        // only if they belong to the same workspace and component
                        if (unresSyncInfo.workspaceItemId.Equals(fileSyncInfo.wkspSyncDTO.WorkspaceItemId) &&
                            unresSyncInfo.
                            componentItemId.Equals(fileSyncInfo.compSyncDTO.ComponentItemId))
                        {
                            foreach (string pathHint in fileSyncInfo.pathHints)
                            {
                                if (!String.IsNullOrEmpty(pathHint) && pathHint.Equals(unresSyncInfo.path))
                                {
                                    return true;
                                }
                            }

                            foreach (string pathHint in fileSyncInfo.newPathHints)
                            {
                                if (!String.IsNullOrEmpty(pathHint) && pathHint.Equals(unresSyncInfo.path))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
                monitor.Worked(50);

                // check if any of the new unresolved conflict will be solved
                // by the new incoming file sync info. Accepting entire workspaces
                // (all incoming changesets for a given component) can potentially resolve
                // an unresolved conflict
                Dictionary<string, List<string>> wkspComponentMap = new Dictionary<string, List<string>>();
                foreach (IncomingFileSyncInformation fileSyncInfo in incomingFileSyncInfos)
                {
                    string wkspItemId = fileSyncInfo.wkspSyncDTO.WorkspaceItemId;
                    List<string> componentItemIds = null;
                    // Builds a map from workspace id to the distinct component ids that have
                    // incoming changes. A new list is stored only when its first component is
                    // added, so every stored list is non-empty.
                    if (wkspComponentMap.ContainsKey(wkspItemId))
                    {
                        componentItemIds = wkspComponentMap[wkspItemId];
                    }
                    else
                    {
                        componentItemIds = new List<string>();
                    }
                    if (!componentItemIds.Contains(fileSyncInfo.compSyncDTO.ComponentItemId))
                    {
                        componentItemIds.Add(fileSyncInfo.compSyncDTO.ComponentItemId);
                        wkspComponentMap[wkspItemId] = componentItemIds;
                    }
                }

                foreach (UnresolvedFileSyncInfo unresSyncInfo in newUnresolvedFileSyncInfos)
                {
                    // if the wksp, component are in the incoming file sync info,
                    // unresolved file becomes resolved
                    if (wkspComponentMap.ContainsKey(unresSyncInfo.workspaceItemId))
                    {
                        List<string> componentItemIds = wkspComponentMap[unresSyncInfo.workspaceItemId];
                        if (componentItemIds.Contains(unresSyncInfo.componentItemId))
                        {
                            // check if it under the child project or not.
                            // If unresolved conflict is under the child project, we are only
                            // going to do an accept on top level projects will solve that issue
                            // Otherwise we are done.
                            string fullPath = ResilientPath.Combine(unresSyncInfo.sandboxPath, unresSyncInfo.path);
                            // The unresolved file's full path is resolved to its owning share
                            // root, and the match only counts when that share is a top-level
                            // folder of the sandbox.
                            string ownerShare = SandboxUtil.GetShareRoot2(unresSyncInfo.sandboxPath, fullPath, new SubProgressMonitor(monitor, 5));
                            bool isTopLevelFolder = false;
                            bool isToplevel = SandboxUtil.IsTopLevelFolder(ownerShare, out isTopLevelFolder);
                            if (isToplevel)
                            {
                                if (isTopLevelFolder)
                                {
                                    // if it's unresolved at top level, any accept
                                    // on top level projects will solve the dilemma
                                    return true;
                                }
                            }
                        }
                    }
                }
                monitor.Worked(30);

                // new incoming files won't resolve the unresolved dilemma
                return false;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Like the other GetChangeSetComment overload, but the dialog also offers
        /// skip-and-continue. skipped reflects the dialog's skip state whatever the return value,
        /// and only a non-null Result returns true.
        /// </summary>
        public static bool GetChangeSetComment(DependencyObject parent, string oldComment, out string newComment, out bool skipped)
        {
            InputDialogWithSkipButton inputDialog = new InputDialogWithSkipButton(parent, 
                ScmUILibraryCommonMessages.EDIT_COMMENT_TITLE,
                ScmUILibraryCommonMessages.EDIT_COMMENT_MESSAGE,
                oldComment,
                UiUtilsCommonResources.SkipAndContinue);
            inputDialog.EnableMultiline();
            WPFUtil.ShowModalDialog(inputDialog);

            skipped = inputDialog.IsSkipped;

            newComment = null;

            if (inputDialog.Result != null)
            {
                newComment = inputDialog.Result;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Obtains the first comment of the very first outgoing changeset for all the specifies paths
        /// from all paths, find one changeset that has at least one comment not empty that is not version control or repo comment
        /// </summary>
        /// <param name="sandbox"></param>
        /// <param name="paths"></param>
        /// <param name="isSingleChangeset"></param>
        /// <param name="monitor"></param>
        /// <returns>the comment string or null if there is not a single changeset</returns>
        public static string GetCommentFromChangeset(string sandbox, IList<string> paths, out bool isSingleChangeset, IProgressMonitor monitor)
        {
            // Looks up active outgoing change set data for the paths, passing false as the extra
            // cache flag. If the first entry has a change set id, it returns that entry's comment
            // and sets isSingleChangeset only when exactly one entry came back. A multi-entry
            // answer still returns the first comment, and any other case returns null.
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING_CHANGESET_DETAILS_PROGRESS, 100);
                string[] versionables = GetVersionableIds(sandbox, paths, new SubProgressMonitor(monitor, 20));
                isSingleChangeset = false;

                OutgoingFileSyncInformation[] outgoingChangesInfo = null;
                SyncCache.Instance.GetActiveChangesetDataForOutgoingFiles(versionables, false, out outgoingChangesInfo, new SubProgressMonitor(monitor, 80));
                if (outgoingChangesInfo != null && outgoingChangesInfo.Length > 0 && outgoingChangesInfo[0] != null && !String.IsNullOrEmpty(outgoingChangesInfo[0].changesetId))
                {
                    if (outgoingChangesInfo.Length == 1)
                    {
                        isSingleChangeset = true;
                    }
                    return outgoingChangesInfo[0].changeSetComment;
                }
            }
            finally
            {
                monitor.Done();
            }
            return null;
        }
    }
}
