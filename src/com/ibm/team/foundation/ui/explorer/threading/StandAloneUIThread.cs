/*
 * Runs a dedicated STA background thread with its own WPF dispatcher and a hidden, minimized
 * window that serves as the parent passed to each queued operation. Run starts the thread and
 * blocks until that thread has created the window and captured its dispatcher, then hooks the
 * dispatcher's events. RunSyncOperation and RunAsyncOperation queue delegates through Invoke or
 * BeginInvoke, and exceptions thrown by an operation are traced inside the delegate instead of
 * reaching the dispatcher. The hook handlers count posted operations against completed or aborted
 * ones and record when the dispatcher goes idle. Dispose reads that count and flag under one lock
 * and refuses to shut down while work is pending.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.explorer.resources;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.foundation.ui.explorer.threading
{
    ///<summary>
    /// This class encapsulates a single threaded STA (mostly a UI thread).
    ///</summary>
    internal class StandAloneUIThread : IStandaloneUIThread
    {
        private Thread _currentThread;
        /// <summary>
        /// Created on the dispatcher thread in RunDispatcher and owned by it; Dispose sets it to
        /// null after queuing the close, so Parent reads null from then on.
        /// </summary>
        private Window _parent;
        private Dispatcher _currentDispatcher;
        private bool _isDisposed = false;

        /// <summary>
        /// Tracks the number of items in the dispatcher queue.
        /// Used to determine that there is no work to process.
        /// </summary>
        private int _currentItemsInQueue = 0;
        /// <summary>
        /// Set by the DispatcherInactive hook and cleared on every post; Dispose proceeds only
        /// while it is true, so it starts false until the dispatcher first reports idle.
        /// </summary>
        private bool _dispatcherInactive = false;

        /// <summary>
        /// Guards _isDisposed, the queue counter and the idle flag together, so Dispose sees a
        /// consistent pair of count and flag.
        /// </summary>
        private readonly object _spinLock = new object();
        
        
        /// <summary>
        /// Creates an instance of the single threaded UI thread.
        /// </summary>
        public StandAloneUIThread()
        {
            _currentThread = null;
            _currentDispatcher = null;
        }

        ///<summary>
        /// Returns the thread used by UI
        ///</summary>
        public Thread CurrentThread
        {
            get { return _currentThread; }
        }

        /// <summary>
        /// Returns the default Visual Parent for all the UI stuff run using this singleton.
        /// </summary>
        public DependencyObject Parent
        {
            get { return _parent; }
        }


        /// <summary>
        /// Runs the supplied operation on the UI thread synchronously.
        /// </summary>
        /// <param name="opr"></param>
        public void RunSyncOperation(UIOperation opr)
        {
            if (IsDisposed())
            {
                throw new ObjectDisposedException(UiUtils_WinExplorerResources.ThreadDisposedMsg);
            }
            // _currentDispatcher is only assigned by Run, so Run must have completed first. Invoke
            // blocks until the delegate has run on the dispatcher thread; because the delegate
            // catches and traces everything, the caller returns normally even when opr throws.
            _currentDispatcher.Invoke(
                new ThreadStart(() =>
                {
                    try
                    {
                        opr(Parent);
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Exception(e);
                    }
                }));
        }

        /// <summary>
        /// Starts the supplied operation on the UI thread asynchronously.
        /// </summary>
        /// <param name="opr"></param>
        public void RunAsyncOperation(UIOperation opr)
        {
            if (IsDisposed())
            {
                throw new ObjectDisposedException(UiUtils_WinExplorerResources.ThreadDisposedMsg);
            }
            // BeginInvoke returns at once; the delegate runs later on the dispatcher thread, and
            // opr receives whatever Parent holds at that moment.
            _currentDispatcher.BeginInvoke(
                new ThreadStart(() =>
                {
                    try
                    {
                        opr(Parent);
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Exception(e);
                    }
                }));
        }

        /// <summary>
        /// Runs the STA thread.
        /// </summary>
        /// <param name="monitor"></param>
        public void Run(IProgressMonitor monitor)
        {
            // The event is passed to the new thread, which signals it only after _parent and
            // _currentDispatcher are assigned, so both are set once WaitOne returns.
            var done = new AutoResetEvent(false);
            monitor.Subtask = UiUtils_WinExplorerResources.CreateUiThreadProgress;
            _currentThread = new Thread(RunDispatcher);
            _currentThread.SetApartmentState(ApartmentState.STA);
            // A background thread does not keep the process alive when the foreground threads end.
            _currentThread.IsBackground = true;

            // Runs after the thread object exists but before Start, and is given that thread.
            SetCultureInfo();
            _currentThread.Start(done);

            RTCTrace.Msg(TraceLevel.Info, "Waiting for event loop to be started");
            // 20 units before the wait and 80 after, which adds up to the 100 units
            // UIThreadManager passes to BeginWork.
            monitor.Worked(20);
            done.WaitOne();
            RTCTrace.Msg(TraceLevel.Info, "Done waiting for event loop. Dispatcher has started.");
            monitor.Worked(80);

            done.Close();

            // Subscribing only after the wait guarantees _currentDispatcher is non-null when the
            // hooks are attached.
            SubscribeToDispatcherEvents();
        }

        private void SetCultureInfo()
        {
            ThreadUtils.SetUILanguageFromPreferences(_currentThread);
        }
        
        private void RunDispatcher(object inparm)
        {
            var autoResetEvent = inparm as AutoResetEvent;
            // WPF objects belong to the thread that creates them, so the window is built here on
            // the dispatcher thread; it stays hidden and minimized and only acts as a parent.
            _parent = new Window
                      {
                          ShowInTaskbar = true,
                          Title = "Rational Team Concert",
                          WindowStyle = WindowStyle.None,
                          WindowState = WindowState.Minimized,
                          Visibility = Visibility.Hidden,
                          WindowStartupLocation = WindowStartupLocation.CenterOwner,
                          SizeToContent = SizeToContent.WidthAndHeight
                      };
            // CurrentDispatcher creates the dispatcher for this thread on first access; the field
            // exposes it to the other threads.
            _currentDispatcher = Dispatcher.CurrentDispatcher;
            

            lock (autoResetEvent)
            {
                autoResetEvent.Set();
            }
            // Dispatcher.Run pumps messages until the dispatcher shuts down, so this thread lives
            // until the shutdown queued by Dispose is processed.
            Dispatcher.Run();
        }

        /// <summary>
        /// Disposes the instance.
        /// </summary>
        public bool Dispose()
        {
            lock (_spinLock)
            {
                if (IsDisposed())
                {
                    return true;
                }

                // Shutdown happens only when every posted operation has completed or aborted and
                // the dispatcher has gone idle since the last post. Otherwise nothing changes and
                // false is returned, so the caller may retry. For example, three posts and two
                // completions leave the count at 1, and Dispose returns false.
                if (_currentItemsInQueue == 0 && _dispatcherInactive)
                {
                    // The window belongs to the dispatcher thread, so it is closed there, ahead of
                    // the Background shutdown below.
                    var parent = _parent;
                    _currentDispatcher.BeginInvoke(new ThreadStart(() => parent.Close()));
                    _parent = null;

                    // Background priority lets work queued at higher priority run before the
                    // dispatcher stops, including the close just posted at the default Normal
                    // priority.
                    _currentDispatcher.BeginInvokeShutdown(DispatcherPriority.Background);
                    UnSubscribeToDispatcherEvents();
                    _isDisposed = true;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Monitor locks are reentrant, so Dispose can call this while it already holds _spinLock.
        /// </summary>
        public bool IsDisposed()
        {
            lock (_spinLock)
            {
                return _isDisposed;
            }
        }

        private void SubscribeToDispatcherEvents()
        {
            if (_currentDispatcher == null)
            {
                return;
            }

            _currentDispatcher.Hooks.OperationPosted += Hooks_OperationPosted;
            _currentDispatcher.Hooks.OperationAborted += Hooks_OperationAborted;
            _currentDispatcher.Hooks.OperationCompleted += Hooks_OperationCompleted;
            _currentDispatcher.Hooks.DispatcherInactive += Hooks_DispatcherInactive;
        }

        private void UnSubscribeToDispatcherEvents()
        {
            if (_currentDispatcher == null)
            {
                return;
            }
            _currentDispatcher.Hooks.OperationPosted -= Hooks_OperationPosted;
            _currentDispatcher.Hooks.OperationAborted -= Hooks_OperationAborted;
            _currentDispatcher.Hooks.OperationCompleted -= Hooks_OperationCompleted;
            _currentDispatcher.Hooks.DispatcherInactive -= Hooks_DispatcherInactive;
        }

        private void Hooks_DispatcherInactive(object sender, EventArgs e)
        {
            lock (_spinLock)
            {
                _dispatcherInactive = true;
            }
        }

        /// <summary>
        /// Completion and abortion each take one operation off the count, balancing the increment
        /// in Hooks_OperationPosted.
        /// </summary>
        private void Hooks_OperationCompleted(object sender, DispatcherHookEventArgs e)
        {
            lock (_spinLock)
            {
                Interlocked.Decrement(ref _currentItemsInQueue);
            }
        }

        private void Hooks_OperationAborted(object sender, DispatcherHookEventArgs e)
        {
            lock (_spinLock)
            {
                Interlocked.Decrement(ref _currentItemsInQueue);
            }
        }

        /// <summary>
        /// A new post raises the count and also clears the idle flag, so Dispose must wait for a
        /// fresh DispatcherInactive.
        /// </summary>
        private void Hooks_OperationPosted(object sender, DispatcherHookEventArgs e)
        {
            lock (_spinLock)
            {
                Interlocked.Increment(ref _currentItemsInQueue);
                _dispatcherInactive = false;
            }
        }
    }
}
