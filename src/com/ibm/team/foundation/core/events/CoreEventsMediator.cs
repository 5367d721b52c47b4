using System;
using System.Diagnostics;
using com.ibm.team.foundation.core.data;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.foundation.core.events
{
    /// <summary>
    /// Simple event mediator for infrastructure core.
    /// Thru this class the main RTC client forum for example, 
    /// can initiate a clear history
    /// </summary>
	public class CoreEventsMediator
	{
		private static CoreEventsMediator instance = null;
		private static object lockInstance = new object();

        /// <summary>
        /// Event delegate used for clearing history
        /// </summary>
		public event EventHandler<System.EventArgs> ClearHistory;
        /// <summary>
        /// Event delegate used for Preference Changes
        /// </summary>
        public event EventHandler<System.EventArgs> NotificationPreferenceChanged;

        /// <summary>
        /// Event delegate used for Current Work Preference Changes
        /// </summary>
        public event EventHandler<System.EventArgs> CurrentWorkPreferenceChanged;

        /// <summary>
        /// Event delegate used for subscribe on WorkItem comments Preference Changes
        /// </summary>
        public event EventHandler<System.EventArgs> SubscribeWorkItemPreferenceChanged;

        /// <summary>
        /// Event delegate used for Security Preference Changes
        /// </summary>
        public event EventHandler<EventArgs> SecurityPreferenceChanged;

        /// <summary>
        /// Event delegate used for as a notification for you have new advise 
        /// about problems in the process of the operation
        /// </summary>
        public event EventHandler<AdviseEventArgs> NewOperationAdvice;

        /// <summary>
        /// Event delegate used when the user clicked on the expander icon or text
        /// </summary>
		public event EventHandler<EventArgs> ExpanderItemExpandCollapse;

        /// <summary>
        /// Event delegate used to notify when the daemon is no longer logged in
        /// </summary>
		public event EventHandler<EventArgs> DaemonNotLoggedIn;

		private CoreEventsMediator() { }

		/// <summary>
		/// Creation happens under the lock, so concurrent first calls still share one instance.
		/// </summary>
		public static CoreEventsMediator DefaultInstance
		{
			get
			{
				lock (lockInstance)
				{
					if (null == instance)
					{
						instance = new CoreEventsMediator();
					}
				}

				return instance;
			}

		}

		/// <summary>
		/// Each raiser copies the event into a local first, so a handler removed during the call
		/// cannot turn the delegate null between the check and the use.
		/// </summary>
		public void OnClearHistory()
		{
			EventHandler<System.EventArgs> temp = ClearHistory;
			if (null != temp)
			{
				// Handlers are called one by one from the invocation list, so an exception in one
				// is traced and the rest still run.
				System.Delegate[] handlers = temp.GetInvocationList();

				foreach (System.Delegate handler in handlers)
				{
					try
					{
						// DynamicInvoke wraps a handler's exception in TargetInvocationException;
						// the catch below still receives it.
						handler.DynamicInvoke(new object[] { this, new System.EventArgs() });
					}
					catch (Exception e)
					{
						RTCTrace.Msg(TraceLevel.Warning, "CoreEventsMediator::OnClearHistory:Error responding to clear history : " + e.Message);
					}
				}
			}
		}

		/// <summary>
		/// Send IsNotification Changed notification
		/// </summary>
        /// <param name="args"></param>
		public void OnNotificationPreferenceChanged(System.EventArgs args)
		{
			EventHandler<System.EventArgs> temp = NotificationPreferenceChanged;
			if (null != temp)
			{
				System.Delegate[] handlers = temp.GetInvocationList();

				foreach (System.Delegate handler in handlers)
				{
					try
					{
						handler.DynamicInvoke(new object[] { this, args });
					}
					catch (Exception e)
					{
						RTCTrace.Msg(TraceLevel.Warning, "CoreEventsMediator::OnNotificationPreferenceChanged:Error responding to Notificaiton Preference Change : " + e.Message);
					}
				}
			}
		}

        /// <summary>
        /// Send Current Work Preference Changed notification
        /// </summary>
        /// <param name="args"></param>
        public void OnCurrentWorkPreferenceChanged(System.EventArgs args)
        {
            EventHandler<System.EventArgs> temp = CurrentWorkPreferenceChanged;
            if (null != temp)
            {
                System.Delegate[] handlers = temp.GetInvocationList();

                foreach (System.Delegate handler in handlers)
                {
                    try
                    {
                        handler.DynamicInvoke(new object[] { this, args });
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "CoreEventsMediator::OnCurrentWorkPreferenceChanged:Error responding to Current Work Preference Change : " + e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Send Subscribe WorkItem Comments Preference Changed notification
        /// </summary>
        /// <param name="args"></param>
        public void OnSubscribeWorkItemPreferenceChanged(System.EventArgs args)
        {
            EventHandler<System.EventArgs> temp = SubscribeWorkItemPreferenceChanged;
            if (null != temp)
            {
                System.Delegate[] handlers = temp.GetInvocationList();

                foreach (System.Delegate handler in handlers)
                {
                    try
                    {
                        handler.DynamicInvoke(new object[] { this, args });
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "CoreEventsMediator::OnSubscribeWorkItemPreferenceChanged:Error responding to - subscribe on comment - Preference Change : " + e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Send Security Preference Changed notification
        /// </summary>
        /// <param name="args"></param>
        public void OnSecurityPreferenceChanged(System.EventArgs args)
        {
            EventHandler<EventArgs> temp = SecurityPreferenceChanged;
            if (null != temp)
            {
                System.Delegate[] handlers = temp.GetInvocationList();

                foreach (System.Delegate handler in handlers)
                {
                    try
                    {
                        handler.DynamicInvoke(new object[] { this, args });
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "CoreEventsMediator::OnSecurityPreferenceChanged:Error responding to Security Preference Change : " + e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Send Notification incoming the data that should be dispplayed
        /// </summary>
        /// <param name="args"></param>
        public bool OnNewOperationAdvise(OperationData[] args)
        {
            bool notificationReceived = false;
            EventHandler<AdviseEventArgs> temp = NewOperationAdvice;
            if (null != temp)
            {
                System.Delegate[] handlers = temp.GetInvocationList();
                // One args object is shared by all handlers, and its Advises array is the caller's
                // own array, not a copy.
                AdviseEventArgs newArgs = new AdviseEventArgs(args);
                foreach (System.Delegate handler in handlers)
                {
                    try
                    {
                        handler.DynamicInvoke(new object[] { this, newArgs });                        
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "CoreEventsMediator::NewOperationAdvice:Error responding to Notificaiton Preference Change : " + e.Message);
                    }
                }
                notificationReceived= true;
            }
            return notificationReceived;
        }

        /// <summary>
        /// Handler failures are traced and do not stop the remaining handlers.
        /// </summary>
        public void OnExpanderItemExpandCollapse(System.EventArgs args)
        {
            EventHandler<System.EventArgs> temp = ExpanderItemExpandCollapse;
            if (null != temp)
            {
                System.Delegate[] handlers = temp.GetInvocationList();

                foreach (System.Delegate handler in handlers)
                {
                    try
                    {
                        handler.DynamicInvoke(new object[] { this, args });
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "CoreEventsMediator::ExpanderItemExpandCollapse:Error responding to Expand/Collapse event : " + e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Notify that the daemon is not logged in
        /// </summary>
        public void OnDaemonNotLoggedIn()
        {
            EventHandler<EventArgs> temp = DaemonNotLoggedIn;
            if (null != temp)
            {
                System.Delegate[] handlers = temp.GetInvocationList();

                foreach (System.Delegate handler in handlers)
                {
                    try
                    {
                        handler.DynamicInvoke(new object[] { this, new System.EventArgs() });
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "CoreEventsMediator::OnDaemonNotLoggedIn:Error responding to DaemonNotLoggedIn event : " + e.Message);
                    }
                }
            }
        }
        
	}
}
