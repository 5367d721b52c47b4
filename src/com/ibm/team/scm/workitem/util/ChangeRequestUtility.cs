/*
 * Three public entry points for a list of sandbox files share one path: open, associate and remove
 * change request. A login operation runs first, and its continuation opens a progress dialog. The
 * continuation then gathers the files' outgoing change sets on a blocking, cancellable runner and
 * passes them to a command handler. DoGetChangeSetWrappers does the gathering, turning each
 * outgoing change set and its linked work items into a ChangeSetWrapper. The handler runs only if
 * the run was not cancelled, raised no exception and returned at least one wrapper.
 */
using System.Windows;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.util;
using System;
using System.Collections.Generic;
using com.ibm.team.scm.workitem.resources;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.sync;

namespace com.ibm.team.scm.workitem.util
{
    /// <summary>
    /// All members are static and the class holds no fields, so each call builds its own dialog,
    /// runner and handler, and nothing carries over between calls.
    /// </summary>
    public class ChangeRequestUtility
    {

        // OpenCR

        public static void OpenCR(string sandbox, string sharedir, 
              IList<String> files)
        {

             // The post-login work goes in as a ThreadStart delegate, so OpenCRPostLogin runs only
             // when DoLoginOperation invokes it; the lambda captures this call's sandbox, sharedir
             // and files.
             FilesystemUtil.DoLoginOperation(sandbox, files, ScmWorkItemLibraryResources.OpenCR,
                 new System.Threading.ThreadStart(() => OpenCRPostLogin(sandbox, sharedir, files)),
                 true);
        }


        private static void OpenCRPostLogin(string sandbox, string sharedir, IList<String> files)
        {
            // The same dialog object serves three roles: the runner's progress viewer, the source
            // of the Dispatcher given to the handler, and the argument to
            // ExecuteCommandExplicitly.
            ProgressMonitorDialog viewer = new ProgressMonitorDialog(null, ScmWorkItemLibraryResources.OpenCR);
            OperationRunner<object, ChangeSetWrapper[]> runner = new OperationRunner<object, ChangeSetWrapper[]>(viewer);
            runner.IsBlocking = true;
            runner.CanCancel = true;
            // Run takes the work delegate, a null input and a completion callback; the callback
            // receives the work result, a cancellation flag and any exception.
            runner.Run(
                (nullObj, monitor) => DoGetChangeSetWrappers(sandbox, files, monitor),
                null,
                (nullObj, csWrappers, isCancelled, e) =>
                {
                    // Cancellation is checked before the exception, so a cancelled run returns
                    // without reporting an error even when e is set.
                    if (isCancelled)
                        return;

                    if (e != null)
                    {
                        ExceptionHandler.Handle(ScmWorkItemLibraryResources.OpenCR, ScmWorkItemLibraryResources.OpenCRError, e);
                        return;
                    }

                    // An empty array means no outgoing change sets were found for the given files,
                    // so the command is never started with nothing to act on.
                    if (csWrappers.Length == 0)
                    {
                        // no edited or deleted file to associate
                        return;
                    }

                    // The command comes from the current pending-changes commands provider at this
                    // moment, not from a value captured earlier.
                    OpenChangeRequestHandler handler = new OpenChangeRequestHandler(
                        viewer.Dispatcher, csWrappers,
                        FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.OpenChangeRequestCommand);
                // The handler receives the progress dialog as its view, so the command runs
                // against that dialog rather than a new window.
                handler.ExecuteCommandExplicitly(viewer);
                }
                );
        }

        // AssociateCR

        public static void AssociateCR(string sandbox, string sharedir,  IList<String> files)
        {
            // Same login-then-continue pattern as OpenCR, with the associate resource string as
            // the operation label.
            FilesystemUtil.DoLoginOperation(sandbox, files, ScmWorkItemLibraryResources.AssociateCR,
                new System.Threading.ThreadStart(() => AssociateCRPostLogin(sandbox, sharedir, files)),
                true);
        }

        private static void AssociateCRPostLogin(string sandbox, string sharedir, IList<String> files)
        {
            ProgressMonitorDialog viewer = new ProgressMonitorDialog(null, ScmWorkItemLibraryResources.AssociateCR);
            // The object initializer sets the same two flags as the separate assignments in the
            // open and remove paths.
            OperationRunner<object, ChangeSetWrapper[]> runner = new OperationRunner<object, ChangeSetWrapper[]>(viewer) { IsBlocking = true, CanCancel = true };
            runner.Run(
                (nullObj, monitor) => DoGetChangeSetWrappers(sandbox, files, monitor),
                null,
                (nullObj, csWrappers, isCancelled, e) =>
                {
                    if (isCancelled)
                        return;

                    if (e != null)
                    {
                        // The associate-specific error text is used here, so the message names the
                        // operation that failed.
                        ExceptionHandler.Handle(ScmWorkItemLibraryResources.AssociateCR, ScmWorkItemLibraryResources.AssociateCRError, e);
                        return;
                    }

                    if (csWrappers.Length == 0)
                    {
                        // no edited or deleted file to associate
                        return;
                    }

                    AssociateChangeRequestHandler handler = new AssociateChangeRequestHandler(
                        viewer.Dispatcher, csWrappers, 
                        FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.AssociateChangeRequestCommand);
                    handler.ExecuteCommandExplicitly(viewer);
                }
                );
        }

        // RemoveCR

        public static void RemoveCR(string sandbox, string sharedir,  IList<String> files)
        {
            // Same login-then-continue pattern, continuing with RemoveCRPostLogin.
            FilesystemUtil.DoLoginOperation(sandbox, files, ScmWorkItemLibraryResources.RemoveCR,
                new System.Threading.ThreadStart(() => RemoveCRPostLogin(sandbox, sharedir, files)),
                true);
        }

        private static void RemoveCRPostLogin(string sandbox, string sharedir, IList<String> files)
        {
            ProgressMonitorDialog viewer = new ProgressMonitorDialog(null, ScmWorkItemLibraryResources.RemoveCR);
            OperationRunner<object, ChangeSetWrapper[]> runner = new OperationRunner<object, ChangeSetWrapper[]>(viewer);
            runner.IsBlocking = true;
            runner.CanCancel = true;
            runner.Run(
                (nullObj, monitor) => DoGetChangeSetWrappers(sandbox, files, monitor),
                null,
                (nullObj, csWrappers, isCancelled, e) =>
                {
                    if (isCancelled)
                        return;

                    if (e != null)
                    {
                        ExceptionHandler.Handle(ScmWorkItemLibraryResources.RemoveCR, ScmWorkItemLibraryResources.RemoveCRError, e);
                        return;
                    }

                    if (csWrappers.Length == 0)
                    {
                        // no edited or deleted file to associate
                        return;
                    }

                    // The remove handler gets the same dispatcher, wrapper array and provider
                    // lookup as the other two paths and differs only in the command passed.
                    RemoveChangeRequestHandler handler = new RemoveChangeRequestHandler(
                        viewer.Dispatcher, csWrappers, 
                        FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.RemoveChangeRequestCommand);
                    handler.ExecuteCommandExplicitly(viewer);
                }
                );
        }

        /// <summary>
        /// Public, so it can also be called outside the login flow with any progress monitor; it
        /// returns one wrapper per outgoing change set.
        /// </summary>
        public static ChangeSetWrapper[] DoGetChangeSetWrappers(String sandbox, IList<String> files, IProgressMonitor monitor)
        {
            try
            {
                // The monitor returned by BeginWork replaces the parameter, so the later
                // SubProgressMonitor, the Worked calls and the Done in the finally block all act
                // on it.
                monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWorkItemLibraryResources.GetChangeSetInfo, 5);

                // all heavy network operations done in one call
                OutgoingFileSyncInformation[] outgoings = FilesystemUtil.GetOutgoingChangeSetInfo(new SubProgressMonitor(monitor, 80),
                    files, sandbox);
                // Wrappers are added in the order the outgoing entries are returned.
                List<ChangeSetWrapper> ret = new List<ChangeSetWrapper>();
                foreach (OutgoingFileSyncInformation outgoing in outgoings)
                {
                    List<WorkItemDataInChangeset> wis = new List<WorkItemDataInChangeset>();
                    // A null or empty work-item array leaves wis empty, and the wrapper is still
                    // built with that empty list.
                    if (outgoing.changeSetSyncDTO.WorkItems != null && outgoing.changeSetSyncDTO.WorkItems.Length > 0) {
                        foreach (WorkItemSyncDTO wi in outgoing.changeSetSyncDTO.WorkItems) {
                            WorkItemDataInChangeset tempInChangeSet =
                                new WorkItemDataInChangeset();
                            // The work item's Label becomes the Summary, and its Id and
                            // WorkItemItemId are copied unchanged.
                            tempInChangeSet.Summary = wi.Label;
                            tempInChangeSet.Id = wi.Id;
                            tempInChangeSet.WorkItemItemId = wi.WorkItemItemId;
                            wis.Add(tempInChangeSet);
                        }
                    }
                    // Arguments in order: repository URI, workspace id, component id and name,
                    // change set id and comment, author id and name, formatted last-change date,
                    // null, the PendingChanges context and the work-item list.
                    ChangeSetWrapper csWrapper = new ChangeSetWrapper(outgoing.sourceRepositoryURI, outgoing.wkspSyncDTO.WorkspaceItemId,
                        outgoing.compSyncDTO.ComponentItemId, outgoing.compSyncDTO.ComponentName, outgoing.changesetId, outgoing.changeSetComment,
                        outgoing.changeSetSyncDTO.AuthorContributorItemId,
                        outgoing.changeSetSyncDTO.AuthorContributorName,
                        outgoing.changeSetSyncDTO.LastChangeFormattedDate, null, WrapperContext.PendingChanges, wis);
                    ret.Add(csWrapper);
                    monitor.Worked(2);
                }
                return ret.ToArray();
            }
            finally
            {
                // Done runs on success and also when GetOutgoingChangeSetInfo or wrapper
                // construction throws; in that case the exception reaches the runner's completion
                // callback as e.
                monitor.Done();
            }
        }
    }
}
