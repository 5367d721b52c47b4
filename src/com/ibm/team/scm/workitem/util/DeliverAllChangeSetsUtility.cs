/*
 * Delivers every outgoing change set across all workspaces as a chain of steps, each of which
 * starts the next from its completion callback. DeliverAllChangesets logs in first, then
 * DeliverAllChangesetsPostLogin fetches outgoing and unresolved changes in a blocking, cancellable
 * progress dialog. Its completion callback checks the result, asks about unresolved changes and
 * collects a change set comment and optional work items. It then calls
 * AssociateWorkItemsAndDeliverAll, which applies the comment and work items in a second progress
 * run and finally starts the delivery handler. Cancellation, an error or a declined prompt returns
 * early at each step, so later steps never run.
 */
using com.ibm.team.scm.ui.operationparms;
using System.Collections.Generic;
using System.Windows;
using com.ibm.team.scm.ui;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm.workitem.handlers;
using com.ibm.team.filesystem.client;
using com.ibm.team.scm.ui.util;
using System.Windows.Threading;
using com.ibm.team.scm.workitem.data;
using com.ibm.team.workitem.ui.explorer.attributes;
using com.ibm.team.scm.workitem.resources;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.scm.workitem.util
{
    public static class DeliverAllChangeSetsUtility
    {
        public static void DeliverAllChangesets(string sandbox, string[] sharedirArray, DeliverScmPreferences deliverScmOptions, DeliverWorkItemPreferences deliverWorkItemOptions)
        {
            // The nothing-to-deliver message and the post-login step are both handed to
            // PreOperationLogin as callbacks; which of them runs, and when, is decided there.
            PreOperationUtility.PreOperationLogin(sandbox, sharedirArray,
                ShowNothingToDeliverMessage,
                () =>
                {
                    DeliverAllChangesetsPostLogin(sandbox, deliverScmOptions, deliverWorkItemOptions);
                });
        }

        public static void DeliverAllChangesetsPostLogin(string sandbox, DeliverScmPreferences deliverScmOptions, DeliverWorkItemPreferences deliverWorkItemOptions)
        {
            ProgressMonitorDialog viewer = new ProgressMonitorDialog(null, ScmWorkItemLibraryResources.DeliverAll);
            // CanCancel lets the user stop the fetch, and the cancel flag reaches the completion
            // delegate as isCancelled.
            OperationRunner<object, OutgoingFileSyncInformation[]> runner = new OperationRunner<object, OutgoingFileSyncInformation[]>(viewer) { IsBlocking = true, CanCancel = true };

            // These lists are filled by the work delegate and read by the completion delegate.
            // They stay null if the fetch fails before GetUnresolvedChanges runs, which is why
            // both later checks test for null.
            List<UnresolvedFileSyncInfo> newUnresolvedFileSyncInfos = null;
            List<UnresolvedFileSyncInfo> existingUnresolvedFileSyncInfos = null;

            runner.Run(
                delegate(object inparm, IProgressMonitor monitor)
                {
                    try
                    {
                        // The 100 work units are split between the two fetches: 70 for outgoing
                        // change sets and 30 for unresolved changes.
                        monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWorkItemLibraryResources.FETCHING_CHANGES, 100);

                        // Get changes.
                        OutgoingFileSyncInformation[] outgoingFileSyncInfos;

                        SyncCache.Instance.GetOutgoingChangesetDataForAllWorkspaces(out outgoingFileSyncInfos, new SubProgressMonitor(monitor, 70));
                        AcceptAllChangeSetsUtility.GetUnresolvedChanges(out newUnresolvedFileSyncInfos, out existingUnresolvedFileSyncInfos, new SubProgressMonitor(monitor, 30));
                        return outgoingFileSyncInfos;
                    }
                    finally
                    {
                        // Done runs in finally, so progress is closed even when a fetch throws.
                        monitor.Done();
                    }
                },
                new object(),
                delegate(object inparm, OutgoingFileSyncInformation[] outgoingFileSyncInfos, bool isCancelled, System.Exception e)
                {
                    // A cancelled fetch ends silently, with no message.
                    if (isCancelled)
                    {
                        return;
                    }

                    // A null result counts as a failure even without an exception, so e may be
                    // null when it reaches the handler.
                    if (e != null || outgoingFileSyncInfos == null)
                    {
                        ExceptionHandler.Handle(ScmWorkItemLibraryResources.DELIVER_CHANGES_TITLE, ScmWorkItemLibraryResources.DELIVER_CHANGES_ERROR, e);
                        return;
                    }

                    // An empty array means there is nothing outgoing, which gets the same message
                    // used at login.
                    if (outgoingFileSyncInfos.Length == 0)
                    {
                        ShowNothingToDeliverMessage();
                        return;
                    }

                    // The prompt comes from the preferences object. Only an OK result lets
                    // delivery go on, and any other button stops it. The same rule applies to new
                    // unresolved changes below.
                    if (deliverScmOptions.CheckForExistingUnresolvedChanges == true)
                    {
                        if (existingUnresolvedFileSyncInfos != null && existingUnresolvedFileSyncInfos.Count > 0)
                        {
                            MessageBoxResult result = deliverScmOptions.ExistingUnresolvedChangesAction(existingUnresolvedFileSyncInfos);
                            if (!result.Equals(MessageBoxResult.OK))
                            {
                                return;
                            }
                        }
                    }

                    if (deliverScmOptions.CheckForNewUnresolvedChanges == true)
                    {
                        if (newUnresolvedFileSyncInfos != null && newUnresolvedFileSyncInfos.Count > 0)
                        {
                            MessageBoxResult result = deliverScmOptions.NewUnresolvedChangesAction(newUnresolvedFileSyncInfos);
                            if (!result.Equals(MessageBoxResult.OK))
                            {
                                return;
                            }
                        }
                    }

                    string changeSetComment;
                    bool close;
                    // The flow stops only when both flags are false. For example, bContinue false
                    // with close true still continues.
                    bool bContinue = FilesystemUtil.GetChangeSetComment(null, string.Empty, out changeSetComment, out close);

                    if (!bContinue && !close)
                    {
                        return;
                    }

                    WorkItemSummary[] workItemSummaries = null;
                    // When no work items are asked for, workItemSummaries stays null and the
                    // association step is skipped later.
                    if (ScmWorkItemUtil.ShouldAskForNewWorkItems(outgoingFileSyncInfos))
                    {
                        bool cancelled;
                        workItemSummaries = ScmWorkItemUtil.GetNewWorkItemsForAssociation(null, outgoingFileSyncInfos, deliverWorkItemOptions, out cancelled);

                        if (cancelled)
                        {
                            return;
                        }
                    }

                    AssociateWorkItemsAndDeliverAll(sandbox, changeSetComment, workItemSummaries, outgoingFileSyncInfos, deliverScmOptions);
                }
                );
        }

        private static void AssociateWorkItemsAndDeliverAll(string sandbox, string changeSetComment, WorkItemSummary[] workItems,
            OutgoingFileSyncInformation[] outgoingFileSyncInfos, DeliverScmPreferences deliverOptions)
        {
            // This second dialog is also passed to the delivery handler once association finishes.
            ProgressMonitorDialog viewer = new ProgressMonitorDialog(null, ScmWorkItemLibraryResources.DeliverAll);
            OperationRunner<object, object> runner = new OperationRunner<object, object>(viewer) { IsBlocking = true, CanCancel = true };

            runner.Run(delegate(object inparm, IProgressMonitor monitor)
            {
                try
                {
                    monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWorkItemLibraryResources.AssociatingWorkItemsInProgress, 100);

                    // A null comment or null work items skips that step. Its share of the 100
                    // units is then never worked, but Done still closes the monitor.
                    if (changeSetComment != null)
                    {
                        FilesystemUtil.SetChangesetComment(outgoingFileSyncInfos, changeSetComment, new SubProgressMonitor(monitor, 30));
                    }

                    if (workItems != null)
                    {
                        AssociateRemoveWorkItemUtility.AssociateWorkItems(new SubProgressMonitor(monitor, 70), outgoingFileSyncInfos, workItems);
                    }
                }
                finally
                {
                    monitor.Done();
                }

                // The input object is returned unchanged; the completion delegate does not use the
                // result.
                return inparm;
            },
            new object(),
             delegate(object inparm, object outparm, bool isCancelled, System.Exception e)
             {
                 if (isCancelled)
                 {
                     return;
                 }

                 if (e != null)
                 {
                     // Association errors go through HandleException with their own message, and
                     // no delivery is attempted.
                     ExceptionHandler.HandleException(ScmWorkItemLibraryResources.DeliverAll, ScmWorkItemLibraryResources.ErrorAssociateWorkItem, e);
                     return;
                 }

                 // Delivery starts only after the comment and work-item association have finished
                 // without cancellation or error.
                 new DeliverChangesetsHandler(sandbox, outgoingFileSyncInfos, deliverOptions).ExecuteCommandExplicitly(viewer);
             }
            );
        }

        /// <summary>
        /// Used both as the login callback and when the fetch finds no outgoing change sets.
        /// </summary>
        private static void ShowNothingToDeliverMessage()
        {
            com.ibm.team.foundation.ui.MessageDialog.Info(com.ibm.team.scm.workitem.resources.ScmWorkItemLibraryResources.DELIVER_CHANGES_TITLE,
                                          com.ibm.team.scm.workitem.resources.ScmWorkItemLibraryResources.DELIVER_CHANGES_NOTHING_TO_DELIVER);
        }
    }
}
