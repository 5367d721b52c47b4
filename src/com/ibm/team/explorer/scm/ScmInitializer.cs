using System;
using System.Diagnostics;
using com.ibm.team.explorer.scm.resources;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.ui.sandboxexplorer;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.explorer.client;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.explorer.scm
{
    /// <summary>
    /// Starts the source-control side of the explorer integration, once per process: the
    /// explorer's client environment, the trackers and caches that follow the sandboxes and their
    /// sync state, the console tree's source-control nodes, and, in the background, the local
    /// source-control daemon.
    /// </summary>
    public sealed class ScmInitializer
    {
        private static readonly object LockObject = new object();
        private static ScmInitializer _defaultInstance;

        /// <summary>
        /// The first read starts the source control; later reads return the same instance.
        /// </summary>
        public static ScmInitializer DefaultInstance
        {
            get
            {
                lock (LockObject)
                {
                    if (_defaultInstance == null)
                    {
                        _defaultInstance = new ScmInitializer();
                    }
                    return _defaultInstance;
                }
            }
        }

        private ScmInitializer()
        {
            // The preferences, install registry and user interface provider of the explorer.
            var environment = UIEnvironmentInitializer.Instance;

            // Both subscribe to the filesystem events when created: the tracker follows the
            // workspaces to track, the cache the sync state of the sandbox items.
            WorkspaceTracker tracker = WorkspaceTracker.DefaultInstance;
            SandboxInformatonCache sandboxCache = SandboxInformatonCache.DefaultInstance;

            // The source-control nodes of the console's team artifacts tree and the auto-lock of
            // the connected sandbox follow the tree's and the sandboxes' events from now on.
            ScmWinExplorerContributions contributions = ScmWinExplorerContributions.DefaultInstance;

            // A failure here is logged; the log paths are then not contributed.
            try
            {
                ContributeLogPaths.registerEventListener();
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Error, "ScmInitializer: unable to register the log path listener " + e);
            }

            StartDaemon();
        }

        /// <summary>
        /// Connects to the local source-control daemon (starting it when none runs) on a worker
        /// thread, so the explorer does not wait for it. A failure is logged; the first source
        /// control action then tries again.
        /// </summary>
        private static void StartDaemon()
        {
            OperationRunner<object, object> runner = new OperationRunner<object, object>(new HiddenProgressViewer());
            runner.IsBlocking = false;
            runner.CanCancel = false;
            runner.Run(delegate(object input, IProgressMonitor monitor)
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, ScmTANContributions_WinExplorerResources.STARTING_DAEMON, 1);
                try
                {
                    FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(monitor);
                }
                finally
                {
                    monitor.Done();
                }
                return null;
            }, null, delegate(object input, object output, bool isCancelled, Exception e)
            {
                if (e != null)
                {
                    RTCTrace.Msg(TraceLevel.Error, "ScmInitializer: unable to start the source control daemon " + e);
                }
            });
        }
    }
}
