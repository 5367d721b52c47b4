/*
 * Both public entry points hand PreOperationUtility.PreOperationLogin a message callback and a
 * continuation, and each continuation calls AcceptAllAndDeliverAllPostLogin. That method runs a
 * blocking, cancellable operation that gathers component, incoming change set and incoming
 * baseline data and, if the preferences ask for it, the local unresolved changes. Its completion
 * delegate reads those results through captured locals, asks the user for the confirmations that
 * apply, and then runs GenericAcceptHandler on the same progress dialog. The optional
 * deliverAction travels with the handler, so a deliver can follow the accept.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.scm.ui.operationparms;
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.workitem.data;
using com.ibm.team.scm.workitem.handlers;
using com.ibm.team.scm.workitem.resources;
using SystemIcons = System.Drawing.SystemIcons;
using Window = System.Windows.Window;
using System.Windows;

namespace com.ibm.team.scm.workitem.util
{
    public static class AcceptAllUtility
    {
        /// <summary>
        /// This method will do login if needed, then fire off appropriate handler or display an error if nothing to accept
        /// </summary>
        public static void AcceptAll(DependencyObject parent, string sandbox, string[] sharedirArray, AcceptScmPreferences acceptScmPrefs)
        {
            // AcceptAll passes a null deliverAction, so no deliver follows the accept and the
            // accept-before-deliver confirmation is never shown.
            PreOperationUtility.PreOperationLogin(parent, sandbox, sharedirArray, 
                // if there's nothing to accept, show an appropriate message box
                ShowNothingToAcceptMessage,
                delegate
                {
                    AcceptAllAndDeliverAllPostLogin(parent, sandbox, /* deliverAction */ null, acceptScmPrefs);
                });
        }



        /// <summary>
        /// This method will do login if needed, then fire off appropriate handler or display an error if nothing to deliver or accept
        /// </summary>
        public static void AcceptAllAndDeliverAll(DependencyObject parent, string sandbox, string[] sharedirArray, DeliverScmPreferences deliverScmOptions, DeliverWorkItemPreferences deliverWorkItemOptions, AcceptScmPreferences acceptScmPrefs)
        {
            // this action will be taken after accept is completed
            Action deliverAction = delegate {
                // The closure captures the caller's sandbox, share directories and deliver
                // preferences. It is handed to GenericAcceptHandler instead of being called here.
                DeliverAllUtility.DeliverAllChangesets(parent, sandbox, sharedirArray, deliverScmOptions, deliverWorkItemOptions);
            };
            PreOperationUtility.PreOperationLogin(parent, sandbox, sharedirArray, 
                // if there's nothing under source control, show an appropriate message box
                ShowNoSharedItemsMessage,
                delegate
                {
                    AcceptAllAndDeliverAllPostLogin(parent, sandbox, deliverAction, acceptScmPrefs);
                });
        }

        /// <summary>
        /// This method is called after login has succeded; It will do the accept and deliver
        /// </summary>
        private static void AcceptAllAndDeliverAllPostLogin(DependencyObject parent, string sandbox, Action deliverAction, AcceptScmPreferences acceptScmPrefs)
        {
            // handle possible unresolved conflicts
            ProgressMonitorDialog dialog = new ProgressMonitorDialog(parent, ScmWorkItemLibraryResources.ACCEPT_CHANGES);
            // The same dialog is passed to the handler after the fetch finishes, so both phases
            // report progress in one window.
            OperationRunner<object, object> runner = new OperationRunner<object, object>(dialog) { IsBlocking = true, CanCancel = true };
            // These stay null unless a conflict-check preference is on, which is why every later
            // use checks for null.
            List<UnresolvedFileSyncInfo> newUnresolvedFileSyncInfos = null;
            List<UnresolvedFileSyncInfo> existingUnresolvedFileSyncInfos = null;
            // The arrays start empty because the completion delegate reads these captured locals,
            // and C# requires them to be definitely assigned before the lambdas are created.
            ComponentSyncInformation[] componentSyncInfos = new List<ComponentSyncInformation>().ToArray();
            BaselineSyncInformation[] incomingBaselineInfos = new List<BaselineSyncInformation>().ToArray();
            IncomingFileSyncInformation[] incomingFileSyncInfos = new List<IncomingFileSyncInformation>().ToArray();
            bool doesUnresolvedConflictWithIncoming = false;
            runner.Run(delegate(object inparm, IProgressMonitor monitor)
            {
                try
                {
                    // The work is split 10 + 30 + 20 units, plus 30 + 10 when conflict checks run,
                    // for 100 in total; without those checks the monitor reaches only 60 of its
                    // 100 units.
                    monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWorkItemLibraryResources.FETCHING_CHANGES, 100);
                    // Fetch the Component Name Information
                    SyncCache.Instance.GetComponentSyncInformation(sandbox, out componentSyncInfos, new SubProgressMonitor(monitor, 10));
                    SyncCache.Instance.GetIncomingChangesetDataForAllWorkspaces(out incomingFileSyncInfos, new SubProgressMonitor(monitor, 30));
                    SyncCache.Instance.GetIncomingBaslineDataForAllWorkspaces(out incomingBaselineInfos, new SubProgressMonitor(monitor, 20));
                    // The unresolved-change scan runs if either check is enabled, even though each
                    // later prompt tests its own flag.
                    if (acceptScmPrefs.CheckForConflictWithExistingFiles
                        || acceptScmPrefs.CheckForConflictWithNewFiles)
                    {
                        GetUnresolvedChanges(out newUnresolvedFileSyncInfos, out existingUnresolvedFileSyncInfos, new SubProgressMonitor(monitor, 30));
                        // Only the new (added) unresolved files are tested against the incoming
                        // file changes; existing ones are not.
                        doesUnresolvedConflictWithIncoming = FilesystemUtil.DoesUnresolvedConflictWithIncoming(sandbox, newUnresolvedFileSyncInfos, incomingFileSyncInfos, new SubProgressMonitor(monitor, 10));
                    }
                }
                finally
                {
                    // Done runs in finally, so the monitor is closed even when a fetch throws and
                    // the error branch is taken.
                    monitor.Done();
                }
                return inparm;
            }, new object(),
            delegate(object inparm, object outparm, bool isCancelled, Exception e)
            {
                // On cancel nothing is shown and the accept handler never runs.
                if (isCancelled)
                {
                    return;
                }
                else if (e != null)
                {
                    ExceptionHandler.HandleException(ScmWorkItemLibraryResources.ACCEPT_CHANGES, ScmWorkItemLibraryResources.ERROR_ACCEPTING_CHANGES, e);
                }
                else {

                    // Each prompt below stops the whole flow on any result other than OK; no
                    // handler is run and no deliver happens.
                    MessageBoxResult result;

                    // ask first if they want to accept changes if:
                    if ((incomingFileSyncInfos != null && incomingFileSyncInfos.Length > 0)
                        || (incomingBaselineInfos != null && incomingBaselineInfos.Length > 0))
                    {
                        // if they're about to accept before deliver, warn them first
                        if (deliverAction != null)
                        {
                            // The dialog defaults to Cancel, so dismissing it aborts both the
                            // accept and the later deliver.
                            result = MessageDialog.OkCancel(
                                null,
                                ScmWorkItemLibraryResources.AcceptBeforeDeliverTitle,
                                ScmWorkItemLibraryResources.AcceptBeforeDeliverMessage,
                                SystemIcons.Question,
                                MessageBoxResult.Cancel);
                            if (!result.Equals(MessageBoxResult.OK))
                            {
                                return;
                            }
                        }
                        if (acceptScmPrefs.CheckForConflictWithExistingFiles && existingUnresolvedFileSyncInfos != null && existingUnresolvedFileSyncInfos.Count > 0)
                        {
                            // The preference supplies the callback that shows the existing
                            // unresolved changes and returns the user's choice.
                            result = acceptScmPrefs.ExistingUnresolvedChangesAction.Invoke(existingUnresolvedFileSyncInfos);
                            if (!result.Equals(MessageBoxResult.OK))
                            {
                                return;
                            }
                        }
                        if (acceptScmPrefs.CheckForConflictWithNewFiles && newUnresolvedFileSyncInfos != null && newUnresolvedFileSyncInfos.Count > 0)
                        {
                            // New unresolved files are raised only if they overlap the incoming
                            // file changes or if any baseline is incoming. For example, with two
                            // added files, no incoming baselines and no overlap, no prompt is
                            // shown.
                            if (doesUnresolvedConflictWithIncoming || (incomingBaselineInfos != null && incomingBaselineInfos.Length > 0))
                            {
                                result = acceptScmPrefs.NewUnresolvedChangesAction.Invoke(newUnresolvedFileSyncInfos);
                                if (!result.Equals(MessageBoxResult.OK))
                                {
                                    return;
                                }
                            }
                        }
                    }
                    // Only the sandbox, the component data, deliverAction and the preferences are
                    // passed on; the other slots are null.
                    GenericAcceptHandler handler = new GenericAcceptHandler(parent, sandbox, null, componentSyncInfos, null, null, deliverAction, acceptScmPrefs);
                    handler.ExecuteCommandExplicitly(dialog);
                }
            });
        }

        /// <summary>
        /// The results are split by each change's added flag: added files go to the new list and
        /// all others to the existing list.
        /// </summary>
        internal static void GetUnresolvedChanges(out List<UnresolvedFileSyncInfo> newUnresolvedFileSyncInfos, out List<UnresolvedFileSyncInfo> existingUnresolvedFileSyncInfos, IProgressMonitor monitor)
        {
            try
            {
                // Both lists are allocated before the fetch, so callers get empty lists rather
                // than null when there are no changes.
                monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWorkItemLibraryResources.FETCHING_CHANGES, 100);
                newUnresolvedFileSyncInfos = new List<UnresolvedFileSyncInfo>();
                existingUnresolvedFileSyncInfos = new List<UnresolvedFileSyncInfo>();
                UnresolvedFileSyncInfo[] changes;
                SyncCache.Instance.GetUnresolvedChangesDataForLoadedWorkspaces(out changes, new SubProgressMonitor(monitor, 30));
                // A null result from the cache returns the two empty lists; the finally block
                // still closes the monitor.
                if (changes == null) return;

                foreach (UnresolvedFileSyncInfo change in changes)
                {
                    if (change.added)
                    {
                        newUnresolvedFileSyncInfos.Add(change);
                    }
                    else
                    {
                        existingUnresolvedFileSyncInfos.Add(change);
                    }
                }
            }
            finally
            {
                // Only 30 of the 100 units are ever reported before Done is called here.
                monitor.Done();
            }
        }

        private static void ShowNothingToAcceptMessage()
        {
            MessageDialog.Info(ScmWorkItemLibraryResources.ACCEPT_CHANGES, ScmWorkItemLibraryResources.ACCEPT_CHANGES_NOTHING_TO_ACCEPT);
        }

        private static void ShowNoSharedItemsMessage()
        {
            MessageDialog.Info(ScmWorkItemLibraryResources.DELIVER_CHANGES_TITLE, ScmWorkItemLibraryResources.NO_ITEMS_UNDER_SOURCE_CONTROL);
        }
    }
}
