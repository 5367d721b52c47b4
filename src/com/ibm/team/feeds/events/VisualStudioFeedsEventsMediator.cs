/*
 * A lazily created singleton, guarded by a lock, that carries two Visual Studio side events: an
 * inline comment being added and a feeds tool window being disposed. Each raiser calls the
 * subscribers one at a time from a snapshot of the invocation list. It catches and traces any
 * exception so one failing handler does not stop the rest, and it logs a success line only when
 * none threw. The raisers are internal, so only this assembly can fire these events, while any
 * code can subscribe.
 */
using System;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.foundation.ui;
using System.Diagnostics;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.feeds.events
{
    public class VisualStudioFeedsEventsMediator
    {
        private static VisualStudioFeedsEventsMediator instance = null;
        private static object lockInstance = new object();

        private VisualStudioFeedsEventsMediator()
        {
        }

        public static VisualStudioFeedsEventsMediator DefaultInstance
        {
            get
            {
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new VisualStudioFeedsEventsMediator();
                    }
                }
                return instance;
            }
        }

        public event EventHandler<InlineCommentEventArgs> CommentAdded;

        public event EventHandler<FeedsToolWindowEventArgs> FeedsToolWindowDisposed;

        internal void OnCommentAdded(InlineCommentEventArgs args)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "Firing CommentAdded event for Feeds");
            if (this.CommentAdded == null)
            {
                RTCTrace.Msg(TraceLevel.Verbose, "CommentAdded - No delegates exist");
                return;
            }

            // With a snapshot, handlers added or removed during the loop do not change this round
            // of calls.
            Delegate[] invocationList = CommentAdded.GetInvocationList();
            bool previousException = false;
            foreach (Delegate del in invocationList)
            {
                try
                {
                    // DynamicInvoke wraps a handler's exception in TargetInvocationException, and
                    // the catch below takes that too.
                    del.DynamicInvoke(this, args);
                }
                catch (Exception ex)
                {
                    previousException = true;
                    // Traced at Info, which Msg writes only when a switch is at Info or Verbose.
                    RTCTrace.Msg(TraceLevel.Info, "OnCommentAdded: Error invoking event :" + ex);
                }
            }

            if (!previousException)
            {
                RTCTrace.Msg(TraceLevel.Verbose, "CommentAdded event for Feeds fired successfully");
            }
        }

        /// <summary>
        /// Raised from FeedsToolWindow.Dispose; FeedsToolWindowCache subscribes to this event to
        /// drop the disposed window.
        /// </summary>
        internal void OnFeedsToolWindowDisposed(FeedsToolWindowEventArgs args) 
        {
            RTCTrace.Msg(TraceLevel.Verbose, "Firing OnFeedsToolWindowDisposed for Feeds");
            if (this.FeedsToolWindowDisposed ==null)
            {
                RTCTrace.Msg(TraceLevel.Verbose, "OnFeedsToolWindowDisposed - No delegates exist");
                return;
            }

            Delegate[] invocationList = FeedsToolWindowDisposed.GetInvocationList();
            bool previousException = false;
            foreach (Delegate del in invocationList)
            {
                try
                {
                    del.DynamicInvoke(this, args);
                }
                catch (Exception ex)
                {
                    previousException = true;
                    RTCTrace.Msg(TraceLevel.Info, "OnFeedsToolWindowDisposed: Error invoking event : :" + ex);
                }
            }

            if (!previousException)
            {
                RTCTrace.Msg(TraceLevel.Verbose, "OnFeedsToolWindowDisposed for Feeds fired successfully");
            }
        }
    }
}
