using System;
using System.Diagnostics;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.filesystem.client
{
    /// <summary>
    /// Process-wide hub through which the ports data cache tells views that its port data or the
    /// gap status of a component changed. Listeners read the cache again; the event args carry no
    /// details. One failing handler is traced and does not stop the others.
    /// </summary>
    public class PortsCacheEventsMediator
    {
        private static readonly PortsCacheEventsMediator instance = new PortsCacheEventsMediator();

        public event EventHandler<EventArgs> PortDataCacheUpdatedEvent;

        public event EventHandler<EventArgs> GapStatusChangedEvent;

        private PortsCacheEventsMediator() { }

        public static PortsCacheEventsMediator DefaultInstance
        {
            get { return instance; }
        }

        public void InvokePortDataCacheUpdatedEvent(Object sender, EventArgs e)
        {
            Invoke(PortDataCacheUpdatedEvent, sender, e);
        }

        public void InvokeGapStatusChangedEvent(Object sender, EventArgs e)
        {
            Invoke(GapStatusChangedEvent, sender, e);
        }

        private static void Invoke(EventHandler<EventArgs> handlers, Object sender, EventArgs e)
        {
            if (handlers == null)
            {
                return;
            }
            foreach (EventHandler<EventArgs> handler in handlers.GetInvocationList())
            {
                try
                {
                    handler(sender, e);
                }
                catch (Exception ex)
                {
                    RTCTrace.Msg(TraceLevel.Warning, "PortsCacheEventsMediator: a handler failed: " + ex);
                }
            }
        }
    }
}
