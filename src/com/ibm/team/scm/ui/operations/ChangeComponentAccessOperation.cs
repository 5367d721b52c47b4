/*
 * Changes a component's visibility and the item it defers to through a single filesystem client
 * call, run as an operation under a progress monitor. The constructor only stores the inputs; Run
 * does the work and clears IsCancellable once the server call returns.
 */
using System;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.operations
{
    /// <summary>
    /// Operation to change the visibility of a component in a workspace
    /// </summary>
    public class ChangeComponentAccessOperation : AbstractOperation
    {
        public ComponentWorkingCopy Component { get; private set; }
        public ITeamRepository Repository { get; private set; }
        /// <summary>
        /// New visibility value and defers-to item id, passed unchanged to the server call.
        /// </summary>
        public string Visibility { get; private set; }
        public string DefersToItemId { get; private set; }

        /// <summary>
        /// True until the server call has returned; after that a failure or cancel no longer undoes
        /// the change.
        /// </summary>
        public bool IsCancellable { get; private set; }

        /// <param name="repository">team repository</param>
        public ChangeComponentAccessOperation(ITeamRepository repository, ComponentWorkingCopy component, string newVisibility, string newDefersToItemId)
        {
            this.Repository = repository;
            this.Component = component;
            this.Visibility = newVisibility;
            this.DefersToItemId = newDefersToItemId;

            IsCancellable = true;
        }

        /// <param name="monitor">progress monitor</param>
        public override Boolean Run(IProgressMonitor monitor)
        {
            // The monitor is split into 10 units: 1 before the cancel check, 8 to the server call
            // through a sub-monitor and 1 in the finally block, so a successful run reports 1 + 8
            // + 1 = 10.
            monitor = ProgressMonitorUtil.BeginWork(monitor, string.Format(ScmUILibrary_VSResources.CHANGE_COMPONENT_OWNER_MESSAGE, Component.Name), 10);
            try
            {
                monitor.Worked(1);
                // This is the only cancel check in Run, and it comes before the server call.
                if (monitor.Canceled)
                    throw new OperationCanceledException();
                FilesystemClient.DefaultInstance.ChangeComponentAccess(Repository, Component.ItemId, Visibility, DefersToItemId, new SubProgressMonitor(monitor, 8));
                
                // Reached only when the call returns without throwing; an exception leaves
                // IsCancellable true.
                IsCancellable = false;

                return true;
            }
            finally
            {
                // Runs on success, cancel or exception, so the monitor is finished on each path.
                monitor.Worked(1);
                monitor.Done();
            }
        }


    }
}
