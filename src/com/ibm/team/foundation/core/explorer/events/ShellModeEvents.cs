/*
 * Propagates a change of the shell's operating mode. ShellModeEventsMediator.OnModeChange reads
 * the persisted basic/advanced preference and invokes each ModeChangeEvent subscriber in turn,
 * giving each its own slice of a progress monitor. ShellModeEventsHandler, created by its static
 * constructor, subscribes to that event and copies the mode into
 * ClientEnvironment.ModeOfOperation. Before any handler runs, OnModeChange must obtain a timed
 * lock on the mediator, retrying until it succeeds or the monitor is cancelled.
 */
using System;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.explorer.preferences;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;

namespace com.ibm.team.foundation.core.explorer.events
{
    /// <summary>
    /// Carries the mode read from preferences and a sub-monitor sized to this subscriber's share of
    /// the work.
    /// </summary>
    public class ShellModeEventArgs : EventArgs
    {
        public readonly ModeOfOperation Mode;
        public readonly IProgressMonitor Monitor;
	   public ShellModeEventArgs(ModeOfOperation mode, IProgressMonitor monitor)
	   {
		  Mode = mode;
            Monitor = monitor;
	   }
    }

    public class ShellModeEventsHandler
    {
        public static readonly ShellModeEventsHandler DefaultInstance;

        /// <summary>
        /// Creating the single instance here performs the subscription, so the handler is attached
        /// when the ShellModeEventsHandler type is first initialized, not when OnModeChange runs.
        /// </summary>
        static ShellModeEventsHandler()
        {
            DefaultInstance = new ShellModeEventsHandler();
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ShellModeEventsHandler"/> class.
        /// </summary>
        private ShellModeEventsHandler()
        {
            ShellModeEventsMediator.DefaultInstance.ModeChangeEvent += new EventHandler<ShellModeEventArgs>(DefaultInstance_ModeChangeEvent);
        }

        /// <summary>
        /// Defaults the instance mode change event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="com.ibm.team.foundation.core.explorer.events.ShellModeEventArgs"/> instance containing the event data.</param>
        private void DefaultInstance_ModeChangeEvent(object sender, ShellModeEventArgs e)
        {
            // Serializes mode updates made through this handler instance.
            lock (this)
            {
                SwitchModeOfOperation(e);
            }
        }

        /// <summary>
        /// Switches the mode of operation.
        /// </summary>
        /// <param name="args">The <see cref="com.ibm.team.foundation.core.explorer.events.ShellModeEventArgs"/> instance containing the event data.</param>
        private void SwitchModeOfOperation(ShellModeEventArgs args)
        {
            ClientEnvironment.ModeOfOperation = args.Mode;
        }
    }

    public sealed class ShellModeEventsMediator
    {
        private static ShellModeEventsMediator _defaultInstance;
        private static readonly object LockInstance = new object();

        public event EventHandler<ShellModeEventArgs> ModeChangeEvent;

        /// <summary>
        /// Gets the default instance.
        /// </summary>
        /// <value>The default instance.</value>
        public static ShellModeEventsMediator DefaultInstance
        {
            get
            {
                try
                {
                    System.Threading.Monitor.Enter(LockInstance);
                    if (_defaultInstance == null)
                    {
                        _defaultInstance = new ShellModeEventsMediator();
                    }
                    // Returning inside try still runs the finally block, so the monitor is
                    // released on every path.
                    return _defaultInstance;
                }
                finally
                {
                    System.Threading.Monitor.Exit(LockInstance);

                }
            }
        }

        private ShellModeEventsMediator()
        {
        }

        /// <summary>
        /// Called when [mode change].
        /// </summary>
        /// <param name="monitor">The monitor.</param>
        public void OnModeChange(IProgressMonitor monitor)
        {
            try
            {
                int counter = 0;
                // Replaces the caller's monitor with the one BeginWork returns, declaring 100
                // units of work for the sub-monitors below to divide.
                monitor = ProgressMonitorUtil.BeginWork(monitor, 
                    resources.Core_WinExplorerResources.SWITCHING_MODE, 100);

                while (true)
                {
                    monitor.Subtask = resources.Core_WinExplorerResources.OBTAINING_LOCK;
                    // Uses 5000 as the wait argument; when HasLock is false, the loop checks
                    // cancellation, logs the retry count and tries again.
                    using (var @lock = new locking.TimedLock<object>(this, 5000))
                    {
                        if (@lock.HasLock)
                        {

                            monitor.Subtask = resources.Core_WinExplorerResources.OPERATION_IN_PORGRESS;
                            // obtain the current state of the shell from persisted preferences
                            ShellPreferences shellPreference = RTCShellPreferencesManager.DefaultInstance.GetShellPreferences();
                            bool basicMode = shellPreference.RTCShellModePreferences.IsBasicMode;
                            // The mode comes from persisted preferences, not from the caller, so
                            // the preference must be saved before this is called.
                            ModeOfOperation mode = basicMode ? ModeOfOperation.Basic : ModeOfOperation.Advanced;

                            if (ModeChangeEvent != null)
                            {
                                //use the progress monitor to transfer progress information from
                                //the event invokation to the progress monitor from the event invokation
                                Delegate[] delegates = ModeChangeEvent.GetInvocationList();
                                if (delegates == null) return;

                                int numberOfDelegates = delegates.Length;
                                int workPerDelegate = 10;
                                // Integer division means three subscribers get 33 units each, so
                                // 99 of the 100 units are handed out.
                                if (numberOfDelegates != 0)
                                    workPerDelegate = (100 / numberOfDelegates);

                                foreach (Delegate delegateItem in delegates)
                                {
                                    ShellModeEventArgs switchModeEventArgs =
                                        new ShellModeEventArgs(mode, 
                                                new SubProgressMonitor(monitor, workPerDelegate));

                                    // Subscribers run in sequence on this thread inside the timed
                                    // lock's using block. An exception from one, wrapped in
                                    // TargetInvocationException by DynamicInvoke, stops the rest
                                    // and leaves the loop.
                                    delegateItem.DynamicInvoke(new object[] { this, switchModeEventArgs });
                                }
                            }
                            // Exits the retry loop once the subscribers have run, or at once when
                            // there are none.
                            break;
                        }

                        if (monitor.Canceled)
                        {
                            // Cancellation is checked only after a failed lock attempt; the
                            // finally block still calls Done.
                            return;
                        }
                        counter++;
                        RTCTrace.Msg(TraceLevel.Info, string.Format("Waited {0} times to obtain lock to enter switch mode operation", counter));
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
