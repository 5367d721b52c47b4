/*
 * Delivers a chosen set of files and can associate work items with them on the way. After a login
 * step, a background operation asks for outgoing change-set information on those files. Its
 * completion callback reports errors or an empty result. When running standalone and connected, it
 * may prompt for work items, and then passes the comment, work items and change sets to
 * CheckInDeliverUtility for the actual deliver.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.scm.ui.operationparms;
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.workitem.data;
using com.ibm.team.scm.workitem.resources;
using com.ibm.team.workitem.ui.explorer.attributes;
using System.Diagnostics;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.scm.workitem.util
{
    /// <summary>
    /// Deliver with association of work items for OSS. 
    /// </summary>
    public static class DeliverAndAssociateWorkItem
    {
        /// <summary>
        /// A null or empty sandbox, or a null file list, returns silently with no message.
        /// </summary>
        public static void DeliverWithProgress(string sandbox, IList<string> files, string checkInComment, DeliverScmPreferences deliverScmOptions, DeliverWorkItemPreferences deliverWorkItemOptions)
        {
            if (string.IsNullOrEmpty(sandbox) || files == null) return;

            // The list is copied into an array because the post-login step and the outgoing-change
            // query take string[].
            var filesArray = new string[files.Count];
            for (var i = 0; i < files.Count; i++)
                filesArray[i] = files[i];

            FilesystemUtil.DoLoginOperation(sandbox, files, ScmWorkItemLibraryResources.Deliver, new System.Threading.ThreadStart(() => { DeliverWithProgressPostLogin(sandbox, filesArray, checkInComment, deliverScmOptions, deliverWorkItemOptions); }), true);
        }
        /// <summary>
        /// Called from the login step; runs the change-set query without a parent window for the
        /// progress dialog.
        /// </summary>
        private static void DeliverWithProgressPostLogin(string sandbox, string[] files, string checkinComment, DeliverScmPreferences deliverOptions, DeliverWorkItemPreferences deliverWorkItemOptions)
        {
            RTCTrace.Msg(TraceLevel.Info, "DeliverWithProgress : Enter");
            var progressDialog = new ProgressMonitorDialog(null, ScmWorkItemLibraryResources.Deliver);
            var operationRunner = new OperationRunner<object, OutgoingFileSyncInformation[]>(progressDialog);
            // service call: request changeset information from server
            operationRunner.Run(
                delegate(object obj, IProgressMonitor monitor)
                {
                    try
                    {
                        monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWorkItemLibraryResources.DeliverInProgress, 10);

                        // The result becomes the operation output, so it reaches the completion
                        // callback as outgoingChangeSetInfo.
                        var outgoingChangeSetInfo = FilesystemUtil.GetOutgoingChangeSetInfo(
                            new SubProgressMonitor(monitor, 100), files, sandbox);
                        return outgoingChangeSetInfo;
                    }
                    finally
                    {
                        monitor.Done();
                    }
                }, null,
    // completion : open dialog with results
       delegate(object obj, OutgoingFileSyncInformation[] outgoingChangeSetInfo, bool isCancelled, Exception e)
       {
           if (isCancelled) return;

           if (e != null)
           {
               ExceptionHandler.Handle(ScmWorkItemLibraryResources.Deliver, ScmWorkItemLibraryResources.DeliverError, e);
               return;
           }

           // A null or zero-length result is traced and shown as "no outgoing" before returning.
           if (outgoingChangeSetInfo == null || outgoingChangeSetInfo.Length == 0)
           {
               RTCTrace.Msg(TraceLevel.Info, "DeliverAndAssociateWorkItem : Outgoing changeset information is empty");
               MessageDialog.Info(ScmWorkItemLibraryResources.Deliver, ScmWorkItemLibraryResources.DeliverNoOutgoing);
               return;
           }

           // Stays null when the work item prompt is skipped, which lets the deliver continue
           // without associations.
           WorkItemSummary[] associatedWorkItems = null;

           // possibly in RTC mode with a connection to the server
           if (ClientContext.Standalone == ClientEnvironment.ClientContext && ClientEnvironment.ModeOfOperation.Equals(ModeOfOperation.Connected) &&
               ScmWorkItemUtil.ShouldAskForNewWorkItems(outgoingChangeSetInfo))
           {
               associatedWorkItems = ScmWorkItemUtil.GetNewWorkItemsForAssociation(
                   null, outgoingChangeSetInfo, deliverWorkItemOptions, out bool canceled);

               // Cancelling the work item prompt abandons the whole deliver.
               if (canceled) return;
           }
           // The original checkinComment is forwarded unchanged along with any work items the user
           // picked.
           CheckInDeliverUtility.AddCommentWIAndDeliverWithProgress(sandbox, files, checkinComment, associatedWorkItems, outgoingChangeSetInfo, deliverOptions);

           return;
       });
        }
    }
}
