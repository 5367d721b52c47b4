using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.resources;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.RTC.NET.diagnostic;
using Image = System.Windows.Controls.Image;

namespace com.ibm.team.foundation.ui.operationrunner
{
    /// <summary>
    /// The progress monitor dialog.
    /// </summary>
    public partial class ProgressMonitorDialog : Window, IProgressViewer
    {
        private EventHandler CancelHandler { get; set; }

        private bool IsBlocking { get; set; }

        private const int OPEN_DELAY = 200; // ms delay before opening. If the task completes before, the dialog won't open.
      
        private readonly string dialogTitle;
        private readonly object finishLock = new object();
        private readonly object updateLock = new object();
 
        private Timer timer;
        private bool updatePending;
        private bool isFinished;
        private bool isCancelled;
        private Cursor oldCursor;

        private string taskMessage;
        private string subTaskMessage;
        private double progressPercentage;

        private readonly DependencyObject parentControl;

        /// <summary>
        /// Constructs the progress monitor.
        /// </summary>
        public ProgressMonitorDialog(DependencyObject parent, String dialogTitle)
        {
            WPFUtil.ParentToWin32Window(parent, this);
            parentControl = parent;
            this.dialogTitle = dialogTitle;

            InitializeComponent();
            Closing += Window_Closing;

            Title = UiUtilsResources.ProgressMonitorDialog_dialog_title;
            // Until the first ProgressChanged update, the task line shows the command title while
            // the window caption stays the generic resource.
            _taskblock.Text = dialogTitle;

            var stDIcon = System.Drawing.SystemIcons.Information;
            BitmapSource icon = Imaging.CreateBitmapSourceFromHIcon(
                stDIcon.Handle,
                Int32Rect.Empty,
                BitmapSizeOptions.FromEmptyOptions());
            _image.Width = icon.Width;
            _image.Height = icon.Height;
            _image.Source = icon;
        }

        #region IProgressViewer members

        /// <summary>
        /// Show the dialog for the <code>IOperationRunner</code>.  If cancelHandler is null, there will not be a cancel button in the 
        /// dialog.
        /// 
        /// If the dialog is blocking then it is opened synchronously. The same object is used for blocking and non-blocking. 
        /// It's important that the dialog  doesn't get reopened and maintains the same parent. If an operation must be unblocking 
        /// (for example the shutdown process), it's an error to open the dialog with a blocking progress viewer after it has been
        /// blocking. it will lead to undefined behavior.
        /// </summary>
        /// <param name="blocking">If blocking then the progress monitor won't return until the operation is completed. If non-blocking then the progress monitor is opened and 
        /// a thread is started to monitor. </param>
        /// <param name="cancelHandler">A event handler to call when the cancel button is pressed. If null the cancel button is not shown.</param>
        public void Show(bool blocking, EventHandler cancelHandler)
        {
            CancelHandler = cancelHandler;
            IsBlocking = blocking;
            CancelButton.Visibility = cancelHandler != null ? Visibility.Visible : Visibility.Collapsed;

            if (blocking)
            {
                // The previous override cursor is saved only for blocking runs, and InvokeClose
                // restores it only when IsBlocking is set.
                oldCursor = Mouse.OverrideCursor;
                Mouse.OverrideCursor = Cursors.Wait;
            }

            lock (finishLock)
            {
                // Finish may already have run, in which case the dialog is never opened.
                if (isFinished)
                {
                    if (blocking)
                    {
                        Mouse.OverrideCursor = oldCursor;
                    }
                    return;
                }
            }

            if (blocking)
            {
                ShowBlocking();
                return;
            }

            // This is a one-shot timer: with period Infinite it fires once, after OPEN_DELAY, on a
            // thread-pool thread.
            timer = new Timer(ShowDelayed, null, OPEN_DELAY, Timeout.Infinite);
        }

        private void ShowBlocking()
        {
            // The operation will already be running in the background, this timer we wait will prevent flicking as well
            var endOfTime = DateTime.Now.AddMilliseconds(OPEN_DELAY);
            // The dispatcher is pumped at Background priority so queued work, including a Finish
            // that arrives meanwhile, runs during the wait instead of waiting for this loop to
            // end.
            while (DateTime.Now < endOfTime && !isFinished)
            {
                Dispatcher.Invoke(DispatcherPriority.Background,
                    new DispatcherOperationCallback(obj => null),
                    null);
            }

            lock (finishLock)
            {
                if (isFinished)
                {
                    return;
                }
            }
            WPFUtil.ShowModalDialogOverridableByChildren(this);
        }

        private void ShowDelayed(object arg)
        {
            // The callback runs off the UI thread, and the window can only be shown from its own
            // dispatcher, hence BeginInvoke.
            timer.Dispose();
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(InvokeShow));
        }

        private void InvokeShow()
        {
            lock (finishLock)
            {
                // This is checked again on the UI thread because Finish may land between the timer
                // firing and this call.
                if (isFinished)
                {
                    return;
                }
            }
            try
            {
                WPFUtil.ShowWindow(this);
            }
            catch (Exception e)
            {
                // A failure to show is only traced and not rethrown.
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, string.Format("Failed to open progress monitor dialog: {0}",e));
            }
        }

        /// <summary>
        /// Informs the progress monitor that the operation is starting.
        /// </summary>
        public void Start()
        {
        }
        
        /// <summary>
        /// Updates the UI to show progress.
        /// Because operations can be very chatty in the progress notifications,
        /// all UI updates are collapsed into a single method call to prevent it from hanging
        /// </summary>
        /// <param name="progress">The percentage of progress.</param>
        /// <param name="task">The current task message. This shows up in the "task" section of the monitor.</param>
        /// <param name="subTask">The current subtask message. This shows up in the bottom section of the monitor.</param>
        public void ProgressChanged(double progress, string task, string subTask)
        {
            lock (updateLock)
            {
                progressPercentage = progress;
                taskMessage = task;
                subTaskMessage = subTask;

                // At most one dispatcher item is pending, and later calls only overwrite the
                // fields. For example, 50 calls before the UI thread runs produce a single update
                // showing the last values.
                if (!updatePending)
                {
                    updatePending = true;
                    Dispatcher.BeginInvoke(DispatcherPriority.Background, new ThreadStart(UpdateStatusMessage));
                }
            } 
        }

        private void UpdateStatusMessage()
        {
            lock (updateLock)
            {
                _taskblock.Text = taskMessage;
                _subtaskblock.Text = subTaskMessage;
                _progress.Value = progressPercentage;
                // The flag is cleared under the same lock so the next ProgressChanged schedules a
                // new update.
                updatePending = false;
            }
        }

        /// <summary>
        /// Informs the progress monitor that the operation is finished.
        /// </summary>
        /// <param name="cancelled"></param>
        public void Finish(bool cancelled)
        {
            // This uses a synchronous Invoke, so the caller waits until the window is closed on
            // the UI thread.
            Dispatcher.Invoke(DispatcherPriority.Background,
                new ThreadStart(InvokeClose));
        }

        private void InvokeClose()
        {
            lock (finishLock)
            {
                if (!isFinished)
                {
                    // isFinished must be set before Close, otherwise Window_Closing would veto the
                    // close and start a cancel. The flag also stops any pending show and a second
                    // close.
                    isFinished = true;
                    Close();
                }
                // Wakes any thread waiting on finishLock.
                Monitor.PulseAll(finishLock);
            }

            if (IsBlocking)
            {
                Mouse.OverrideCursor = oldCursor;
            }
        }
        #endregion

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            doCancel();
        }

        private void doCancel()
        {
            // Disabling the button allows only one cancel request from it, and Window_Closing
            // skips doCancel once isCancelled is set.
            isCancelled = true;
            CancelButton.IsEnabled = false;
            if (CancelHandler != null)
            {
                CancelHandler(this, new EventArgs());
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Only the close issued by InvokeClose gets through. Any other close is vetoed, and
            // the first such close also triggers a cancel.
            if (isFinished) return;

            if (!isCancelled)
            {
                // we want to prevent closing the window via the close box
                WPFUtil.DisableWindowCloseBox(this);
                doCancel();
            }

            // prevent closing the _window, since we want to display a cancelling message first
            e.Cancel = true;
        }

        #region IProgressViewer Members

        /// <summary>
        /// Show an unhandled exception.
        /// </summary>
        /// <param name="errorMessage">The human consumable message</param>
        /// <param name="e">the exception</param>
        public void ShowUnhandledException(string errorMessage, Exception e)
        {
            // The error is reported against the original parent and the command title, not against
            // this dialog.
            ExceptionHandler.HandleException(parentControl, dialogTitle, errorMessage, e);
        }

        #endregion
    }
}
