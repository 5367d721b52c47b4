/*
 * Permanently removes suspended change sets: Run collects the id of every change set in the list,
 * takes repository and workspace from the first entry, reads the current discard lock option, and
 * sends one request through the copy file area held by the sync cache. The list needs at least one
 * entry, since the first is read by index before anything else.
 */
using System;
using System.Collections.Generic;

using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;

namespace com.ibm.team.filesystem.client.operations
{
    /// <summary>
    /// Removes suspended change sets from their workspace for good. Repository and workspace are
    /// those of the first change set; the call goes through the current copy file area.
    /// </summary>
    public class DiscardSuspendedChangeSetOperation : AbstractOperation
    {
        private readonly List<ChangeSetWrapper> changeSetWrapperList;

        public DiscardSuspendedChangeSetOperation(List<ChangeSetWrapper> changeSetWrapperList)
        {
            this.changeSetWrapperList = changeSetWrapperList;
        }

        public override Boolean Run(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.DiscardOperation_progress, 10);
            try
            {
                // An empty list makes this index throw before any work is reported. Entries from
                // other workspaces are still sent against the first entry's workspace.
                ChangeSetWrapper first = changeSetWrapperList[0];
                String[] changeSetItemIds = new String[changeSetWrapperList.Count];
                // One id per wrapper, in list order.
                for (int i = 0; i < changeSetWrapperList.Count; i++)
                {
                    changeSetItemIds[i] = changeSetWrapperList[i].ChangeSetId;
                }

                ParmsRemoveSuspendedChangeSets parms = new ParmsRemoveSuspendedChangeSets();
                parms.workspace = new ParmsWorkspace();
                parms.workspace.repositoryUrl = first.RepositoryURL;
                parms.workspace.workspaceItemId = first.WorkspaceId;
                parms.changeSetItemIds = changeSetItemIds;
                IAutoLockOptions lockOptions = ScmClient.DefaultInstance.AutoLockOptions;
                // The lock options are read when Run executes, so each run uses the discard-locked
                // action current at that moment.
                parms.autoReleaseLocks = AutoLockDilemma.GetAutoLockAction(lockOptions.DiscardLockedAction, true);

                monitor.Worked(2);
                ProgressMonitorUtil.CheckCancel(monitor);

                FilesystemClient.DefaultInstance.DiscardSuspendedChangeSets(SyncCache.Instance.GetCopyFileArea(), parms, new SubProgressMonitor(monitor, 8));
                // Nothing from the reply is kept; true is returned once the call returns.
                return true;
            }
            finally
            {
                monitor.Done();
            }
        }
    }
}
