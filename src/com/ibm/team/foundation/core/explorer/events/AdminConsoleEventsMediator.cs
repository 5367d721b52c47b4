using System;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.foundation.core.explorer.events
{
	public sealed class AdminConsoleEventsMediator
	{
        private static object lockInstance = new object();
        private static AdminConsoleEventsMediator instance = null;

		/// <summary>
		/// Occurs when [connected to Jazz].
		/// </summary>
        public event EventHandler<EventArgs> ConnectedToJazz;

        /// <summary>
        /// Occurs when [Save Preferences].
        /// </summary>
        public event EventHandler<EventArgs> SavePreferences;

		/// <summary>
		/// Initializes a new instance of the <see cref="AdminConsoleEventsMediator"/> class.
		/// </summary>
        private AdminConsoleEventsMediator()
		{
		}

		/// <summary>
		/// Gets the default instance.
		/// </summary>
		/// <value>The default instance.</value>
        public static AdminConsoleEventsMediator DefaultInstance
		{
			get
			{
				try
				{
                    System.Threading.Monitor.Enter(lockInstance);
                    if (instance == null)
					{
                        instance = new AdminConsoleEventsMediator();
					}
				}
				finally
				{
                    System.Threading.Monitor.Exit(lockInstance);
				}
                return instance;
			}
		}

        /// <summary>
        /// Called when [connected to Jazz].
        /// </summary>
        public void OnConnectedToJazz()
		{
            // Each handler's exception is caught and traced at Warning level, so one failing
            // subscriber never stops the rest or reaches the caller.
            if (ConnectedToJazz != null)
            {
                // Get the list of delegates attached to the event and invoke them
                // separately, that way any exeptions are held for each delegate and
                // do not prevent other delegates from executing
                Delegate[] invList = ConnectedToJazz.GetInvocationList();

                foreach (Delegate del in invList)
                {
                    try
                    {
                        // DynamicInvoke wraps a handler's exception in a
                        // TargetInvocationException, so the traced message is the wrapper's, not
                        // the handler's own.
                        del.DynamicInvoke(new Object[] { this, new EventArgs() });
                    }
                    catch (System.Exception e)
                    {
                        RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning,
                            "CoreEventsMediator::OnConnectedToJazz:Error responding conencted to Jazz : " + e.Message);
                    }
                }
            }
		}

        public void OnSavePreferences()
        {
            if (SavePreferences != null)
            {
                // Get the list of delegates attached to the event and invoke them
                // separately, that way any exeptions are held for each delegate and
                // do not prevent other delegates from executing
                Delegate[] invList = SavePreferences.GetInvocationList();

                // Same isolation as OnConnectedToJazz: a failing save handler is only traced, so
                // callers cannot tell whether the preferences were saved.
                foreach (Delegate del in invList)
                {
                    try
                    {
                        del.DynamicInvoke(new Object[] { this, new EventArgs() });
                    }
                    catch (System.Exception e)
                    {
                        RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning,
                            "AdminConsoleEventsMediator::OnSavePreferences:Error saving preferences : " + e.Message);
                    }
                }
            }
        }
    }

}
