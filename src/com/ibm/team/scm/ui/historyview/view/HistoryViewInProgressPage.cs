/*
 * Shows a status message while history loads and lets progress reports from other threads update
 * it on the UI thread. The page starts with a fixed description. Its nested ProgressViewerAdapter
 * stores the latest formatted progress text under a lock and queues at most one dispatcher update
 * at a time, so a burst of reports becomes one redraw of the newest text. Finish resets the
 * message to the fixed description through the same path.
 */
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.operationrunner;
using System;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;

namespace com.ibm.team.scm.ui.historyview.view
{
	public partial class HistoryViewInProgressPage : UserControl
	{
		private readonly HistoryView historyView;

		public HistoryViewInProgressPage(HistoryView historyView)
		{
			this.historyView = historyView;
			InitializeComponent();

			ThemeResourceDictionary.MergedDictionaries.Add(ClientEnvironment.ThemeManager.GetResourceDictionary());

			SetHistoryViewMessage();
		}

		public void SetHistoryViewMessage() {
			// Clearing first keeps repeated calls from appending the description a second time.
			historyViewMessage.Inlines.Clear();
			Run buttonUpdateRun = new Run(ScmUIHistoryViewResources.HistoryViewInProgressPage_update_simple_description);
			historyViewMessage.Inlines.Add(buttonUpdateRun);
		}

		public class ProgressViewerAdapter : IProgressViewer
		{
			private readonly HistoryViewInProgressPage page;
            private string progressMessage;
            private bool updatePending;
            private readonly Object updateLock = new Object();

			public ProgressViewerAdapter(HistoryViewInProgressPage page)
			{
				this.page = page;
			}

			public void Show(bool blocking, EventHandler cancelHandler)
			{
			}

			public void Start()
			{
			}

			public void ProgressChanged(double progress, string task, string subTask)
			{
                // Progress can arrive on a worker thread while the dispatcher reads the same
                // fields, so these writes and the read in UpdateStatusMessage share updateLock.
                lock (updateLock)
                {
                    progressMessage = string.Format(ScmUIHistoryViewResources.HistoryViewInProgressPage_update_description, progress);
                    // Only one background update is queued at a time: if three reports arrive
                    // before the dispatcher runs, the first queues the callback and the next two
                    // only overwrite progressMessage, so the UI shows just the third value.
                    if (!updatePending)
                    {
                        updatePending = true;
                        page.Dispatcher.BeginInvoke(DispatcherPriority.Background, new ThreadStart(UpdateStatusMessage));
                    }
                }
			}

            private void UpdateStatusMessage()
            {
                lock (updateLock)
                {
                    page.historyViewMessage.Text = progressMessage;
                    // Clearing the flag inside the lock lets the next report or Finish queue a
                    // fresh update.
                    updatePending = false;
                }
            }

			public void Finish(bool cancelled)
			{
                lock (updateLock)
                {
                    progressMessage = ScmUIHistoryViewResources.HistoryViewInProgressPage_update_simple_description;
                    if (!updatePending)
                    {
                        updatePending = true;
                        page.Dispatcher.BeginInvoke(DispatcherPriority.Background, new ThreadStart(UpdateStatusMessage));
                    }
                }
			}

			public void ShowUnhandledException(string exceptionMessage, Exception e)
			{
			}
		}
	}
}
