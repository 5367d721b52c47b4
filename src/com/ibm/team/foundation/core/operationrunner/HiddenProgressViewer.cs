using System;
using System.Threading;
using System.Windows.Threading;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.foundation.core.operationrunner
{
    /// <summary>
    /// A progress viewer that shows nothing. A blocking Show still waits until Finish, pumping
    /// the dispatcher of the waiting thread when it has one, so work queued to that thread can
    /// run meanwhile. Unhandled exceptions are only traced.
    /// </summary>
    public class HiddenProgressViewer : IProgressViewer
    {
        private readonly ManualResetEvent finished = new ManualResetEvent(false);

        public void Show(Boolean blocking, EventHandler cancelHandler)
        {
            if (!blocking)
            {
                return;
            }
            Dispatcher dispatcher = Dispatcher.FromThread(Thread.CurrentThread);
            if (dispatcher == null)
            {
                finished.WaitOne();
                return;
            }
            while (!finished.WaitOne(20))
            {
                // An empty task lets the dispatcher run the work queued before it.
                dispatcher.Invoke(DispatcherPriority.Background, new ThreadStart(delegate { }));
            }
        }

        /// <summary>
        /// A viewer may serve several runs one after the other, so each start clears the flag.
        /// </summary>
        public void Start()
        {
            finished.Reset();
        }

        public void ProgressChanged(Double progressPercentage, String task, String subTask)
        {
        }

        public void Finish(Boolean cancelled)
        {
            finished.Set();
        }

        public void ShowUnhandledException(String exceptionMessage, Exception e)
        {
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, exceptionMessage + "\n" + e);
        }
    }
}
