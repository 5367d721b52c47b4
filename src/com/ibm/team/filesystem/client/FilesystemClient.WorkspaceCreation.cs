/*
 * Creates repository workspaces and streams through the filesystem REST client, and reads
 * workspace details back. Each creation path first posts a new item with its name, description,
 * owner or read scope. When a seed workspace or snapshot baselines are given, it then sends a put
 * request on the new item to set flow targets or add components. Finally it reloads the result as
 * a working copy, and streams are fetched through their owning project area. Most entry points
 * begin a 100-unit progress task, pass slices of it to each step as sub-monitors, and close it in
 * a finally block. Workspace details are requested one workspace at a time, with a single retry
 * after reauthentication when the server reports an error tied to a repository URL.
 */
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.service;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.filesystem.client.rest;
using System;
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.repository.client;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.repository.common.service;
using com.ibm.team.scm;
using com.ibm.team.scm.client;
using com.ibm.team.repository.common.util;
using com.ibm.team.repository;
using diagnostic = com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.filesystem.rest.client.core;
using XmlTextWriter = System.Xml.XmlTextWriter;
using ComponentHierarchyDTO = com.ibm.team.filesystem.rest.client.core.ComponentHierarchyDTO;
using ParmsCreateBaselines = com.ibm.team.filesystem.client.rest.parameters.ParmsCreateBaselines;
using GetBaselinesDTO = com.ibm.team.filesystem.rest.client.sync.GetBaselinesDTO;
using GetWorkspaceDetailsResultDTO = com.ibm.team.filesystem.rest.client.workspace.GetWorkspaceDetailsResultDTO;
using WorkspaceDetailsDTO = com.ibm.team.filesystem.rest.client.core.WorkspaceDetailsDTO;
using GetWorkspaceDetailsErrorDTO = com.ibm.team.filesystem.rest.client.workspace.GetWorkspaceDetailsErrorDTO;
using PutWorkspaceResultDTO = com.ibm.team.filesystem.rest.client.workspace.PutWorkspaceResultDTO;
using ScmProcessAreaResult = com.ibm.team.scm.rich.rest.dto.ScmProcessAreaResult;
using ProjectAreaWorkingCopy = com.ibm.team.process.common.ProjectAreaWorkingCopy;
using ProcessClient = com.ibm.team.process.client.internalimpl.ProcessClient;

namespace com.ibm.team.filesystem.client
{
    public partial class FilesystemClient
    {
        #region Workspace and stream creation
        /// <summary>
        /// Creates a workspace or stream, per isStream, and returns it as a working copy reloaded
        /// from the server. Progress is split 10 up front, 50 to the REST creation, 30 to the
        /// reload and 10 on exit, which adds up to the 100 units begun here. sourceRepository is
        /// where seedWorkspace is read from, and it may differ from the repository the new item is
        /// created in.
        /// </summary>
        private WorkspaceWorkingCopy CreateWorkspace(ITeamRepository repository, string workspaceName, string workspaceDescription, bool isStream, string ownerId, string ownerType, VisibilityData visibility, com.ibm.team.scm.Workspace seedWorkspace, ITeamRepository sourceRepository, List<string> componentIds, bool duplicateFlag, IProgressMonitor monitor)
        {
            string taskName = string.Format(FilesystemClientResources.FilesystemClient_operation_create_workspace, workspaceName);
            monitor = ProgressMonitorUtil.BeginWork(monitor, taskName, 100);
            try
            {
                monitor.Worked(10);
                // Only the new item's id from the create or put response is carried into the
                // reload; the DTO itself is not returned.
                WorkspaceDetailsDTO details = CreateWorkspaceDetails(repository, workspaceName, workspaceDescription, isStream, ownerId, ownerType, visibility, seedWorkspace, duplicateFlag, componentIds, sourceRepository, null, new SubProgressMonitor(monitor, 50));
                return GetWorkspace(repository, details.ItemId, true, new SubProgressMonitor(monitor, 30));
            }
            finally
            {
                // This runs on failure too, so the task is closed even when creation or the reload
                // throws.
                monitor.Worked(10);
                monitor.Done();
            }
        }

        /// <summary>
        /// Stream counterpart of CreateWorkspace. No read scope is passed at creation, because
        /// visibility is null, and the owner is resolved to a project area by
        /// AddStreamVisibilityAndOwner before the stream is loaded. The units handed out are 10,
        /// 40, 30 and 10.
        /// </summary>
        private StreamWorkingCopy CreateStream(ITeamRepository repository, string workspaceName, string workspaceDescription, bool isStream, string ownerId, string ownerType, com.ibm.team.scm.Workspace seedWorkspace, List<string> componentIds, ITeamRepository componentSourceRepo, bool duplicateFlag, string exclusiveFileLockPatterns, IProgressMonitor monitor)
        {
            string taskName = string.Format(FilesystemClientResources.FilesystemClient_operation_create_stream, workspaceName);
            monitor = ProgressMonitorUtil.BeginWork(monitor, taskName, 100);
            try
            {
                monitor.Worked(10);
                // exclusiveFileLockPatterns is sent as the auto file lock patterns of the new
                // stream, and componentSourceRepo is where the seed workspace is read from.
                WorkspaceDetailsDTO details = CreateWorkspaceDetails(repository, workspaceName, workspaceDescription, isStream, ownerId, ownerType, null, seedWorkspace, duplicateFlag, componentIds, componentSourceRepo, exclusiveFileLockPatterns, new SubProgressMonitor(monitor, 40));
                StreamWorkingCopy stream = AddStreamVisibilityAndOwner(repository, details, ownerId, ownerType, new SubProgressMonitor(monitor, 30));
                return stream;
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }
        }

        /// <summary>
        /// Loads a newly created stream through its project area. ownerType must be non-null
        /// because Equals is called on it, and any value other than the project-area type is
        /// treated as a team area id.
        /// </summary>
        private StreamWorkingCopy AddStreamVisibilityAndOwner(ITeamRepository repository, WorkspaceDetailsDTO newWorkspaceDTO, string ownerId, string ownerType, IProgressMonitor monitor)
        {
            // The task name is formatted with an empty name, since the stream name is not a
            // parameter of this method.
            string taskName = string.Format(FilesystemClientResources.FilesystemClient_operation_create_stream, string.Empty);
            monitor = ProgressMonitorUtil.BeginWork(monitor, taskName, 100);
            try
            {
                monitor.Worked(10);
                string projectAreaId = null;
                if (ownerType.Equals(ScmClient.PROJECT_AREA))
                {
                    projectAreaId = ownerId;
                }
                else
                {
                    // A team area owner is resolved to its project area by asking for the team
                    // area's details, and only the first returned process area is used.
                    List<string> teamAreaIds = new List<string>();
                    teamAreaIds.Add(ownerId);
                    ScmProcessAreaResult teamAreaDetails = ScmClient.DefaultInstance.GetTeamAreaDetails(repository, teamAreaIds, new SubProgressMonitor(monitor, 10));
                    // If no process area comes back, projectAreaId stays null and is passed on as
                    // is.
                    if (teamAreaDetails.ProcessAreas != null && teamAreaDetails.ProcessAreas.Length != 0)
                    {
                        projectAreaId = teamAreaDetails.ProcessAreas[0].ProjectAreaId;
                    }
                }
                // The stream is fetched from the resolved project area using the item id the
                // server gave the new stream.
                ProjectAreaWorkingCopy projectArea = ProcessClient.DefaultInstance.GetProjectAreaByUUID(repository, projectAreaId, new SubProgressMonitor(monitor, 20));
                return GetStream(projectArea, newWorkspaceDTO.ItemId, true, new SubProgressMonitor(monitor, 10));
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }
        }

        /// <summary>
        /// Convenience overload for the case where the seed lives in the target repository:
        /// repository is passed twice, as both destination and source.
        /// </summary>
        private WorkspaceDetailsDTO CreateWorkspaceDetails(ITeamRepository repository, string workspaceName, string workspaceDescription, bool isStream, string ownerId, string ownerType, VisibilityData visibility, com.ibm.team.scm.Workspace seedWorkspace, bool duplicateFlag, List<string> componentIds, string exclusiveFileLockPatterns, IProgressMonitor monitor)
        {
            return CreateWorkspaceDetails(repository, workspaceName, workspaceDescription, isStream, ownerId, ownerType, visibility, seedWorkspace, duplicateFlag, componentIds, repository, exclusiveFileLockPatterns, monitor);
        }

        /// <summary>
        /// Creates the item in two REST calls. A POST makes the workspace or stream with its name,
        /// description, owner and read scope, and includes the seed when duplicating. When a seed
        /// workspace is given, a PUT on the new item then sets flow targets (workspaces only) and
        /// adds components (non-duplicates only), and the returned workspace replaces the POST
        /// result. Without a seed only the POST runs.
        /// </summary>
        private WorkspaceDetailsDTO CreateWorkspaceDetails(ITeamRepository repository, string workspaceName, string workspaceDescription, bool isStream, string ownerId, string ownerType, VisibilityData visibility, com.ibm.team.scm.Workspace seedWorkspace, bool duplicateFlag, List<string> componentIds, ITeamRepository sourceRepository, string exclusiveFileLockPatterns, IProgressMonitor monitor)
        {
            // The task name uses the stream resource string when isStream is set and the workspace
            // one otherwise.
            string taskName = string.Format(FilesystemClientResources.FilesystemClient_operation_create_workspace, workspaceName);
            if (isStream)
            {
                taskName = string.Format(FilesystemClientResources.FilesystemClient_operation_create_stream, workspaceName);
            }
            monitor = ProgressMonitorUtil.BeginWork(monitor, taskName, 100);
            try
            {
                IFilesystemRestClient restClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 10));

                ParmsPostWorkspace postParms = new ParmsPostWorkspace();
                // The new item is created in the destination repository, while the seed may come
                // from sourceRepository.
                postParms.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
                postParms.name = workspaceName;
                if (workspaceDescription != null)
                {
                    postParms.description = workspaceDescription;
                }
                postParms.isStream = isStream;
                // Only streams carry a process area owner; for workspaces, ownerId and ownerType
                // are not sent.
                if (isStream)
                {
                    postParms.processAreaId = ownerId;
                    postParms.processAreaType = ownerType;
                }
                // Read scope is applied here whenever visibility is given, stream or not, whereas
                // the snapshot path below applies it only to workspaces.
                if (visibility != null)
                {
                    postParms.readScope = new ParmsReadScope();
                    postParms.readScope.scope = visibility.Visibility;
                    // defer_to is sent only for the contributor-owned project scope and the access
                    // group scope; for any other scope, DefersToItemId is not used.
                    if (postParms.readScope.scope.Equals(VisibilityData.CONTRIBUTOR_OWNED_PROJECT_SCOPE) || postParms.readScope.scope.Equals(VisibilityData.ACCESS_GROUP_SCOPE))
                    {
                        postParms.readScope.defer_to = visibility.DefersToItemId;
                    }
                }

                // seedParms identifies the seed in sourceRepository and is built only when a seed
                // exists. It stays null otherwise, so a duplicate without a seed posts a null
                // seed.
                ParmsWorkspace seedParms = null;
                if (seedWorkspace != null)
                {
                    seedParms = new ParmsWorkspace();
                    seedParms.repositoryUrl = sourceRepository.ConnectionInfo.RepositoryURI;
                    seedParms.workspaceItemId = seedWorkspace.ItemId;
                }
                // With duplicateFlag, the seed is part of the creation request itself. Without it,
                // the seed only feeds the flow targets and component seeds of the later PUT.
                if (duplicateFlag)
                {
                    postParms.seed = seedParms;
                }
                postParms.autoFileLockPatterns = exclusiveFileLockPatterns;

                WorkspaceDetailsDTO newWorkspace = restClient.postWorkspace(postParms, new SubProgressMonitor(monitor, 20));

                // The PUT stage runs only when there is a seed. It targets the new item by the id
                // the POST returned, in the destination repository.
                if (seedWorkspace != null)
                {
                    ParmsPutWorkspace putParms = new ParmsPutWorkspace();
                    ParmsWorkspace targetWorkspace = new ParmsWorkspace();
                    targetWorkspace.workspaceItemId = newWorkspace.ItemId;
                    targetWorkspace.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
                    putParms.workspace = targetWorkspace;

                    // Flow targets are set only for workspaces; streams skip straight to the
                    // component changes.
                    if (!isStream)
                    {
                        // Duplicating replays the seed's own flow setup. The seed's details are
                        // fetched with flow targets only, no components, and each of its flow
                        // entries becomes a flow target of the new workspace.
                        if (duplicateFlag)
                        {
                            WorkspaceDetailsDTO seedDetails = GetWorkspaceDetails(seedParms.repositoryUrl, seedParms.workspaceItemId, false, false, true, false, new SubProgressMonitor(monitor, 20));
                            WorkspaceFlowEntryDTO[] flowEntries = seedDetails.FlowEntries;
                            // This flag stays true unless one of the seed's flow entries points at
                            // the seed itself. If it stays true, the put also asks to remove the
                            // seed from the new workspace's flow targets.
                            bool removeSeedFlowTarget = true;
                            if (flowEntries != null && flowEntries.Length != 0)
                            {
                                // The array is sized to the entry count and filled in order
                                // through index, with one change per entry.
                                putParms.flowTargets = new ParmsFlowTargetChange[flowEntries.Length];
                                int index = 0;
                                foreach (WorkspaceFlowEntryDTO flowEntry in flowEntries)
                                {
                                    ParmsWorkspace flowWorkspace = new ParmsWorkspace();
                                    flowWorkspace.workspaceItemId = flowEntry.WorkspaceItemId;
                                    flowWorkspace.repositoryUrl = flowEntry.RepositoryURL;
                                    if (flowEntry.WorkspaceItemId.Equals(seedWorkspace.ItemId))
                                    {
                                        removeSeedFlowTarget = false;
                                    }

                                    ParmsFlowTargetChange flowTarget = new ParmsFlowTargetChange();
                                    flowTarget.workspace = flowWorkspace;
                                    // Direction strings are mapped as follows: both flags give
                                    // incoming_outgoing, a single flag gives incoming or outgoing,
                                    // and neither gives null. For example, an entry with
                                    // IncomingFlow true and OutgoingFlow false becomes incoming.
                                    if (flowEntry.IncomingFlow && flowEntry.OutgoingFlow)
                                    {
                                        flowTarget.flowDirection = "incoming_outgoing";
                                    }
                                    else if (flowEntry.IncomingFlow)
                                    {
                                        flowTarget.flowDirection = "incoming";
                                    }
                                    else if (flowEntry.OutgoingFlow)
                                    {
                                        flowTarget.flowDirection = "outgoing";
                                    }
                                    else
                                    {
                                        flowTarget.flowDirection = null;
                                    }
                                    putParms.flowTargets[index++] = flowTarget;

                                    // Current and default targets are assigned inside the loop, so
                                    // if several entries carry the same flag, the last one in the
                                    // array wins. If no entry carries it, that target is left
                                    // unset in the put.
                                    if (flowEntry.CurrentIncomingFlow)
                                    {
                                        putParms.currentIncomingFlowTarget = flowWorkspace;
                                    }
                                    if (flowEntry.CurrentOutgoingFlow)
                                    {
                                        putParms.currentOutgoingFlowTarget = flowWorkspace;
                                    }
                                    if (flowEntry.DefaultIncomingFlow)
                                    {
                                        putParms.defaultIncomingFlowTarget = flowWorkspace;
                                    }
                                    if (flowEntry.DefaultOutgoingFlow)
                                    {
                                        putParms.defaultOutgoingFlowTarget = flowWorkspace;
                                    }
                                }
                            }
                            if (removeSeedFlowTarget)
                            {
                                putParms.flowTargetsToRemove = new ParmsWorkspace[] { seedParms };
                            }
                        }
                        else
                        {
                            // A non-duplicate workspace gets the seed as its one flow target in
                            // both directions. The seed is also its default and current target for
                            // both incoming and outgoing flow.
                            putParms.defaultIncomingFlowTarget = seedParms;
                            putParms.defaultOutgoingFlowTarget = seedParms;
                            putParms.currentIncomingFlowTarget = seedParms;
                            putParms.currentOutgoingFlowTarget = seedParms;
                            ParmsFlowTargetChange seedFlowTarget = new ParmsFlowTargetChange();
                            seedFlowTarget.workspace = seedParms;
                            seedFlowTarget.flowDirection = "incoming_outgoing";
                            putParms.flowTargets = new ParmsFlowTargetChange[] { seedFlowTarget };
                        }
                    }

                    // Components are added only for non-duplicates, and only when componentIds is
                    // non-empty; a null or empty list adds none and the put carries only flow
                    // changes.
                    if (!duplicateFlag && componentIds != null && componentIds.Count != 0)
                    {
                        ParmsConfigurationChanges configurationChanges = new ParmsConfigurationChanges();
                        List<ParmsComponentChange> componentChanges = new List<ParmsComponentChange>();
                        // Each listed component is added with the seed workspace as its seed, read
                        // from sourceRepository. seedWorkspace is non-null here because this block
                        // sits inside the seed check. For two ids, the request carries two add
                        // changes, both seeded from the same workspace.
                        foreach (string componentId in componentIds)
                        {
                            ParmsComponentChange componentChange = new ParmsComponentChange();
                            componentChange.cmd = ADD_COMPONENT;
                            componentChange.componentItemId = componentId;
                            ParmsComponentSeed componentSeed = new ParmsComponentSeed();
                            componentSeed.itemId = seedWorkspace.ItemId;
                            componentSeed.itemTypeId = WORKSPACE;
                            componentSeed.repositoryUrl = sourceRepository.ConnectionInfo.RepositoryURI;
                            componentChange.seed = componentSeed;
                            componentChanges.Add(componentChange);
                        }
                        configurationChanges.components = componentChanges.ToArray();
                        configurationChanges.hierarchicalOperation = true;
                        putParms.configurationChanges = configurationChanges;
                    }

                    // The put result's workspace replaces the POST result, so callers get the item
                    // as it is after the flow and component changes.
                    PutWorkspaceResultDTO putResult = restClient.postPutWorkspace(putParms, new SubProgressMonitor(monitor, 20));
                    newWorkspace = putResult.Workspace;
                }
                return newWorkspace;
            }
            finally
            {
                // Closes the task whether or not the REST calls succeed; unlike its callers, this
                // method adds no Worked tick on exit.
                monitor.Done();
            }
        }
        #endregion

        #region Creation from snapshots
        /// <summary>
        /// Collects the ItemId of every baseline in the snapshot, in the order the snapshot lists
        /// them, and creates a stream from those ids.
        /// </summary>
        public StreamWorkingCopy CreateStreamFromSnapshot(ITeamRepository repository, string workspaceName, string workspaceDescription, string ownerId, string ownerType, com.ibm.team.scm.BaselineSet baselineSet, IProgressMonitor monitor)
        {
            List<string> baselineIds = new List<string>();
            foreach (com.ibm.team.scm.IBaselineHandle baseline in baselineSet.Baselines)
            {
                baselineIds.Add(baseline.ItemId);
            }
            return CreateStreamFromSnapshot(repository, workspaceName, workspaceDescription, true, ownerId, ownerType, baselineIds, monitor);
        }

        /// <summary>
        /// Same as the snapshot overload but takes baseline item ids directly; both pass isStream
        /// true.
        /// </summary>
        public StreamWorkingCopy CreateStreamFromSnapshot(ITeamRepository repository, string workspaceName, string workspaceDescription, string ownerId, string ownerType, List<string> baselineIds, IProgressMonitor monitor)
        {
            return CreateStreamFromSnapshot(repository, workspaceName, workspaceDescription, true, ownerId, ownerType, baselineIds, monitor);
        }

        /// <summary>
        /// Core of stream-from-snapshot creation. The same monitor, not a sub-monitor, is passed
        /// into CreateWorkspaceDetailsFomSnapshot, which itself takes 10, 30, 10 and 20 units from
        /// it. With 10 before, 10 for the owner lookup and 10 on exit, this adds up to the 100
        /// units begun here.
        /// </summary>
        private StreamWorkingCopy CreateStreamFromSnapshot(ITeamRepository repository, string workspaceName, string workspaceDescription, bool isStream, string ownerId, string ownerType, List<string> baselineIds, IProgressMonitor monitor)
        {
            string taskName = string.Format(FilesystemClientResources.FilesystemClient_operation_create_stream, workspaceName);
            monitor = ProgressMonitorUtil.BeginWork(monitor, taskName, 100);
            try
            {
                monitor.Worked(10);
                WorkspaceDetailsDTO details = CreateWorkspaceDetailsFomSnapshot(repository, isStream, workspaceName, workspaceDescription, ownerId, ownerType, null, baselineIds, monitor);
                // As in CreateStream, the owner is resolved to a project area and the stream is
                // loaded from it.
                StreamWorkingCopy stream = AddStreamVisibilityAndOwner(repository, details, ownerId, ownerType, new SubProgressMonitor(monitor, 10));
                return stream;
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }
        }

        /// <summary>
        /// Collects the baselines' item ids and creates a workspace with isStream false, no owner,
        /// and only the given visibility.
        /// </summary>
        public WorkspaceWorkingCopy CreateWorkspaceFromSnapshot(ITeamRepository repository, string workspaceName, string workspaceDescription, VisibilityData visibility, com.ibm.team.scm.BaselineSet baselineSet, IProgressMonitor monitor)
        {
            List<string> baselineIds = new List<string>();
            foreach (com.ibm.team.scm.IBaselineHandle baseline in baselineSet.Baselines)
            {
                baselineIds.Add(baseline.ItemId);
            }
            return CreateWorkspaceFromSnapshot(repository, workspaceName, workspaceDescription, false, null, null, visibility, baselineIds, monitor);
        }

        public WorkspaceWorkingCopy CreateWorkspaceFromSnapshot(ITeamRepository repository, string workspaceName, string workspaceDescription, VisibilityData visibility, List<string> baselineIds, IProgressMonitor monitor)
        {
            return CreateWorkspaceFromSnapshot(repository, workspaceName, workspaceDescription, false, null, null, visibility, baselineIds, monitor);
        }

        /// <summary>
        /// Progress is split as in the stream variant: 10 up front, 70 inside the details call on
        /// the shared monitor, 10 for the reload and 10 on exit.
        /// </summary>
        private WorkspaceWorkingCopy CreateWorkspaceFromSnapshot(ITeamRepository repository, string workspaceName, string workspaceDescription, bool isStream, string ownerId, string ownerType, VisibilityData visibility, List<string> baselineIds, IProgressMonitor monitor)
        {
            string taskName = string.Format(FilesystemClientResources.FilesystemClient_operation_create_workspace, workspaceName);
            monitor = ProgressMonitorUtil.BeginWork(monitor, taskName, 100);
            try
            {
                monitor.Worked(10);
                WorkspaceDetailsDTO details = CreateWorkspaceDetailsFomSnapshot(repository, isStream, workspaceName, workspaceDescription, ownerId, ownerType, visibility, baselineIds, monitor);
                WorkspaceWorkingCopy workspace = GetWorkspace(repository, details.ItemId, true, new SubProgressMonitor(monitor, 10));
                return workspace;
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }
        }

        /// <summary>
        /// Snapshot creation path. It POSTs the new item and then, if baselineIds is non-empty,
        /// looks the baselines up. It sends a PUT that adds one component per baseline found, each
        /// seeded from that baseline in the same repository. Unlike CreateWorkspaceDetails, it
        /// begins no task of its own and draws sub-monitors straight from the caller's monitor.
        /// </summary>
        private WorkspaceDetailsDTO CreateWorkspaceDetailsFomSnapshot(ITeamRepository repository, bool isStream, string workspaceName, string workspaceDescription, string ownerId, string ownerType, VisibilityData visibility, List<string> baselineIds, IProgressMonitor monitor)
        {
            IFilesystemRestClient restClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 10));

            ParmsPostWorkspace postParms = new ParmsPostWorkspace();
            postParms.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
            postParms.name = workspaceName;
            if (workspaceDescription != null)
            {
                postParms.description = workspaceDescription;
            }
            postParms.isStream = isStream;
            // On this path, the owner is sent only for streams and the read scope only for
            // workspaces. A stream never gets a read scope here, even if visibility were passed.
            if (isStream)
            {
                postParms.processAreaId = ownerId;
                postParms.processAreaType = ownerType;
            }
            else if (visibility != null)
            {
                postParms.readScope = new ParmsReadScope() { scope = visibility.Visibility };
                if (postParms.readScope.scope.Equals(VisibilityData.CONTRIBUTOR_OWNED_PROJECT_SCOPE) || postParms.readScope.scope.Equals(VisibilityData.ACCESS_GROUP_SCOPE))
                {
                    postParms.readScope.defer_to = visibility.DefersToItemId;
                }
            }

            WorkspaceDetailsDTO newWorkspace = restClient.postWorkspace(postParms, new SubProgressMonitor(monitor, 30));
            // A null or empty baselineIds skips the PUT, and the POST result is returned
            // unchanged.
            if (baselineIds != null && baselineIds.Count != 0)
            {
                ParmsPutWorkspace putParms = new ParmsPutWorkspace();
                ParmsWorkspace targetWorkspace = new ParmsWorkspace();
                targetWorkspace.workspaceItemId = newWorkspace.ItemId;
                targetWorkspace.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
                putParms.workspace = targetWorkspace;

                // Only baselines reported in BaselinesInRepository become components. If none come
                // back, the PUT is still sent, carrying only the target workspace.
                GetBaselinesDTO baselinesResult = GetBaselines(repository, baselineIds, new SubProgressMonitor(monitor, 10));
                BaselineDTO[] baselines = baselinesResult.BaselinesInRepository;
                if (baselines != null && baselines.Length != 0)
                {
                    ParmsConfigurationChanges configurationChanges = new ParmsConfigurationChanges();
                    List<ParmsComponentChange> componentChanges = new List<ParmsComponentChange>();
                    foreach (BaselineDTO baseline in baselines)
                    {
                        // The component comes from the baseline's ComponentItemId, and the seed is
                        // the baseline itself, typed BASELINE. Three baselines of three components
                        // therefore yield three add changes.
                        ParmsComponentChange componentChange = new ParmsComponentChange();
                        componentChange.cmd = ADD_COMPONENT;
                        componentChange.componentItemId = baseline.ComponentItemId;
                        ParmsComponentSeed componentSeed = new ParmsComponentSeed();
                        componentSeed.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
                        componentSeed.itemId = baseline.ItemId;
                        componentSeed.itemTypeId = BASELINE;
                        componentChange.seed = componentSeed;
                        componentChanges.Add(componentChange);
                    }
                    configurationChanges.components = componentChanges.ToArray();
                    configurationChanges.hierarchicalOperation = true;
                    putParms.configurationChanges = configurationChanges;
                }

                // As in CreateWorkspaceDetails, the put result replaces the POST result as the
                // returned item.
                PutWorkspaceResultDTO putResult = restClient.postPutWorkspace(putParms, new SubProgressMonitor(monitor, 20));
                newWorkspace = putResult.Workspace;
            }
            return newWorkspace;
        }
        #endregion

        #region Workspace details
        /// <summary>
        /// Overloads that omit includeComponentHierarchy or includeSandboxSubfolder pass false for
        /// them, and those taking a repository use its repository URI.
        /// </summary>
        public WorkspaceDetailsDTO GetWorkspaceDetails(ITeamRepository repository, string workspaceID, bool includeComponents, bool includeFlowTargets, IProgressMonitor monitor)
        {
            return GetWorkspaceDetails(repository, workspaceID, includeComponents, false, includeFlowTargets, monitor);
        }

        public WorkspaceDetailsDTO GetWorkspaceDetails(ITeamRepository repository, string workspaceID, bool includeComponents, bool includeComponentHierarchy, bool includeFlowTargets, IProgressMonitor monitor)
        {
            return GetWorkspaceDetails(repository.ConnectionInfo.RepositoryURI, workspaceID, includeComponents, includeComponentHierarchy, includeFlowTargets, false, monitor);
        }

        public WorkspaceDetailsDTO GetWorkspaceDetails(string repositoryUrl, string workspaceID, bool includeComponents, bool includeFlowTargets, IProgressMonitor monitor)
        {
            return GetWorkspaceDetails(repositoryUrl, workspaceID, includeComponents, false, includeFlowTargets, false, monitor);
        }

        /// <summary>
        /// Fetches the details of one workspace. Progress uses 1 + 2 + 8 + 1 = 12 of 20 units on
        /// the normal path, and all 20 when the retry's extra 8 is used. It returns the single
        /// details entry, returns null when the reply does not hold exactly one, and throws
        /// TeamRepositoryException if errors remain after the retry.
        /// </summary>
        public WorkspaceDetailsDTO GetWorkspaceDetails(string repositoryUrl, string workspaceID, bool includeComponents, bool includeComponentHierarchy, bool includeFlowTargets, bool includeSandboxSubfolder, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_fetching_components, 20);
            try
            {
                monitor.Worked(1);
                ParmsGetWorkspace getParms = new ParmsGetWorkspace();
                ParmsWorkspace workspaceParms = new ParmsWorkspace();
                workspaceParms.repositoryUrl = repositoryUrl;
                workspaceParms.workspaceItemId = workspaceID;
                getParms.workspace = workspaceParms;
                getParms.includeComponents = includeComponents;
                getParms.includeComponentHierarchy = includeComponentHierarchy;
                getParms.includeFlowTargets = includeFlowTargets;
                // refresh is always requested, and component owner and read scope are fetched
                // exactly when components are.
                getParms.refresh = true;
                getParms.includeComponentOwner = includeComponents;
                getParms.includeComponentReadScope = includeComponents;
                getParms.includeSandboxSubfolder = includeSandboxSubfolder;

                ParmsGetWorkspaceDetails detailsParms = new ParmsGetWorkspaceDetails();
                // The batch request holds a single workspace entry, and the code below accepts
                // only a reply with exactly one details entry.
                detailsParms.workspaces = new ParmsGetWorkspace[1];
                detailsParms.workspaces[0] = getParms;

                IFilesystemRestClient restClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2));
                GetWorkspaceDetailsResultDTO result = restClient.getWorkspaceDetails(detailsParms, new SubProgressMonitor(monitor, 8));
                // Only the first error is logged and inspected. When it names a repository URL,
                // that repository is reauthenticated if it can be, and the same request is sent
                // once more. The retry happens even if the repository is not found or cannot
                // reauthenticate, while errors without a URL go straight to the throw below.
                if (result.Errors != null && result.Errors.Length != 0)
                {
                    diagnostic.RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "Error fetching workspace " + workspaceID + " from repository " + repositoryUrl + " " + result.Errors[0].Message);
                    GetWorkspaceDetailsErrorDTO error = result.Errors[0];
                    string errorRepositoryUrl = error.RepositoryUrl;
                    if (!string.IsNullOrEmpty(errorRepositoryUrl))
                    {
                        ITeamRepository errorRepository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(errorRepositoryUrl);
                        if (errorRepository != null && errorRepository.CanReauthenticate())
                        {
                            errorRepository.ReAuthenticate();
                        }
                        result = restClient.getWorkspaceDetails(detailsParms, new SubProgressMonitor(monitor, 8));
                    }
                }
                // Errors left after the optional retry become an exception carrying the first
                // error's message.
                if (result.Errors != null && result.Errors.Length != 0)
                {
                    throw new TeamRepositoryException(result.Errors[0].Message);
                }
                if (result.WorkspaceDetails != null && result.WorkspaceDetails.Length == 1)
                {
                    return result.WorkspaceDetails[0];
                }
                return null;
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// Lookup that only controls the sandbox subfolder: components, hierarchy and flow targets
        /// are all turned off.
        /// </summary>
        public WorkspaceDetailsDTO GetWorkspaceDetails(ITeamRepository repository, string workspaceID, bool includeSandboxSubfolder, IProgressMonitor monitor)
        {
            return GetWorkspaceDetails(repository.ConnectionInfo.RepositoryURI, workspaceID, false, false, false, includeSandboxSubfolder, monitor);
        }
        #endregion
    }
}
