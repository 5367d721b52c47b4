/*
 * Notifies subscribers of repository life-cycle changes. The internal On* methods and
 * RaiseServerRenamedError are the entry points. They trace the change, then call each subscribed
 * handler in turn from a snapshot of the event's invocation list. Most events go through the
 * shared Raise helper. Login phase 1 and login have their own loops because they check the
 * repository's State before each handler and report timing differently. Login phase 1 hands each
 * handler a slice of a progress monitor. The only shared state is the lazily created singleton and
 * the event fields.
 */
using System;
using System.Diagnostics;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client.resources;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.repository.client.internalimpl
{
    /// <summary>
    /// Singleton that relays repository life-cycle notifications to listeners. Each raise walks
    /// the invocation list itself, so one failing handler is logged and the rest still run.
    /// </summary>
    public class TeamRepositoryEventMediator : ITeamRepositoryEventMediator
    {
        #region Private Storage
        /// <summary>
        /// Stays null until the first read of DefaultInstance, which creates it. No shown code
        /// resets it.
        /// </summary>
        private static TeamRepositoryEventMediator instance = null;
        /// <summary>
        /// A separate lock object is needed because instance starts out null and cannot be locked
        /// on itself.
        /// </summary>
        private static object lockInstance = new object();
        #endregion

        #region Public Events
        /// <summary>
        /// Each handler of these events gets its own new RepositoryOperationEventArgs, so a handler
        /// cannot see args changed by another handler.
        /// </summary>
        public event EventHandler<RepositoryOperationEventArgs> RepositoryAdded;

        public event EventHandler<RepositoryOperationEventArgs> RepositoryRemoved;

        public event EventHandler<RepositoryOperationEventArgs> RepositoryLoggingIn;

        /// <summary>
        /// The only event whose args carry a progress monitor, a SubProgressMonitor worth one unit
        /// of the phase-1 work.
        /// </summary>
        public event EventHandler<RepositoryOperationEventArgs> RepositoryLogInPhase1;

        /// <summary>
        /// Handlers are only invoked while the repository is still logged in.
        /// </summary>
        public event EventHandler<RepositoryOperationEventArgs> RepositoryLoggedIn;

        public event EventHandler<RepositoryOperationEventArgs> RepositoryLoginError;

        public event EventHandler<RepositoryOperationEventArgs> RepositoryLoginCanceled;

        public event EventHandler<RepositoryOperationEventArgs> RepositoryAboutToLogout;

        public event EventHandler<RepositoryOperationEventArgs> RepositoryLoggedOut;

        public event EventHandler<RepositoryOperationEventArgs> RepositoryConnectionPropertiesChanged;

        public event EventHandler<RepositoryOperationEventArgs> RepositoryIdChanged;

        /// <summary>
        /// Uses its own args type, so it cannot go through Raise and is fired only by
        /// RaiseServerRenamedError.
        /// </summary>
        public event EventHandler<ServerRenamedEventArgs> ServerRenamed;
        #endregion

        #region Life cycle
        /// <summary>
        /// Private, so DefaultInstance is the only way to get an instance.
        /// </summary>
        private TeamRepositoryEventMediator()
        {
        }

        public static TeamRepositoryEventMediator DefaultInstance
        {
            get
            {
                // The null check and the creation both happen under the lock, so threads racing on
                // first access all get the same object.
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new TeamRepositoryEventMediator();
                    }
                }
                return instance;
            }
        }
        #endregion

        #region Event Mediation
        internal void OnRepositoryAdded(ITeamRepository repository)
        {
            // A null repository or null ConnectionInfo throws here, before any handler runs.
            RTCTrace.Msg(TraceLevel.Info, "TeamRepositoryEventMediator::OnRepositoryAdded: Repository added with URI " + repository.ConnectionInfo.RepositoryURI);
            Raise(RepositoryAdded, repository, "OnRepositoryAdded");
        }

        internal void OnRepositoryRemoved(ITeamRepository repository)
        {
            RTCTrace.Msg(TraceLevel.Info, "TeamRepositoryEventMediator::OnRepositoryRemoved: Repository removed with URI " + repository.ConnectionInfo.RepositoryURI);
            Raise(RepositoryRemoved, repository, "OnRepositoryRemoved");
        }

        /// <summary>
        /// Invoked before a sign-in starts.
        /// </summary>
        internal void OnRepositoryLoggingIn(ITeamRepository repository)
        {
            Raise(RepositoryLoggingIn, repository, "OnRepositoryLoggingIn");
        }

        /// <summary>
        /// Invoked after the server accepted the sign-in and before the repository counts as
        /// logged in. One unit of work per handler; once a handler sets an error or signs the
        /// repository out, the remaining handlers are not run.
        /// </summary>
        internal void OnRepositoryLoginPhase1(ITeamRepository repository, IProgressMonitor monitor)
        {
            RTCTrace.Msg(TraceLevel.Info, "TeamRepositoryEventMediator::OnRepositoryLoginPhase1 - Repository log in phase 1 event for " + repository.ConnectionInfo.RepositoryURI);

            // Copying the event field into a local keeps a concurrent unsubscribe from nulling it
            // between the null check and the call.
            EventHandler<RepositoryOperationEventArgs> handlers = RepositoryLogInPhase1;
            bool handlerExceptionOccurred = false;
            if (handlers != null)
            {
                Delegate[] clients = handlers.GetInvocationList();
                // The total work is the handler count, so with three handlers BeginWork gets 3 and
                // each handler's SubProgressMonitor gets 1. The returned monitor replaces the
                // parameter and is the one closed in the finally block.
                monitor = ProgressMonitorUtil.BeginWork(monitor, RepositoryClientResources.REPOSITORY_LOGIN_MESSAGE, clients.Length);
                try
                {
                    foreach (Delegate d in clients)
                    {
                        // Read before every handler, so a state change made by one handler stops
                        // all later ones. The work units those handlers would have used are left
                        // unspent until Done.
                        if (repository.State != TeamRepositoryState.LOGIN_PHASE1 || repository.ErrorState != TeamRepositoryErrorState.NO_ERROR)
                        {
                            break;
                        }
                        // Each handler has its own try, so one failure does not stop the loop,
                        // unlike a state change or error flag.
                        try
                        {
                            ((EventHandler<RepositoryOperationEventArgs>)d)(this, new RepositoryOperationEventArgs(repository, new SubProgressMonitor(monitor, 1)));
                        }
                        catch (Exception ex)
                        {
                            // The flag only suppresses the completion trace. No exception reaches
                            // the caller.
                            handlerExceptionOccurred = true;
                            RTCTrace.Msg(TraceLevel.Warning, "TeamRepositoryEventMediator::OnRepositoryLoginPhase1: Error responding to repository login : " + ex);
                        }
                    }
                }
                finally
                {
                    // In a finally block, so the monitor is completed after a break or an
                    // exception alike.
                    monitor.Done();
                }
            }

            if (!handlerExceptionOccurred)
            {
                RTCTrace.Msg(TraceLevel.Info, "TeamRepositoryEventMediator::OnRepositoryLoginPhase1 - Repository log in phase 1 complete for " + repository.ConnectionInfo.RepositoryURI);
            }
        }

        /// <summary>
        /// Invoked when a repository has logged in. A handler runs only while the repository is
        /// still logged in, since an earlier handler may have logged it out after an error.
        /// </summary>
        internal void OnRepositoryLogin(ITeamRepository repository)
        {
            RTCTrace.Msg(TraceLevel.Info, "TeamRepositoryEventMediator::OnRepositoryLogin - Repository log in event for " + repository.ConnectionInfo.RepositoryURI);

            EventHandler<RepositoryOperationEventArgs> handlers = RepositoryLoggedIn;
            bool handlerExceptionOccurred = false;
            if (handlers != null)
            {
                // Unlike phase 1 there is no break. Every handler is reached, and those found
                // after a logout are simply skipped.
                foreach (Delegate d in handlers.GetInvocationList())
                {
                    try
                    {
                        // The check sits inside the try, so an exception from reading State is
                        // traced like a handler failure and marks the login as not complete.
                        if (repository.State == TeamRepositoryState.LOGGED_IN)
                        {
                            ((EventHandler<RepositoryOperationEventArgs>)d)(this, new RepositoryOperationEventArgs(repository));
                        }
                    }
                    catch (Exception ex)
                    {
                        handlerExceptionOccurred = true;
                        RTCTrace.Msg(TraceLevel.Warning, "TeamRepositoryEventMediator::OnRepositoryLogin: Error responding to repository login : " + ex);
                    }
                }
            }

            // Only the completion message depends on the flag. Callers get the same result either
            // way.
            if (!handlerExceptionOccurred)
            {
                RTCTrace.Msg(TraceLevel.Info, "TeamRepositoryEventMediator::OnRepositoryLogin - Repository log in complete for " + repository.ConnectionInfo.RepositoryURI);
            }
        }

        internal void OnRepositoryLoginError(ITeamRepository repository)
        {
            Raise(RepositoryLoginError, repository, "OnRepositoryLoginError");
        }

        internal void OnRepositoryLoginCanceled(ITeamRepository repository)
        {
            Raise(RepositoryLoginCanceled, repository, "OnRepositoryLoginCanceled");
        }

        internal void OnRepositoryAboutToLogout(ITeamRepository repository)
        {
            Raise(RepositoryAboutToLogout, repository, "OnRepositoryAboutToLogout");
        }

        internal void OnRepositoryLogout(ITeamRepository repository)
        {
            Raise(RepositoryLoggedOut, repository, "OnRepositoryLogout");
        }

        internal void OnRepositoryConnectionPropertiesChanged(ITeamRepository repository)
        {
            Raise(RepositoryConnectionPropertiesChanged, repository, "OnRepositoryConnectionPropertiesChanged");
        }

        internal void OnRepositoryIdChanged(ITeamRepository repository)
        {
            Raise(RepositoryIdChanged, repository, "OnRepositoryIdChanged");
        }

        /// <summary>
        /// Invoked when a sign-in found that the server was renamed. Fires the ServerRenamed event.
        /// </summary>
        internal void RaiseServerRenamedError(ITeamRepository repository)
        {
            // Traced at Warning whether or not anyone is subscribed.
            RTCTrace.Msg(TraceLevel.Warning, "TeamRepositoryEventMediator::RaiseServerRenamedError: Server renamed for " + repository.ConnectionInfo.RepositoryURI);

            EventHandler<ServerRenamedEventArgs> handlers = ServerRenamed;
            if (handlers != null)
            {
                // Unlike the login loops, failures here are not tracked, and no completion message
                // is written.
                foreach (Delegate d in handlers.GetInvocationList())
                {
                    try
                    {
                        ((EventHandler<ServerRenamedEventArgs>)d)(this, new ServerRenamedEventArgs(repository));
                    }
                    catch (Exception ex)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "TeamRepositoryEventMediator::RaiseServerRenamedError: Error responding to server rename : " + ex);
                    }
                }
            }
        }

        /// <summary>
        /// Runs every handler with its own event args; an exception is traced at Warning and the
        /// remaining handlers still run.
        /// </summary>
        private void Raise(EventHandler<RepositoryOperationEventArgs> handlers, ITeamRepository repository, string source)
        {
            // A null delegate means the event has no subscribers.
            if (handlers == null)
            {
                return;
            }

            // GetInvocationList is a snapshot, so handlers added or removed during this loop do
            // not change which ones run for this raise.
            foreach (Delegate d in handlers.GetInvocationList())
            {
                try
                {
                    ((EventHandler<RepositoryOperationEventArgs>)d)(this, new RepositoryOperationEventArgs(repository));
                }
                catch (Exception ex)
                {
                    // source is the calling method's name, so the trace shows which event's
                    // handler failed.
                    RTCTrace.Msg(TraceLevel.Warning, "TeamRepositoryEventMediator::" + source + ": Error responding to repository event : " + ex);
                }
            }
        }
        #endregion
    }
}
