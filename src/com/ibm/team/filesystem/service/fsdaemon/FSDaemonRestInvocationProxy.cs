/*
 * Builds transparent proxies whose interface calls are sent as REST requests to the local daemon.
 * For each call, InitializeCall starts the daemon if it isn't connected and stores a
 * ProgressState. ConfigureRequest adds the secret-key, progress and user-agent headers and
 * registers that state as a listener on the notification channel. EndCall retries once after
 * re-authentication when the repository reports it is not logged in or timed out, then removes the
 * listener and finishes the monitor. ProgressState turns progress notifications into monitor work
 * and aborts the request once the monitor is canceled.
 */
using System;
using System.Net;
using System.Runtime.Remoting.Activation;
using System.Runtime.Remoting.Messaging;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.service;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.filesystem.service.resources;


namespace com.ibm.team.filesystem.service.fsdaemon
{
    public class FSDaemonRestInvocationProxy : WebRequestInvocationProxy
    {
        private readonly DaemonConnection connection;

        /// <summary>
        /// Method calls on the returned object are handled by this proxy through the base class,
        /// which then uses the overrides below.
        /// </summary>
        public static T CreateDaemonProxy<T>(DaemonConnection connection)
        {
            FSDaemonRestInvocationProxy proxy = new FSDaemonRestInvocationProxy(typeof (T), connection);
            object transparentProxy = proxy.GetTransparentProxy();
            return (T) transparentProxy;
        }

        public FSDaemonRestInvocationProxy(System.Type myType, DaemonConnection connection) : base(myType)
        {
            this.connection = connection;
        }

        protected override string GetBaseURI()
        {
            if (connection.ConnectionInfo == null)
            {
                // Without connection info no URI can be built, so the call fails with a transport
                // error naming the local file area.
                throw new RestTransportException(string.Format(FilesystemServiceResources.FSDaemonRestInvocationProxy_error_not_started_correctly, connection.LocalFileArea));
            }

            return connection.ConnectionInfo.BaseURI;
        }

        protected override void ConfigureRequest(RequestState rs)
        {
            base.ConfigureRequest(rs);

            ProgressState state = rs.Data as ProgressState;
            // The header tells the daemon which key to use for this request's progress messages,
            // and the listener is registered under that same key so the channel routes them to
            // this state; EndCall removes it under the same condition.
            if (state != null && rs.ProgressMonitor != null)
            {
                rs.Request.Headers.Set("X-Request-Progress", state.ProgressKey);
                connection.NotificationChannel.AddListener(state.ProgressKey, state.OnProgressNotification);
            }
            
            if (connection.ConnectionInfo != null)
            {
                // Uses the same header name and key as the notification channel's own request.
                rs.Request.Headers.Set("X-Secret-Key", connection.ConnectionInfo.Key);
            }

            SetClientVersionHeaderValue(rs.Request);
            // 
            // if null user agent is passed, the httpWebRequest class will add the .NETxxx client string
            // as the user agent string
            //
            rs.Request.UserAgent = "RTC_VS_Client spnego-enabled";
        }

        protected override void InitializeCall(RequestState rs)
        {
            // Created for every call, even without a monitor, because ConfigureRequest and EndCall
            // look it up from rs.Data.
            ProgressState state = new ProgressState(rs);
            rs.Data = state;

            if (connection.IsConnected)
            {
                // A connected daemon gets 110 units in total; otherwise 210 units, of which 110 go
                // to connection.Start through a sub-monitor.
                if (rs.ProgressMonitor != null)
                {
                    rs.ProgressMonitor.BeginWork(String.Empty, 110);
                }
            }
            else
            {
                IProgressMonitor submon = null;
                if (rs.ProgressMonitor != null)
                {
                    rs.ProgressMonitor.BeginWork(String.Empty, 210);
                    submon = new SubProgressMonitor(rs.ProgressMonitor, 110);
                }
                // Runs with a null monitor when the caller supplied none.
                connection.Start(submon);
            }
        }

        protected override void EndCall(RequestState rs)
        {
            IProgressMonitor monitor = rs.ProgressMonitor;
            Exception ex = rs.ThrownException;

            bool handled = false;
            ITeamRepository repo = null;
            // Only a TeamRepositoryException carrying a non-empty remote repository URI can lead
            // to a retry.
            if (ex is TeamRepositoryException)
            {
                string uri = (ex as TeamRepositoryException).RemoteRepositoryUri;
                if (!string.IsNullOrEmpty(uri))
                {
                    handled = true;
                    repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(uri);
                }
            }

            if (handled && repo != null)
            {
                if (repo.State == TeamRepositoryState.NOT_LOGGED_IN || repo.State == TeamRepositoryState.TIMED_OUT)
                {
                    // A retry happens once: retryState is marked IsRetry, so it is never retried
                    // again, and a request aborted by cancellation is not retried.
                    if (!rs.IsRetry && !rs.RequestCanceled)
                    {
                        RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, string.Format("FSDaemonRestInvcationProxy::EndCall: Request {0}: Authentication required, retrying...", rs.RequestId));
                        IProgressMonitor subMonitor = null;
                        if (monitor != null)
                        {
                            monitor.Subtask = FilesystemServiceResources.RetryingCall;
                            // The retry reports into one unit of the caller's monitor.
                            subMonitor = new SubProgressMonitor(monitor, 1);
                        }
                        RequestState retryState = new RequestState(rs.MethodCallMessage, subMonitor);
                        try
                        {
                            retryState.IsRetry = true;
                            if (repo.CanReauthenticate())
                            {
                                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "EndCall: authentication required, reautheticating");
                                if (monitor != null)
                                {
                                    monitor.Subtask = FilesystemServiceResources.LoggingIn;
                                }
                                repo.ReAuthenticate();
                            }
                            // The request is retried even when the repository can't
                            // re-authenticate.
                            PerformRequest(retryState);
                            // copy return value and exception from retry call
                            rs.ThrownException = retryState.ThrownException;
                            // Copies the retry's outcome onto the original state, so the caller
                            // sees the retry's result and its exception, or none when it
                            // succeeded.
                            rs.ReturnObject = retryState.ReturnObject;
                            if (retryState.ThrownException != null)
                            {
                                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, string.Format("RepositoryRestInvocationProxy::EndCall: Request {0}: {1}", retryState.RequestId, retryState.ThrownException));
                            }
                        }
                        finally
                        {
                            // Close the response stream
                            retryState.Clear();
                        }
                    }
                }
            }

            ProgressState state = rs.Data as ProgressState;
            if (state != null && rs.ProgressMonitor != null)
            {
                // The same ProgressState instance and key as in ConfigureRequest, so the
                // registered delegate is the one removed.
                connection.NotificationChannel.RemoveListener(state.ProgressKey, state.OnProgressNotification);
            }

            if (monitor != null)
            {
                // Done runs for every call with a monitor, whether or not it was retried.
                monitor.Done();
            }
        }

        protected override TeamRepositoryException ProcessError(HttpStatusCode status, WebResponse httpWebResponse, string uri)
        {
            // Only adds a trace line for a remote NotLoggedInException; the base exception is
            // returned unchanged.
            TeamRepositoryException e = base.ProcessError(status, httpWebResponse, uri);
            if (String.Equals("com.ibm.team.repository.common.NotLoggedInException", e.RemoteExceptionType))
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "FSDaemonRestInvocationProxy: Daemon timed out on the repository log in " + e);
            }
            
            return e;
        }

        /// <summary>
        /// Per-request bridge from the daemon's progress notifications to the caller's progress
        /// monitor.
        /// </summary>
        private class ProgressState
        {
            private readonly RequestState requestState;
            private int progressWorkCompleted;
            private bool requestedAborted;

            public ProgressState(RequestState rs)
            {
                requestState = rs;
                // For request id 42 the key is "key-rs.42".
                ProgressKey = @"key-rs." + rs.RequestId;
                progressWorkCompleted = 0;
                requestedAborted = false;
            }

            public string ProgressKey { get; private set; }

            public void OnProgressNotification(object sender, NotificationEventArgs e)
            {
                var status = e.notification as ProgressMonitorDTO;
                if (status != null)
                {
                    // Exceptions are swallowed here because an exception escaping a listener would
                    // propagate out of IssueNotification into the channel's read callback and end
                    // its read loop.
                    try
                    {
                        // ProgressMonitor is non-null here because the listener is only registered
                        // when the request has a monitor.
                        if (!requestState.ProgressMonitor.Canceled)
                        {
                            requestState.ProgressMonitor.Subtask = status.subTask;
                            // The daemon reports cumulative progress: with 30 already recorded and
                            // 45 reported, Worked(15) is called and 45 becomes the total; an equal
                            // or lower value reports nothing.
                            int deltaWork = (int) status.progress - progressWorkCompleted;
                            if (deltaWork > 0)
                            {
                                requestState.ProgressMonitor.Worked(deltaWork);
                                progressWorkCompleted += deltaWork;
                            }
                            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose,
                                         string.Format(
                                             "progressNotificationReceiver: Key = {0}, CallState = {1}, Task = {2}, SubTask = {3}, Cancelled = {4} ",
                                             e.key, status.progress.ToString(), status.taskName, status.subTask, status.cancelled.ToString()));
                        }
                        else
                        {
                            RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, @"OnProgressNotification:Operation Cancellation Request for key " + e.key);
                            try
                            {
                                // Aborts only once, even if more notifications arrive after
                                // cancellation.
                                if (!requestedAborted)
                                {
                                    // Set before Abort so that EndCall sees the cancellation and
                                    // skips its retry.
                                    requestState.RequestCanceled = true;
                                    requestedAborted = true;
                                    requestState.Request.Abort();
                                }
                            }
                            catch (Exception f)
                            {
                                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, @"OnProgressNotification: Caught Exception in closing the stream." + f);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, @"progressNotificationReceiver: Caught Exception in CallState Call back" + ex);
                    }
                }
            }
        }
    }
}
