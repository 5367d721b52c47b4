/*
 * Keeps a single history window that is created lazily on its own STA background thread with its
 * own dispatcher, and routes history requests to it. RunOp holds the static lock while it creates
 * the window if needed. It blocks behind a non-cancellable progress dialog until the window thread
 * signals the AutoResetEvent. It then shows, restores and activates the window and queues the
 * requested operation on that window's dispatcher. ShowHistoryModal instead builds a fresh window
 * on each call and loads the input once that window has loaded.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.ui.historyview.view;

namespace com.ibm.team.scm.ui.historyview.standalone
{
    public class HistoryWindowManager:IHistoryViewPackage
    {
        /// <summary>
        /// Created by the static constructor; guards both creation of the singleton and every RunOp
        /// call.
        /// </summary>
        private static object staticLockObj = null;
        public static HistoryWindowManager instance;
        private TabbedWindow window;
        /// <summary>
        /// Set by the window thread once the TabbedWindow has been constructed;
        /// CheckAndCreateNewWindow waits on it.
        /// </summary>
        private AutoResetEvent sync;

        private object lockObj;


        public static HistoryWindowManager Instance
        {
            get
            {
                lock (staticLockObj)
                {
                    if (instance == null)
                        instance = new HistoryWindowManager();
                    return instance;
                }
            }
        }
        static HistoryWindowManager() { staticLockObj = new object(); }
        private HistoryWindowManager()
        {
            sync =  new AutoResetEvent(false);
        }

        void Show()
        {
            if (window == null)
                return;
            // Invoke runs synchronously on the window's own thread, since WPF objects may only be
            // touched by the thread that created them.
            window.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(
                 delegate
                 {
                     if (!window.IsVisible)
                     {
                         window.Show();
                     }

                     if (window.WindowState == WindowState.Minimized)
                     {
                         window.WindowState = WindowState.Normal;
                     }
                     window.Activate();
                 }));
        }
        void CheckAndCreateNewWindow()
        {
            if (window == null)
            {
                // create window in its own thread
                Thread windowThread = new Thread(ThreadStarterDelegate);
                // WPF windows need an STA thread. Making it a background thread means it does not
                // keep the process alive, and the caller's UI culture is copied so resources load
                // in the same language.
                windowThread.SetApartmentState(ApartmentState.STA);
                windowThread.IsBackground = true;
                windowThread.CurrentUICulture = CultureInfo.CurrentUICulture;
                windowThread.Start(sync);
        
                // wait for window to be initialized
                new OperationRunner<Thread,object>(new ProgressMonitorDialog(null,
                        ScmUIHistoryViewResources.WINDOW_CREATION_WAIT_MSG)){IsBlocking=true,CanCancel=false}.Run((Thread thread, IProgressMonitor monitor) =>
                {
                    monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUIHistoryViewResources.WINDOW_CREATION_WAIT_MSG, 10);
                    try
                    {
                        // Waits in slices of 100 ticks (10 microseconds each), reporting 5 units
                        // of progress per slice until the window thread signals.
                        while (!sync.WaitOne(new TimeSpan(100L)))
                        {
                            monitor.Worked(5);
                        }
                        return null;
                    }
                    finally
                    {
                        monitor.Done();
                    }
                }, windowThread, null);

                // hack - reshow window
                window.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() => window.Show()));
            }
        }
        void ThreadStarterDelegate(Object obj)
        {
            window = new TabbedWindow();
            // window is assigned before the event is set, so the waiting caller sees a non-null
            // window once it is released.
            lock (obj)
            {
                ((AutoResetEvent)obj).Set();
            }
            // Runs the message loop, which keeps this thread serving the window for the rest of
            // its life.
            Dispatcher.Run();
        } 
        public void ShowHistory(string title, IHistoryInput input)
        {
            RunOp(delegate()
            {
                SetTitle(title); 
                HistoryView view = GetHistoryView();
                if (view != null)
                {
                    // Label text reported by the view becomes the window title through
                    // view_LabelContentSet.
                    view.LabelContentSet += new EventHandler<LabelContentArgs>(view_LabelContentSet);
                    view.ShowHistory(input);
                }
            });
        }

        void view_LabelContentSet(object sender, LabelContentArgs e)
        {
            if ((e.Message != null) && (window != null))
            {
                window.Title = e.Message;
            }
        }

        void RunOp(RunOpDelegate opr)
        {
            lock (staticLockObj)
            {
                CheckAndCreateNewWindow();
                if (window == null)
                    return;

                Show();
                // BeginInvoke only queues the operation, so RunOp returns without waiting for it
                // to run on the window thread.
                window.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                     new ThreadStart(delegate{
                         opr();
                     })
                );
            }
        }
        HistoryView GetHistoryView()
        {
            if (window != null)
                return window.History_View;
            return null;
        }
        void SetTitle(string title)
        {
            if ((title != null) && (window != null))
                window.Title = string.Format(ScmUIHistoryViewResources.History_Standalone_Title, title);
        }

        public void ShowHistoryModal(string title, IHistoryInput input)
        {
            // This local window shadows the field, so the modal window is separate from the shared
            // one and lives on the caller's thread.
            TabbedWindow window = new TabbedWindow();
            new UpdateHistoryWindow(input, window);    
            window.Title = title;
            WPFUtil.ShowModalDialog(window);
        }

        public void ShowHistory(IHistoryInput input)
        {
            ShowHistory(string.Empty, input);
        }

        HistoryView IHistoryViewPackage.GetHistoryView()
        {
            return GetHistoryView();
        }

        public HistoryView GetHistoryView(IHistoryInput input)
        {
            return GetHistoryView();
        }

        /// <summary>
        /// Always false for the standalone window.
        /// </summary>
        public bool IsThereAnActiveSolution()
        {
            return false;
        }
        /// <summary>
        /// Waits until the window has loaded before calling ShowHistory, then unsubscribes. The new
        /// delegate equals the original one because it has the same target and method.
        /// </summary>
        class UpdateHistoryWindow
        {
            public IHistoryInput input;
            public TabbedWindow w;

            public UpdateHistoryWindow(IHistoryInput input, TabbedWindow w)
            {
                this.input = input;
                this.w = w;
                w.Loaded += new RoutedEventHandler(HistoryView_Loaded);
            }
            protected void HistoryView_Loaded(Object sender, EventArgs e)
            {
                // The load is queued on the view's dispatcher rather than run inside the Loaded
                // handler.
                if (w.History_View.Dispatcher != null)
                {
                    w.History_View.Dispatcher.BeginInvoke(new ThreadStart(() =>
                    {
                        w.History_View.ShowHistory(input);
                        w.Loaded -= new RoutedEventHandler(HistoryView_Loaded);
                    }));
                }
            }
        }
    }
}
