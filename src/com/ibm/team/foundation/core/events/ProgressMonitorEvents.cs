using System;
using System.Reflection;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.status;

namespace com.ibm.team.foundation.core.events
{
    /// <summary>
    /// Raises events whose handlers take a progress monitor (ProgressMonitorEventHandler). Each
    /// handler gets an equal share of the monitor's work. A handler that throws does not stop the
    /// others: its failure is added to the given status.
    /// </summary>
    public static class ProgressMonitorEvents
    {
        /// <summary>
        /// Calls each handler of the invocation list with the sender, the arguments and a sub
        /// monitor of one unit.
        /// </summary>
        /// <param name="handlers">the invocation list of the event</param>
        /// <param name="sender">the object raising the event</param>
        /// <param name="args">the event arguments</param>
        /// <param name="monitor">the monitor to report progress to; may be null</param>
        /// <param name="status">collects an ERROR status for every handler that failed</param>
        public static void RaiseEvent(Delegate[] handlers, Object sender, EventArgs args, IProgressMonitor monitor, MultiStatus status)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, String.Empty, handlers.Length);
            try
            {
                foreach (Delegate handler in handlers)
                {
                    ProgressMonitorUtil.CheckCancel(monitor);
                    try
                    {
                        handler.DynamicInvoke(sender, args, new SubProgressMonitor(monitor, 1));
                    }
                    catch (TargetInvocationException e)
                    {
                        Exception cause = e.InnerException ?? e;
                        if (cause is OperationCanceledException)
                        {
                            throw cause;
                        }
                        status.Add(new Status(Severity.ERROR, cause.Message, cause));
                    }
                }
            }
            finally
            {
                monitor.Done();
            }
        }
    }
}
