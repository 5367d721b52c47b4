using System;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client.resources;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.repository.client.internalimpl.jazzhub
{
    /// <summary>
    /// Singleton that relays connection life-cycle notifications to listeners. Each raise walks the
    /// invocation list itself, so one failing handler is logged and the rest still run.
    /// </summary>
    public class JazzHubEventsMediator
    {
        #region Private Storage
        /// <summary>
        /// Created lazily on first use of DefaultInstance and shared for the process lifetime.
        /// </summary>
        private static JazzHubEventsMediator instance = null;
        private static object lockInstance = new object();
        #endregion

        #region Public Events
        /// <summary>
        /// Fired when a JazzHub connection is added.
        /// </summary>
        public event EventHandler<RepositoryOperationEventArgs> JazzHubConnectionAdded;

        /// <summary>
        /// Fired when a JazzHub connection is removed.
        /// </summary>
        public event EventHandler<RepositoryOperationEventArgs> JazzHubConnectionRemoved;

        /// <summary>
        /// Fired when a user has logged into a JazzHub connection.
        /// Handlers are only invoked while the connection is still logged in.
        /// </summary>
		public event EventHandler<RepositoryOperationEventArgs> JazzHubConnectionLoggedIn;
        /// <summary>
        /// Occurs after the jazzhub client has logged in but before load.
        /// This allows adapters to perform additional work such as setting relationship
        /// properties on configurations.
        /// </summary>
        public event EventHandler<RepositoryOperationEventArgs> JazzHubConnectionLogInPhase1;
        /// <summary>
        /// Occurs if the log in failed with an error.
        /// </summary>
        public event EventHandler<RepositoryOperationEventArgs> JazzHubConnectionLoginError;

        /// <summary>
        /// Occurs after the repository has been logged out.
        /// </summary>
        public event EventHandler<RepositoryOperationEventArgs> JazzHubConnectionLoggedOut;

        /// <summary>
        /// Occurs if the log in was canceled by the user.
        /// </summary>
        public event EventHandler<RepositoryOperationEventArgs> JazzHubConnectionLoginCanceled;

        /// <summary>
        /// Fired when a repository's properties have been changed.
        /// </summary>
        public event EventHandler<RepositoryOperationEventArgs> JazzHubConnectionPropertiesChanged;
        #endregion

        #region Life cycle
        /// <summary>
        /// Private so the only way to get an instance is through DefaultInstance.
        /// </summary>
        private JazzHubEventsMediator()
        {

        }

        /// <summary>
        /// Singleton behavior of the JazzHubEventsMediator
        /// </summary>
        public static JazzHubEventsMediator DefaultInstance
        {
            get
            {
                // The lock keeps two threads that read DefaultInstance at the same time from
                // creating two mediators.
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new JazzHubEventsMediator();
                    }
                }
                // Once assigned, the instance is never replaced, so returning it outside the lock
                // always yields the same object.
                return instance;
            }
        }
        #endregion

        #region Event Mediation
        /// <summary>
        /// Invoked when a JazzHub connection has logged in.  Fires the JazzHubConnectionLoggedIn event.
        /// </summary>
        internal void OnJazzHubLogin(ITeamRepository jazzHubConnection)
        {
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "JazzHubConnectionEventMediator::OnJazzHubConnectionLogin - JazzHub connection log in event for " + jazzHubConnection.ConnectionInfo.RepositoryURI);

            bool handlerExceptionOccurred = false;
            if (JazzHubConnectionLoggedIn != null)
            {
                // Handlers are invoked one at a time rather than by raising the event, so an
                // exception in one does not stop the rest.
                foreach (Delegate d in JazzHubConnectionLoggedIn.GetInvocationList())
                {
                    try
                    {
                        // Jazzhub user may have been logged out by a previous event during this processing if connection error etc. occurred
                        if (jazzHubConnection.State == TeamRepositoryState.LOGGED_IN)
                        {
                            // Each handler gets its own event args object.
                            d.DynamicInvoke(this, new RepositoryOperationEventArgs(jazzHubConnection));
                        }
                    }
                    catch (Exception ex)
                    {
                        // Only suppresses the completion trace; remaining handlers still run and
                        // no exception leaves this method.
                        handlerExceptionOccurred = true;
                        RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "JazzHubConnectionEventMediator::OnRepositoryLogin: Error responding to jazzHub Connection login : " + ex.Message);
                    }
                }
            }

            // The completion message is traced only when every handler returned without throwing.
            if (!handlerExceptionOccurred)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "JazzHubConnectionEventMediator::OnRepositoryLogin - Repository log in complete for " + jazzHubConnection.ConnectionInfo.RepositoryURI);
            }
        }

        /// <summary>
        /// Invoked after log in and before load.  Fires the JazzHubConnectionLogInPhase1 event.
        /// </summary>
        internal void OnJazzHubLoginPhase1(ITeamRepository repository, IProgressMonitor monitor)
        {
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "JazzHubEventsMediator::OnJazzHubLoginPhase1 - JazzHub log in phase 1event for " + repository.ConnectionInfo.RepositoryURI);

            bool handlerExceptionOccurred = false;
            if (JazzHubConnectionLogInPhase1 != null)
            {
                // The list is captured once so its length matches the work units passed to
                // BeginWork.
                Delegate[] clients = JazzHubConnectionLogInPhase1.GetInvocationList();
                // One unit per handler; each handler reports into a SubProgressMonitor of 1 unit.
                // With 3 handlers the total is 3.
                monitor = ProgressMonitorUtil.BeginWork(monitor, RepositoryClientResources.REPOSITORY_LOGIN_MESSAGE, clients.Length);
                try
                {
                    foreach (Delegate d in clients)
                    {
                        try
                        {
                            // A handler that runs after an earlier one logged the connection out
                            // is skipped.
                            if (repository.State == TeamRepositoryState.LOGGED_IN)
                            {
                                RepositoryOperationEventArgs eventArgs = new RepositoryOperationEventArgs(repository, new SubProgressMonitor(monitor, 1));
                                d.DynamicInvoke(this, eventArgs);
                                // Once a handler has taken the connection out of LOGGED_IN, the
                                // remaining handlers are not run at all.
                                if (repository.State != TeamRepositoryState.LOGGED_IN)
                                {
                                    break;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A throwing handler does not stop the loop, unlike a change in
                            // ErrorState.
                            handlerExceptionOccurred = true;
                            RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "JazzHubEventsMediator::OnJazzHubLoginPhase1: Error responding to jazzhub login : " + ex.Message);
                        }
                    }
                }
                finally
                {
                    // Runs even if a handler throws, so the monitor is always closed.
                    monitor.Done();
                }
            }

            if (!handlerExceptionOccurred)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "TeamRepositoryEventMediator::OnRepositoryLoginPhase1 - Repository log in complete for " + repository.ConnectionInfo.RepositoryURI);
            }
        }

        /// <summary>
        /// Invoked if a log in failed.  Fires the JazzHubConnectionLoginError event.
        /// </summary>
        internal void OnJazzHubLoginError(ITeamRepository jazzHubConnection)
        {
            // Failures here are only traced and never escape; there is no completion trace.
            if (JazzHubConnectionLoginError != null)
            {
                foreach (Delegate d in JazzHubConnectionLoginError.GetInvocationList())
                {
                    try
                    {
                        d.DynamicInvoke(this, new RepositoryOperationEventArgs(jazzHubConnection));
                    }
                    catch (Exception ex)
                    {
                        RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "JazzHubConnectionEventMediator::OnJazzHubConnectionLoginError:Error responding to jazzHubConnection login error : " + ex.Message);
                    }
                }
            }

        }

        /// <summary>
        /// Invoked if a log in was attempted but canceled by the user.
        /// </summary>
        internal void OnJazzHubLoginCanceled(ITeamRepository jazzHubConnection)
        {
            // Each handler runs inside its own try, so one throwing handler does not keep the
            // others from being notified of the cancel.
            if (JazzHubConnectionLoginCanceled != null)
            {
                foreach (Delegate d in JazzHubConnectionLoginCanceled.GetInvocationList())
                {
                    try
                    {
                        d.DynamicInvoke(this, new RepositoryOperationEventArgs(jazzHubConnection));
                    }
                    catch (Exception ex)
                    {
                        RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "JazzHubConnectionEventMediator::OnJazzHubLoginCanceled:Error responding to jazzHubConnection login cancel : " + ex.Message);
                    }
                }
            }

        }

        /// <summary>
        /// Invoked for each removed JazzHub connection.  Fires the JazzHubConnectionRemoved event.
        /// </summary>
		internal void OnJazzHubConnectionRemoved(ITeamRepository jazzHubConnection)
        {
			RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "JazzHubConnectionEventMediator::OnJazzHubConnectionRemoved: Repository removed with URI " + jazzHubConnection.ConnectionInfo.RepositoryURI);

            bool handlerExceptionOccurred = false;
            // A handler exception only suppresses the trace after the loop; removal notification
            // still reaches every handler.
            if (JazzHubConnectionRemoved != null)
            {
                foreach (Delegate d in JazzHubConnectionRemoved.GetInvocationList())
                {
                    try
                    {
                        d.DynamicInvoke(this, new RepositoryOperationEventArgs(jazzHubConnection));
                    }
                    catch (Exception ex)
                    {
                        handlerExceptionOccurred = true;
                        RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "JazzHubConnectionEventMediator::OnJazzHubConnectionRemoved: Error responding to jazzHubConnection remove : " + ex.Message);
                    }
                }
            }

            if (!handlerExceptionOccurred)
            {
				RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "JazzHubConnectionEventMediator::OnRepositoryRemoved: Repository removed with URI " + jazzHubConnection.ConnectionInfo.RepositoryURI);
            }
        }

        /// <summary>
        /// Invoked when the properties of a JazzHub connection change.  Fires the JazzHubConnectionPropertiesChanged event.
        /// </summary>
        internal void OnJazzHubConnectionPropertiesChanged(ITeamRepository jazzhubConnection)
        {
            if (JazzHubConnectionPropertiesChanged != null)
            {
                // Exceptions from handlers are traced at Warning and swallowed.
                foreach (Delegate d in JazzHubConnectionPropertiesChanged.GetInvocationList())
                {
                    try
                    {
                        d.DynamicInvoke(this, new RepositoryOperationEventArgs(jazzhubConnection));
                    }
                    catch (Exception ex)
                    {
                        RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Error responding to JazzHub Connection properties change : " + ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Invoked for each log out of a JazzHub connection.  Fires the JazzHubConnectionLoggedOut event.
        /// </summary>
        internal void OnJazzHubConnectioLoggedOut(ITeamRepository jazzHubConnection)
        {
            if (JazzHubConnectionLoggedOut != null)
            {
                // Runs every handler regardless of connection state, unlike the login path.
                foreach (Delegate d in JazzHubConnectionLoggedOut.GetInvocationList())
                {
                    try
                    {
                        d.DynamicInvoke(this, new RepositoryOperationEventArgs(jazzHubConnection));
                    }
                    catch (Exception ex)
                    {
                        RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Error responding to JazzHub Connection logout : " + ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Invoked for each added JazzHub connection.  Fires the JazzHubConnectionAdded event.
        /// </summary>
		internal void OnJazzHubConnectionAdded(ITeamRepository jazzHubConnection)
        {
			RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "JazzHubConnectionEventMediator::OnJazzHubConnectionAdded: JazzHub Connection added with URI " + jazzHubConnection.ConnectionInfo.RepositoryURI);

            bool handlerExceptionOccurred = false;
            // Same pattern as removal: all handlers run, and any exception only skips the
            // completion trace.
            if (JazzHubConnectionAdded != null)
            {
                foreach (Delegate d in JazzHubConnectionAdded.GetInvocationList())
                {
                    try
                    {
                        d.DynamicInvoke(this, new RepositoryOperationEventArgs(jazzHubConnection));
                    }
                    catch (Exception ex)
                    {
                        handlerExceptionOccurred = true;
                        RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "JazzHubConnectionEventMediator::OnJazzHubConnectionAdded: Error responding to jazzHubConnection add : " + ex.Message);
                    }
                }
            }

            if (!handlerExceptionOccurred)
            {
				RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "JazzHubConnectionEventMediator::OnRepositoryRemoved: Repository removed with URI " + jazzHubConnection.ConnectionInfo.RepositoryURI);
            }
        }
        #endregion
    }
}
