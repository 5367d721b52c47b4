using System;
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.process;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.process.common;
using com.ibm.team.repository;
using com.ibm.team.repository.common;
using com.ibm.team.scm;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.vs.@internal.service.dto;

namespace com.ibm.team.filesystem.client
{
	public partial class FilesystemClient
	{
		/// <summary>
		/// Gets the workspace with the specified item ItemId.  If the
		/// workspace does not exist then null is returned.
		/// </summary>
		/// <param name="repository"> the repository to send the query to </param>
		/// <param name="workspaceItemId"> the workspace Item ItemId
		/// </param>
		/// <param name="monitor"> used to report progress when performing the operation
		/// </param>
		/// <returns> the workspace with the given Item ItemId or null if a workspace
		///         with that ItemId doesn't exist
		/// </returns>
		public WorkspaceWorkingCopy GetWorkspace(ITeamRepository repository, string workspaceItemId, bool refresh, IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_fetching_workspaces, 100);
			try
			{
				monitor.Worked(10);
				// Get the workspace
				com.ibm.team.scm.rest.dto.WorkspaceDTO workspaceDTO = ScmClient.DefaultInstance.GetWorkspace(repository, workspaceItemId, new SubProgressMonitor(monitor, 40));
				// A missing workspace returns null rather than an empty working copy.
				if (workspaceDTO == null)
				{
					return null;
				}
				Workspace workspace = workspaceDTO.Workspace;

				// Get the workspace details (for project and access info)
				IList<QueryWorkspace> queryWorkspaces = new List<QueryWorkspace>();
				QueryWorkspace queryWorkspace = new QueryWorkspace(repository.ConnectionInfo.RepositoryURI, workspace.ItemId, false, false);
				queryWorkspaces.Add(queryWorkspace);
				WorkspaceWorkingCopy wwc = new WorkspaceWorkingCopy(repository, workspace);
				WorkspaceDetailsDTO[] wdDTOs = GetWorkspaceDetails(queryWorkspaces.ToList(), refresh, new SubProgressMonitor(monitor, 5));
				List<string> processAreaItemIds = new List<string>();
				List<string> accessGroupItemIds = new List<string>();
				// Exactly one query was sent, so only the first result is read; the details array
				// is taken to have one entry per query, in query order.
				WorkspaceDetailsDTO wdDTO = wdDTOs[0];
				if (wdDTO == null)
				{
					// With no details the working copy is returned without its visibility set.
					return wwc;
				}
				ReadScopeDTO readScopeDTO = wdDTO.ReadScope;
				// The rest API only gives item ids, now get the name of the ProjectArea
				IAuditableHandle ah = readScopeDTO.DefersTo;
				if (ah != null)
				{
					// A handle that is neither a process area nor an access group is not
					// collected, so its visibility keeps the id but no name.
					if (ah is IProcessAreaHandle && !processAreaItemIds.Contains(ah.ItemId))
					{
						processAreaItemIds.Add(ah.ItemId);
					}
					else if (ah is IAccessGroupHandle && !accessGroupItemIds.Contains(ah.ItemId))
					{
						accessGroupItemIds.Add(ah.ItemId);
					}
				}
				IDictionary<string, string> defers = new Dictionary<string, string>();
				if (processAreaItemIds.Count > 0)
				{
					// Get the Process Area names
					ScmProcessAreaResult pars = ScmClient.DefaultInstance.GetProjectAreaDetails(repository, processAreaItemIds, new SubProgressMonitor(monitor, 20));
					if (pars != null && pars.ProcessAreas != null && pars.ProcessAreas.Length > 0)
					{
						foreach (ScmProcessArea par in pars.ProcessAreas)
						{
							// Process-area and access-group names share one dictionary keyed by
							// item id. The first name seen for an id wins, so a process-area name
							// is never replaced by an access-group name with the same id.
							if (!defers.ContainsKey(par.ItemId))
							{
								defers.Add(par.ItemId, par.Name);
							}
						}
					}
				}
				if (accessGroupItemIds.Count > 0)
				{
					// Get the Access Group names
					ScmAccessGroupList agls = ScmClient.DefaultInstance.GetAccessGroups(repository, accessGroupItemIds, null, new SubProgressMonitor(monitor, 60));
					if (agls != null && agls.AccessGroups != null && agls.AccessGroups.Length > 0)
					{
						foreach (ScmAccessGroup agl in agls.AccessGroups)
						{
							// Access groups are keyed by GroupContextId, not ItemId; this is the
							// value DefersTo.ItemId is later matched against.
							if (!defers.ContainsKey(agl.GroupContextId))
							{
								defers.Add(agl.GroupContextId, agl.Name);
							}
						}
					}
				}
				// The defers-to id is kept even when no name was resolved for it. The name is set
				// only when a matching id came back from the project-area or access-group lookup.
				SourceArtifactVisibility visibility = new SourceArtifactVisibility(readScopeDTO.ReadScope, readScopeDTO.DefersTo == null ? null : readScopeDTO.DefersTo.ItemId);
				if (readScopeDTO.DefersTo != null && defers.ContainsKey(readScopeDTO.DefersTo.ItemId))
				{
					visibility.OptionalDeferToName = defers[readScopeDTO.DefersTo.ItemId];
				}
				wwc.WorkspaceVisibility = visibility;
				return wwc;
			}
			finally
			{
				// Runs on every exit path, including early returns and exceptions, so the monitor
				// is always closed.
				monitor.Worked(10);
				monitor.Done();
			}
		}

		/// <summary>
		/// Gets the current contributor's workspaces.
		/// </summary>
		/// <param name="repository"> the repository to send the query to </param>
		/// <param name="monitor"> used to report progress when performing the operation
		/// </param>
		/// <returns> a list of WorkspaceWorkingCopys </returns>
		public List<WorkspaceWorkingCopy> GetCurrentContributorWorkspaces(ITeamRepository repository, IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_fetching_workspaces, 12);
			try
			{
				List<WorkspaceWorkingCopy> wwcs = new List<WorkspaceWorkingCopy>();
				monitor.Worked(1);

				// Get the workspaces
				Workspace[] workspaces = ScmClient.DefaultInstance.GetCurrentContributorWorkspaces(repository, new SubProgressMonitor(monitor, 5));
				// An empty list, never null, is returned when the user has no workspaces.
				if (workspaces == null || workspaces.Length == 0)
				{
					return wwcs;
				}
				IList<QueryWorkspace> queryWorkspaces = new List<QueryWorkspace>();
				foreach (Workspace workspace in workspaces)
				{
					QueryWorkspace queryWorkspace = new QueryWorkspace(repository.ConnectionInfo.RepositoryURI, workspace.ItemId, false, false);
					queryWorkspaces.Add(queryWorkspace);
				}
				// Lookup the access info and defers to info for the workspaces
				WorkspaceDetailsDTO[] wdDTOs = GetWorkspaceDetails(queryWorkspaces.ToList(), false, new SubProgressMonitor(monitor, 5));
				// The first non-null entry per item id wins; later duplicates are ignored.
				IDictionary<string, WorkspaceDetailsDTO> wdDTOMap = new Dictionary<string, WorkspaceDetailsDTO>();
				foreach (WorkspaceDetailsDTO wdDTO in wdDTOs)
				{
					if (wdDTO == null)
					{
						continue;
					}
					if (!wdDTOMap.ContainsKey(wdDTO.ItemId))
					{
						wdDTOMap.Add(wdDTO.ItemId, wdDTO);
					}
				}

				List<string> processAreaItemIds = new List<string>();
				List<string> accessGroupItemIds = new List<string>();
				for (int i = 0; i < workspaces.Length; i++)
				{
					Workspace workspace = workspaces[i];
					WorkspaceDetailsDTO wdDTO = wdDTOs[i];
					// The details array is read by position, so this only uses an entry whose
					// ItemId matches the workspace at the same index. Mismatched or null entries
					// are skipped and their defers-to ids are never collected.
					if (wdDTO == null || !wdDTO.ItemId.Equals(workspace.ItemId))
					{
						continue;
					}
					ReadScopeDTO readScopeDTO = wdDTO.ReadScope;
					// The rest API only gives item ids, now get the name of the ProjectArea
					IAuditableHandle ah = readScopeDTO.DefersTo;
					if (ah != null)
					{
						if (ah is IProcessAreaHandle && !processAreaItemIds.Contains(ah.ItemId))
						{
							processAreaItemIds.Add(ah.ItemId);
						}
						else if (ah is IAccessGroupHandle && !accessGroupItemIds.Contains(ah.ItemId))
						{
							accessGroupItemIds.Add(ah.ItemId);
						}
					}

				}
				IDictionary<string, string> defers = new Dictionary<string, string>();
				if (processAreaItemIds.Count > 0)
				{
					// Get the Process Area names
					ScmProcessAreaResult pars = ScmClient.DefaultInstance.GetProjectAreaDetails(repository, processAreaItemIds, new SubProgressMonitor(monitor, 60));
					if (pars != null && pars.ProcessAreas != null && pars.ProcessAreas.Length > 0)
					{
						foreach (ScmProcessArea par in pars.ProcessAreas)
						{
							if (!defers.ContainsKey(par.ItemId))
							{
								defers.Add(par.ItemId, par.Name);
							}
						}
					}
				}
				if (accessGroupItemIds.Count > 0)
				{
					// Get the Access Group names
					ScmAccessGroupList agls = ScmClient.DefaultInstance.GetAccessGroups(repository, accessGroupItemIds, null, new SubProgressMonitor(monitor, 60));
					if (agls != null && agls.AccessGroups != null && agls.AccessGroups.Length > 0)
					{
						foreach (ScmAccessGroup agl in agls.AccessGroups)
						{
							if (!defers.ContainsKey(agl.GroupContextId))
							{
								defers.Add(agl.GroupContextId, agl.Name);
							}
						}
					}
				}
				for (int i = 0; i < workspaces.Length; i++)
				{
					Workspace workspace = workspaces[i];
					WorkspaceWorkingCopy wwc = new WorkspaceWorkingCopy(repository, workspace);
					wwcs.Add(wwc);

					WorkspaceDetailsDTO wdDTO;
					// Visibility is matched by item id through the map rather than by position. A
					// workspace whose details came back out of order still gets its visibility,
					// though its defers-to name is found only if the first pass collected that id.
					wdDTOMap.TryGetValue(workspace.ItemId, out wdDTO);
					if (wdDTO == null)
					{
						continue;
					}
					ReadScopeDTO readScopeDTO = wdDTO.ReadScope;
					// Visibility starts with read scope
					SourceArtifactVisibility visibility = new SourceArtifactVisibility(readScopeDTO.ReadScope, readScopeDTO.DefersTo == null ? null : readScopeDTO.DefersTo.ItemId);
					if (readScopeDTO.DefersTo != null && defers.ContainsKey(readScopeDTO.DefersTo.ItemId))
					{
						visibility.OptionalDeferToName = defers[readScopeDTO.DefersTo.ItemId];
					}
					wwc.WorkspaceVisibility = visibility;
				}
				return wwcs;
			}
			finally
			{
				monitor.Worked(1);
				monitor.Done();
			}
		}

		/// <summary>
		/// Gets the stream with the specified item id.  If the
		/// stream does not exist then null is returned.
		/// </summary>
		/// <param name="projectArea"> the ProjectArea to query the stream for </param>
		/// <param name="workspaceItemId"> the stream Item ItemId
		/// </param>
		/// <param name="monitor"> used to report progress when performing the operation
		/// </param>
		/// <returns> the stream with the given Item ItemId or null if a workspace
		///         with that ItemId doesn't exist
		/// </returns>
		public StreamWorkingCopy GetStream(ProjectAreaWorkingCopy projectArea, string workspaceItemId, bool refresh, IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_fetching_workspaces, 100);
			try
			{
				monitor.Worked(10);
				// Get the stream
				com.ibm.team.scm.rest.dto.WorkspaceDTO workspaceDTO = ScmClient.DefaultInstance.GetWorkspace(projectArea.Parent, workspaceItemId, new SubProgressMonitor(monitor, 30));
				if (workspaceDTO == null)
				{
					return null;
				}
				Workspace workspace = workspaceDTO.Workspace;
				IList<TeamAreaWorkingCopy> tawcs = ProcessClient.DefaultInstance.GetTeamAreasForProjectArea(projectArea, new SubProgressMonitor(monitor, 20), false);

				// Get the stream details (for project area and access info)
				IList<QueryWorkspace> queryWorkspaces = new List<QueryWorkspace>();
				QueryWorkspace queryWorkspace = new QueryWorkspace(projectArea.Parent.ConnectionInfo.RepositoryURI, workspace.ItemId, false, false);
				queryWorkspaces.Add(queryWorkspace);
				WorkspaceDetailsDTO[] wdDTOs = GetWorkspaceDetails(queryWorkspaces.ToList(), refresh, new SubProgressMonitor(monitor, 5));
				StreamWorkingCopy swc = null;
				IDictionary<string, string> defers = new Dictionary<string, string>();
				// check ProjectArea
				if (workspace.Owner.ItemId.Equals(projectArea.DTO.ItemId))
				{
					swc = new StreamWorkingCopy(projectArea, workspace);
					// The owner's name is pre-seeded here so a read scope that defers to the
					// owning project or team area resolves its name without another request.
					defers.Add(projectArea.DTO.ItemId, projectArea.DTO.Name);
				}
				else
				{
					foreach (TeamAreaWorkingCopy tawc in tawcs)
					{
						if (workspace.Owner.ItemId.Equals(tawc.ItemId))
						{
							swc = new StreamWorkingCopy(tawc, workspace);
							defers.Add(tawc.ItemId, tawc.Name);
							break;
						}
					}
				}
				// A missing or empty details result returns the stream without its visibility set.
				if (swc == null || wdDTOs == null || wdDTOs.Length == 0)
				{
					return swc;
				}
				WorkspaceDetailsDTO wdDTO = wdDTOs[0];
				if (wdDTO == null || wdDTO.ReadScope == null)
				{
					return swc;
				}
				ReadScopeDTO readScopeDTO = wdDTO.ReadScope;
				String defersToId = null;
				String defersToName = null;
				if (readScopeDTO.DefersTo != null)
				{
					defersToId = readScopeDTO.DefersTo.ItemId;
					// check AccessGroup
					if (readScopeDTO.DefersTo is IAccessGroupHandle)
					{
						List<string> accessGroupItemIds = new List<string>
						{
							readScopeDTO.DefersTo.ItemId
						};
						// Only the single handle is looked up, and only the first returned group's
						// name is used.
						ScmAccessGroupList agls = ScmClient.DefaultInstance.GetAccessGroups(projectArea.Parent, accessGroupItemIds, null, new SubProgressMonitor(monitor, 20));
						if (agls != null && agls.AccessGroups != null && agls.AccessGroups.Length > 0)
						{
							defers.Add(readScopeDTO.DefersTo.ItemId, agls.AccessGroups[0].Name);
						}
					}
					// A defers-to id not found among the owner and the access group leaves
					// defersToName null; the id is still passed on.
					if (defers.ContainsKey(defersToId))
					{
						defersToName = defers[defersToId];
					}
				}
				SourceArtifactVisibility visibility = new SourceArtifactVisibility(readScopeDTO.ReadScope, defersToId, defersToName);
				swc.StreamVisibility = visibility;
				return swc;
			}
			finally
			{
				monitor.Worked(10);
				monitor.Done();
			}
		}

		/// <summary>
		/// Gets the streams owned by the specified ProjectArea and its team areas.
		/// </summary>
		/// <param name="projectArea"> the ProjectArea to query the streams for </param>
		/// <param name="monitor"> used to report progress when performing the operation
		/// </param>
		/// <returns> a list of StreamWorkingCopy </returns>
		public List<StreamWorkingCopy> GetStreamsForProjectArea(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_fetching_streams, 100);
			try
			{
				List<StreamWorkingCopy> swcs = new List<StreamWorkingCopy>();
				monitor.Worked(5);
				// Get the team areas on the ProjectArea so we can determine the correct owning
				// team for all streams on the ProjectArea
				IList<TeamAreaWorkingCopy> tawcs = ProcessClient.DefaultInstance.GetTeamAreasForProjectArea(projectArea, new SubProgressMonitor(monitor, 20), true);
				// Get the streams
				Workspace[] workspaces = ScmClient.DefaultInstance.GetStreamsForProjectArea(projectArea, new SubProgressMonitor(monitor, 25));
				// An empty list, never null, is returned when the project area has no streams.
				if (workspaces == null || workspaces.Length == 0)
				{
					return swcs;
				}
				IList<QueryWorkspace> queryWorkspaces = new List<QueryWorkspace>();
				foreach (Workspace workspace in workspaces)
				{
					QueryWorkspace queryWorkspace = new QueryWorkspace(projectArea.Parent.ConnectionInfo.RepositoryURI, workspace.ItemId, false, false);
					queryWorkspaces.Add(queryWorkspace);
				}
				WorkspaceDetailsDTO[] wdDTOs = GetWorkspaceDetails(queryWorkspaces.ToList(), false, new SubProgressMonitor(monitor, 25));
				// Lookup the access info and defers to info for the streams
				IDictionary<string, WorkspaceDetailsDTO> wdDTOMap = new Dictionary<string, WorkspaceDetailsDTO>();
				List<string> accessGroupItemIds = new List<string>();
				foreach (WorkspaceDetailsDTO wdDTO in wdDTOs)
				{
					if (wdDTO == null)
					{
						continue;
					}
					// Duplicate detail entries for the same item id are ignored; the first one is
					// used for both the map and the access-group collection.
					if (!wdDTOMap.ContainsKey(wdDTO.ItemId))
					{
						wdDTOMap.Add(wdDTO.ItemId, wdDTO);
						ReadScopeDTO readScopeDTO = wdDTO.ReadScope;
						// Access Group is the owning Team Area
						IAuditableHandle ah = readScopeDTO == null ? null : readScopeDTO.DefersTo;
						// Only access-group handles are collected here; project-area and team-area
						// names come from the owner match below, not from a lookup.
						if (ah is IAccessGroupHandle && !accessGroupItemIds.Contains(ah.ItemId))
						{
							accessGroupItemIds.Add(ah.ItemId);
						}
					}
				}
				IDictionary<string, string> defers = new Dictionary<string, string>();
				if (accessGroupItemIds.Count > 0)
				{
					// Get the Access Group names
					ScmAccessGroupList agls = ScmClient.DefaultInstance.GetAccessGroups(projectArea.Parent, accessGroupItemIds, null, new SubProgressMonitor(monitor, 20));
					if (agls != null && agls.AccessGroups != null && agls.AccessGroups.Length > 0)
					{
						foreach (ScmAccessGroup agl in agls.AccessGroups)
						{
							if (!defers.ContainsKey(agl.GroupContextId))
							{
								defers.Add(agl.GroupContextId, agl.Name);
							}
						}
					}
				}
				for (int i = 0; i < workspaces.Length; i++)
				{
					Workspace workspace = workspaces[i];
					StreamWorkingCopy swc = null;
					String defersToId = null;
					String defersToName = null;
					// check ProjectArea
					if (workspace.Owner.ItemId.Equals(projectArea.DTO.ItemId))
					{
						swc = new StreamWorkingCopy(projectArea, workspace);
						defersToId = projectArea.DTO.ItemId;
						defersToName = projectArea.DTO.Name;
					}
					else
					{
						foreach (TeamAreaWorkingCopy tawc in tawcs)
						{
							if (workspace.Owner.ItemId.Equals(tawc.ItemId))
							{
								swc = new StreamWorkingCopy(tawc, workspace);
								defersToId = tawc.ItemId;
								defersToName = tawc.Name;
								break;
							}
						}
					}
					// A stream whose owner is neither the project area nor a fetched team area is
					// left out.
					if (swc == null)
					{
						continue;
					}

					WorkspaceDetailsDTO wdDTO;
					wdDTOMap.TryGetValue(workspace.ItemId, out wdDTO);
					// Without details or a read scope, the stream is still added but its
					// visibility is left unset.
					if (wdDTO != null && wdDTO.ReadScope != null)
					{
						ReadScopeDTO readScopeDTO = wdDTO.ReadScope;
						// Access Group is the owning Team Area
						IAuditableHandle ah = readScopeDTO.DefersTo;
						// An access-group read scope overrides the owner-derived id and name. For
						// any other read scope the stream's visibility defers to its owning
						// project or team area. For example, a stream owned by team area T whose
						// read scope defers to access group G reports G's id and name, not T's.
						if (ah is IAccessGroupHandle)
						{
							defersToId = ah.ItemId;
							// If the group was not returned by the lookup, the id is still set but
							// the name becomes null, and the owner's name is dropped.
							defersToName = defers.ContainsKey(defersToId) ? defers[defersToId] : null;
						}
						SourceArtifactVisibility visibility = new SourceArtifactVisibility(readScopeDTO.ReadScope, defersToId, defersToName);
						swc.StreamVisibility = visibility;
					}
					swcs.Add(swc);
				}
				return swcs;
			}
			finally
			{
				monitor.Worked(5);
				monitor.Done();
			}
		}

		/// <summary>
		/// Gets the workspace details for the specified workspaces.
		/// </summary>
		/// <param name="workspaces"> a list of QueryWorkspaces with the required query info </param>
		/// <returns> an array of WorkspaceDetailsDTOs matching the input workspaces </returns>
		public WorkspaceDetailsDTO[] GetWorkspaceDetails(List<QueryWorkspace> workspaces, IProgressMonitor monitor)
		{
			// This overload always refreshes; callers that want cached details must pass false
			// explicitly.
			return GetWorkspaceDetails(workspaces, true, monitor);
		}

		/// <summary>
		/// Gets the workspace details for the specified workspaces.
		/// </summary>
		/// <param name="workspaces"> a list of QueryWorkspaces with the required query info </param>
		/// <returns> an array of WorkspaceDetailsDTOs matching the input workspaces </returns>
		public WorkspaceDetailsDTO[] GetWorkspaceDetails(List<QueryWorkspace> workspaces, bool refresh, IProgressMonitor monitor)
		{
			return GetWorkspaceDetails(workspaces, refresh, 20, monitor);
		}
	}
}
