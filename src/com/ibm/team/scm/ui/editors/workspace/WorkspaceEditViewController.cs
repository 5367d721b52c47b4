using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.repository;
using com.ibm.team.repository.client;
using com.ibm.team.repository.dtos;
using com.ibm.team.foundation.ui.editors;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.process.common;
using com.ibm.team.filesystem.client;
using com.ibm.team.scm;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.common.editors;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.scm.client;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.process.client;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.process;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.foundation.ui;
using com.ibm.team.vs.@internal.service.dto;
using WorkspaceDTO = com.ibm.team.scm.rest.dto.WorkspaceDTO;

namespace com.ibm.team.scm.ui.editors.workspace
{
	/**
	 * A view controller to control a Workspace or Stream view.
	 */
	public class WorkspaceEditViewController : RtcEditViewController
	{
		/** 
		 * Workspace or Stream data
		 */
		private WorkspaceEditorData data;

		/**
		 * Main tab control
		 */
		private WorkspaceEditOverviewTab tabControl;
		
		/**
		 * Container for name caption and stream type icon
		 */
		private TabbedEditorDefaultCaption captionControl;

		/**
		 * True if a save request succeeded without throwing an exception
		 */
		private bool saveSucceeded;

		// the identifier of the workspace or stream that is being edited or added currently; is being shared with derived classes
		private string workspaceId;

		/**
		 * Signifies that a new component has been added to the editor, and the workspace tree should be refreshed.
		 */
		public event EventHandler<ComponentOperationEventArgs> ComponentAddedInEditor;
	
	
		/**
		 * The controller to process editor events
		 * 
		 * @param parent             the window to base dialogs on
		 * @param uniqueFileName     the editor file name
		 * @param uniqueDocumentId   the unique editor ID
		 */
		public WorkspaceEditViewController(DependencyObject parent, String uniqueFileName, uint uniqueDocumentId)
			: base(parent, uniqueFileName, uniqueDocumentId, false)
		{
			
		}
		
		/**
		 * The controller to process editor events
		 * 
		 * @param parent             the window to base dialogs on
		 * @param uniqueFileName     the editor file name
		 * @param uniqueDocumentId   the unique editor ID
		 * @param newArtifact        true if this is being created for a new item
		 */
		public WorkspaceEditViewController(DependencyObject parent, String uniqueFileName, uint uniqueDocumentId, bool newArtifact)
			: base(parent, uniqueFileName, uniqueDocumentId, newArtifact)
		{
		}		
		
		/**
		 * @see RtcEditViewController#InitializeBeforeLoad()
		 */
		protected override void InitializeBeforeLoad()
		{
		}
		
		/**
		 * @see RtcEditViewController#CheckMandatoryFields()
		 */
		public override bool CheckMandatoryFields()
		{			
			// Only streams have mandatory fields: the owner must not be the no-owner entry and the
			// name must not be empty. Workspaces and null data always pass.
			if (data != null && data.IsStream)
			{
				// The owner is compared ignoring case against the localized no-owner text, so it
				// assumes Owner holds the display string.
				if (data.Owner.Equals(ScmUILibrary_VSResources.OWNER_NONE, StringComparison.OrdinalIgnoreCase)
				    || String.IsNullOrEmpty(data.WorkspaceName))
				{
					return false;
				}
			}

			return true;
		}		

		/**
		 * Method to refresh the flow targets of a workspace
		 * 
		 * @param monitor to report progress on
		 */
		internal void RefreshFlowTargets(IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUILibrary_VSResources.FETCHING_COMPONENTS_MESSAGE, 100);
			try
			{
				monitor.Worked(10);

				// When the repository is missing or logged out, this returns quietly with the old
				// flow targets unchanged instead of failing.
				if (data.Repository == null || data.Repository.State != TeamRepositoryState.LOGGED_IN)
				{
					return;
				}

				FilesystemClient fsClient = FilesystemClient.DefaultInstance;

				// The full details are fetched again because GetWorkspaceFlowTargets reads
				// FlowEntries from data.WorkspaceDetails.
				data.WorkspaceDetails = fsClient.GetWorkspaceDetails(data.Repository, data.WorkspaceId, true, true, true, 
				                                           new SubProgressMonitor(monitor, 50));
				if (data.WorkspaceDetails == null)
				{
					RTCTrace.Msg(TraceLevel.Warning, string.Format("WorkspaceEditViewController: Could not find workspace with ID {0} in repository {1}", 
					                                                data.WorkspaceId, data.Repository.ConnectionInfo.RepositoryURI));
					throw new TeamRepositoryException(ScmUILibrary_VSResources.NOT_FOUND_STREAM_WORKSPACE);
				}

				GetWorkspaceFlowTargets(monitor);
			}
			finally
			{
				monitor.Done();
			}
		}

		/**
		 * @see RtcEditViewController#Cleanup()
		 */
		protected override void Cleanup()
		{
			if (captionControl != null)
			{
				captionControl.CaptionChangedEvent -= new EventHandler<EventArgs>(WorkspaceNameChanged);
			}
			if (tabControl != null)
			{
				tabControl.Cleanup();
			}
			base.Cleanup();
		}

	    /**
	     * Method to fetch only the new details of a workspace
	     * 
	     * @param monitor to report progress on
	     */
	    internal void RefreshWorkspaceComponents(IProgressMonitor monitor)
	    {	        
	        monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUILibrary_VSResources.FETCHING_COMPONENTS_MESSAGE, 100);
	        try
	        {
	            monitor.Worked(10);
	            
	            // A logged-out repository returns early and leaves the loaded components as they
	            // are.
	            if (data.Repository == null || data.Repository.State != TeamRepositoryState.LOGGED_IN)
	            {
	                return;
	            }

                GetWorkspaceAndComponentDetails(monitor);

                if (data.WorkspaceDetails == null)
                {
					RTCTrace.Msg(TraceLevel.Warning, string.Format("WorkspaceEditViewController: Could not find workspace with ID {0} in repository {1}", 
					                                                data.WorkspaceId, data.Repository.ConnectionInfo.RepositoryURI));
					throw new TeamRepositoryException(ScmUILibrary_VSResources.NOT_FOUND_STREAM_WORKSPACE);
	            }
	        }
	        finally
	        {
	            monitor.Done();
	        }
	    }
		
		/**
		 * @see ApplicationEditController#FetchEditData(Object)
		 */
		protected override object FetchEditDataOperation(object arg, IProgressMonitor monitor)
		{
			
			// For an existing item the tab is disabled during the load and enabled only when the
			// load completes, so a load that throws leaves it disabled.
			if (!NewFlag)
			{
				tabControl.DisableEditorTab();
			}
			// Pending changes are cleared before any early return, so a reload always drops the
			// user's unsaved edits.
			data.ClearChanges();

			RTCTrace.Msg(TraceLevel.Verbose, "WorkspaceEditViewController: Entering FetchEditDataOperation");

			// A new item has nothing on the server to load, so it only gets the cleared changes.
			if (NewFlag)
			{
				return null;
			}
			
			string operationName = data.IsStream ? ScmUILibrary_VSResources.LOAD_STREAM_MESSAGE : ScmUILibrary_VSResources.LOAD_WORKSPACE_MESSAGE; 
			
			monitor = ProgressMonitorUtil.BeginWork(monitor, operationName, 100);
			
			try
			{
				monitor.Worked(10);
				
				// A null or logged-out repository returns null without an error, and the tab stays
				// disabled.
				if (data.Repository == null || data.Repository.State != TeamRepositoryState.LOGGED_IN)
				{
					return null;
				}

			    // The order matters: details must be loaded before flow targets read FlowEntries,
			    // and the workspace item must be loaded before owner lookups read
			    // data.Workspace.Owner.
			    GetWorkspaceAndComponentDetails(new SubProgressMonitor(monitor, 20));

				if (data.WorkspaceDetails == null)
				{
					RTCTrace.Msg(TraceLevel.Warning, string.Format("WorkspaceEditViewController: Could not find workspace with ID {0} in repository {1}", 
					                                                data.WorkspaceId, data.Repository.ConnectionInfo.RepositoryURI));
					throw new TeamRepositoryException(ScmUILibrary_VSResources.NOT_FOUND_STREAM_WORKSPACE);
				}

				WorkspaceDTO workspaceDTO = ScmClient.DefaultInstance.GetWorkspace(data.Repository, data.WorkspaceId, new SubProgressMonitor(monitor, 30));
				if (workspaceDTO != null)
				{
					data.Workspace = workspaceDTO.Workspace;
				}
				else
				{
				    RTCTrace.Msg(TraceLevel.Warning, string.Format("WorkspaceEditViewController: Could not find workspace with ID {0} in repository {1}", 
				                                                    data.WorkspaceId, data.Repository.ConnectionInfo.RepositoryURI));
				    throw new TeamRepositoryException(ScmUILibrary_VSResources.NOT_FOUND_STREAM_WORKSPACE);
				}

				GetWorkspaceFlowTargets(new SubProgressMonitor(monitor, 20));
				GetWorkspaceOwnerAndVisibility(new SubProgressMonitor(monitor, 10));

				RTCTrace.Msg(TraceLevel.Verbose, "WorkspaceEditViewController: Exiting FetchEditDataOperation");
				
				tabControl.EnableEditorTab();
				return null;
			}
			finally
			{
				// Progress totals 10 + 20 + 30 + 20 + 10 + 10 = 100 when the load succeeds.
				monitor.Worked(10);
				monitor.Done();
			}
		}
		
		/**
		 * Method to fetch the workspace details and the details of its components
		 * 
		 * @param monitor to report progress on
		 */
		private void GetWorkspaceAndComponentDetails(IProgressMonitor monitor)
		{
			RTCTrace.Msg(TraceLevel.Verbose, "WorkspaceEditViewController: Entering GetWorkspaceAndComponentDetails");
			
			string operationName = data.IsStream ? ScmUILibrary_VSResources.LOAD_STREAM_MESSAGE : ScmUILibrary_VSResources.LOAD_WORKSPACE_MESSAGE; 
			
			monitor = ProgressMonitorUtil.BeginWork(monitor, operationName, 100);
			
			try
			{
				monitor.Worked(10);
				
				FilesystemClient fsClient = FilesystemClient.DefaultInstance;

				// leave queryComponents and queryComponentsChangeableState as true since we need to display these components on the page
				data.WorkspaceDetails = fsClient.GetWorkspaceDetails(data.Repository, data.WorkspaceId, true, true, true, 
				                                           new SubProgressMonitor(monitor, 50));
				if (data.WorkspaceDetails == null)
				{
					RTCTrace.Msg(TraceLevel.Warning, string.Format("WorkspaceEditViewController: Could not find workspace with ID {0} in repository {1}", 
					                                                data.WorkspaceId, data.Repository.ConnectionInfo.RepositoryURI));
					throw new TeamRepositoryException(ScmUILibrary_VSResources.NOT_FOUND_STREAM_WORKSPACE);
				}

				// Component owners depend on WorkspaceDetails.Components, so this runs only after
				// the null check above.
				SetComponentDetails(new SubProgressMonitor(monitor, 30));
				RTCTrace.Msg(TraceLevel.Verbose, "WorkspaceEditViewController: Exiting GetWorkspaceAndComponentDetails");
			}
			finally
			{
				monitor.Worked(10);
				monitor.Done();
			}
		}
		
		/**
		 * Method to fetch the owners of the workspace components and fill them into the component details
		 * 
		 * @param monitor to report progress on
		 */
		private void SetComponentDetails(IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUILibrary_VSResources.GETTING_COMPONENT_OWNERS, 100);
			try
			{
				monitor.Worked(10);
				
				// gather the process areas and owners that we need to get details about
				List<ProcessAreaWorkingCopy> processAreaHandles = new List<ProcessAreaWorkingCopy>();
				List<string> contributorIds = new List<string>();

				WorkspaceComponentDTO[] components = data.WorkspaceDetails.Components;
				// Owners are split into process areas and contributors, each without duplicates by
				// item id, so the server is asked once per owner. For example, three components
				// owned by one team area give a single team-area request.
				if (components != null && components.Length > 0)
				{
					foreach (WorkspaceComponentDTO component in components)
					{
						// Team areas are also process-area handles and are caught here; a
						// component whose owner is neither kind gets no owner lookup.
						if (component.Owner is IProcessAreaHandle)
						{
							bool duplicateFound = false;
							foreach (ProcessAreaWorkingCopy processAreaWorkingCopy in processAreaHandles)
							{
								if (processAreaWorkingCopy.ItemId.Equals(component.Owner.ItemId))
								{
									duplicateFound = true;
								}
							}
							if (!duplicateFound)
							{
								String area = ProcessAreaWorkingCopy.PROJECT_AREA;
								if (component.Owner is ITeamAreaHandle)
								{
									area = ProcessAreaWorkingCopy.TEAM_AREA;
								}
								ProcessAreaWorkingCopy processAreaWorkingCopy = new ProcessAreaWorkingCopy(component.Owner.ItemId, data.Repository, area);
								processAreaHandles.Add(processAreaWorkingCopy);
							}
						}
						else if (component.Owner is IContributorHandle)
						{
							bool duplicateFound = false;
							foreach (String contributorId in contributorIds)
							{
								if (contributorId.Equals(component.Owner.ItemId))
								{
									duplicateFound = true;
								}
							}
							if (!duplicateFound)
							{
								contributorIds.Add(component.Owner.ItemId);
							}
						}
					}
				}

				// get the component owners
				List<ComponentOwnerWorkingCopy> processAreas = ScmClient.DefaultInstance.GetProcessAreaDetailsForComponentOwners(data.Repository, processAreaHandles,
				                                                                                      new SubProgressMonitor(monitor, 20));
				List<ComponentOwnerWorkingCopy> userHandles = ScmClient.DefaultInstance.GetUserDetailsForComponentOwners(data.Repository, contributorIds,
				                                                                                         new SubProgressMonitor(monitor, 20));
				// The cache is rebuilt each time. Dictionary.Add throws if the same owner id comes
				// back from both lookups or twice from one of them.
				data.ComponentOwners.Clear();
				foreach (ComponentOwnerWorkingCopy w in processAreas)
				{
					data.ComponentOwners.Add(w.OwnerId, w);
				}
				foreach (ComponentOwnerWorkingCopy w in userHandles)
				{
					data.ComponentOwners.Add(w.OwnerId, w);
				}
				data.FillInComponentDetails();
			}
			finally
			{
				monitor.Worked(10);
				monitor.Done();
			}
		}
		
		/**
		 * Method to setup the flow targets into UI components
		 * 
		 * @param monitor to report progress on
		 */
		private void GetWorkspaceFlowTargets(IProgressMonitor monitor)
		{
			RTCTrace.Msg(TraceLevel.Verbose, "WorkspaceEditViewController: Entering GetWorkspaceFlowTargets");

			data.ExistingFlowTargets.Clear();

			WorkspaceFlowEntryDTO[] flowTargets = data.WorkspaceDetails.FlowEntries;

			// With no flow entries the existing list stays empty and no server query is made, so
			// the progress monitor is never started; the displayed flow targets are still updated.
			if (flowTargets != null && flowTargets.Length > 0)
			{
				// Pass through the below data structures/contents:
				// a). From the DTOs, we have a list of flow targets which are:
				// 1) flow target Repository URI
				// 2) flow target workspace/stream Item ID
				// 3) IncomingFlow? (false=accepts; true=suggests)
				// b). Next, we try to resolve the workspace item ID on each Repository to
				// get their name. At this point, the flow target workspace may or may not
				// exist. Collect the correct list of things to make the query and record
				// the things that can't be queried.
				List<QueryWorkspace> workspaceItems = new List<QueryWorkspace>();
				foreach (WorkspaceFlowEntryDTO flowTarget in flowTargets)
				{
					FlowTargetWorkingCopy flowTargetWorkingCopy =
						new FlowTargetWorkingCopy(flowTarget.RepositoryURL, flowTarget.WorkspaceItemId);
					flowTargetWorkingCopy.IncomingFlow = flowTarget.IncomingFlow;
					flowTargetWorkingCopy.OutgoingFlow = flowTarget.OutgoingFlow;
					flowTargetWorkingCopy.CurrentIncomingFlow = flowTarget.CurrentIncomingFlow;
					flowTargetWorkingCopy.CurrentOutgoingFlow = flowTarget.CurrentOutgoingFlow;
					flowTargetWorkingCopy.DefaultIncomingFlow = flowTarget.DefaultIncomingFlow;
					flowTargetWorkingCopy.DefaultOutgoingFlow = flowTarget.DefaultOutgoingFlow;

					if (flowTarget.ScopedComponentItemIds != null && flowTarget.ScopedComponentItemIds.Length != 0)
					{
						flowTargetWorkingCopy.ScopedComponentItemIds.AddRange(flowTarget.ScopedComponentItemIds);
					}
					ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(flowTarget.RepositoryURL);
					// Only targets in repositories that are logged in are queried; any others get
					// the missing-target name at once.
					if ((repo != null) && (repo.State == TeamRepositoryState.LOGGED_IN))
					{
						QueryWorkspace queryWorkspaceItem =
							new QueryWorkspace(flowTargetWorkingCopy.RepositoryUri, flowTargetWorkingCopy.ItemId, false, false);
						workspaceItems.Add(queryWorkspaceItem);
					}
					else
					{
						flowTargetWorkingCopy.Name = "<" + ScmUILibrary_VSResources.MISSING_FLOW_TARGET + " #" + flowTarget.WorkspaceItemId + ">";
					}
					data.ExistingFlowTargets.Add(flowTargetWorkingCopy);
				}

				monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUILibrary_VSResources.FETCHING_FLOWTARGETS_MESSAGE, 100);

				try
				{
					monitor.Worked(10);

					List<WorkspaceDetailsDTO> foundWorkspaceDetailsDTOs = new List<WorkspaceDetailsDTO>();
					List<string> unfoundWorkspaceItemIds = new List<string>();

					// Pass through the a). and b). above and get details for each flow target.
					WorkspaceDetailsDTO[] wsSummaries = FilesystemClient.DefaultInstance.GetWorkspaceDetails(workspaceItems, new SubProgressMonitor(monitor, 30));

					if (wsSummaries != null && wsSummaries.Length > 0)
					{
						// Results are matched to the query list by position, so the server must
						// return one entry per query, with null for an item it cannot find.
						for (int j = 0; j < wsSummaries.Length; ++j)
						{
							if (wsSummaries[j] == null)
							{
								// Add to the unfound item ID list for republishing as non-NLS (traceable Ids) and NLS (friendly ones).
								unfoundWorkspaceItemIds.Add(workspaceItems[j].WorkspaceId);
							}
							else
							{
								// Add to the found workspace details DTO list. Processing below.
								foundWorkspaceDetailsDTOs.Add(wsSummaries[j]);
							}
						}
					}

					// Now update the names of the already existing flow targets
					foreach (FlowTargetWorkingCopy flowTargetWorkingCopy in data.ExistingFlowTargets)
					{
						bool found = false;
						foreach (WorkspaceDetailsDTO wsSummary in foundWorkspaceDetailsDTOs)
						{
							if (wsSummary.ItemId.Equals(flowTargetWorkingCopy.ItemId))
							{
								flowTargetWorkingCopy.Name = wsSummary.Name;
								flowTargetWorkingCopy.IsStream = wsSummary.Stream;
								found = true;
								break;
							}
						}
						// Targets not matched to a found result, including ones skipped because
						// their repository was logged out, are marked missing here.
						if (!found)
						{
							unfoundWorkspaceItemIds.Add(flowTargetWorkingCopy.ItemId);
						}
					}
					// An id can appear in the list twice (a null result and then unmatched), which
					// only rewrites the same name again.
					foreach (string itemId in unfoundWorkspaceItemIds)
					{
						foreach (FlowTargetWorkingCopy flowTargetWorkingCopy in data.ExistingFlowTargets)
						{
							if (itemId.Equals(flowTargetWorkingCopy.ItemId))
							{
								flowTargetWorkingCopy.Name = "<" + ScmUILibrary_VSResources.MISSING_FLOW_TARGET + " #" + itemId + ">";
								// Missing targets are marked as streams, because their real type
								// is unknown.
								flowTargetWorkingCopy.IsStream = true;
							}
						}
					}

					data.UpdateFlowTargetDetails();
				}
				finally
				{
					RTCTrace.Msg(TraceLevel.Verbose, "WorkspaceEditViewController: Exiting GetWorkspaceFlowTargets");
					monitor.Done();
				}
			}
			else
			{
				data.UpdateFlowTargetDetails();
			}
		}

		/**
		 * Method to setup the owner and visibility details
		 * 
		 * @param monitor to report progress on
		 */
		private void GetWorkspaceOwnerAndVisibility(IProgressMonitor monitor)
		{
			RTCTrace.Msg(TraceLevel.Verbose, "WorkspaceEditViewController: Entering GetWorkspaceOwnerAndVisibility");
			IAuditableHandle ownerHandle = data.Workspace.Owner;
			String ownerId = ownerHandle.ItemId;
			Dictionary<String, String> ownerNames = new Dictionary<String, String>();
			IProcessClient processClient = ProcessClient.DefaultInstance;
			// Visibility scope is set only for owners that are process areas; for a contributor
			// owner data.Visibility keeps its earlier value.
			if (ownerHandle is ProjectAreaHandle || ownerHandle is TeamAreaHandle)
			{
				data.AvailableProcessAreasForVisibility.Clear();
				data.Visibility = data.WorkspaceDetails.ReadScope.ReadScope;
				// Owner names are cached so that a visibility defer target that is the owner or
				// its parent project area needs no second server call.
				if (ownerHandle is ProjectAreaHandle)
				{
					ProjectAreaWorkingCopy projectArea = processClient.GetProjectAreaByUUID(data.Repository, ownerId, new SubProgressMonitor(monitor, 10));
					if (projectArea != null)
					{
						ownerNames.Add(projectArea.DTO.ItemId, projectArea.DTO.Name);
						data.OwningProjectArea = projectArea;
						data.OldOwner = projectArea;
						// data.Owner is not set here because it disables the other combo options for OwnedBy
						data.AvailableProcessAreasForVisibility.Add(new com.ibm.team.scm.common.VisibilityProcessArea(projectArea));
					}
				}
				else if (ownerHandle is TeamAreaHandle)
				{
					TeamAreaDTO teamArea = processClient.GetTeamAreaByUUID(data.Repository, ownerId, new SubProgressMonitor(monitor, 5));
					if (teamArea != null)
					{
						ownerNames.Add(teamArea.ItemId, teamArea.Name);
						ProjectAreaWorkingCopy parentProjectArea = processClient.GetProjectAreaForTeamArea(data.Repository, ownerId, new SubProgressMonitor(monitor, 5));
						// If the parent project area cannot be found, no team-area owner or
						// visibility area is set, even though the team area itself was found.
						if (parentProjectArea != null)
						{
							ownerNames.Add(parentProjectArea.DTO.ItemId, parentProjectArea.DTO.Name);
							data.OwningTeamArea = new TeamAreaWorkingCopy(parentProjectArea, teamArea.ItemId, teamArea.Name, teamArea.Archived);
							data.OldOwner = data.OwningTeamArea;
							// data.Owner is not set here because it disables the other combo options for OwnedBy
							data.AvailableProcessAreasForVisibility.Add(new com.ibm.team.scm.common.VisibilityProcessArea(parentProjectArea));
							data.AvailableProcessAreasForVisibility.Add(new com.ibm.team.scm.common.VisibilityProcessArea(data.OwningTeamArea));
						}
					}
				}
			} 
			else if (ownerHandle is ContributorHandle)
			{
				ContributorWorkingCopy owner = AdminClient.DefaultInstance.GetContributorByUUID(data.Repository, ownerId, new SubProgressMonitor(monitor, 10));
				if (owner != null)
				{
					data.OwningContributor = owner;
					// data.Owner is not set here because it disables the other combo options for OwnedBy
					data.OldOwner = owner;
				}
			}
			try
			{
				IAuditableHandle visibilityDefersTo = data.WorkspaceDetails.ReadScope.DefersTo;
				if (visibilityDefersTo != null)
				{
					String defersToId = ((IItemHandle)visibilityDefersTo).ItemId;
					if (visibilityDefersTo is IProcessAreaHandle)
					{
						if (ownerNames.ContainsKey(defersToId))
						{
							data.VisibilityDefersToName = ownerNames[defersToId];
						} 
						else if (visibilityDefersTo is IProjectAreaHandle)
						{
							ProjectAreaWorkingCopy projectArea = processClient.GetProjectAreaByUUID(data.Repository, defersToId, new SubProgressMonitor(monitor, 10));
							if (projectArea != null)
							{
								data.VisibilityDefersToName = projectArea.DTO.Name;
							}
						}
						else if (visibilityDefersTo is ITeamAreaHandle)
						{
							TeamAreaDTO teamArea = processClient.GetTeamAreaByUUID(data.Repository, defersToId, new SubProgressMonitor(monitor, 10));
							if (teamArea != null)
							{
								data.VisibilityDefersToName = teamArea.Name;
							}
						}
					}
					// This is a separate if rather than an else, so an access group name set here
					// replaces any process area name.
					if (visibilityDefersTo is IAccessGroupHandle)
					{
						List<String> accessGroupItemIds = new List<String>() { ((IItemHandle)visibilityDefersTo).ItemId };
						ScmAccessGroupList ag = ScmClient.DefaultInstance.GetAccessGroups(data.Repository, accessGroupItemIds, null, new SubProgressMonitor(monitor, 20));
						if (ag != null && ag.AccessGroups != null && ag.AccessGroups.Length > 0)
						{
							data.VisibilityDefersToName = ag.AccessGroups[0].Name;
						}
					}
				}
			} catch (Exception e)
			{
				RTCTrace.Msg(TraceLevel.Warning, e.ToString());
				// The exception is traced and then rethrown unchanged, so the load or save that
				// called this still fails.
				throw;
			}
			RTCTrace.Msg(TraceLevel.Verbose, "WorkspaceEditViewController: Exiting GetWorkspaceOwnerAndVisibility");
		}
	
		/**
		 * Builds the overview tab data from the workspace object
		 */
		private void SetOverviewTabData()
		{
		    RTCTrace.Msg(TraceLevel.Verbose, "WorkspaceEditViewController: Entering GetOverviewTabData");		    
		    SetCaption(GetCaption());
		    tabControl.InitializeData(data);
	        RTCTrace.Msg(TraceLevel.Verbose, "WorkspaceEditViewController: Exiting GetOverviewTabData");	        
		}
	
		/**
		 * @see RtcEditViewController#SetEditorData(Object)
		 */
		public override void SetEditorData(object editorData)
		{
			RTCTrace.Msg(TraceLevel.Verbose, "WorkspaceEditViewController: Entering SetEditorData");
			data = editorData as WorkspaceEditorData;
			if (data != null)
			{
				EditedArtifactId = data.WorkspaceId;
			}
			RTCTrace.Msg(TraceLevel.Verbose, "WorkspaceEditViewController: Exiting SetEditorData");
		}
		
		/**
		 * Creates the UI header and tabs used by the workspace editor
		 */
		protected override void LayoutEditor()
		{			
			RTCTrace.Msg(TraceLevel.Info, "Laying out the workspace/stream editor");
			
			tabControl = new WorkspaceEditOverviewTab(this);
			
			// An empty name is used in place of null so the caption panel and later name
			// comparisons get a string.
			if (data.WorkspaceName == null)
			{
				data.WorkspaceName = String.Empty;
			}
			captionControl = AddDefaultInfoPanel(ScmUILibrary_VSResources.NAME, data.WorkspaceName);
			captionControl.CaptionChangedEvent += new EventHandler<EventArgs>(WorkspaceNameChanged);
			
			if (data.IsStream)
			{
				tabControl.ShowAutoLockingControls();
			}
			
			AddTab(ScmUILibrary_VSResources.OVERVIEW_TAB_CAPTION, tabControl);
			
			tabControl.SetComponentAndFlowTargetLabels(data.IsStream);		

			tabControl.DisableControlsAtStartup();
			
			RTCTrace.Msg(TraceLevel.Info, "Done laying out the workspace/stream editor");
		}		

		/**
		 * Call-back method used to change the data value when workspace name changes
		 */
		private void WorkspaceNameChanged(object sender, EventArgs e)
		{
			data.WorkspaceName = captionControl.ItemName;
		}

		/**
		 * Sets the data name back in the header after a save operation if the name wasn't one of the fields
		 */
		public void SyncCaptionName()
		{
			// Setting ItemName fires CaptionChangedEvent and can mark the editor dirty; the
			// earlier dirty state is restored when nothing was pending.
			bool dirty = editor.Dirty;
			captionControl.ItemName = data.Workspace.Name;
			if (!dirty)
			{
				editor.Dirty = false;
			}
		}
	
		/**
		 * @see RtcEditViewController#DisplayInitialEditData()
		 */
		protected override void DisplayInitialEditData()
		{
			RTCTrace.Msg(TraceLevel.Verbose, "WorkspaceEditViewController: Entering DisplayInitialEditData");
			
			if (!NewFlag)
			{
				editor.UpdateDefaultInfoPanel(data.WorkspaceName);
			}
			
			SetOverviewTabData();
			RTCTrace.Msg(TraceLevel.Verbose, "WorkspaceEditViewController: Entering DisplayInitialEditData");
		}
		
		/**
		 * @see RtcEditViewController#GetCaption()
		 */
		public override String GetCaption()
		{	
			// A loaded workspace name wins; a new item with no workspace yet shows the new-stream
			// caption even when it is a workspace.
			if (data.Workspace != null)
			{
				return data.Workspace.Name;
			}
			
			if (NewFlag)
			{
				return ScmUILibrary_VSResources.NEW_STREAM_WINDOW_CAPTION;
			}
			
			return com.ibm.team.foundation.ui.util.CommonMessages.LOADING_MESSAGE;
		}
		
		/**
		 * @see RtcEditViewController#RunSaveOperation(Object)
		 */
		protected override object RunSaveOperation(object arg, IProgressMonitor monitor)
		{
			RTCTrace.Msg(TraceLevel.Verbose, "WorkspaceEditViewController: Entering RunSaveOperation");
			monitor = ProgressMonitorUtil.BeginWork(monitor, string.Format(com.ibm.team.foundation.ui.util.CommonMessages.Saving_Message, data.WorkspaceName), 100);

			try
			{
				// This is reset first so a failure anywhere before the save call completes leaves
				// it false for DoPostSave.
				saveSucceeded = false;
				
				monitor.Worked(10);
			
				// Stash the current interactability of the tabbed editor's tabs for later restoration. Discussed 3/27/2008 2:55PM EDT
				tabControl.DisableEditorTab();

				// Only changed values are passed to the save call; null tells the server to leave
				// that field alone.
				string name = IsWorkspaceNameChanged() ? data.WorkspaceName : null;
				string desc = IsWorkspaceDescriptionChanged() ? data.Description : null;

				// Team area wins over project area, and project area over contributor, so when
				// more than one is set the most specific process area becomes the owner.
				object owner;
				if (data.OwningTeamArea != null)
				{
					owner = data.OwningTeamArea;
				}
				else if (data.OwningProjectArea != null)
				{
					owner = data.OwningProjectArea;
				}
				else
				{
					owner = data.OwningContributor;
				}

				// exclusiveFileLockPatterns is only passed when it has changed
				string exclusiveFileLockPatterns = IsExclusiveFileLockPatternsChanged() ? data.ExclusiveFileLockPatterns : null;

				// Save the stream or workspace.				
				data.WorkspaceDetails = FilesystemClient.DefaultInstance.SaveChangesToWorkspace(data.Repository,
				                                                 					 data.Workspace == null ? null : data.Workspace.ItemId,
				                                              						 name,
				                                              						 desc,
				                                              						 data.IsStream,
				                                              						 owner,
				                                              						 data.Visibility,
				                                              						 data.VisibilityDefersToItemID,
																                     data.ExistingComponents,
																                     data.ComponentChanges,
																                     data.ExistingFlowTargets,
																                     data.FlowTargetChanges,
																                     exclusiveFileLockPatterns,
				                                              						 new SubProgressMonitor(monitor, 20));
				
				// If we've gotten here, our try-catch caught no exception. Set the saveSucceeded flag.
				// Discussed 3/27/2008 2:55PM EDT
				saveSucceeded = true;

                // We need to fetch the component owner details again, especially for the new components
				SetComponentDetails(new SubProgressMonitor(monitor, 20));

				// The WorkspaceDetails setter above copied the id from the details returned by the
				// save call into data.WorkspaceId, so a new item is found by the id the server assigned.
				WorkspaceDTO workspaceDTO = ScmClient.DefaultInstance.GetWorkspace(data.Repository, data.WorkspaceId, new SubProgressMonitor(monitor, 20));
				if (workspaceDTO != null)
				{
					data.Workspace = workspaceDTO.Workspace;
					// The id is copied back from the server item so that later saves and
					// EditedArtifactId refer to the saved workspace or stream.
					data.WorkspaceId = data.Workspace.ItemId;
					EditedArtifactId = data.WorkspaceId;
					SyncCaptionName();
				}
				else
				{
				    RTCTrace.Msg(TraceLevel.Warning, string.Format("WorkspaceEditViewController: Could not find workspace with ID {0} in repository {1}", 
				                                                    data.WorkspaceId, data.Repository.ConnectionInfo.RepositoryURI));
				    throw new TeamRepositoryException(ScmUILibrary_VSResources.NOT_FOUND_STREAM_WORKSPACE);
				}
				
				// Flow targets and owner data are reloaded after the save so the editor shows the
				// server's state rather than the user's pending edits.
				GetWorkspaceFlowTargets(new SubProgressMonitor(monitor, 10));
				GetWorkspaceOwnerAndVisibility(new SubProgressMonitor(monitor, 10));

				// The returned DTO reaches DoPostSave as its result and is wrapped there as the
				// saved workspace.
				return workspaceDTO;
			}
			finally
			{
				RTCTrace.Msg(TraceLevel.Verbose, "WorkspaceEditViewController: Exiting RunSaveOperation");
				monitor.Worked(10);
				monitor.Done();
			}
		}
		
		/**
		 * @see RtcEditViewController#DoPostSave(Object, Object, bool, Exception) 
		 */
		protected override void DoPostSave(object arg, object result, bool isCancelled, Exception error)
		{
			try
			{
			    RTCTrace.Msg(TraceLevel.Verbose, "WorkspaceEditViewController: Entering DoPostSave");

				if (isCancelled)
				{
					tabControl.EnableEditorTab();
					return;
				}
				
				// Errors that are not TeamRepositoryException re-enable the editor and show the
				// save failure message.
				if (error != null) // Save had errors
				{					
                    // A permission denied error on a stream gets its own warning and no retry
                    // path, while every other error marks the editor dirty again so the edits
                    // are kept.
                    if (error is TeamRepositoryException && (error as TeamRepositoryException).RemoteExceptionType.Equals("com.ibm.team.repository.common.PermissionDeniedException") && data.IsStream)
                    {
                        // If this was a stream, this could be because the stream setting were published out from under the editor.
                        // If so, this would produce a 403 exception. We should tell the customer that this stream is now locked
                        // out from closing.
                        
                        if (saveSucceeded)
                        {
                            // It is now OK to fully close the editor if a save had succeeded before this postSave event

                        	// close the editor directly, since the errors happened so deeply in the operational stack that
                        	// the framework doesn't bother setting the canClose class value
                            CloseEditor();
                        }
                        
                        MessageDialog.Warn(editor,
							               ScmUILibrary_VSResources.Stream_Permission_Changed_Visibility_Error_Title,
							               ScmUILibrary_VSResources.Stream_Permission_Changed_Visibility_Error);
						RTCTrace.Msg(TraceLevel.Warning, "Error editing stream " + error);
                    }
                    else
                    {
	                    // The editor stays dirty and ClearChanges is not called, so the user's
	                    // pending changes survive a failed save and can be saved again.
	                    editor.Dirty = true;
						
						// Unstashing the current interactability of the tabbed editor's tabs for later restoration. Discussed 3/27/2008 2:55PM EDT
	                    tabControl.EnableEditorTab();
	
			    	    string warningTitle = ScmUILibrary_VSResources.Save_Workspace_Failed_Title;
			    	    string warningMsg = data.IsStream ? 
			    	        String.Format(ScmUILibrary_VSResources.Save_Stream_Failed_Message, data.WorkspaceName) :
			    	        String.Format(ScmUILibrary_VSResources.Save_Workspace_Failed_Message, data.WorkspaceName); 
			    	    com.ibm.team.foundation.ui.ExceptionHandler.Handle(Parent, warningTitle, warningMsg, error);
                    }
				}
				else // Save Successful without errors
				{
					// Events are only published when there was something unsaved; the tab is
					// re-enabled and the dirty flag cleared either way.
					if (editor.Dirty)
					{
						StreamWorkingCopy streamWorkingCopy = null;
						WorkspaceWorkingCopy workspaceWorkingCopy = null;
						// For a stream, the project area is preferred as the owning area and the
						// team area is used otherwise, which can be null for a contributor owner.
						if (data.Workspace.Stream)
						{							
							if (data.OwningProjectArea != null)
							{
								streamWorkingCopy = new StreamWorkingCopy(data.OwningProjectArea, data.Workspace);
							}
							else
							{
								streamWorkingCopy = new StreamWorkingCopy(data.OwningTeamArea, data.Workspace);
							}
						}
						else
						{
							workspaceWorkingCopy = new WorkspaceWorkingCopy(data.Repository, data.Workspace);
						}
						
						SetCaption(data.WorkspaceName);
				
						// The event receives the old owner; after it fires, OldOwner is moved to
						// the new owner with the same team, project, contributor order used for
						// saving, so a second save does not report the change again.
						if (data.OwnerChanged)
						{
							if (data.Workspace.Stream)
							{
								ProjectAreaWorkingCopy projectArea = null;
								
								// Stream owner events take a project area, so a team-area owner is
								// reduced to its parent project area.
								if (data.OldOwner is TeamAreaWorkingCopy)
								{
									projectArea = (data.OldOwner as TeamAreaWorkingCopy).Parent;
								}
								else
								{
									projectArea = data.OldOwner as ProjectAreaWorkingCopy;
								}
								ScmEventMediator.DefaultInstance.OnStreamOwnerChanged(streamWorkingCopy, projectArea);
							}
							else
							{
								ScmEventMediator.DefaultInstance.OnWorkspaceOwnerChanged(workspaceWorkingCopy, data.OldOwner as ContributorWorkingCopy);
							}
							if (data.OwningTeamArea != null)
							{
								data.OldOwner = data.OwningTeamArea;
							}
							else if (data.OwningProjectArea != null)
							{
								data.OldOwner = data.OwningProjectArea;
							}
							else
							{
								data.OldOwner = data.OwningContributor;
							}
							data.OwnerChanged = false;						
						}
								
						// refresh events and view events
						List<ComponentWorkingCopy> componentWorkingCopies = new List<ComponentWorkingCopy>();
						if (data.WorkspaceDetails != null)
						{
							WorkspaceComponentDTO[] components = data.WorkspaceDetails.Components;
							if (components != null && components.Length > 0)
							{
								componentWorkingCopies = FilesystemClient.DefaultInstance.CreateComponentWorkingCopyList(data.Repository, data.Workspace, components);
								
								// reset the component owners if they've already been previously set
								foreach (ComponentWorkingCopy componentWorkingCopy in componentWorkingCopies)
								{
									if (data.ComponentOwners.ContainsKey(componentWorkingCopy.OwnerId))
									{
										componentWorkingCopy.Owner = data.ComponentOwners[componentWorkingCopy.OwnerId];
									}
								}
							}
						}
						
						WorkspaceDTO savedWorkspace = result as WorkspaceDTO;
						WorkspaceWrapper workspaceWrapper = new WorkspaceWrapper(data.Repository.ConnectionInfo.RepositoryURI,
						                                      data.Workspace.ItemId,
						                                      data.Workspace.Name,
						                                      data.Workspace,
						                                      savedWorkspace,
						                                      data.Workspace.Stream);
						workspaceWrapper.ViewHint = WrapperViewContext.COMPONENTS_VIEW;

						Wrapper = workspaceWrapper;
						
						// publish events
						if (NewFlag)
						{
							ScmEventMediator.DefaultInstance.OnStreamCreated(this, streamWorkingCopy, componentWorkingCopies);
						}
						
						if (data.ComponentChanges.RenamedComponents.Count > 0)
						{
							ScmEventMediator.DefaultInstance.OnComponentRenamed(Parent, data.Repository, data.Workspace, componentWorkingCopies, true);
						}
						
						if (data.ComponentChanges.ComponentsThatChangedOwner.Count > 0)
						{
							foreach (ComponentOwnerChange componentOwnerChange in data.ComponentChanges.ComponentsThatChangedOwner)
							{
								string componentOwningContributorItemId = null;
								string componentOwningContributorName = null;
								bool componentOwnerIsContributor = false;
								string parentProcessAreaItemId = null;
								if (componentOwnerChange.OwningContributor != null)
								{
									componentOwningContributorItemId = componentOwnerChange.OwningContributor.ItemId;
									componentOwningContributorName = componentOwnerChange.OwningContributor.Name;
									componentOwnerIsContributor = true;
								}
								else if (componentOwnerChange.OwningTeamArea != null)
								{
									componentOwningContributorItemId = componentOwnerChange.OwningTeamArea.ItemId;
									componentOwningContributorName = componentOwnerChange.OwningTeamArea.Name;
									parentProcessAreaItemId = componentOwnerChange.OwningTeamArea.Parent.DTO.ItemId;
								}
								else
								{
									componentOwningContributorItemId = componentOwnerChange.OwningProjectArea.DTO.ItemId;
									componentOwningContributorName = componentOwnerChange.OwningProjectArea.DTO.Name;
									parentProcessAreaItemId = componentOwnerChange.OwningProjectArea.DTO.ItemId;
								}
								ScmEventMediator.DefaultInstance.OnComponentOwnerChanged(Parent, data.Repository, componentOwnerChange.Component, 
								                                                         componentOwnerChange.OldOwnerId, componentOwningContributorItemId, 
								                                                         componentOwningContributorName, componentOwnerIsContributor, parentProcessAreaItemId, true);
							}
						}

						// A new stream raises only the creation event above, not the refresh
						// event; a workspace is refreshed whether new or not.
						if (data.Workspace.Stream && !NewFlag)
						{
							ScmEventMediator.DefaultInstance.OnStreamRefreshed(this, streamWorkingCopy);
						}
						else if (!data.Workspace.Stream)
						{
							ScmEventMediator.DefaultInstance.OnWorkspaceRefreshed(this, workspaceWorkingCopy);
						}

						// Sync the pending changes tables if necessary.
						if (data.ComponentChanges.ComponentChangesPresent || data.FlowTargetChanges.FlowTargetChangesPresent)
						{
							PendingChangesSynchronizer.RaiseSyncCacheEvent();
						}

						// Sync the pending change view if necessary.
						
						if (data.ComponentChanges.ComponentChangesPresent)
						{
							
							// Components taken from another workspace and components added from
							// baselines are merged into one id list so that listeners get one
							// event for both kinds.
							if (data.ComponentChanges.ComponentsToBeAddedFromAnotherWorkspace.Count > 0 ||
							    data.ComponentChanges.BaselinedComponentsToBeAdded.Count > 0)
							{
								List<string> componentItemIds = new List<string>();
								for (int i = 0; i < data.ComponentChanges.ComponentsToBeAddedFromAnotherWorkspace.Count; ++i)
								{
									componentItemIds.Add(data.ComponentChanges.ComponentsToBeAddedFromAnotherWorkspace[i].ItemId);
								}
								for (int i = 0; i < data.ComponentChanges.BaselinedComponentsToBeAdded.Count; ++i)
								{
									componentItemIds.Add(data.ComponentChanges.BaselinedComponentsToBeAdded[i].ComponentId);
								}
								this.OnComponentAdded(this, data.Repository, data.Workspace, componentItemIds);
							}
						
						}

						// Clear user's intentions after a successful save, but not a failed one. Discussed 3/27/2008 2:55PM EDT
						data.ClearChanges();
					}
					
					// Unstashing the current interactability of the tabbed editor's tabs for later restoration. Discussed 3/27/2008 2:55PM EDT
					tabControl.EnableEditorTab();
					
					editor.Dirty = false;
				}
		    }
		    catch (Exception e)
		    {
                RTCTrace.Msg(TraceLevel.Info, "WorkspaceEditViewController: Exception running DoPostSave " + e);
		    }
			finally
			{
			    RTCTrace.Msg(TraceLevel.Verbose, "WorkspaceEditViewController: Exiting DoPostSave");
			}
		}

		/**
		 * Method to check if the workspace name has been modified
		 * 
		 * @return true if the name has been modified; otherwise false
		 */
		private bool IsWorkspaceNameChanged()
		{
			// A missing workspace (new item) or a null name counts as changed, so a new item
			// always sends its name; otherwise only a differing name is sent and null means keep
			// the current one.
			return (data.Workspace == null || data.WorkspaceName == null || !data.WorkspaceName.Equals(data.Workspace.Name));
		}
		
		/**
		 * Method to check if the workspace description has changed
		 * 
		 * @return true if the description has been modified; otherwise false.
		 */
		private bool IsWorkspaceDescriptionChanged()
		{
			// Same rule as the name: a new item or a null description is always sent, and an
			// existing one only when it differs.
			return (data.Workspace == null || data.Description == null || !data.Description.Equals(data.Workspace.Description));
		}
		
		/**
		 * Method to indicate a component has been added to the editor
		 */
		public void OnComponentAdded(object sender, ITeamRepository repository, Workspace workspace, List<String> components)
		{
			// Nothing happens when no handler is attached.
			if (ComponentAddedInEditor != null)
			{
				ComponentAddedInEditor(sender, new ComponentOperationEventArgs(repository, workspace, components, true));
			}
		}
		
		// the sole purpose of this property is to hand the identifier of the workspace or stream that is being edited or added currently 
		// to a derived subclass; this is required for saving a stream as a template 
		protected override string EditedArtifactId
		{
			get { return this.workspaceId; }
			set { this.workspaceId = value; }
		}
		
		/**
		 * Method to check if the exclusive file lock patterns has been changed
		 * 
		 * @return true if the exclusive file lock patterns have been modified; otherwise false
		 */
		private bool IsExclusiveFileLockPatternsChanged()
		{
			// Null data, a null pattern string or any difference from the server value counts as
			// changed, so a new item always sends its patterns and an unchanged existing one sends
			// null to leave them as they are.
			return (data.WorkspaceDetails == null || data.ExclusiveFileLockPatterns == null || !data.ExclusiveFileLockPatterns.Equals(data.WorkspaceDetails.ExclusiveFileLockPatterns));
		}
	}
}
