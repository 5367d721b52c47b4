/*
 * Builds a SourceArtifactVisibility, made of a scope kind, the id of the item the scope defers to,
 * and a display name, for an item's read permissions. The first overload is given a scope kind and
 * looks up only the display name. It finds the name from a project area, a team area or an access
 * group, depending on the scope and on whether a deferred id or an owner is present. The second
 * overload works out the scope kind from a numeric permission mode, the owner's handle type and a
 * context id. Both overloads report progress on 100 units, with 80 of them handed to the single
 * lookup that runs. A failed lookup is traced and leaves the name null instead of throwing.
 */
using System;
using System.Diagnostics;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository.common;
using com.ibm.team.process;
using com.ibm.team.process.client;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.repository;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.vs.@internal.service.dto;
using com.ibm.team.process.common;


namespace com.ibm.team.scm.ui.util
{
	/// <summary>
	/// Utility methods for 'Shared' scope handling
	/// </summary>
	public static class ReadScopeUtils
	{
		/// <summary>
		/// The read permission modes of an item, as the repository numbers them.
		/// </summary>
		private enum Visibility
		{
			/// <summary>
			/// These values are matched against the readPermissionMode argument of the second
			/// overload through int casts.
			/// </summary>
			PUBLIC = 0,
			PRIVATE = 1,
			SHARED = 2
		}

		/// <summary>
		/// Compared with the context argument for contributor-owned public items. On a match, the
		/// result is the private scope, and the id itself becomes defersToItemId.
		/// </summary>
		private const string Custom_Private = "_p57xQODvEd2JvqtXLuqiiw";

		/// <summary>
		/// Computes the defaultReadScope(if not specified) and the defaultReadScopeName for the specified inputs.
		/// </summary>
		/// <param name="repository">Non-null ITeamRepository instance.</param>
		/// <param name="readScope">Read scope if specified, else null.</param>
		/// <param name="defersToItemId">The read scope's defersToItemId.</param>
		/// <param name="owner">The read scope's owner.</param> 
		/// <param name="monitor">An non-null IProgressMonitor instance.</param>
		/// <returns>SourceArtifactVisibility computed.</returns>
		public static SourceArtifactVisibility ComputeReadScope(ITeamRepository repository,
																string readScope,
																string defersToItemId,
																ScmHandle owner,
																IProgressMonitor monitor)
		{
			RTCTrace.Msg(TraceLevel.Verbose, "ReadScopeUtils: Entering ComputeReadScope");
			// Of the 100 units, 10 are reported here, 80 go to whichever lookup runs and the last
			// 10 come before the return. If no lookup runs, those 80 units are never reported.
			monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.SearchingProgressMsg, 100);
			try
			{
				string defaultReadScopeName = null;
				IProcessClient processClient = ProcessClient.DefaultInstance;
				monitor.Worked(10);

				// A null or empty scope returns UNKNOWN_SCOPE with no deferred id. The finally
				// block still traces the exit and calls Done.
				if (string.IsNullOrEmpty(readScope))
				{
					return new SourceArtifactVisibility(VisibilityData.UNKNOWN_SCOPE, null);
				}

				// A deferred id takes priority: when both it and an owner are given, the owner is
				// ignored.
				if (!string.IsNullOrEmpty(defersToItemId))
				{
					if (readScope.Equals(VisibilityData.CONTRIBUTOR_OWNED_PROJECT_SCOPE))
					{
						try
						{
							// If this throws, the catch logs the error and execution continues.
							// The result keeps the caller's scope and id but has a null name.
							var projectArea = processClient.GetProjectAreaByUUID(repository,
																					defersToItemId,
																					new SubProgressMonitor(monitor, 80));
							if (projectArea != null)
							{
								defaultReadScopeName = projectArea.DTO.Name;
							}
						}
						catch (Exception e)
						{
							RTCTrace.Msg(TraceLevel.Error, "ReadScopeUtils: Exception fetching project area in ComputeReadScope. " + e);
						}
					}
					else if (readScope.Equals(VisibilityData.TEAM_AREA_OWNED_PRIVATE_SCOPE))
					{
						try
						{
							var teamArea = processClient.GetTeamAreaByUUID(repository,
																			defersToItemId,
																			new SubProgressMonitor(monitor, 80));
							if (teamArea != null)
							{
								defaultReadScopeName = teamArea.Name;
							}
						}
						catch (Exception e)
						{
							RTCTrace.Msg(TraceLevel.Error, "ReadScopeUtils: Exception fetching team area in ComputeReadScope. " + e);
						}
					}
					else if (readScope.Equals(VisibilityData.ACCESS_GROUP_SCOPE))
					{
						try
						{
							// Only one id is requested, and only the first returned group's name
							// is used. No match or an empty result leaves the name null.
							var accessGroupMatches = ScmClient.DefaultInstance.GetAccessGroups(repository,
																								new System.Collections.Generic.List<string> { defersToItemId },
																								null,
																								new SubProgressMonitor(monitor, 80));
							if (accessGroupMatches != null && accessGroupMatches.AccessGroups != null && accessGroupMatches.AccessGroups.Length > 0)
							{
								defaultReadScopeName = accessGroupMatches.AccessGroups[0].Name;
							}
						}
						catch (Exception e)
						{
							RTCTrace.Msg(TraceLevel.Error, "ReadScopeUtils: Exception fetching access group in ComputeReadScope. " + e);
						}
					}
				}
				else if (owner != null)
				{
					if (readScope.Equals(VisibilityData.PROCESS_AREA_OWNED_PROJECT_SCOPE))
					{
						try
						{
							// The owner's item type picks the lookup, project area or team area.
							// Any other type leaves the name null.
							if (owner.ItemType == ProcessAreaWorkingCopy.PROJECT_AREA)
							{
								var projectArea = processClient.GetProjectAreaByUUID(repository,
																						owner.ItemId,
																						new SubProgressMonitor(monitor, 80));
								if (projectArea != null)
								{
									defaultReadScopeName = projectArea.DTO.Name;
								}
							}
							else if (owner.ItemType == ProcessAreaWorkingCopy.TEAM_AREA)
							{
								var teamArea = processClient.GetTeamAreaByUUID(repository,
																			owner.ItemId,
																			new SubProgressMonitor(monitor, 80));
								if (teamArea != null)
								{
									defaultReadScopeName = teamArea.Name;
								}
							}
						}
						catch (Exception e)
						{
							RTCTrace.Msg(TraceLevel.Error, "ReadScopeUtils: Exception fetching project area in ComputeReadScope. " + e);
						}
					}
				}

				// The caller's readScope and defersToItemId pass through unchanged; only the
				// display name is computed here.
				var readScopeHandle = new SourceArtifactVisibility(readScope, defersToItemId, defaultReadScopeName);

				monitor.Worked(10);
				return readScopeHandle;
			}
			finally
			{
				RTCTrace.Msg(TraceLevel.Verbose, "ReadScopeUtils: Exiting ComputeReadScope");
				// Runs on every path, including the early return and lookup failures, so the
				// monitor is always completed.
				monitor.Done();
			}
		}

		/// <summary>
		/// Computes the defaultReadScopeName, defersToItemId, readScope for the specified inputs.
		/// </summary>
		/// <param name="repository">Non-null ITeamRepository instance.</param>
		/// <param name="owner">The read scope's owner.</param>
		/// <param name="readPermissionMode">Read scope mode.</param>
		/// <param name="context">Custom private scope if this parameter is the custom private scope id.</param>
		/// <param name="monitor">A non-null IProgressMonitor instance.</param>
		/// <returns>SourceArtifactVisibility computed.</returns>
		public static SourceArtifactVisibility ComputeReadScope(ITeamRepository repository,
																IAuditableHandle owner,
																int readPermissionMode,
																string context,
																IProgressMonitor monitor)
		{
			RTCTrace.Msg(TraceLevel.Verbose, "ReadScopeUtils: Entering ComputeReadScope");
			monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.SearchingProgressMsg, 100);

			String defaultReadScopeName = null;
			String defersToItemId = null;
			// These defaults are returned when no case assigns them. For example, mode 3, a null
			// owner in the private case, or a failed lookup all yield UNKNOWN_SCOPE with a null id
			// and a null name.
			var readScope = VisibilityData.UNKNOWN_SCOPE;

			IProcessClient processClient = ProcessClient.DefaultInstance;
			monitor.Worked(10);
			switch (readPermissionMode)
			{
				// Public Mode: A few scenarios
				// 1) Customized public - Only users that can see the ItemOwner (ProjectArea) can see this Changeset/TipChange/Baseline/Stream/Workspace.
				// 		The defaultReadScopeName will always be scm name of the project area.
				// 2) Customized private - It is treated as private scope.
				// 3) Uncustomized public - Everyone in the repository can see the Changeset/TipChange/Baseline/Stream/Workspace/ChangeSet.
				case (int)Visibility.PUBLIC:
					// For a contributor owner, the context decides the scope. Null means public,
					// the Custom_Private id means private, and any other value, including an empty
					// string, is looked up as a project area UUID. If that project area is not
					// found, the scope stays unknown.
					if (owner is IContributorHandle)
					{
						if (context == null)
						{
							readScope = VisibilityData.PUBLIC_SCOPE;
						}
						else if (Custom_Private.Equals(context))
						{
							readScope = VisibilityData.PRIVATE_SCOPE;
							defersToItemId = context;
						}
						else
						{
							try
							{
								var projectArea = processClient.GetProjectAreaByUUID(repository,
																						context,
																						new SubProgressMonitor(monitor, 80));
								if (projectArea != null)
								{
									readScope = VisibilityData.CONTRIBUTOR_OWNED_PROJECT_SCOPE;
									defersToItemId = context;
									defaultReadScopeName = projectArea.DTO.Name;
								}
							}
							catch (Exception e)
							{
								RTCTrace.Msg(TraceLevel.Error, "ReadScopeUtils: Exception fetching project area in ComputeReadScope. " + e);
							}
						}
					}
					else if (owner is IProcessAreaHandle)
					{
						try
						{
							// An owner with an empty item id skips all lookups, so the scope stays
							// unknown. Team-area handles get a team lookup, and every other
							// process area gets a project lookup.
							if (!string.IsNullOrEmpty(owner.ItemId))
							{
								if (owner is ITeamAreaHandle)
								{
									var teamArea = processClient.GetTeamAreaByUUID(repository,
																			owner.ItemId,
																			new SubProgressMonitor(monitor, 80));
									if (teamArea != null)
									{
										defaultReadScopeName = teamArea.Name;
									}
								}
								else
								{
									var projectArea = processClient.GetProjectAreaByUUID(repository,
																						owner.ItemId,
																						new SubProgressMonitor(monitor, 80));
									if (projectArea != null)
									{
										defaultReadScopeName = projectArea.DTO.Name;
									}
								}
								// These lines run even when the lookup returned null, so the scope
								// can be set while the name is null. They are skipped only if the
								// lookup throws.
								readScope = VisibilityData.PROCESS_AREA_OWNED_PROJECT_SCOPE;
								defersToItemId = owner.ItemId;
							}
						}
						catch (Exception e)
						{
							RTCTrace.Msg(TraceLevel.Error, "ReadScopeUtils: Exception fetching project area in ComputeReadScope. " + e);
						}
					}
					break;
				case (int)Visibility.PRIVATE:
					// The owner must resolve as a team area. Unlike the process-area branch above,
					// the scope is set only when that lookup returns a team area.
					if (owner != null && !string.IsNullOrEmpty(owner.ItemId))
					{
						try
						{
							var teamArea = processClient.GetTeamAreaByUUID(repository,
																			owner.ItemId,
																			new SubProgressMonitor(monitor, 80));
							if (teamArea != null)
							{
								readScope = VisibilityData.TEAM_AREA_OWNED_PRIVATE_SCOPE;
								defaultReadScopeName = teamArea.Name;
								defersToItemId = owner.ItemId;
							}
						}
						catch (Exception e)
						{
							RTCTrace.Msg(TraceLevel.Error, "ReadScopeUtils: Exception fetching team area in ComputeReadScope. " + e);
						}
					}
					break;
				case (int)Visibility.SHARED:
					try
					{
						// Here the context is read as an access group id. The scope becomes
						// ACCESS_GROUP_SCOPE only if at least one group comes back, and the first
						// group's name is used.
						if (!string.IsNullOrEmpty(context))
						{
							var accessGroupMatches = ScmClient.DefaultInstance.GetAccessGroups(repository,
																								new System.Collections.Generic.List<string> { context },
																								null,
																								new SubProgressMonitor(monitor, 80));
							if (accessGroupMatches != null && accessGroupMatches.AccessGroups != null && accessGroupMatches.AccessGroups.Length > 0)
							{
								readScope = VisibilityData.ACCESS_GROUP_SCOPE;
								defersToItemId = context;
								defaultReadScopeName = accessGroupMatches.AccessGroups[0].Name;
							}
						}
					}
					catch (Exception e)
					{
						RTCTrace.Msg(TraceLevel.Error, "ReadScopeUtils: Exception fetching access group in ComputeReadScope. " + e);
					}
					break;
			}
			return new SourceArtifactVisibility(readScope, defersToItemId, defaultReadScopeName);
		}
	}
}
