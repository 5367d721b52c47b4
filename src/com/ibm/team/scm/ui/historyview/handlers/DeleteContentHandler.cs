/*
 * Deletes the stored content of one file state after the user confirms, and handles the server
 * refusing because other items still claim that content. PerformExecute asks for confirmation,
 * remembers the sender and event args, and lets the base class run the DeleteContentOperation that
 * CreateOperation builds. When the run fails with a TeamRepositoryException carrying claimer data,
 * RunCompleted lists the claiming paths. On Yes, it sets forceDelete and executes again, so the
 * next operation forces the delete. TestHandler drives the same completion path synchronously,
 * with dialogs and the view refresh suppressed.
 */
using System.Collections.Generic;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.scm.ui.historyview.view;
using System;
using System.Drawing;
using System.Web;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.json;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.scm.ui.historyview.commands;
using com.ibm.team.RTC.NET.diagnostic;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository;

namespace com.ibm.team.scm.ui.historyview.handlers
{
    public class DeleteContentHandler : OperationCommandHandler
    {
        private readonly HistoryView historyView;
        private readonly FileItemWrapper fileItem;
        private readonly string fileStateId;

        /// <summary>
        /// Nothing resets this once it is true, so every later execution of this handler also
        /// creates forcing operations.
        /// </summary>
        private bool forceDelete;
        /// <summary>
        /// Recorded by PerformExecute so that RunCompleted can repeat the command with the same
        /// arguments after the user agrees to force the delete.
        /// </summary>
        private object lastSender;
        private ExecutedRoutedEventArgs lastEventArgs;

        /// <summary>
        /// Set only by TestHandler. While true, RunCompleted stores the claimer paths in Claimers
        /// instead of showing a dialog, and skips refreshing the view.
        /// </summary>
        private bool isTestContext;

        private List<string> Claimers;

        public DeleteContentHandler(HistoryView historyView, FileItemWrapper fileItem, string stateId)
            : base(historyView, HistoryCommands.DeleteContent)
        {
            this.historyView = historyView;
            this.fileItem = fileItem;
            fileStateId = stateId;
        }

        /// <summary>
        /// Cancelled runs and errors without claimers go to the base handling. Success, or a
        /// claimer prompt that does not lead to a retry, ends by refreshing the change-set history.
        /// </summary>
        protected override void RunCompleted(AbstractOperation operation, bool result, bool cancelled, Exception error) {
            if (cancelled) {
                base.RunCompleted(operation, result, cancelled, error);
                return;
            }
            if (error != null) {
                bool shown = false;
                if (error is TeamRepositoryException) {
                    TeamRepositoryException tre = error as TeamRepositoryException;
                    MultipleClaimerData data = ParseExceptionForClaimers(tre.ErrorData as JSONObject);
                    // Claimer data whose list is empty after filtering is handled like any other
                    // error.
                    if (data != null && data.Claimers.Count > 0) {
                        if (isTestContext) {
                            Claimers = data.Claimers;
                            return;
                        }
                        DetailedMultipleMessageDialog dmmd = new DetailedMultipleMessageDialog(ParentControl,
                                                                                            ScmUIHistoryViewResources.MultipleReferenceExceptionDialogTitle,
                                                                                            ScmUIHistoryViewResources.MultipleReferenceExceptionErrorMessage,
                                                                                            data.Claimers.ToArray(),
                                                                                            SystemIcons.Warning,
                                                                                            BasicMessageDialog.Yes_No,
                                                                                            MessageBoxResult.No);
                        WPFUtil.ShowModalDialog(dmmd);
                        shown = true;
                        // The !forceDelete check means only the first claimer prompt can trigger a
                        // retry. The retry goes back through PerformExecute, so the delete
                        // confirmation is shown again before the forced operation runs.
                        if (dmmd.Result == MessageBoxResult.Yes && !forceDelete) {
                            forceDelete = true;
                            PerformExecute(lastSender, lastEventArgs);
                            return;
                        }
                    }
                }
                if (!shown) {
                    base.RunCompleted(operation, result, cancelled, error);
                    return;
                }
            }
            if (isTestContext) {
                return;
            }
            historyView.RefreshChangeSetHistory();            
        }
        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs ea)
        {
            DetailedMessageDialog dialog = new DetailedMessageDialog(historyView,                                                
                                                            ScmUIHistoryViewResources.DeleteStateConfirmationTitle,
                                                            ScmUIHistoryViewResources.DeleteStateConfirmationMessage_Line1,
                                                            ScmUIHistoryViewResources.DeleteStateConfirmationMessage_Line2,
                                                            SystemIcons.Warning,
                                                            BasicMessageDialog.Yes_No, MessageBoxResult.No, new string[] {
                                                                ScmUIHistoryViewResources.ButtonLabel_Delete,
                                                                ScmUIHistoryViewResources.ButtonLabel_Cancel
                                                            });
            WPFUtil.ShowModalDialog(dialog);

            // Only a Yes answer records the sender and args and starts the operation. Any other
            // answer returns without doing anything.
            if (dialog.Result == MessageBoxResult.Yes)
            {
                lastSender = sender;
                lastEventArgs = ea;
                base.PerformExecute(sender, ea);
            }
        }

        public override String ActionTitle
        {
            get { return ScmUIHistoryViewResources.DeleteContentErrorTitle; }
        }

        protected override String ErrorMessage
        {
            get
            {
                return ScmUIHistoryViewResources.DeleteContentErrorMessage;
            }
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            // forceDelete is read at creation time, so the operation built for a retry sends force
            // = true.
            return new DeleteContentOperation(fileItem, fileStateId, forceDelete);
        }

        class MultipleClaimerData
        {
            public List<string> Claimers { get; private set; }

            public MultipleClaimerData(List<string> claimers)
            {
                Claimers = claimers;
            }
        }

        /// <summary>
        /// Collects each non-empty approximatePath from the claimerData array. For example, entries
        /// with paths "a/x" and "" give a list holding only "a/x". Returns null when the error data
        /// or the array is missing or empty, but returns an empty list when no entry has a path.
        /// </summary>
        private MultipleClaimerData ParseExceptionForClaimers(JSONObject errorData) {
            if (errorData == null) {
                return null;
            }
            JSONArray claimers = errorData.Get("claimerData") as JSONArray;
            if (claimers != null && claimers.Count > 0) {
                List<string> claimerPaths = new List<string>(claimers.Count);
                foreach (JSONObject claimer in claimers) {
                    if (claimer != null) {
                        string path = claimer.Get("approximatePath") as string;
                        if (!string.IsNullOrEmpty(path)) {
                            claimerPaths.Add(path);
                        }
                    }
                }
                return new MultipleClaimerData(claimerPaths);
            }

            return null;
        }

        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args) {
            // Enabled only when both values the operation sends are present: a file item and a
            // non-empty state id.
            if (fileItem == null || string.IsNullOrEmpty(fileStateId)) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs the operation on the calling thread with a NullProgressMonitor, catches any
        /// exception, and passes the outcome to RunCompleted as an uncancelled run. The forceDelete
        /// argument goes only to this operation, not to the field. claimers is whatever
        /// RunCompleted stored, so it keeps its earlier value, null at first, when the error
        /// carried no claimers.
        /// </summary>
        public void TestHandler(object sender, bool forceDelete, out List<string> claimers, out Exception exception) {
            isTestContext = true;
            DeleteContentOperation op = new DeleteContentOperation(fileItem, fileStateId, forceDelete);
            bool result = false;
            Exception e = null;
            try {
                result = op.Run(new NullProgressMonitor());
            } catch (Exception err) {
                e = err;
            }
            RunCompleted(op, result, false, e);
            claimers = Claimers;
            exception = e;
        }
    }
}
