/*
 * Reports a long-running operation's progress on the Visual Studio status bar. Start reads two
 * shell properties and turns on the status bar animation only when the shell is not a zombie and
 * animations are on. ProgressChanged stores the latest percentage and messages and queues
 * UpdateStatusMessage on the dispatcher. Finish marks the viewer finished and queues
 * ClearProgressMonitor, which stops the animation and clears the bar. A blocking Show pumps the
 * dispatcher until Finish has been called, either from another thread or from work the dispatcher
 * runs during the pump.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.resources;
using com.ibm.team.RTC.NET.diagnostic;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

namespace com.ibm.team.foundation.ui.operationrunner
{
    public class VsStatusbarProgressViewer : IProgressViewer
    {
        /// <summary>
        /// Property ids read through IVsShell.GetProperty in Start; their results decide whether
        /// the status bar animation is used.
        /// </summary>
        private const int ShellPropertyZombie = -9014;
        private const int ShellPropertyAnimationsOn = -9015;

        private readonly string title;
        private readonly IVsStatusbar statusBar;
        private readonly Dispatcher dispatcher;
        private string taskMessage;
        private string subtaskMessage;
        private uint progress;
        /// <summary>
        /// Cookie passed by reference to IVsStatusbar.Progress; UpdateStatusMessage resets it to 0
        /// before each call, and ClearProgressMonitor reuses the value left by the last call.
        /// </summary>
        private uint userId;
        /// <summary>
        /// Set by Finish and polled by the blocking Show loop.
        /// </summary>
        private bool finished;
        private IVsShell vsShell;
        /// <summary>
        /// The defaults treat the shell as a zombie with animations off, so without an IVsShell, or
        /// if Start is not called, the animation is never touched.
        /// </summary>
        private bool zombie = true;
        private bool animationsOn = false;

        public VsStatusbarProgressViewer(DispatcherObject parent, string title)
            : this(parent.Dispatcher, title)
        {
        }

        public VsStatusbarProgressViewer(Dispatcher dispatcher, string title)
        {
            this.title = title;
            // Either service may come back null from the as-cast, and each method checks before
            // use.
            this.statusBar = Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(SVsStatusbar)) as IVsStatusbar;
            this.vsShell = Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(SVsShell)) as IVsShell;
            this.dispatcher = dispatcher;
            this.finished = false;
            this.taskMessage = String.Empty;
            this.subtaskMessage = String.Empty;
        }

        public void ShowUnhandledException(string exceptionMessage, Exception e)
        {
            ExceptionHandler.HandleException(null, title, exceptionMessage, e);
        }

        public void Show(bool blocking, EventHandler cancelHandler)
        {
            if (blocking)
            {
                while (!this.finished)
                {
                    // Invoking an empty delegate at Background priority makes the dispatcher
                    // process pending higher-priority work first, which keeps the UI responsive
                    // while waiting.
                    this.dispatcher.Invoke(DispatcherPriority.Background, new ThreadStart(delegate { }));
                }
            }
        }

        public void Start()
        {
            if (statusBar != null)
            {
                if (vsShell != null)
                {
                    object value0;
                    vsShell.GetProperty(ShellPropertyZombie, out value0);
                    // A missing value counts as zombie, which keeps the animation off.
                    zombie = value0 != null ? (bool)value0 : true;

                    object val;
                    vsShell.GetProperty(ShellPropertyAnimationsOn, out val);
                    animationsOn = val != null ? (bool)val : false;
                }
                if (!zombie && animationsOn)
                {
                    // The icon is boxed as a short because Animation takes it by reference as an
                    // object; 1 starts the animation.
                    object animationIcon = (short)Constants.SBAI_General;
                    statusBar.Animation(1, ref animationIcon);
                }
            }
        }

        public void ProgressChanged(double progressPercentage, string task, string subTask)
        {
            // The cast truncates the fraction, e.g. 42.9 becomes 42, and the value is later
            // reported against a total of 100.
            this.progress = (uint)progressPercentage;
            this.taskMessage = task;
            this.subtaskMessage = subTask;
            // The fields are written on the caller's thread and read when the queued update runs,
            // so several quick calls may display only the latest values.
            this.dispatcher.BeginInvoke(DispatcherPriority.Background, new ThreadStart(UpdateStatusMessage));
        }

        private void UpdateStatusMessage()
        {
            try
            {
                if (statusBar != null)
                {
                    userId = 0;
                    string message;
                    // With an empty subtask only the task text is shown; otherwise both go through
                    // the resource format string.
                    if (this.subtaskMessage.Length > 0)
                    {
                        message = string.Format(UiUtils_VSResources.StatusBarProgressViewer_description_format, this.taskMessage, this.subtaskMessage);
                    }
                    else
                    {
                        message = this.taskMessage;
                    }
                    // An in-progress flag of 1 shows this.progress out of 100, e.g. 42 shows as 42
                    // of 100.
                    statusBar.Progress(ref userId, 1, message, this.progress, 100);
                }
            }
            catch (Exception e)
            {
                // Failures are only traced at Warning level, so a status bar error never reaches
                // the running operation.
                RTCTrace.Msg(TraceLevel.Warning, "VsStatusbarProgressViewer::ProgressChanged: Error updating status bar " + e);
            }
        }

        public void Finish(bool cancelled)
        {
            // Setting finished before queuing the clear lets a blocking Show loop exit without
            // waiting for the status bar to clear.
            this.finished = true;
            this.dispatcher.BeginInvoke(DispatcherPriority.Background, new ThreadStart(ClearProgressMonitor));
        }

        private void ClearProgressMonitor()
        {
            try
            {
                if (statusBar != null)
                {
                    // Stops the animation only under the same condition Start used to begin it.
                    if (!zombie && animationsOn)
                    {
                        object animationIcon = (short)Constants.SBAI_General;
                        statusBar.Animation(0, ref animationIcon);
                    }
                    // An in-progress flag of 0 with the cookie from the last update ends that
                    // progress entry before the text is cleared.
                    statusBar.Progress(ref userId, 0, String.Empty, 0, 0);
                    // The key point here apparently is the user id or it won't clear
                    statusBar.Clear();
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "VsStatusbarProgressViewer::Finish: Error updating status bar " + e);
            }
        }
    }
}
