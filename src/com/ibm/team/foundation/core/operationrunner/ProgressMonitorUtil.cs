using System;
using System.Collections.Generic;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.foundation.core.operationrunner
{
    /// <summary>
    /// Null-tolerant helpers for progress monitors, plus a locked map from each root monitor to the
    /// sizes reported under it.
    /// </summary>
    public static class ProgressMonitorUtil
    {
        /** <summary>
		* <p>A convenient utility to turn a potentially null monitor into the null monitor.
		* Start of a long running operation. Provides access to a progress monitor instance meant to be used.</p>
		* <p>It's an error (assertion failure) to call this method when already servicing a <tt>beginTask</tt>
		* request. Must be followed by a matching call to <tt>done</tt> when the work is finished.</p>
		* Example Code: {@code
			public void someLongRunningOperation(IProgressMonitor monitor) {
				IProgressMonitor actualMonitor = ProgressMonitorUtil.beginWork(monitor, "Performing long task...", 10);
				try {
					for (int i = 0; i < 10; i++) {
						// begin work guarantees not null
						actualMonitor.InternalWorked(1);
						// report sub task, could be null
						if (monitor != null)
							monitor.Subtask = "patch report";
						// simulate a subtask here
						System.Threading.Thread.Sleep(300);
					}
				} finally {
					ProgressMonitorUtil.done(actualMonitor);
				}
			}
		} </summary>
		*/
        public static IProgressMonitor BeginWork(IProgressMonitor monitor, string taskName, int steps)
        {
            // Callers may pass null, so a no-op monitor is substituted and the returned monitor
            // can always be called without a check.
            if (monitor == null)
            {
                monitor = new NullProgressMonitor();
            }
            // Calling BeginWork on the substituted monitor as well keeps the later Done call
            // balanced for both paths.
            monitor.BeginWork(taskName, steps);
            return monitor;
        }

        /** <summary>
		* <p>Indicates the end of a long running operation. Should also be used to nullify the monitor object
		*    and to prevent some random call for begin work happening to it.</p>
		* </summary>
		*/
        public static void Done(IProgressMonitor monitor)
        {
            // Null is accepted so that a finally block can call Done even when the monitor was
            // never created.
            if (monitor != null)
            {
                monitor.Done();
            }
        }

        /** <summary>
		* <p>Users of this class should call <code>checkCancel</code> fairly regularly during a long running
		* operation to see if cancel has been requested by the user. If cancel is requested then the
		* user of this class may abort the operation to prevent unnecessary changes from being made in
		* what is probably a very expensive operation.</p>
		* </summary>
		*/
        public static void CheckCancel(IProgressMonitor monitor)
        {
            // Cancellation is signalled by an exception, so callers must let
            // OperationCanceledException unwind rather than swallow it.
            if (monitor != null && monitor.Canceled)
            {
                throw new OperationCanceledException();
            }
        }

        /** <summary>
		* <p>This method gets the root parent monitor that has been provided to all the operations.</p>
		* <p>This monitor is not necessarily the first monitor which was provided by the user, the reason for this method is that
		*    sometime the isCancelled is not set on the monitor on which it is set but on the parent monitor (for the hierarchy).</p>
		* </summary>
		*/
        public static IProgressMonitor GetParentMonitor(IProgressMonitor monitor)
        {
            // Walks ParentMonitor links while the current monitor is a SubProgressMonitor, and
            // stops at the first monitor of any other type.
            SubProgressMonitor subProgressMonitor = monitor as SubProgressMonitor;
            IProgressMonitor parentMonitor = subProgressMonitor != null ? subProgressMonitor.ParentMonitor : null;
            // A monitor that is not a SubProgressMonitor is its own root and is returned
            // unchanged, as is null.
            IProgressMonitor parentMonitorLast = monitor;
            while (parentMonitor != null)
            {
                subProgressMonitor = parentMonitor as SubProgressMonitor;
                parentMonitorLast = parentMonitor;
                parentMonitor = subProgressMonitor != null ? subProgressMonitor.ParentMonitor : null;
            }
            return parentMonitorLast;
        }

        /** <summary>
		* <p>This method provides all the trip values currently set for the subProgressMonitor hierarchy.
		*    This hierarchy allows the UI to be able to update the progress status bar corresponding to a workitem of the team service
		*    during a long running operation.</p>
		* </summary>
		*/
        public static List<int> GetTrips(IProgressMonitor pm)
        {
            // Returns the stored list itself, not a copy, so callers that enumerate it while
            // another thread adds to it are outside the lock.
            lock (lockMap)
            {
                if (pmMap.ContainsKey(pm))
                {
                    return pmMap[pm];
                }
            }
            return null;
        }

        /** <summary>
		* <p>Uses the monitor and the given param to relate the job corresponding to the monitor and its size.
		*    A monitor gets a virtual size with begin work and the params provided by begin work method gives the extent to which
		*    the monitor will run (param) and how much is each worked call reflecting to progress (steps) for the given task.</p>
		* <p>This information is used to compute how much actual progress each operation results to.</p>
		* </summary>
		*/
        public static void IncrementParentMonitorCount(IProgressMonitor pm, int param)
        {
            // Entries are grouped under the root monitor, so all sub monitors of one hierarchy
            // append to a single list.
            lock (lockMap)
            {
                try
                {
                    if (pm != null)
                    {
                        IProgressMonitor parentMonitor = GetParentMonitor(pm);
                        if (pmMap.ContainsKey(parentMonitor))
                        {
                            List<int> listVal = pmMap[parentMonitor];
                            listVal.Add(param);
                        }
                        else
                        {
                            List<int> listVal = new List<int>();
                            listVal.Add(param);
                            pmMap.Add(parentMonitor, listVal);
                        }

                    }
                }
                catch (Exception e)
                {
                    // Failures are only traced, so progress bookkeeping can never abort the
                    // operation that reports it.
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Exception in computing Progress Monitor Hierarchy " + e.ToString());
                }
            }
        }

        /** <summary>
		* <p>This method removes the corresponding pm and its associated list of params from holding any reference in the progress monitor map.</p>
		* <p>This allows the garbage collection to kick in.</p>
		* </summary>
		*/
		internal static void Remove(IProgressMonitor pm)
        {
            // Entries are only dropped here; any root that is never removed stays referenced for
            // the life of the process.
            lock (lockMap)
            {
                if (pmMap.ContainsKey(pm))
                {
                    pmMap.Remove(pm);
                }
            }
        }

        /// <summary>
        /// Public and mutable; any code touching pmMap directly must take this same lock.
        /// </summary>
        public static object lockMap = new object();
        public static Dictionary<Object, List<int>> pmMap = new Dictionary<Object, List<int>>();
    }
}
