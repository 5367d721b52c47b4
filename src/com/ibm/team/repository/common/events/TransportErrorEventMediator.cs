using System;
using System.Diagnostics;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.repository.common.events
{
    /// <summary>
    /// Singleton through which the transport reports failed requests, so that the client can mark
    /// the repository and the user interface can react. Each raise walks the invocation list
    /// itself, so one failing handler is logged and the rest still run.
    /// </summary>
    public class TransportErrorEventMediator
    {
        private static TransportErrorEventMediator instance = null;
        private static object lockInstance = new object();

        /// <summary>
        /// The server could not be reached or the connection broke.
        /// </summary>
        public event EventHandler<FailedRequestEventArgs> IOError;

        /// <summary>
        /// The server refused a request because the session is missing or expired.
        /// </summary>
        public event EventHandler<FailedRequestEventArgs> AuthRequiredError;

        /// <summary>
        /// The proxy between client and server asked for credentials.
        /// </summary>
        public event EventHandler<FailedRequestEventArgs> ProxyAuthRequiredError;

        /// <summary>
        /// The source-control daemon could not sign in to the repository.
        /// </summary>
        public event EventHandler<FailedRequestEventArgs> ScmLoginError;

        private TransportErrorEventMediator()
        {
        }

        public static TransportErrorEventMediator DefaultInstance
        {
            get
            {
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new TransportErrorEventMediator();
                    }
                }
                return instance;
            }
        }

        public void RaiseIOError(ITeamRepository repository)
        {
            RaiseIOError(repository, null);
        }

        public void RaiseIOError(ITeamRepository repository, Exception innerException)
        {
            Raise(IOError, repository, innerException, "RaiseIOError");
        }

        public void RaiseAuthRequiredError(ITeamRepository repository)
        {
            RaiseAuthRequiredError(repository, null);
        }

        public void RaiseAuthRequiredError(ITeamRepository repository, Exception innerException)
        {
            Raise(AuthRequiredError, repository, innerException, "RaiseAuthRequiredError");
        }

        public void RaiseProxyAuthRequiredError(ITeamRepository repository)
        {
            RaiseProxyAuthRequiredError(repository, null);
        }

        public void RaiseProxyAuthRequiredError(ITeamRepository repository, Exception innerException)
        {
            Raise(ProxyAuthRequiredError, repository, innerException, "RaiseProxyAuthRequiredError");
        }

        public void RaiseScmLoginError(ITeamRepository repository, Exception innerException)
        {
            Raise(ScmLoginError, repository, innerException, "RaiseScmLoginError");
        }

        private void Raise(EventHandler<FailedRequestEventArgs> handlers, ITeamRepository repository, Exception innerException, string source)
        {
            if (handlers == null)
            {
                return;
            }

            foreach (Delegate d in handlers.GetInvocationList())
            {
                try
                {
                    ((EventHandler<FailedRequestEventArgs>)d)(this, new FailedRequestEventArgs(repository, innerException));
                }
                catch (Exception ex)
                {
                    RTCTrace.Msg(TraceLevel.Warning, "TransportErrorEventMediator::" + source + ": Error responding to transport error : " + ex);
                }
            }
        }
    }
}
