/*
 * Wraps filesystem REST calls in synchronous methods that each open a progress monitor, get a REST
 * client from FSServiceInterfaceManager.DefaultInstance, make one or two calls and close the
 * monitor in a finally block. The repository methods check the filesystem's repository list
 * against TeamRepositoryClient.DefaultInstance. The sync-view filter setters read all three filter
 * values and post them back with one changed, because the post carries every filter at once. The
 * port, patch and conflict methods pass caller-built parameter objects straight through. Nested
 * classes carry component, versionable and path data, and GetSmallLists splits a list into
 * batches.
 */
using System;using System.Collections.Generic;namespace com.ibm.team.filesystem.client {
/// <summary>
/// Client-level interface to the filesystem
/// It lets callers invoke FS rest API calls, using DTO inputs and outputs
/// </summary>
public partial class FilesystemClient
{
	/// <exclude />
	/// <summary>
	/// Lists the repositories known to the filesystem
	/// </summary>
	/// <param name="monitor">progress monitor</param>
	/// <returns>Repositories known</returns>
	public List<com.ibm.team.repository.common.ITeamRepository> GetKnownRepositories(com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
	{
		// The monitor is sized at 10 ticks: 2 go to getting the REST client and 5 to fetching the
		// repository list, and the rest are not reported before Done.
		monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.foundation.ui.util.CommonMessages.OPERATION_PROGRESS_MESSAGE, 10);
		try {
			var repos = new List<com.ibm.team.repository.common.ITeamRepository>();

			// The client is fetched on every call rather than cached in this class.
			var fsClient = com.ibm.team.filesystem.client.FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 2));
			var repositories = fsClient.getTeamRepositories(new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 5));
			// A null or empty repository array gives back an empty list, never null.
			if(repositories.Repositories != null && repositories.Repositories.Length > 0) {
				foreach(var tr in repositories.Repositories) {
					// Each filesystem entry is matched by RepositoryId to the client's own
					// repository object. Ids the client cannot resolve come back null and are left
					// out, so the result can be shorter than the filesystem's list.
					var repo = com.ibm.team.repository.client.internalimpl.TeamRepositoryClient.DefaultInstance.GetTeamRepositoryById(tr.RepositoryId);
					if(repo != null) {
						repos.Add(repo);
					}
				}
			}
			return repos;

		} finally {
			// Done runs on both a normal return and an exception, so the monitor is always closed.
			monitor.Done();
		}

	}
	/// <summary>
	/// Lists the repositories known to the local client that need to be logged out from
	/// Include those that are logged-in by the local client but not known to the filesystem, like in a java platform build
	/// <p>
	/// To be used at caller's risk, it is not API.
	/// API replacement is not yet available.
	/// </p>
	/// </summary>
	/// <param name="monitor">progress monitor</param>
	/// <returns>Repositories to log out from</returns>
	public List<com.ibm.team.repository.common.ITeamRepository> GetRepositoriesToLogoutFrom(com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
	{
		monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.foundation.ui.util.CommonMessages.OPERATION_PROGRESS_MESSAGE, 10);
		try {
			// Starts from the client's own repositories, not the filesystem's, so the result can
			// include repositories that the filesystem has no entry for.
			var repos = com.ibm.team.repository.client.internalimpl.TeamRepositoryClient.DefaultInstance.GetTeamRepositories();
			var reposFSKnows = new List<com.ibm.team.repository.common.ITeamRepository>();
			var fsClient = com.ibm.team.filesystem.client.FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 2));
			// The filesystem list is fetched once, before the loop, and reused for every client
			// repository.
			var repositories = fsClient.getTeamRepositories(new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 5));
			// A null or empty client list skips the loop and returns an empty list.
			if(repos != null && repos.Length > 0) {
				foreach(var repo in repos) {
					// When the filesystem has entries, a client repository is kept in two cases:
					// no entry shares its RepositoryId, or the client says LOGGED_IN while the
					// matching entry's StateLoggedIn is false. A matching entry in any other state
					// drops it.
					if(repositories.Repositories != null && repositories.Repositories.Length > 0) {
						bool isLoggedInActually = false;
						bool bMatchFound = false;
						foreach(var tr in repositories.Repositories) {
							// Only the first entry with the same id is examined, because both
							// branches break out of the loop.
							if(tr.RepositoryId.Equals(repo.RepositoryId)) {
								bMatchFound = true;
								if(repo.State == com.ibm.team.repository.common.TeamRepositoryState.LOGGED_IN && !tr.StateLoggedIn) {
									// this is one for which FS and the client disagree, repo thinks LOGGED_IN, but FS thinks not
									// such a repo is logged out from
									isLoggedInActually = true;
									break;
								} else {
									// FSService knows and client thinks the same
									break;
								}
							}
						}
						// Example: the client has A and B, both LOGGED_IN, and C, which is not
						// logged in. The filesystem has A logged in and B not, and no entry for C.
						// A agrees and is dropped, B disagrees and is kept, and C has no match, so
						// it is kept whatever its state.
						if(!bMatchFound || isLoggedInActually) {
							// normally (!bMatchFound) should never happen, but just in case
							// 'isLoggedInActually' - see the comment above.
							reposFSKnows.Add(repo);
						}
					} else {
						// FS doesn't know any repositories
						// but the client could know about some
						if(repo.State == com.ibm.team.repository.common.TeamRepositoryState.LOGGED_IN)
						{
							// With no filesystem entries, only client repositories in the
							// LOGGED_IN state are kept.
							reposFSKnows.Add(repo);
						}
					}
				}
			}
			return reposFSKnows;

		} finally {
			monitor.Done();
		}

	}

	/// <summary>
	/// Return the ContributorId of the currently logged-in user for the repository
	/// <p>
	/// To be used at caller's risk, it is not API.
	/// API replacement is not yet available.
	/// </p>
	/// </summary>
	/// <param name="repoUrl"></param>
	/// <param name="monitor"></param>
	/// <returns></returns>
	public string GetCurrentContributor(string repoUrl, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
	{
		// The monitor has 10 ticks: 2 for the client and 7 for the repository lookup.
		monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.filesystem.client.resources.FilesystemClientResources.GETTING_CURRENT_CONTRIBUTOR, 10);
		try {
			var fsClient = com.ibm.team.filesystem.client.FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 2));
			// The lookup parameters carry only the repository URL.
			var repoparams = new com.ibm.team.filesystem.client.rest.parameters.ParmsTeamRepository();
			repoparams.repositoryUrl = repoUrl;
			var w = fsClient.getTeamRepository(repoparams, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 7));
			// When the reply is null, the finally block closes the monitor and the method then
			// returns null, so callers must handle a null result.
			if(w != null) {
				return w.ContributorItemIdLoggedInContributor;
			}
		} finally {
			monitor.Done();
		}
		return null;
	}
	

	/// <summary>
	/// Returns a list of lists which contains no more entries than specified.
	/// The total amount of entries will be the same as the given complete list
	/// </summary>
	/// <typeparam name="T"></typeparam>
	/// <param name="completeList"></param>
	/// <param name="size"></param>
	/// <returns></returns>
	public static List<List<T>> GetSmallLists<T> (List<T> completeList, int size)
	{
		// Consumes completeList. Each pass copies the first chunk and then removes it, so the
		// caller's list is empty afterwards and the chunks keep the original order.
		var listList = new List<List<T>>();
		while (completeList.Count > 0) {
			// Each chunk holds the smaller of size and the remaining count. With 7 items and size
			// 3, the passes take 3, 3 and 1, giving three lists.
			int total = completeList.Count > size ? size : completeList.Count;
			  listList.Add(completeList.GetRange(0, total));
			// Removing the chunk after copying it is what moves the loop forward. GetRange returns
			// a separate list, so later removals do not change chunks already added.
			completeList.RemoveRange(0, total);
		}
		// An empty input gives an empty outer list.
		return listList;
	}
	

	/// <summary>
	/// Changes the recent-changeset show-limit, which is equivalent to the preference (the Number of changes in change set shows in the History tab)
	/// </summary>
	/// <param name="maxchangesInChangesets"></param>
	/// <param name="monitor"></param>
	/// <exception cref="FileSystemException"></exception>
	public void PostSyncViewFilters(
		bool hideEmptyBaselines,
		int maxchangesInChangesets,
		bool showAllFlowTargets, 
		com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
	{
		// The 10 ticks split as 2 for the client, 6 for the post and 1 in the finally block.
		const int WORK = 10;
		try {
			monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.filesystem.client.resources.FilesystemClientResources.PostSyncViewFilters, WORK);
			var fsClient = com.ibm.team.filesystem.client.FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 2));
			var parms = new com.ibm.team.filesystem.client.rest.parameters.ParmsSyncViewFilters();
			parms.allFlowTargets = showAllFlowTargets;
			// The server field is the inverse of the parameter: hiding empty baselines sends
			// showAllBaselines as false, and GetSyncViewFilters inverts it back.
			parms.showAllBaselines = !hideEmptyBaselines;
			// All three filters travel in one post. A caller changing one filter must pass the
			// current values of the other two, which is why the setters below read them first.
			parms.maxNumberChangesShownInChangeSet = maxchangesInChangesets;
			fsClient.postSyncViewFilters(parms, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 6));
		} finally {
			// The last tick and Done run even if getting the client or the post throws.
			monitor.Worked(1);
			monitor.Done();
		}
	}
	/// <summary>
	/// Retrieves the various current sync view filter values currently in effect.
	/// </summary>
	/// <param name="hideEmptyBaselines"></param>
	/// <param name="maxchangesInChangesets"></param>
	/// <param name="showAllFlowTargets"></param>
	/// <param name="monitor"></param>
	/// <exception cref="FileSystemException"></exception>
	public void GetSyncViewFilters(
		out bool hideEmptyBaselines,
		out int maxchangesInChangesets,
		out bool showAllFlowTargets, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
	{
		const int WORK = 10;
		try {
			monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.filesystem.client.resources.FilesystemClientResources.GetSyncViewFilters, WORK);
			var fsClient = com.ibm.team.filesystem.client.FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 2));
			// One read returns all three filters, and each is copied into its out parameter.
			var result = fsClient.getSyncViewFilters(new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 6));
			// Inverts ShowAllBaselines, mirroring PostSyncViewFilters, so a round trip returns the
			// same hideEmptyBaselines value.
			hideEmptyBaselines = !result.ShowAllBaselines;
			maxchangesInChangesets = result.MaxNumberChangesShownInChangeSet;
			showAllFlowTargets = result.AllFlowTargets;
		} finally {
			monitor.Worked(1);
			monitor.Done();
		}
	}
	public void SetMaxChangesInChangesets(int maxchangesInChangesets, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
	{
		// The 15 ticks split as 2 up front, 5 for the read, 7 for the post and 1 in the finally
		// block.
		const int WORK = 15;
		try {
			monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.filesystem.client.resources.FilesystemClientResources.Setting_Max_Changes, WORK); //Set Max Changes
			monitor.Worked(2);

			bool hideEmptyBaselines;
			int _unusedintvalue;
			bool showAllFlowTargets;
			// The current filters are read first so that the post resends the baseline and
			// flow-target settings unchanged. Only the max-changes value read here is discarded.
			// The read must come before the post, or the other two settings would be overwritten.
			GetSyncViewFilters(out hideEmptyBaselines, out _unusedintvalue, out showAllFlowTargets, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 5));
			// Posts every time, even when the stored count already equals maxchangesInChangesets.
			PostSyncViewFilters(hideEmptyBaselines, maxchangesInChangesets, showAllFlowTargets, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 7));
		} finally {
			monitor.Worked(1);
			monitor.Done();
		}
	}

	public int GetMaxChangesInChangesets(com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
	{
		const int WORK = 10;
		try {
			monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.filesystem.client.resources.FilesystemClientResources.GettingMaxChangesInChangeset, WORK);
			monitor.Worked(2);

			var fsClient = com.ibm.team.filesystem.client.FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 2));
			// Reads all three filters but returns only the max-changes count.
			var result = fsClient.getSyncViewFilters(new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 6));
			return result.MaxNumberChangesShownInChangeSet;
		} finally {
			monitor.Worked(1);
			monitor.Done();
		}
	}

	/// <summary>
	/// Toggles the usage of server-side filter
	/// </summary>
	/// <param name="hideEmptyBaselines"></param>
	/// <param name="monitor"></param>
	/// <exception cref="FileSystemException"></exception>
	public void SetEmptyBaselineFilter(bool hideEmptyBaselines, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
	{
		const int WORK = 15;
		try {
			monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.filesystem.client.resources.FilesystemClientResources.FilesystemClient_set_empty_baseline_filter, WORK); //Set Filter To Hide Empty Baselines
			monitor.Worked(2);

			bool previousHideEmptyBaselines;
			int _unusedintvalue;
			bool showAllFlowTargets;
			// The current values are needed because the post replaces all three filters together.
			GetSyncViewFilters(out previousHideEmptyBaselines, out _unusedintvalue, out showAllFlowTargets, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 5));
			// The post is skipped when the requested state already holds, so no request is sent
			// and its 7 ticks are not reported.
			if (hideEmptyBaselines != previousHideEmptyBaselines) {
				// _unusedintvalue carries the current max-changes count back to the server, so
				// that setting is kept.
				PostSyncViewFilters(hideEmptyBaselines, _unusedintvalue, showAllFlowTargets, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 7));
			}
		} finally {
			monitor.Worked(1);
			monitor.Done();
		}
	}

	public bool GetShowAllFlowTargetsFilter(com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
	{
		const int WORK = 10;
		try {
			monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.filesystem.client.resources.FilesystemClientResources.FilesystemClient_get_show_all_flow_targets_filter, WORK); //Get All Flow Targets
			monitor.Worked(2);

			var fsClient = com.ibm.team.filesystem.client.FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 2));
			// Uses the same filter read as GetMaxChangesInChangesets and returns only the
			// flow-target flag.
			var result = fsClient.getSyncViewFilters(new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 6));
			return result.AllFlowTargets;
		} finally {
			monitor.Worked(1);
			monitor.Done();
		}
	}

	public void SetShowAllFlowTargetsFilter(bool showAllFlowTargets, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
	{
		const int WORK = 15;
		try {
			monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.filesystem.client.resources.FilesystemClientResources.FilesystemClient_set_show_all_flow_targets_filter, WORK); //Set Filter To Show All Flow Targets

			bool hideEmptyBaselines;
			int _unusedintvalue;
			bool currentShowAllFlowTargets;
			// Reads the baseline flag and max-changes count so the post below can resend them
			// unchanged.
			GetSyncViewFilters(out hideEmptyBaselines, out _unusedintvalue, out currentShowAllFlowTargets, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 5));
			// Posts only when the requested flow-target state differs from the one on the server.
			if (showAllFlowTargets != currentShowAllFlowTargets) {
				PostSyncViewFilters(hideEmptyBaselines, _unusedintvalue, showAllFlowTargets, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 7));
			}
		} finally {
			// Unlike the other setters, this one reports no final tick before Done.
			monitor.Done();
		}
	}

	public com.ibm.team.filesystem.rest.client.patch.AcceptQueueDTO GetPorts(com.ibm.team.filesystem.client.rest.parameters.ParmsGetAcceptQueue parmsGetPorts, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
	{
		const int WORK = 10;
		// BeginWork runs before the try here, so the finally block only runs once the monitor
		// exists. The 10 ticks split as 2 for the client and 8 for the call. The port and patch
		// methods below follow the same shape.
		monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.filesystem.client.resources.FilesystemClientResources.FilesystemClient_operation_get_ports, WORK);
		try {
			var fsClient = com.ibm.team.filesystem.client.FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 2));
			// parmsGetPorts is passed through unchanged, and the server's DTO is returned as is.
			return fsClient.getAcceptQueue(parmsGetPorts, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 8));
		} finally {
			monitor.Done();
		}
	}

	public com.ibm.team.filesystem.rest.client.patch.AbortCurrentPatchResultDTO AbortPorts(com.ibm.team.filesystem.client.rest.parameters.ParmsAbortCurrentPatch parms, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
	{
		const int WORK = 10;
		monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.filesystem.client.resources.FilesystemClientResources.FilesystemClient_operation_abort_ports, WORK);
		try {
			var fsClient = com.ibm.team.filesystem.client.FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 2));
			// A single post aborts the current patch, and its result DTO is returned unchanged.
			return fsClient.postAbortCurrentPatch(parms, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 8));
		} finally {
			monitor.Done();
		}
	}

	public com.ibm.team.filesystem.rest.client.patch.CompleteCurrentPatchResultDTO CompleteCurrentPort(com.ibm.team.filesystem.client.rest.parameters.ParmsCompleteCurrentPatch parms, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
	{
		const int WORK = 10;
		monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.filesystem.client.resources.FilesystemClientResources.FilesystemClient_operation_complete_current_port, WORK);
		try {
			var fsClient = com.ibm.team.filesystem.client.FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 2));
			// A single post completes the current patch, and its result DTO is returned unchanged.
			return fsClient.postCompleteCurrentPatch(parms, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 8));
		} finally {
			monitor.Done();
		}
	}

	public void RemovePorts(com.ibm.team.filesystem.client.rest.parameters.ParmsRemoveFromAcceptQueue parms, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
	{
		const int WORK = 10;
		monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.filesystem.client.resources.FilesystemClientResources.FilesystemClient_operation_remove_ports, WORK);
		try {
			var fsClient = com.ibm.team.filesystem.client.FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 2));
			// No result is returned to the caller.
			fsClient.postRemoveFromAcceptQueue( parms, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 8));
		} finally {
			monitor.Done();
		}
	}

	public void ReorderPorts(com.ibm.team.filesystem.client.rest.parameters.ParmsReorderAcceptQueue parms, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
	{
		const int WORK = 10;
		monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.filesystem.client.resources.FilesystemClientResources.FilesystemClient_operation_reorder_ports, WORK);
		try {
			var fsClient = com.ibm.team.filesystem.client.FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 2));
			// The reorder is sent as given in parms, and nothing is returned.
			fsClient.postReorderAcceptQueue(parms, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 8));
		} finally {
			monitor.Done();
		}
	}

	public com.ibm.team.filesystem.rest.client.patch.ProcessAcceptQueueResultDTO ProcessPendingPorts(com.ibm.team.filesystem.client.rest.parameters.ParmsProcessAcceptQueue parms, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
	{
		const int WORK = 10;
		monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.filesystem.client.resources.FilesystemClientResources.FilesystemClient_operation_process_pending_ports, WORK);
		try {
			var fsClient = com.ibm.team.filesystem.client.FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 2));
			// Processes the pending accept queue in one post and returns the server's result DTO.
			return fsClient.postProcessAcceptQueue(parms, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 8));
		} finally {
			monitor.Done();
		}
	}

	public com.ibm.team.filesystem.rest.client.patch.UpdateCurrentPatchResultDTO UpdateCurrentPort(com.ibm.team.filesystem.client.rest.parameters.ParmsUpdateCurrentPatch parms, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
	{
		const int WORK = 10;
		monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.filesystem.client.resources.FilesystemClientResources.FilesystemClient_operation_update_current_port, WORK);
		try {
			var fsClient = com.ibm.team.filesystem.client.FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 2));
			// A single post updates the current patch, and its result DTO is returned unchanged.
			return fsClient.postUpdateCurrentPatch(parms, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 8));
		} finally {
			monitor.Done();
		}
	}

	public com.ibm.team.filesystem.rest.client.patch.UpdateCurrentPatchResultDTO CreateCurrentPatch(com.ibm.team.filesystem.client.rest.parameters.ParmsCreateCurrentPatch parms, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
	{
		const int WORK = 10;
		monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.filesystem.client.resources.FilesystemClientResources.FilesystemClient_operation_update_current_port, WORK);
		try {
			var fsClient = com.ibm.team.filesystem.client.FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 2));
			// Creates the current patch through postCreateCurrentPatch. The reply type is the same
			// as UpdateCurrentPort's.
			return fsClient.postCreateCurrentPatch(parms, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 8));
		} finally {
			monitor.Done();
		}
	}

	public void ResolveLocalConflictsAsMerged(string cfa, com.ibm.team.filesystem.client.rest.parameters.ParmsResolveLocalConflicts parms, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
	{
		const int WORK = 10;
		monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.filesystem.client.resources.FilesystemClientResources.FilesystemClient_operation_resolve_conflicts, WORK);
		try {
			// Unlike the methods above, the REST client is requested through the overload that
			// takes cfa, so the call is made for that cfa.
			var fsClient = com.ibm.team.filesystem.client.FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(cfa, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 2));
			fsClient.postResolveLocalConflictsAsMerged(parms, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 8));
		} finally {
			monitor.Done();
		}
	}

	public void ResolveLocalConflictsWithMine(string cfa, com.ibm.team.filesystem.client.rest.parameters.ParmsResolveLocalConflicts parms, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
	{
		const int WORK = 10;
		monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.filesystem.client.resources.FilesystemClientResources.FilesystemClient_operation_resolve_conflicts, WORK);
		try {
			// Uses the same cfa-specific client lookup as ResolveLocalConflictsAsMerged.
			var fsClient = com.ibm.team.filesystem.client.FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(cfa, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 2));
			fsClient.postResolveLocalConflictsAsMerged(parms, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 8));
		} finally {
			monitor.Done();
		}
	}

	public com.ibm.team.filesystem.rest.client.conflict.AutoResolveLocalConflictsResultDTO AutoResolveLocalConflicts(string cfa, com.ibm.team.filesystem.client.rest.parameters.ParmsResolveLocalConflicts parms, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
	{
		const int WORK = 10;
		monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.filesystem.client.resources.FilesystemClientResources.FilesystemClient_operation_resolve_conflicts, WORK);
		try {
			var fsClient = com.ibm.team.filesystem.client.FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(cfa, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 2));
			// Returns the server's auto-resolve result DTO unchanged.
			return fsClient.postAutoResolveLocalConflicts(parms, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 8));
		} finally {
			monitor.Done();
		}
	}
	/// <summary>
	/// Encapsulates access to a Versionable in a Component.
	/// Use the plural 'folders' since some operations like filtering involve more than one.
	/// </summary>
    public class FoldersInComponent
    {
        /// <summary>
        /// Every other constructor chains here, so ComponentItemId is always set. Each constructor
        /// leaves the properties it does not take as null.
        /// </summary>
        public FoldersInComponent(string componentItemId)
        {
            ComponentItemId = componentItemId;
        }

		/// <summary>
		/// The only constructor that sets FolderItemIds, and it stores the array reference as
		/// given.
		/// </summary>
		public FoldersInComponent(string componentItemId, string[] folderItemIds) : this(componentItemId) {
			FolderItemIds = folderItemIds;
		}
		/// <summary>
		/// Fixes the versionable type to the string "folder" and uses rootFolderId as the
		/// versionable item id.
		/// </summary>
		public FoldersInComponent(string componentItemId, string rootFolderId, string relativePath)
			: this(componentItemId, rootFolderId, "folder", relativePath) {
		}

		public FoldersInComponent(string componentItemId, string versionableItemId, string versionableItemType, string relativePath) : this(componentItemId) {
			VersionableItemId = versionableItemId;
			VersionableItemType = versionableItemType;
			// A null or empty relativePath leaves RelativePath and AlternativeName null. Otherwise
			// ResilientPath splits the path into its directory part and its last name.
			if(!string.IsNullOrEmpty(relativePath)) {
				RelativePath = com.ibm.team.foundation.core.io.ResilientPath.GetDirectoryName(relativePath);
				AlternativeName = com.ibm.team.foundation.core.io.ResilientPath.GetFileName(relativePath);
			}
		}
        /// <summary>
        /// Identifies the component
        /// </summary>
        public string ComponentItemId { get; private set; }
	        /// <summary>
	        /// item id of the subject folder
	        /// </summary>
	        public string[] FolderItemIds { get; private set; }
		 	/// <summary>
		 	/// Path of the subject folder from the component top-level, using forward slashes
		 	/// </summary>
		 	public string RelativePath { get; private set; }
		 	/// <summary>
		 	/// Set only by the four-argument constructor, directly or through the three-argument
		 	/// one. It stays null when the object is built from a component id alone or with a
		 	/// folder id array.
		 	/// </summary>
		 	public string VersionableItemId { get; private set; }
		 	public string VersionableItemType { get; private set; }
		 	public string AlternativeName { get; private set; }
    }

	/// <summary>
	/// Key to find versionable in local
	/// </summary>
	public class VersionableSearchTuple
	{
		/// <summary>
		/// Repository URL
		/// </summary>
		public string RepositoryUri { get; set; }
		/// <summary>
		/// Repository Workspace item Id
		/// </summary>
		public string WorkspaceId { get; set; }
		/// <summary>
		/// Target component item id
		/// </summary>
		public string ComponentId { get; set; }
		
		/// <summary>
		/// Versionable item id
		/// </summary>
		public string VersionableId { get; set; }
		/// <summary>
		/// Versionable type, such as file, folder
		/// </summary>
		public string VersionableType { get; set; }
		/// <exclude />
		public VersionableSearchTuple(
			string repositoryUri,
			string workspaceId,
			string componentId,
			string versionableId,
			string versionableType) {
			// Stores the five values as given. The setters are public, so the key can still be
			// changed after construction.
			this.RepositoryUri = repositoryUri;
			this.WorkspaceId = workspaceId;
			this.ComponentId = componentId;
			this.VersionableId = versionableId;
			this.VersionableType = versionableType;
		}
	}

	/// <summary>
	/// Returned by the call to 
	/// FilesystemClient.FindRelativeFilesystemPathsAndCfaForVersionables
	/// </summary>
	public class VersionableFullPath
	{
		/// <summary>
		/// Uses this id to tell which versionable the value is associated to
		/// </summary>
		public string VersionableId { get; set; }
		/// <summary>
		/// String path relative to the root of component
		/// </summary>
		public string FullPath { get; set; }
		/// <exclude />
		public VersionableFullPath() {
		}
	}

}
}
