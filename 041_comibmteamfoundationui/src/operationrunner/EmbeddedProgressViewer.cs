/*
 * Shows an operation's progress as text in a supplied TextBlock and disables an optional element
 * while the operation runs. Progress and finish calls store the message under a lock and queue the
 * label update on the label's dispatcher. A blocking Show keeps pumping that dispatcher until the
 * queued finish step sets the finished flag.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.resources;
using System.Windows.Threading;

namespace com.ibm.team.foundation.ui.operationrunner
{
	public class EmbeddedProgressViewer : IProgressViewer
	{
		private readonly TextBlock label;

		private string progressMessage;
		private bool finished;

		private readonly object updateLock = new object();
		private bool ShowSubTasks { get; set; }

		public UIElement ElementToDisable { get; set; }

		public EmbeddedProgressViewer(TextBlock label, bool showSubTasks, UIElement elementToDisable)
		{
			this.label = label;
			ElementToDisable = elementToDisable;
			finished = false;
			ShowSubTasks = showSubTasks;
		}

		public void Show(bool blocking, EventHandler cancelHandler)
		{
			if (ElementToDisable != null)
			{
				ElementToDisable.IsEnabled = false;
			}
			if (blocking)
			{
				while (!finished)
				{
					// Each call waits until the dispatcher runs an empty delegate at Background
					// priority, which gives queued work such as PerformFinish a chance to run and
					// end the loop.
					label.Dispatcher.Invoke(DispatcherPriority.Background, new ThreadStart(delegate { }));
				}
			}
		}

		public void Start()
		{ }

		public void ProgressChanged(double progress, string task, string subTask)
		{
			lock (updateLock)
			{
				if (ShowSubTasks)
				{
					progressMessage = string.Format(UiUtilsResources.EmbeddedProgressViewer_label_with_subtask, task, subTask, progress);
				}
				else
				{
					progressMessage = string.Format(UiUtilsResources.EmbeddedProgressViewer_label_no_subtask, task, progress);
				}
				// UpdateStatusMessage reads progressMessage when it runs, so if several updates
				// queue up, each one shows the newest message.
				label.Dispatcher.BeginInvoke(DispatcherPriority.Background, new ThreadStart(UpdateStatusMessage));
			}
		}

		private void UpdateStatusMessage()
		{
			lock (updateLock)
			{
				label.Text = progressMessage;
			}
		}

		private void PerformFinish()
		{
			UpdateStatusMessage();
			if (ElementToDisable != null)
			{
				ElementToDisable.IsEnabled = true;
			}
			// Setting this last means a blocking Show returns only after the element has been
			// re-enabled.
			finished = true;
		}

		public void Finish(bool cancelled)
		{
			lock (updateLock)
			{
				progressMessage = "";
				// Emptying the message first makes PerformFinish clear the label.
				label.Dispatcher.BeginInvoke(DispatcherPriority.Background, new ThreadStart(PerformFinish));
			}
		}

		public void ShowUnhandledException(String exceptionMessage, Exception e)
		{
			ExceptionHandler.HandleException(label, UiUtilsResources.EmbeddedProgressViewer_error_title, exceptionMessage, e);
		}
	}
}
