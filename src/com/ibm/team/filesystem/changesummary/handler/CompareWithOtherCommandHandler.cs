/*
 * Lets the user compare two review entries of the same file with each other. The command handler
 * keeps the repository URI and both entries, and on each execution builds a new
 * CompareWithEachOtherOperation from them. That operation checks that both entries refer to the
 * same versionable item and gets a value from ChangeSummaryUtil.GetCFA. It then opens the compare
 * editor on each entry's after state, using each entry's name as its path hint.
 */
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.ui;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.filesystem.changesummary.data;
using com.ibm.team.filesystem.changesummary.resources;
using com.ibm.team.filesystem.changesummary.util;
using com.ibm.team.filesystem.client.operations;

namespace com.ibm.team.filesystem.changesummary.handler
{
    public class CompareWithOtherCommandHandler : OperationCommandHandler
    {
        private readonly string repositoryUri;
        private readonly ChangeSummaryReviewEntry reviewEntry1;
        private readonly ChangeSummaryReviewEntry reviewEntry2;

        public CompareWithOtherCommandHandler(DependencyObject parent, RoutedUICommand command, string repositoryUri, ChangeSummaryReviewEntry reviewEntry1, ChangeSummaryReviewEntry reviewEntry2) 
            : base(parent, command)
        {
            this.reviewEntry1 = reviewEntry1;
            this.reviewEntry2 = reviewEntry2;
            this.repositoryUri = repositoryUri;
        }

        public override string ActionTitle
        {
            get
            {
                return ChangeSummaryViewResources.CompareWithEachOther_Title;
            }
        }

        protected override string ErrorMessage
        {
            get
            {
                return ChangeSummaryViewResources.CompareWithEachOther_Failed;
            }
        }

        /// <summary>
        /// A fresh operation is built on every execution, reusing the entries captured at
        /// construction.
        /// </summary>
        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            return new CompareWithEachOtherOperation(reviewEntry1, reviewEntry2, repositoryUri);
        }
    }

    class CompareWithEachOtherOperation : AbstractOperation
    {
        private readonly ChangeSummaryReviewEntry input1;
        private readonly ChangeSummaryReviewEntry input2;
        private readonly string repositoryUri;
        private string itemId;
        /// <summary>
        /// Display names for the two sides of the compare, filled from the entries' ItemEntryName
        /// in the constructor.
        /// </summary>
        private string beforePathHint = string.Empty;
        private string afterPathHint = string.Empty;

        public CompareWithEachOtherOperation(ChangeSummaryReviewEntry input1, ChangeSummaryReviewEntry input2, string repositoryUri)
        {
            this.input1 = input1;
            this.input2 = input2;
            this.repositoryUri = repositoryUri;
            beforePathHint = input1.ItemEntryName;
            afterPathHint = input2.ItemEntryName;
        }

        public override bool Run(IProgressMonitor monitor)
        {
            // The 20 units are split as 10 for GetCFA, 6 for the compare editor and 1 reported
            // afterwards.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSummaryViewResources.OperationInProgressMessage, 20);
            if(input1 == null || input2 == null)
            {
                RTCTrace.Msg(TraceLevel.Error,"Invalid input in CompareWithEachOtherOperation, both the inputs should be non-null");
                return false;
            }

            // Both handles must be present and share an ItemId. Entries for different items, or
            // entries without a handle, fall through to the info trace and a false result, and
            // nothing is opened.
            if(input1.VersionableHandle != null && input2.VersionableHandle != null && input1.VersionableHandle.ItemId.Equals(input2.VersionableHandle.ItemId))
            {
                try
                {
                    string cfi = ChangeSummaryUtil.GetCFA(new SubProgressMonitor(monitor, 10), true);
                    string itemId = input1.VersionableHandle.ItemId;
                    // Both sides use AfterStateId, so the first entry's result is compared against
                    // the second entry's result rather than against either entry's own before
                    // state.
                    OpenCompareEditor.OpenOnRawChange(
                        repositoryUri,
                        cfi,
                        itemId,
                        input1.AfterStateId,
                        beforePathHint,
                        input2.AfterStateId,
                        afterPathHint,
                        new SubProgressMonitor(monitor, 6)
                    );
                    monitor.Worked(1);
                }
                finally
                {
                    // Done runs even when GetCFA or the editor throws; the exception still
                    // propagates after it.
                    monitor.Done();
                }
                return true;
            }
            RTCTrace.Msg(TraceLevel.Info, "Invalid input to CompareWithEachOtherOperation. Both the review entires should be for the same file item");
            return false;
        }
    }
    
}
