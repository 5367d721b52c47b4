/*
 * Links every chosen work item to every selected change set through the filesystem work-item
 * client, with one call per pair; the work-item handler builds it for the associate command.
 */
using System.Collections.Generic;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.workitem.ui.explorer.attributes;

namespace com.ibm.team.scm.workitem.operations
{
    public class AddWorkItemsOperation : AbstractOperation
    {
        private readonly List<ChangeSetData> changeSetDataList;
        private readonly List<WorkItemSummary> workItemSummaryList;

        public AddWorkItemsOperation(List<ChangeSetData> changeSetDataList, List<WorkItemSummary> workItemSummaryList)
        {
            this.changeSetDataList = changeSetDataList;
            this.workItemSummaryList = workItemSummaryList;
        }

        /// <summary>
        /// Reports one unit per pair against a total of 100; for example, 3 change sets and 2 work
        /// items make 6 calls and 6 units. It checks for cancellation after each pair, runs Done in
        /// finally even when a call throws, and returns true once all pairs are done.
        /// </summary>
        public override bool Run(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResourceUtil.AssociateWorkItems_process, 100);
            try
            {
                // for each change set
                foreach (ChangeSetData cs in changeSetDataList)
                {
                    // for each workitem - add the workitem to the change set
                    foreach (WorkItemSummary ws in workItemSummaryList)
                    {
                        FilesystemWorkItemClient.DefaultInstance.AddWorkItem(cs.RepositoryURL, cs.WorkspaceItemID, cs.ChangeSetItemID, ws.ItemId, monitor);
                        monitor.Worked(1);
                        ProgressMonitorUtil.CheckCancel(monitor);
                    }
                }
                return true;
            }
            finally
            {
                monitor.Done();
            }
        }
    }
}
