using System;
using System.Collections.Generic;
using System.Diagnostics;
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.workspace;
using com.ibm.team.filesystem.rest.client.load;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.status;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.service;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm;
using com.ibm.team.scm.client;


namespace com.ibm.team.filesystem.client
{

    public partial class FilesystemClient
    {

        /// <summary>
        /// Returns the workspace details as DTOs for specified workspaces. Please note that the missing workspaces from the details
        /// WorkspaceDetailsDTO will be 'null'
        /// </summary>
        public WorkspaceDetailsDTO[] GetWorkspaceDetails(List<QueryWorkspace> workspaces, bool refresh, int chunk, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_fetching_workspaces, 12);
            // This keeps the return value non-null if counting the workspaces throws before the
            // real array is allocated.
            WorkspaceDetailsDTO[] result = new WorkspaceDetailsDTO[0];
            try
            {
                monitor.Worked(1);
                int numWorkspaces = workspaces.Count;
                // The result array has one slot per requested workspace, in the caller's order.
                // Slots stay null for workspaces the server could not supply. An empty list
                // returns an empty array without contacting the server.
                result = new WorkspaceDetailsDTO[numWorkspaces];
                int toFetch = numWorkspaces;
                bool done = false;
                int pos = 0;
                int t;
                if (numWorkspaces > 0)
                {
                    while (!done)
                    {
                        int amount = toFetch;
                        // fromRow records where this batch starts in the caller's list, because
                        // pos has moved past the batch by the time the results are mapped back.
                        int fromRow = pos;
                        // This splits the request into batches of at most chunk workspaces. For
                        // example, 25 workspaces with chunk 10 give batches of 10, 10 and 5, with
                        // toFetch going 15, 5, 0. A chunk of zero or less makes each batch take
                        // everything left, so all workspaces go in a single request.
                        if (chunk > 0 && toFetch > chunk)
                        {
                            amount = chunk;
                            toFetch -= chunk;
                        }
                        else
                        {
                            toFetch = 0;
                        }
                        ParmsGetWorkspaceDetails parms = new ParmsGetWorkspaceDetails();
                        parms.workspaces = new ParmsGetWorkspace[amount];
                        for (t = 0; t < amount; t++)
                        {
                            ParmsGetWorkspace parmsWorkspace = new ParmsGetWorkspace();
                            ParmsWorkspace wrapper = new ParmsWorkspace();
                            wrapper.repositoryUrl = workspaces[pos].RepositoryUrl;
                            wrapper.workspaceItemId = workspaces[pos].WorkspaceId;
                            parmsWorkspace.workspace = wrapper;
                            parmsWorkspace.includeComponents = workspaces[pos].IncludeComponents;
                            parmsWorkspace.includeFlowTargets = workspaces[pos].IncludeFlowTargets;
                            // Owner and read-scope details are only requested when component
                            // details are explicitly asked for. A null includeComponents counts as
                            // not asked for.
                            if (parmsWorkspace.includeComponents.GetValueOrDefault() && parmsWorkspace.includeComponents.HasValue)
                            {
                                //it's OK for these flags to be false. DTOs won't include them.
                                parmsWorkspace.includeComponentOwner = true;
                                parmsWorkspace.includeComponentReadScope = true;
                            }
                            parmsWorkspace.refresh = refresh;
                            pos++;
                            parms.workspaces[t] = parmsWorkspace;
                        }
                        // Each batch fetches a client and reports 2 + 8 units of work, plus
                        // another 8 if it retries. With more than one batch this can go past the
                        // 12 units begun above.
                        IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2));
                        GetWorkspaceDetailsResultDTO resultDTO = client.getWorkspaceDetails(parms, new SubProgressMonitor(monitor, 8));
                        // On any error, each distinct repository named in the errors is
                        // re-authenticated once, and then the whole batch is sent again. This
                        // happens at most once per batch. The retry's errors are not logged, so
                        // only the first attempt's errors reach the trace.
                        if (resultDTO.Errors != null && resultDTO.Errors.Length != 0)
                        {
                            List<string> repos = new List<string>();
                            foreach (GetWorkspaceDetailsErrorDTO wse in resultDTO.Errors)
                            {
                                RTCTrace.Msg(TraceLevel.Error, "Error fetching workspace " + wse.WorkspaceId + " from repository " + wse.RepositoryUrl + " " + wse.Message);
                                // Errors with no repository URL are logged but cannot trigger
                                // re-authentication. If every error lacks a URL, no retry is made.
                                if (!string.IsNullOrEmpty(wse.RepositoryUrl) && !repos.Contains(wse.RepositoryUrl))
                                    repos.Add(wse.RepositoryUrl);
                            }
                            if (repos.Count > 0)
                            {
                                foreach (string r in repos)
                                {
                                    ITeamRepository trcRepo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(r);
                                    //refresh TeamRepository
                                    if (trcRepo != null && trcRepo.CanReauthenticate())
                                    {
                                        trcRepo.ReAuthenticate();
                                    }
                                }
                                // retry
                                resultDTO = client.getWorkspaceDetails(parms, new SubProgressMonitor(monitor, 8));
                            }
                        }
                        // Results are matched back to the caller's list by repository URL and
                        // workspace id, not by position, so the server may return details in any
                        // order or leave some out. An empty or null details array leaves this
                        // whole batch as null in the result.
                        if (resultDTO.WorkspaceDetails != null && resultDTO.WorkspaceDetails.Length > 0)
                        {
                            for (int wsDetail = fromRow; wsDetail < fromRow + amount; wsDetail++)
                            {
                                QueryWorkspace query = workspaces[wsDetail];
                                bool wsErrFound = false;
                                // When this check runs after a retry, resultDTO holds the retried
                                // response, so only errors that survived the re-authentication
                                // mark a workspace as missing.
                                if (resultDTO.Errors != null && resultDTO.Errors.Length != 0)
                                {
                                    foreach (GetWorkspaceDetailsErrorDTO wse in resultDTO.Errors)
                                    {
                                        if (string.Equals(wse.RepositoryUrl, query.RepositoryUrl) && wse.WorkspaceId.Equals(query.WorkspaceId))
                                        {
                                            wsErrFound = true;
                                            // A workspace reported in the errors always stays
                                            // null, even if a details entry for it is also
                                            // present.
                                            result[wsDetail] = null;
                                            break;
                                        }
                                    }
                                }
                                if (!wsErrFound)
                                {
                                    // A workspace with no error and no matching details entry is
                                    // never assigned, so it keeps the null the array was created
                                    // with.
                                    foreach (WorkspaceDetailsDTO wsDetails in resultDTO.WorkspaceDetails)
                                    {
                                        if (wsDetails.RepositoryURL.Equals(query.RepositoryUrl) && wsDetails.ItemId.Equals(query.WorkspaceId))
                                        {
                                            result[wsDetail] = wsDetails;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        if (toFetch <= 0)
                        {
                            done = true;
                        }
                    }
                }
            }
            finally
            {
                // Finishing the monitor in finally keeps the progress reporting balanced even when
                // a request throws.
                monitor.Worked(1);
                monitor.Done();
            }
            return result;
        }

        /// <summary>
        /// Retrieves a workspace from the team server.
        /// </summary>
        /// <param name="repository">The repository of the remote server</param>
        /// <param name="workspaceItemId">The UUID of the workspace to retrieve</param>
        /// <param name="monitor">The progress monitor to report progress to</param>
        public Workspace GetWorkspace(ITeamRepository repository, String workspaceItemId, IProgressMonitor monitor)
        {
            // This returns only the Workspace part of the SCM client's result.
            return ScmClient.DefaultInstance.GetWorkspace(repository, workspaceItemId, monitor).Workspace;
        }

        /// <summary>
        /// Validate the Workspace load operation. Server side scan will be performed for for the entire components to load.
        /// If foldersToLoad are provided then that will be used for the validation
        /// </summary>
        /// <param name="copyFileArea">copyFileArea The local sandbox area where workspace will get loaded</param>
        /// <param name="repository">The repository to target the operation to</param>
        /// <param name="workspaceItemId">The uuid of the remote workspace from which to load from</param>
        /// <param name="foldersToLoad">The location on the remote workspace will be loaded into the local Sandbox</param>
        /// <param name="monitor">The monitor to report progress to</param>
        /// <returns>Result of a load operation with information to the caller containing plan for the load and list of files that will be updated</returns>
        public LoadEvaluationDTO ValidateLoadWorkspace(string copyFileArea, ITeamRepository repository, string workspaceItemId, FoldersInComponent[] foldersToLoad, IProgressMonitor monitor)
        {
            // A null sandbox subfolder loads at the sandbox root.
            return ValidateLoadWorkspace(copyFileArea, repository, workspaceItemId, foldersToLoad, null, monitor);
        }

        /// <summary>
        /// Validate the Workspace load operation. Server side scan will be performed for for the entire components to load.
        /// If foldersToLoad are provided then that will be used for the validation
        /// </summary>
        /// <param name="copyFileArea">copyFileArea The local sandbox area where workspace will get loaded</param>
        /// <param name="repository">The repository to target the operation to</param>
        /// <param name="workspaceItemId">The uuid of the remote workspace from which to load from</param>
        /// <param name="foldersToLoad">The location on the remote workspace will be loaded into the local Sandbox</param>
        /// <param name="sandboxSubfolder">The folder inside of the local sandbox to load the folder into, relative to the sandbox root</param>
        /// <param name="monitor">The monitor to report progress to</param>
        /// <returns>Result of a load operation with information to the caller containing plan for the load and list of files that will be updated</returns>
        public LoadEvaluationDTO ValidateLoadWorkspace(string copyFileArea, ITeamRepository repository, string workspaceItemId, FoldersInComponent[] foldersToLoad, string sandboxSubfolder, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_validate_load, 8);
            try
            {
                IFilesystemRestClient restClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(copyFileArea, new SubProgressMonitor(monitor, 1));
                ParmsLoad parms = EvaluateLoadParms(copyFileArea, repository, workspaceItemId, foldersToLoad, sandboxSubfolder, new SubProgressMonitor(monitor, 2));
                // Only validation is posted here, so the workspace is neither activated nor
                // loaded.
                return restClient.postValidateLoadCFA(parms, new SubProgressMonitor(monitor, 2));
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Validate the load operation from a remote folder
        /// </summary>
        public LoadEvaluationDTO ValidateLoadFromLoadRule(string copyFileArea, ITeamRepository repository, string workspaceItemId, string componentItemId, string loadRuleFileItemId, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_validate_load, 5);
            try
            {
                IFilesystemRestClient restClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(copyFileArea, new SubProgressMonitor(monitor, 1));
                ParmsLoadRule load = new ParmsLoadRule();
                load.sandboxPath = copyFileArea;
                ParmsWorkspace wrapper = new ParmsWorkspace();
                wrapper.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
                wrapper.workspaceItemId = workspaceItemId;
                load.workspace = wrapper;
                load.componentItemId = componentItemId;
                load.loadRuleFileItemId = loadRuleFileItemId;
                // Every request in this class uses a freshly created default dilemma instruction.
                // It is not shared between calls.
                ParmsSandboxUpdateDilemmaHandler dilemmaInstruction = new UpdateSandboxDilemma().Instruction;
                ParmsLoad parms = new ParmsLoad() { loadRule = load, sandboxUpdateDilemmaHandler = dilemmaInstruction };
                return restClient.postValidateLoadCFA(parms, new SubProgressMonitor(monitor, 2));
            }
            finally
            {
                monitor.Done();
            }
        }


        /// <summary>
        /// Validate the load operation from a local load rule file
        /// </summary>
        public LoadEvaluationDTO ValidateLoadFromLoadRule(string copyFileArea, ITeamRepository repository, string workspaceItemId, string localLoadRuleFilePath, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_validate_load, 5);
            try
            {
                IFilesystemRestClient restClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(copyFileArea, new SubProgressMonitor(monitor, 1));
                ParmsLoadRule load = new ParmsLoadRule();
                load.sandboxPath = copyFileArea;
                ParmsWorkspace wrapper = new ParmsWorkspace();
                wrapper.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
                wrapper.workspaceItemId = workspaceItemId;
                load.workspace = wrapper;
                load.loadRuleFile = localLoadRuleFilePath;
                ParmsSandboxUpdateDilemmaHandler dilemmaInstruction = new UpdateSandboxDilemma().Instruction;
                ParmsLoad parms = new ParmsLoad() { loadRule = load, sandboxUpdateDilemmaHandler = dilemmaInstruction };
                return restClient.postValidateLoadCFA(parms, new SubProgressMonitor(monitor, 2));
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Loads a workspace (and its components folders).
        /// Note that in this function any workspace files that are not located in the foldersToLoad folder list will be removed.
        /// See the other variant of LoadWorkspace for loading with the option of preserving local changes.
        /// </summary>
        /// <param name="copyFileArea">The local sandbox area where the workspace will be loaded</param>
        /// <param name="repository">The team repository to load from</param>
        /// <param name="workspaceItemId">The uuid of the workspace item being loaded</param>
        /// <param name="foldersToLoad">The list of folders & components to load</param>
        /// <param name="monitor">a progress monitor.</param>
        /// <returns>the result of the load operation</returns>
        public LoadResultDTO LoadWorkspace(string copyFileArea, ITeamRepository repository, string workspaceItemId, FoldersInComponent[] foldersToLoad, IProgressMonitor monitor)
        {
            // Passing false here means local changes and timestamps are not preserved, so
            // out-of-sync local content in the loaded folders is replaced.
            return LoadWorkspace(copyFileArea, repository, workspaceItemId, foldersToLoad, false, false, null, monitor);
        }

        /// <summary>
        /// Loads a workspace (and its components folders).
        /// </summary>
        /// <param name="copyFileArea">The local sandbox area where the workspace will be loaded</param>
        /// <param name="repository">The team repository to load from</param>
        /// <param name="workspaceItemId">The uuid of the workspace item being loaded</param>
        /// <param name="foldersToLoad">The list of folders & components to load</param>
        /// <param name="preserveLocalChanges">Set to true to preserve non conflicting local changes on load.
        ///                                    If false any out of sync files or directories in the workspace will be removed in the local sandbox.
        /// </param>
        /// <param name="preserveFileTimestamps">Set to true to preserve the local file timestamps after load</param>
        /// <param name="monitor">a progress monitor.</param>
        /// <returns>the result of the load operation</returns>
        public LoadResultDTO LoadWorkspace(string copyFileArea, ITeamRepository repository, string workspaceItemId, FoldersInComponent[] foldersToLoad,
                                          bool preserveLocalChanges, bool preserveFileTimestamps, string sandboxSubfolder, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_loading_workspace, 14);
            try
            {
                IFilesystemRestClient restClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(copyFileArea, new SubProgressMonitor(monitor, 1));
                // The workspace is activated on the sandbox's client before the load parameters
                // are built, so the load runs against an active workspace.
                ParmsWorkspace ws = new ParmsWorkspace();
                ws.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
                ws.workspaceItemId = workspaceItemId;
                ParmsActivate request = new ParmsActivate();
                request.workspaces = new ParmsWorkspace[] { ws };
                restClient.postActivate(request, new SubProgressMonitor(monitor, 1));
                // Cancelling here stops the load after activation but before any files are
                // written.
                ProgressMonitorUtil.CheckCancel(monitor);
                ParmsLoad parms = EvaluateLoadParms(copyFileArea, repository, workspaceItemId, foldersToLoad, sandboxSubfolder, new SubProgressMonitor(monitor, 2));
                // These flags are set after EvaluateLoadParms because that method always leaves
                // them at their defaults.
                parms.preserveLocalChanges = preserveLocalChanges;
                parms.preserveFileTimestamps = preserveFileTimestamps;
                return restClient.postLoadCFA(parms, new SubProgressMonitor(monitor, 10));
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Direct load a workspace component or a folder within a server component in to the local copy file area location provided by the user.
        /// This api will automatically create a working copy in order to load the artifacts. No explicit call should be made for create working
        /// copy. 
        /// </summary>
        /// <param name="repository">The team repository to load from</param>
        /// <param name="workspaceItemId">The remote workspace uuid</param>
        /// <param name="useRemoteLoadRuleFile">True to use to load files from a remote location, false to user a local file or set of local files</param>
        /// <param name="localLoadRuleFile">An optional load rule file</param>
        /// <param name="loadLoadRuleFileContent">An UTF-8 encoded string that the content of the loadRuleFile is to be read from</param>
        /// <param name="componentItemId"> The uuid of the component of the repo workspace</param>
        /// <param name="loadRuleFileItemId"> UUid of the remote Load Rule file item</param>
        /// <param name="monitor">a progress monitor</param>
        /// <returns>returns a LoadResultDTO</returns>
        public LoadResultDTO LoadWorkspace(string copyFileArea, ITeamRepository repository, string workspaceItemId, bool useRemoteLoadRuleFile,
                                        String localLoadRuleFile, string loadLoadRuleFileContent, String componentItemId, String loadRuleFileItemId, IProgressMonitor monitor)
        {
            // Unlike the other load overloads, this one does not begin or finish the monitor
            // itself, so the caller owns the monitor's lifecycle.
            IFilesystemRestClient restClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(copyFileArea, new SubProgressMonitor(monitor, 1));
            ParmsWorkspace ws = new ParmsWorkspace() { repositoryUrl = repository.ConnectionInfo.RepositoryURI, workspaceItemId = workspaceItemId };
            ParmsActivate request = new ParmsActivate() { workspaces = new ParmsWorkspace[] { ws } };
            restClient.postActivate(request, new SubProgressMonitor(monitor, 1));
            ProgressMonitorUtil.CheckCancel(monitor);
            ParmsLoadRule parms = new ParmsLoadRule();
            parms.workspace = ws;
            parms.sandboxPath = copyFileArea;
            // Either the remote component and load rule file ids are sent, or the local file path
            // and content, never both. The unused pair stays null.
            if (useRemoteLoadRuleFile)
            {
                parms.componentItemId = componentItemId;
                parms.loadRuleFileItemId = loadRuleFileItemId;
            }
            else
            {
                parms.loadRuleFile = localLoadRuleFile;
                parms.loadRuleFileContents = loadLoadRuleFileContent;
            }
            ParmsSandboxUpdateDilemmaHandler dilemmaInstruction = new UpdateSandboxDilemma().Instruction;
            ParmsLoad load = new ParmsLoad() { loadRule = parms, sandboxUpdateDilemmaHandler = dilemmaInstruction };
            return restClient.postLoadCFA(load, new SubProgressMonitor(monitor, 10));
        }

        /// <summary>
        /// Loads a file from the respository
        /// </summary>
        /// <param name="copyFileArea">The local copy file area to load into</param>
        /// <param name="repository">The team repository to load from</param>
        ///	<param name="componentId">The uuid of the component the file lives in</param>
        /// <param name="fileItemId">The uuid of the file to load</param>
        /// <param name="fileStateId">The stateId of the file to load</param>
        /// <param name="localChangeDilemmaHandler">For handling local changes</param>
        /// <param name="result">The returned loaded file information</param>
        /// <param name="monitor">to handle progress.</param>
        /// <returns>Information about the load operation.</returns>
        public MultiStatus LoadFile(string copyFileArea, ITeamRepository repository, string componentId, string fileItemId, string fileStateId, ParmsLocalChangeDilemmaHandler localChangeDilemmaHandler, out LoadFileOperationResultDTO result, IProgressMonitor monitor)
        {
            // result is set before any work so that the out parameter is defined even when the
            // request throws.
            result = null;
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_loading_file, 14);
            try
            {
                IFilesystemRestClient restClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(copyFileArea, new SubProgressMonitor(monitor, 1));
                ParmsLoadFileRequest versionableInfo = new ParmsLoadFileRequest();
                versionableInfo.componentItemId = componentId;
                versionableInfo.versionableItemId = fileItemId;
                versionableInfo.versionableItemStateId = fileStateId;
                // The request always asks for a single versionable of type file, so folders cannot
                // be loaded through this method.
                versionableInfo.versionableItemType = "file";
                ParmsSandboxUpdateDilemmaHandler dilemmaInstruction = new UpdateSandboxDilemma().Instruction;
                ParmsLoadFiles load = new ParmsLoadFiles() { repositoryUrl = repository.ConnectionInfo.RepositoryURI, toLoad = new ParmsLoadFileRequest[1] { versionableInfo }, sandboxUpdateDilemmaHandler = dilemmaInstruction, localChangeDilemmaHandler = localChangeDilemmaHandler };
                result = restClient.postLoadFiles(load, new SubProgressMonitor(monitor, 3));
                MultiStatus status = new MultiStatus(FilesystemClientResources.FilesystemClient_error_loading_file);
                // A null FileResults gives an empty MultiStatus rather than an error. The raw DTO
                // is still returned through result.
                if (result.FileResults != null)
                {
                    foreach (LoadFileResultDTO fileResult in result.FileResults)
                    {
                        com.ibm.team.foundation.core.status.Severity severity;
                        // The server's severity is read as a bit-style number. 1 is a warning, 2
                        // an error and 4 a cancel, and any other value, including 0, is reported
                        // as information.
                        switch ((int)fileResult.FailureStatus.Severity)
                        {
                            case 1:
                                severity = com.ibm.team.foundation.core.status.Severity.warning;
                                break;
                            case 2:
                                severity = com.ibm.team.foundation.core.status.Severity.error;
                                break;
                            case 4:
                                severity = com.ibm.team.foundation.core.status.Severity.cancel;
                                break;
                            default:
                                severity = com.ibm.team.foundation.core.status.Severity.information;
                                break;
                        }
                        Status fileStatus = new Status(severity, fileResult.FailureStatus.Message);
                        status.Add(fileStatus);
                    }
                }
                return status;
            }
            finally
            {
                monitor.Done();
            }
        }

        private static ParmsLoad EvaluateLoadParms(string copyFileArea, ITeamRepository repository, string workspaceItemId, FoldersInComponent[] foldersToLoad, IProgressMonitor monitor)
        {
            // The null subfolder means paths are resolved at the sandbox root, or from each
            // entry's own relative path.
            return EvaluateLoadParms(copyFileArea, repository, workspaceItemId, foldersToLoad, null, monitor);
        }

        private static ParmsLoad EvaluateLoadParms(string copyFileArea, ITeamRepository repository, string workspaceItemId, FoldersInComponent[] foldersToLoad, string sandboxSubfolder, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_validate_load, 10);
            try
            {
                monitor.Worked(1);
                // A null foldersToLoad means loading every root folder of the workspace. An empty
                // array is not expanded and produces a request with nothing to load.
                if (foldersToLoad == null)
                {
                    foldersToLoad = GetAllRootFoldersInWorkspace(repository, workspaceItemId,
                            new SubProgressMonitor(monitor, 8));
                }
                ParmsWorkspace wrapper = new ParmsWorkspace();
                wrapper.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
                wrapper.workspaceItemId = workspaceItemId;
                List<ParmsLoadComponentVersionables> loadCompDirs = new List<ParmsLoadComponentVersionables>();
                List<ParmsWorkspaceComponent> loadComps = new List<ParmsWorkspaceComponent>();
                List<ParmsLoadVersionable> loadVersionables = new List<ParmsLoadVersionable>();
                foreach (FoldersInComponent fic in foldersToLoad)
                {
                    // Each entry goes to exactly one bucket. Folder ids win over a versionable id,
                    // and entries with neither become whole components.
                    if (fic.FolderItemIds != null && fic.FolderItemIds.Length > 0)
                    {
                        ParmsLoadComponentVersionables parms = new ParmsLoadComponentVersionables();
                        parms.sandboxPath = copyFileArea;
                        parms.workspace = wrapper;
                        parms.componentItemId = fic.ComponentItemId;
                        parms.folderItemIds = fic.FolderItemIds;
                        // For folder loads, the sandbox subfolder is used as given, even when it
                        // is null.
                        parms.relativeLoadPath = sandboxSubfolder;
                        loadCompDirs.Add(parms);
                    }
                    else if (fic.VersionableItemId != null)
                    {
                        ParmsLoadVersionable parms = new ParmsLoadVersionable();
                        parms.sandboxPath = copyFileArea;
                        parms.workspace = wrapper;
                        parms.componentItemId = fic.ComponentItemId;
                        parms.versionableItemId = fic.VersionableItemId;
                        parms.versionableItemType = fic.VersionableItemType;
                        // A single versionable uses its own relative path unless a sandbox
                        // subfolder is supplied, which then overrides it.
                        parms.relativeLoadPath = string.IsNullOrEmpty(sandboxSubfolder) ? fic.RelativePath : sandboxSubfolder;
                        parms.alternativeName = fic.AlternativeName;
                        loadVersionables.Add(parms);
                    }
                    else
                    {
                        // Whole-component entries are gathered into loadComps, but that list is
                        // not placed in the returned ParmsLoad.
                        ParmsWorkspaceComponent parms = new ParmsWorkspaceComponent();
                        parms.workspace = wrapper;
                        parms.componentItemId = fic.ComponentItemId;
                        loadComps.Add(parms);
                    }
                }
                // Cancellation is checked only after the possibly slow root-folder lookup and the
                // bucketing.
                ProgressMonitorUtil.CheckCancel(monitor);
                ParmsSandboxUpdateDilemmaHandler dilemmaInstruction = new UpdateSandboxDilemma().Instruction;
                ParmsLoad parms2 = new ParmsLoad() { componentVersionablesToLoad = loadCompDirs.ToArray(), versionablesToLoad = loadVersionables.ToArray(), sandboxUpdateDilemmaHandler = dilemmaInstruction };
                return parms2;
            }
            finally
            {
                monitor.Done();
            }
        }

        public VerifyInSyncResultDTO GetOutOfSyncItems(string repositoryUrl, string workspaceItemId, string[] componentItemIds, bool isSingleStep, IProgressMonitor monitor)
        {
            try
            {
                // BeginWork is called inside the try block, so the finally clause reports on
                // whatever monitor is current if an exception occurs.
                monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_load_outofsync, 4);
                ParmsWorkspace ws = new ParmsWorkspace();
                ParmsOutOfSyncInstructions instructions = new ParmsOutOfSyncInstructions();
                ParmsSandboxUpdateDilemmaHandler dilemmaInstruction = new UpdateSandboxDilemma().Instruction;
                ParmsVerifyInSync parms = new ParmsVerifyInSync();
                ws.repositoryUrl = repositoryUrl;
                ws.workspaceItemId = workspaceItemId;
                // In single-step mode, out-of-sync items are loaded over, whether or not they have
                // pending changes, while local changes are preserved. Otherwise both cases cancel,
                // so the caller can present a resolution.
                instructions.outOfSyncNoPendingChanges = isSingleStep ? "load" : "cancel";  // local overwrite is OK, we don't have pending changes. Otherwise, we cancel the load and show the resolution UI
                instructions.outOfSyncWithPendingChanges = instructions.outOfSyncNoPendingChanges;
                instructions.preserveLocalChanges = isSingleStep;   // keep the local changes!
                if (isSingleStep)
                {
                    // Shares removed on the server are only deleted locally in single-step mode.
                    // Otherwise the flag keeps its default.
                    instructions.deleteRemovedShares = true; // we're implicitly accepting the resolution of the refresh
                }
                parms.workspace = ws;
                parms.componentItemIds = componentItemIds;
                parms.outOfSyncInstructions = instructions;
                parms.sandboxUpdateDilemmaHandler = dilemmaInstruction;
                IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 1));
                return client.getVerifyInSync(parms, new SubProgressMonitor(monitor, 2));
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "Exception occured while fetching out of sync items: \n");
                RTCTrace.Msg(TraceLevel.Warning, e.ToString());
            }
            finally
            {
                // This extra unit completes the 4 units begun: 1 for the client, 2 for the query,
                // and 1 here.
                monitor.Worked(1);
                monitor.Done();
            }
            VerifyInSyncResultDTO result = new VerifyInSyncResultDTO();
            result.OutOfSyncShares = null;
            return result;
        }
    }
}
