/*
 * Keeps one pending-changes dialog alive on its own STA thread and routes every request from other
 * threads onto that dialog's dispatcher. ShowPendingChangesView stores the title and minimized
 * flag, then RunOp takes the static lock, has CheckAndCreateNewWindow build the dialog if it is
 * missing or closed, brings it forward and queues the operation on the dialog's thread. Creation
 * is a handshake over the shared AutoResetEvent: the new thread constructs the dialog and signals
 * the event, while a blocking progress dialog polls for that signal. ClosePendingChangesView
 * closes the dialog on its own thread and clears the reference, so the next request builds a fresh
 * one.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using System.Threading;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.msscci.resources;
using com.ibm.team.msscci.common.ui.dialogs;

namespace com.ibm.team.msscci.common.@internal
{
    public class MsScciPcViewer
    {
        public delegate void RunOpDelegate();
        /// <summary>
        /// Set by the static constructor; it guards both lazy creation of the singleton and the
        /// whole of RunOp, so window creation and scheduling are serialised across callers.
        /// </summary>
        private static object staticLockObj = null;
        public static MsScciPcViewer instance = null;

        public static MsScciPcViewer Instance
        {
            get
            {
                // The getter locks before testing, so two threads asking at once still get the
                // same single instance.
                lock (MsScciPcViewer.staticLockObj)
                {
                    if (instance == null)
                        instance = new MsScciPcViewer();
                    return instance;
                }
            }
        }

        static MsScciPcViewer ()
        {
            staticLockObj = new object();
        }

        MsScciPcViewer()
        {
            // Starts unsignalled; the dialog thread sets it only after the dialog object exists,
            // which is what CheckAndCreateNewWindow waits for.
            this.sync = new AutoResetEvent(false);
        }

        private MsScciPendingChangesDialog window;
        private string title = string.Empty;
        private AutoResetEvent sync;
        private object lockObj;
        private bool showMinimized;

        private void Show()
        {
            if (window != null)
            {
                // WPF objects may only be touched by the thread that created them, so the body
                // runs synchronously on the dialog's thread through its dispatcher.
                this.window.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate()
                {
                    if (!this.window.IsVisible)
                        this.window.Show();
                    if (!this.showMinimized)
                    {
                        if (this.window.WindowState == WindowState.Minimized)
                            this.window.WindowState = WindowState.Normal;
                        this.window.Activate();
                        // Turning Topmost on and straight off lifts the window above others
                        // without leaving it pinned on top.
                        this.window.Topmost = true;
                        this.window.Topmost = false;
                    }
                }));
            }
        }

        private void CheckAndCreateNewWindow()
        {
            // A dialog that was closed cannot be shown again, so both the null case and the closed
            // case rebuild it.
            if (this.window == null || this.window.IsClosed)
            {
                this.window = null;
                Thread thr = new Thread(ThreadStarterDelegate);
                // WPF windows need a single-threaded apartment; the background flag keeps this
                // thread from holding the process open on exit.
                thr.SetApartmentState(ApartmentState.STA);
                thr.IsBackground = true;
                thr.Start(this.sync);
                ProgressMonitorDialog progressMonitorDialog = new ProgressMonitorDialog(null, JazzScmScciResourcesUtil.StartingPendingChangesMessage);
                OperationRunner<Thread, object> opRunner = new OperationRunner<System.Threading.Thread, object>(progressMonitorDialog);
                opRunner.IsBlocking = true;
                opRunner.CanCancel = false;
                opRunner.Run(delegate(Thread thread, IProgressMonitor monitor)
                {
                    // The monitor is given 10 units and each pass adds 5. new TimeSpan(100) is 100
                    // ticks, that is 10 microseconds, so the loop polls the event very tightly
                    // until the dialog thread sets it.
                    monitor = ProgressMonitorUtil.BeginWork(monitor, JazzScmScciResourcesUtil.StartingPendingChangesMessage, 10);
                    try
                    {
                        while (!this.sync.WaitOne(new TimeSpan(100)))
                        {
                            monitor.Worked(5);
                        }
                        return null;
                    }
                    finally
                    {
                        monitor.Done();
                    }
                }, thr);
                // By now window is set, because the dialog thread assigns it before signalling the
                // event; Show must still run on that thread.
                this.window.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate()
                    {
                        this.window.Show();
                    }));
            }
        }

        void ThreadStarterDelegate(object obj)
        {
            // Constructing the dialog here binds its dispatcher to this thread.
            this.window = new MsScciPendingChangesDialog(this.title, this.showMinimized);
            AutoResetEvent sync = obj as AutoResetEvent;
            lock (sync)
            {
                sync.Set();
            }
            // Blocks, pumping this thread's message loop, which is what serves every later Invoke
            // or BeginInvoke aimed at the dialog.
            Dispatcher.Run();
        }   

        public void ShowPendingChangesView(string sandboxPath, bool showMinimized)
        {
            try
            {
                this.title = string.Format(JazzScmScciResourcesUtil.PCViewTitle, sandboxPath);
                this.showMinimized = showMinimized;
                // The title is applied on the dialog's thread, after creation and Show; failures
                // while scheduling are traced and swallowed below.
                RunOp(delegate()
                {
                    SetTitle(this.title);
                });
            }
            catch (Exception e)
            {
                RTCTrace.Exception(e);
            }
        }

        public void ClosePendingChangesView()
        {
            // With no live dialog there is nothing to close; the reference is just cleared.
            if (this.window != null && !this.window.IsClosed && this.window.Dispatcher != null)
            {
                this.window.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate()
                    {
                        this.window.Close();
                        this.window = null;
                    }));
            }
            else
                this.window = null;
        }

        private void RunOp(RunOpDelegate opr)
        {
            lock (MsScciPcViewer.staticLockObj)
            {
                CheckAndCreateNewWindow();
                // Guard in case creation left no dialog; nothing is queued then.
                if (this.window == null)
                    return;
                Show();
                // BeginInvoke is asynchronous, so RunOp returns and releases the lock before opr
                // has run.
                this.window.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
                {
                    opr();
                }));
            }
        }

        private void SetTitle(string title)
        {
            if (title != null && this.window != null)
                this.window.Title = title;
        }
    }
}
