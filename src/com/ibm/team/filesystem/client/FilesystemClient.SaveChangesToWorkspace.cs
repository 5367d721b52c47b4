/*
 * Client operations that work on workspaces, snapshots, change sets and copy file areas through a
 * filesystem REST client taken from FSServiceInterfaceManager.DefaultInstance.
 * SaveChangesToWorkspace creates the workspace first when no id is given. It then collects
 * property, component and flow target changes into one ParmsPutWorkspace request and sends it with
 * a single postPutWorkspace call. Component renames and owner changes are sent as separate calls
 * before that request. The other methods fetch or update snapshots (baseline sets), fetch change
 * sets, search a change set for one file's change, and add or remove a corruption listener. Each
 * method that calls the server starts its monitor with ProgressMonitorUtil.BeginWork, gives parts
 * of it to SubProgressMonitors, and calls Done in a finally block, so the monitor ends even when a
 * call throws.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.client.workitems;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.rest.client.workspace;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.process.common;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.editors;
using com.ibm.team.vs.@internal.service.dto;

namespace com.ibm.team.filesystem.client
{
	public partial class FilesystemClient
	{
		/// <summary>
		/// Creates or updates a workspace or stream and returns the workspace details from the put
		/// result, or null when the put returns nothing. The lists of existing components and flow
		/// targets are only read, to decide whether a seeded component is added or replaced.
		/// </summary>
		public WorkspaceDetailsDTO SaveChangesToWorkspace(com.ibm.team.repository.common.ITeamRepository repository, String workspaceId, String newName, String newDescription,
				bool isStream, Object newOwner, String newReadScope, String newReadScopeDefersToItemId,
				List<ComponentWorkingCopy> existingComponents,
				ComponentEditChanges componentEditChanges,
				List<FlowTargetWorkingCopy> existingFlowTargets,
				FlowTargetEditChanges flowTargetChanges, string exclusiveFileLockPatterns, IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, String.Format(FilesystemClientResources.FilesystemClient_operation_saving_changes, newName), 100);
			try
			{
				monitor.Worked(10); // Start - assuming that both create / update would take 50% of the time

				// create work space if required
				IFilesystemRestClient restClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 10));
				// A null workspaceId selects the create flow. Later this flag keeps name,
				// description, owner and read scope out of the put request, because creation has
				// already set them.
				bool isCreateFlow = false;
				if (workspaceId == null)
				{
					isCreateFlow = true;
				}

				PutWorkspaceResultDTO putWorkspaceResult = null;
				String ownerItemId = null;
				String ownerType = null;
				// The owner id comes from a different place for each working copy type. A
				// contributor owner sets only the id and leaves ownerType null, so no owner item
				// type is sent. Any other object, like a null owner, leaves both values null, so
				// the owner does not change.
				if (newOwner != null)
				{
					if (newOwner is ProjectAreaWorkingCopy)
					{
						ownerItemId = ((newOwner as ProjectAreaWorkingCopy).DTO as RepoItemDTO).ItemId;
						ownerType = PROJECT_AREA;
					}
					else if (newOwner is TeamAreaWorkingCopy)
					{
						ownerItemId = ((newOwner as TeamAreaWorkingCopy)).ItemId;
						ownerType = TEAM_AREA;
					}
					else if (newOwner is ContributorWorkingCopy)
					{
						ownerItemId = (newOwner as ContributorWorkingCopy).ItemId;
					}
				}

				//if creating a new work space
				if (isCreateFlow)
				{

					// The read scope stays null when newReadScope is null or empty. A defers-to id
					// is attached only when a scope is also given.
					VisibilityData readScopeVisibility = null;
					if (!String.IsNullOrEmpty(newReadScope))
					{
						readScopeVisibility = new VisibilityData();
						readScopeVisibility.Visibility = newReadScope;
						if (!String.IsNullOrEmpty(newReadScopeDefersToItemId))
						{
							readScopeVisibility.DefersToItemId = newReadScopeDefersToItemId;
						}
					}
					// Creation takes 20 ticks. Its returned ItemId replaces the null workspaceId,
					// so the put that follows targets the workspace just created.
					WorkspaceDetailsDTO wsDetailsDTO = CreateWorkspaceDetails(repository, newName, newDescription, isStream, (ownerItemId), (ownerType),
					readScopeVisibility, null, (false), new List<String>(), exclusiveFileLockPatterns, new SubProgressMonitor(monitor, 20));
					workspaceId = wsDetailsDTO.ItemId;
				}
				///////////////////////
				//Now perform the updates
				ParmsPutWorkspace postPutParms = new ParmsPutWorkspace();

				{
					// The workspace to change is named by its item id and by the repository URI of
					// the current connection.
					ParmsWorkspace parmsWorkspace = new ParmsWorkspace();
					postPutParms.workspace = (parmsWorkspace);
					parmsWorkspace.workspaceItemId = (workspaceId);
					parmsWorkspace.repositoryUrl = (repository.ConnectionInfo.RepositoryURI);
				}

				if (!isCreateFlow)
				{
					/* set the props first */
					postPutParms.name = (newName);
					postPutParms.description = (newDescription);
					if (ownerItemId != null)
					{
						postPutParms.newOwnerItemId = (ownerItemId);
					}
					if (ownerType != null)
					{
						postPutParms.newOwnerItemType = (ownerType);
					}

					// In the update flow a read scope object is always attached. When both strings
					// are empty its scope and defer_to fields stay unset.
					ParmsReadScope readScope = new ParmsReadScope();
					postPutParms.readScope = (readScope);
					if (!String.IsNullOrEmpty(newReadScope))
					{
						readScope.scope = (newReadScope);
					}

					if (!String.IsNullOrEmpty(newReadScopeDefersToItemId))
					{
						readScope.defer_to = (newReadScopeDefersToItemId);
					}


				}
				//first do component edits that require a rename;  this change has to be done outside of post/put

				if (componentEditChanges != null && componentEditChanges.ComponentChangesPresent)
				{
					// Each rename is its own RenameComponent call, sent before the put. The
					// 20-tick sub-monitor is split into one unit per component, so four renames
					// each use 5 of the parent's ticks.
					if (componentEditChanges.RenamedComponents != null && componentEditChanges.RenamedComponents.Count > 0)
					{
						SubProgressMonitor renameMon = new SubProgressMonitor(monitor, 20);
						renameMon.BeginWork(FilesystemClientResources.FilesystemClient_operation_rename_component, componentEditChanges.RenamedComponents.Count);
						foreach (ComponentWorkingCopy rcomp in componentEditChanges.RenamedComponents)
						{
							RenameComponent(repository, rcomp.ItemId, rcomp.Name, new SubProgressMonitor(renameMon, 1));
						}
					}

					// configurationChanges is attached only when component changes are present.
					// Otherwise the put carries no component changes at all.
					ParmsConfigurationChanges parmsConfigurationChanges = new ParmsConfigurationChanges();

					parmsConfigurationChanges.hierarchicalOperation = componentEditChanges.HierarchicalOperation;
					postPutParms.configurationChanges = (parmsConfigurationChanges);



					// Changes go into the list in this order: new components by name,
					// baseline-seeded components, workspace-seeded components, then removals. The
					// array sent keeps this order.
					List<ParmsComponentChange> parmsComponentChanges = new List<ParmsComponentChange>();

					if (componentEditChanges != null)
					{
						if (componentEditChanges.NewComponents != null)
						{
							foreach (String newComp in componentEditChanges.NewComponents)
							{
								ParmsComponentChange parmAddCompChange = new ParmsComponentChange();
								parmsComponentChanges.Add(parmAddCompChange);
								parmAddCompChange.cmd = (ADD_COMPONENT);
								parmAddCompChange.name = (newComp);
							}

						}

						//find baselined components to be added
						if (componentEditChanges.BaselinedComponentsToBeAdded != null && componentEditChanges.BaselinedComponentsToBeAdded.Count > 0)
						{
							// A baseline component is marked REPLACE_COMPONENT when an existing
							// component has the same item id, and ADD_COMPONENT otherwise. For
							// example, with existing components A and B, a baseline of B gives a
							// replace and a baseline of C gives an add. Either way the seed is the
							// baseline item in its own repository.
							foreach (BaselinedComponent baseComp in componentEditChanges.BaselinedComponentsToBeAdded)
							{
								String baseComponentId = baseComp.BaselineItemId;
								String ccmd = ADD_COMPONENT;

								if (existingComponents != null)
								{
									foreach (ComponentWorkingCopy existingComp in existingComponents)
									{
										if (existingComp.ItemId.Equals(baseComp.ComponentId))
										{
											ccmd = REPLACE_COMPONENT;
											break;
										}
									}
								}

								ParmsComponentChange parmAddCompChange = new ParmsComponentChange();
								parmsComponentChanges.Add(parmAddCompChange);
								parmAddCompChange.cmd = (ccmd);
								parmAddCompChange.componentItemId = (baseComp.ComponentId);
								ParmsComponentSeed parmComponentSeed = new ParmsComponentSeed();

								parmComponentSeed.repositoryUrl = (baseComp.RepositoryUrl);
								parmComponentSeed.itemId = (baseComponentId);
								parmComponentSeed.itemTypeId = (BASELINE);
								parmAddCompChange.seed = (parmComponentSeed);
							}
						}

						//find components to be added from another workspace
						if (componentEditChanges.ComponentsToBeAddedFromAnotherWorkspace != null && componentEditChanges.ComponentsToBeAddedFromAnotherWorkspace.Count > 0)
						{
							// The same add-or-replace test is used here, matched on the
							// component's own item id. The seed is the component's parent
							// workspace: its id is read through a cast to Item, and its URI comes
							// from the component's repository connection.
							foreach (ComponentWorkingCopy ncomp in componentEditChanges.ComponentsToBeAddedFromAnotherWorkspace)
							{
								String ccmd = ADD_COMPONENT;

								if (existingComponents != null)
								{
									foreach (ComponentWorkingCopy existingComp in existingComponents)
									{
										if (existingComp.ItemId.Equals(ncomp.ItemId))
										{
											ccmd = REPLACE_COMPONENT;
											break;
										}
									}
								}


								ParmsComponentChange parmAddCompChange = new ParmsComponentChange();
								parmsComponentChanges.Add(parmAddCompChange);
								parmAddCompChange.cmd = (ccmd);
								parmAddCompChange.componentItemId = (ncomp.ItemId);
								ParmsComponentSeed parmComponentSeed = new ParmsComponentSeed();

								parmComponentSeed.repositoryUrl = (ncomp.Repository.ConnectionInfo.RepositoryURI);
								parmComponentSeed.itemId = (((com.ibm.team.repository.Item)ncomp.Parent).ItemId);
								parmComponentSeed.itemTypeId = (WORKSPACE);
								parmAddCompChange.seed = (parmComponentSeed);
							}
						}



						//find components which have changed owners from the existing components in this work space

						SubProgressMonitor cOwnerMon = null;
						if (componentEditChanges.ComponentsThatChangedOwner != null && componentEditChanges.ComponentsThatChangedOwner.Count > 0)
						{
							cOwnerMon = new SubProgressMonitor(monitor, 20);
							cOwnerMon.BeginWork(FilesystemClientResources.FilesystemClient_operation_change_component_owner, componentEditChanges.ComponentsThatChangedOwner.Count);

							// The owner type depends on which owner is set: a contributor wins
							// over a team area, and if neither is set it is a project area. Each
							// change is a separate ChangeComponentOwner call made before the put.
							// It passes the component's current name and visibility, and the owner
							// id read from the component.
							foreach (ComponentOwnerChange cchange in componentEditChanges.ComponentsThatChangedOwner)
							{
								String ownerType1 = null;
								if (cchange.OwningContributor != null)
								{
									ownerType1 = CONTRIBUTOR;
								}
								else if (cchange.OwningTeamArea != null)
								{
									ownerType1 = TEAM_AREA;
								}
								else
								{
									ownerType1 = PROJECT_AREA;
								}

								ChangeComponentOwner(repository, cchange.Component.ItemId, cchange.Component.Name, cchange.Component.Owner.OwnerId, (ownerType1), cchange.Component.Visibility, new SubProgressMonitor(cOwnerMon, 1));
							}
						}

						// Removals are added last, after every add and replace entry.
						if (componentEditChanges.ComponentsToBeDeleted != null && componentEditChanges.ComponentsToBeDeleted.Count > 0)
						{
							foreach (ComponentWorkingCopy deletedComp in componentEditChanges.ComponentsToBeDeleted)
							{
								ParmsComponentChange parmRemoveCompChange = new ParmsComponentChange();
								parmRemoveCompChange.cmd = (REMOVE_COMPONENT);
								parmRemoveCompChange.componentItemId = (deletedComp.ItemId);
								parmsComponentChanges.Add(parmRemoveCompChange);
							}
						}

						parmsConfigurationChanges.components = (parmsComponentChanges.ToArray());


					}
				}

				if (flowTargetChanges != null && flowTargetChanges.FlowTargetChangesPresent)
				{
					// Keyed by flow target item id, so a scope change and a direction change for
					// the same target merge into one ParmsFlowTargetChange.
					IDictionary<String, ParmsFlowTargetChange> flowTargetChangeList = new Dictionary<String, ParmsFlowTargetChange>();
					if (flowTargetChanges.FlowTargetScopeChanges != null && flowTargetChanges.FlowTargetScopeChanges.Count > 0)
					{

						foreach (FlowTargetWorkingCopy ft in flowTargetChanges.FlowTargetScopeChanges)
						{
							// If a target appears more than once in the scope changes, only its
							// first entry is used.
							if (!flowTargetChangeList.ContainsKey(ft.ItemId))
							{
								ParmsFlowTargetChange tmp_ParmsFlowTargetChange = new ParmsFlowTargetChange();
								{
									ParmsWorkspace tmp_ParmsWorkspace = new ParmsWorkspace();
									tmp_ParmsFlowTargetChange.workspace = (tmp_ParmsWorkspace);
									tmp_ParmsWorkspace.workspaceItemId = (ft.ItemId);
									tmp_ParmsWorkspace.repositoryUrl = (ft.RepositoryUri);

								}

								tmp_ParmsFlowTargetChange.scopedComponentItemIds = (ft.ScopedComponentItemIds.ToArray());
								flowTargetChangeList.Add(ft.ItemId, tmp_ParmsFlowTargetChange);

							}

						}

					}


					if (flowTargetChanges.FlowTargetDirectionChanges != null && flowTargetChanges.FlowTargetDirectionChanges.Count > 0)
					{
						foreach (FlowTargetWorkingCopy ft in flowTargetChanges.FlowTargetDirectionChanges)
						{
							// Both flags give "incoming_outgoing", only incoming gives "incoming",
							// only outgoing gives "outgoing", and neither gives a null direction.
							String direction = (ft.IncomingFlow && ft.OutgoingFlow) ? "incoming_outgoing" :
								   (ft.IncomingFlow) ? "incoming" :
								   (ft.OutgoingFlow) ? "outgoing" : null;

							ParmsFlowTargetChange flowChange = null;
							// When a scope change already made an entry for this target, the
							// direction is set on that same object. For example, target T with a
							// scope change and incoming flow becomes one entry with both
							// scopedComponentItemIds and "incoming". The indexer assignment below
							// adds a new entry or overwrites the existing one.
							if (!flowTargetChangeList.ContainsKey(ft.ItemId))
							{
								ParmsFlowTargetChange tmp_ParmsFlowTargetChange = new ParmsFlowTargetChange();
								{
									ParmsWorkspace tmp_ParmsWorkspace = new ParmsWorkspace();
									tmp_ParmsFlowTargetChange.workspace = (tmp_ParmsWorkspace);
									tmp_ParmsWorkspace.workspaceItemId = (ft.ItemId);
									tmp_ParmsWorkspace.repositoryUrl = (ft.RepositoryUri);
									flowChange = tmp_ParmsFlowTargetChange;
								}

							}
							else
							{
								flowChange = flowTargetChangeList[ft.ItemId];
							}

							flowChange.flowDirection = (direction);
							flowTargetChangeList[ft.ItemId] = flowChange;

						}

					}

					if (flowTargetChangeList.Count > 0)
					{

						// The array is sized to the dictionary and filled in its enumeration
						// order. With no scope or direction changes, flowTargets stays unset.
						postPutParms.flowTargets = (new ParmsFlowTargetChange[flowTargetChangeList.Count]);
						flowTargetChangeList.Values.CopyTo(postPutParms.flowTargets, 0);
					}

					// Flow targets to remove are sent as a separate list of workspaces, named by
					// item id and repository URI.
					if (flowTargetChanges.FlowTargetsToRemove != null && flowTargetChanges.FlowTargetsToRemove.Count > 0)
					{
						List<ParmsWorkspace> flowTargetsToRemove = new List<ParmsWorkspace>();
						foreach (FlowTargetWorkingCopy ft in flowTargetChanges.FlowTargetsToRemove)
						{
							ParmsWorkspace parmWorkspace = new ParmsWorkspace();
							parmWorkspace.workspaceItemId = (ft.ItemId);
							parmWorkspace.repositoryUrl = (ft.RepositoryUri);
							flowTargetsToRemove.Add(parmWorkspace);
						}

						postPutParms.flowTargetsToRemove = (flowTargetsToRemove.ToArray());
					}

					// Each of the four current and default flow target settings goes into the
					// request only when a new value is given. Otherwise the server keeps its
					// present setting.
					if (flowTargetChanges.NewCurrentIncomingFlowTarget != null)
					{
						ParmsWorkspace parmWorkspace = new ParmsWorkspace();
						parmWorkspace.workspaceItemId = (flowTargetChanges.NewCurrentIncomingFlowTarget.ItemId);
						parmWorkspace.repositoryUrl = (flowTargetChanges.NewCurrentIncomingFlowTarget.RepositoryUri);

						postPutParms.currentIncomingFlowTarget = (parmWorkspace);
					}

					if (flowTargetChanges.NewCurrentOutgoingFlowTarget != null)
					{
						ParmsWorkspace parmWorkspace = new ParmsWorkspace();
						parmWorkspace.workspaceItemId = (flowTargetChanges.NewCurrentOutgoingFlowTarget.ItemId);
						parmWorkspace.repositoryUrl = (flowTargetChanges.NewCurrentOutgoingFlowTarget.RepositoryUri);

						postPutParms.currentOutgoingFlowTarget = (parmWorkspace);
					}

					if (flowTargetChanges.NewDefaultIncomingFlowTarget != null)
					{
						ParmsWorkspace parmWorkspace = new ParmsWorkspace();
						parmWorkspace.workspaceItemId = (flowTargetChanges.NewDefaultIncomingFlowTarget.ItemId);
						parmWorkspace.repositoryUrl = (flowTargetChanges.NewDefaultIncomingFlowTarget.RepositoryUri);

						postPutParms.defaultIncomingFlowTarget = (parmWorkspace);
					}

					if (flowTargetChanges.NewDefaultOutgoingFlowTarget != null)
					{
						ParmsWorkspace parmWorkspace = new ParmsWorkspace();
						parmWorkspace.workspaceItemId = (flowTargetChanges.NewDefaultOutgoingFlowTarget.ItemId);
						parmWorkspace.repositoryUrl = (flowTargetChanges.NewDefaultOutgoingFlowTarget.RepositoryUri);

						postPutParms.defaultOutgoingFlowTarget = (parmWorkspace);
					}
				}



		        // Lock patterns are set in both flows. In the create flow they were also passed to
		        // creation.
		        postPutParms.exclusiveFileLockPatterns = (exclusiveFileLockPatterns);
                // This one call sends all collected property, component and flow target changes
                // and takes 20 ticks.
                putWorkspaceResult = restClient.postPutWorkspace(postPutParms, new SubProgressMonitor(monitor, 20));
	            return putWorkspaceResult == null ? null : putWorkspaceResult.Workspace;
		    }
			finally
			{
				// Runs on success and on failure alike, so the monitor always gets its last 10
				// ticks and is marked done.
				monitor.Worked(10);
				monitor.Done();
			}
		}

		/// <summary>
		/// Passes the caller's parameters straight to getBaselineSets and returns the DTO
		/// unchanged. The 12 units are 1 at the start, 2 for the client, 8 for the call and 1 in
		/// finally.
		/// </summary>
		public GetBaselineSetsDTO GetSnapshots(ParmsWorkspace parms, IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_fetching_snapshots, 12);
			try
			{
				monitor.Worked(1);
				IFilesystemRestClient restClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2));

				GetBaselineSetsDTO result = restClient.getBaselineSets(parms, new SubProgressMonitor(monitor, 8));
				return result;
			}
			finally
			{
				monitor.Worked(1);
				monitor.Done();
			}
		}

		/// <summary>
		/// Turns the snapshots of one workspace into working copies. Each baseline set becomes a
		/// BaselineSetWorkingCopy, and each of its baseline ids becomes a BaselineWorkingCopy owned
		/// by the workspace. A null or empty result gives an empty list, not null.
		/// </summary>
		public List<BaselineSetWorkingCopy> GetSnapshots(com.ibm.team.repository.common.ITeamRepository repository, Workspace workspace, IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_fetching_snapshots, 10);
			try
			{
				IFilesystemRestClient restClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2));
				ParmsWorkspace parms = new ParmsWorkspace();
				parms.repositoryUrl = (repository.ConnectionInfo.RepositoryURI);
				parms.workspaceItemId = ((com.ibm.team.repository.Item)workspace).ItemId;

				// The workspace item id is read through a cast to Item. BaselineSets is read
				// directly from the returned DTO.
				BaselineSetDTO[] baselineSetList = restClient.getBaselineSets(parms, new SubProgressMonitor(monitor, 8)).BaselineSets;

				List<BaselineSetWorkingCopy> list = new List<BaselineSetWorkingCopy>();

				if (baselineSetList != null && baselineSetList.Length > 0)
				{
					foreach (BaselineSetDTO dto in baselineSetList)
					{
						BaselineSetWorkingCopy baselineSetWorkingCopy = new BaselineSetWorkingCopy(dto.ItemId, dto.Name, workspace, repository);
						list.Add(baselineSetWorkingCopy);
						String[] baselineItemIds = dto.BaselineItemIds;
						if (baselineItemIds != null)
						{
							foreach (String bId in baselineItemIds)
							{
								BaselineWorkingCopy bwc = new BaselineWorkingCopy();
								bwc.ItemId = (bId);
								bwc.Repository = repository;
								bwc.Owner = workspace;

								baselineSetWorkingCopy.Baselines.Add(bwc);
							}
						}
					}
				}
				return list;
			}
			finally
			{
				monitor.Done();
			}

		}

		/// <summary>
		/// Sends new name, comment and promotion workspace for one snapshot, named by id and
		/// repository URL. The values are passed as given, and the server's response is not kept.
		/// </summary>
		public void UpdateBaselineSet(String name, String comment, String baselineSetItemId, String repositoryUrl, ParmsWorkspace promotionWorkspace, IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_update_snapshot, 10);

			try
			{
				ParmsBaselineSet baselineSet = new ParmsBaselineSet();
				baselineSet.repositoryUrl = (repositoryUrl);
				baselineSet.baselineSetItemId = (baselineSetItemId);

				ParmsUpdateBaselineSet parms = new ParmsUpdateBaselineSet();
				parms.baselineSet = (baselineSet);
				parms.name = (name);
				parms.comment = (comment);
				parms.promotionWorkspace = (promotionWorkspace);

				IFilesystemRestClient restClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2));
				restClient.postUpdateBaselineSet(parms, new SubProgressMonitor(monitor, 8));
			}
			finally
			{
				monitor.Done();
			}
		}

		/// <summary>
		/// Passes the caller's parameters straight to getChangeSets. 2 of the 10 units go to
		/// getting the client and 8 to the call.
		/// </summary>
		public ChangeSetSyncDTO[] GetChangeSetDTOs(ParmsGetChangeSets parms, IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FetchingChangeSetDetails_Progress, 10);
			try
			{
				IFilesystemRestClient restClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2));
				return restClient.getChangeSets(parms, new SubProgressMonitor(monitor, 8));
			}
			finally
			{
				monitor.Done();
			}

		}


		/// <summary>
		/// Wraps the single id in an array and uses the caller's monitor as it is. Returns the
		/// first result, or null when the result is null or empty.
		/// </summary>
		public ChangeSetSyncDTO GetChangeSetInWorkspace(com.ibm.team.repository.common.ITeamRepository repository, String workspaceId, String changeSetId, IProgressMonitor monitor)
		{
			ChangeSetSyncDTO[] changeSets = GetChangeSetsInWorkspace(repository, workspaceId, new string[] { changeSetId }, monitor);
			if (changeSets != null && changeSets.Length > 0)
			{
				return changeSets[0];
			}

			return null;

		}

		/// <summary>
		/// The context names the workspace, so change sets are resolved in that workspace.
		/// includeChanges is set so the returned DTOs carry the folder and file changes that
		/// FindChangeForFile searches.
		/// </summary>
		public ChangeSetSyncDTO[] GetChangeSetsInWorkspace(com.ibm.team.repository.common.ITeamRepository repository, String workspaceId, string[] changeSetIds, IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FetchingChangeSetDetails_Progress, 10);
			try
			{
				FSServiceInterfaceManager instance = FSServiceInterfaceManager.DefaultInstance;
				IFilesystemRestClient restClient = instance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2));

				ParmsContext context = new ParmsContext();
				context.repositoryUrl = (repository.ConnectionInfo.RepositoryURI);
				context.itemId = (workspaceId);
				context.type = (WORKSPACE);

				ParmsResolveChangeSet resolveChangeSet = new ParmsResolveChangeSet();
				resolveChangeSet.context = (context);
				resolveChangeSet.includeChanges = true;

				ParmsGetChangeSets parms = new ParmsGetChangeSets();
				parms.changeSetItemIds = (changeSetIds); ;
				parms.repositoryUrl = (repository.ConnectionInfo.RepositoryURI);
				parms.settings = (resolveChangeSet);

				return restClient.getChangeSets(parms, new SubProgressMonitor(monitor, 8));
			}
			finally
			{
				monitor.Done();
			}

		}

		/// <summary>
		/// Searches in two levels, folder groups and then the changes inside each, and returns the
		/// first change whose VersionableItemId equals fileItemId. It returns null when nothing
		/// matches or there are no changes. No server call is made.
		/// </summary>
		public ChangeSyncDTO FindChangeForFile(ChangeSetSyncDTO changeSet, String fileItemId)
		{
			if (changeSet.Changes == null)
			{
				return null;
			}
			foreach (ChangeFolderSyncDTO folderChange in changeSet.Changes)
			{
				if (folderChange.Changes != null)
				{
					foreach (ChangeSyncDTO change in folderChange.Changes)
					{
						if (change.VersionableItemId.Equals(fileItemId))
						{
							return change;
						}
					}
				}
			}

			return null;
		}

		public void RegisterCorruptionListener(string copyFileArea, string listenerKey, bool addListener, IProgressMonitor monitor)
        {
			// In Basic mode the progress text is the work area listener message; in any other mode
			// it is the general one.
			String messageKey = ClientEnvironment.ModeOfOperation.Equals(ModeOfOperation.Basic) ? 
                FilesystemClientResources.REGISTERING_CORRUPTION_WORKAREA_LISTENER : 
                FilesystemClientResources.REGISTERING_CORRUPTION_LISTENER;
			monitor = ProgressMonitorUtil.BeginWork(monitor, messageKey, 10);
            try
            {
                /*
                 * RTC NET Client will now directly communicate with the copy file service.
                 */
                IFilesystemRestClient restClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(copyFileArea, new SubProgressMonitor(monitor, 2));
                // The client is obtained for the given copy file area. The monitor's 10 units go 2
                // to the client, 2 here and 6 to the post.
                monitor.Worked(2);
                ParmsCorruptionListener postArgs = new ParmsCorruptionListener();
                postArgs.addListener = addListener;
                postArgs.listenerKey = listenerKey;
                // addListener true registers the listener under listenerKey, and false removes it.
                restClient.postCorruptionListener(postArgs, new SubProgressMonitor(monitor, 6));
                //success
            }
            catch (com.ibm.team.repository.TeamRepositoryException tre)
            {
                // Only TeamRepositoryException is logged, at warning level, before the bare throw
                // rethrows it with its stack kept. Other exceptions pass through without logging.
                RTCTrace.Msg(TraceLevel.Warning, "Exception occured while adding/removing corruption listener: \n");
                RTCTrace.Msg(TraceLevel.Warning, tre.ToString());
                throw;
            }
            finally
            {

                monitor.Done();
            }
        }

		public bool Repair(String copyFileArea, IProgressMonitor monitor)
		{
            // This overload always calls the full Repair with shareRefresh set to true.
            return Repair(copyFileArea, /*shareRefresh*/true, monitor);
		}
	}
}
