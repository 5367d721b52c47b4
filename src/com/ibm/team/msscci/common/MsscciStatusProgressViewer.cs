/*
 * A progress viewer with no visible window that only tracks whether an operation has finished. It
 * runs on a Dispatcher taken from a parent object or from the current thread. A blocking Show
 * keeps that dispatcher pumping until Finish sets the shared finished flag, and progress updates
 * and completion are posted to the same dispatcher at Background priority.
 */
using System;
using System.Windows.Threading;
using System.Windows;
using System.Threading;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;


namespace com.ibm.team.msscci.common.@internal
{
    public class MsscciStatusProgressViewer : IProgressViewer
    {
        private readonly string title;
        private readonly Dispatcher dispatcher;
        private bool finished;

        /// <summary>
        /// Chains with a null dispatcher, then uses the parent's dispatcher if there is one, or
        /// else the calling thread's own dispatcher.
        /// </summary>
        public MsscciStatusProgressViewer(DispatcherObject parent, string title)
            : this((Dispatcher)null, title)
        {
            this.dispatcher = parent != null && parent.Dispatcher != null ? parent.Dispatcher : Dispatcher.CurrentDispatcher;
        }

        public MsscciStatusProgressViewer(Dispatcher dispatcher, string title)
        {
            this.title = title;
            this.dispatcher = dispatcher;
            this.finished = false;
        }

        public void ShowUnhandledException(string exceptionMessage, Exception e)
        {
            ExceptionHandler.HandleException(null, title, exceptionMessage, e);
        }

        public void Show(bool blocking, EventHandler cancelHandler)
        {
            if (blocking)
            {
                // Each synchronous Invoke at Background priority returns only after
                // higher-priority queued work has run, so this loop keeps the dispatcher
                // processing until Finish flips finished.
                while (!this.finished)
                {
                    this.dispatcher.Invoke(DispatcherPriority.Background, new ThreadStart(delegate
                    {
                        return;
                    }));
                }
            }
        }

        public void Start()
        {
        }

        public void ProgressChanged(double progressPercentage, string task, string subTask)
        {
            dispatcher.BeginInvoke(DispatcherPriority.Background, new ThreadStart(this.UpdateStatusMessage));
        }

        private void UpdateStatusMessage()
        {
        }

        public void Finish(bool cancelled)
        {
            // Set before posting, so a blocking Show loop stops on its next pass.
            this.finished = true;
            this.dispatcher.BeginInvoke(DispatcherPriority.Background, new ThreadStart(this.ClearProgressMonitor));
        }

        private void ClearProgressMonitor()
        {
        }
    }
}
