/*
 * Applies one comment text to several change sets, sending a separate SetChangeSetComment call for
 * each change set id in array order. Each id reserves 10 progress units: 2 after its parameters
 * are built, 7 for its client call, and 1 more added in the finally block.
 */
using System;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.scm.common;

namespace com.ibm.team.filesystem.client.operations
{
    public class EditChangeSetCommentOperation : AbstractOperation
    {
        private readonly string repositoryURL;
        private readonly string[] changeSetItemIds;
        private readonly string comment;

        public EditChangeSetCommentOperation(string repositoryURL, string[] changeSetItemIds, String comment)
        {
            this.repositoryURL = repositoryURL;
            this.changeSetItemIds = changeSetItemIds;
            this.comment = comment;
        }

        public override Boolean Run(IProgressMonitor monitor)
        {
            try
            {
                // The budget scales with the count, e.g. 3 ids give 30 units. An empty array gives
                // 0 units, skips the loop and returns true.
                monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.EditCommentProgressMessage, 10 * changeSetItemIds.Length);

                for (int i = 0; i < changeSetItemIds.Length; i++)
                {
                    ParmsSetChangeSetComment parms = new ParmsSetChangeSetComment();
                    parms.changeSet = new ParmsChangeSet();

                    parms.changeSet.repositoryUrl = repositoryURL;
                    parms.changeSet.changeSetItemId = changeSetItemIds[i];
                    parms.comment = comment;

                    monitor.Worked(2);

                    // Each id gets its own request, so anything that ends the loop early leaves
                    // the comments already set on earlier change sets in place.
                    ProgressMonitorUtil.CheckCancel(monitor);

                    FilesystemClient.DefaultInstance.SetChangeSetComment(parms, new SubProgressMonitor(monitor, 7));
                }

                return true;
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }
    }
}
