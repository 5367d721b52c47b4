/*
 * Checks in files from a sandbox, optionally rewrites the comment and work item links of the
 * resulting change sets, and then starts delivery through DeliverVersionablesHandler. Each stage
 * runs in its own ProgressMonitorDialog through a blocking, cancellable OperationRunner, and the
 * next stage is started only from the previous stage's RunCompleted callback. Stages therefore run
 * strictly in order, and a cancel or error at any stage ends the chain without reaching delivery.
 * CheckInAndDeliver checks share properties and login first and then checks in each file
 * separately. CheckInToNewChangesetAndDeliver puts all files into one new change set with a
 * caller-supplied comment and work items. Both paths meet in a PostCheckInHandler overload and
 * then in AddCommentWIAndDeliverWithProgress.
 */
using com.ibm.team.scm.ui.operationparms;
using com.ibm.team.scm.ui.util;
using ChangeSetCheckinParms = com.ibm.team.scm.ui.operationparms.ChangeSetCheckinParms;
using com.ibm.team.scm.workitem.data;
using System;
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.changeset;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.ui.operationrunner;
using System.Windows;
using System.Windows.Threading;
using com.ibm.team.filesystem.common.exceptions;
using com.ibm.team.workitem.ui.explorer.attributes;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.client;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.workitem.handlers;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.scm.workitem.util
{
    public class CheckInDeliverUtility
    {
        /// <summary>
        /// First stage: reads the resource properties of sharedir inside the sandbox, and goes on
        /// to the check-in stage only if that path is shared and its repository is logged in;
        /// otherwise it returns quietly with no message from this code.
        /// </summary>
        public static void CheckInAndDeliver(string sandbox, string sharedir, IList<string> files, ChangeSetCheckinParms checkinOptions,
                                          DeliverScmPreferences deliverScmOptions, DeliverWorkItemPreferences deliverWorkItemOptions)
        {

            com.ibm.team.foundation.ui.operationrunner.ProgressMonitorDialog dialog = new com.ibm.team.foundation.ui.operationrunner.ProgressMonitorDialog(
                null, com.ibm.team.scm.workitem.resources.ScmWorkItemLibraryResources.CheckInDeliver);

            // The runner is typed by its argument and result, so the completion callback below
            // receives the ResourcePropertiesDTO produced by DoGetResourceProperties.
            var propertiesRunner = new OperationRunner<FilesystemUtil.GetResourcePropertiesArgs, ResourcePropertiesDTO>(dialog) {IsBlocking=true, CanCancel=true};
            
            propertiesRunner.Run(
                new OperationRunner<FilesystemUtil.GetResourcePropertiesArgs, ResourcePropertiesDTO>.RunWithProgress(FilesystemUtil.DoGetResourceProperties),
                new FilesystemUtil.GetResourcePropertiesArgs(sandbox, sharedir),
                new OperationRunner<FilesystemUtil.GetResourcePropertiesArgs, ResourcePropertiesDTO>.RunCompleted((args, properties, isCancelled, error) =>
                                                  {
                                                      // A cancelled property lookup stops the whole chain
                                                      // before anything is checked in.
                                                      if (isCancelled)
                                                          return;
                                                      if (error != null)
                                                      {
                                                          // An out-of-sync workspace gets its dedicated
                                                          // warning instead of the generic check-in/deliver
                                                          // error dialog.
                                                          if (error is WorkspaceOutofSyncException)
                                                              FilesystemUtil.WarnOutOfSyncWorkspaces(error as WorkspaceOutofSyncException);
                                                          else
                                                          com.ibm.team.foundation.ui.ExceptionHandler.Handle(com.ibm.team.scm.workitem.resources.ScmWorkItemLibraryResources.CheckInDeliver,
                                                              com.ibm.team.scm.workitem.resources.ScmWorkItemLibraryResources.CheckInDeliverError,
                                                              error);
                                                      }
                                                      else
                                                      {
                                                          // An unshared path ends the flow here without any
                                                          // message.
                                                          if (properties.Shared)
                                                          {
                                                              // The repository URL is looked up from the share's
                                                              // repository id, so the login check below applies to
                                                              // the repository that owns this share.
                                                              String uri = com.ibm.team.filesystem.client.FilesystemClient.DefaultInstance.GetRepositoryUrl(properties.Share.RepositoryId);
                                                              var repo = com.ibm.team.process.ui.authentication.RepositoryConnectionUtils.ValidateRepositoryConnection(Dispatcher.CurrentDispatcher, uri);
                                                              // The check-in stage starts only when the validated
                                                              // connection reports a logged-in state.
                                                              if (com.ibm.team.process.ui.authentication.CommonLoginUtils.IsRepoLoggedIn(repo))
                                                              {
                                                                  CheckInAndDeliverWithProgress(sandbox, sharedir, files, checkinOptions, deliverScmOptions, deliverWorkItemOptions);
                                                              }
                                                          }
                                                      }
                                                  }));
        }

        /// <summary>
        /// Checks in each path in files one call at a time, collects the ids of every committed
        /// change set, resolves them into outgoing change set information, and hands that to the
        /// PostCheckInHandler overload that may prompt for a comment and work items.
        /// </summary>
        internal static void CheckInAndDeliverWithProgress(string sandbox, string sharedir, 
                                               IList<string> files, ChangeSetCheckinParms checkinOptions,
                                               DeliverScmPreferences deliverScmOptions, DeliverWorkItemPreferences deliverWorkItemOptions)
        {
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "CheckInAndDeliverWithProgress : Enter");
            com.ibm.team.foundation.ui.operationrunner.ProgressMonitorDialog dialog = new ProgressMonitorDialog(
                null, com.ibm.team.scm.workitem.resources.ScmWorkItemLibraryResources.CheckInDeliver);

            var checkinRunner = new OperationRunner<Object, OutgoingFileSyncInformation[]> (dialog) {IsBlocking=true, CanCancel=true};
            
            checkinRunner.Run(
                new OperationRunner<Object, OutgoingFileSyncInformation[]>.RunWithProgress((obj, monitor)=>
                                              {
                                                  try {
                                                  // BeginWork returns the monitor that the rest of the
                                                  // lambda reports to, so the parameter is replaced
                                                  // and the finally block calls Done on that returned
                                                  // monitor.
                                                  monitor = ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.scm.workitem.resources.ScmWorkItemLibraryResources.CheckinInProgress, 50);
                                                  var client = FilesystemClient.DefaultInstance;
                                                  var changeSetsCommitted = new List<String>();
                                                  foreach (var relPath in files)
                                                  {
                                                      // Each path gets its own CheckInChanges call, so one
                                                      // path's result never affects another's.
                                                      var result = client.CheckInChanges(sandbox, relPath, new SubProgressMonitor(monitor,1));
                                                      // Cancelled results and results with a null commit
                                                      // list add nothing. For example, if the first path
                                                      // commits two change sets and the second is
                                                      // cancelled, the list holds two ids.
                                                      if (!result.Cancelled && result.ChangeSetsCommitted != null)
                                                          changeSetsCommitted.AddRange(result.ChangeSetsCommitted);
                                                      monitor.Worked(10);
                                                      // Cancellation is checked between files, so files
                                                      // checked in before the cancel stay checked in,
                                                      // because this code does not undo them.
                                                      ProgressMonitorUtil.CheckCancel(monitor);
                                                  }
                                                  
                                                 // All collected ids are resolved in one call. If no
                                                 // ids were collected, the returned value decides
                                                 // whether PostCheckInHandler stops on null or on
                                                 // empty.
                                                 return FilesystemUtil.GetOutgoingChangeSetInfoFromChangeSetIds(new SubProgressMonitor(monitor, 50), changeSetsCommitted.ToArray());
                                                  }
                                                  finally {
                                                      // Done runs in finally, so progress is closed even
                                                      // when a check-in throws or cancellation is raised.
                                                      monitor.Done();
                                                  }
                                              }), null,
                              new OperationRunner<Object, OutgoingFileSyncInformation[]>.RunCompleted((obj, outgoingChangeSetInfo, isCancelled, e)=> {
                                                      // After a cancel, no comment, work item or delivery
                                                      // step runs.
                                                      if (isCancelled)
                                                          return;

                                                    if (e != null)
                                                       {
                                                            com.ibm.team.foundation.ui.ExceptionHandler.Handle(com.ibm.team.scm.workitem.resources.ScmWorkItemLibraryResources.CheckInDeliver,
                                                          com.ibm.team.scm.workitem.resources.ScmWorkItemLibraryResources.CheckInDeliverError,
                                                          e);
                                                        return;
                                                    } 

                                                    // Passing checkinOptions selects the overload that
                                                    // can prompt the user before delivery.
                                                    PostCheckInHandler(sandbox, files, outgoingChangeSetInfo, checkinOptions, deliverScmOptions, deliverWorkItemOptions);
                                              }));
        }

        /// <summary>
        /// Overload for the new-change-set path: the comment and work items come from the caller,
        /// so nothing is prompted. A null newComment or workItemSummary makes
        /// AddCommentWIAndDeliverWithProgress skip that edit.
        /// </summary>
        private static void PostCheckInHandler(string sandbox, IList<string> files, OutgoingFileSyncInformation[] outgoingChangeSetInfo, String newComment, 
                                               WorkItemSummary[] workItemSummary, DeliverScmPreferences deliverScmOptions, DeliverWorkItemPreferences deliverWorkItemOptions)
        {
            // A null or empty result means there is no change set to edit or deliver, so the flow
            // ends after a trace message.
            if (outgoingChangeSetInfo == null)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "CheckInAndDeliverWithProgress : Outgoing changeset information is null");
                return;
            }
            if (outgoingChangeSetInfo.Length == 0)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "CheckInAndDeliverWithProgress : Outgoing changeset information is empty");
                return;
            }

            AddCommentWIAndDeliverWithProgress(sandbox, files, newComment, workItemSummary, outgoingChangeSetInfo, deliverScmOptions);
        }
        /// <summary>
        /// Overload for the per-file check-in path: it may ask the user for a new comment and for
        /// work items before delivery.
        /// </summary>
        private static void PostCheckInHandler(string sandbox, IList<string> files, OutgoingFileSyncInformation[] outgoingChangeSetInfo, 
                                               ChangeSetCheckinParms checkinOptions, DeliverScmPreferences deliverScmOptions, DeliverWorkItemPreferences deliverWorkItemOptions)
        {
            if (outgoingChangeSetInfo == null)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "CheckInAndDeliverWithProgress : Outgoing changeset information is null");
                return;
            }
            if (outgoingChangeSetInfo.Length == 0)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "CheckInAndDeliverWithProgress : Outgoing changeset information is empty");
                return;
            }

            // Null defaults mean that, outside a logged-in GUI session, no prompt runs and
            // AddCommentWIAndDeliverWithProgress skips both edits and goes straight to delivery.
            var comment = string.Empty;
            String newComment = null;
            WorkItemSummary[] workItems= null;
            
            // Prompts are shown only when the client is logged in and running in GUI mode.
            if (com.ibm.team.foundation.core.client.ClientEnvironment.ClientContext == ClientContext.LoggedIn &&
                (com.ibm.team.foundation.core.client.ClientEnvironment.ModeOfOperation).Equals(com.ibm.team.foundation.core.client.ModeOfOperation.GUI)
                )
            {
                // Only the first change set's comment seeds the prompt, even when several change
                // sets were committed; the edited comment is later applied to all of them.
                if (outgoingChangeSetInfo[0] != null)
                    comment = outgoingChangeSetInfo[0].changeSetComment;
                // Without AskForCheckinComment, newComment stays null and the existing comments
                // are kept.
                if (checkinOptions.AskForCheckinComment)
                    FilesystemUtil.GetChangeSetComment(comment, out newComment);
                if (ScmWorkItemUtil.ShouldAskForNewWorkItems(outgoingChangeSetInfo))
                {
                    Boolean updateCanceled;
                    workItems = ScmWorkItemUtil.GetNewWorkItemsForAssociation(null, outgoingChangeSetInfo, 
                        deliverWorkItemOptions, out updateCanceled);
                    // Cancelling the work item dialog abandons delivery, but the check-in has
                    // already happened and remains.
                    if (updateCanceled) // User cancelled
                        return;
                }
            }

            AddCommentWIAndDeliverWithProgress(sandbox, files, newComment, workItems, outgoingChangeSetInfo, deliverScmOptions);
        }

        ///
        /// performs set of operation on checkin changeset such as :
        /// 1. set the new changeset comment if non-null
        /// 2. modify the changeset associated work items if non-null
        /// 3. deliver the changesets
        ///
        public static void AddCommentWIAndDeliverWithProgress(string sandbox, IList<string> files, string changeSetComment,
            WorkItemSummary[] wiSummaryList, OutgoingFileSyncInformation[] outgoingChangeSetInfos, DeliverScmPreferences deliverOptions)
        {
            com.ibm.team.foundation.ui.operationrunner.ProgressMonitorDialog dialog = new com.ibm.team.foundation.ui.operationrunner.ProgressMonitorDialog(
                    null, com.ibm.team.scm.workitem.resources.ScmWorkItemLibraryResources.CheckInDeliver);

            var commentWIRunner = new OperationRunner<object, Object>(dialog) { IsBlocking = true, CanCancel = true };

            commentWIRunner.Run(
                new OperationRunner<object, Object>.RunWithProgress((obj, monitor) =>
                {
                    try
                    {
                        // The 100 units are split 50 to the comment edit and 50 to work item
                        // association. If only one edit runs, the other half is left unreported
                        // until Done.
                        monitor = ProgressMonitorUtil.BeginWork(monitor, 
                            com.ibm.team.scm.workitem.resources.ScmWorkItemLibraryResources.DeliverInProgress, 100);
                        
                        // Only null skips this step. An empty string would still be applied as the
                        // comment of every change set in outgoingChangeSetInfos.
                        if (changeSetComment != null)
                        {
                            monitor.Subtask = com.ibm.team.scm.workitem.resources.ScmWorkItemLibraryResources.EditingChangeSetCommentProgress;
                            FilesystemUtil.SetChangesetComment(outgoingChangeSetInfos, changeSetComment, 
                                new SubProgressMonitor(monitor, 50));
                        }
                        // Only null skips association. An empty array still calls
                        // AssociateWorkItems.
                        if (wiSummaryList != null)
                        {
                            monitor.Subtask = com.ibm.team.scm.workitem.resources.ScmWorkItemLibraryResources.AssociatingWorkItemsInProgress;
                            AssociateRemoveWorkItemUtility.AssociateWorkItems(
                                new SubProgressMonitor(monitor, 50), outgoingChangeSetInfos, wiSummaryList);
                        }                       
                        // The stage produces no value; the completion callback uses only the
                        // cancel and error state.
                        return null;
                    }
                    finally
                    {
                        monitor.Done();
                    }
                }), null,
                              new OperationRunner<object, Object>.RunCompleted((obj, obj1, isCancelled, e) =>
                              {
                                  // A cancel or error stops before delivery, while any comment or
                                  // association already applied stays in place.
                                  if (isCancelled)
                                      return;

                                  if (e != null)
                                  {
                                      com.ibm.team.foundation.ui.ExceptionHandler.Handle(com.ibm.team.scm.workitem.resources.ScmWorkItemLibraryResources.CheckInDeliver,
                                          com.ibm.team.scm.workitem.resources.ScmWorkItemLibraryResources.CheckInDeliverError,
                                          e);
                                      return;
                                  }
                                  // Work items are added to history only after both edits have
                                  // finished without error.
                                  ScmWorkItemUtil.AddWorkItemsToHistory(wiSummaryList);

                                  // Delivery is driven by the sandbox and file list, not by the
                                  // change set infos edited above.
                                  var handler = new DeliverVersionablesHandler(null, sandbox, files, deliverOptions);
                                  handler.ExecuteCommandExplicitly(null);
                              }));
        }

        /// <summary>
        /// Checks in all files into one new change set with an empty comment, and continues only if
        /// exactly one change set results. The caller's newComment and workItems are then applied
        /// without prompting, followed by delivery.
        /// </summary>
        public static void CheckInToNewChangesetAndDeliver(string sandbox, string sharedir,
                                               IList<string> files, string newComment, WorkItemSummary[] workItems,
                                               DeliverScmPreferences deliverScmOptions, DeliverWorkItemPreferences deliverWorkItemOptions)
        {
            var dialog = new ProgressMonitorDialog(null, com.ibm.team.scm.workitem.resources.ScmWorkItemLibraryResources.PushNewChanges);
            var checkinRunner = new OperationRunner<Object, OutgoingFileSyncInformation[]>(dialog) {IsBlocking=true, CanCancel=true};
            
            checkinRunner.Run(
                new OperationRunner<Object, OutgoingFileSyncInformation[]>.RunWithProgress((inparm, monitor)=>
                                              {
                                                  try {
                                                  monitor = ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.scm.workitem.resources.ScmWorkItemLibraryResources.CreatingNewChangeset, 100);
                                                  // Of the 100 units, 70 go to creating the change set
                                                  // and 20 to resolving it. The comment is passed
                                                  // empty because newComment is applied later.
                                                  var result = FilesystemUtil.CheckInChangesToNewChangeset(sandbox, files, string.Empty, new SubProgressMonitor(monitor, 70));
                                                  
                                                  // Only exactly one committed change set continues.
                                                  // For example, two committed ids fail the Length==1
                                                  // test, null is returned, and nothing is delivered.
                                                  if (!result.Cancelled && result.ChangeSetsCommitted != null && result.ChangeSetsCommitted.Length==1) {
                                                      var ocs = FilesystemUtil.GetOutgoingChangeSetInfoFromChangeSetIds(new SubProgressMonitor(monitor,20), result.ChangeSetsCommitted);
                                                      return ocs;
                                                  }
                                                 return null;
                                                  }
                                                  finally {
                                                      monitor.Done();
                                                  }
                                              }), new Object(),
                              new OperationRunner<Object, OutgoingFileSyncInformation[]>.RunCompleted((inparm, outgoingSyncInfo, isCancelled, e)=> {
                                                      if (isCancelled)
                                                          return;

                                                    if (e != null)
                                                       {
                                                            // This path reports errors through HandleException
                                                            // with the push-new-changes messages, unlike the
                                                            // Handle calls in the other stages.
                                                            com.ibm.team.foundation.ui.ExceptionHandler.HandleException(com.ibm.team.scm.workitem.resources.ScmWorkItemLibraryResources.PushNewChanges,
                                                          com.ibm.team.scm.workitem.resources.ScmWorkItemLibraryResources.PushNewChangesError,
                                                          e);
                                                        return;
                                                    }

                                                    // Null covers a cancelled check-in, no committed
                                                    // change set, or not exactly one change set, and in
                                                    // each case the flow ends without a message.
                                                    if (outgoingSyncInfo == null)
                                                    {
                                                        return;
                                                    }

                                                    // The seven-argument call selects the overload that
                                                    // uses newComment and workItems as given.
                                                    PostCheckInHandler(sandbox, files, outgoingSyncInfo, newComment, workItems, deliverScmOptions, deliverWorkItemOptions);
                                              }));
        }
    }
}
