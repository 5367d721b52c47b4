using System;

namespace com.ibm.team.filesystem.client.registry
{

	using com.ibm.team.foundation.core.operationrunner;
	using com.ibm.team.repository.client;
	using com.ibm.team.repository.common;
	using com.ibm.team.scm.client;
	using com.ibm.team.scm.common;

	using System;
	using System.Collections.Generic;
	using System.Diagnostics;

	using RTCTrace = com.ibm.team.RTC.NET.diagnostic.RTCTrace;

/// <summary>
/// <para>MyWorkspacesData contains cached information about the contributor's repositories, 
/// workspaces, components for each workspace (each workspace may have a different set of components),
/// and the components in the contributor's folder for each repository. Info about the folder is kept in
/// a ComponentFolderData object for each repository. The information is loaded on startup (populateCache)
/// and retrieved from the caches by the client's selection methods. Since the Eclipse workbench part's
/// setInput method can get called multiple times, containers are retrieved from the cache, instead of
/// fetched from the server, so the number of server calls is reduced. However, the workspaces may be changed
/// from within Workbench by Add new, Delete, create new stream, and replace. The containers are updated,
/// and the cache is updated, but, also, a refresh of a single repository's cached information is made from
/// the server.</para>
/// <para>There is a similar MyWorkspaces class in the RepositoryClient plugin that caches information about
/// workspaces and repositories for the entire client. That class is used by other clients, not the
/// filesystem configuration client. Its methods are accessed through the TeamPlatform, not the
/// FilesystemClient.</para>
/// <para>This is a single instance cache, since FilesystemClient only makes this information
/// available through its DefaultInstance. That is to avoid two different instances communicating
/// on their own, without going through the workbench part and its container objects.
/// </para>
/// </summary>
internal class MyWorkspacesData
{
	/// <summary>
	/// Each list here is also the value returned by FetchWorkspacesForRepository and
	/// GetWorkspacesForRepository, so callers hold the same list object that AddNewWorkspace and
	/// RemoveWorkspaces change in place.
	/// </summary>
	private Dictionary<string, List<WorkspaceWorkingCopy>> workspaceListByRepository = new Dictionary<string, List<WorkspaceWorkingCopy>>();
	/// <summary>
	/// Keyed by workspace item id, not by repository URI. The lists are cleared and refilled in
	/// place so that a list handed out by GetHierarchicalComponentList keeps seeing later
	/// refreshes.
	/// </summary>
	private Dictionary<string, List<IHierarchicalComponentWorkingCopy>> componentsByWorkspace = new Dictionary<string, List<IHierarchicalComponentWorkingCopy>>();

	/// <summary>
	/// Keyed by repository URI. Entries are created lazily by GetFolderDataForRepository and by the
	/// refresh methods, and they are never replaced once they exist.
	/// </summary>
	private Dictionary<string, ComponentFolderData> folderData = new Dictionary<string, ComponentFolderData>();

	/// <summary>
	/// Guards the two workspace dictionaries only; folderData is read and written outside this
	/// lock. A C# lock is re-entrant, so RemoveWorkspacesForRepository can call
	/// RemoveAllComponentsFromWorkspace while it already holds the lock.
	/// </summary>
	private object instanceLock = new object();

	private ITeamRepositoryClient repositoryClient = TeamPlatform.GetTeamRepositoryClient();
	private ScmClient scmClient = ScmClient.DefaultInstance;



	/// <summary>
	/// InitializeAllRepositories
	/// </summary>
	internal MyWorkspacesData(IProgressMonitor monitor)
	{
		// The repositories are copied into a list first so that repos.Count can size the progress
		// units, one unit for each repository.
		List<ITeamRepository> repos = new List<ITeamRepository>(repositoryClient.GetTeamRepositories());
		monitor = ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.filesystem.client.resources.FilesystemClientResources.FilesystemClient_operation_fetching_workspaces, repos.Count);
		foreach (ITeamRepository repository in repos)
		{
			// Only logged-in repositories get a ComponentFolderData, because building it needs the
			// current contributor. The logged-in branch reports no progress unit, so the monitor
			// may not reach its total before Done.
			if (repository.State == TeamRepositoryState.LOGGED_IN)
			{
				com.ibm.team.repository.Contributor owner = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(repository);
				// Dictionary.Add throws on a duplicate key, so two repositories with the same URI
				// would make this constructor fail.
				folderData.Add(repository.ConnectionInfo.RepositoryURI, new ComponentFolderData(repository, owner));
			}
			else
			{
				monitor.Worked(1);
			}
		}
		ProgressMonitorUtil.Done(monitor);
	}


	/// <summary>
	/// SetAllComponentsForWorkspace
	/// Used when changing a workspace's baseline set after a container has been replaced.
	/// </summary>
	/// <param name="workspace"></param>
	/// <param name="components"></param>
	public void SetAllComponentsForWorkspace(WorkspaceWorkingCopy workspace, List<IHierarchicalComponentWorkingCopy> components)
	{
		lock (instanceLock)
		{
			// Workspaces that were never cached are ignored, so this only replaces an existing
			// tree and never creates one.
			string wsid = workspace.DTO.ItemId;

			List<IHierarchicalComponentWorkingCopy> compTree;
			bool found = componentsByWorkspace.TryGetValue(wsid, out compTree);
			if (found && compTree != null)
			{
				compTree.Clear();
				compTree.AddRange(components);
			}
		}
	}

	/// <summary>
	/// UpdateComponentsInAllWorkspaces
	/// Used when folder components are changed.
	/// </summary>
	/// <param name="compList"></param>
	public void UpdateComponentsInAllWorkspaces(List<ComponentWorkingCopy> compList)
	{
		lock (instanceLock)
		{
			// Repositories whose workspaces have no cached component tree are skipped. Every
			// changed component is applied to every tree that is cached.
			ICollection<string> repos = workspaceListByRepository.Keys;
			foreach (string repos_loopVariable in repos)
			{
				List<WorkspaceWorkingCopy> workspaces = workspaceListByRepository[repos_loopVariable];
				foreach (WorkspaceWorkingCopy workspace in workspaces)
				{
					if (componentsByWorkspace.ContainsKey(workspace.DTO.ItemId))
					{
						List<IHierarchicalComponentWorkingCopy> compTree = componentsByWorkspace[workspace.DTO.ItemId];
						foreach (ComponentWorkingCopy compObj in compList)
						{
							SubcomponentsUtil.UpdateAllAffectedNodesInTree(compTree, compObj);
						}
					}
				} // for each workspace in repository
			} // for each repository in hash map
		} // lock
	}

	/// <summary>
	/// RefreshComponentsCache
	/// </summary>
	/// <param name="wsObj"></param>
	/// <param name="repository"></param>
	private void RefreshComponentsCacheForWorkspace(WorkspaceWorkingCopy wsObj, ITeamRepository repository, IProgressMonitor thisMonitor)
	{
		// Progress split for 100 units: 10 before the server call, 80 for the server call, and 10
		// in the finally block.
		thisMonitor = ProgressMonitorUtil.BeginWork(thisMonitor, string.Format(com.ibm.team.filesystem.client.resources.FilesystemClientResources.FilesystemClient_operation_fetching_components, wsObj.DTO.Name), 100);
		try
		{
			thisMonitor.Worked(10);

			// The server call runs while the lock is held, so other cache operations wait for the
			// whole fetch to finish.
			lock(instanceLock) {
				string wsid = wsObj.DTO.ItemId;
				// An empty list is created first so the workspace counts as cached even if the
				// fetch below throws. If it throws, the list is left empty.
				if (!componentsByWorkspace.ContainsKey(wsid))
				{
					componentsByWorkspace.Add(wsid, new List<IHierarchicalComponentWorkingCopy>());
				}

				List<IHierarchicalComponentWorkingCopy> compTree;
				bool found = componentsByWorkspace.TryGetValue(wsid, out compTree);
				if (found && compTree != null)
				{
					compTree.Clear(); // reuse the list
					List<filesystem.rest.client.core.ComponentHierarchyDTO> hierarchy;
					List<filesystem.rest.client.core.WorkspaceComponentDTO> wscomps = FilesystemClient.DefaultInstance.GetComponentsWithHierarchyForWorkspace(repository, wsObj.DTO.ItemId, out hierarchy, new SubProgressMonitor(thisMonitor, 80));

					compTree.AddRange(SubcomponentsUtil.CreateComponentHierarchy(repository, wsObj.DTO, wscomps, hierarchy));
				}
			}
		}
		catch (Exception e)
		{
			RTCTrace.Msg(TraceLevel.Warning, e);
			throw;
		}
		finally
		{
			thisMonitor.Worked(10);
			thisMonitor.Done();
		}
	}

	/// <summary>
	/// removeAllComponentsFromWorkspace
	/// </summary>
	/// <param name="wsObj"></param>
	public void RemoveAllComponentsFromWorkspace(WorkspaceWorkingCopy wsObj)
	{
		lock (instanceLock)
		{
			string wsid = wsObj.DTO.ItemId;
			if (componentsByWorkspace.ContainsKey(wsid))
			{
				List<IHierarchicalComponentWorkingCopy> _components = componentsByWorkspace[wsid];
				// The list is cleared before it is removed. This also empties any reference a
				// caller got earlier from GetHierarchicalComponentList or
				// GetComponentHierarchyFromCache.
				_components.Clear(); // reuse this list without freeing memory
				componentsByWorkspace.Remove(wsid);
			}
		}
	}

	/// <summary>
	/// Gets a flat list of all components in the workspace.
	/// Refreshes the cached list only if the list doesn't exist.
	/// </summary>
	/// <param name="wsObj"></param>
	/// <param name="monitor"></param>
	/// <returns></returns>
	public List<ComponentWorkingCopy> GetComponentList(WorkspaceWorkingCopy wsObj, IProgressMonitor monitor)
	{
		return GetComponentList(wsObj, false, monitor);
	}

	/// <summary>
	/// Gets a flat list of all components in the workspace.
	/// Refreshes the cached list if refreshFlag is true or if the list doesn't exist.
	/// </summary>
	/// <param name="wsObj"></param>
	/// <param name="monitor"></param>
	/// <returns></returns>
	public List<ComponentWorkingCopy> GetComponentList(WorkspaceWorkingCopy wsObj, bool refreshFlag, IProgressMonitor monitor) {
		// This check runs outside the lock, so two threads may both decide to refresh. When
		// refreshFlag is false and the workspace is cached, no server call is made.
		if (refreshFlag || !componentsByWorkspace.ContainsKey(wsObj.DTO.ItemId)) {
			RefreshComponentsCacheForWorkspace(wsObj, wsObj.Parent, monitor);
		} else {
			ProgressMonitorUtil.Done(monitor);
		}
		// Returns null only if the workspace is still uncached after the refresh, for example when
		// it was removed at the same time.
		if (componentsByWorkspace.ContainsKey(wsObj.DTO.ItemId)) {
			List<IHierarchicalComponentWorkingCopy> compTree = (List<IHierarchicalComponentWorkingCopy>)(componentsByWorkspace[wsObj.DTO.ItemId]);
			return SubcomponentsUtil.ConvertComponentTreeToFlatList(compTree);
		}
		return null;
	}

	/// <summary>
	/// GetComponentHierarchy
	/// Should not be called. Hierarchies should be stored below the repository for each workspace.
	/// Refreshes and returns hierarchical list of components in a workspace, if refreshFlag is true or the cache wasn't set up yet.
	/// Otherwise, it just returns the cached version.
	/// </summary>
	/// <param name="wsObj"></param>
	/// <param name="refreshFlag"></param>
	/// <param name="monitor"></param>
	/// <returns></returns>
	public List<IHierarchicalComponentWorkingCopy> GetHierarchicalComponentList(WorkspaceWorkingCopy wsObj, bool refreshFlag, IProgressMonitor monitor) {
		if (refreshFlag || !componentsByWorkspace.ContainsKey(wsObj.DTO.ItemId)) {
			RefreshComponentsCacheForWorkspace(wsObj, wsObj.Parent, monitor);
		} else {
			ProgressMonitorUtil.Done(monitor);
		}
		if (componentsByWorkspace.ContainsKey(wsObj.DTO.ItemId)) {
			// Returns the cached list itself, not a copy, so later refreshes and removals change
			// what the caller holds.
			return componentsByWorkspace[wsObj.DTO.ItemId];
		}
		return null;
	}


	/// <summary>
	/// GetCachedComponentList
	/// Gets a flat list of components cached for the workspace.
	/// </summary>
	/// <param name="wsObj"></param>
	/// <returns></returns>
	public List<ComponentWorkingCopy> GetComponentListFromCache(WorkspaceWorkingCopy wsObj)
	{
		string wsid = wsObj.DTO.ItemId;
		// Never goes to the server; a null result means "not loaded yet", which is different from
		// an empty component list.
		if (!componentsByWorkspace.ContainsKey(wsid))
		{
			return null;
		}
		List<IHierarchicalComponentWorkingCopy> compTree = componentsByWorkspace[wsid];
		return SubcomponentsUtil.ConvertComponentTreeToFlatList(compTree);
	}

	/// <summary>
	/// GetCachedHierarchy
	/// Should not be called. Hierarchies should be stored below the repository for each workspace.
	/// </summary>
	/// <param name="wsObj"></param>
	/// <returns>List of IHierarchical components in the workspace or null if the list wasn't found</returns>
	public List<IHierarchicalComponentWorkingCopy> GetComponentHierarchyFromCache(WorkspaceWorkingCopy wsObj)
	{
		string wsid = wsObj.DTO.ItemId;
		if (!componentsByWorkspace.ContainsKey(wsid))
		{
			return null;
		}
		return componentsByWorkspace[wsid];
	}

	/// <summary>
	/// GetWorkspacesForRepository
	/// </summary>
	/// <param name="repository"></param>
	/// <returns></returns>
	public List<WorkspaceWorkingCopy> GetWorkspacesForRepository(ITeamRepository repository, IProgressMonitor monitor)
	{
		// Any cached entry is returned as it is, even an empty list. The server is only queried
		// when there is no entry for this URI.
		if (workspaceListByRepository.ContainsKey(repository.ConnectionInfo.RepositoryURI))
		{
			return workspaceListByRepository[repository.ConnectionInfo.RepositoryURI];
		}
		else
		{
			return FetchWorkspacesForRepository(repository, false, monitor);
		}
	}

	/// <summary>
	/// GetWorkspaceWorkingCopy
	/// </summary>
	/// <param name="repository"></param>
	/// <param name="workspace"></param>
	/// <returns></returns>
	public WorkspaceWorkingCopy GetWorkspaceWorkingCopy(ITeamRepository repository, com.ibm.team.scm.Workspace workspace)
	{
		if (workspaceListByRepository.ContainsKey(repository.ConnectionInfo.RepositoryURI))
		{
			List<WorkspaceWorkingCopy> workspaces = workspaceListByRepository[repository.ConnectionInfo.RepositoryURI];
			foreach (WorkspaceWorkingCopy wsObj in workspaces)
			{
				// Returns the first workspace with a matching item id, or null when the repository
				// or workspace is not cached.
				if ((wsObj.DTO.ItemId).Equals(workspace.ItemId))
				{
					return wsObj;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// GetWorkspaceWorkingCopy
	/// </summary>
	/// <param name="repositoryURI"></param>
	/// <param name="workspaceId"></param>
	/// <returns></returns>
	public WorkspaceWorkingCopy GetWorkspaceWorkingCopy(string repositoryURI, string workspaceId)
	{
		if (workspaceListByRepository.ContainsKey(repositoryURI))
		{
			List<WorkspaceWorkingCopy> workspaces = workspaceListByRepository[repositoryURI];
			foreach (WorkspaceWorkingCopy wsObj in workspaces)
			{
				if ((wsObj.DTO.ItemId).Equals(workspaceId))
				{
					return wsObj;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// RefreshWorkspaces
	/// </summary>
	/// <param name="thisMonitor"></param>
	/// <returns></returns>
	public List<WorkspaceWorkingCopy> RefreshWorkspaces(IProgressMonitor thisMonitor)
	{
		List<ITeamRepository> repos = new List<ITeamRepository>(repositoryClient.GetTeamRepositories());
		// Progress total is one unit per repository plus 10: 5 at the start and 5 in the finally
		// block.
		thisMonitor = ProgressMonitorUtil.BeginWork(thisMonitor, com.ibm.team.filesystem.client.resources.FilesystemClientResources.FilesystemClient_operation_refreshing_workspaces, repos.Count + 10);
		try
		{
			thisMonitor.Worked(5);

			List<WorkspaceWorkingCopy> wsList = new List<WorkspaceWorkingCopy>();
			if (repos.Count != 0)
			{
				foreach (ITeamRepository repository in repos)
				{
					if (repository.State == TeamRepositoryState.LOGGED_IN)
					{
						com.ibm.team.repository.Contributor owner = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(repository);
						// Folder data is kept when it already exists, so a workspace refresh does
						// not reset a repository's folder cache.
						if (!folderData.ContainsKey(repository.ConnectionInfo.RepositoryURI))
						{
							folderData.Add(repository.ConnectionInfo.RepositoryURI, new ComponentFolderData(repository, owner));
						}
						// Only the workspaces are fetched here, not their components, because
						// fetchChildren is false. Those trees load lazily through
						// GetComponentList.
						wsList.AddRange(FetchWorkspacesForRepository(repository, false, new SubProgressMonitor(thisMonitor, 1)));
					}
					else
					{
						thisMonitor.Worked(1);
					}
				}
			}
			return wsList;
		}
		finally
		{
			thisMonitor.Worked(5);
			thisMonitor.Done();
		}
	}

	/// <summary>
	/// Wrapper for FetchWorkspacesForRepository
	/// </summary>
	/// <param name="repository"></param>
	/// <param name="thisMonitor"></param>
	/// <returns></returns>
	public List<WorkspaceWorkingCopy> RefreshWorkspacesForRepository(ITeamRepository repository, IProgressMonitor thisMonitor)
	{
		thisMonitor = ProgressMonitorUtil.BeginWork(thisMonitor, com.ibm.team.filesystem.client.resources.FilesystemClientResources.FilesystemClient_operation_refreshing_workspaces, 10);
		try
		{
			thisMonitor.Worked(5);
			List<WorkspaceWorkingCopy> wsList = new List<WorkspaceWorkingCopy>();
			if (repository.State == TeamRepositoryState.LOGGED_IN)
			{
				com.ibm.team.repository.Contributor owner = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(repository);
				if (!folderData.ContainsKey(repository.ConnectionInfo.RepositoryURI))
					{
						folderData.Add(repository.ConnectionInfo.RepositoryURI, new ComponentFolderData(repository, owner));
					}
				// This sub-monitor takes 8 units of a total of 10, and 5 + 8 + 5 goes past that
				// total.
				wsList.AddRange(FetchWorkspacesForRepository(repository, false, new SubProgressMonitor(thisMonitor, 8)));
			}
			else
			{
				thisMonitor.Worked(1);
			}
			return wsList;
		}
		finally
		{
			thisMonitor.Worked(5);
			thisMonitor.Done();
		}
	}

	/// <summary>
	/// refreshComponentsForWorkspace
	/// </summary>
	/// <param name="workspace"></param>
	/// <param name="thisMonitor"></param>
	public void RefreshComponentsForWorkspace(WorkspaceWorkingCopy workspace, IProgressMonitor thisMonitor)
	{
		thisMonitor = ProgressMonitorUtil.BeginWork(thisMonitor, com.ibm.team.filesystem.client.resources.FilesystemClientResources.FilesystemClient_operation_refreshing_workspace, 100);
		try
		{
			thisMonitor.Worked(10);
			// The cached list is cleared and refilled in place, so callers holding it see the
			// refreshed components.
			RefreshComponentsCacheForWorkspace(workspace, workspace.Parent, new SubProgressMonitor(thisMonitor, 80));
		}
		finally
		{
			thisMonitor.Worked(10);
			thisMonitor.Done();
		}
	}

	/// <summary>
	/// RefreshWorkspace
	/// </summary>
	/// <param name="repository"></param>
	/// <param name="workspaceId"></param>
	/// <param name="monitor"></param>
	/// <returns></returns>
	public WorkspaceWorkingCopy RefreshWorkspace(ITeamRepository repository, string workspaceId, IProgressMonitor monitor)
	{
		monitor = ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.filesystem.client.resources.FilesystemClientResources.FilesystemClient_operation_fetching_workspaces, 100);
		monitor.Worked(10);
		try
		{
			// This sub-monitor takes 95 units after 10 were already reported, so the total goes
			// past 100.
			WorkspaceWorkingCopy wsoReturned = FilesystemClient.DefaultInstance.GetWorkspace(repository, workspaceId, true, new SubProgressMonitor(monitor, 95));
			// UpdateWorkspace needs the workspace to be cached already; otherwise it gets null and
			// throws when it sets DTO.
			WorkspaceWorkingCopy wsObj = UpdateWorkspace(wsoReturned);
			return wsObj;
		}
		finally
		{
			monitor.Done();
		}

	}

	/// <summary>
	/// fetchWorkspacesForRepository
	/// Queries the server for the workspaces (and optionally their components).
	/// </summary>
	/// <param name="repository"></param>
	/// <param name="fetchChildren">True if the components of each workspace should be fetched too.</param>
	/// <param name="thisMonitor"></param>
	/// <returns>A list of workspaces from the repository.</returns>
	public List<WorkspaceWorkingCopy> FetchWorkspacesForRepository(ITeamRepository repository, bool fetchChildren, IProgressMonitor thisMonitor)
	{
		thisMonitor = ProgressMonitorUtil.BeginWork(thisMonitor, com.ibm.team.filesystem.client.resources.FilesystemClientResources.FilesystemClient_operation_fetching_workspaces, 100);

		// The old entry and the component trees of all its workspaces are removed before the
		// server call. If the fetch then throws, the repository stays uncached until the next
		// fetch.
		RemoveWorkspacesForRepository(repository);

		thisMonitor.Worked(10);

		List<WorkspaceWorkingCopy> wsList = new List<WorkspaceWorkingCopy>();
		try
		{
			wsList = FilesystemClient.DefaultInstance.GetCurrentContributorWorkspaces(repository, new SubProgressMonitor(thisMonitor, 50));
			thisMonitor.Subtask = com.ibm.team.filesystem.client.resources.FilesystemClientResources.FilesystemClient_operation_fetching_components;
			SubProgressMonitor compMonitor = new SubProgressMonitor(thisMonitor, 30);
			// An empty result skips the component step, so its 30 units are never reported.
			if (wsList.Count != 0)
			{
				compMonitor.BeginWork(string.Empty, wsList.Count);
				foreach (WorkspaceWorkingCopy workspace in wsList)
				{
					if (fetchChildren)
					{
						RefreshComponentsCacheForWorkspace(workspace, repository, new SubProgressMonitor(compMonitor, 1));
					}
				}
				compMonitor.Done();
			}

			lock(instanceLock) {
				// The key is removed and added again because another thread may have stored an
				// entry for this URI during the unlocked server call.
				if (workspaceListByRepository.ContainsKey(repository.ConnectionInfo.RepositoryURI))
				{
					workspaceListByRepository.Remove(repository.ConnectionInfo.RepositoryURI);
				}
				workspaceListByRepository.Add(repository.ConnectionInfo.RepositoryURI, wsList);
			}
			return wsList;
		}
		catch (Exception e)
		{
			RTCTrace.Msg(TraceLevel.Warning, e.ToString());
			throw;
		}
		finally
		{
			thisMonitor.Worked(10);
			thisMonitor.Done();
		}
	}

	/// <summary>
	/// removeWorkspacesForRepository
	/// </summary>
	/// <param name="repository"></param>
	/// <returns></returns>
	public List<WorkspaceWorkingCopy> RemoveWorkspacesForRepository(ITeamRepository repository)
	{
		// Returns the removed list, or a new empty list when the repository had no entry.
		List<WorkspaceWorkingCopy> wsList = new List<WorkspaceWorkingCopy>();
		// The key check runs outside the lock.
		if (workspaceListByRepository.ContainsKey(repository.ConnectionInfo.RepositoryURI))
		{
			wsList = workspaceListByRepository[repository.ConnectionInfo.RepositoryURI];
			try {
				lock (instanceLock) {
					foreach (WorkspaceWorkingCopy workspace in wsList)
					{
						RemoveAllComponentsFromWorkspace(workspace);
					}
					workspaceListByRepository.Remove(repository.ConnectionInfo.RepositoryURI);
				}
			}
			catch (com.ibm.team.repository.TeamRepositoryException te)
			{
				RTCTrace.Msg(TraceLevel.Warning, te.ToString());
			}
		}
		return wsList;
	}

	/// <summary>
	/// Helper for RemoveWorkspaces to remove a workspace from a list of workspaces
	/// </summary>
	/// <param name="wsList"></param>
	/// <param name="workspace"></param>
	private void RemoveWorkspace(List<WorkspaceWorkingCopy> wsList, WorkspaceWorkingCopy workspace) {
		WorkspaceWorkingCopy wsObj = null;
		foreach (WorkspaceWorkingCopy wsObj_loopVariable in wsList)
		{
			// Matches by item id, not by reference, because the caller's working copy may be a
			// different instance from the cached one.
			if ((wsObj_loopVariable.DTO.ItemId).Equals(workspace.DTO.ItemId))
			{
				wsObj = wsObj_loopVariable;
				break;
			}
		}
		if (wsObj != null)
		{
			wsList.Remove(wsObj);
		}
	}

	/// <summary>
	/// RemoveWorkspaces
	/// </summary>
	/// <param name="workspaces"></param>
	public void RemoveWorkspaces(List<WorkspaceWorkingCopy> workspaces)
	{

		try {
			// The lock is taken once per workspace, so other threads can run between removals.
			foreach (WorkspaceWorkingCopy workspace in workspaces)
			{
				lock (instanceLock) {
					RemoveAllComponentsFromWorkspace(workspace);
					// A workspace's component tree is removed even when its repository has no
					// cached workspace list.
					if (workspaceListByRepository.ContainsKey(workspace.Parent.ConnectionInfo.RepositoryURI))
					{
						List<WorkspaceWorkingCopy> wsList = workspaceListByRepository[workspace.Parent.ConnectionInfo.RepositoryURI];
						RemoveWorkspace(wsList, workspace);
					}
				}
			}
		}
		catch (com.ibm.team.repository.TeamRepositoryException te)
		{
			RTCTrace.Msg(TraceLevel.Warning, te.ToString());
		}
	}

	/// <summary>
	/// RemoveWorkspaces
	/// </summary>
	/// <param name="workspace"></param>
	public void RemoveWorkspace(WorkspaceWorkingCopy workspace)
	{
		List<WorkspaceWorkingCopy> wsList = new List<WorkspaceWorkingCopy>();
		wsList.Add(workspace);
		RemoveWorkspaces(wsList);
	}

	/// <summary>
	/// addNewWorkspace
	/// </summary>
	/// <param name="workspace"></param>
	public void AddNewWorkspace(WorkspaceWorkingCopy workspace)
	{
		List<WorkspaceWorkingCopy> wsList;
		lock (instanceLock)
		{
			// A new repository gets a new list that is added as its entry. Duplicate workspaces
			// are not checked for.
			wsList = new List<WorkspaceWorkingCopy>();
			if (workspaceListByRepository.ContainsKey(workspace.Parent.ConnectionInfo.RepositoryURI))
			{
				wsList = workspaceListByRepository[workspace.Parent.ConnectionInfo.RepositoryURI];
			}
			else
			{
				workspaceListByRepository.Add(workspace.Parent.ConnectionInfo.RepositoryURI, wsList);
			}
			wsList.Add(workspace);
		}
	}

	public WorkspaceWorkingCopy UpdateWorkspace(WorkspaceWorkingCopy workspace)
	{
		// Looks up the cached copy by item id and changes it in place, so every holder of that
		// copy sees the new DTO and visibility.
		WorkspaceWorkingCopy wsObj = GetWorkspaceWorkingCopy(workspace.Parent, workspace.DTO);
		wsObj.DTO = workspace.DTO;
		wsObj.WorkspaceVisibility = workspace.WorkspaceVisibility;
		return wsObj;
	}

	internal List<WorkspaceWorkingCopy> GetWorkspaceList()
	{
		// Builds a new list on each call, but the workspace objects in it are the cached
		// instances.
		List<WorkspaceWorkingCopy> wsList = new List<WorkspaceWorkingCopy>();
		ICollection<string> repos = workspaceListByRepository.Keys;
		foreach (string repos_loopVariable in repos)
		{
			List<WorkspaceWorkingCopy> workspaces = workspaceListByRepository[repos_loopVariable];
			wsList.AddRange(workspaces);
		}
		return wsList;
	}

	internal List<ComponentWorkingCopy> GetComponentsForFolder(ITeamRepository repository, IProgressMonitor monitor)
	{
		monitor = ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.filesystem.client.resources.FilesystemClientResources.FilesystemClient_operation_fetching_components, 100);
		monitor.Worked(10);
		try
		{
			if (repository.State == TeamRepositoryState.LOGGED_IN)
			{
				ComponentFolderData folderDataObj = GetFolderDataForRepository(repository);
				return folderDataObj.GetComponents(new SubProgressMonitor(monitor, 80));
			}
			return new List<ComponentWorkingCopy>();
		}
		finally
		{
			monitor.Done();
		}
	}

	internal List<ComponentWorkingCopy> GetComponentsForFolder(ITeamRepository repository, bool refreshFlag, IProgressMonitor monitor)
	{
		monitor = ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.filesystem.client.resources.FilesystemClientResources.FilesystemClient_operation_fetching_components, 100);
		monitor.Worked(10);
		try
		{
			if (repository.State == TeamRepositoryState.LOGGED_IN)
			{
				ComponentFolderData folderDataObj = GetFolderDataForRepository(repository);
				return folderDataObj.GetComponents(refreshFlag, new SubProgressMonitor(monitor, 80));
			}
			return new List<ComponentWorkingCopy>();
		}
		finally
		{
			monitor.Done();
		}
	}

	/// <summary>
	/// Creates folder data on demand; callers check that the repository is logged in first, because
	/// this needs the current contributor.
	/// </summary>
	private ComponentFolderData GetFolderDataForRepository(ITeamRepository repository)
	{
		ComponentFolderData folderDataObj;
		if (!folderData.ContainsKey(repository.ConnectionInfo.RepositoryURI))
		{
			com.ibm.team.repository.Contributor owner = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(repository);
			folderDataObj = new ComponentFolderData(repository, owner);
			folderData.Add(repository.ConnectionInfo.RepositoryURI, folderDataObj);
		}
		return (ComponentFolderData)folderData[repository.ConnectionInfo.RepositoryURI];
	}

	public void RemoveFolderDataForRepository(ITeamRepository repository)
	{
		if (folderData.ContainsKey(repository.ConnectionInfo.RepositoryURI))
		{
			folderData.Remove(repository.ConnectionInfo.RepositoryURI);
		}
	}

	internal void RemoveComponentsFromFolder(ITeamRepository repository, List<ComponentWorkingCopy> comps)
	{
		if (repository.State == TeamRepositoryState.LOGGED_IN)
		{
			ComponentFolderData folderDataObj = GetFolderDataForRepository(repository);
			if (folderDataObj != null)
			{
				foreach (ComponentWorkingCopy comp in comps)
				{
					folderDataObj.RemoveComponent(comp);
				}
			}
		}
	}

	internal void AddComponentsToFolder(ITeamRepository repository, List<ComponentWorkingCopy> comps)
	{
		if (repository.State == TeamRepositoryState.LOGGED_IN)
		{
			ComponentFolderData folderDataObj = GetFolderDataForRepository(repository);
			if (folderDataObj != null)
			{
				foreach (ComponentWorkingCopy comp in comps)
				{
					if (!folderDataObj.Contains(comp))
					{
						folderDataObj.AddComponent(comp);
					}
				}
			}
		}
	}

	internal void UpdateComponentInFolder(ITeamRepository repository, ComponentWorkingCopy comp)
	{
		if (repository.State == TeamRepositoryState.LOGGED_IN)
		{
			ComponentFolderData folderDataObj = GetFolderDataForRepository(repository);
			if (folderDataObj != null)
			{
				// The component is removed and then added again to replace the cached entry with
				// this working copy.
				folderDataObj.RemoveComponent(comp);
				folderDataObj.AddComponent(comp);
			}
		}
	}
}

}
