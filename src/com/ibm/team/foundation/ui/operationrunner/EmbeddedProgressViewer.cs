/*
 * Reports an operation's progress as text in an existing TextBlock and can disable one element
 * while the operation runs. ProgressChanged and Finish store the message under a lock and queue
 * the label update on the label's dispatcher at background priority. PerformFinish then runs on
 * that dispatcher: it shows the emptied message, re-enables the element and sets finished, which
 * ends the wait loop in a blocking Show.
 */
using System;
using System.Threading;
using System.Windows.Controls;
using com.ibm.team.foundation.core.operationrunner;
using System.Windows;
using com.ibm.team.foundation.ui.resources;
using Microsoft.Win32;
using com.ibm.team.foundation.core.client;
using System.Windows.Threading;

namespace com.ibm.team.foundation.ui.operationrunner
{
    public class EmbeddedProgressViewer : IProgressViewer    
    {
        private readonly TextBlock label;

        private bool ShowSubTasks { get; set; }

        public UIElement ElementToDisable { get; set; }

        private readonly object updateLock = new object();

        private string progressMessage;

        private bool finished;

        public EmbeddedProgressViewer(TextBlock label, bool showSubTasks, UIElement elementToDisable)
        {
            this.label = label;
            this.ElementToDisable = elementToDisable;
            this.finished = false;
            this.ShowSubTasks = showSubTasks;
        }

        public void Show(bool blocking, EventHandler cancelHandler)
        {
            if (this.ElementToDisable != null)
            {
                this.ElementToDisable.IsEnabled = false;
            }
            if (blocking)
            {
                // If this runs on the label's dispatcher thread, each Invoke of an empty delegate
                // at background priority lets earlier queued work run first. That includes the
                // PerformFinish queued by Finish, so the loop can see finished become true.
                while (!this.finished)
                {
                    label.Dispatcher.Invoke(DispatcherPriority.Background, (ThreadStart)(() =>
                    {}));                        
                }
            }
        }

        public void Start()
        {
        }

        /// <summary>
        /// With ShowSubTasks the format gets task, subTask and progress, otherwise only task and
        /// progress. The lock keeps this write from interleaving with the read in
        /// UpdateStatusMessage. Only the latest message is kept, so several queued updates all show
        /// the newest text.
        /// </summary>
        public void ProgressChanged(double progress, string task, string subTask)
        {
            lock (this.updateLock)
            {
                if (this.ShowSubTasks)
                {
                    this.progressMessage = String.Format(UiUtilsResources.EmbeddedProgressViewer_label_with_subtask, task, subTask, progress);
                }
                else
                {
                    this.progressMessage = String.Format(UiUtilsResources.EmbeddedProgressViewer_label_no_subtask, task, progress);
                }
                this.label.Dispatcher.BeginInvoke(DispatcherPriority.Background, (ThreadStart) (() => this.UpdateStatusMessage()));
            }
        }

        private void UpdateStatusMessage()
        {
            lock (this.updateLock)
            {
                this.label.Text = this.progressMessage;
            }
        }

        /// <summary>
        /// Runs on the label's dispatcher. The element is re-enabled before finished is set, so a
        /// blocking Show returns with the element already usable.
        /// </summary>
        void PerformFinish()
        {
            this.UpdateStatusMessage();
            if (this.ElementToDisable != null)
            {
                this.ElementToDisable.IsEnabled = true;
            }
            this.finished = true;
        }

        public void Finish(bool cancelled)
        {
            lock (this.updateLock)
            {
                // Cleared so the label is blank once PerformFinish applies it.
                this.progressMessage = "";
                this.label.Dispatcher.BeginInvoke(DispatcherPriority.Background, (ThreadStart) (() => this.PerformFinish()));
            }
        }

        public void ShowUnhandledException(string exceptionMessage, Exception e)
        {
            ExceptionHandler.HandleException(
                this.label,
                UiUtilsResources.EmbeddedProgressViewer_error_title, 
                exceptionMessage, 
                e);
        }
    }
}
