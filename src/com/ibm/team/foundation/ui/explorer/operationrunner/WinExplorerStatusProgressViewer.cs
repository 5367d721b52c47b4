/*
 * Reports operation progress by recording values and queuing callbacks on a WPF dispatcher, and
 * can make a caller wait until the operation ends. ProgressChanged stores the latest percentage
 * and messages, then posts UpdateStatusMessage at background priority; Finish sets the finished
 * flag and posts ClearProgressMonitor. Show with blocking set loops on that flag, so it returns
 * only after Finish has been called.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.foundation.ui.explorer.operationrunner
{
    internal class WinExplorerStatusProgressViewer : IProgressViewer
    {
        private readonly string title;
        private readonly Dispatcher dispatcher;

        private string taskMessage;
        private string subtaskMessage;
        private uint progress;
        private uint userId;
        private bool finished;

        public WinExplorerStatusProgressViewer(DispatcherObject parent, string title)
            : this(parent.Dispatcher, title)
        {
        }

        public WinExplorerStatusProgressViewer(Dispatcher dispatcher, string title)
        {       
            this.title = title;
            this.dispatcher =  dispatcher;
            finished = false;
            taskMessage = string.Empty;
            subtaskMessage = string.Empty;
        }

        public void ShowUnhandledException(string exceptionMessage, Exception e)
        {
        	// The title given at construction labels the error handed to ExceptionHandler, with
        	// null passed as the first argument.
        	ExceptionHandler.HandleException(null, title, exceptionMessage, e);
        }

        public void Show(bool blocking, EventHandler cancelHandler)
        {
            if (blocking)
            {
                while (!this.finished)
                {
                    // Each pass synchronously invokes an empty delegate at Background priority, so
                    // dispatcher work queued at higher priority gets processed between checks of
                    // finished.
                    this.dispatcher.Invoke(DispatcherPriority.Background, new ThreadStart(delegate{return;} )); 
                }
            }
        }

        public void Start()
        {
        }

        public void ProgressChanged(double progressPercentage, string task, string subTask)
        {
            // The cast drops the fraction, e.g. 42.9 becomes 42.
            progress = (uint)progressPercentage;
            taskMessage = task;
            subtaskMessage = subTask;
            dispatcher.BeginInvoke(DispatcherPriority.Background, new ThreadStart(UpdateStatusMessage));
        }

        private void UpdateStatusMessage()
        {
        }

        public void Finish(bool cancelled)
        {
            // The flag is set before posting the callback, so a blocking Show loop can end on its
            // next check.
            finished = true;
            dispatcher.BeginInvoke(DispatcherPriority.Background, new ThreadStart(ClearProgressMonitor));
        }

        private void ClearProgressMonitor()
        {
        }
    }
}
