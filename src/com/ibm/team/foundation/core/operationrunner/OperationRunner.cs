using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows.Threading;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.foundation.core.operationrunner
{
    /// <summary>
    /// Runs a piece of work on a background thread while one or more progress viewers show its
    /// progress, then hands the outcome to a completion delegate.
    /// 
    /// A blocking run returns only after the work and the completion delegate have run, and gives
    /// back the work's result; the completion delegate runs on the calling thread. A non-blocking
    /// run returns at once (with the default value); its completion delegate is posted to the
    /// synchronization context of the calling thread, or runs on the worker thread when there is
    /// none.
    /// </summary>
    /// <typeparam name="TIn">The type of the input handed to the work</typeparam>
    /// <typeparam name="TOut">The type of the result of the work</typeparam>
    public class OperationRunner<TIn, TOut>
    {
        /// <summary>
        /// The work to run. The monitor reports progress to the viewers and tells the work when
        /// the user has cancelled.
        /// </summary>
        public delegate TOut RunWithProgress(TIn input, IProgressMonitor monitor);

        /// <summary>
        /// Called once the work has ended, with its input, its result, whether it was cancelled
        /// and the exception it threw (or null).
        /// </summary>
        public delegate void RunCompleted(TIn input, TOut result, bool isCancelled, Exception error);

        private readonly List<IProgressViewer> viewers = new List<IProgressViewer>();
        private readonly List<RunState> activeRuns = new List<RunState>();
        private readonly object runLock = new object();

        /// <summary>
        /// Creates a runner whose progress is shown by the given viewer. The viewer may be null,
        /// in which case nothing is shown.
        /// </summary>
        public OperationRunner(IProgressViewer viewer)
        {
            if (viewer != null)
            {
                viewers.Add(viewer);
            }
            CanCancel = true;
        }

        /// <summary>
        /// True to make Run wait until the work and the completion delegate are done.
        /// </summary>
        public bool IsBlocking { get; set; }

        /// <summary>
        /// True when the viewers may offer a cancel and Cancel may be called.
        /// </summary>
        public bool CanCancel { get; set; }

        /// <summary>
        /// True to let an exception thrown by a blocking run (one with no completion delegate to
        /// take it, or one thrown by the completion delegate) reach the caller of Run instead of
        /// being shown by the viewer.
        /// </summary>
        public bool ThrowExceptions { get; set; }

        /// <summary>
        /// True while a run is scheduled or executing.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                lock (runLock)
                {
                    return activeRuns.Count > 0;
                }
            }
        }

        /// <summary>
        /// Adds another viewer that is shown and updated together with the first one.
        /// </summary>
        public void AddProgressViewer(IProgressViewer viewer)
        {
            if (viewer != null)
            {
                lock (runLock)
                {
                    viewers.Add(viewer);
                }
            }
        }

        /// <summary>
        /// Asks every scheduled or executing run of this runner to stop. A scheduled run that has
        /// not started yet does not start; an executing run sees Canceled on its monitor.
        /// </summary>
        public void Cancel()
        {
            if (!CanCancel)
            {
                throw new InvalidOperationException("The operation can not be cancelled.");
            }
            RunState[] runs;
            lock (runLock)
            {
                runs = activeRuns.ToArray();
            }
            foreach (RunState run in runs)
            {
                run.Cancel();
            }
        }

        /// <summary>
        /// Runs the work without input and without a completion delegate.
        /// </summary>
        public TOut Run(RunWithProgress work)
        {
            return Run(work, default(TIn), null);
        }

        /// <summary>
        /// Runs the work on the given input without a completion delegate.
        /// </summary>
        public TOut Run(RunWithProgress work, TIn input)
        {
            return Run(work, input, null);
        }

        /// <summary>
        /// Runs the work on the given input and calls the completion delegate when it has ended.
        /// </summary>
        /// <returns>The result of the work for a blocking run, otherwise the default value</returns>
        public TOut Run(RunWithProgress work, TIn input, RunCompleted completed)
        {
            RunState run = CreateRun(work, input, completed, IsBlocking);
            return Execute(run);
        }

        /// <summary>
        /// Runs the work, without blocking, once the given number of milliseconds has passed.
        /// Cancel before that time drops the run, and the completion delegate is told it was
        /// cancelled.
        /// </summary>
        public void Schedule(int delayMilliseconds, RunWithProgress work, TIn input, RunCompleted completed)
        {
            RunState run = CreateRun(work, input, completed, false);
            Timer timer = null;
            timer = new Timer(delegate
            {
                timer.Dispose();
                // The viewers are shown on the thread that scheduled the run when it has a
                // synchronization context.
                if (run.Context != null)
                {
                    run.Context.Post(delegate { Execute(run); }, null);
                }
                else
                {
                    Execute(run);
                }
            }, null, Timeout.Infinite, Timeout.Infinite);
            timer.Change(Math.Max(0, delayMilliseconds), Timeout.Infinite);
        }

        private RunState CreateRun(RunWithProgress work, TIn input, RunCompleted completed, bool blocking)
        {
            if (work == null)
            {
                throw new ArgumentNullException("work");
            }
            RunState run;
            lock (runLock)
            {
                run = new RunState(this, work, input, completed, blocking, viewers.ToArray());
                activeRuns.Add(run);
            }
            return run;
        }

        private TOut Execute(RunState run)
        {
            EventHandler cancelHandler = CanCancel ? new EventHandler(delegate { run.Cancel(); }) : null;

            foreach (IProgressViewer viewer in run.Viewers)
            {
                viewer.Start();
            }

            if (!run.Blocking)
            {
                foreach (IProgressViewer viewer in run.Viewers)
                {
                    viewer.Show(false, cancelHandler);
                }
                if (run.Monitor.Canceled)
                {
                    // Cancelled while it was waiting to start: the work is never called.
                    run.Cancelled = true;
                    Finish(run);
                }
                else
                {
                    StartWorker(run);
                }
                return default(TOut);
            }

            StartWorker(run);
            foreach (IProgressViewer viewer in run.Viewers)
            {
                viewer.Show(true, cancelHandler);
            }
            WaitPumping(run.Done);

            Complete(run);
            return run.Result;
        }

        private void StartWorker(RunState run)
        {
            Thread worker = new Thread(delegate() { DoWork(run); });
            worker.IsBackground = true;
            worker.Name = "OperationRunner";
            worker.Start();
        }

        private void DoWork(RunState run)
        {
            try
            {
                run.Result = run.Work(run.Input, run.Monitor);
            }
            catch (OperationCanceledException)
            {
                run.Cancelled = true;
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "OperationRunner: the operation failed: " + e);
                run.Error = e;
            }
            if (run.Monitor.Canceled)
            {
                run.Cancelled = true;
            }
            ProgressMonitorUtil.Remove(run.Monitor);

            if (run.Blocking)
            {
                FinishViewers(run);
                run.Done.Set();
            }
            else
            {
                Finish(run);
            }
        }

        /// <summary>
        /// Ends a non-blocking run: the viewers and the completion delegate are called on the
        /// thread that started the run when it has a synchronization context.
        /// </summary>
        private void Finish(RunState run)
        {
            SendOrPostCallback end = delegate
            {
                FinishViewers(run);
                Complete(run);
            };
            if (run.Context != null)
            {
                run.Context.Post(end, null);
            }
            else
            {
                end(null);
            }
        }

        private void FinishViewers(RunState run)
        {
            lock (runLock)
            {
                activeRuns.Remove(run);
            }
            foreach (IProgressViewer viewer in run.Viewers)
            {
                try
                {
                    viewer.Finish(run.Cancelled);
                }
                catch (Exception e)
                {
                    RTCTrace.Msg(TraceLevel.Warning, "OperationRunner: the progress viewer failed to finish: " + e);
                }
            }
        }

        private void Complete(RunState run)
        {
            Exception unhandled = null;
            if (run.Completed != null)
            {
                try
                {
                    run.Completed(run.Input, run.Result, run.Cancelled, run.Error);
                }
                catch (Exception e)
                {
                    unhandled = e;
                }
            }
            else if (run.Error != null && !run.Cancelled)
            {
                unhandled = run.Error;
            }

            if (unhandled == null)
            {
                return;
            }
            if (run.Blocking && ThrowExceptions)
            {
                throw unhandled;
            }
            if (run.Viewers.Length > 0)
            {
                run.Viewers[0].ShowUnhandledException(unhandled.Message, unhandled);
            }
            else
            {
                RTCTrace.Msg(TraceLevel.Error, "OperationRunner: unhandled exception: " + unhandled);
            }
        }

        /// <summary>
        /// Waits for the event. On a thread with a dispatcher the dispatcher keeps running queued
        /// work meanwhile, so work that invokes onto this thread can go on.
        /// </summary>
        private static void WaitPumping(WaitHandle handle)
        {
            Dispatcher dispatcher = Dispatcher.FromThread(Thread.CurrentThread);
            if (dispatcher == null)
            {
                handle.WaitOne();
                return;
            }
            while (!handle.WaitOne(20))
            {
                dispatcher.Invoke(DispatcherPriority.Background, new ThreadStart(delegate { }));
            }
        }

        /// <summary>
        /// Everything one run needs, from its start to its completion.
        /// </summary>
        private class RunState
        {
            public RunState(OperationRunner<TIn, TOut> runner, RunWithProgress work, TIn input, RunCompleted completed, bool blocking, IProgressViewer[] viewers)
            {
                Work = work;
                Input = input;
                Completed = completed;
                Blocking = blocking;
                Viewers = viewers;
                Monitor = new ViewerProgressMonitor(viewers);
                Done = new ManualResetEvent(false);
                Context = blocking ? null : SynchronizationContext.Current;
            }

            public readonly RunWithProgress Work;
            public readonly TIn Input;
            public readonly RunCompleted Completed;
            public readonly bool Blocking;
            public readonly IProgressViewer[] Viewers;
            public readonly ViewerProgressMonitor Monitor;
            public readonly ManualResetEvent Done;
            public readonly SynchronizationContext Context;

            public TOut Result;
            public Exception Error;
            public volatile bool Cancelled;

            public void Cancel()
            {
                Monitor.SetCanceled();
            }
        }

        /// <summary>
        /// The root monitor of a run. It turns the work reported by the operation into a
        /// percentage and hands it, with the task and subtask names, to the viewers.
        /// </summary>
        private class ViewerProgressMonitor : IProgressMonitor
        {
            private readonly IProgressViewer[] viewers;
            private readonly object progressLock = new object();
            private volatile bool canceled;
            private int nestedBeginTasks;
            private double totalWork;
            private double worked;
            private string taskName = string.Empty;
            private string subTaskName = string.Empty;

            public ViewerProgressMonitor(IProgressViewer[] viewers)
            {
                this.viewers = viewers;
            }

            public void SetCanceled()
            {
                canceled = true;
            }

            public void BeginWork(string taskName, int work)
            {
                lock (progressLock)
                {
                    // Only the outermost task sets the name and the total; nested tasks on the
                    // same monitor are counted so that their Done calls are matched.
                    nestedBeginTasks++;
                    if (nestedBeginTasks > 1)
                    {
                        return;
                    }
                    this.taskName = taskName ?? string.Empty;
                    totalWork = work > 0 ? work : 0;
                    worked = 0;
                }
                Report();
            }

            public string Subtask
            {
                set
                {
                    lock (progressLock)
                    {
                        subTaskName = value ?? string.Empty;
                    }
                    Report();
                }
            }

            public void Worked(int work)
            {
                InternalWorked(work);
            }

            public void InternalWorked(double work)
            {
                if (work <= 0)
                {
                    return;
                }
                lock (progressLock)
                {
                    worked += work;
                }
                Report();
            }

            public bool Canceled
            {
                get { return canceled; }
            }

            public void Done()
            {
                lock (progressLock)
                {
                    if (nestedBeginTasks > 0 && --nestedBeginTasks > 0)
                    {
                        return;
                    }
                    worked = totalWork;
                }
                Report();
            }

            private void Report()
            {
                double percentage;
                string task;
                string subTask;
                lock (progressLock)
                {
                    percentage = totalWork > 0 ? Math.Min(100.0, worked * 100.0 / totalWork) : 0.0;
                    task = taskName;
                    subTask = subTaskName;
                }
                foreach (IProgressViewer viewer in viewers)
                {
                    try
                    {
                        viewer.ProgressChanged(percentage, task, subTask);
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "OperationRunner: the progress viewer failed to update: " + e);
                    }
                }
            }
        }
    }
}
