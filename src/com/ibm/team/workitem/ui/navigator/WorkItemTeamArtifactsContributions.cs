using System.Collections.Generic;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.common;
using com.ibm.team.process.ui.events;
using com.ibm.team.workitem.ui.query;

namespace com.ibm.team.workitem.ui.navigator
{
    /// <summary>
    /// Hooks work items into the team artifacts tree: every expanded project area node gets a
    /// Work Items node, registered so that query changes reach it.
    /// </summary>
    public class WorkItemTeamArtifactsContributions
    {
        public WorkItemTeamArtifactsContributions()
        {
            ProcessUIEventMediator.DefaultInstance.ProjectAreaNodeExpanded += TeamArtifacts_ProjectAreaNodeExpanded;
        }

        /// <summary>
        /// Invoked when a project area node is expanded on team artifacts UI
        /// </summary>
        /// <param name="parent">Team artifacts project area node</param>
        /// <param name="monitor">progress handle</param>
        /// <returns>The Work Items node of the project area</returns>
        private List<TreeItem> TeamArtifacts_ProjectAreaNodeExpanded(TreeItem parent, IProgressMonitor monitor)
        {
            List<TreeItem> children = new List<TreeItem>(1);
            try
            {
                ProjectAreaWorkingCopy projectArea = parent.Handle as ProjectAreaWorkingCopy;
                if (projectArea != null)
                {
                    WorkItemTreeViewItem workItemRoot = (WorkItemTreeViewItem)new WorkItemTreeViewDataProvider(projectArea).GetRootItem(RootNodeType.WorkItem);
                    workItemRoot.Parent = parent;
                    QueryChangeEventListener.DefaultInstance.RegisterForQueryEvent(projectArea, workItemRoot);
                    children.Add(workItemRoot);
                }
            }
            finally
            {
                ProgressMonitorUtil.Done(monitor);
            }

            return children;
        }
    }
}
