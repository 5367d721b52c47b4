/*
 * Delivers every outgoing change in a sandbox, starting from the top-level menu. A preflight step
 * checks that the given folders are shared and their repositories are logged in. A blocking,
 * cancellable background operation then fetches component, baseline, outgoing change-set and
 * unresolved-change data, and its completion callback asks the user about unresolved changes, a
 * change-set comment and work items. A second background operation writes the comment and work
 * items onto change sets that lack them, and only then is delivery handed to
 * GenericDeliverHandler. The worker and completion callbacks share results through captured local
 * variables, not through the operation's return value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.scm.ui.operationparms;
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.workitem.data;
using com.ibm.team.scm.workitem.handlers;
using com.ibm.team.scm.workitem.resources;
using com.ibm.team.workitem.ui.explorer.attributes;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.filesystem.common.exceptions;

namespace com.ibm.team.scm.workitem.util
{
    /// <summary>
    /// Util for deliver all from the top-level menu bar.
    /// </summary>
    public static class DeliverAllUtility
    {
        /// <summary>
        /// Delivery continues past this call only when at least one folder in sharedirArray is
        /// shared and every repository is logged in. If no folder is shared, the "nothing to
        /// deliver" message is shown instead.
        /// </summary>
        public static void DeliverAllChangesets(DependencyObject parent, string sandbox, string[] sharedirArray, DeliverScmPreferences deliverScmOptions, DeliverWorkItemPreferences deliverWorkItemOptions)
        {
            // ThreadStart is not Action, so these arguments bind to the Delegate-typed
            // PreOperationLogin overload. That overload invokes them with DynamicInvoke.
            PreOperationUtility.PreOperationLogin(parent, sandbox, sharedirArray, new System.Threading.ThreadStart(ShowNothingToDeliverMessage), 
                new System.Threading.ThreadStart(() => { DeliverAllChangesetsPostLogin(parent, sandbox, deliverScmOptions, deliverWorkItemOptions); }));
        }
        /// <summary>
        /// Each prompt in the completion callback can end the flow, in which case nothing is
        /// written and nothing is delivered.
        /// </summary>
        public static void DeliverAllChangesetsPostLogin(DependencyObject parent, string sandbox, DeliverScmPreferences deliverScmOptions, DeliverWorkItemPreferences deliverWorkItemOptions)
        {
            var progressDialog = new ProgressMonitorDialog(parent, ScmWorkItemLibraryResources.DeliverAll);
            var operationRunner = new OperationRunner<object, object>(progressDialog) { IsBlocking = true, CanCancel = true };

            // results of 'service call' op
            List<UnresolvedFileSyncInfo> newUnresolvedFileSyncInfos = null, existingUnresolvedFileSyncInfos = null;
            // These start as empty arrays so they hold a value before the worker runs; the out
            // arguments below replace them.
            var componentSyncInfos = new List<ComponentSyncInformation>().ToArray();
            var baselineSyncInfos = new List<BaselineSyncInformation>().ToArray();
            var outgoingFileSyncInfos = new List<OutgoingFileSyncInformation>().ToArray();

            operationRunner.Run(
                delegate(object inparm, IProgressMonitor monitor)
                {
                    try
                    {
                        // The 100 units are split as 10, 10, 40 and 20. The remaining 20 are
                        // settled by Done in the finally block.
                        monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWorkItemLibraryResources.FETCHING_CHANGES, 100);

                        // The worker returns only inparm, so these out results reach the
                        // completion callback through the captured locals.
                        SyncCache.Instance.GetComponentSyncInformation(sandbox, out componentSyncInfos,
                                                                       new SubProgressMonitor(monitor, 10));
                        SyncCache.Instance.GetOutgoingBaselineInformationForAllWorkspaces(sandbox, out baselineSyncInfos,
                                                                                          new SubProgressMonitor(monitor, 10));
                        SyncCache.Instance.GetOutgoingChangesetDataForAllWorkspaces(out outgoingFileSyncInfos,
                                                                                    new SubProgressMonitor(monitor, 40));
                        AcceptAllUtility.GetUnresolvedChanges(out newUnresolvedFileSyncInfos, out existingUnresolvedFileSyncInfos, 
                            new SubProgressMonitor(monitor, 20));
                        
                        return inparm;
                    }
                    finally
                    {
                        // Runs even if a fetch throws, so the progress monitor is closed; the
                        // exception then arrives in the completion callback as e.
                        monitor.Done();
                    }
                },
                new object(), // inparms
                delegate(object inparm, object outparm, bool isCancelled, Exception e)
                {
                    if (isCancelled) return;

                    if (e != null)
                    {
                        ExceptionHandler.Handle(ScmWorkItemLibraryResources.DELIVER_CHANGES_TITLE,
                            ScmWorkItemLibraryResources.DELIVER_CHANGES_ERROR, e);
                        return;
                    }
                    // If there are neither outgoing change sets nor outgoing baselines, the flow
                    // returns silently. For example, 0 change sets and 0 baselines ends here,
                    // while 0 change sets and 1 baseline continues.
                    if ((outgoingFileSyncInfos == null || outgoingFileSyncInfos.Length == 0) && 
                        (baselineSyncInfos == null || baselineSyncInfos.Length == 0))
                    {
                        // no changesets to be delivered
                        return;
                    }

                    // Existing unresolved changes are confirmed before new ones. Any dialog result
                    // other than OK cancels the whole deliver.
                    if (deliverScmOptions.CheckForExistingUnresolvedChanges && existingUnresolvedFileSyncInfos != null && existingUnresolvedFileSyncInfos.Count > 0)
                    {
                        var existingUnresolvedDialogOption = deliverScmOptions.ExistingUnresolvedChangesAction(existingUnresolvedFileSyncInfos);
                        if (!existingUnresolvedDialogOption.Equals(MessageBoxResult.OK))
                            return;
                    }

                    if (deliverScmOptions.CheckForNewUnresolvedChanges && newUnresolvedFileSyncInfos != null && newUnresolvedFileSyncInfos.Count > 0)
                    {
                        var newUnresolvedDialogOption = deliverScmOptions.NewUnresolvedChangesAction(newUnresolvedFileSyncInfos);

                        if (!newUnresolvedDialogOption.Equals(MessageBoxResult.OK))
                            return;
                    }

                    // Stays null unless the comment prompt runs. A null comment makes the
                    // association step leave comments untouched.
                    string changeSetComment = null;
                    if (ShouldAskForNewComment(outgoingFileSyncInfos))
                    {
                        var canceled = false;
                        // A cancelled comment prompt does not stop the deliver; only a failure
                        // that is not a cancel returns here.
                        var succeeded = FilesystemUtil.GetChangeSetComment(parent, string.Empty, out changeSetComment, out canceled);
                        if (!succeeded && !canceled) return;
                    }

                    WorkItemSummary[] associatedWorkItems = null;

                    if (ScmWorkItemUtil.ShouldAskForNewWorkItems(outgoingFileSyncInfos))
                    {
                        associatedWorkItems = ScmWorkItemUtil.GetNewWorkItemsForAssociation(
                            parent, outgoingFileSyncInfos, deliverWorkItemOptions, out var workItemCanceled);
                       
                        // Unlike the comment prompt, cancelling the work item prompt ends the
                        // deliver.
                        if (workItemCanceled) return;
                    }

                    AssociateWorkItemsAndDeliverAll(parent, sandbox, changeSetComment, associatedWorkItems, componentSyncInfos, outgoingFileSyncInfos, deliverScmOptions);
                });
        }

        /// <summary>
        /// Returns true when at least one outgoing change set has a null or empty comment, and
        /// false for a null collection. For example, comments "fix" and "" give true, while "fix"
        /// and "tidy" give false.
        /// </summary>
        private static bool ShouldAskForNewComment(IEnumerable<OutgoingFileSyncInformation> outgoingFileSyncInfos)
        {
            if (outgoingFileSyncInfos == null)
                return false;

            var askForNewCommentFilesExist = outgoingFileSyncInfos.Any(outgoingFileSyncInfo => string.IsNullOrEmpty(outgoingFileSyncInfo.changeSetComment));

            return askForNewCommentFilesExist;
        }

        /// <summary>
        /// Writes the chosen comment and work items, then starts the deliver from the completion
        /// callback only if that step raised no error and was not cancelled.
        /// </summary>
        private static void AssociateWorkItemsAndDeliverAll(DependencyObject parent, string sandbox, string changeSetComment, 
            WorkItemSummary[] workItems, IEnumerable<ComponentSyncInformation> componentSyncInfos, 
            IEnumerable<OutgoingFileSyncInformation> outgoingFileSyncInfos, DeliverScmPreferences deliverOptions)
        {
            var progressDialog = new ProgressMonitorDialog(parent, ScmWorkItemLibraryResources.DeliverAll);
            var operationRunner = new OperationRunner<object, object>(progressDialog) { IsBlocking = true, CanCancel = true };
            operationRunner.Run(
                delegate(object inparm, IProgressMonitor monitor)
                {
                    try
                    {
                        monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWorkItemLibraryResources.AssociatingWorkItemsInProgress, 100);

                        // One change set can land in both lists, since missing comments and
                        // missing work items are checked separately.
                        var needCommentInfos = new List<OutgoingFileSyncInformation>();
                        var needWorkItemInfos = new List<OutgoingFileSyncInformation>();

                        foreach (var outgoingInfo in outgoingFileSyncInfos)
                        {
                            if (string.IsNullOrEmpty(outgoingInfo.changeSetComment))
                                needCommentInfos.Add(outgoingInfo);

                            // A null work item array and an empty one both count as having no work
                            // items.
                            if (outgoingInfo.workItemInfos == null)
                                needWorkItemInfos.Add(outgoingInfo);
                            else if (outgoingInfo.workItemInfos.Length == 0)
                                needWorkItemInfos.Add(outgoingInfo);
                        }
                        // The comment goes only to change sets whose comment is empty, so existing
                        // comments are kept.
                        if (changeSetComment != null)
                            FilesystemUtil.SetChangesetComment(needCommentInfos.ToArray(), changeSetComment, new SubProgressMonitor(monitor, 30));

                        // A null workItems means the work item prompt was not shown, so
                        // associations are skipped.
                        if (workItems != null)
                            AssociateRemoveWorkItemUtility.AssociateWorkItems(new SubProgressMonitor(monitor, 70), needWorkItemInfos, workItems);

                        return inparm;
                    }
                    finally
                    {
                        monitor.Done();
                    }
                },
                new object(), // inparms
                delegate(object inparm, object outparm, bool isCancelled, Exception e)
                {
                    if (isCancelled) return;

                    if (e != null)
                    {
                        ExceptionHandler.HandleException(ScmWorkItemLibraryResources.DeliverAll, ScmWorkItemLibraryResources.ErrorAssociateWorkItem, e);
                        return;
                    }

                    // Only the component sync data is passed on; workspace, baseline and
                    // change-set arguments are null here.
                    RunDeliver(parent, sandbox, null, componentSyncInfos, null, null, deliverOptions);

                    return;
                });
        }


        /// <summary>
        /// Run deliver for all possible changes.
        /// </summary>
        private static void RunDeliver(DependencyObject parent, string sandbox,
            IEnumerable<WorkspaceSyncInformation> workspaceSyncInfos, IEnumerable<ComponentSyncInformation> componentSyncInfos,
            IEnumerable<BaselineSyncInformation> baselineSyncInfos, IEnumerable<OutgoingFileSyncInformation> outgoingChangesetInfos,
            DeliverScmPreferences deliverOptions)
        {
            var command =
                new GenericDeliverHandler(parent, sandbox, workspaceSyncInfos, componentSyncInfos, baselineSyncInfos, outgoingChangesetInfos, deliverOptions);
            // The handler is built and executed immediately on each call, with no state kept
            // between delivers.
            command.ExecuteCommandExplicitly(parent);
        }

        private static void ShowNothingToDeliverMessage()
        {
            // Passed to PreOperationLogin as the step that runs when none of the checked folders
            // is shared.
            MessageDialog.Info(ScmWorkItemLibraryResources.DELIVER_CHANGES_TITLE, ScmWorkItemLibraryResources.DELIVER_CHANGES_NOTHING_TO_DELIVER);
        }
    }
}
