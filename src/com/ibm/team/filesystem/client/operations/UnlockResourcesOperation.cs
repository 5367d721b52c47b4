/*
 * Unlocks files on their flow target stream. For each file it finds the workspace's outgoing flow
 * target, checks that the target is a stream, and builds a ParmsUnlock naming that stream, the
 * component, the file and, when one is known, a source workspace. The instance Run works on the
 * FileItemWrappers given to the constructor and stores the server's answer in Result. The
 * path-based overloads first fetch resource properties for the paths and return the server's
 * answer directly. The static Run only assembles unlock entries for every resource in every given
 * stream and returns them without sending.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Threading;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.locks;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common.preferences;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.filesystem.client.resources;
using ResourcesDTO = com.ibm.team.filesystem.rest.client.resource.ResourcesDTO;
using ResourcePropertiesDTO = com.ibm.team.filesystem.rest.client.resource.ResourcePropertiesDTO;

namespace com.ibm.team.filesystem.client.operations
{
    public class UnlockResourcesOperation : AbstractOperation
    {
        /// <summary>
        /// Files to unlock in Run(IProgressMonitor). Its Count sizes both the parameter array and
        /// the progress total.
        /// </summary>
        private readonly List<FileItemWrapper> fileItemWrappers;

        /// <summary>
        /// Handed unchanged to FilesystemClient.UnlockResources on each unlock request this
        /// instance sends.
        /// </summary>
        private Dispatcher dispatcher;

        /// <summary>
        /// Only Run(IProgressMonitor) assigns this. The path-based overloads return their result
        /// and leave this property as it was.
        /// </summary>
        public UnlockResourcesResultDTO Result { get; private set; }

        /// <summary>
        /// Copied into lockDilemmaHandler.currentUserDoesntOwnLock on every request this instance
        /// sends. The constructor sets it to "cancel", so a caller must change it before calling
        /// Run to get another behaviour.
        /// </summary>
        public string currentUserDoesntOwnLockDilemma { get; set; }

        public UnlockResourcesOperation(Dispatcher dispatcher, List<FileItemWrapper> fileItemWrappers)
        {
            this.dispatcher = dispatcher;
            this.fileItemWrappers = fileItemWrappers;
            currentUserDoesntOwnLockDilemma = "cancel";
        }

        /// <summary>
        /// Progress uses 100 units: 5 at start, 50 to build entries, 40 for the server call and 5
        /// at the end. Returns false when no file had a stream flow target, so nothing is sent.
        /// Otherwise it returns true unless the server result reports cancellation.
        /// </summary>
        public override bool Run(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_Operation_UnlockingResources, 100);
            monitor.Worked(5);
            try
            {
                // Builds one unlock entry per file. A file whose flow target is not a stream gets
                // no entry, so only itemCt slots are filled.
                SubProgressMonitor subMon = new SubProgressMonitor(monitor, 50);

                ParmsUnlock[] lockStatuses = new ParmsUnlock[fileItemWrappers.Count];
                int itemCt = 0;

                try
                {
                    // Each file gets 10 units: 8 for the flow target lookup and 2 once its entry
                    // is added. For example, 4 files give 40 units; a skipped file leaves its 2
                    // units to be closed by subMon.Done.
                    subMon.BeginWork(FilesystemClientResources.FilesystemClient_Operation_UnlockingResources, (10 * fileItemWrappers.Count));
                    if (fileItemWrappers != null)
                    {
                        foreach (FileItemWrapper wrapper in fileItemWrappers)
                        {
                            string flowTargetStreamId = GetFlowTargetStreamId(wrapper, new SubProgressMonitor(subMon, 8));

                            // A file with no stream flow target is skipped without error, which is
                            // why the array is trimmed after the loop.
                            if (!string.IsNullOrEmpty(flowTargetStreamId))
                            {
                                ParmsUnlock parmsUnlock = new ParmsUnlock();
                                parmsUnlock.workspace = new ParmsWorkspace();

                                ComponentWrapper componentWrapper = wrapper.ComponentWrapper;
                                // When the component wrapper carries a ComponentSyncDTO,
                                // GetFlowTargetStreamId read the target from that same DTO. Using
                                // its TargetOutgoingRepositoryUrl here pairs the stream id with
                                // the repository it came from.
                                if ((componentWrapper != null) && (componentWrapper.DescribingDTO is ComponentSyncDTO))
                                {
                                    //Retrieve the repository URL from the component wrapper if possible
                                    var componentSyncDTO = componentWrapper.DescribingDTO as ComponentSyncDTO;
                                    parmsUnlock.workspace.repositoryUrl = componentSyncDTO.TargetOutgoingRepositoryUrl;
                                }
                                else
                                {
                                    parmsUnlock.workspace.repositoryUrl = wrapper.RepositoryURL;
                                }

                                parmsUnlock.workspace.workspaceItemId = flowTargetStreamId;
                                parmsUnlock.componentItemId = wrapper.ComponentId;
                                parmsUnlock.versionable = new ParmsVersionable();
                                parmsUnlock.versionable.itemId = wrapper.FileItemId;
                                parmsUnlock.versionable.versionableItemType = "file";
                                var server = TeamRepositoryClient.DefaultInstance.GetTeamRepository(wrapper.RepositoryURL);
                                TeamRepositoryClient.DefaultInstance.GetCurrentLoggedInContributor(server);
                                //Server guesses the contributor
                                parmsUnlock.contributorItemId = null;
                                // A source workspace is sent only when the component wrapper is
                                // present and has a workspace wrapper; otherwise sourceWorkspace
                                // stays unset.
                                WorkspaceWrapper streamWrapper = (componentWrapper != null) ? componentWrapper.WorkspaceWrapper : null;
                                if (streamWrapper != null)
                                {
                                    ParmsWorkspace sourceWorkspace = new ParmsWorkspace();
                                    sourceWorkspace.repositoryUrl = streamWrapper.RepositoryURL;
                                    sourceWorkspace.workspaceItemId = streamWrapper.ItemId;
                                    parmsUnlock.sourceWorkspace = sourceWorkspace;
                                }

                                lockStatuses[itemCt++] = parmsUnlock;

                                subMon.Worked(2);
                                // Checks for cancellation after each added file, so the loop can
                                // stop between files.
                                ProgressMonitorUtil.CheckCancel(subMon);
                            }
                        }
                    }
                }
                finally
                {
                    // Closed in finally so the sub-monitor ends even when a lookup throws or the
                    // operation is cancelled.
                    subMon.Done();
                }

                // Drops the empty slots left by skipped files. For example, 5 files with 3 stream
                // targets give an array of length 3.
                Array.Resize(ref lockStatuses, itemCt);
                if (lockStatuses.Length == 0)
                {
                    return false;
                }

                ProgressMonitorUtil.CheckCancel(monitor);

                ParmsUnlockResources parms = new ParmsUnlockResources();
                parms.locks = lockStatuses;
                parms.lockDilemmaHandler = new ParmsLockDilemmaHandler();
                parms.lockDilemmaHandler.currentUserDoesntOwnLock = currentUserDoesntOwnLockDilemma;

                // The last 40 units go to the server call. The answer is kept in Result before the
                // cancellation flag decides the return value.
                Result = FilesystemClient.DefaultInstance.UnlockResources(dispatcher, parms, new SubProgressMonitor(monitor, (40)));

                return !Result.Cancelled;
            }
            finally
            {
                // Runs on every exit, including the early return false and any exception, so the
                // monitor always reaches Done.
                monitor.Worked(5);
                monitor.Done();
            }
        }

        /// <summary>
        /// Builds one unlock entry for every pair of stream and resource, stream by stream. For
        /// example, 2 resources and 3 streams give 6 entries. Returns null when either array is
        /// null or either is empty. The entries are only returned, not sent, and no
        /// lockDilemmaHandler is set.
        /// </summary>
        public static ParmsUnlockResources Run(Dispatcher dispatcher, ResourcePropertiesDTO[] resources, WorkspaceWrapper[] streams, IProgressMonitor monitor)
        {
            if ((resources == null) || (streams == null))
            {
                return null;
            }

            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_Operation_UnlockingResources, 100);
            monitor.Worked(5);
            try
            {
                ParmsUnlock[] parms = new ParmsUnlock[resources.Length * streams.Length];
                int ct = 0;

                SubProgressMonitor subMon = new SubProgressMonitor(monitor, 30);
                try
                {
                    // One unit per pair, matching the nested loops below.
                    subMon.BeginWork(FilesystemClientResources.FilesystemClient_Operation_UnlockingResources, resources.Length * streams.Length);

                    foreach (WorkspaceWrapper streamWrapper in streams)
                    {
                        foreach (ResourcePropertiesDTO propertiesDTO in resources)
                        {
                            ParmsUnlock parmsUnlock = new ParmsUnlock();
                            parmsUnlock.workspace = new ParmsWorkspace();

                            // Each entry targets the given stream directly; no flow target lookup
                            // is made here.
                            parmsUnlock.workspace.repositoryUrl = streamWrapper.RepositoryURL;
                            parmsUnlock.workspace.workspaceItemId = streamWrapper.ItemId;
                            parmsUnlock.componentItemId = propertiesDTO.Share.ComponentItemId;
                            parmsUnlock.versionable = new ParmsVersionable();
                            parmsUnlock.versionable.itemId = propertiesDTO.ItemId;
                            parmsUnlock.versionable.versionableItemType = "file";
                            // A source workspace is added only when a repository with the share's
                            // RepositoryId is known and the share has a context item id. Its URL
                            // comes from that repository's connection info.
                            var repoServer = TeamRepositoryClient.DefaultInstance.GetTeamRepositoryById(propertiesDTO.Share.RepositoryId);
                            if (repoServer != null)
                            {
                                //Server guesses the contributor
                                parmsUnlock.contributorItemId = null;
                                string contextItemId = propertiesDTO.Share.ContextItemId;
                                if (!string.IsNullOrEmpty(contextItemId))
                                {
                                    ParmsWorkspace sourceWorkspace = new ParmsWorkspace();
                                    sourceWorkspace.repositoryUrl = repoServer.ConnectionInfo.RepositoryURI;
                                    sourceWorkspace.workspaceItemId = contextItemId;
                                    parmsUnlock.sourceWorkspace = sourceWorkspace;
                                }
                            }

                            // Every pair adds an entry, so ct ends equal to parms.Length and no
                            // trimming is needed.
                            parms[ct++] = parmsUnlock;

                            subMon.Worked(1);
                        }
                    }
                }
                finally
                {
                    subMon.Done();
                }

                // The length is zero only when resources or streams was empty, since the array
                // size is their product.
                if (parms.Length == 0)
                {
                    return null;
                }

                ProgressMonitorUtil.CheckCancel(monitor);

                ParmsUnlockResources targetParms = new ParmsUnlockResources();
                targetParms.locks = parms;

                return targetParms;
            }
            finally
            {
                monitor.Worked(5);
                monitor.Done();
            }
        }

        /// <summary>
        /// Unlocks in the stream of each resource's default outgoing flow rather than its current
        /// one.
        /// </summary>
        public UnlockResourcesResultDTO RunInDefaultFlowTarget(IList<string> resourcesFullPath, IProgressMonitor monitor)
        {
            return Run(resourcesFullPath, true, monitor);
        }

        /// <summary>
        /// Unlocks in the stream of each resource's current outgoing flow.
        /// </summary>
        public UnlockResourcesResultDTO Run(IList<string> resourcesFullPath, IProgressMonitor monitor)
        {
            return Run(resourcesFullPath, false, monitor);
        }

        /// <summary>
        /// Progress uses 5 + 20 for fetching properties + 30 for building entries + 40 for the
        /// server call + 5. Returns null when the fetch yields no resource properties or when no
        /// resource has a stream flow target. Otherwise it returns the server's answer without
        /// storing it in Result.
        /// </summary>
        private UnlockResourcesResultDTO Run(IList<string> resourcesFullPath, bool defaultFlow, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_Operation_UnlockingResources, 100);
            monitor.Worked(5);
            try
            {
                // One request fetches the properties of all paths at once.
                ResourcesDTO resources = GetResourcesDTO(resourcesFullPath, new SubProgressMonitor(monitor, 20));
                if ((resources == null) || (resources.ResourceProperties == null) || (resources.ResourceProperties.Length == 0))
                {
                    return null;
                }

                SubProgressMonitor subMon = new SubProgressMonitor(monitor, 30);
                ParmsUnlock[] lockStatuses = new ParmsUnlock[resources.ResourceProperties.Length];
                int itemCt = 0;
                try
                {
                    // Each resource gets 10 units: 8 for its lookup and 2 once its entry is added,
                    // as in Run(IProgressMonitor).
                    subMon.BeginWork(FilesystemClientResources.FilesystemClient_Operation_UnlockingResources, (10 * resources.ResourceProperties.Length));
                    foreach (ResourcePropertiesDTO propertiesDTO in resources.ResourceProperties)
                    {
                        string flowTargetStreamId = GetFlowTargetStreamId(propertiesDTO, defaultFlow, new SubProgressMonitor(subMon, 8));

                        // A non-empty id implies propertiesDTO.Share was non-null, because the
                        // lookup returns null without a share.
                        if (!string.IsNullOrEmpty(flowTargetStreamId))
                        {
                            ParmsUnlock parmsUnlock = new ParmsUnlock();
                            parmsUnlock.workspace = new ParmsWorkspace();
                            // The same repository URL is used for both the target workspace and
                            // the source workspace.
                            string repositoryUrl = FilesystemClient.DefaultInstance.GetRepositoryUrl(propertiesDTO.Share.RepositoryId);
                            parmsUnlock.workspace.repositoryUrl = repositoryUrl;
                            parmsUnlock.workspace.workspaceItemId = flowTargetStreamId;
                            parmsUnlock.componentItemId = propertiesDTO.Share.ComponentItemId;
                            parmsUnlock.versionable = new ParmsVersionable();
                            parmsUnlock.versionable.itemId = propertiesDTO.ItemId;
                            parmsUnlock.versionable.versionableItemType = "file";
                            parmsUnlock.contributorItemId = null; //Server guesses contributor
                            string contextItemId = propertiesDTO.Share.ContextItemId;
                            if (!string.IsNullOrEmpty(contextItemId))
                            {
                                ParmsWorkspace sourceWorkspace = new ParmsWorkspace();
                                sourceWorkspace.repositoryUrl = repositoryUrl;
                                sourceWorkspace.workspaceItemId = contextItemId;
                                parmsUnlock.sourceWorkspace = sourceWorkspace;
                            }

                            lockStatuses[itemCt++] = parmsUnlock;

                            subMon.Worked(2);
                            ProgressMonitorUtil.CheckCancel(subMon);
                        }
                    }
                }
                finally
                {
                    subMon.Done();
                }

                // Trims the slots left by resources without a stream flow target before the empty
                // check.
                Array.Resize(ref lockStatuses, itemCt);
                if (lockStatuses.Length == 0)
                {
                    return null;
                }

                ProgressMonitorUtil.CheckCancel(monitor);

                ParmsUnlockResources parms = new ParmsUnlockResources();
                parms.locks = lockStatuses;
                parms.lockDilemmaHandler = new ParmsLockDilemmaHandler();
                parms.lockDilemmaHandler.currentUserDoesntOwnLock = currentUserDoesntOwnLockDilemma;
                return FilesystemClient.DefaultInstance.UnlockResources(dispatcher, parms, new SubProgressMonitor(monitor, (40)));
            }
            finally
            {
                monitor.Worked(5);
                monitor.Done();
            }
        }

        /// <summary>
        /// Splits 10 units: 2 to obtain the REST client and 8 for the fetch. The path list is
        /// copied into a new array for the request, and computeFully is false.
        /// </summary>
        private static ResourcesDTO GetResourcesDTO(IList<string> resourcesFullPaths, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_Operation_UnlockingResources, 10);
            try
            {
                var restClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, (2)));
                ParmsResourceProperties parms = new ParmsResourceProperties();
                parms.fullResourcePaths = new string[resourcesFullPaths.Count];
                resourcesFullPaths.CopyTo(parms.fullResourcePaths, 0);
                parms.computeFully = false;
                return restClient.postFetchResourceProperties(parms, new SubProgressMonitor(monitor, (8)));
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Finds the file's flow target in two steps: read or look up the target id, then confirm
        /// that the target is a stream. Returns null for a null wrapper, a missing target URL or
        /// id, or a target that is not a stream.
        /// </summary>
        private static string GetFlowTargetStreamId(FileItemWrapper wrapper, IProgressMonitor monitor)
        {
            if (wrapper == null)
            {
                return null;
            }

            monitor = ProgressMonitorUtil.BeginWork(monitor, String.Format(FilesystemClientResources.FilesystemClient_Operation_UnlockingFile, wrapper.Name), 10);

            try
            {
                string targetRepositoryUrl = null;
                string targetId = null;

                // With a ComponentSyncDTO the target comes straight from the DTO without a server
                // call, so the 4 units are reported directly.
                if ((wrapper.ComponentWrapper != null) && (wrapper.ComponentWrapper.DescribingDTO is ComponentSyncDTO))
                {
                    ComponentSyncDTO compSyncDTO = (wrapper.ComponentWrapper.DescribingDTO) as ComponentSyncDTO;
                    targetId = compSyncDTO.TargetOutgoingWorkspaceItemId;
                    targetRepositoryUrl = compSyncDTO.TargetOutgoingRepositoryUrl;
                    monitor.Worked(4);
                }
                else
                {
                    // Passes false, so the workspace's current outgoing flow is used.
                    targetId = GetFlowTargetId(wrapper.Name, wrapper.RepositoryURL, wrapper.WorkspaceId, false, out targetRepositoryUrl, new SubProgressMonitor(monitor, 4));
                }

                if (!String.IsNullOrEmpty(targetRepositoryUrl) && !String.IsNullOrEmpty(targetId))
                {
                    return GetFlowTargetStreamId(wrapper.Name, targetRepositoryUrl, targetId, new SubProgressMonitor(monitor, (6)));
                }
                return null;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// The file name taken from FullPath is used only in progress text and trace messages.
        /// Returns null when the resource has no share, its repository URL cannot be resolved, or
        /// no stream target is found.
        /// </summary>
        private static string GetFlowTargetStreamId(ResourcePropertiesDTO propertiesDTO, bool defaultFlow, IProgressMonitor monitor)
        {
            string resourceName = Path.GetFileName(propertiesDTO.FullPath);
            monitor = ProgressMonitorUtil.BeginWork(monitor, String.Format(FilesystemClientResources.FilesystemClient_Operation_UnlockingFile, resourceName), 10);
            try
            {
                if (propertiesDTO.Share != null)
                {
                    string repositoryUrl = FilesystemClient.DefaultInstance.GetRepositoryUrl(propertiesDTO.Share.RepositoryId);
                    if (repositoryUrl != null)
                    {
                        string repositoryUrlOfPossibleFlowTarget = null;
                        string flowTargetId = GetFlowTargetId(
                            resourceName,
                            repositoryUrl,
                            propertiesDTO.Share.ContextItemId,
                            defaultFlow,
                            out repositoryUrlOfPossibleFlowTarget,
                            new SubProgressMonitor(monitor, (4)));

                        // Both the target's repository URL and its id must be non-empty before the
                        // stream check is made.
                        if (!String.IsNullOrEmpty(repositoryUrlOfPossibleFlowTarget) && !String.IsNullOrEmpty(flowTargetId))
                        {
                            return GetFlowTargetStreamId(resourceName, repositoryUrl, flowTargetId, new SubProgressMonitor(monitor, (6)));
                        }
                    }
                }
                return null;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Fetches the workspace's details and takes the first flow entry marked as default
        /// outgoing when defaultFlow is true, or as current outgoing otherwise. Returns that
        /// entry's WorkspaceItemId and its RepositoryURL through targetRepositoryUrl. When no entry
        /// matches, or the details or flow entries are null, both results are null and a warning is
        /// traced.
        /// </summary>
        private static string GetFlowTargetId(
            string fileName,
            string repositoryUrl,
            string workspaceId,
            bool defaultFlow,
            out string targetRepositoryUrl,
            IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, String.Format(FilesystemClientResources.FilesystemClient_Operation_UnlockingFile, fileName), 10);
            try
            {
                // Assigned before the lookup so the out parameter has a value on every normal
                // return.
                targetRepositoryUrl = null;
                string targetId = null; // flow target workspace, component or stream id
                WorkspaceDetailsDTO workspaceDetailsDTO = FilesystemClient.DefaultInstance.GetWorkspaceDetails(repositoryUrl, workspaceId, false, true, new SubProgressMonitor(monitor, 8));

                if ((workspaceDetailsDTO != null) && (workspaceDetailsDTO.FlowEntries != null))
                {
                    foreach (WorkspaceFlowEntryDTO wfe in workspaceDetailsDTO.FlowEntries)
                    {
                        // The break makes the first matching entry win if several are flagged.
                        if ((defaultFlow && wfe.DefaultOutgoingFlow) || (!defaultFlow && wfe.CurrentOutgoingFlow))
                        {
                            targetRepositoryUrl = wfe.RepositoryURL;
                            targetId = wfe.WorkspaceItemId;
                            break;
                        }
                    }
                }

                if (string.IsNullOrEmpty(targetId))
                {
                    RTCTrace.Msg(TraceLevel.Warning, string.Format("UnockResourcesOperation.GetFlowTargetId(): Cound not get flow target for resource {0}.", fileName));
                }
                return targetId;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Fetches the flow target's details and returns its ItemId only when the Stream flag is
        /// set. A non-stream target logs a warning with its name and yields null; null details
        /// yield null without a trace.
        /// </summary>
        private static string GetFlowTargetStreamId(string fileName, string repositoryUrl, string flowTargetId, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, String.Format(FilesystemClientResources.FilesystemClient_Operation_LockingFile, fileName), 10);
            try
            {
                WorkspaceDetailsDTO flowTargetDetailsDTO = FilesystemClient.DefaultInstance.GetWorkspaceDetails(repositoryUrl, flowTargetId, false, true, new SubProgressMonitor(monitor, 8));
                if (flowTargetDetailsDTO != null)
                {
                    if (flowTargetDetailsDTO.Stream)
                    {
                        return flowTargetDetailsDTO.ItemId;
                    }

                    RTCTrace.Msg(TraceLevel.Warning, string.Format("UnlockResourcesOperation.GetFlowTargetStreamId(): Flow target {0} for resource {1} is not a stream.", flowTargetDetailsDTO.Name, fileName));
                }
                return null;
            }
            finally
            {
                monitor.Done();
            }
        }
    }
}
