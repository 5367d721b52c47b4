using System;
using System.Diagnostics;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.process.common.events
{
    /// <summary>
    /// Singleton that relays project area notifications to listeners. Each raise walks the
    /// invocation list itself, so one failing handler is traced and the rest still run.
    /// </summary>
    public class ProcessEventMediator : IProcessEventMediator
    {
        #region Private Storage
        private static ProcessEventMediator instance = null;
        private static object lockInstance = new object();
        #endregion

        #region Public Events
        public event EventHandler<ProjectAreaOperationEventArgs> ProjectAreaDisconnected;

        public event EventHandler<ProjectAreaOperationEventArgs> ProjectAreasConnected;

        public event EventHandler<ProjectAreaOperationEventArgs> ProjectAreasLoggedIn;

        public event EventHandler<ProjectAreaOperationEventArgs> ProjectAreaLoggedOut;

        public event EventHandler<ProjectAreaOperationEventArgs> ProjectAreasRefreshed;

        /// <summary>
        /// Raised by <see cref="OnWorkspaceGroupsRefreshed"/>. It is static so that layers above the
        /// process layer (source control) can forward it to their own listeners without this class
        /// knowing them.
        /// </summary>
        public static event Action WorkspaceGroupsRefreshed;
        #endregion

        #region Life cycle
        private ProcessEventMediator()
        {
        }

        public static ProcessEventMediator DefaultInstance
        {
            get
            {
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new ProcessEventMediator();
                    }
                }
                return instance;
            }
        }
        #endregion

        #region Event Mediation
        /// <summary>
        /// Tells the listeners of <see cref="WorkspaceGroupsRefreshed"/> that the workspace groups
        /// of the connections view were rebuilt.
        /// </summary>
        public void OnWorkspaceGroupsRefreshed()
        {
            Action handlers = WorkspaceGroupsRefreshed;
            if (handlers == null)
            {
                return;
            }

            foreach (Delegate d in handlers.GetInvocationList())
            {
                try
                {
                    ((Action)d)();
                }
                catch (Exception ex)
                {
                    RTCTrace.Msg(TraceLevel.Warning, "ProcessEventMediator::OnWorkspaceGroupsRefreshed: Error responding to process event : " + ex);
                }
            }
        }

        public void RaiseProjectAreasConnected(ProjectAreaOperationEventArgs args)
        {
            Raise(ProjectAreasConnected, args, "RaiseProjectAreasConnected");
        }

        public void RaiseProjectAreasDisconnected(ProjectAreaOperationEventArgs args)
        {
            Raise(ProjectAreaDisconnected, args, "RaiseProjectAreasDisconnected");
        }

        public void RaiseProjectAreasLoggedIn(ProjectAreaOperationEventArgs args)
        {
            Raise(ProjectAreasLoggedIn, args, "RaiseProjectAreasLoggedIn");
        }

        public void RaiseProjectAreasLoggedOut(ProjectAreaOperationEventArgs args)
        {
            Raise(ProjectAreaLoggedOut, args, "RaiseProjectAreasLoggedOut");
        }

        public void RaiseProjectAreasRefreshed(ProjectAreaOperationEventArgs args)
        {
            Raise(ProjectAreasRefreshed, args, "RaiseProjectAreasRefreshed");
        }

        /// <summary>
        /// Runs every handler with the same event args; an exception is traced at Warning and the
        /// remaining handlers still run.
        /// </summary>
        private void Raise(EventHandler<ProjectAreaOperationEventArgs> handlers, ProjectAreaOperationEventArgs args, string source)
        {
            if (handlers == null)
            {
                return;
            }

            foreach (Delegate d in handlers.GetInvocationList())
            {
                try
                {
                    ((EventHandler<ProjectAreaOperationEventArgs>)d)(this, args);
                }
                catch (Exception ex)
                {
                    RTCTrace.Msg(TraceLevel.Warning, "ProcessEventMediator::" + source + ": Error responding to process event : " + ex);
                }
            }
        }
        #endregion
    }
}
