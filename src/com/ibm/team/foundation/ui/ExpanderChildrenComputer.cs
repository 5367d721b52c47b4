/*
 * Collects expander items from a set of provider delegates, running each one in turn on the UI
 * dispatcher and merging the lists they return. Each delegate gets a sub-monitor worth one unit of
 * the overall work, so progress advances once per provider. A failing provider is logged and
 * skipped. Cancellation is rethrown, which stops the loop.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.resources;
using com.ibm.team.foundation.ui.usercontrols.expander;
using System.Windows.Threading;

namespace com.ibm.team.foundation.ui
{
    public class ExpanderChildrenComputer
    {
        private readonly Dispatcher dispatcher;

        public delegate List<AbstractExpanderItem> GetContributedSections(IProgressMonitor monitor);

        public event GetContributedSections ContributedSectionProviders;

        public ExpanderChildrenComputer(Dispatcher dispatcher)
        {
            this.dispatcher = dispatcher;
        }

        public List<AbstractExpanderItem> PopulateContributedSections(Delegate[] delegates, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, UiUtilsResources.ExpanderChildrenComputer_Loading,
                delegates.Length);
            List<AbstractExpanderItem> children = new List<AbstractExpanderItem>();
            foreach (Delegate deleg in delegates)
            {
                try
                {
                    // Runs the delegate synchronously on the dispatcher's thread. A result that is
                    // not a List<AbstractExpanderItem> becomes null and adds nothing.
                    List<AbstractExpanderItem> list = dispatcher.Invoke(DispatcherPriority.DataBind, deleg, new SubProgressMonitor(monitor, 1)) as List<AbstractExpanderItem>;
                    if (list != null)
                    {
                        children.AddRange(list);
                    }

                    ProgressMonitorUtil.CheckCancel(monitor);
                }
                catch (Exception e)
                {
                    // Dispatcher.Invoke can wrap the delegate's exception in
                    // TargetInvocationException, so it is unwrapped before the check for
                    // cancellation.
                    if (e is TargetInvocationException)
                    {
                        e = e.InnerException;
                    }

                    if (e is OperationCanceledException)
                    {
                        throw;
                    }

                    RTCTrace.Msg(TraceLevel.Warning, string.Format("Exception thrown in ExpanderChildrenComputer:\n{0}", e));
                }
            }

            return children;
        }
    }
}
