/*
 * Refreshes the workspace registry's streams for project areas whenever the shared process event
 * mediator reports that project areas were logged in to or refreshed. Both events lead to
 * RefreshStreams, which runs the work through an OperationRunner with a hidden progress viewer,
 * making one registry call per project area. The constructor's subscriptions stay until
 * RemoveSubscriptions or the finalizer detaches them.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.process.common.events;
using com.ibm.team.process.common;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.filesystem.client.registry;
using com.ibm.team.filesystem.client;

namespace com.ibm.team.explorer.scm
{
    class StreamDataManager
    {
        /// <summary>
        /// Both fields are the shared default instances, so events and refreshes go through the
        /// same mediator and registry as the rest of the program.
        /// </summary>
        private ProcessEventMediator mediator = ProcessEventMediator.DefaultInstance;
        private WorkspaceRegistry registry = WorkspaceRegistry.DefaultInstance;

        public StreamDataManager()
        {
			mediator.ProjectAreasLoggedIn += new EventHandler<ProjectAreaOperationEventArgs>(ProjectAreas_LoggedIn);
            mediator.ProjectAreasRefreshed += new EventHandler<ProjectAreaOperationEventArgs>(ProjectAreas_Refreshed);
        }

        private void ProjectAreas_LoggedIn(Object sender, ProjectAreaOperationEventArgs e)
        {
			RefreshStreams(e.GetProjectAreas());
        }

        private void ProjectAreas_Refreshed(Object sender, ProjectAreaOperationEventArgs e)
        {
			RefreshStreams(e.GetProjectAreas());
        }

        private void RefreshStreams(List<ProjectAreaWorkingCopy> projectAreas)
        {
            OperationRunner<Object, Object> operationRunner = new OperationRunner<Object, Object>(new HiddenProgressViewer());
            operationRunner.Run(

                delegate(Object input, IProgressMonitor monitor)
                {
                    // The monitor is given 100 work units, and each project area gets a
                    // sub-monitor of 80 of them.
                    monitor = ProgressMonitorUtil.BeginWork(monitor, CommonMessages.OPERATION_PROGRESS_MESSAGE, 100);
                    try
                    {					
						foreach (ProjectAreaWorkingCopy projectArea in projectAreas)
						{
							registry.RefreshStreams(projectArea, new SubProgressMonitor(monitor, 80));
						}
                        return null;
                    }
                    finally
                    {
                        // Running in finally, these report 10 units and finish the monitor even
                        // when a registry call throws.
                        monitor.Worked(10);
                        monitor.Done();
                    }
                },
                new Object(), null);
        }

        public void RemoveSubscriptions()
        {
			// Removing a new delegate works because delegates compare equal when target and method
			// match, so this detaches the handlers added in the constructor.
			mediator.ProjectAreasLoggedIn -= new EventHandler<ProjectAreaOperationEventArgs>(ProjectAreas_LoggedIn);
            mediator.ProjectAreasRefreshed -= new EventHandler<ProjectAreaOperationEventArgs>(ProjectAreas_Refreshed);
        }

        ~StreamDataManager()
        {
            RemoveSubscriptions();
        }
    }
}
