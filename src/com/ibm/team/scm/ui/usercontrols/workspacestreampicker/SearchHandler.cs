/*
 * Finds workspaces and streams that match a search string for a picker, combining entries from
 * caller-supplied cached lists with a server query. PerformSearch runs the local filter first and,
 * only for non-empty text, the repository query. It then drops repository hits whose item id
 * already appears locally and returns the local hits, a separator entry, then the repository hits.
 * Both searches resolve owner display names through ownerMap, a per-instance cache filled by
 * batched contributor, project area and team area lookups, so names found once are reused by later
 * searches on the same handler. Progress is split 25/75 between the two searches through nested
 * sub-monitors.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.scm.rich.rest.dto;
using System.Diagnostics;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm;
using com.ibm.team.repository;
using com.ibm.team.scm.common;
using com.ibm.team.filesystem.client;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm.rest.dto;

namespace com.ibm.team.scm.ui.usercontrols.workspacestreampicker
{
	/// <summary>
	/// Specifies the practical handler.
	/// </summary>
	/// 
	class SearchHandler
	{
		/// <summary>
		/// Owner type names that AddToMap uses to sort owner ids into the contributor, project area
		/// and team area batches; an owner with any other type name is never looked up.
		/// </summary>
		private const string TEAM_AREA = "com.ibm.team.process.TeamArea";
		private const string PROJECT_AREA = "com.ibm.team.process.ProjectArea";
		private const string CONTRIBUTOR = "com.ibm.team.repository.Contributor";

		/// <summary>
		/// Cache from owner item id to display name, shared by every search on this instance;
		/// entries are added only when absent and never removed, so a name fetched once stays for
		/// the handler's lifetime.
		/// </summary>
		private IDictionary<string, string> ownerMap = new Dictionary<string, string>(1);
		com.ibm.team.scm.client.ScmClient scmclient = com.ibm.team.scm.client.ScmClient.DefaultInstance;

		/// <summary>
		/// The returned list may contain the separator entry; callers that split it by kind use
		/// GetStream or GetWorkspace, which both keep the separator.
		/// </summary>
		public List<WorkspaceStreamItem> PerformSearch(string searchText, ITeamRepository repository,
			SearchInputData searchInputData, IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil
				.BeginWork(monitor, SCMUILibraryResources.FETCHING_WORKSPACES_MESSAGE, 100);
			List<WorkspaceStreamItem> localMatches;
			List<WorkspaceStreamItem> repositoryMatches;
			try
			{

				repositoryMatches = new List<WorkspaceStreamItem>();
				localMatches = new List<WorkspaceStreamItem>();

				// The local search runs even for empty text and gets 25 of the 100 progress units.
				PerformLocalSearch(searchText, localMatches, repository,
					searchInputData.CachedStreamTargets,
					searchInputData.CachedWorkspaceTargets, searchInputData.SelectionType,
					new SubProgressMonitor(monitor, 25));

				// The server query runs only for non-empty text and takes the remaining 75 units;
				// with empty text the repository list stays empty, so the merge returns just the
				// local hits without a separator.
				if (!(string.IsNullOrEmpty(searchText)))
				{
					PerformRepositorySearch(searchText, repository, repositoryMatches, searchInputData.SelectionType,
						new SubProgressMonitor(monitor, 75));
				}


				// remove duplicates
				repositoryMatches.RemoveAll(new Predicate(localMatches).condition);

				// By this point every repository hit that shares an item id with a local hit has
				// been removed, so each workspace appears once, in the local section.
				return MergeSearchResults(localMatches, repositoryMatches);
			}
			finally
			{
				monitor.Done();
			}
		}

		/// <summary>
		/// Fills and returns localMatches from the cached lists, chosen by type: WORKSPACE and
		/// STREAM each scan one list, and COMMON scans both, workspaces first.
		/// </summary>
		private List<WorkspaceStreamItem> PerformLocalSearch(string searchText, List<WorkspaceStreamItem> localMatches,
			ITeamRepository repository, List<BasicWorkspaceDetails> cachedStreamTargets,
			List<BasicWorkspaceDetails> cachedWorkspaceTargets, SelectionType type, IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil
				.BeginWork(monitor, SCMUILibraryResources.FETCHING_WORKSPACES_MESSAGE, 100);
			monitor.Worked(10);
			try
			{
				// Null text becomes empty, and ? and * are stripped because cached entries are
				// matched by plain substring on name or owner, not by wildcard; for example "dev*"
				// is matched as "dev".
				searchText = (searchText == null ? string.Empty : searchText);
				searchText = searchText.Replace("?", string.Empty).Replace("*", string.Empty);


				if (type == SelectionType.WORKSPACE || type == SelectionType.COMMON)
				{
					// Owner names must be loaded before the items are built, because each
					// WorkspaceStreamItem receives its owner name from ownerMap when it is
					// constructed.
					CreateOnwerMap(repository, cachedWorkspaceTargets, new SubProgressMonitor(monitor, 35));
					foreach (BasicWorkspaceDetails ws in cachedWorkspaceTargets)
					{
						WorkspaceStreamItem item = new WorkspaceStreamItem(ws, GetOwner(ws.Owner));
						if (item.NameContainsText(searchText) || item.OwnerContainsText(searchText))
						{
							localMatches.Add(item);
						}
					}
				}
				if (type == SelectionType.STREAM || type == SelectionType.COMMON)
				{
					CreateOnwerMap(repository, cachedStreamTargets, new SubProgressMonitor(monitor, 35));
					foreach (BasicWorkspaceDetails ws in cachedStreamTargets)
					{
						WorkspaceStreamItem item = new WorkspaceStreamItem(ws, GetOwner(ws.Owner));
						if (item.NameContainsText(searchText) || item.OwnerContainsText(searchText))
						{
							localMatches.Add(item);
						}
					}
				}
				// The sort runs after both lists are added, so in COMMON mode workspaces and
				// streams are interleaved by name.
				SortItems(localMatches);


			}
			finally
			{
				monitor.Done();
			}
			return localMatches;
		}

		/// <summary>
		/// Queries the server for the selected kind, converts each returned entry into an item
		/// tagged with this repository's URI, and sorts the results by name.
		/// </summary>
		private List<WorkspaceStreamItem> PerformRepositorySearch(string searchText,
			ITeamRepository repository, List<WorkspaceStreamItem> repositoryMatches, SelectionType selectionType,
			IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING_WORKSPACES_MESSAGE, 100);
			monitor.Worked(10);
			try
			{
				searchText = (searchText == null ? string.Empty : searchText);

				// A trailing * is appended unless the text already ends with a wildcard, which
				// makes the query a prefix match; for example "rel" is sent as "rel*", while
				// "rel?" is sent unchanged.
				bool addTermWildcards = !searchText.EndsWith("*") && !searchText.EndsWith("?");
				if (addTermWildcards)
				{
					searchText = searchText + "*";
				}

				WorkspaceListDTO workspaceList = null;
				// STREAM and WORKSPACE each query one kind; COMMON and any other value fall to the
				// default, which queries both.
				switch (selectionType)
				{
					case SelectionType.STREAM:
						workspaceList = scmclient.GetStreamsBasedOnCriteria(repository, searchText, 256, new SubProgressMonitor(monitor, 50));
						break;
					case SelectionType.WORKSPACE:
						workspaceList = scmclient.GetWorkspacesBasedOnCriteria(repository, searchText, 256, new SubProgressMonitor(monitor, 50));
						break;
					default:
						workspaceList = scmclient.GetWorkspacesAndStreamsBasedOnCriteria(repository, searchText, 256, new SubProgressMonitor(monitor, 50));
						break;
				}
				monitor.Worked(50);

				// A missing response or item array yields the still-empty list, and the finally
				// block still closes the sub-monitor.
				if (workspaceList == null || workspaceList.Items == null)
				{
					return repositoryMatches;
				}

				WorkspaceListItemDTO[] workspaces = workspaceList.Items;
				// Owner names are resolved for the whole batch before the items are built, so that
				// GetOwner can find them in ownerMap.
				CreateOnwerMap(repository, workspaces, new SubProgressMonitor(monitor, 25));
				for (int i = 0; i < workspaces.Length; ++i)
				{
					Workspace ws = workspaces[i].Workspace;
					repositoryMatches.Add(new WorkspaceStreamItem(new BasicWorkspaceDetails(ws.ItemId, repository.ConnectionInfo.RepositoryURI, ws.Name, ws.Stream, ws.Owner), GetOwner(workspaces[i].Workspace.Owner)));
				}
				SortItems(repositoryMatches);

			}
			finally
			{
				monitor.Done();
			}

			return repositoryMatches;
		}

		/// <summary>
		/// Example: local [A, B] and repository [C] give [A, B, separator, C]; with no repository
		/// hits the local list is returned as is, without a separator. Inserting the local entries
		/// at index 0 from last to first keeps their order. The repository list is modified in
		/// place and returned.
		/// </summary>
		private List<WorkspaceStreamItem> MergeSearchResults(List<WorkspaceStreamItem> localMatches,
			List<WorkspaceStreamItem> repositoryMatches)
		{
			WorkspaceStreamItem separator = WorkspaceStreamPickerConstants.DUMMY_WORKSPACE;
			if (repositoryMatches.Count > 0)
			{
				repositoryMatches.Insert(0, separator);
				for (int j = localMatches.Count - 1; j >= 0; --j)
				{
					repositoryMatches.Insert(0, localMatches[j]);
				}
				return repositoryMatches;
			}
			else
			{
				return localMatches;
			}
		}


		private static void SortItems(List<WorkspaceStreamItem> itemsCollection)
		{
			// Sorts in place by Name using string.CompareTo, which is culture-sensitive.
			itemsCollection.Sort(
				delegate(WorkspaceStreamItem p1, WorkspaceStreamItem p2) { return p1.Name.CompareTo(p2.Name); });
		}

		/// <summary>
		/// Appends the stream entries of itemsCollection, plus the separator, to allStreams and
		/// returns that same list; a null itemsCollection leaves allStreams unchanged.
		/// </summary>
		public List<WorkspaceStreamItem> GetStream(List<WorkspaceStreamItem> itemsCollection,
			List<WorkspaceStreamItem> allStreams)
		{
			WorkspaceStreamItem separator = WorkspaceStreamPickerConstants.DUMMY_WORKSPACE;
			if (itemsCollection != null)
			{
				foreach (WorkspaceStreamItem ws in itemsCollection)
				{
					// The separator is recognised by reference to the shared constant, so it stays
					// in the filtered list and the division between local and repository results
					// survives.
					if ((ws.Workspace.Stream) || (ws == separator))
					{
						allStreams.Add(ws);
					}
				}
			}
			return allStreams;
		}

		/// <summary>
		/// Works like GetStream but keeps the non-stream entries, again carrying the separator
		/// through.
		/// </summary>
		public List<WorkspaceStreamItem> GetWorkspace(List<WorkspaceStreamItem> itemsCollection,
			List<WorkspaceStreamItem> allWorkspaces)
		{
			WorkspaceStreamItem separator = WorkspaceStreamPickerConstants.DUMMY_WORKSPACE;
			if (itemsCollection != null)
			{
				foreach (WorkspaceStreamItem ws in itemsCollection)
				{
					if ((!ws.Workspace.Stream) || (ws == separator))
					{
						allWorkspaces.Add(ws);
					}
				}
			}
			return allWorkspaces;
		}

		/// <summary>
		/// Collects the owner ids from server results that are not yet cached, then fetches their
		/// names with one batched call per owner kind; entries without an owner are skipped.
		/// Progress is 20 units up front and 80 for the fetch.
		/// </summary>
		private void CreateOnwerMap(ITeamRepository repository, WorkspaceListItemDTO[] workspaces, IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING, 100);
			monitor.Worked(20);
			try
			{
				if (workspaces != null)
				{
					List<String> userIds = new List<String>(1);
					List<String> paIds = new List<String>(1);
					List<String> taIds = new List<String>(1);
					foreach (WorkspaceListItemDTO item in workspaces)
					{
						Workspace ws = item.Workspace;
						if (ws.Owner != null)
						{
							AddToMap(ws.Owner.ItemId, ws.Owner.TypeName, userIds, paIds, taIds);
						}
					}

					FetchAndUpdateUserInfo(repository, userIds, paIds, taIds, new SubProgressMonitor(monitor, 80));
				}
			}
			finally
			{
				monitor.Done();
			}
		}


		/// <summary>
		/// Works like the array overload, but a cached entry with no owner has its details fetched
		/// from its own repository, one progress unit each within a 30-unit slice. The fetched
		/// owner is stored back on the entry, so later searches skip that call.
		/// </summary>
		private void CreateOnwerMap(ITeamRepository repository, List<BasicWorkspaceDetails> workspaces, IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING, 100);
			monitor.Worked(20);
			try
			{
				if (workspaces != null)
				{
					List<String> userIds = new List<String>(1);
					List<String> paIds = new List<String>(1);
					List<String> taIds = new List<String>(1);
					if (workspaces.Count != 0)
					{
						SubProgressMonitor workspaceDetailsMonitor = new SubProgressMonitor(monitor, 30);
						workspaceDetailsMonitor.BeginWork(SCMUILibraryResources.FETCHING, workspaces.Count);

						foreach (BasicWorkspaceDetails ws in workspaces)
						{
							if (ws.Owner != null)
							{
								AddToMap(ws.Owner.ItemId, ws.Owner.TypeName, userIds, paIds, taIds);
							}
							else
							{
								ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(ws.repositoryUrl);
								WorkspaceDetailsDTO wsDTO = FilesystemClient.DefaultInstance.GetWorkspaceDetails(repo, ws.ItemId, false, false, new SubProgressMonitor(workspaceDetailsMonitor, 1));
								ws.Owner = wsDTO.Owner;
								AddToMap(wsDTO.Owner.ItemId, wsDTO.Owner.TypeName, userIds, paIds, taIds);
							}
						}
					}

					FetchAndUpdateUserInfo(repository, userIds, paIds, taIds, new SubProgressMonitor(monitor, 40));
				}
			}
			finally
			{
				monitor.Done();
			}
		}

		/// <summary>
		/// Queues itemId into the list that matches its owner type, skipping ids already in
		/// ownerMap or already queued, so each id is requested at most once per batch; unknown type
		/// names are ignored.
		/// </summary>
		private void AddToMap(String itemId, String typeName, List<String> userList, List<String> paList,
			List<String> taList)
		{
			if (!ownerMap.ContainsKey(itemId))
			{
				switch (typeName)
				{
					case CONTRIBUTOR:
						if (!userList.Contains(itemId)) userList.Add(itemId);
						break;
					case PROJECT_AREA:
						if (!paList.Contains(itemId)) paList.Add(itemId);
						break;
					case TEAM_AREA:
						if (!taList.Contains(itemId)) taList.Add(itemId);
						break;
				}
			}
		}

		/*
		 * Fetch the contributor names based on list of user ids, by invoking the rest api.
		 * Updates the contributorName in the passed user object.
		 */
		private void FetchAndUpdateUserInfo(ITeamRepository repository, List<String> userIds, List<String> paIds,
			List<String> taIDs, IProgressMonitor monitor)
		{

			// Each of the three lookups runs only when its id list is non-empty. A failing call is
			// traced and its names stay uncached, so GetOwner returns null for those owners while
			// the other lookups still run.
			monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING, 100);
			monitor.Worked(20);
			try
			{
				if (userIds != null && userIds.Count >= 1)
				{
					ScmContributorList userList = null;
					try
					{
						userList = ScmClient.DefaultInstance.GetUserDetails(repository, userIds, new SubProgressMonitor(monitor, 20));

					}
					catch (Exception e)
					{
						RTCTrace.Msg(TraceLevel.Error, "Error fetching user data in workspacestream picker " + e);
					}
					if (userList != null)
					{
						foreach (ScmContributor user in userList.Contributors)
						{
							// Existing entries are kept, so a cached name is never overwritten by
							// a later fetch.
							if (!ownerMap.ContainsKey(user.ItemId))
							{
								ownerMap[user.ItemId] = user.Name;
							}
						}
					}
					monitor.Worked(20);
				}

				if (paIds != null && paIds.Count >= 1)
				{
					ScmProcessAreaResult projectAreaList = null;
					try
					{
						projectAreaList = ScmClient.DefaultInstance.GetProjectAreaDetails(repository, paIds, new SubProgressMonitor(monitor, 20));
					}
					catch (Exception e)
					{
						RTCTrace.Msg(TraceLevel.Error, "Error fetching project area data in workspacestream picker " + e);
					}
					if (projectAreaList != null && projectAreaList.ProcessAreas != null)
					{
						foreach (ScmProcessArea area in projectAreaList.ProcessAreas)
						{
							if (!ownerMap.ContainsKey(area.ItemId))
							{
								ownerMap[area.ItemId] = area.Name;
							}
						}
					}
					monitor.Worked(20);
				}
				if (taIDs != null && taIDs.Count >= 1)
				{
					ScmProcessAreaResult teamAreaList = null;
					try
					{
						teamAreaList = ScmClient.DefaultInstance.GetTeamAreaDetails(repository, taIDs, new SubProgressMonitor(monitor, 20));
					}
					catch (Exception e)
					{
						RTCTrace.Msg(TraceLevel.Error, "Error fetching team area data in workspacestream picker " + e);
					}
					if (teamAreaList != null && teamAreaList.ProcessAreas != null)
					{
						foreach (ScmProcessArea area in teamAreaList.ProcessAreas)
						{
							if (!ownerMap.ContainsKey(area.ItemId))
							{
								ownerMap[area.ItemId] = area.Name;
							}
						}
					}
					monitor.Worked(20);
				}
			}
			finally
			{
				monitor.Done();
			}
		}

		/// <summary>
		/// Returns the cached display name for the owner's item id, or null when the handle is null
		/// or that name was never fetched.
		/// </summary>
		private string GetOwner(IItemHandle ownerHandle)
		{

			string owner = null;
			if (ownerHandle != null)
			{
				ownerMap.TryGetValue(ownerHandle.ItemId, out owner);
			}

			return owner;
		}

		/// <summary>
		/// Wraps a list so that its methods can serve as List.RemoveAll predicates against it.
		/// </summary>
		private class Predicate
		{
			private List<WorkspaceStreamItem> sublist;

			public Predicate(List<WorkspaceStreamItem> sublist)
			{
				this.sublist = sublist;
			}

			/// <summary>
			/// True when any item in the wrapped list has the same Workspace.ItemId as match;
			/// PerformSearch uses it with the local hits to drop repository duplicates. Each call
			/// costs time linear in the wrapped list.
			/// </summary>
			public bool condition(WorkspaceStreamItem match)
			{
				foreach (WorkspaceStreamItem item in sublist)
				{
					if (item.Workspace.ItemId.Equals(match.Workspace.ItemId))
					{
						return true;
					}
				}
				return false;
			}

			/// <summary>
			/// True unless some wrapped item has both the same item id and the same name as match.
			/// </summary>
			public bool removeNonCurrentRepoItems(WorkspaceStreamItem match)
			{
				bool remove = true;
				foreach (WorkspaceStreamItem item in sublist)
				{
					if (item.Workspace.ItemId.Equals(match.Workspace.ItemId) && item.Workspace.Name.Equals(match.Workspace.Name))
					{
						remove = false;
					}
				}
				return remove;
			}
		}
	}
}
