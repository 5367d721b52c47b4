/*
 * Converts each lock wrapper into a lock parameter with the helper of LockResourcesOperation,
 * sends them all to the default filesystem client in one transfer request naming the new holder,
 * then builds one transfer record per wrapper for the SCM event mediator. The event goes through
 * Dispatcher.Invoke, which is synchronous, so Run returns only after the listeners have handled
 * it.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Threading;

using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.process.common;
using com.ibm.team.repository.client;
using com.ibm.team.scm.common.events;

namespace com.ibm.team.filesystem.client.operations
{
    /// <summary>
    /// Hands the given locks, all held by the current user, over to another contributor, then
    /// raises the resource transferred event on the dispatcher's thread.
    /// </summary>
    public class TransferLocksOperation : AbstractOperation
    {
        private readonly Dispatcher dispatcher;
        private readonly List<LockWrapper> lockWrappers;
        private readonly ContributorWorkingCopy contributor;

        public TransferLocksOperation(Dispatcher dispatcher, List<LockWrapper> lockWrappers, ContributorWorkingCopy contributor)
        {
            this.dispatcher = dispatcher;
            this.lockWrappers = lockWrappers;
            this.contributor = contributor;
        }

        public override bool Run(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_Operation_LockingResources, 10);
            try
            {
                // The array is filled in list order, so the locks sent keep the order of
                // lockWrappers; an empty list sends an empty array.
                ParmsLock[] locks = new ParmsLock[lockWrappers.Count];
                int i = 0;
                foreach (LockWrapper wrapper in lockWrappers)
                {
                    locks[i++] = LockResourcesOperation.NewParmsLock(wrapper);
                }
                ParmsTransferLocks parms = new ParmsTransferLocks();
                parms.locks = locks;
                parms.contributorItemId = contributor.ItemId;

                monitor.Worked(2);
                ProgressMonitorUtil.CheckCancel(monitor);

                FilesystemClient.DefaultInstance.TransferLocks(parms, new SubProgressMonitor(monitor, 8));

                // Records are built only after TransferLocks returns; if it throws, no event is
                // raised.
                List<ResourceTransferEventArgs.ResourceData> resources = new List<ResourceTransferEventArgs.ResourceData>(lockWrappers.Count);
                foreach (LockWrapper wrapper in lockWrappers)
                {
                    // Each record resolves the team repository from the wrapper's URL and names
                    // the contributor as the new holder of that file's lock.
                    resources.Add(new ResourceTransferEventArgs.ResourceData(
                        TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(wrapper.RepositoryURL),
                        wrapper.FileItemId, wrapper.ComponentItemId, wrapper.StreamItemId, contributor.ItemId));
                }
                // With no dispatcher, or no locks, the transfer still happens but no event is
                // raised.
                if (dispatcher != null && resources.Count > 0)
                {
                    dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                        ScmEventMediator.DefaultInstance.OnResourcesTransferred(this, resources)));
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
