/*
 * Wraps the filesystem REST proxy for a sandbox's component and baseline operations: combining a
 * delete with an add, reading baselines, listing the components of a workspace, and adding
 * components to a workspace from a seed. Most methods follow the same pattern. Each wraps the
 * caller's monitor with BeginWork, gets an IFilesystemRestClient from
 * FSServiceInterfaceManager.DefaultInstance, fills in a Parms object, posts it, and closes the
 * monitor in a finally block. The monitor is closed even when the request throws. Overloads that
 * take fewer arguments build the missing parameters and delegate to a fuller overload in this
 * class.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.rest.client.changeset;
using com.ibm.team.scm.common;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.repository.common;
using com.ibm.team.scm;
using com.ibm.team.filesystem.rest.client.workspace;

namespace com.ibm.team.filesystem.client
{
	public partial class FilesystemClient
	{
		/// <summary>
		/// Asks the server to record a deletion of oldName and an addition of newName in the
		/// sandbox copyFileArea as one combined change. The monitor is given 5 ticks: 1 for getting
		/// the proxy, 1 for each path, and 2 for the post.
		/// </summary>
		public void CombineDeleteAdd(string copyFileArea, string oldName, string newName, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
		{
			monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.filesystem.client.resources.FilesystemClientResources.FilesystemClient_operation_moving_resources, 5);
			try
			{
				com.ibm.team.filesystem.service.rest.IFilesystemRestClient proxy = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(copyFileArea, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 1));
				// A rooted path is passed through GetSandboxPath against copyFileArea before it is
				// sent. A path that is not rooted is sent as given.
				if (com.ibm.team.foundation.core.io.ResilientPath.IsPathRooted(oldName) == true)
				{
					oldName = GetSandboxPath(copyFileArea, oldName, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 1));
				}
				else
				{
					// Counts the tick that GetSandboxPath would have used, so the 5-tick total is
					// reached on either branch. The same applies to the newName branch below.
					monitor.Worked(1);
				}
				if (com.ibm.team.foundation.core.io.ResilientPath.IsPathRooted(newName) == true)
				{
					newName = GetSandboxPath(copyFileArea, newName, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 1));
				}
				else
				{
					monitor.Worked(1);
				}
				// The sandbox path is the unchanged copyFileArea. Only the two entry paths may
				// have been rewritten above.
				com.ibm.team.filesystem.client.rest.parameters.ParmsCombineDeleteAdd parmsCDA = new com.ibm.team.filesystem.client.rest.parameters.ParmsCombineDeleteAdd();
				parmsCDA.sandboxPath = copyFileArea;
				parmsCDA.deletion = oldName;
				parmsCDA.addition = newName;
				proxy.postCombineDeleteAdd(parmsCDA, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 2));
			}
			finally
			{
				monitor.Done();
			}
		}

		/// <summary>
		/// Passes the caller's parameters straight to getBaselines. The 12 ticks are split as 1
		/// before, 2 for the proxy, 8 for the request and 1 in finally. This proxy lookup passes no
		/// sandbox, unlike CombineDeleteAdd and GetLatestBaselineInWorkspace.
		/// </summary>
		public com.ibm.team.filesystem.rest.client.sync.GetBaselinesDTO GetBaselines(com.ibm.team.filesystem.client.rest.parameters.ParmsGetBaselines parms, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
		{
			monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.filesystem.client.resources.FilesystemClientResources.FilesystemClient_operation_fetching_baselines, 12);
			try
			{
				monitor.Worked(1);
				com.ibm.team.filesystem.service.rest.IFilesystemRestClient proxy = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 2));
				return proxy.getBaselines(parms, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 8));
			}
			finally
			{
				monitor.Worked(1);
				monitor.Done();
			}
		}

		/// <summary>
		/// Fetches the baselines with the given item ids from one repository. baselineIds must be
		/// non-null because ToArray is called on it, and its order is kept in the array that is
		/// sent.
		/// </summary>
		public com.ibm.team.filesystem.rest.client.sync.GetBaselinesDTO GetBaselines(com.ibm.team.repository.common.ITeamRepository repository, System.Collections.Generic.List<string> baselineIds, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
		{
			monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.filesystem.client.resources.FilesystemClientResources.FilesystemClient_operation_fetching_baselines, 12);
			try
			{
				monitor.Worked(1);
				com.ibm.team.filesystem.client.rest.parameters.ParmsGetBaselines parms = new com.ibm.team.filesystem.client.rest.parameters.ParmsGetBaselines();
				parms.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
				parms.baselineItemIds = baselineIds.ToArray();
				com.ibm.team.filesystem.service.rest.IFilesystemRestClient proxy = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 2));
				return proxy.getBaselines(parms, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 8));
			}
			finally
			{
				monitor.Worked(1);
				monitor.Done();
			}
		}

		/// <summary>
		/// Asks for baselines of a component, optionally within a workspace. When workspaceID is
		/// null, no workspace filter and no max are set. When it is given, max is 1, so the server
		/// is asked for a single entry.
		/// </summary>
		public com.ibm.team.filesystem.rest.client.sync.GetBaselinesDTO GetBaselines(com.ibm.team.repository.common.ITeamRepository repository, string workspaceID, string componentID, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
		{
			monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.filesystem.client.resources.FilesystemClientResources.FilesystemClient_operation_fetching_baselines, 12);
			try
			{
				monitor.Worked(1);
				com.ibm.team.filesystem.client.rest.parameters.ParmsGetBaselines parms = new com.ibm.team.filesystem.client.rest.parameters.ParmsGetBaselines();
				parms.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
				parms.componentItemId = componentID;
				parms.workspaceItemId = workspaceID;
				if (workspaceID != null)
				{
					parms.max = 1;
				}
				com.ibm.team.filesystem.service.rest.IFilesystemRestClient proxy = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 2));
				return proxy.getBaselines(parms, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 8));
			}
			finally
			{
				monitor.Worked(1);
				monitor.Done();
			}
		}

		/// <summary>
		/// Uses the repository's URI as the URL and delegates to the string overload, with the same
		/// sandbox and monitor.
		/// </summary>
		public com.ibm.team.filesystem.rest.client.core.BaselineDTO GetLatestBaselineInWorkspace(com.ibm.team.repository.common.ITeamRepository repository, string workspaceID, string componentID, string cfa, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
		{
			return this.GetLatestBaselineInWorkspace(repository.ConnectionInfo.RepositoryURI, workspaceID, componentID, cfa, monitor);
		}

		/// <summary>
		/// Returns the workspace baseline with the latest delivery date for the component, or falls
		/// back to the repository's only baseline. The 20 ticks cover 1 + 2 + 8, then 8 for the
		/// fallback query when it runs, then 1 in finally, so the total is 20 only on the fallback
		/// path.
		/// </summary>
		public com.ibm.team.filesystem.rest.client.core.BaselineDTO GetLatestBaselineInWorkspace(string repositoryUrl, string workspaceID, string componentID, string cfa, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
		{
			monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.filesystem.client.resources.FilesystemClientResources.FilesystemClient_operation_fetching_baselines, 20);
			try
			{
				monitor.Worked(1);
				com.ibm.team.filesystem.client.rest.parameters.ParmsGetBaselines parms = new com.ibm.team.filesystem.client.rest.parameters.ParmsGetBaselines();
				parms.repositoryUrl = repositoryUrl;
				parms.componentItemId = componentID;
				parms.workspaceItemId = workspaceID;
				// Sets max to 1, but the loop below still handles any number of returned entries.
				parms.max = 1;
				com.ibm.team.filesystem.service.rest.IFilesystemRestClient proxy = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(cfa, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 2));
				com.ibm.team.filesystem.rest.client.sync.GetBaselinesDTO baselinesDTO = proxy.getBaselines(parms, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 8));
				com.ibm.team.filesystem.rest.client.sync.BaselineHistoryEntryDTO[] baselines = baselinesDTO.BaselineHistoryEntriesInWorkspace;
				// The search starts at 0 and uses a strict greater-than. An entry whose
				// DeliveryDate is 0 or negative is never chosen, and on equal dates the first one
				// wins. Example: dates 100, 300, 300 pick the first 300 entry.
				long latestDeliveryDate = 0;
				com.ibm.team.filesystem.rest.client.core.BaselineDTO latestBaseline = null;
				// A non-null but empty array skips both the loop and the fallback, so null is
				// returned without a second request.
				if (baselines != null)
				{
					foreach (com.ibm.team.filesystem.rest.client.sync.BaselineHistoryEntryDTO baseline in baselines)
					{
						long deliveryDate = baseline.DeliveryDate;
						if (deliveryDate > latestDeliveryDate)
						{
							latestBaseline = baseline.Baseline;
							latestDeliveryDate = deliveryDate;
						}
					}
				}
				else
				{
					// See if this is an initial baseline.  If so, that counts - accept it!
					com.ibm.team.filesystem.client.rest.parameters.ParmsGetBaselines repoParms = new com.ibm.team.filesystem.client.rest.parameters.ParmsGetBaselines();
					repoParms.repositoryUrl = repositoryUrl;
					repoParms.componentItemId = componentID;
					repoParms.workspaceItemId = null;
					baselinesDTO = proxy.getBaselines(repoParms, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 8));
					com.ibm.team.filesystem.rest.client.core.BaselineDTO[] repoBaselines = baselinesDTO.BaselinesInRepository;
					// The fallback accepts a baseline only when the repository has exactly one for
					// the component. With zero baselines or with two or more, null is returned.
					if (repoBaselines != null && repoBaselines.Length == 1)
					{
						return repoBaselines[0];
					}
					return null;
				}
				return latestBaseline;
			}
			finally
			{
				monitor.Worked(1);
				monitor.Done();
			}
		}

		/// <summary>
		/// Posts a hierarchy request for the single baseline described by parms and returns the
		/// server's BaselineDTO unchanged. The ticks are split 1 + 2 + 8 + 1 like GetBaselines.
		/// </summary>
		public com.ibm.team.filesystem.rest.client.core.BaselineDTO GetBaselineHierarchy(com.ibm.team.filesystem.client.rest.parameters.ParmsBaseline parms, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
		{
			monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.filesystem.client.resources.FilesystemClientResources.FilesystemClient_operation_fetching_baselines, 12);
			try
			{
				monitor.Worked(1);
				com.ibm.team.filesystem.service.rest.IFilesystemRestClient proxy = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 2));
				return proxy.postBaselineHierarchy(parms, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 8));
			}
			finally
			{
				monitor.Worked(1);
				monitor.Done();
			}
		}

		/// <summary>
		/// Returns the baselines of a snapshot (baseline set) with their hierarchies. A baseline
		/// that is a direct sub-baseline of another baseline of the snapshot is not returned as a
		/// root of its own.
		/// </summary>
		public com.ibm.team.filesystem.rest.client.core.BaselineDTO[] GetBaselineSetHierarchyResult(string repositoryUri, string baselineSetItemId, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
		{
			// Of the 100 ticks, 20 go to reading the snapshot and 80 are shared among its
			// baselines.
			monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.filesystem.client.resources.FilesystemClientResources.FilesystemClient_operation_fetching_baselines, 100);
			try
			{
				com.ibm.team.repository.common.ITeamRepository repository = com.ibm.team.repository.client.internalimpl.TeamRepositoryClient.DefaultInstance.GetTeamRepository(repositoryUri);
				// A snapshot whose BaselineItemIds is null is treated as empty, so the loop is
				// skipped and an empty array is returned.
				string[] baselineItemIds = com.ibm.team.scm.client.ScmClient.DefaultInstance.GetSnapshot(repository, baselineSetItemId, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 20)).BaselineItemIds ?? new string[0];
				List<com.ibm.team.filesystem.rest.client.core.BaselineDTO> baselines = new List<com.ibm.team.filesystem.rest.client.core.BaselineDTO>();
				// Collects the ItemId of every direct sub-baseline of any fetched baseline. Deeper
				// levels are not walked here, only each baseline's own Subbaselines list.
				HashSet<string> subBaselineIds = new HashSet<string>();
				foreach (string baselineItemId in baselineItemIds)
				{
					com.ibm.team.filesystem.client.rest.parameters.ParmsBaseline parms = new com.ibm.team.filesystem.client.rest.parameters.ParmsBaseline();
					parms.repositoryUrl = repositoryUri;
					parms.baselineItemId = baselineItemId;
					// Math.Max keeps the divisor at least 1, and integer division rounds down.
					// Example: with 3 baselines each call gets 80 / 3 = 26 ticks, using 78 of the
					// 80.
					com.ibm.team.filesystem.rest.client.core.BaselineDTO baseline = this.GetBaselineHierarchy(parms, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 80 / Math.Max(1, baselineItemIds.Length)));
					baselines.Add(baseline);
					// A baseline without a hierarchy or without sub-baselines adds nothing to the
					// filter set, but is still kept as a candidate root.
					if (baseline.Hierarchy != null && baseline.Hierarchy.Subbaselines != null)
					{
						foreach (com.ibm.team.filesystem.rest.client.core.BaselineHierarchyDTO sub in baseline.Hierarchy.Subbaselines)
						{
							subBaselineIds.Add(sub.ItemId);
						}
					}
				}
				// The filter runs only after every baseline is fetched, so a sub-baseline is
				// dropped whether it came before or after its parent. Example: fetched A, B, C
				// where A lists B as a sub-baseline gives A, C. The snapshot order of the
				// survivors is kept.
				return baselines.FindAll(b => !subBaselineIds.Contains(b.ItemId)).ToArray();
			}
			finally
			{
				monitor.Done();
			}
		}

		/// <summary>
		/// Same as GetComponentsForWorkspace, with the refresh flag set to true.
		/// </summary>
		public System.Collections.Generic.List<com.ibm.team.filesystem.rest.client.core.WorkspaceComponentDTO> RefreshComponentsForWorkspace(com.ibm.team.repository.common.ITeamRepository repository, string workspaceID, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
		{
			return GetComponentsForWorkspace(repository, workspaceID, true, monitor);
		}

		/// <summary>
		/// Same as the flag overload, with the refresh flag set to false.
		/// </summary>
		public System.Collections.Generic.List<com.ibm.team.filesystem.rest.client.core.WorkspaceComponentDTO> GetComponentsForWorkspace(com.ibm.team.repository.common.ITeamRepository repository, string workspaceID, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
		{
			return GetComponentsForWorkspace(repository, workspaceID, false, monitor);
		}

		/// <summary>
		/// Returns a new list of the workspace's components, read through GetWorkspaceDetails. The
		/// refresh flag is not passed to that call. Of the 12 ticks, 1 + 8 + 1 are reported one by
		/// one, and Done closes the monitor.
		/// </summary>
		public System.Collections.Generic.List<com.ibm.team.filesystem.rest.client.core.WorkspaceComponentDTO> GetComponentsForWorkspace(com.ibm.team.repository.common.ITeamRepository repository, string workspaceID, bool refresh, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
		{
			monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.filesystem.client.resources.FilesystemClientResources.FilesystemClient_operation_fetching_components, 12);
			try
			{
				monitor.Worked(1);
				com.ibm.team.filesystem.rest.client.core.WorkspaceDetailsDTO workspaceDetails = GetWorkspaceDetails(repository, workspaceID, true, false, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 8));
				if (workspaceDetails != null)
				{
					com.ibm.team.filesystem.rest.client.core.WorkspaceComponentDTO[] componentDTOs = workspaceDetails.Components;
					// A missing details object, a null component array and an empty one all lead
					// to an empty list rather than null, so callers can iterate the result
					// directly.
					if (componentDTOs != null && componentDTOs.Length > 0)
					{
						System.Collections.Generic.List<com.ibm.team.filesystem.rest.client.core.WorkspaceComponentDTO> componentsForWorkspace = new System.Collections.Generic.List<com.ibm.team.filesystem.rest.client.core.WorkspaceComponentDTO>();
						componentsForWorkspace.AddRange(componentDTOs);
						return componentsForWorkspace;
					}
				}
				return new System.Collections.Generic.List<com.ibm.team.filesystem.rest.client.core.WorkspaceComponentDTO>();
			}
			finally
			{
				monitor.Worked(1);
				monitor.Done();
			}
		}

		/// <summary>
		/// Returns the workspace's components and reports the component hierarchies through the out
		/// parameter. The component list is never null. hierarchy stays null when the details, or
		/// their ComponentHierarchies, are missing or empty.
		/// </summary>
		public System.Collections.Generic.List<com.ibm.team.filesystem.rest.client.core.WorkspaceComponentDTO> GetComponentsWithHierarchyForWorkspace(com.ibm.team.repository.common.ITeamRepository repository, string workspaceID, out System.Collections.Generic.List<com.ibm.team.filesystem.rest.client.core.ComponentHierarchyDTO> hierarchy, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
		{
			monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.filesystem.client.resources.FilesystemClientResources.FilesystemClient_operation_fetching_components, 12);
			try
			{
				monitor.Worked(1);
				// Assigns the out parameter first, so every return path below leaves it set.
				hierarchy = null;
				System.Collections.Generic.List<com.ibm.team.filesystem.rest.client.core.WorkspaceComponentDTO> componentsForWorkspace = new System.Collections.Generic.List<com.ibm.team.filesystem.rest.client.core.WorkspaceComponentDTO>();
				// Uses the GetWorkspaceDetails overload with one more flag than
				// GetComponentsForWorkspace uses, passing true, true, false.
				com.ibm.team.filesystem.rest.client.core.WorkspaceDetailsDTO workspaceDetails = GetWorkspaceDetails(repository, workspaceID, true, true, false, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 8));
				if (workspaceDetails != null)
				{
					com.ibm.team.filesystem.rest.client.core.WorkspaceComponentDTO[] componentDTOs = workspaceDetails.Components;
					if (componentDTOs != null && componentDTOs.Length > 0)
					{
						componentsForWorkspace.AddRange(componentDTOs);
					}
					com.ibm.team.filesystem.rest.client.core.ComponentHierarchyDTO[] hierarchyDTOs = workspaceDetails.ComponentHierarchies;
					// An empty hierarchy array leaves hierarchy null rather than an empty list.
					// Callers must check for null before using it.
					if (hierarchyDTOs != null && hierarchyDTOs.Length > 0)
					{
						hierarchy = new System.Collections.Generic.List<com.ibm.team.filesystem.rest.client.core.ComponentHierarchyDTO>(hierarchyDTOs.Length);
						hierarchy.AddRange(hierarchyDTOs);
					}
				}
				return componentsForWorkspace;
			}
			finally
			{
				monitor.Worked(1);
				monitor.Done();
			}
		}

		/// <summary>
		/// Finds one component of the workspace by item id. The details are read, the component
		/// tree is built with SubcomponentsUtil, the tree is flattened, and the list is searched in
		/// order. The refresh flag is not used. componentID must be non-null, because Equals is
		/// called on it.
		/// </summary>
		public com.ibm.team.scm.common.ComponentWorkingCopy GetComponentForWorkspace(com.ibm.team.repository.common.ITeamRepository repository, com.ibm.team.scm.Workspace workspace, string componentID, bool refresh, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
		{
			monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.filesystem.client.resources.FilesystemClientResources.FilesystemClient_operation_fetching_components, 12);
			try
			{
				monitor.Worked(1);
				com.ibm.team.filesystem.rest.client.core.WorkspaceDetailsDTO workspaceDetails = GetWorkspaceDetails(repository, workspace.ItemId, true, true, false, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 8));
				if (workspaceDetails != null)
				{
					// The null checks keep the null instead of building an empty list, so
					// CreateComponentHierarchy can receive null for either argument.
					System.Collections.Generic.List<com.ibm.team.filesystem.rest.client.core.WorkspaceComponentDTO> componentsForWorkspace = (workspaceDetails.Components != null) ? new System.Collections.Generic.List<com.ibm.team.filesystem.rest.client.core.WorkspaceComponentDTO>(workspaceDetails.Components) : null;
					System.Collections.Generic.List<com.ibm.team.filesystem.rest.client.core.ComponentHierarchyDTO> hierarchy = (workspaceDetails.ComponentHierarchies != null) ? new System.Collections.Generic.List<com.ibm.team.filesystem.rest.client.core.ComponentHierarchyDTO>(workspaceDetails.ComponentHierarchies) : null;
					System.Collections.Generic.List<IHierarchicalComponentWorkingCopy> workingCopyHierarchy = SubcomponentsUtil.CreateComponentHierarchy(repository, workspace, componentsForWorkspace, hierarchy);
					System.Collections.Generic.List<ComponentWorkingCopy> components = SubcomponentsUtil.ConvertComponentTreeToFlatList(workingCopyHierarchy);
					// Returns the first component in the flattened list whose ItemId matches. If
					// no component matches, the search falls through to return null.
					foreach (ComponentWorkingCopy component in components)
					{
						if (componentID.Equals(component.ItemId))
						{
							return component;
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
		/// Adds or replaces each baselined component in the target workspace in one put-workspace
		/// request. It then returns working copies built from the workspace details in the server's
		/// reply. Of the 100 ticks, 10 + 10 + 30 + 20 are reported one by one, and Done closes the
		/// rest.
		/// </summary>
		public System.Collections.Generic.List<com.ibm.team.scm.common.ComponentWorkingCopy> AddSnapshotToWorkspace(com.ibm.team.repository.common.ITeamRepository repository, string targetWorkspaceId, System.Collections.Generic.List<string> existingComponentIds, System.Collections.Generic.List<com.ibm.team.scm.common.BaselinedComponent> componentsToAdd, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
		{
			monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.filesystem.client.resources.FilesystemClientResources.FilesystemClient_Operation_add_components, 100);
			try
			{
				monitor.Worked(10);
				com.ibm.team.filesystem.service.rest.IFilesystemRestClient proxy = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 10));
				com.ibm.team.filesystem.client.rest.parameters.ParmsPutWorkspace parms = new com.ibm.team.filesystem.client.rest.parameters.ParmsPutWorkspace();
				com.ibm.team.filesystem.client.rest.parameters.ParmsWorkspace parmsWorkspace = new com.ibm.team.filesystem.client.rest.parameters.ParmsWorkspace();
				parms.workspace = parmsWorkspace;
				parmsWorkspace.workspaceItemId = targetWorkspaceId;
				parmsWorkspace.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
				com.ibm.team.filesystem.client.rest.parameters.ParmsConfigurationChanges configChanges = new com.ibm.team.filesystem.client.rest.parameters.ParmsConfigurationChanges();
				parms.configurationChanges = configChanges;
				System.Collections.Generic.List<com.ibm.team.filesystem.client.rest.parameters.ParmsComponentChange> parmsComponents = new System.Collections.Generic.List<com.ibm.team.filesystem.client.rest.parameters.ParmsComponentChange>();
				// Each component keeps its own seed: its own baseline item id in its own
				// repository URL. That lets the components of one snapshot come from different
				// repositories.
				foreach (com.ibm.team.scm.common.BaselinedComponent componentToAdd in componentsToAdd)
				{
					string cmd = ADD_COMPONENT;
					// A component whose id is in existingComponentIds is sent with
					// REPLACE_COMPONENT, and any other with ADD_COMPONENT. With a null list, every
					// component is sent with ADD_COMPONENT. Example: existing [c1], adding c1 and
					// c2, gives replace c1 and add c2.
					if (existingComponentIds != null)
					{
						foreach (string existingId in existingComponentIds)
						{
							if (existingId.Equals(componentToAdd.ComponentId))
							{
								cmd = REPLACE_COMPONENT;
								break;
							}
						}
					}
					com.ibm.team.filesystem.client.rest.parameters.ParmsComponentChange parmsComponent = new com.ibm.team.filesystem.client.rest.parameters.ParmsComponentChange();
					parmsComponents.Add(parmsComponent);
					parmsComponent.cmd = cmd;
					parmsComponent.componentItemId = componentToAdd.ComponentId;
					com.ibm.team.filesystem.client.rest.parameters.ParmsComponentSeed seed = new com.ibm.team.filesystem.client.rest.parameters.ParmsComponentSeed();
					seed.repositoryUrl = componentToAdd.RepositoryUrl;
					seed.itemId = componentToAdd.BaselineItemId;
					seed.itemTypeId = BASELINE;
					parmsComponent.seed = seed;
				}
				// An empty componentsToAdd still sends the request, with an empty components
				// array.
				configChanges.components = System.Linq.Enumerable.ToArray(parmsComponents);
				PutWorkspaceResultDTO result = proxy.postPutWorkspace(parms, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 30));
				// The workspace object is fetched separately from the put result, and its
				// Workspace becomes the owner of the working copies built below.
				com.ibm.team.scm.rest.dto.WorkspaceDTO workspaceDTO = com.ibm.team.scm.client.ScmClient.DefaultInstance.GetWorkspace(repository, targetWorkspaceId, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 20));
				com.ibm.team.filesystem.rest.client.core.WorkspaceDetailsDTO workspaceDetails = result.Workspace;
				if (workspaceDetails != null)
				{
					com.ibm.team.filesystem.rest.client.core.WorkspaceComponentDTO[] workspaceComponents = workspaceDetails.Components;
					if (workspaceComponents != null && workspaceComponents.Length > 0)
					{
						System.Collections.Generic.List<com.ibm.team.scm.common.ComponentWorkingCopy> wcComponents = CreateComponentWorkingCopyList(repository, workspaceDTO.Workspace, workspaceComponents);
						return wcComponents;
					}
				}
				return new System.Collections.Generic.List<com.ibm.team.scm.common.ComponentWorkingCopy>();
			}
			finally
			{
				monitor.Done();
			}
		}

		/// <summary>
		/// Wraps the single componentId in a list and seeds it from the given baseline, using the
		/// baseline's own repository URL and the BASELINE seed type.
		/// </summary>
		public System.Collections.Generic.List<com.ibm.team.scm.common.ComponentWorkingCopy> AddBaselinedComponentWorkspace(com.ibm.team.repository.common.ITeamRepository repository, string targetWorkspaceId, System.Collections.Generic.List<string> existingComponentIds, com.ibm.team.filesystem.rest.client.core.BaselineDTO baselineDTO, string componentId, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
		{
			System.Collections.Generic.List<string> componentIds = new System.Collections.Generic.List<string>();
			componentIds.Add(componentId);
			return AddComponentsToWorkspaceFromSeed(repository, targetWorkspaceId, existingComponentIds, baselineDTO.ItemId, BASELINE, baselineDTO.RepositoryURL, componentIds, monitor);
		}

		/// <summary>
		/// Adds components that are seeded from another workspace. An empty componentsToAdd returns
		/// an empty list without contacting the server.
		/// </summary>
		public System.Collections.Generic.List<com.ibm.team.scm.common.ComponentWorkingCopy> AddComponentsToWorkspace(com.ibm.team.repository.common.ITeamRepository repository, string targetWorkspaceId, System.Collections.Generic.List<string> existingComponentIds, string seedWorkspaceId, System.Collections.Generic.List<com.ibm.team.scm.common.ComponentWorkingCopy> componentsToAdd, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
		{
			System.Collections.Generic.List<string> componentIds = new System.Collections.Generic.List<string>();
			if (componentsToAdd.Count > 0)
			{
				// Takes the seed repository from the first component only, so all components are
				// assumed to come from the repository of componentsToAdd[0].
				com.ibm.team.repository.common.ITeamRepository seedRepo = componentsToAdd[0].Repository;
				foreach (ComponentWorkingCopy component in componentsToAdd)
				{
					componentIds.Add(component.ItemId);
				}
				// Passes seedWorkspaceId with the WORKSPACE seed type, so every component is
				// copied from that one workspace.
				return AddComponentsToWorkspaceFromSeed(repository, targetWorkspaceId, existingComponentIds, seedWorkspaceId, WORKSPACE, seedRepo.ConnectionInfo.RepositoryURI, componentIds, monitor);
			}
			return new System.Collections.Generic.List<com.ibm.team.scm.common.ComponentWorkingCopy>();
		}

		/// <summary>
		/// General form of the add operation: every component id is seeded from the same item,
		/// seedId of type seedType in seedRepositoryURI. The ADD_COMPONENT or REPLACE_COMPONENT
		/// choice, the request and the result handling match AddSnapshotToWorkspace.
		/// </summary>
		public System.Collections.Generic.List<com.ibm.team.scm.common.ComponentWorkingCopy> AddComponentsToWorkspaceFromSeed(com.ibm.team.repository.common.ITeamRepository repository, string targetWorkspaceId, System.Collections.Generic.List<string> existingComponentIds, string seedId, string seedType, string seedRepositoryURI, System.Collections.Generic.List<string> componentsToAdd, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
		{
			monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.filesystem.client.resources.FilesystemClientResources.FilesystemClient_Operation_add_components, 100);
			try
			{
				monitor.Worked(10);
				com.ibm.team.filesystem.service.rest.IFilesystemRestClient proxy = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 10));
				com.ibm.team.filesystem.client.rest.parameters.ParmsPutWorkspace parms = new com.ibm.team.filesystem.client.rest.parameters.ParmsPutWorkspace();
				com.ibm.team.filesystem.client.rest.parameters.ParmsWorkspace parmsWorkspace = new com.ibm.team.filesystem.client.rest.parameters.ParmsWorkspace();
				parms.workspace = parmsWorkspace;
				parmsWorkspace.workspaceItemId = targetWorkspaceId;
				parmsWorkspace.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
				com.ibm.team.filesystem.client.rest.parameters.ParmsConfigurationChanges configChanges = new com.ibm.team.filesystem.client.rest.parameters.ParmsConfigurationChanges();
				// Marks the configuration change as hierarchical. AddSnapshotToWorkspace does not
				// set this flag.
				configChanges.hierarchicalOperation = true;
				parms.configurationChanges = configChanges;
				System.Collections.Generic.List<com.ibm.team.filesystem.client.rest.parameters.ParmsComponentChange> parmsComponents = new System.Collections.Generic.List<com.ibm.team.filesystem.client.rest.parameters.ParmsComponentChange>();
				foreach (string componentToAdd in componentsToAdd)
				{
					string cmd = ADD_COMPONENT;
					if (existingComponentIds != null)
					{
						foreach (string existingId in existingComponentIds)
						{
							// Compares the plain id strings. existingComponentIds entries must be
							// non-null, since Equals is called on each entry that is scanned
							// before a match.
							if (existingId.Equals(componentToAdd))
							{
								cmd = REPLACE_COMPONENT;
								break;
							}
						}
					}
					com.ibm.team.filesystem.client.rest.parameters.ParmsComponentChange parmsComponent = new com.ibm.team.filesystem.client.rest.parameters.ParmsComponentChange();
					parmsComponents.Add(parmsComponent);
					parmsComponent.cmd = cmd;
					parmsComponent.componentItemId = componentToAdd;
					com.ibm.team.filesystem.client.rest.parameters.ParmsComponentSeed seed = new com.ibm.team.filesystem.client.rest.parameters.ParmsComponentSeed();
					seed.repositoryUrl = seedRepositoryURI;
					seed.itemId = seedId;
					seed.itemTypeId = seedType;
					parmsComponent.seed = seed;
				}
				configChanges.components = System.Linq.Enumerable.ToArray(parmsComponents);
				PutWorkspaceResultDTO result = proxy.postPutWorkspace(parms, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 30));
				com.ibm.team.scm.rest.dto.WorkspaceDTO workspaceDTO = com.ibm.team.scm.client.ScmClient.DefaultInstance.GetWorkspace(repository, targetWorkspaceId, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 20));
				// The returned working copies come from the put result's workspace details. If the
				// server returns no details or no components, an empty list is returned rather
				// than null.
				com.ibm.team.filesystem.rest.client.core.WorkspaceDetailsDTO workspaceDetails = result.Workspace;
				if (workspaceDetails != null)
				{
					com.ibm.team.filesystem.rest.client.core.WorkspaceComponentDTO[] workspaceComponents = workspaceDetails.Components;
					if (workspaceComponents != null && workspaceComponents.Length > 0)
					{
						System.Collections.Generic.List<com.ibm.team.scm.common.ComponentWorkingCopy> wcComponents = CreateComponentWorkingCopyList(repository, workspaceDTO.Workspace, workspaceComponents);
						return wcComponents;
					}
				}
				return new System.Collections.Generic.List<com.ibm.team.scm.common.ComponentWorkingCopy>();
			}
			finally
			{
				monitor.Done();
			}
		}

		/// <summary>
		/// Creates the component with a null visibility scope and discards the ComponentDTO
		/// returned through the out parameter, keeping only the returned hierarchy list.
		/// </summary>
		public System.Collections.Generic.List<com.ibm.team.scm.common.IHierarchicalComponentWorkingCopy> CreateNewComponentForWorkspace(com.ibm.team.repository.common.ITeamRepository repository, com.ibm.team.scm.Workspace workspace, string componentName, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
		{
			com.ibm.team.filesystem.rest.client.core.ComponentDTO newComponent;
			return CreateNewComponentForWorkspace(repository, workspace, componentName, null, out newComponent, monitor);
		}

		/// <summary>
		/// Same as the shorter overload, but passes componentScope through, and still discards the
		/// new ComponentDTO.
		/// </summary>
		public System.Collections.Generic.List<com.ibm.team.scm.common.IHierarchicalComponentWorkingCopy> CreateNewComponentForWorkspace(com.ibm.team.repository.common.ITeamRepository repository, com.ibm.team.scm.Workspace workspace, string componentName, com.ibm.team.scm.common.SourceArtifactVisibility componentScope, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
		{
			com.ibm.team.filesystem.rest.client.core.ComponentDTO newComponent;
			return CreateNewComponentForWorkspace(repository, workspace, componentName, componentScope, out newComponent, monitor);
		}
	}
}
