/*
 * Wraps the repository's plain and rich-client source control REST services behind one shared
 * instance, turning method arguments into Parms objects, sending them, and returning the result
 * DTOs, sometimes reshaped. Each call resolves its service again through the repository's
 * ServiceInterfaceManager, so the instance keeps no per-repository state. Its only shared state is
 * the option properties; HistoryOptions sets the page size of the history queries. Most methods
 * begin work on the progress monitor, give a SubProgressMonitor to the service call and call Done
 * in a finally block. Long id lists go out in batches and paged results are merged on the client.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.process.common;
using com.ibm.team.repository;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.repository.service.rest;
using com.ibm.team.repository.service.rest.internalimpl;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.rest;
using com.ibm.team.scm.dto;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.service.rest;
using com.ibm.team.foundation.json;
using com.ibm.team.foundation.core.utils;
using System.Linq;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;

namespace com.ibm.team.scm.client
{
    /// <summary>
    /// Class with helper methods for using the Scm client rest service.
    /// </summary>
    public class ScmClient 
    {
        /// <summary>
        /// Used here as a unit of progress work, not as a count of anything: most methods report 10
        /// ticks on entry and 10 in finally, around a sub-monitor that gets the rest of the total.
        /// </summary>
        public const int MAX_THREADS_DEFAULT = 10;
        /// <summary>
        /// Only feeds HISTORY_ENTRIES_DEFAULT below.
        /// </summary>
        public const int MAX_CHANGES_DEFAULT = 1000;
        /// <summary>
        /// Integer division gives 100. It is the progress total of many methods, the component page
        /// size in GetComponentsByOwner and the change set batch size in GetChangeSets. A typical
        /// split of the 100 is 10 on entry, 100 - 2 * 10 = 80 for the service call, and 10 in
        /// finally.
        /// </summary>
        public const int HISTORY_ENTRIES_DEFAULT = MAX_CHANGES_DEFAULT / 10;
        
        /// <summary>
        /// Sent as maxResultSize by GetSnapshots, so a snapshot search returns at most this many
        /// entries per call.
        /// </summary>
        public const int HISTORY_ENTRIES_MAXIMUM = 1024;
        /// <summary>
        /// The most process area ids that GetProcessAreaDetailsForComponentOwners sends in one
        /// postGetProcessAreas2 call. Longer owner lists go out in batches of this size, with a
        /// shorter last batch.
        /// </summary>
        public const int PROCESSAREAS_MAXIMUM = 60;

        /// <summary>
        /// These private keys and values build the JSON command objects in the components array of
        /// the workspace put calls. There is one serialized object per component operation, holding
        /// a cmd, a component id or name, and optionally a seed type and seed id.
        /// </summary>
        private const string CMD = "cmd";
        private const string ADD_COMPONENT = "addComponent";
        private const string REMOVE_COMPONENT = "removeComponent";
        private const string COMPONENT_ITEM_ID = "componentItemId";
        /// <summary>
        /// Also used as a seed type in the component commands and as the context item type of
        /// history requests, and as the default context type of the consolidated path request.
        /// </summary>
        private const string WORKSPACE = "Workspace";
        private const string SNAPSHOT = "Snapshot";
        private const string SEED = "seed";
        private const string SEED_ITEM_ID = "seedItemId";
        private const string NAME = "name";
        public const string COM_IBM_TEAM_SCM_FOLDER = "com.ibm.team.scm.Folder";
        public const string COM_IBM_TEAM_FILESYSTEM_FILEITEM = "com.ibm.team.filesystem.FileItem";

        /// <summary>
        /// Properties used in ProcessArea API calls
        /// </summary>
        public static string PROJECT_AREA = "ProjectArea";
        /// <summary>
        /// PROJECT_AREA and TEAM_AREA are written into processAreaItemName of process area lookups
        /// and into owner working copies. PROCESS_AREA_NAME_SPACE fills every
        /// processAreaItemNamespace entry of those lookups.
        /// </summary>
        public static string TEAM_AREA = "TeamArea";
        public static string PROCESS_AREA_NAME_SPACE = "com.ibm.team.process";

        /// <summary>
        /// Created once when the type is initialized. With the private constructor this is the only
        /// instance, reached through DefaultInstance, so the option properties below are shared by
        /// every caller.
        /// </summary>
        private static readonly ScmClient instance = new ScmClient();

        /// <summary>
        /// Returns the default Scm Client instance.
        /// </summary>
        /// <returns>the default Scm Client instance</returns>
        public static ScmClient DefaultInstance
        {
            get { return instance; }
        }

        /// <summary>
        /// Gets or sets the source control provider options.
        /// </summary>
        public ISccProviderOptions ScmOptions { get; set; }

        /// <summary>
        /// Gets or sets the checkin options.
        /// </summary>
        /// <value>
        /// The checkin options. This is set during open login. This should never be null.
        /// </value>
        public ICheckinOptions CheckinOptions { get; set; }

        /// <summary>
        /// Gets or sets the version identifier options.
        /// </summary>
        /// <value>
        /// The version identifier options. This is set during open login. This should never be null.
        /// </value>
        public IVersionIdentifierOptions VersionIdentifierOptions { get; set; }

        /// <summary>
        /// Gets or sets the history options.
        /// </summary>
        /// <value>
        /// The history options. This is set during open login. This should never be null.
        /// </value>
        public IHistoryOptions HistoryOptions { get; set; }


        public IAutoLockOptions AutoLockOptions { get; set; }

        /// <summary>
        /// Private ScmClient constructor for the singleton
        /// </summary>
        private ScmClient() { }

        /// <summary>
        /// Gets the Current Contributor's Workspaces in the specified repository. If no
        /// contributor is logged in, null is returned.
        /// </summary>
        /// <param name="repository">the repository the workspaces will exist in</param>
        /// <param name="monitor">progress monitor</param>
        /// <returns>An array of Workspaces</returns>
        /// <exception cref="TeamRepositoryException"></exception>
        /// <exception cref="OperationCanceledException"></exception>
        public Workspace[] GetCurrentContributorWorkspaces(ITeamRepository repository, 
            IProgressMonitor monitor)
        {
            // Progress total is 100: 10 are reported on entry, 80 go to GetWorkspaces, and 10 are
            // reported in finally. GetWorkspaces begins its own work on that 80-tick sub-monitor.
            monitor = ProgressMonitorUtil.BeginWork(monitor,
                    com.ibm.team.scm.client.resources.ScmClientResources.GET_CURRENT_CONTRIBUTOR_WORSKPACES,
                    HISTORY_ENTRIES_DEFAULT);
            try
            {
                // The first 10 ticks. The finally block adds the last 10 and calls Done whether
                // the method returns a list, returns null or throws.
                monitor.Worked(MAX_THREADS_DEFAULT);
                ParmsGetWorkspaces parms = new ParmsGetWorkspaces();
                Contributor contributor = TeamPlatform.GetTeamRepositoryClient()
                    .GetCurrentLoggedInContributor(repository);
                // With no logged-in contributor for this repository the method returns null
                // instead of an empty array, and no listing call is made.
                if (contributor == null)
                {
                    return null;
                }
                // Filtering by owner item id limits the listing to the contributor's workspaces.
                // The rest of the query is the default ParmsGetWorkspaces.
                parms.ownerItemId = contributor.ItemId;
                return GetWorkspaces(repository, parms, new SubProgressMonitor(monitor, 
                    HISTORY_ENTRIES_DEFAULT - 2 * MAX_THREADS_DEFAULT));
            }
            finally
            {
                monitor.Worked(MAX_THREADS_DEFAULT);
                monitor.Done();
            }
        }

        /// <summary>
        /// The three public criteria searches differ only in the flags they pass to the private
        /// method: workspaces and streams, workspaces only, or streams only.
        /// </summary>
        public WorkspaceListDTO GetWorkspacesAndStreamsBasedOnCriteria(ITeamRepository repository, 
            String searchCriteria, int? maxResults, IProgressMonitor monitor)
        {
            return GetWorkspacesAndStreamsBasedOnCriteria(repository, searchCriteria, 
                true, true, maxResults, monitor);
        }

        public WorkspaceListDTO GetWorkspacesBasedOnCriteria(ITeamRepository repository,
            String searchCriteria, int? maxResults, IProgressMonitor monitor)
        {
            return GetWorkspacesAndStreamsBasedOnCriteria(repository, searchCriteria,
                true, false, maxResults, monitor);
        }

        public WorkspaceListDTO GetStreamsBasedOnCriteria(ITeamRepository repository,
            String searchCriteria, int? maxResults, IProgressMonitor monitor)
        {
            return GetWorkspacesAndStreamsBasedOnCriteria(repository, searchCriteria,
                false, true, maxResults, monitor);
        }

        private WorkspaceListDTO GetWorkspacesAndStreamsBasedOnCriteria(ITeamRepository repository,
            String searchCriteria, bool matchWorkspaces, bool matchStreams, 
            int? maxResults, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor,
                      com.ibm.team.scm.client.resources.ScmClientResources.GET_WORKSPACE_BY_CRITERIA, 
                      MAX_THREADS_DEFAULT);
            try
            {
                monitor.Worked(MAX_THREADS_DEFAULT);

                // A null or empty filter becomes the wildcard "*", so an empty search lists
                // everything the flags allow instead of nothing.
                if (String.IsNullOrEmpty(searchCriteria))
                {
                    searchCriteria = "*";
                }
                ParmsGetWorkspacesByName parms = new ParmsGetWorkspacesByName();
                parms.nameFilter = searchCriteria;
                parms.matchStreams = matchStreams;
                parms.matchWorkspaces = matchWorkspaces;
                parms.matchOwners = true; // search user names as well
                // A null maxResults is passed through unchanged as the request count.
                parms.count = maxResults;

                // The search goes to the plain service as getWorkspacesByName, and its
                // WorkspaceListDTO is returned unchanged, without the projection that
                // GetWorkspaces applies.
                IScmRestService service = GetScmRestService(repository);
                return service.getWorkspacesByName(parms, new SubProgressMonitor(monitor, 
                    HISTORY_ENTRIES_DEFAULT - 2 * MAX_THREADS_DEFAULT));
            }
            finally
            {
                monitor.Worked(MAX_THREADS_DEFAULT);
                monitor.Done();
            }
        }

        /// <summary>
        /// Gets the workspaces in the specified repository that are not streams.
        /// </summary>
        /// <param name="repository">the repository the workspaces will exist in</param>
        /// <param name="monitor">progress monitor</param>
        /// <returns>An array of Workspaces</returns>
        /// <exception cref="TeamRepositoryException"></exception>
        /// <exception cref="OperationCanceledException"></exception>
        public Workspace[] GetWorkspaces(ITeamRepository repository, IProgressMonitor monitor)
        {
            // Sends a default ParmsGetWorkspaces with no owner or project area filter.
            return GetWorkspaces(repository, new ParmsGetWorkspaces(), monitor);
        }

        /// <summary>
        /// Gets the workspaces of the specified project area.
        /// </summary>
        /// <param name="projectArea">the project area whose workspaces are fetched</param>
        /// <param name="monitor">progress monitor</param>
        /// <returns>An array of Workspaces</returns>
        /// <exception cref="TeamRepositoryException"></exception>
        /// <exception cref="OperationCanceledException"></exception>
        public Workspace[] GetStreamsForProjectArea(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor)
        {
            // Filters by the project area's item id and sends the request to the repository the
            // working copy belongs to, its Parent, rather than to a repository argument.
            ParmsGetWorkspaces parms = new ParmsGetWorkspaces();
            parms.projectAreaItemId = projectArea.DTO.ItemId;
            Workspace[] src = GetWorkspaces(projectArea.Parent, parms, monitor);
            return src;
        }

        /// <summary>
        /// Shared by the public listing methods. It calls getWorkspaces and copies each list item's
        /// Workspace into an array of the same length, keeping server order.
        /// </summary>
        private Workspace[] GetWorkspaces(ITeamRepository repository, ParmsGetWorkspaces parms, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor,
                com.ibm.team.scm.client.resources.ScmClientResources.FETCHING_WORKSPACES,
                HISTORY_ENTRIES_DEFAULT);
            try
            {
                monitor.Worked(MAX_THREADS_DEFAULT);
                IScmRestService service = GetScmRestService(repository);
                WorkspaceListDTO dto = service.getWorkspaces(parms,
                    new SubProgressMonitor(monitor, HISTORY_ENTRIES_DEFAULT - 2 * MAX_THREADS_DEFAULT));
                WorkspaceListItemDTO[] workspaceList = dto.Items;
                // A response with no Items yields an empty array rather than null, so callers can
                // iterate without a null check.
                if (dto.Items == null)
                {
                    return new Workspace[] { };
                }
                Workspace[] retList = new Workspace[workspaceList.Length];
                for (int i = 0; i < workspaceList.Length; i++)
                {
                    retList[i] = workspaceList[i].Workspace;
                }
                return retList;
            }
            finally
            {
                monitor.Worked(MAX_THREADS_DEFAULT);
                monitor.Done();
            }
        }

        /// <summary>
        /// Gets a Workspace
        /// </summary>
        /// <param name="repository">the repository the workspace exists in</param>
        /// <param name="workspaceItemId">the workspace item id</param>
        /// <param name="monitor">progress monitor</param>
        /// <returns>the Workspace</returns>
        /// <exception cref="TeamRepositoryException"></exception>
        /// <exception cref="OperationCanceledException"></exception>
        public WorkspaceDTO GetWorkspace(ITeamRepository repository,
            string workspaceItemId, IProgressMonitor monitor)
        {
            // Returns the WorkspaceDTO unchanged. Several component lookups below call this method
            // and read its Components.
            monitor = ProgressMonitorUtil.BeginWork(monitor,
                com.ibm.team.scm.client.resources.ScmClientResources.FETCHING_WORKSPACE,
                HISTORY_ENTRIES_DEFAULT);
            try
            {
                monitor.Worked(MAX_THREADS_DEFAULT);
                IScmRestService service = GetScmRestService(repository);
                ParmsGetWorkspace parms = new ParmsGetWorkspace();
                parms.workspaceItemId = workspaceItemId;
                return service.getWorkspace(parms, new SubProgressMonitor(monitor, 
                    HISTORY_ENTRIES_DEFAULT - 2 * MAX_THREADS_DEFAULT));
            }
            finally
            {
                monitor.Worked(MAX_THREADS_DEFAULT);
                monitor.Done();
            }
        }

        /// <summary>
        /// Sends only the workspace id in a ParmsGetBatchChildEntriesForRoot to the plain service
        /// and returns the server's reports unchanged. Progress is split 10, 80 and 10, as in the
        /// listing methods.
        /// </summary>
        public ComponentizedFolderEntryReport[] GetBatchChildEntriesForRoot(ITeamRepository repository,
            string workspaceItemId, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor,
                com.ibm.team.scm.client.resources.ScmClientResources.GET_CHILD_FOLDERS,
                HISTORY_ENTRIES_DEFAULT);
            try
            {
                monitor.Worked(MAX_THREADS_DEFAULT);
                IScmRestService service = GetScmRestService(repository);
                ParmsGetBatchChildEntriesForRoot parms = new ParmsGetBatchChildEntriesForRoot();
                parms.workspaceItemId = workspaceItemId;
                return service.getBatchChildEntriesForRoot(parms, new SubProgressMonitor(monitor, 
                    HISTORY_ENTRIES_DEFAULT - 2 * MAX_THREADS_DEFAULT));
            }
            finally
            {
                monitor.Worked(MAX_THREADS_DEFAULT);
                monitor.Done();
            }
        }

        /// <summary>
        /// Creates a workspace in two steps. A post creates a non-stream workspace with the name
        /// and description, and then, only if component ids are given, a put adds them. Progress
        /// total is 10: 1 on entry, 4 for the post, 4 for the put and 1 in finally. The put's 4
        /// ticks are used only when the put runs.
        /// </summary>
        public WorkspaceDTO CreateWorkspace(ITeamRepository repository,
           string workspaceName, string workspaceDescription, Workspace seedWorkspace, 
           List<string> componentIds, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor,
                string.Format(com.ibm.team.scm.client.resources.ScmClientResources.CREATE_WORKSPACE_MESSAGE, workspaceName),
                MAX_THREADS_DEFAULT);
            try
            {
                monitor.Worked(1);
                IScmRestService service = GetScmRestService(repository);
                ParmsPostWorkspace parmsWorkspace = new ParmsPostWorkspace();
                parmsWorkspace.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
                parmsWorkspace.name = workspaceName;
                // A null description is left unset on the parms rather than assigned.
                if(workspaceDescription != null)
                {
                    parmsWorkspace.description = workspaceDescription;
                }
                // isStream false is what separates this post from the one in CreateStream, which
                // sets it true and also records the owning process area.
                parmsWorkspace.isStream = false;
                WorkspaceDTO dto = service.postWorkspace(parmsWorkspace, new SubProgressMonitor(monitor, 4));
                
                //Post the components if there are any
                if (componentIds != null && componentIds.Count !=0)
                {
                    ParmsPutWorkspace parmsPut = new ParmsPutWorkspace();
                    // The put names the workspace by the item id and state id that the post just
                    // returned, so it addresses the workspace in the state it was created in.
                    parmsPut.itemId = dto.Workspace.ItemId;
                    parmsPut.stateId = dto.Workspace.StateId;
                    parmsPut.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
                    List<string> comps = new List<string>();
                    foreach (string itemId in componentIds)
                    {
                        JSONObject obj = new JSONObject();
                        obj.Put(CMD, ADD_COMPONENT);
                        obj.Put(COMPONENT_ITEM_ID, itemId);
                        if(seedWorkspace != null)
                        {
                            obj.Put(SEED, WORKSPACE);
                            obj.Put(SEED_ITEM_ID, seedWorkspace.ItemId);
                        }
                        // Each command object is serialized into one string entry; the put carries
                        // these strings as its components array.
                        comps.Add(obj.ToString(false));
                    }
                    parmsPut.components = comps.ToArray();
                    // The put's response replaces the post's DTO, so the caller gets the workspace
                    // as it is after the components were added.
                    dto = service.postPutWorkspace(parmsPut, new SubProgressMonitor(monitor, 4));
                }
                return dto;
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// Creates a stream seeded from a workspace. A null seed becomes an empty seed id, and the
        /// seed type passed on is always WORKSPACE.
        /// </summary>
        public WorkspaceDTO CreateStream(ITeamRepository repository, string ownerId, string ownerType, 
            string streamName, string streamDescription, 
            List<string> componentIds, Workspace seed, IProgressMonitor monitor)
        {
            string id = string.Empty;
            if (seed != null)
            {
                id = seed.ItemId;
            }
            return CreateStream(repository, ownerId, ownerType, streamName, streamDescription, 
                componentIds, id, WORKSPACE, monitor);
        }

        /// <summary>
        /// Same as CreateStream, except that it tags the seed as SNAPSHOT, so seedItemId is given
        /// to the add commands as a snapshot's id.
        /// </summary>
        public WorkspaceDTO CreateStreamFromSnapshot(ITeamRepository repository, string ownerId, string ownerType,
            string streamName, string streamDescription,
            List<string> componentIds, string seedItemId, IProgressMonitor monitor)
        {
            return CreateStream(repository, ownerId, ownerType, streamName, streamDescription,
                componentIds, seedItemId, SNAPSHOT, monitor);
        }

        /// <summary>
        /// Follows the same post-then-put sequence as CreateWorkspace, with the same 1 + 4 + 4 + 1
        /// progress split. It marks the result as a stream owned by a process area. The seed fields
        /// go into every add command whenever seedId is not null, tagged with the given seedType.
        /// </summary>
        private WorkspaceDTO CreateStream(ITeamRepository repository, string ownerId, string ownerType,
            string streamName, string streamDescription, 
            List<string> componentIds, string seedId, string seedType, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor,
                string.Format(com.ibm.team.scm.client.resources.ScmClientResources.CREATE_NEW_STREAM_MESSAGE, streamName),
                MAX_THREADS_DEFAULT);
            try
            {
                monitor.Worked(1);
                IScmRestService service = GetScmRestService(repository);
                ParmsPostWorkspace parmsWorkspace = new ParmsPostWorkspace();
                parmsWorkspace.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
                parmsWorkspace.name = streamName;
                if (streamDescription != null)
                {
                    parmsWorkspace.description = streamDescription;
                }
                parmsWorkspace.isStream = true;
                // The owner's id and type are sent as processAreaId and processAreaType, which tie
                // the new stream to its project or team area.
                parmsWorkspace.processAreaId = ownerId;
                parmsWorkspace.processAreaType = ownerType;
                WorkspaceDTO dto = service.postWorkspace(parmsWorkspace, new SubProgressMonitor(monitor, 4));

                //Post the components if there are any
                if (componentIds != null && componentIds.Count != 0)
                {
                    ParmsPutWorkspace parmsPut = new ParmsPutWorkspace();
                    parmsPut.itemId = dto.Workspace.ItemId;
                    parmsPut.stateId = dto.Workspace.StateId;
                    parmsPut.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
                    List<string> comps = new List<string>();
                    foreach (string itemId in componentIds)
                    {
                        JSONObject obj = new JSONObject();
                        obj.Put(CMD, ADD_COMPONENT);
                        obj.Put(COMPONENT_ITEM_ID, itemId);
                        if (seedId != null)
                        {
                            obj.Put(SEED, seedType);
                            obj.Put(SEED_ITEM_ID, seedId);
                        }
                        comps.Add(obj.ToString(false));
                    }
                    parmsPut.components = comps.ToArray();
                    dto = service.postPutWorkspace(parmsPut, new SubProgressMonitor(monitor, 4));
                }
                return dto;
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }


        public VersionableDTO GetVersionable(ITeamRepository repository, string workspaceItem, 
            string componentItemId, string itemTypeId, string itemId, string stateId, IProgressMonitor monitor)
        {
            IScmRestService service = GetScmRestService(repository);
            // This ParmsGetVersionable comes from the service rest namespace and takes an oid. The
            // rich service's type of the same name, used below, takes the type, id and state as
            // separate fields.
            com.ibm.team.scm.service.rest.ParmsGetVersionable parms = new com.ibm.team.scm.service.rest.ParmsGetVersionable();
            parms.componentItemId = componentItemId;
            parms.workspaceItemId = workspaceItem;
            parms.oid = itemTypeId + '/' + itemId;
            if (!string.IsNullOrEmpty(stateId))
            {
                parms.oid = parms.oid + '/' + stateId;
            }
            return service.getVersionable(parms, monitor);
        }

        /// <summary>
        /// Resolves several paths at once against one component. The workspace id is sent as the
        /// context id, and the caller chooses the context type and namespace.
        /// </summary>
        public ScmVersionablePathList GetVersionables(ITeamRepository repository, 
            string workspaceItemId, string componentItemId, 
            string contextItemType, string contextItemNamespace,
            string[] remotePaths,
            IProgressMonitor monitor)
        {
            IScmRichClientRestService service = GetScmRichRestService(repository);
            ParmsGetVersionables parms = new ParmsGetVersionables();
            parms.contextItemNamespace = contextItemNamespace;
            parms.contextItemType = contextItemType;
            parms.contextItemId = workspaceItemId;
            parms.componentItemId = componentItemId;
            parms.paths = remotePaths;
            return service.getVersionables(parms, monitor);
        }

        /// <summary>
        /// A rich-service lookup by item id. The context namespace is fixed to the scm one, and the
        /// caller picks the context type and the item's type and namespace. A null stateId is
        /// passed through as null, and includeVersionIdentifiers controls whether version
        /// identifiers are requested.
        /// </summary>
        private ScmVersionable GetVersionable(ITeamRepository repository,
            string contextType, string contextItemId, string componentItemId,
            string itemType, string itemNamespace, string itemId, string stateId, 
            bool includeVersionIdentifiers, IProgressMonitor monitor)
        {
            IScmRichClientRestService service = GetScmRichRestService(repository);
            
            // Fully qualified to pick the rich service's ParmsGetVersionable over the plain
            // service's type of the same name.
            com.ibm.team.scm.common.rest.ParmsGetVersionable parms = new com.ibm.team.scm.common.rest.ParmsGetVersionable();
            parms.contextItemNamespace = "com.ibm.team.scm";
            parms.componentItemId = componentItemId;
            parms.contextItemType = contextType;
            parms.contextItemId = contextItemId;
            parms.itemId = itemId;
            parms.itemType = itemType;
            parms.itemNamespace = itemNamespace;
            parms.stateId = stateId;
            parms.includeVersionIdentifier = includeVersionIdentifiers;

            return service.getVersionable(parms, monitor);
        }

        /// <summary>
        /// GetVersionableChildren, postGetVersionableIdentifiers and
        /// getWorkspaceFindVersionablesByNamePattern hand the caller's Parms straight to the rich
        /// service, with no progress handling of their own.
        /// </summary>
        public ScmFolderEntryReportList GetVersionableChildren(ITeamRepository repository,   
            ParmsGetVersionableChildren parms, IProgressMonitor monitor)
        {
            IScmRichClientRestService service = GetScmRichRestService(repository);    
            return service.getVersionableChildren(parms, monitor);
        }

        public ScmVersionableIdentifierList postGetVersionableIdentifiers(
            ITeamRepository repository, ParmsGetVersionableIdentifiers parms, IProgressMonitor monitor)
        {
            IScmRichClientRestService service = GetScmRichRestService(repository);
            return service.postGetVersionableIdentifiers(parms, monitor);
        }

        public ScmComponentFolderEntryReportList getWorkspaceFindVersionablesByNamePattern(ITeamRepository repository,  
            ParmsGetWorkspaceFindVersionablesByNamePattern parms, IProgressMonitor monitor)
        {
            IScmRichClientRestService service = GetScmRichRestService(repository);
            return service.getWorkspaceFindVersionablesByNamePattern(parms, monitor);
        }


        /// <summary>
        /// Looks up a versionable by path instead of by item id, so no item type, namespace or
        /// state id is set.
        /// </summary>
        public ScmVersionable GetVersionableForPath(ITeamRepository repository,
            string contextType, string contextItemId, string componentItemId, 
            string path, bool includeVersionIdentifiers, IProgressMonitor monitor)
        {
            IScmRichClientRestService service = GetScmRichRestService(repository);

            com.ibm.team.scm.common.rest.ParmsGetVersionable parms = new com.ibm.team.scm.common.rest.ParmsGetVersionable();
            parms.contextItemNamespace = "com.ibm.team.scm";
            parms.componentItemId = componentItemId;
            parms.contextItemType = contextType;
            parms.contextItemId = contextItemId;
            parms.path = path;
            parms.includeVersionIdentifier = includeVersionIdentifiers;

            return service.getVersionable(parms, monitor);
        }

        /// <summary>
        /// The folder lookups fix the item type to Folder in the scm namespace. The overload
        /// without stateId passes null for it.
        /// </summary>
        public ScmVersionable GetFolderVersionableForId(ITeamRepository repository,
            string contextType, string contextItemId, string componentItemId, 
            string folderId, bool includeVersionIdentifiers, IProgressMonitor monitor)
        {
            return GetFolderVersionableForId(repository, contextType, 
                contextItemId, componentItemId, folderId, null, includeVersionIdentifiers, monitor);
        }

        public ScmVersionable GetFolderVersionableForId(ITeamRepository repository,
            string contextType, string contextItemId, string componentItemId,
            string folderId, string stateId, bool includeVersionIdentifiers, IProgressMonitor monitor)
        {
            return GetVersionable(repository, contextType, contextItemId, componentItemId,
                "Folder", "com.ibm.team.scm", folderId, stateId, includeVersionIdentifiers, monitor);
        }

        /// <summary>
        /// The file lookups fix the item type to FileItem in the filesystem namespace. The overload
        /// without stateId passes null for it.
        /// </summary>
        public ScmVersionable GetFileVersionableForId(ITeamRepository repository,
            string contextType, string contextItemId, string componentItemId, 
            string fileItemId, bool includeVersionIdentifiers, IProgressMonitor monitor)
        {
            return GetFileVersionableForId(repository, contextType, contextItemId, componentItemId,
               fileItemId, null, includeVersionIdentifiers, monitor);
        }

        public ScmVersionable GetFileVersionableForId(ITeamRepository repository, string contextType, 
            string contextItemId, string componentItemId, string fileItemId,
            string stateId, bool includeVersionIdentifiers, IProgressMonitor monitor)
        {
            return GetVersionable(repository, contextType, contextItemId, componentItemId,
                "FileItem", "com.ibm.team.filesystem", fileItemId, stateId, includeVersionIdentifiers, monitor);
        }

        /// <summary>
        /// Helper method to get the rest service from the repository.
        /// </summary>
        /// <param name="repository">the repository this service will be based on</param>
        /// <returns>the rest service</returns>
        private IScmRestService GetScmRestService(ITeamRepository repository)
        {
            // A fresh lookup on every call: the service is not kept on this instance, so each
            // method resolves it for whichever repository it is given.
            ServiceInterfaceManager manager = RepositoryRestServiceProxy.DefaultInstance
                .GetServiceInterfaceManagerForRepository(repository);
            return manager.GetModeledRestServiceInterface<IScmRestService>();
        }

        /// <summary>
        /// Helper method to get the rich client rest service from the repository.
        /// </summary>
        /// <param name="repository">the repository this service will be based on</param>
        /// <returns>the rest service</returns>
        private IScmRichClientRestService GetScmRichRestService(ITeamRepository repository)
        {
            ServiceInterfaceManager manager = RepositoryRestServiceProxy.DefaultInstance
                .GetServiceInterfaceManagerForRepository(repository);
            return manager.GetModeledRestServiceInterface<IScmRichClientRestService>();
        }

        /// <summary>
        /// Queries change set locations for many workspaces by splitting the workspace ids into
        /// batches of 50 and merging the Entries of every response into one result. With 50 ids or
        /// fewer a single call is made. With a null array, the parms go out with whatever
        /// workspaceItemIds they already hold.
        /// </summary>
        public ScmChangeSetLocationsResult GetChangeSetLocations(ITeamRepository repository, ParmsGetChangeSetLocations parms, 
            string[] workspaceItemIds, IProgressMonitor monitor)
        {
            IScmRichClientRestService service = GetScmRichRestService(repository);

            // The batch size for workspace ids; only arrays longer than this take the batching
            // path.
            int maxBatchSize = 50;
            if (workspaceItemIds != null)
            {
                int totalSize = workspaceItemIds.Length;
                // Batching path. For 120 ids the loop sends 50, 50 and 20 ids, and leftOver goes
                // from 70 to 20 to 0, which ends the loop.
                if (totalSize > maxBatchSize)
                {
                    List<ScmChangeSetLocationsEntry> bigResult = new List<ScmChangeSetLocationsEntry>();
                    int leftOver = totalSize;
                    bool complete = false;
                    int next = 0;
                    while (!complete)
                    {
                        int thisBatchSize = leftOver;
                        if (leftOver > maxBatchSize)
                        {
                            thisBatchSize = maxBatchSize;
                            leftOver -= maxBatchSize;
                        }
                        else
                        {
                            leftOver = 0;
                        }
                        string[] ids = new string[thisBatchSize];
                        // next is the offset of the current batch in the full array. It advances
                        // by the batch size after each call, so the batches cover the array once,
                        // in order.
                        System.Array.Copy(workspaceItemIds, next, ids, 0, thisBatchSize);
                        // The caller's parms object is reused and changed for every batch. Only
                        // workspaceItemIds differs between calls, apart from the clearing below.
                        parms.workspaceItemIds = ids;

                        // This batch's share of the caller's monitor, in whole ticks. The fraction
                        // is rounded to two decimals first: 50 of 120 gives 0.42 and so 42 ticks,
                        // and 20 of 120 gives 0.17 and so 17.
                        int percent = Convert.ToInt32(Math.Round((double)thisBatchSize / (double)totalSize, 2)*100);
                        ScmChangeSetLocationsResult result = service.getChangeSetLocations(parms,
                               new SubProgressMonitor(monitor, percent));
                        // Batches with no result or no Entries add nothing. Only Entries are
                        // carried into the merged result, so other fields of the responses are not
                        // kept.
                        if (result != null && result.Entries != null)
                        {
                            bigResult.AddRange(result.Entries);
                        }
                        
                        // Once the first batch has been sent, the baseline and snapshot ids are
                        // cleared. They go out only with that first request, and later requests
                        // carry the workspace ids and the remaining fields.
                        if (next == 0)
                        {
                            parms.baselineItemIds = null;
                            parms.snapshotItemIds = null;
                        }
                        next = next + thisBatchSize;
                        
                        if (leftOver <=0 )
                        {
                            complete = true;
                        }
                    }
                    ScmChangeSetLocationsResult bigResultDTO = new ScmChangeSetLocationsResult();
                    bigResultDTO.Entries = bigResult.ToArray();
                    return bigResultDTO;
                }
                else
                {
                    parms.workspaceItemIds = workspaceItemIds;
                }
            }
            // Single-call path for 50 ids or fewer, or a null array. The caller's monitor is
            // passed through as is, without a sub-monitor.
            return service.getChangeSetLocations(parms, monitor);
        }


        public ScmVersionablePermissionsResult GetVersionablePermissions(ITeamRepository repository, 
            ParmsGetVersionablePermissions parms, IProgressMonitor monitor)
        {
            IScmRichClientRestService service = GetScmRichRestService(repository);
            return service.getVersionablePermissions(parms, monitor);
        }
        
        /// <summary>
        /// Adds one component by name with a single put against the workspace's item id and state
        /// id. Progress total is 10: 1, then 8 for the put, then 1.
        /// </summary>
        public WorkspaceDTO AddNewComponentToWorkspace(ITeamRepository repository,
            Workspace workspace, string componentName, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor,
                string.Format(com.ibm.team.scm.client.resources.ScmClientResources.CREATE_NEW_COMPONENT_MESSAGE, componentName),
                MAX_THREADS_DEFAULT);
            try
            {
                monitor.Worked(1);
                IScmRestService service = GetScmRestService(repository);
                ParmsPutWorkspace parmsPut = new ParmsPutWorkspace();
                parmsPut.itemId = workspace.ItemId;
                parmsPut.stateId = workspace.StateId;
                parmsPut.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
                List<string> comps = new List<string>();
                JSONObject obj = new JSONObject();
                obj.Put(CMD, ADD_COMPONENT);
                // The command carries a name instead of a componentItemId, and it has no seed.
                obj.Put(NAME, componentName);
                comps.Add(obj.ToString(false));
                parmsPut.components = comps.ToArray();
                WorkspaceDTO dto = service.postPutWorkspace(parmsPut,
                    new SubProgressMonitor(monitor, 8));
                return dto;
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// Removes one component with a single removeComponent command that carries the component's
        /// item id. Progress total is 5: 1, then 3 for the put, then 1.
        /// </summary>
        public WorkspaceDTO DeleteComponentFromWorkspace(ITeamRepository repository, Workspace workspace,
            string componentId, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor,
                com.ibm.team.scm.client.resources.ScmClientResources.DELETE_COMPONENT_MESSAGE,
                5);
            try
            {
                monitor.Worked(1);
                IScmRestService service = GetScmRestService(repository);
                ParmsPutWorkspace parmsPut = new ParmsPutWorkspace();
                parmsPut.itemId = workspace.ItemId;
                parmsPut.stateId = workspace.StateId;
                parmsPut.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
                List<string> comps = new List<string>();
                JSONObject obj = new JSONObject();
                obj.Put(CMD, REMOVE_COMPONENT);
                obj.Put(COMPONENT_ITEM_ID, componentId);
                comps.Add(obj.ToString(false));
                parmsPut.components = comps.ToArray();
                WorkspaceDTO dto = service.postPutWorkspace(parmsPut,
                    new SubProgressMonitor(monitor, 3));
                return dto;
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// Adds the given components with one put, each command naming seedWorkspace as its seed.
        /// With a null or empty list no call is made and null is returned.
        /// </summary>
        public WorkspaceDTO AddComponentsToWorkspace(ITeamRepository repository, Workspace workspace,
            Workspace seedWorkspace, List<ComponentWorkingCopy> components, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor,
                com.ibm.team.scm.client.resources.ScmClientResources.ADD_COMPONENTS_MESSAGE,
                5);
            try
            {
                monitor.Worked(1);
                IScmRestService service = GetScmRestService(repository);
                WorkspaceDTO dto = null;
                if (components != null && components.Count != 0)
                {
                    ParmsPutWorkspace parmsPut = new ParmsPutWorkspace();
                    parmsPut.itemId = workspace.ItemId;
                    parmsPut.stateId = workspace.StateId;
                    parmsPut.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
                    List<string> comps = new List<string>();
                    foreach (ComponentWorkingCopy comp in components)
                    {
                        JSONObject obj = new JSONObject();
                        obj.Put(SEED, WORKSPACE);
                        // seedWorkspace is dereferenced for every component, so it must not be
                        // null when the list is non-empty.
                        obj.Put(SEED_ITEM_ID, seedWorkspace.ItemId);
                        obj.Put(CMD, ADD_COMPONENT);
                        obj.Put(COMPONENT_ITEM_ID, comp.ItemId);
                        comps.Add(obj.ToString(false));
                    }
                    parmsPut.components = comps.ToArray();
                    dto = service.postPutWorkspace(parmsPut,
                        new SubProgressMonitor(monitor, 3));
                }
                return dto;
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// Adds one component seeded from a baseline. Unlike the other add paths, there is no
        /// empty-input check, so the put is always sent.
        /// </summary>
        public WorkspaceDTO AddBaselinedComponentToWorkspace(ITeamRepository repository, Workspace workspace,
            string baselineId, string componentId, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor,
                com.ibm.team.scm.client.resources.ScmClientResources.ADD_COMPONENTS_MESSAGE,
                5);
            try
            {
                monitor.Worked(1);
                IScmRestService service = GetScmRestService(repository);
                WorkspaceDTO dto = null;

                ParmsPutWorkspace parmsPut = new ParmsPutWorkspace();
                parmsPut.itemId = workspace.ItemId;
                parmsPut.stateId = workspace.StateId;
                parmsPut.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
                List<string> comps = new List<string>();
                JSONObject obj = new JSONObject();
                obj.Put(CMD, ADD_COMPONENT);
                obj.Put(COMPONENT_ITEM_ID, componentId);
                // The seed type is the literal Baseline, and seedItemId carries the baseline id.
                obj.Put(SEED, "Baseline");
                obj.Put(SEED_ITEM_ID, baselineId);
                comps.Add(obj.ToString(false));
                parmsPut.components = comps.ToArray();
                dto = service.postPutWorkspace(parmsPut,
                    new SubProgressMonitor(monitor, 3));
                return dto;
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// The public component queries only choose the owner fields passed to
        /// GetComponentsByOwner. They pass nothing for all components, the repository namespace
        /// with Contributor for a contributor, and the process namespace with ProjectArea or
        /// TeamArea for a process area. The overloads with searchText add a name filter.
        /// </summary>
        public List<ScmComponent> GetAllComponentsInRepository(ITeamRepository repository,
            IProgressMonitor monitor)
        {
            return GetComponentsByOwner(repository, null, null, null, null, false, monitor);
        }

        public List<ScmComponent> GetComponentsOwnedByContributor(ITeamRepository repository, 
            string ownerItemId, IProgressMonitor monitor)
        {
            return GetComponentsByOwner(repository, "com.ibm.team.repository", 
                ownerItemId, "Contributor", null, false, monitor);
        }

        public List<ScmComponent> GetComponentsOwnedByProjectArea(ITeamRepository repository,
            string ownerItemId, IProgressMonitor monitor)
        {
            return GetComponentsByOwner(repository, "com.ibm.team.process", ownerItemId, "ProjectArea", null, false, monitor);
        }

        public List<ScmComponent> GetComponentsOwnedByTeamArea(ITeamRepository repository,
            string ownerItemId, IProgressMonitor monitor)
        {
            return GetComponentsByOwner(repository, "com.ibm.team.process", ownerItemId, "TeamArea", null, false, monitor);
        }


        public List<ScmComponent> GetAllComponentsInRepository(ITeamRepository repository,
            string searchText, bool ignoreCase, IProgressMonitor monitor)
        {
            return GetComponentsByOwner(repository, null, null, null, searchText, ignoreCase, monitor);
        }

        public List<ScmComponent> GetComponentsOwnedByContributor(ITeamRepository repository,
            string ownerItemId, string searchText, bool ignoreCase, IProgressMonitor monitor)
        {
            return GetComponentsByOwner(repository, "com.ibm.team.repository", ownerItemId, "Contributor", searchText, ignoreCase, monitor);
        }

        public List<ScmComponent> GetComponentsOwnedByProjectArea(ITeamRepository repository,
            string ownerItemId, string searchText, bool ignoreCase, IProgressMonitor monitor)
        {
            return GetComponentsByOwner(repository, "com.ibm.team.process", ownerItemId, "ProjectArea", searchText, ignoreCase, monitor);
        }

        public List<ScmComponent> GetComponentsOwnedByTeamArea(ITeamRepository repository,
            string ownerItemId, string searchText, bool ignoreCase, IProgressMonitor monitor)
        {
            return GetComponentsByOwner(repository, "com.ibm.team.process", ownerItemId, "TeamArea", searchText, ignoreCase, monitor);
        }


        /// <summary>
        /// Pages through component search results 100 at a time and returns all of them in one
        /// list.
        /// </summary>
        private List<ScmComponent> GetComponentsByOwner(ITeamRepository repository,
            string ownerItemNamespace, string ownerItemId, string ownerItemType, string searchText, bool ignoreCase, IProgressMonitor monitor)
        {
            // Without an owner id the namespace and type are dropped as well, so the query has no
            // owner filter.
            if (String.IsNullOrEmpty(ownerItemId))
            {
                ownerItemNamespace = null; 
                ownerItemId = null; 
                ownerItemType = null; 
            }

            // Progress total is 201: 1 on entry, then 10 for each page's sub-monitor and another
            // 10 after each full page.
            monitor = ProgressMonitorUtil.BeginWork(monitor,
                com.ibm.team.scm.client.resources.ScmClientResources.FETCHING_COMPONENTS,
                2 * HISTORY_ENTRIES_DEFAULT + 1);
            try
            {
                monitor.Worked(1);
                IScmRichClientRestService service = GetScmRichRestService(repository);
                ParmsGetComponentsByOwner parms = new ParmsGetComponentsByOwner();
                parms.ownerItemNamespace = ownerItemNamespace;
                parms.ownerItemId = ownerItemId;
                parms.ownerItemType = ownerItemType;
                // Asks for pages of 100. The paging test below compares against the same constant,
                // so these two values must stay equal.
                parms.pageSize = HISTORY_ENTRIES_DEFAULT;

                // A name filter is set only for non-empty searchText. It is a non-exact match, and
                // ignoreCase decides case sensitivity.
                if (!String.IsNullOrEmpty(searchText))
                {
                    parms.namePattern = searchText;
                    parms.exact = false;
                    parms.ignoreCase = ignoreCase;
                }

                List<ScmComponent> compList = new List<ScmComponent>();

                // Each pass fetches one page. The loop ends on a missing or empty page. For 250
                // components the pages hold 100, 100 and 50, which takes three calls.
                while (true)
                {
                    
                    ScmComponent2List result =  service.getSearchComponents2 (parms,
                    new SubProgressMonitor(monitor, MAX_THREADS_DEFAULT));
                    if (result == null || result.Components == null || result.Components.Length<1)
                    {
                        break;
                    }
                    
                    compList.AddRange(result.Components);

                    // A page shorter than the page size is taken as the last one. With exactly 200
                    // components, both pages are full, so a third call returns an empty page and
                    // the check above ends the loop.
                    if (result.Components.Length < HISTORY_ENTRIES_DEFAULT)
                    {
                        break;
                    }
                    
                    monitor.Worked(MAX_THREADS_DEFAULT);                    
                    // The DateModified of the page's last component, converted to total
                    // milliseconds, is sent as lastComponentModifiedDate in the next request.
                    parms.lastComponentModifiedDate = DateUtils.GetTotalMilliseconds(result.Components[result.Components.Length - 1].DateModified);
                }

                return compList;

            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// The short overload sends both skip flags as false.
        /// </summary>
        public ScmComponent2List GetComponentsByIds(ITeamRepository repository,
            String[] compItemIds, IProgressMonitor monitor)
        {
            return GetComponentsByIds(repository, compItemIds, false, false, monitor);
        }

        /// <summary>
        /// Fetches the components with the given ids in one rich-service call and passes the two
        /// skip flags to the server as given. Progress total is 10: 1, then 8, then 1.
        /// </summary>
        public ScmComponent2List GetComponentsByIds(ITeamRepository repository,
            String[] compItemIds, bool skipInaccessibleComponents, bool skipComponentsNotFound, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor,
                com.ibm.team.scm.client.resources.ScmClientResources.FETCHING_COMPONENTS,
                MAX_THREADS_DEFAULT);
            try
            {
                monitor.Worked(1);
                IScmRichClientRestService service = GetScmRichRestService(repository);
                // Fully qualified to pick the rich service's ParmsGetComponents. The plain
                // service's type of the same name, used further down, filters by owner instead.
                com.ibm.team.scm.common.rest.ParmsGetComponents parms = new com.ibm.team.scm.common.rest.ParmsGetComponents() 
                { 
                    componentItemIds = compItemIds,
                    skipInaccessibleComponents = skipInaccessibleComponents,
                    skipComponentsNotFound = skipComponentsNotFound
                };

                return service.getComponents2(parms,
                    new SubProgressMonitor(monitor, 8));
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// Fetches one component by id in one call and returns entry 0 of the response's
        /// Components, the entry for the single id sent.
        /// </summary>
        public ScmComponent2 GetComponent2ById(ITeamRepository repository,
            String compItemId, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor,
                com.ibm.team.scm.client.resources.ScmClientResources.FETCHING_COMPONENTS,
                MAX_THREADS_DEFAULT);
            try
            {
                monitor.Worked(1);
                IScmRichClientRestService service = GetScmRichRestService(repository);
                com.ibm.team.scm.common.rest.ParmsGetComponents parms = new com.ibm.team.scm.common.rest.ParmsGetComponents() 
                { 
                    componentItemIds = new String[] { compItemId } 
                };

                var compList = service.getComponents2(parms,
                    new SubProgressMonitor(monitor, 8));
    
                return compList.Components[0];
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// Lists an owner's components through the plain service. It returns the first one whose
        /// Name equals componentName under ==, which is an ordinal, case-sensitive comparison, or
        /// null if none does.
        /// </summary>
        public ComponentDTO getComponentDTOById(ITeamRepository repository,
            string ownerItemId, String componentName, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor,
                com.ibm.team.scm.client.resources.ScmClientResources.FETCHING_COMPONENTS,
                MAX_THREADS_DEFAULT);
            try
            {
                monitor.Worked(1);
                IScmRestService service = GetScmRestService(repository);
                com.ibm.team.scm.service.rest.ParmsGetComponents parms = new com.ibm.team.scm.service.rest.ParmsGetComponents();
                parms.ownerItemId = ownerItemId;

                ComponentListDTO retUserComps = service.getComponents(parms,
                    new SubProgressMonitor(monitor, 8));

                ComponentDTO[] comps = retUserComps.Items;
                foreach (ComponentDTO comp in comps)
                {
                    // The loop returns on the first match, so with duplicate names the first one
                    // in server order wins.
                    if (comp.Component.Name == componentName)
                    {
                        return comp;
                    }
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
        /// Uses the same owner listing as the method above, but picks the first component whose
        /// ItemId equals componentId. It returns null when no component matches.
        /// </summary>
        public ComponentDTO getComponentDTOByComparingComponentId(ITeamRepository repository, string componentId, 
            string ownerItemId, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor,
                com.ibm.team.scm.client.resources.ScmClientResources.FETCHING_COMPONENTS,
                MAX_THREADS_DEFAULT);
            try
            {
                monitor.Worked(1);
                IScmRestService service = GetScmRestService(repository);
                com.ibm.team.scm.service.rest.ParmsGetComponents parms = new com.ibm.team.scm.service.rest.ParmsGetComponents();
                parms.ownerItemId = ownerItemId;

                ComponentListDTO retUserComps = service.getComponents(parms,
                    new SubProgressMonitor(monitor, 8));

                ComponentDTO[] comps = retUserComps.Items;
                foreach (ComponentDTO comp in comps)
                {
                    if (comp.Component.ItemId == componentId)
                    {
                        return comp;
                    }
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
        /// Convenience overload taking a Workspace: it delegates with the workspace's ItemId and an
        /// 8-of-10 sub-monitor, and the delegate then begins its own 10 ticks on that sub-monitor.
        /// </summary>
        public Component[] GetComponentsByWorkspace(ITeamRepository repository, Workspace workspace,
             IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor,
                com.ibm.team.scm.client.resources.ScmClientResources.FETCHING_COMPONENTS,
                MAX_THREADS_DEFAULT);
            try
            {
                monitor.Worked(1);
                return GetComponentsByWorkspace(repository, workspace.ItemId, new SubProgressMonitor(monitor, 8));
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// Reads the components from the workspace DTO that GetWorkspace returns; there is no
        /// separate component query.
        /// </summary>
        public Component[] GetComponentsByWorkspace(ITeamRepository repository, string workspaceItemId,
            IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor,
                com.ibm.team.scm.client.resources.ScmClientResources.FETCHING_COMPONENTS,
                MAX_THREADS_DEFAULT);
            try
            {
                monitor.Worked(1);
                WorkspaceDTO workspaceDTO = GetWorkspace(repository, workspaceItemId, new SubProgressMonitor(monitor, 8));
                // A null Components list yields an empty array, so callers can iterate without a
                // null check.
                if (workspaceDTO.Components != null)
                {
                    return workspaceDTO.Components;
                }
                return new Component[] { };
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// Maps the workspace's components to their item ids, keeping their order. A workspace with
        /// no components gives an empty list, never null.
        /// </summary>
        public List<string> GetComponentIdsByWorkspace(ITeamRepository repository, string workspaceItemId,
            IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor,
                com.ibm.team.scm.client.resources.ScmClientResources.FETCHING_COMPONENTS,
                MAX_THREADS_DEFAULT);
            try
            {
                monitor.Worked(1);
                WorkspaceDTO workspaceDTO = GetWorkspace(repository, workspaceItemId, new SubProgressMonitor(monitor, 8));
                if (workspaceDTO.Components != null && workspaceDTO.Components.Length !=0)
                {
                    List<string> compIds = new List<string>();
                    foreach( Component comp in workspaceDTO.Components)
                    {
                        compIds.Add(comp.ItemId);
                    }
                    return compIds;
                }
                return new List<string>();
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }


        /// <summary>
        /// Picks the requested components out of the workspace's list. The result follows the order
        /// of componentIds, and an id listed twice adds its component twice: ids [B, A] against
        /// components [A, B] give [B, A], and unknown ids are skipped.
        /// </summary>
        public Component[] GetComponentsByIdsFromWorkspace(ITeamRepository repository, string workspaceItemId,
            string[] componentIds, IProgressMonitor monitor) 
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor,
                     com.ibm.team.scm.client.resources.ScmClientResources.FETCHING_COMPONENTS,
                     MAX_THREADS_DEFAULT);
            List<Component> components = new List<Component>();
            try
            {
                monitor.Worked(1);
                WorkspaceDTO workspaceDTO = GetWorkspace(repository, workspaceItemId, new SubProgressMonitor(monitor, 8));
                if (workspaceDTO.Components != null)
                {
                    // Nested loops compare every requested id with every component, so the cost is
                    // the product of the two counts.
                    foreach (string compId in componentIds)
                    {
                        foreach (Component comp in workspaceDTO.Components)
                        {
                            if (string.Equals(compId, comp.ItemId))
                            {
                                components.Add(comp);
                            }
                        }
                    }
                    return components.ToArray();
                }
                // Null, not an empty array, is returned when the workspace DTO has no component
                // list. A list with no matches gives an empty array instead.
                return null;
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// Returns the first component in the workspace with the given id, or null when the
        /// workspace lists none or no id matches.
        /// </summary>
        public Component GetComponentByIdFromWorkspace(ITeamRepository repository, string workspaceItemId,
            string componentId, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor,
                com.ibm.team.scm.client.resources.ScmClientResources.FETCHING_COMPONENTS,
                MAX_THREADS_DEFAULT);
            try
            {
                monitor.Worked(1);
                WorkspaceDTO workspaceDTO = GetWorkspace(repository, workspaceItemId, new SubProgressMonitor(monitor, 8));
                if (workspaceDTO.Components != null)
                {
                    foreach (Component comp in workspaceDTO.Components)
                    {
                        if(string.Equals(comp.ItemId, componentId))
                        {
                            return comp;
                        }
                    }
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
        /// Fetches one snapshot through a one-element id array and returns entry 0 of the
        /// response's Snapshots. No progress is begun here; the caller's monitor goes straight to
        /// the service.
        /// </summary>
        public ScmSnapshot GetSnapshot(ITeamRepository repository,
            string snapshotItemId, IProgressMonitor monitor)
        {
            IScmRichClientRestService service = GetScmRichRestService(repository);
            ParmsGetSnapshot parms = new ParmsGetSnapshot();
            parms.snapshotItemIds = new string[] { snapshotItemId };
            ScmSnapshotList results =  service.getSnapshots(parms, monitor);
            return results.Snapshots[0];
        }

        /// <summary>
        /// Searches snapshots whose name partially matches searchPattern, capped at
        /// HISTORY_ENTRIES_MAXIMUM results. workspaceID is sent as the workspace filter.
        /// </summary>
        public ScmSnapshotList GetSnapshots(ITeamRepository repository,
            string searchPattern, string workspaceID, IProgressMonitor monitor)
        {
            IScmRichClientRestService service = GetScmRichRestService(repository);
            ParmsSearchSnapshots parms = new ParmsSearchSnapshots();
            parms.baselineSetName = searchPattern;
            parms.baselineSetNameKind = "partial";
            parms.maxResultSize = HISTORY_ENTRIES_MAXIMUM;
            parms.workspaceItemId = workspaceID;
            
            ScmSnapshotList results = service.getSearchSnapshots(parms, monitor);
            return results;
        }


        /// <summary>
        /// Sends the stream id and returns the server's new-workspace configuration data unchanged.
        /// </summary>
        public ScmNewWorkspaceConfigurationData GetNewWorkspaceConfigurationData(ITeamRepository repository,
            string streamItemId, IProgressMonitor monitor)
        {
            IScmRichClientRestService service = GetScmRichRestService(repository);
            ParmsNewWorkspaceConfigurationData parms = new ParmsNewWorkspaceConfigurationData();
            parms.streamItemId = streamItemId;
            return service.getNewWorkspaceConfigurationData(parms, monitor);

        }
        /// <summary>
        /// <para>
        /// Gets detailed information about the owners of a list of ProcessAreaWorkingCopy
        /// objects.
        /// </para>
        /// <para>
        /// For each owner in the supplied list, a new ComponentOwnerWorkingCopy list is returned with
        /// the new WorkingCopy containing the 'Name' of the owner.
        /// </para>
        /// </summary>
        /// <param name="repository">The repository to get the Process Area Details from</param>
        /// <param name="processAreaOwners">A list of ProcessAreaWorkingCopy objects whose ItemIds will be looked up.</param>
        /// <param name="monitor">An IProgressMonitor</param>
        public List<ComponentOwnerWorkingCopy> GetProcessAreaDetailsForComponentOwners(ITeamRepository repository,
            List<ProcessAreaWorkingCopy> processAreaOwners, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor,
                com.ibm.team.scm.client.resources.ScmClientResources.GETTING_PROCESS_AREA_DETAILS,
                MAX_THREADS_DEFAULT);
            List<com.ibm.team.scm.common.ComponentOwnerWorkingCopy> retList = new List<com.ibm.team.scm.common.ComponentOwnerWorkingCopy>();
            try
            {
                monitor.Worked(1);
                // An empty owner list returns the empty result without contacting the server. The
                // list itself must not be null, since its Count is read here.
                if (processAreaOwners.Count == 0)
                {
                    return retList;
                }

                IScmRichClientRestService service = GetScmRichRestService(repository);
                ParmsGetProcessAreas parms = new ParmsGetProcessAreas();

                List<ScmProcessArea> valueList = new List<ScmProcessArea>();

                // The three parallel arrays are sized to the first batch: the whole list when it
                // has fewer than 60 owners, otherwise 60.
                if (processAreaOwners.Count < PROCESSAREAS_MAXIMUM)
                {
                    parms.processAreaItemIds = new string[processAreaOwners.Count];
                    parms.processAreaItemNamespace = new string[processAreaOwners.Count];
                    parms.processAreaItemName = new string[processAreaOwners.Count];
                }
                else
                {
                    parms.processAreaItemIds = new string[PROCESSAREAS_MAXIMUM];
                    parms.processAreaItemNamespace = new string[PROCESSAREAS_MAXIMUM];
                    parms.processAreaItemName = new string[PROCESSAREAS_MAXIMUM];
                }

                // listSubCount is the list index of the last owner in the current batch; reaching
                // that index sends the batch.
                int listSubCount = parms.processAreaItemIds.Length - 1;
                int i = 0;

                foreach (ProcessAreaWorkingCopy processArea in processAreaOwners)
                {
                    parms.processAreaItemIds[i] = processArea.ItemId;
                    // Owners without type information, or with any type other than project area,
                    // are sent as team areas.
                    if (processArea.HasTypeInformation && ProcessAreaWorkingCopy.PROJECT_AREA.Equals(processArea.Type))
                    {
                        parms.processAreaItemName[i] = PROJECT_AREA;
                    }
                    else
                    {
                        parms.processAreaItemName[i] = TEAM_AREA;
                    }
                    parms.processAreaItemNamespace[i] = PROCESS_AREA_NAME_SPACE;
                    i++;

                    // The batch is sent when this owner's position, found by IndexOf and so its
                    // first occurrence in the list, equals listSubCount. For 130 owners, batches
                    // of 60, 60 and 10 go out at indexes 59, 119 and 129.
                    if (processAreaOwners.IndexOf(processArea) == listSubCount)
                    {
                        ScmProcessAreaResult scmPAResult = service.postGetProcessAreas2(parms,
                            new SubProgressMonitor(monitor, parms.processAreaItemIds.Length));
                        if (scmPAResult != null)
                        {
                            valueList.AddRange(scmPAResult.ProcessAreas);
                        }

                        // A full batch still fits, so the boundary moves on by 60. The arrays keep
                        // size 60 and are overwritten from slot 0.
                        if ((listSubCount + PROCESSAREAS_MAXIMUM) < processAreaOwners.Count)
                        {
                            listSubCount += PROCESSAREAS_MAXIMUM;
                        }
                        else
                        {
                            //Subtract 1 because the index is zero-based but the count is not.
                            int newSize = (processAreaOwners.Count - listSubCount) - 1;
                            // Last, shorter batch: the arrays shrink to the remainder. For 130
                            // owners at index 119, newSize is 130 - 119 - 1 = 10 and the boundary
                            // becomes 129. At index 129, newSize is 0, nothing is reallocated and
                            // the loop ends.
                            if (newSize > 0)
                            {
                                listSubCount = processAreaOwners.Count - 1;
                                parms.processAreaItemIds = new string[newSize];
                                parms.processAreaItemNamespace = new string[newSize];
                                parms.processAreaItemName = new string[newSize];
                            }
                        }
                        // i restarts so the next owner fills slot 0 of the batch arrays.
                        i = 0;
                    }
                }

                //Lookup all the distinct project areas and store them in a dictionary where appropriate
                List<string> paIDs = new List<string>();
                // Second phase. Each result names its project area id; those ids are collected
                // without duplicates and looked up once, as project areas, to get their names.
                if (valueList != null && valueList.Count != 0)
                {
                    foreach (ScmProcessArea pDTO in valueList)
                    {
                        if (!paIDs.Contains(pDTO.ProjectAreaId))
                        {
                            paIDs.Add(pDTO.ProjectAreaId);
                        }
                    }

                    Dictionary<string, string> projectAreaIdNames = new Dictionary<string, string>();

                    if (paIDs.Count > 0)
                    {
                        // A fresh parms object, so nothing from the last batch remains in its
                        // arrays.
                        parms = new ParmsGetProcessAreas();
                        parms.processAreaItemIds = new string[paIDs.Count];
                        parms.processAreaItemNamespace = new string[paIDs.Count];
                        parms.processAreaItemName = new string[paIDs.Count];
                        i = 0;
                        foreach (string itemID in paIDs)
                        {
                            parms.processAreaItemIds[i] = itemID;
                            parms.processAreaItemName[i] = PROJECT_AREA;
                            parms.processAreaItemNamespace[i] = PROCESS_AREA_NAME_SPACE;
                            i++;
                        }
                        // All distinct project area ids go out in this one call, without the
                        // batching used above.
                        ScmProcessAreaResult results = service.postGetProcessAreas2(parms, 
                            new SubProgressMonitor(monitor, PROCESSAREAS_MAXIMUM));

                        if (results != null && results.ProcessAreas != null && results.ProcessAreas.Length > 0)
                        {
                            foreach (ScmProcessArea paDTO in results.ProcessAreas)
                            {
                                // If the response repeats an id, the first name is kept.
                                if (!projectAreaIdNames.ContainsKey(paDTO.ItemId))
                                {
                                    projectAreaIdNames.Add(paDTO.ItemId, paDTO.Name);
                                }
                            }
                        }
                    }

                    // Each process area result becomes an owner working copy with its id, name and
                    // type. The project area name is attached only when the second lookup returned
                    // that id.
                    foreach (ScmProcessArea pDTO in valueList)
                    {
                        ComponentOwnerWorkingCopy wc = new ComponentOwnerWorkingCopy(pDTO.ItemId, pDTO.Name, pDTO.ItemType);
                        if (projectAreaIdNames.ContainsKey(pDTO.ProjectAreaId))
                        {
                            wc.OptionalProjectAreaName = projectAreaIdNames[pDTO.ProjectAreaId];
                        }
                        retList.Add(wc);
                    }
                }
                
                return retList;
            }
            finally
            {
                monitor.Worked(MAX_THREADS_DEFAULT);
                monitor.Done();
            }
        }

        /// <summary>
        /// Returns the User details in ComponentOwnerWorkingCopy form.
        /// </summary>
        /// <param name="repository">The repository to get the User Details from</param>
        /// <param name="userOwnerIds">A list of ItemIds which will be looked up.</param>
        /// <param name="monitor">An IProgressMonitor</param>
        /// <returns>A list of owner working copies, empty if none were found</returns>
        public List<ComponentOwnerWorkingCopy> GetUserDetailsForComponentOwners(ITeamRepository repository, 
            List<string> userOwnerIds, IProgressMonitor monitor)
        {

            // Progress total is 100: 10, then 80 for GetUserDetails, then 10.
            monitor = ProgressMonitorUtil.BeginWork(monitor,
                com.ibm.team.scm.client.resources.ScmClientResources.GETTTING_USER_DETAILS,
                HISTORY_ENTRIES_DEFAULT);
            List<ComponentOwnerWorkingCopy> userWorkingCopies = new List<ComponentOwnerWorkingCopy>();
            try
            {
                monitor.Worked(MAX_THREADS_DEFAULT);
                // The list must not be null. With no ids, the empty list is returned and no call
                // is made.
                if (userOwnerIds.Count > 0)
                {
                    ScmContributorList clientResults = GetUserDetails(repository, userOwnerIds,
                        new SubProgressMonitor(monitor, HISTORY_ENTRIES_DEFAULT - 2 * MAX_THREADS_DEFAULT));

                    if (clientResults != null)
                    {
                        ScmContributor[] contribsList = clientResults.Contributors;
                        if (contribsList != null && contribsList.Length != 0)
                        {
                            // Each returned contributor becomes an owner working copy of id and
                            // name. Ids the server does not return are simply missing from the
                            // result, not filled with placeholders.
                            foreach (ScmContributor contrib in contribsList)
                            {
                                ComponentOwnerWorkingCopy wc = new ComponentOwnerWorkingCopy(contrib.ItemId, contrib.Name);
                                userWorkingCopies.Add(wc);
                            }
                        }
                    }
                }
                return userWorkingCopies;
            }
            finally
            {
                monitor.Worked(MAX_THREADS_DEFAULT);
                monitor.Done();
            }
        }

        /// <summary>
        /// Fetches all contributors for the ids in one getContributors call, splitting progress 10,
        /// 80 and 10.
        /// </summary>
        public ScmContributorList GetUserDetails(ITeamRepository repository,
        List<String> userOwnerIds, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor,
                com.ibm.team.scm.client.resources.ScmClientResources.GETTTING_USER_DETAILS,
                HISTORY_ENTRIES_DEFAULT);
            try
            {
                monitor.Worked(MAX_THREADS_DEFAULT);
                // A null or empty id list returns null, not an empty list, after the first 10
                // ticks. Callers such as GetHistoryDetails check the count before calling.
                if (userOwnerIds == null || userOwnerIds.Count == 0)
                {
                    return null;
                }

                IScmRichClientRestService service = GetScmRichRestService(repository);
                ParmsGetContributors parms = new ParmsGetContributors();
                parms.contributorItemIds = userOwnerIds.ToArray();

                return service.getContributors(parms, new SubProgressMonitor(monitor, HISTORY_ENTRIES_DEFAULT - 2 * MAX_THREADS_DEFAULT));
            }
            finally
            {
                monitor.Worked(MAX_THREADS_DEFAULT);
                monitor.Done();
            }
        }

        

        /// <summary>
        /// Gets the details of the project areas whose ItemIds are specified
        /// </summary>
        /// <param name="repository">The repository to get the Process Area Details from</param>
        /// <param name="itemIds">A list of project area ItemIds which will be looked up.</param>
        /// <param name="monitor">An IProgressMonitor</param>
        public ScmProcessAreaResult GetProjectAreaDetails(ITeamRepository repository,
            List<string> itemIds, IProgressMonitor monitor)
        {
            // Looks up project areas by id in one call, marking every entry as PROJECT_AREA in the
            // process namespace. The first 10 ticks are reported before the try block, and a null
            // or empty list returns null.
            monitor = ProgressMonitorUtil.BeginWork(monitor,
                com.ibm.team.scm.client.resources.ScmClientResources.GETTING_PROCESS_AREA_DETAILS,
                HISTORY_ENTRIES_DEFAULT);
            monitor.Worked(MAX_THREADS_DEFAULT);
            try
            {
                if (itemIds == null || itemIds.Count == 0)
                {
                    return null;
                }

                ParmsGetProcessAreas parms = new ParmsGetProcessAreas();
                parms.processAreaItemIds = new string[itemIds.Count];
                parms.processAreaItemNamespace = new string[itemIds.Count];
                parms.processAreaItemName = new string[itemIds.Count];
                int i = 0;

                foreach (string id in itemIds)
                {
                    parms.processAreaItemIds[i] = id;
                    parms.processAreaItemName[i] = PROJECT_AREA;
                    parms.processAreaItemNamespace[i] = PROCESS_AREA_NAME_SPACE;
                    i++;
                }
                
                IScmRichClientRestService service = GetScmRichRestService(repository);
                return service.postGetProcessAreas2(parms, 
                    new SubProgressMonitor(monitor, HISTORY_ENTRIES_DEFAULT - 2 * MAX_THREADS_DEFAULT));
                   
            }
            finally
            {

                monitor.Done();
            }
        }

        /// <summary>
        /// Fetches access groups in one call, optionally narrowed by nameFilter. The first 10 ticks
        /// are reported before the try block.
        /// </summary>
        public ScmAccessGroupList GetAccessGroups (ITeamRepository repository,
            List<string> groupContextIds, string nameFilter, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor,
               com.ibm.team.scm.client.resources.ScmClientResources.FETCHING_ACCESS_GROUPS,
               HISTORY_ENTRIES_DEFAULT);
            monitor.Worked(MAX_THREADS_DEFAULT);
            try
            {
                ParmsGetAccessGroups parms = new ParmsGetAccessGroups();
                parms.groupContextIds = null;
                parms.nameFilter = nameFilter;
                // A null or empty context id list leaves groupContextIds null; otherwise the ids
                // are copied into an array in list order.
                if (groupContextIds != null && groupContextIds.Count > 0)
                {
                    parms.groupContextIds = new string[groupContextIds.Count];
                    int i = 0;
                    foreach (string id in groupContextIds)
                    {
                        parms.groupContextIds[i] = id;
                        i++;
                    }
                }

                IScmRichClientRestService service = GetScmRichRestService(repository);
                return service.getAccessGroups(parms, 
                    new SubProgressMonitor(monitor, HISTORY_ENTRIES_DEFAULT - 2 * MAX_THREADS_DEFAULT));
            }
            finally
            {
                monitor.Done();
            }
 
        }
        
        /// <summary>
        /// Gets the details of the team areas whose ItemIds are specified
        /// </summary>
        /// <param name="repository">The repository to get the Process Area Details from</param>
        /// <param name="itemIds">A list of team area ItemIds which will be looked up.</param>
        /// <param name="monitor">An IProgressMonitor</param>
        public ScmProcessAreaResult GetTeamAreaDetails(ITeamRepository repository,
            List<string> itemIds, IProgressMonitor monitor)
        {
            // Same as GetProjectAreaDetails, except that every id is marked as TEAM_AREA.
            monitor = ProgressMonitorUtil.BeginWork(monitor,
                com.ibm.team.scm.client.resources.ScmClientResources.GETTING_PROCESS_AREA_DETAILS,
                HISTORY_ENTRIES_DEFAULT);
            monitor.Worked(MAX_THREADS_DEFAULT);
            try
            {
                if (itemIds == null || itemIds.Count == 0)
                {
                    return null;
                }

                ParmsGetProcessAreas parms = new ParmsGetProcessAreas();
                parms.processAreaItemIds = new string[itemIds.Count];
                parms.processAreaItemNamespace = new string[itemIds.Count];
                parms.processAreaItemName = new string[itemIds.Count];
                int i = 0;

                foreach (string id in itemIds)
                {
                    parms.processAreaItemIds[i] = id;
                    parms.processAreaItemName[i] = TEAM_AREA;
                    parms.processAreaItemNamespace[i] = PROCESS_AREA_NAME_SPACE;
                    i++;
                }
                
                IScmRichClientRestService service = GetScmRichRestService(repository);
                return service.postGetProcessAreas2(parms, 
                    new SubProgressMonitor(monitor, HISTORY_ENTRIES_DEFAULT - 2 * MAX_THREADS_DEFAULT));
            }
            finally
            {
                monitor.Done();
               
            }
        }

        

        /// <summary>
        /// Wraps every component the contributor owns with the contributor as owner and its read
        /// visibility. The visibility is named after the project area or access group it defers to
        /// when a lookup finds that id. Progress runs 10 on entry, 40 for the components, 10 for
        /// each optional lookup, and 10 in finally.
        /// </summary>
        public List<ComponentWorkingCopy> GetComponentsForContributor(ITeamRepository repository,
         Contributor user, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor,
               com.ibm.team.scm.client.resources.ScmClientResources.FETCHING_COMPONENTS,
               HISTORY_ENTRIES_DEFAULT);

            List<ComponentWorkingCopy> compWcs = new List<ComponentWorkingCopy>();
            try
            {
                monitor.Worked(MAX_THREADS_DEFAULT);
                List<ScmComponent> comps = GetComponentsOwnedByContributor(repository,
                    user.ItemId, new SubProgressMonitor(monitor, 40));
                    
                
                List<string> producedInProjectIds = new List<string>();
                List<string> groupContextIds = new List<string>();

                //Find all the referenced ProjectAreas and AccessGroups
                foreach (ScmComponent comp in comps)
                {
                    // Only ScmComponent2 results carry read scope data, so other entries are
                    // skipped in this scan.
                    ScmComponent2 comp2 = comp as ScmComponent2;
                    if (comp2 != null)
                    {
                        string readScope = comp2.ReadScope;
                        ScmHandle readDefersTo = comp2.ReadDefersTo;

                        // Components without a defer-to handle need no name lookup. Ids are
                        // collected once per scope: project area ids for the contributor-owned
                        // project scope, and group context ids for the access group scope.
                        if (readDefersTo != null)
                        {
                            if (readScope.Equals(VisibilityData.CONTRIBUTOR_OWNED_PROJECT_SCOPE) &&
                                !producedInProjectIds.Contains(readDefersTo.ItemId))
                            {
                                producedInProjectIds.Add(readDefersTo.ItemId);
                                // continue skips the access group test for a component just
                                // handled. An already-listed project id falls through to that
                                // test, which fails because the scope differs.
                                continue;
                            }

                            if (readScope.Equals(VisibilityData.ACCESS_GROUP_SCOPE) &&
                                !groupContextIds.Contains(readDefersTo.ItemId))
                            {
                                groupContextIds.Add(readDefersTo.ItemId);
                            }
                        }
                    }
                }

                // Project area names and access group names share one id-to-name map; when an id
                // repeats, the entry added first is kept.
                Dictionary<string, string> idToName = new Dictionary<string, string>();
                
                if (producedInProjectIds.Count > 0)
                {
                    // All project area ids go in one call through GetProjectAreaDetails, which
                    // marks each of them as PROJECT_AREA.
                    ScmProcessAreaResult clientResults = GetProjectAreaDetails(repository, producedInProjectIds,
                        new SubProgressMonitor(monitor, MAX_THREADS_DEFAULT));

                    if (clientResults != null && clientResults.ProcessAreas != null)
                    {
                        if (clientResults.ProcessAreas.Length > 0)
                        {
                            foreach (ScmProcessArea scmPA in clientResults.ProcessAreas)
                            {
                                if (!idToName.ContainsKey(scmPA.ItemId))
                                {
                                    idToName.Add(scmPA.ItemId, scmPA.Name);
                                }
                            }
                        }
                    }
                }

                if (groupContextIds.Count > 0)
                {
                    // All group context ids go in one GetAccessGroups call with no name filter.
                    ScmAccessGroupList clientResults = GetAccessGroups(repository, groupContextIds, null,
                        new SubProgressMonitor(monitor, MAX_THREADS_DEFAULT));
                    if (clientResults != null && clientResults.AccessGroups != null )
                    {
                        if (clientResults.AccessGroups.Length > 0)
                        {
                            foreach (ScmAccessGroup group in clientResults.AccessGroups)
                            {
                                if( !idToName.ContainsKey(group.GroupContextId ))
                                {
                                    idToName.Add(group.GroupContextId, group.Name);
                                }
                            }
                        }
                    }
                }


                //Add each component to a workingCopy
                foreach (ScmComponent comp in comps)
                {
                    // Every component gets the contributor as its owner. This loop reads ReadScope
                    // from the ScmComponent2 cast without a test, so it relies on each component
                    // being an ScmComponent2.
                    ComponentOwnerWorkingCopy componentOwner = new ComponentOwnerWorkingCopy(user.ItemId, user.Name);

                    ScmComponent2 comp2 = comp as ScmComponent2;
                    string visScope = comp2.ReadScope;
                    string visOptName = null;
                    // The visibility starts with the scope and the defer-to item id, if there is
                    // one. A name is added below only when the lookup returned that id.
                    SourceArtifactVisibility sar = new SourceArtifactVisibility(visScope,
                        comp2.ReadDefersTo == null ? null : comp2.ReadDefersTo.ItemId);

                    ScmHandle readDefersTo = comp2.ReadDefersTo;
                    if (readDefersTo != null)
                    {
                        visOptName = readDefersTo.ItemId;
                        // For the project scope, the name goes both on the owner, as its optional
                        // project area name, and on the visibility.
                        if (visScope.Equals(VisibilityData.CONTRIBUTOR_OWNED_PROJECT_SCOPE) )
                        {
                            // Only a project id that came back from the server is given a
                            // name.
                            if(idToName.ContainsKey(visOptName))
                            {
                                componentOwner.OptionalProjectAreaName = idToName[visOptName];
                                sar.OptionalDeferToName = idToName[visOptName];
                            }
                        }
                        else if (visScope.Equals(VisibilityData.ACCESS_GROUP_SCOPE) )
                        {
                            if (idToName.ContainsKey(visOptName))
                            {
                                sar.OptionalDeferToName = idToName[visOptName];
                            }
                        }

                        
                    }
                    ComponentWorkingCopy cwc = new ComponentWorkingCopy(repository, comp.ItemId,
                        comp.Name, sar, componentOwner);
                    compWcs.Add(cwc);
                }
                return compWcs;
            }
            finally
            {
                monitor.Worked(MAX_THREADS_DEFAULT);
                monitor.Done();
            }
        }

        /// <summary>
        /// Gathers the components owned by the project area and by each of its team areas, then
        /// wraps each one with its owning area and visibility. Progress runs 10 on entry, 40 for
        /// the project's components, 40 shared by the team areas, 10 for access groups, and 10 in
        /// finally.
        /// </summary>
        public List<ComponentWorkingCopy> GetComponentsForProjectArea(ITeamRepository repository,
            ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor,
               com.ibm.team.scm.client.resources.ScmClientResources.FETCHING_COMPONENTS,
               HISTORY_ENTRIES_DEFAULT);

            List<ComponentWorkingCopy> compWcs = new List<ComponentWorkingCopy>();
            try
            {
                monitor.Worked(MAX_THREADS_DEFAULT);
                List<ScmComponent> comps = GetComponentsOwnedByProjectArea(repository,
                    projectArea.DTO.ItemId, new SubProgressMonitor(monitor, 40));
    
                Dictionary<string, string> teamAreas = new Dictionary<string, string>();
                List<TeamAreaWorkingCopy> taWcs = projectArea.teamAreas;
                foreach (TeamAreaWorkingCopy ta in taWcs)
                {
                    // Team area ids must be distinct, since Dictionary.Add throws on a repeated
                    // key. The map later supplies the owner name of team-owned components.
                    teamAreas.Add(ta.ItemId, ta.Name);
                }

                SubProgressMonitor taMonitor = new SubProgressMonitor(monitor, 40);
                // The team area monitor begins with the team area count plus one, and each team
                // query takes one tick. For 3 team areas it begins with 4.
                taMonitor.BeginWork(com.ibm.team.scm.client.resources.ScmClientResources.FETCHING_COMPONENTS,
                    taWcs.Count+1);

                foreach (string ownerItemId in teamAreas.Keys)
                {
                    List<ScmComponent> retTeamComps = GetComponentsOwnedByTeamArea(repository, ownerItemId, 
                        new SubProgressMonitor(taMonitor, 1));

                    // Team components are appended after the project's own, so comps holds the
                    // project-owned components first.
                    comps.AddRange(retTeamComps);
                }

                //Collect Access Groups for which we need to find the names
                List<string> groupContextIds = new List<string>();
                Dictionary<string, string> idToName = new Dictionary<string, string>();

                //Find all the referenced AccessGroups
                foreach (ScmComponent comp in comps)
                {
                    ScmComponent2 comp2 = comp as ScmComponent2;
                    if (comp2 != null)
                    {
                        string readScope = comp2.ReadScope;
                        ScmHandle readDefersTo = comp2.ReadDefersTo;
                        if (readDefersTo != null)
                        {
                            // Only access group scopes need a name here; project scopes are not
                            // looked up in this method.
                            if (readScope.Equals(VisibilityData.ACCESS_GROUP_SCOPE) &&
                                !groupContextIds.Contains(readDefersTo.ItemId))
                            {
                                groupContextIds.Add(readDefersTo.ItemId);
                            }
                        }
                    }
                }

                if (groupContextIds.Count > 0)
                {
                    ScmAccessGroupList clientResults = GetAccessGroups(repository, groupContextIds, null,
                        new SubProgressMonitor(monitor, MAX_THREADS_DEFAULT));
                    if (clientResults != null && clientResults.AccessGroups != null)
                    {
                        if (clientResults.AccessGroups.Length > 0)
                        {
                            foreach (ScmAccessGroup group in clientResults.AccessGroups)
                            {
                                if (!idToName.ContainsKey(group.GroupContextId))
                                {
                                    idToName.Add(group.GroupContextId, group.Name);
                                }
                            }
                        }
                    }
                }


                foreach (ScmComponent comp in comps)
                {
                    ComponentOwnerWorkingCopy componentOwner = null;
                    // A component owned by the project area itself gets the project area's name
                    // and type. Any other is taken to belong to one of the team areas, and its
                    // name comes from the map, whose indexer throws for an id not in it.
                    if (comp.Owner.ItemId.Equals(projectArea.DTO.ItemId))
                    {
                        componentOwner = new ComponentOwnerWorkingCopy(comp.Owner.ItemId,
                            projectArea.DTO.Name, PROJECT_AREA);
                    }
                    else
                    {
                        componentOwner = new ComponentOwnerWorkingCopy(comp.Owner.ItemId,
                            teamAreas[comp.Owner.ItemId], TEAM_AREA);
                    }

                    // Every owner, whether team or project, carries the project area's name.
                    componentOwner.OptionalProjectAreaName = projectArea.DTO.Name;

                    string visibilityScope = string.Empty;
                    string visOptDeferToHandle = null;
                    string visOptDeferToName = null;

                    // Unlike the contributor variant, a component that is not an ScmComponent2 is
                    // kept here, with an empty scope and no defer-to data.
                    ScmComponent2 comp2 = comp as ScmComponent2;
                    if (comp2 != null)
                    {
                        visibilityScope = comp2.ReadScope;
                        ScmHandle readDefersTo = comp2.ReadDefersTo;
                        if (readDefersTo != null)
                        {
                            visOptDeferToHandle = readDefersTo.ItemId;
                            if (visibilityScope.Equals(VisibilityData.ACCESS_GROUP_SCOPE))
                            {
                                if (idToName.ContainsKey(visOptDeferToHandle))
                                {
                                    visOptDeferToName = idToName[visOptDeferToHandle];
                                }
                            }
                        }
                    }
                    ComponentWorkingCopy cwc = new ComponentWorkingCopy(repository, comp.ItemId,
                        comp.Name, new SourceArtifactVisibility(visibilityScope,visOptDeferToHandle, visOptDeferToName ), componentOwner);
                    compWcs.Add(cwc);
                }
                return compWcs;
            }
            finally
            {
                monitor.Worked(MAX_THREADS_DEFAULT);
                monitor.Done();
            }
        }


        /// <summary>
        /// Fetches one component's history in a workspace context and returns it as the service
        /// sends it. Progress total is 10: 1, then 8, then 1.
        /// </summary>
        public ScmComponentHistory GetComponentHistory(ITeamRepository repository,
            string workspaceId, string componentId, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor,
                com.ibm.team.scm.client.resources.ScmClientResources.GET_COMPONENT_HISTORY,
                MAX_THREADS_DEFAULT);

            try
            {
                monitor.Worked(1);
                ServiceInterfaceManager manager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
                IScmRichClientRestService service = manager.GetModeledRestServiceInterface<IScmRichClientRestService>();
                ParmsGetComponentHistory parms = new ParmsGetComponentHistory();
                parms.contextItemType = WORKSPACE;
                parms.contextItemNamespace = "com.ibm.team.scm";
                parms.contextItemId = workspaceId;
                parms.componentItemId = componentId;
                // The page size comes from HistoryOptions.EntriesToShow, so HistoryOptions must
                // have been set before this call.
                parms.desiredPageSize = HistoryOptions.EntriesToShow;
                return service.getComponentHistory(parms, new SubProgressMonitor(monitor, 8));
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// Pairs change sets with their history entries and contributor details. It fetches the
        /// change sets for the entries' ids and all distinct authors and adders in one call, then
        /// attaches to each change set its creator, the contributor who added it, and the date
        /// added.
        /// </summary>
        public List<ScmChangeSetWithDetails> GetHistoryDetails(ITeamRepository repository,
            ScmHistoryEntry[] entries, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor,
                com.ibm.team.scm.client.resources.ScmClientResources.FETCHING_CHANGE_SETS,
                MAX_THREADS_DEFAULT);

            try
            {
                Dictionary<string, ScmHistoryEntry> histDictionary = new Dictionary<string, ScmHistoryEntry>();
                foreach (ScmHistoryEntry entry in entries)
                {
                    // Keyed by change set id; a repeated id keeps the last entry, so each change
                    // set is requested once.
                    histDictionary[entry.ChangeSetItemId] = entry;
                }
                // Progress total is 10: 5 for the change sets, 4 for the contributors, and 1 in
                // finally.
                ScmChangeSetList changeSets = GetChangeSets(repository, histDictionary.Keys.ToArray(),
                    new SubProgressMonitor(monitor,5));
                
                List<string> Contributors = new List<string>();
                Dictionary<string, ScmContributor> conDictionary = new Dictionary<string, ScmContributor>();
                // Author ids are collected once each, and a null AuthorId is skipped. The adders
                // from the history entries are added in the next loop.
                foreach (ScmChangeSet set in changeSets.ChangeSets)
                {
                    if (set.AuthorId != null && !Contributors.Contains(set.AuthorId))
                    {
                        Contributors.Add(set.AuthorId);
                    }
                }

                foreach (ScmHistoryEntry entry in histDictionary.Values)
                {
                    if ((entry.AddedById != null && !Contributors.Contains(entry.AddedById)))
                    {
                        Contributors.Add(entry.AddedById);
                    }
                }
                //if there are none, don't make the call to get contributors
                if (Contributors.Count > 0)
                {
                    // One lookup covers both authors and adders. Every id read through
                    // conDictionary below must be among the returned contributors.
                    ScmContributorList contributors = GetUserDetails(repository, Contributors,
                        new SubProgressMonitor(monitor,4));
                    foreach (ScmContributor con in contributors.Contributors)
                    {
                        conDictionary[con.ItemId] = con;
                    }
                }

                List<ScmChangeSetWithDetails> ret = new List<ScmChangeSetWithDetails>();
                foreach (ScmChangeSet cs in changeSets.ChangeSets)
                {
                    ScmChangeSetWithDetails nggCs = new ScmChangeSetWithDetails();
                    nggCs.ScmChangeSet = cs;
                    // The creator and the history entry are read with the dictionary indexer. Each
                    // change set's AuthorId must therefore be a returned contributor, and its
                    // ItemId one of the requested ids.
                    nggCs.Creator = conDictionary[cs.AuthorId];
                    ScmHistoryEntry entry = histDictionary[cs.ItemId];
                    if (entry != null)
                    {
                        if (entry.AddedById != null)
                        {
                            // AddedBy is filled only when the entry records an adder; DateAdded is
                            // copied in either case.
                            nggCs.AddedBy = conDictionary[entry.AddedById];
                        }
                        nggCs.DateAdded = entry.DateAdded;
                    }
                    ret.Add(nggCs);
                }
                return ret;
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }


      
        /// <summary>
        /// Sets the context item type to WORKSPACE.
        /// </summary>
        public ScmItemHistory GetItemHistory(ITeamRepository repository,
            string workspaceId, string componentId, string fileItemId,
            bool fetchVersionableIdentifiers, IProgressMonitor monitor)
        {
            string contextItemType = WORKSPACE;
            return GetItemHistory(repository, workspaceId, componentId, fileItemId,
                fetchVersionableIdentifiers, contextItemType, monitor);
        }

        public ScmItemHistory GetItemHistory(ITeamRepository repository,
            string workspaceId, string componentId, string fileItemId,
            bool fetchVersionableIdentifiers, string contextItemType, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor,
                com.ibm.team.scm.client.resources.ScmClientResources.GET_FILE_HISTORY,
                MAX_THREADS_DEFAULT);

            try
            {
                monitor.Worked(1);
                ServiceInterfaceManager manager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
                IScmRichClientRestService service = manager.GetModeledRestServiceInterface<IScmRichClientRestService>();
                
                
                ParmsGetItemHistory parms = new ParmsGetItemHistory();
                parms.contextItemType = contextItemType;
                parms.contextItemNamespace = "com.ibm.team.scm";
                parms.contextItemId = workspaceId;
                parms.componentItemId = componentId;
                // File options are set only when a file id is given: the versionable is a FileItem
                // in the filesystem namespace, the request asks for the merge graph and state ids,
                // and identifiers are included on request. With a null id, the request names only
                // the context and the component.
                if (fileItemId != null)
                {
                    parms.versionableItemType = "FileItem";
                    parms.versionableItemNamespace = "com.ibm.team.filesystem";
                    parms.versionableItemId = fileItemId;
                    parms.requireMergeGraph = true;
                    parms.includeVersionableStateIds = true;
                    parms.includeVersionableIdentifiers = fetchVersionableIdentifiers;
                }
                // The page size always comes from HistoryOptions, which must be set.
                parms.desiredPageSize = HistoryOptions.EntriesToShow;
                return service.getItemHistory(parms, new SubProgressMonitor(monitor, 8));
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }


        /// <summary>
        /// Like GetItemHistory, but without a context: the request names only the component and,
        /// for a file, the file item. The page size always comes from HistoryOptions.
        /// </summary>
        public ScmItemHistory GetAllInRepositoryItemHistory(ITeamRepository repository,
            string componentId, string fileItemId,
            bool fetchVersionableIdentifiers, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor,
               com.ibm.team.scm.client.resources.ScmClientResources.GET_FILE_HISTORY,
               MAX_THREADS_DEFAULT);

            try
            {
                monitor.Worked(1);
                ServiceInterfaceManager manager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
                IScmRichClientRestService service = manager.GetModeledRestServiceInterface<IScmRichClientRestService>();

                ParmsGetAllInRepositoryItemHistory parms = new ParmsGetAllInRepositoryItemHistory();
                parms.componentItemId = componentId;

                if (fileItemId != null)
                {
                    parms.versionableItemType = "FileItem";
                    parms.versionableItemNamespace = "com.ibm.team.filesystem";
                    parms.versionableItemId = fileItemId;
                    parms.requireMergeGraph = true;
                    parms.includeVersionableStateIds = true;
                    // The undone-changes option is sent only on the file path.
                    parms.showUndoneChanges = HistoryOptions.ShowUndoneChanges;
                    parms.includeVersionableIdentifiers = fetchVersionableIdentifiers;
                }
                parms.desiredPageSize = HistoryOptions.EntriesToShow;
                return service.getAllInRepositoryItemHistory(parms, new SubProgressMonitor(monitor, 8));
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// Does not call BeginWork. It reports work straight onto the monitor it is given, gives 8
        /// ticks to the service call, and calls Done on that same monitor in finally.
        /// </summary>
        public ScmIntermediateHistory GetChangeSetHistory(ITeamRepository repository, string changeSetItemId, 
            string versionableItemId, string versionableItemNamespace, string versionableType,
            bool includeVersionIdentifiers, IProgressMonitor monitor)
        {
            monitor.Worked(1);
            try
            {
                ServiceInterfaceManager manager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
                IScmRichClientRestService service = manager.GetModeledRestServiceInterface<IScmRichClientRestService>();
                ParmsGetIntermediateHistory parmsGetIntermediateHistory = new ParmsGetIntermediateHistory()
                {
                    changeSetItemId = changeSetItemId,
                    versionableItemId = versionableItemId,
                    versionableItemNamespace = versionableItemNamespace,
                    versionableItemType = versionableType,
                    includeVersionableIdentifiers = includeVersionIdentifiers
                };

                return service.getChangeSetHistory(parmsGetIntermediateHistory, new SubProgressMonitor(monitor, 8));
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        // Retrieves a dictionary of change set item id mapped to the list of OSLC links for that change set
        // for the given list of change set ids.
        public IDictionary<string, ScmOslcLink[]> GetOSLCLinks(ITeamRepository repository,
            string progressMessage, string[] changeSetIDs, string repositoryURL,
            IProgressMonitor monitor)
        {
            // Fetches the change sets, which GetChangeSets requests with OSLC links, and maps each
            // change set id to its links. Progress total is 20: 10 for the fetch and 10 after it.
            Dictionary<string, ScmOslcLink[]> oslcDictionary = new Dictionary<string, ScmOslcLink[]>();
            monitor = ProgressMonitorUtil.BeginWork(monitor, progressMessage, 2 * MAX_THREADS_DEFAULT);
            try
            {
                ScmChangeSetList changeSetList = GetChangeSets(repository, changeSetIDs, 
                    new SubProgressMonitor(monitor, MAX_THREADS_DEFAULT));
                if (changeSetList != null && changeSetList.ChangeSets != null)
                {
                    foreach (ScmChangeSet changeSet in changeSetList.ChangeSets)
                    {
                        // Change sets without links are left out, and a repeated id keeps its
                        // first links.
                        if (changeSet.OslcLinks != null && !oslcDictionary.ContainsKey(changeSet.ItemId))
                        {
                            oslcDictionary.Add(changeSet.ItemId, changeSet.OslcLinks);
                        }
                    }
                }
                // Reported only on success. On an exception, the finally block still calls Done
                // before the exception leaves the method.
                monitor.Worked(MAX_THREADS_DEFAULT);
            }
            finally
            {
                monitor.Done();
            }
            return oslcDictionary;
        }

        /// <summary>
        /// Returns the workspace's baseline sets from the plain service as an array. Progress total
        /// is 10: 1, then 8, then 1.
        /// </summary>
        public BaselineSet[] GetBaselines(ITeamRepository repository,
            string workspaceId, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor,
                com.ibm.team.scm.client.resources.ScmClientResources.GETTING_BASELINES,
                MAX_THREADS_DEFAULT);

            try
            {
                monitor.Worked(1);
                IScmRestService service = GetScmRestService(repository);
                ParmsGetBaselineSets parms = new ParmsGetBaselineSets();
                parms.workspaceItemId = workspaceId;
                return service.getBaselineSets(parms, new SubProgressMonitor(monitor, 8));
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }



        /// <summary>
        /// Retrieves the ScmConsolidatedChangesReport object for a string array of changeset IDs.
        /// </summary>
        /// <param name="repository">ITeamRepository object for the RTC Server connection.</param>
        /// <param name="changeSetIds">String array of __ScmChangeSet__ IDs.</param>
        /// <param name="nextPageDescriptor">Current paging descriptor for the report.</param>
        /// <param name="monitor">An __IProgressMonitor__ object.</param>
        /// <returns>Returns a ScmConsolidatedChangesReport object with 'Added', 'Deleted', 'Moved', 'NextPageDescriptor', 
        /// 'TotalResultSize' and 'Updated' fields of the report. To get the detailed information of the consolidated change 
        /// report, call GetConsolidatedParentPaths() with the paths gathered from the 'Added', 'Deleted' and 'Moved' fields.</returns>
        public ScmConsolidatedChangesReport GetConsolidatedChangesReport(ITeamRepository repository,
            string[] changeSetIds, int nextPageDescriptor, IProgressMonitor monitor)
        {
            // Invalid input: Required Arguments are: repository, changeSetIds, nextPageDescriptor
            if (repository == null || changeSetIds == null || changeSetIds.Length <= 0 || nextPageDescriptor < 0)
            {
                // Invalid input is logged and answered with null rather than an exception, before
                // the monitor is begun.
                RTCTrace.Msg(TraceLevel.Error,
                    "ScmClient.GetConsolidatedChangesReport(): Invalid input");
                return null;
            }

            // Progress total is 20: 5 on entry and 10 for the service call, and Done completes the
            // rest.
            monitor = ProgressMonitorUtil.BeginWork(monitor,
            com.ibm.team.scm.client.resources.ScmClientResources.GETTING_CONSOLIDATED_CHANGES,
                20);

            ScmConsolidatedChangesReport consolidatedChangesReport = null;
            try
            {
                monitor.Worked(5);

                // Fetch the service
                IScmRichClientRestService service = GetScmRichRestService(repository);
                // If the service cannot be resolved, this is logged and null is returned; the
                // finally block still calls Done.
                if (service == null)
                {
                    RTCTrace.Msg(TraceLevel.Error,
                        "ScmClient.GetConsolidatedChangeSetReport(): Error getting ScmRichClientService");
                    return null;
                }

                ParmsGetConsolidatedChanges parms = new ParmsGetConsolidatedChanges()
                {
                    changeSetIds = changeSetIds,
                    nextPageDescriptor = nextPageDescriptor
                };

                // Make the service call
                consolidatedChangesReport = service.postGetConsolidatedChanges(parms,
                                            new SubProgressMonitor(monitor, MAX_THREADS_DEFAULT));
            }
            catch (Exception e)
            {
                // Service failures are logged with the exception and then rethrown to the caller
                // after the finally block calls Done.
                consolidatedChangesReport = null;
                RTCTrace.Msg(TraceLevel.Error,
                    "ScmClient.GetConsolidateChangeSetsReport(): Error while getting consolidated changes; Re-Throwing...");
                RTCTrace.Exception(e);
                throw e;
            }
            finally
            {
                monitor.Done();
            }

            return consolidatedChangesReport;
        }

        /// <summary>
        /// Retrieves the ScmConsolidatedChangeSetsPathReport object for consolidated changes report returned 
        /// from GetConsolidatedChangesReport() 
        /// </summary>
        /// <param name="repository">ITeamRepository object for the RTC Server connection.</param>
        /// <param name="changeSetIds">String array of __ScmChangeSet__ IDs.</param>
        /// <param name="parentIds">String array of parent IDs of type FolderItem.</param>
        /// <param name="changedParentIds">String array of the 'Added', 'Deleted'/'Moved' paths gathered from the 
        /// 'ScmConsolidatedChangesReport' object from repeatedly calling GetConsolidatedChangesReport()</param>
        /// <param name="contextItemId">Context Item Id associated with the changesets.</param>
        /// <param name="monitor">An __IProgressMonitor__ object.</param>
        /// <param name="contextIdType">Context type associated with the contextItemId parameter.</param>
        /// <returns>Returns a ScmConsolidatedChangeSetsPathReport object containing detailed changeset and path informations. 
        /// Use the 'PathChanges' list to find out specific changed entry by comparing entry IDs from the consolidated report.</returns>
        public ScmConsolidatedChangeSetsPathReport GetConsolidatedParentPaths(ITeamRepository repository,
            string[] changeSetIds, string[] parentIds, string[] changedParentIds, 
            string contextItemId, IProgressMonitor monitor, string contextIdType)
        {
            // Invalid input: Required arguments: repository, changeSetIds, parentIds, changedParentIds
            if (repository == null || changeSetIds == null || changeSetIds.Length <= 0 ||
                parentIds == null || changedParentIds == null)
            {
                // Missing ids or repository are logged and answered with null before the monitor
                // is begun. contextItemId and contextIdType may be null.
                RTCTrace.Msg(TraceLevel.Error,
                    "ScmClient.GetConsolidatedParentPaths(): Invalid input");
                return null;
            }

            // Same progress split as GetConsolidatedChangesReport: 20 in total, 5 on entry and 10
            // for the call.
            monitor = ProgressMonitorUtil.BeginWork(monitor,
            com.ibm.team.scm.client.resources.ScmClientResources.GETTING_CONSOLIDATED_CHANGES,
                20);

            ScmConsolidatedChangeSetsPathReport consolidatedPathReport = null;
            try
            {
                monitor.Worked(5);

                // Fetch the service
                IScmRichClientRestService service = GetScmRichRestService(repository);
                if (service == null)
                {
                    RTCTrace.Msg(TraceLevel.Error,
                        "ScmClient.GetConsolidatedParentPaths(): Error getting ScmRichClientService");
                    return null;
                }

                // Convert contextIdType to a valid context id type. 
                // When contextIdType == null, set this to a default type (i.e. Workspace)
                if (contextIdType == null)
                    contextIdType = ScmClient.WORKSPACE;
                else
                    contextIdType = com.ibm.team.scm.common.ScmCommonConstants.MapContextTypeId(contextIdType);

                // The context namespace is fixed to the scm one, and the three id arrays are sent
                // as given.
                ParmsConsolidatedParentPaths parms = new ParmsConsolidatedParentPaths()
                {
                    contextItemNamespace = "com.ibm.team.scm",
                    contextItemType = contextIdType,
                    contextItemId = contextItemId,
                    changeSetIds = changeSetIds,
                    parentIds = parentIds,
                    changedParentIds = changedParentIds
                };

                // Make the service call
                consolidatedPathReport = service.postGetConsolidatedParentPaths(parms,
                                            new SubProgressMonitor(monitor, MAX_THREADS_DEFAULT));
            }
            catch (Exception e)
            {
                consolidatedPathReport = null;
                RTCTrace.Msg(TraceLevel.Error,
                    "ScmClient.GetConsolidateParentPaths(): Error while getting consolidated parent paths; Re-Throwing...");
                RTCTrace.Exception(e);
                throw e;
            }
            finally
            {
                monitor.Done();
            }

            return consolidatedPathReport;
        }


        /// <summary>
        /// Fetches change sets in batches of 100 ids and merges them into one list in batch order.
        /// Each request asks for OSLC links and reasons and keeps the changes.
        /// </summary>
        public ScmChangeSetList GetChangeSets(ITeamRepository repository, 
            string[] changeSetIds, IProgressMonitor monitor)
        {
           
            monitor = ProgressMonitorUtil.BeginWork(monitor,
                 com.ibm.team.scm.client.resources.ScmClientResources.FETCHING_CHANGE_SETS,
                 HISTORY_ENTRIES_DEFAULT);

            try
            {
                ServiceInterfaceManager manager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
                IScmRichClientRestService service = manager.GetModeledRestServiceInterface<IScmRichClientRestService>();
                int maxBatchSize = HISTORY_ENTRIES_DEFAULT;
                int totalSize = changeSetIds.Length;
                List<ScmChangeSet> bigResult = new List<ScmChangeSet>();
                int leftOver = totalSize;
                // An empty id array skips the loop and returns an empty ChangeSets array; a null
                // array throws when its Length is read.
                bool complete = totalSize == 0;
                int next = 0;
                while (!complete)
                {
                    // For 250 ids the batches are 100, 100 and 50, and leftOver goes from 150 to
                    // 50 to 0.
                    int thisBatchSize = leftOver;
                    if(leftOver > maxBatchSize)
                    {
                        thisBatchSize = maxBatchSize;
                        leftOver -= maxBatchSize;
                    }
                    else
                    {
                        leftOver = 0;
                    }
                    string[] ids = new string[thisBatchSize];
                    System.Array.Copy(changeSetIds, next, ids, 0, thisBatchSize);
                    
                    // A new parms object for each batch, so batches share nothing but the fixed
                    // flags.
                    ParmsGetChangeSets parms = new ParmsGetChangeSets()
                    {
                        changeSetItemIds = ids,
                        includeOslcLinks = true,
                        includeReasons = true,
                        excludeChanges = false
                    };
                    
                    // The batch's share of the 100-tick total, as a percentage rounded to two
                    // decimals of the fraction. For 250 ids that is 40, 40 and 20, which sums to
                    // the total; for 300 ids each batch gets 33, or 99 in all.
                    int percent = Convert.ToInt32(Math.Round((double)thisBatchSize / (double)totalSize, 2) * 100);
                    ScmChangeSetList results = service.getChangeSets(parms, new SubProgressMonitor(monitor, percent));
                    // Missing responses are skipped, so the merged list may hold fewer change sets
                    // than ids were sent.
                    if (results != null && results.ChangeSets != null)
                    {
                        bigResult.AddRange(results.ChangeSets);
                    }
                    next = next + thisBatchSize;

                    if (leftOver <=0 )
                    {
                        complete = true;
                    }
                }

                // Only ChangeSets is filled in the merged result, so other fields of the batch
                // responses are not kept.
                ScmChangeSetList bigResultDTO = new ScmChangeSetList();
                bigResultDTO.ChangeSets = bigResult.ToArray();
                return bigResultDTO;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Retrieves the ScmGapFillingChangeSetsReportList object for provided input arguments.
        /// </summary>
        /// <param name="repository">ITeamRepository object for the RTC Server connection.</param>
        /// <param name="workspaceItemId">Workspace ID of where to auto load the missing change sets.</param>
        /// <param name="changeSetIds">String array to the change set IDs used to compute 
        /// the change sets that fill the gap.</param>
        /// <param name="monitor">An __IProgressMonitor__ object.</param>
        /// <returns>Returns a ScmGapFillingChangeSetsReportList object for the missing change sets.</returns>
        public ScmGapFillingChangeSetsReportList GetChangeSetsFillingGap(ITeamRepository repository,
            string workspaceItemId, string[] changeSetIds, IProgressMonitor monitor)
        {
            // Invalid input: Required arguments are repository, workspaceItemId and changeSetIds
            if (repository == null || workspaceItemId == null ||
                changeSetIds == null || changeSetIds.Length <= 0)
            {
                // A missing repository, workspace id or change set id list is logged and answered
                // with null before the monitor is begun.
                RTCTrace.Msg(TraceLevel.Error,
                    "ScmClient.GetChangeSetsFillingGap(): Invalid input");
                return null;
            }
            
            // The monitor's whole total of 100 goes to the single service call.
            monitor = ProgressMonitorUtil.BeginWork(monitor,
                 com.ibm.team.scm.client.resources.ScmClientResources.FETCHING_CHANGE_SETS_FILLING_GAP,
                 HISTORY_ENTRIES_DEFAULT);

            ScmGapFillingChangeSetsReportList wrapper = null;
            try
            {
                // Fetch the service
                IScmRichClientRestService service = GetScmRichRestService(repository);
                if (service == null)
                {
                    RTCTrace.Msg(TraceLevel.Error,
                        "ScmClient.GetChangeSetsFillingGap(): Error getting ScmRichClientService");
                    return null;
                }

                ParmsFillGapChangeSets parms = new ParmsFillGapChangeSets();
                parms.workspaceItemId = workspaceItemId;
                parms.changeSetItemIds = changeSetIds;

                // Make the service call
                wrapper = service.getChangeSetsFillingGap(parms, 
                    new SubProgressMonitor(monitor, HISTORY_ENTRIES_DEFAULT));
            }
            catch (Exception e)
            {
                // Errors are logged with the exception and rethrown; the finally block completes
                // the monitor either way.
                wrapper = null;
                RTCTrace.Msg(TraceLevel.Error,
                    "ScmClient.GetChangeSetsFillingGap(): Error while getting change sets filling the gap; Re-Throwing...");
                RTCTrace.Exception(e);
                throw e;
            }
            finally
            {
                monitor.Done();
            }
            
            return wrapper;
        }

        /// <summary>
        /// Retrieves the ScmServerInfo from the server.
        /// </summary>
        /// <param name="repository">The repository to retrieve the info from.</param>
        /// <param name="monitor">The progress monitor.</param>
        /// <returns>A serverinfo dto</returns>
        public ScmServerInfo GetScmServerInformation(ITeamRepository repository, IProgressMonitor monitor)
        {
            // Progress total is 10: 1, then 8 for the call, then 1.
            monitor = ProgressMonitorUtil.BeginWork(monitor,
                 com.ibm.team.scm.client.resources.ScmClientResources.FetchingServerInfo,
                 MAX_THREADS_DEFAULT);
            try
            {
                monitor.Worked(1);
                IScmRichClientRestService service = GetScmRichRestService(repository);
                return service.getServerInfo(new SubProgressMonitor(monitor, 8));
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// Runs an item query: the items of the query's result type that meet its criteria.
        /// </summary>
        public ScmItemQueryResult RunQuery(ITeamRepository repository, ParmsRunQuery parms, IProgressMonitor monitor)
        {
            IScmRichClientRestService service = GetScmRichRestService(repository);
            return service.postRunQuery(parms, monitor);
        }

        public WorkspaceLocks[] FindLocksInComponent(ITeamRepository repository, string streamId,
            string componentId, IProgressMonitor monitor)
        {
            try
            {
                // BeginWork sits inside the try block, so the finally block reports on the monitor
                // BeginWork returned, and Done still runs if the service lookup throws.
                monitor = ProgressMonitorUtil.BeginWork(monitor,
                                             com.ibm.team.scm.client.resources.ScmClientResources.FetchingLocks,
                                             MAX_THREADS_DEFAULT);


                IScmRestService service = GetScmRestService(repository);
                ParmsLockSearchCriteria parms = new ParmsLockSearchCriteria();
                parms.streamItemIds =  new string[]{streamId};
                // A null componentId sends no component filter, only the stream.
                parms.componentItemIds = componentId == null ? null : new string[] { componentId };
                return service.getFindLocks(parms, new SubProgressMonitor(monitor, 8));
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }  
        
        /// <summary>
        /// Narrows the lock search to one versionable in one stream. Every criterion is sent as a
        /// one-element array, and the component filter is dropped when componentId is null.
        /// </summary>
        public WorkspaceLocks[] FindLockForVersionable(ITeamRepository repository, string streamId, 
            string componentId, string versionableId, string versionableItemType, string versionableItemTypeNamespace, IProgressMonitor monitor)
        {
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor,
                                             com.ibm.team.scm.client.resources.ScmClientResources.FetchingLocks,
                                             MAX_THREADS_DEFAULT);


                IScmRestService service = GetScmRestService(repository);
                ParmsLockSearchCriteria parms = new ParmsLockSearchCriteria();
                parms.streamItemIds = new string[]{streamId};
                parms.componentItemIds = componentId == null ? null : new string[] { componentId };
                // The versionable's id, type and type namespace go in three parallel one-element
                // arrays, so they stay aligned by index.
                parms.versionableItemId = new string[] {versionableId};
                parms.versionableItemType = new string[] { versionableItemType };
                parms.versionableItemTypeNamespace = new string[] { versionableItemTypeNamespace };
                return service.getFindLocks(parms, new SubProgressMonitor(monitor, 8));
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }  


    }
}
