/*
 * Carries finished-build messages, keyed by string, to subscribers through a lazily created
 * singleton. OnBuildDone calls each subscriber separately, so one failing handler is traced and
 * does not stop the rest. Every handler gets its own BuildEventArgs, but all of them share the
 * same dictionary instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using com.ibm.team.foundation.core.data;
using com.ibm.team.RTC.NET.diagnostic;
namespace com.ibm.team.foundation.core.events
{
    public class BuildEventArgs : EventArgs
    {
        public IDictionary<string, MessageInfomation> MessageList { get; private set; }

        public BuildEventArgs(IDictionary<string, MessageInfomation> messageList)
        {
            MessageList = messageList;
        }
    }

    public class SolutionBuildEventMediator
    {
        private static SolutionBuildEventMediator instance = null;
        private static readonly object lockInstance = new object();

        private SolutionBuildEventMediator() { }

        public static SolutionBuildEventMediator DefaultInstance
        {
            get
            {
                // The lock makes sure concurrent first callers get a single instance.
                lock (lockInstance)
                {
                    if (null == instance)
                    {
                        instance = new SolutionBuildEventMediator();
                    }
                }
                return instance;
            }

        }

        public event EventHandler<BuildEventArgs> BuildDone;

        public void OnBuildDone(IDictionary<string, MessageInfomation> messageList)
        {
            // The local copy keeps a handler that unsubscribes during the raise from turning the
            // event null between the check and the call.
            EventHandler<BuildEventArgs> temp = BuildDone;
            if (null != temp)
            {
                Delegate[] handlers = temp.GetInvocationList();

                foreach (Delegate handler in handlers)
                {
                    try
                    {
                        // DynamicInvoke wraps a handler's exception in TargetInvocationException,
                        // so the traced message is that wrapper's text.
                        handler.DynamicInvoke(new object[] { this, new BuildEventArgs(messageList) });
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "SolutionBuildEventMediator::OnBuildDone: " + e.Message);
                    }
                }
            }
        }
    }
}
