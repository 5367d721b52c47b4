/*
 * Drives the accept-all and accept-then-deliver-all commands. Each public entry point first goes
 * through PreOperationLogin. A post-login method then fetches incoming change sets and baselines
 * for all workspaces inside a blocking progress dialog. When the preferences ask for conflict
 * checks, it also fetches unresolved local changes. Its completion callback uses those results to
 * decide whether to stop, prompt the user or hand everything to AcceptChangeSetsHandler. For
 * accept-then-deliver, the deliver call is wrapped in an action that the handler runs only after a
 * successful accept, so the two steps run in that order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Threading;

using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.operationrunner;

using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.ui.handlers;

using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui.operationparms;
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.workitem.commands;
using com.ibm.team.scm.workitem.data;
using com.ibm.team.scm.workitem.handlers;
using com.ibm.team.scm.workitem.resources;

using com.ibm.team.workitem.common;
using IncomingBaselineInformation = com.ibm.team.filesystem.client.BaselineSyncInformation;

namespace com.ibm.team.scm.workitem.util {
    public static class AcceptAllChangeSetsUtility
    {
        /// <summary>
        /// PreOperationLogin gets two callbacks: one shows the nothing-to-accept message, and the
        /// other continues with AcceptAllChangeSetsPostLogin using the same arguments.
        /// </summary>
        public static void AcceptAll(string sandbox, string[] sharedirArray, 
            AcceptScmPreferences acceptScmPrefs) {
            PreOperationUtility.PreOperationLogin(sandbox, sharedirArray, () => {
                ShowNothingToAcceptMessage();
            }, () => {
                AcceptAllChangeSetsPostLogin(sandbox, sharedirArray, acceptScmPrefs);
            });
        }

        /// <summary>
        /// Accepts all incoming changes and, once the accept has succeeded, delivers all outgoing changes.
        /// </summary>
        /// <param name="sandbox"></param>
        /// <param name="sharedirArray"></param>
        /// <param name="deliverScmOptions"></param>
        /// <param name="deliverWorkItemOptions"></param>
        /// <param name="acceptScmPrefs"></param>
        public static void AcceptAllAndDeliverAll(string sandbox,
            string[] sharedirArray,
            DeliverScmPreferences deliverScmOptions,
            DeliverWorkItemPreferences deliverWorkItemOptions,
            AcceptScmPreferences acceptScmPrefs) {
            // Unlike AcceptAll, the first callback here shows the no-shared-items message. The
            // deliver-all call is wrapped in an action and handed to the post-login method, which
            // gives it to AcceptChangeSetsHandler as its follow-up. Delivery therefore starts only
            // from the handler's PostRun, after an accept that neither failed nor was cancelled.
            PreOperationUtility.PreOperationLogin(sandbox, sharedirArray, () => {
                ShowNoSharedItemsMessage();
            }, () => {
                AcceptAllAndDeliverAllChangeSetsPostLogin(
                    sandbox,
                    sharedirArray,
                    () => {
                        DeliverAllChangeSetsUtility.DeliverAllChangesets(sandbox,
                        sharedirArray, deliverScmOptions, deliverWorkItemOptions);
                    }, acceptScmPrefs);
            });
        }

        /// <summary>
        /// This will work in the process as:
        /// a. Fetch the incoming changesets.
        /// b. Get the list of New unresolved changes or the existing unresolved changes.
        /// c. Check for conflict among changes (only needed if the user has opted in)
        /// d. Show user the conflicting changes and let the user decide.
        /// e. Perform accept for the files.
        /// 
        /// </summary>
        /// <param name="sandbox"></param>
        /// <param name="shareDirArray"></param>
        /// <param name="acceptScmPrefs"></param>
        public static void AcceptAllChangeSetsPostLogin(string sandbox, string[] shareDirArray, 
            AcceptScmPreferences acceptScmPrefs) {
            // The dialog and its dispatcher are reused by the AcceptChangeSetsHandler created at
            // the end, which executes its command against this dialog.
            ProgressMonitorDialog dialog = new ProgressMonitorDialog(null, ScmWorkItemLibraryResources.ACCEPT_CHANGES);
            Dispatcher dispatcher = dialog.Dispatcher; //this dispatcher is the dispatcher of the other UI thread that dialog is running on
            OperationRunner<object, object> o = new OperationRunner<object, object>(dialog);
            o.IsBlocking = (true);
            o.CanCancel = (true);
            
            // The work delegate fills these locals and the completion delegate reads them. When
            // neither conflict preference is set, the unresolved lists stay null and the conflict
            // flag stays false, which is why later checks test for null.
            List<UnresolvedFileSyncInfo> newUnresolvedFileSyncInfos = null;
            List<UnresolvedFileSyncInfo> existingUnresolvedFileSyncInfos = null;
            IncomingFileSyncInformation[] incomingFileSyncInfos = null;
            IncomingBaselineInformation[] incomingBaselineInfos = null;
            bool doesUnresolvedConflictWithIncoming = false;

            o.Run(((inparm, monitor) => {
                try {
                    
                    // Of the 100 units, incoming change sets take 40, incoming baselines 30,
                    // unresolved changes 20 and the conflict test 10.
                    monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWorkItemLibraryResources.FETCHING_CHANGES,
                        100);

                    SyncCache.Instance.GetIncomingChangesetDataForAllWorkspaces(out incomingFileSyncInfos,
                        new SubProgressMonitor(monitor,40));
                    SyncCache.Instance.GetIncomingBaslineDataForAllWorkspaces(out incomingBaselineInfos,
                    new SubProgressMonitor(monitor, 30));

                    if (acceptScmPrefs.CheckForConflictWithExistingFiles || 
                        acceptScmPrefs.CheckForConflictWithNewFiles) {
                        GetUnresolvedChanges(out newUnresolvedFileSyncInfos, out existingUnresolvedFileSyncInfos, 
                            new SubProgressMonitor(monitor, 20));
                        // The conflict test compares only new unresolved files with incoming
                        // change sets. Baselines are not passed to it, which is why the new-files
                        // prompt below also fires whenever any baseline is incoming.
                        doesUnresolvedConflictWithIncoming = FilesystemUtil.DoesUnresolvedConflictWithIncoming(sandbox,
                             newUnresolvedFileSyncInfos, incomingFileSyncInfos, new SubProgressMonitor(monitor, 10));
                    }

                } finally {
                    monitor.Done();
                }
                return inparm;
            }), new object(),
             ((inparm, outparm, isCancelled, e) => {
                 if (isCancelled) {
                     return;
                 }
                 if (e != null) {
                     ExceptionHandler.HandleException(ScmWorkItemLibraryResources.ACCEPT_CHANGES, ScmWorkItemLibraryResources.ERROR_ACCEPTING_CHANGES, e);
                     return;
                 }

                 // A null change set array ends here even if baselines arrive; otherwise both must
                 // be empty to stop. For example, 0 change sets and 2 baselines make the condition
                 // false, so the accept goes ahead.
                 if (incomingFileSyncInfos == null || (incomingFileSyncInfos.Length == 0 && 
                    (incomingBaselineInfos == null || incomingBaselineInfos.Length == 0))) {
                     MessageDialog.Info(ScmWorkItemLibraryResources.ACCEPT_CHANGES,
                         ScmWorkItemLibraryResources.ACCEPT_CHANGES_NOTHING_TO_ACCEPT);
                     return;
                 }

                 // if select Display dialog for Existing
                 if (acceptScmPrefs.CheckForConflictWithExistingFiles) {
                     if (existingUnresolvedFileSyncInfos != null && existingUnresolvedFileSyncInfos.Count > 0) {
                         // The preference's callback decides, and any result other than OK cancels
                         // the whole accept.
                         System.Windows.MessageBoxResult result = acceptScmPrefs.ExistingUnresolvedChangesAction(
                             existingUnresolvedFileSyncInfos);
                        if (!result.Equals(System.Windows.MessageBoxResult.OK)) 
                             return;
                        
                     } 
                 }
                 // if select Display dialog for New Files
                 if (acceptScmPrefs.CheckForConflictWithNewFiles) {
                     // do not bother checking if no unresolved new files
                     if (newUnresolvedFileSyncInfos != null && newUnresolvedFileSyncInfos.Count > 0) {
                         // do not bother checking if no incoming changes
                         if (doesUnresolvedConflictWithIncoming || 
                             (incomingBaselineInfos != null && incomingBaselineInfos.Length > 0)) {
                             // Reached only when there are new unresolved files and either a
                             // conflict was found or baselines are incoming; a non-OK result
                             // cancels the accept.
                             System.Windows.MessageBoxResult result = acceptScmPrefs.NewUnresolvedChangesAction(
                                newUnresolvedFileSyncInfos);
                             if (!result.Equals(System.Windows.MessageBoxResult.OK))
                                 return;
                         }
                     }
                 }

                 // Create the Accept Handler object and invoke it's ExecuteCommandExplicitly method
                 AcceptChangeSetsHandler acceptChangeSetsHandler =
                     new AcceptChangeSetsHandler(dispatcher,sandbox, incomingFileSyncInfos, incomingBaselineInfos, null,
                         acceptScmPrefs);
                 // No follow-up action is passed, so the command ends with the accept; the handler
                 // builds the artifacts and runs the operation.
                 acceptChangeSetsHandler.ExecuteCommandExplicitly(dialog);
             }));
        }

        /// <summary>
        /// Performs the same fetch as AcceptAllChangeSetsPostLogin, but asks for confirmation
        /// before accepting and gives the handler the action to run after a successful accept.
        /// </summary>
        public static void AcceptAllAndDeliverAllChangeSetsPostLogin(string sandbox, string[] shareDirArray,
            System.Action action, AcceptScmPreferences acceptScmPrefs) {
            ProgressMonitorDialog dialog = new ProgressMonitorDialog(null, ScmWorkItemLibraryResources.ACCEPT_CHANGES);
            Dispatcher dispatcher = dialog.Dispatcher; //this dispatcher is the dispatcher of the other UI thread that dialog is running on
            OperationRunner<object, object> o = new OperationRunner<object, object>(dialog);
            o.IsBlocking = (true);
            o.CanCancel = (true);
            
            List<UnresolvedFileSyncInfo> newUnresolvedFileSyncInfos = null;
            List<UnresolvedFileSyncInfo> existingUnresolvedFileSyncInfos = null;
            IncomingFileSyncInformation[] incomingFileSyncInfos = null;
            IncomingBaselineInformation[] incomingBaselineInfos = null;
            bool doesUnresolvedConflictWithIncoming = false;
            o.Run(((inparm, monitor) => {
                try {
                    
                    monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWorkItemLibraryResources.FETCHING_CHANGES,
                        100);

                    SyncCache.Instance.GetIncomingChangesetDataForAllWorkspaces(out incomingFileSyncInfos,
                        new SubProgressMonitor(monitor, 40));
                    SyncCache.Instance.GetIncomingBaslineDataForAllWorkspaces(out incomingBaselineInfos,
                    new SubProgressMonitor(monitor, 30));

                    if (acceptScmPrefs.CheckForConflictWithExistingFiles ||
                        acceptScmPrefs.CheckForConflictWithNewFiles) {
                        // Here unresolved changes get 30 units instead of 20, alongside 40 for
                        // change sets, 30 for baselines and 10 for the conflict test.
                        GetUnresolvedChanges(out newUnresolvedFileSyncInfos, out existingUnresolvedFileSyncInfos,
                               new SubProgressMonitor(monitor, 30));
                        doesUnresolvedConflictWithIncoming = FilesystemUtil.DoesUnresolvedConflictWithIncoming(sandbox, 
                            newUnresolvedFileSyncInfos, incomingFileSyncInfos, new SubProgressMonitor(monitor, 10));
                    }

                } finally {
                    monitor.Done();
                }
                return inparm;
            }), new object(),
             ((inparm, outparm, isCancelled, e) => {
                 if (isCancelled) {
                     return;
                 }
                 if (e != null) {
                     ExceptionHandler.HandleException(ScmWorkItemLibraryResources.ACCEPT_CHANGES, ScmWorkItemLibraryResources.ERROR_ACCEPTING_CHANGES, e);
                     return;
                 }

                 System.Windows.MessageBoxResult messageBoxResult;

                 // Because && binds tighter than ||, the prompts run when either change sets or
                 // baselines are incoming. With nothing incoming, all prompts are skipped and the
                 // handler still runs, carrying the action.
                 if (incomingFileSyncInfos != null && incomingFileSyncInfos.Length > 0 || null != incomingBaselineInfos && incomingBaselineInfos.Length > 0) {
                     // The confirmation defaults to Cancel, and anything but OK ends the command
                     // without accepting or delivering.
                     messageBoxResult = MessageDialog.OkCancel(null,
                         ScmWorkItemLibraryResources.AcceptBeforeDeliverTitle,
                         ScmWorkItemLibraryResources.AcceptBeforeDeliverMessage, SystemIcons.Question,
                         System.Windows.MessageBoxResult.Cancel);
                     if (!messageBoxResult.Equals(System.Windows.MessageBoxResult.OK)) {
                         return;
                     }

                     // if select Display dialog for Existing
                     if (acceptScmPrefs.CheckForConflictWithExistingFiles) {
                         if (existingUnresolvedFileSyncInfos != null && existingUnresolvedFileSyncInfos.Count > 0) {
                             // This is the same existing-file prompt as in
                             // AcceptAllChangeSetsPostLogin; a non-OK answer also prevents the
                             // later deliver.
                             System.Windows.MessageBoxResult result = acceptScmPrefs.ExistingUnresolvedChangesAction(
                                    existingUnresolvedFileSyncInfos);
                             if (!result.Equals(System.Windows.MessageBoxResult.OK))
                                 return;

                         }
                     }
                     // if select Display dialog for New Files
                     if (acceptScmPrefs.CheckForConflictWithNewFiles) {
                         // do not bother checking if no unresolved new files
                         if (newUnresolvedFileSyncInfos != null && newUnresolvedFileSyncInfos.Count > 0) {
                             // do not bother checking if no incoming changes
                             if (doesUnresolvedConflictWithIncoming ||
                                 (incomingBaselineInfos != null && incomingBaselineInfos.Length > 0)) {
                                 // The new-file prompt appears under the same conditions as in the
                                 // accept-only flow.
                                 System.Windows.MessageBoxResult result = acceptScmPrefs.NewUnresolvedChangesAction(
                                    newUnresolvedFileSyncInfos);
                                 if (!result.Equals(System.Windows.MessageBoxResult.OK))
                                     return;
                             }
                         }
                     }
                 }

                 // Create the accept Handler object and invoke it's ExecuteCommandExplicitly method
                 AcceptChangeSetsHandler acceptChangeSetsHandler =
                     new AcceptChangeSetsHandler(dispatcher, sandbox, incomingFileSyncInfos, incomingBaselineInfos, action,
                         acceptScmPrefs);
                 // The handler's PostRun queues the deliver action on the dialog's dispatcher once
                 // the accept neither fails nor is cancelled.
                 acceptChangeSetsHandler.ExecuteCommandExplicitly(dialog);
             }));
        }

        /// <summary>
        /// Splits the unresolved local changes of loaded workspaces into added files and all
        /// others. Both lists are created before the fetch, so on return the caller gets empty
        /// lists if the cache yields null. For example, 3 unresolved items with one marked added
        /// give 1 new and 2 existing.
        /// </summary>
        internal static void GetUnresolvedChanges(out List<UnresolvedFileSyncInfo> newUnresolvedFileSyncInfos,
            out List<UnresolvedFileSyncInfo> existingUnresolvedFileSyncInfos, 
            IProgressMonitor monitor) {
            try {
                monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWorkItemLibraryResources.FETCHING_CHANGES,
                    100);

                newUnresolvedFileSyncInfos = new List<UnresolvedFileSyncInfo>();
               
                existingUnresolvedFileSyncInfos = new List<UnresolvedFileSyncInfo>();
                UnresolvedFileSyncInfo[] unresolvedFileSyncInfos;

                SyncCache.Instance.GetUnresolvedChangesDataForLoadedWorkspaces(out unresolvedFileSyncInfos,
                    new SubProgressMonitor(monitor, 30));
                if (unresolvedFileSyncInfos == null) {
                    return;
                }
                foreach (UnresolvedFileSyncInfo unresolved in unresolvedFileSyncInfos) {
                    if (unresolved.added) {
                        newUnresolvedFileSyncInfos.Add(unresolved);
                    } else {
                        existingUnresolvedFileSyncInfos.Add(unresolved);
                    }
                }
            } finally {
                // The monitor is finished on every path, including the early return for a null
                // result.
                monitor.Done();
            }
        }

        /// <summary>
        /// Shown through the first PreOperationLogin callback of AcceptAll.
        /// </summary>
        private static void ShowNothingToAcceptMessage() {
            MessageDialog.Info(ScmWorkItemLibraryResources.ACCEPT_CHANGES,
                   ScmWorkItemLibraryResources.ACCEPT_CHANGES_NOTHING_TO_ACCEPT);
        }

        /// <summary>
        /// Shown through the first PreOperationLogin callback of AcceptAllAndDeliverAll, under the
        /// deliver title.
        /// </summary>
        private static void ShowNoSharedItemsMessage() {
            MessageDialog.Info(ScmWorkItemLibraryResources.DELIVER_CHANGES_TITLE,
                        ScmWorkItemLibraryResources.NO_ITEMS_UNDER_SOURCE_CONTROL);
        }
    }
}
