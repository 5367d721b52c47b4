/*
 * Builds one accept-as-patch request with reverse set and merge cleared from a repository URL and
 * change set ids, sends it through the default filesystem client, and keeps the returned patch in
 * Result; Run must finish before Result is read.
 */
using System;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.sync;

namespace com.ibm.team.filesystem.client.operations
{
    /// <summary>
    /// Reverses change sets into a pending patch of the sandbox's workspace; the patch is not
    /// merged, so it shows in the pending changes until the user merges it.
    /// </summary>
    public class ReverseChangeSetOperation : AbstractOperation
    {
        private readonly String repositoryURL;
        private readonly String[] changeSetIds;

        /// <summary>
        /// Null until Run completes the server call; an exception from the call leaves it unset.
        /// </summary>
        public AcceptAsPatchDTO Result { get; private set; }

        public ReverseChangeSetOperation(String repositoryURL, String[] changeSetIds)
        {
            this.repositoryURL = repositoryURL;
            this.changeSetIds = changeSetIds;
        }

        public override Boolean Run(IProgressMonitor monitor)
        {
            // Ten units of work: two for building the request, eight handed to the server call.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.ReverseChangeSetOperation_operation_description, 10);
            try
            {
                ParmsAcceptAsPatch parms = new ParmsAcceptAsPatch();
                parms.repositoryUrl = repositoryURL;
                parms.changeSetItemIds = changeSetIds;
                parms.reverse = true;
                parms.merge = false;

                monitor.Worked(2);
                ProgressMonitorUtil.CheckCancel(monitor);

                Result = FilesystemClient.DefaultInstance.ReverseChangeSets(parms, new SubProgressMonitor(monitor, 8));
                return true;
            }
            finally
            {
                // Runs even when the call throws or is cancelled, so the monitor is closed on
                // every path.
                monitor.Done();
            }
        }
    }
}
