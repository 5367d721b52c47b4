using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Threading;
using com.ibm.team.explorer.scm.data;
using com.ibm.team.explorer.scm.workitems.resources;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.explorer.scm
{
    /// <summary>
    /// Helpers of the explorer's source-control actions: the current sandbox, the step that finds
    /// the sandbox and share of a selection before an action runs, and running user-interface code
    /// on the dispatcher of the action's progress dialog.
    /// </summary>
    public static class ScmWinExplorerUtils
    {
        /// <summary>
        /// The root folder of the current sandbox; null when none is set.
        /// </summary>
        public static string GetCurrentSandbox()
        {
            return SyncCache.Instance.GetCopyFileArea();
        }

        /// <summary>
        /// Whether the path is the current sandbox or below it.
        /// </summary>
        public static bool IsInCurrentSandbox(string path)
        {
            string sandbox = GetCurrentSandbox();
            return !string.IsNullOrEmpty(sandbox) && !string.IsNullOrEmpty(path) && ResilientPath.IsSameOrChildOf(path, sandbox);
        }

        /// <summary>
        /// Whether the explorer works in the basic mode of operation.
        /// </summary>
        public static bool IsBasicMode()
        {
            return ClientEnvironment.ModeOfOperation == ModeOfOperation.BASIC;
        }

        /// <summary>
        /// Finds the sandbox of the selected paths and the share that holds them. Fails when a
        /// path is in no sandbox or the paths are in different sandboxes.
        /// </summary>
        public static SCMDelegateOutParms PreOp(SCMDelegateInParms inparms, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWinExplorerWorkItemResources.GETRESOURCEPROPS, Math.Max(1, inparms.Paths.Count));
            try
            {
                string sandbox = null;
                string sharedir = null;
                bool first = true;
                foreach (string path in inparms.Paths)
                {
                    ProgressMonitorUtil.CheckCancel(monitor);
                    FileItem item = new FileItem(path);
                    string pathSandbox = item.Sandbox;
                    if (pathSandbox == null)
                    {
                        throw new InvalidOperationException(string.Format(ScmWinExplorerWorkItemResources.NOT_IN_SANDBOX, path));
                    }
                    if (sandbox == null)
                    {
                        sandbox = pathSandbox;
                    }
                    else if (!ResilientPath.Equals(sandbox, pathSandbox))
                    {
                        throw new InvalidOperationException(string.Format(ScmWinExplorerWorkItemResources.NOT_IN_SANDBOX, path));
                    }

                    string shareRoot = item.ShareRoot;
                    if (first)
                    {
                        sharedir = shareRoot;
                        first = false;
                    }
                    else if (sharedir != null && !ResilientPath.Equals(sharedir, shareRoot))
                    {
                        sharedir = null;
                    }
                    monitor.Worked(1);
                }
                return new SCMDelegateOutParms(sandbox, sharedir);
            }
            finally
            {
                monitor.Done();
            }
        }

        public static SCMDelegateOutParms PreOp(IProgressMonitor monitor, SCMDelegateInParms inparms)
        {
            return PreOp(inparms, monitor);
        }

        /// <summary>
        /// Shows the error of an action in a dialog, on the dispatcher's thread.
        /// </summary>
        public static void CreateAndShowErrorDialog(Dispatcher dispatcher, Exception e)
        {
            RTCTrace.Exception(e);
            ThreadStart show = () => ExceptionHandler.HandleException(CommonMessages.ERROR_TITLE, e.Message, e);
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                show();
            }
            else
            {
                dispatcher.Invoke(show);
            }
        }

        /// <summary>
        /// Queues the code on the dispatcher's thread and returns at once.
        /// </summary>
        public static void RunNonBlockingUiDelegate(Dispatcher dispatcher, Delegate method)
        {
            dispatcher.BeginInvoke(method);
        }

        /// <summary>
        /// Runs the code on the dispatcher's thread and returns when it is done.
        /// </summary>
        public static void RunBlockingUiDelegate(Dispatcher dispatcher, Delegate method)
        {
            if (dispatcher.CheckAccess())
            {
                method.DynamicInvoke();
            }
            else
            {
                dispatcher.Invoke(method);
            }
        }

        public static void RunUIDelegete(Dispatcher dispatcher, ThreadStart method)
        {
            RunBlockingUiDelegate(dispatcher, method);
        }
    }
}
