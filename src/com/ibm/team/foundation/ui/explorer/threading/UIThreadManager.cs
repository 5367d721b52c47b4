using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.explorer.resources;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.foundation.ui.explorer.threading
{
    /// <summary>
    /// The point of this class is to ensure we have one and only one points of access to the various STA single 
    /// threads spun off in this exe.
    /// </summary>
    public class UIThreadManager
    {
        /// <summary>
        /// At most one thread per key, and the map is touched only while DefaultInstanceSpinLock is
        /// held.
        /// </summary>
        private readonly Dictionary<ThreadKey, IStandaloneUIThread> _threadMap;
        private static readonly object DefaultInstanceSpinLock = new object();
        private static UIThreadManager _defaultInstance = null;

        public static UIThreadManager DefaultInstance
        {
            get
            {
                // The lock makes lazy creation happen once even when several threads ask for the
                // instance at the same time.
                lock (DefaultInstanceSpinLock)
                {
                    if (_defaultInstance == null)
                    {
                        _defaultInstance = new UIThreadManager();
                    }
                    return _defaultInstance;
                }
            }
        }

        /// <summary>
        /// Private constructor.
        /// </summary>
        private UIThreadManager()
        {
            _threadMap = new Dictionary<ThreadKey, IStandaloneUIThread>();
        }

        /// <summary>
        /// Returns a standalone UI thread referenced by the key specified.
        /// Creates a new UI thread if one is not available and returns it. 
        /// The thread is enabled to process events after this method returns.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="monitor"></param>
        /// <returns></returns>
        public IStandaloneUIThread GetStandaloneUiThread(ThreadKey key, IProgressMonitor monitor)
        {
            // The same static lock is taken again by the Run*OperationInUIThread callers; C# locks
            // are reentrant, so the nested acquire on the same thread does not deadlock.
            lock (DefaultInstanceSpinLock)
            {
                try
                {
                    // The monitor is reassigned to the one BeginWork returns, so Done in the
                    // finally block closes that one.
                    monitor = ProgressMonitorUtil.BeginWork(monitor, UiUtils_WinExplorerResources.CreateUiThreadProgress, 100);

                    IStandaloneUIThread thrd;
                    if (!_threadMap.TryGetValue(key, out thrd))
                    {
                        return CreateAndInsertThread(key, monitor);
                    }

                    StandAloneUIThread sUiThrd = thrd as StandAloneUIThread;
                    // A thread that is disposed, has died, or is not the concrete type is replaced
                    // rather than returned.
                    if (sUiThrd == null || sUiThrd.IsDisposed() || !sUiThrd.CurrentThread.IsAlive)
                    {
                        try
                        {
                            if (sUiThrd != null)
                            {
                                sUiThrd.Dispose();
                            }
                        }
                        catch (Exception exp)
                        {
                            RTCTrace.Exception(exp);
                        }
                        finally
                        {
                            // The key is removed even if Dispose throws, so the map never keeps a
                            // dead entry.
                            _threadMap.Remove(key);
                        }
                        return CreateAndInsertThread(key, monitor);
                    }

                    return thrd;
                }
                catch (Exception e)
                {
                    // Any failure is traced and turned into null; callers must check for null.
                    RTCTrace.Exception(e);
                    return null;
                }
                finally
                {
                    monitor.Done();
                }
            }
        }

        /// <summary>
        /// Creates a new UI thread, adds it to the internal table and returns.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="monitor"></param>
        /// <returns></returns>
        private IStandaloneUIThread CreateAndInsertThread(ThreadKey key, IProgressMonitor monitor)
        {
            var threadInstance = new StandAloneUIThread();
            // Run blocks until the new dispatcher is running, so the thread can take work as soon
            // as this method returns.
            threadInstance.Run(monitor);

            _threadMap[key] = threadInstance; 

            return threadInstance; 
        }

        /// <summary>
        /// Tries to remove and dispose the standalone ui thread referenced by the key.
        /// Returns true if successful.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool RemoveUiThread(ThreadKey key)
        {
            lock (DefaultInstanceSpinLock)
            {
                IStandaloneUIThread thread;
                if (_threadMap.TryGetValue(key, out thread))
                {
                    var uiThread = thread as StandAloneUIThread;
                    if (uiThread == null)
                    {
                        return false;
                    }
                    // Dispose can return false while the dispatcher still has work; the entry then
                    // stays in the map and false is returned.
                    var isDisposed = uiThread.Dispose();
                    if (isDisposed)
                    {
                        _threadMap.Remove(key);
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Runs the input operation, asynchronously, on the UI thread referenced by the input key.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="opr"></param>
        /// <param name="monitor"></param>
        public void RunAsyncOperationInUIThread(ThreadKey key, UIOperation opr, IProgressMonitor monitor)
        {
            lock (DefaultInstanceSpinLock)
            {
                // Holding the lock here means a posted operation cannot race with removal of the
                // same key.
                var standAloneUiThread = GetStandaloneUiThread(key, monitor) as StandAloneUIThread;

                if (standAloneUiThread == null)
                {
                    RTCTrace.Msg(TraceLevel.Error,
                                 string.Format("Failed to create stanaloneUIThread for key : {0}", key));
                    throw new Exception(string.Format(UiUtils_WinExplorerResources.CreateUiThreadFailed, key));
                }

                if (standAloneUiThread.IsDisposed())
                {
                    throw new ThreadStateException(string.Format(UiUtils_WinExplorerResources.ThreadDisposedWithKeyMsg,
                                                                 key));
                }
                try
                {
                    // BeginInvoke only queues the operation, so the lock is released without
                    // waiting for it to run.
                    standAloneUiThread.RunAsyncOperation(opr);
                }
                catch (Exception exp)
                {
                    RTCTrace.Exception(exp);
                }
            }
        }

        /// <summary>
        /// Runs the input operation, synchronously, on the UI thread referenced by the input key.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="opr"></param>
        /// <param name="monitor"></param>
        public void RunSyncOperationInUIThread(ThreadKey key, UIOperation opr, IProgressMonitor monitor)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "Enter : Run synchronous operation in UI thread....");
            // The lock is held only while the thread is looked up, so the operation may call back
            // into the manager while it runs.
            try
            {
                StandAloneUIThread standAloneUiThread;
                lock (DefaultInstanceSpinLock)
                {
                    standAloneUiThread = GetStandaloneUiThread(key, monitor) as StandAloneUIThread;

                    if (standAloneUiThread == null)
                    {
                        RTCTrace.Msg(TraceLevel.Error,
                                     string.Format("Failed to create stanaloneUIThread for key : {0}", key));
                        throw new Exception(string.Format(UiUtils_WinExplorerResources.CreateUiThreadFailed, key));
                    }

                    if (standAloneUiThread.IsDisposed())
                    {
                        throw new ThreadStateException(
                            string.Format(UiUtils_WinExplorerResources.ThreadDisposedWithKeyMsg,
                                          key));
                    }
                }
                try
                {
                    // Exceptions from the operation itself are already caught on the UI
                    // thread; this catch only sees dispatch failures.
                    standAloneUiThread.RunSyncOperation(opr);
                }
                catch (Exception exp)
                {
                    RTCTrace.Exception(exp);
                }
            }
            finally
            {
                RTCTrace.Msg(TraceLevel.Verbose, "Exit: Run synchronous operation in UI thread....");
            }
        }
    }
}
