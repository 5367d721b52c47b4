/*
 * Accepts the selected change sets into the local workspaces that track their components, and
 * afterwards opens gap editors where the accept reports gaps. CreateOperation runs a blocking
 * progress step: GetContentAcceptData groups the change sets by component and looks up component
 * names, then PostGetContentAcceptData picks the tracked local workspaces for each component and
 * asks the user to choose when there is more than one. The grouped data becomes one accept
 * parameter per change set and workspace, and is kept in contentData. When the base handler passes
 * gap DTOs to PrepareDataToAutoOpenGapEditor, IdentifyComponentsWithGap maps them back to
 * components through contentData, and PostRun opens one port editor per affected component and
 * chosen workspace.
 */
namespace com.ibm.team.filesystem.ui.handlers
{
	#region
	using com.ibm.team.filesystem.client.operations;
	using com.ibm.team.filesystem.client.rest.parameters;
	using com.ibm.team.filesystem.rest.client.changeset;
	using com.ibm.team.filesystem.ui.handlers.port;
	using com.ibm.team.filesystem.ui.resources;
	using com.ibm.team.filesystem.ui.util;
	using com.ibm.team.foundation.core.operationrunner;
	using com.ibm.team.foundation.core.operations;
	using com.ibm.team.foundation.ui;
	using com.ibm.team.foundation.ui.operationrunner;
	using com.ibm.team.process.ui.authentication;
	using com.ibm.team.repository.common;
	using com.ibm.team.scm.common.wrappers;
	using com.ibm.team.scm.rich.rest.dto;
	using com.ibm.team.scm.ui.wizards;
	using com.ibm.team.scm.ui.wizards.loadrepositoryworkspace;
	using System;
	using System.Collections.Generic;
	using System.Linq;
    using System.Windows;
    using System.Windows.Input;
	#endregion

	/// <summary>
	/// Hooks into the base update-by-accept flow: operation creation, gap report lookup, gap editor
	/// preparation, completion and post-run steps are all overrides called by the base class.
	/// </summary>
	public class ContentAcceptHandler : WorkspaceUpdateByAcceptHandler
    {
		#region instance variables
		/// <summary>
		/// The caller's selection, kept by reference. wrappers[0] supplies the repository URL for
		/// every request, which only holds because EvaluateCanExecute rejects selections that span
		/// repositories.
		/// </summary>
		private readonly List<ChangeSetWrapper> wrappers;
        /// <summary>
        /// Rebuilt in PostGetContentAcceptData from every tracked workspace offered, not only the
        /// chosen ones; LookupWorkspaceNameForWorkspaceId reads it to label port editors.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, string> workspaceIdToNameMap = new System.Collections.Generic.Dictionary<string, string>();
        // <componentId, prefetching data>
        private System.Collections.Generic.Dictionary<string, ContentAcceptComponentData> contentData;
        // <componentId, data> of the components that have a gap
        private System.Collections.Generic.Dictionary<string, ContentAcceptComponentData> componentsWithGap = new System.Collections.Generic.Dictionary<string, ContentAcceptComponentData>();
        /// <summary>
        /// Set to true by IdentifyComponentsWithGap when any gap maps to a component; PostRun reads
        /// it before opening editors. No code in this class sets it back to false.
        /// </summary>
        private bool ScheduleToOpenGapEditor;
		#endregion

        /// <summary>
        /// The base handler is bound to the pending-changes accept command, so this handler serves
        /// that command for the given selection.
        /// </summary>
        public ContentAcceptHandler(DependencyObject parentControl, List<ChangeSetWrapper> wrappers)
            : base(parentControl, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.AcceptCommand)
        {
			this.wrappers = wrappers;
		}

		#region Operation + Data Preparation
        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            var textChangedGetData = new OperationRunner<object, Dictionary<string, ContentAcceptComponentData>>(new ProgressMonitorDialog(ParentControl, FilesystemUILibraryResources.AcceptingChanges_Progress));
            // Blocking is required because the dictionary returned by Run is used on the very next
            // lines.
            textChangedGetData.IsBlocking = true;

            // A change set id selected more than once keeps the workspace id of its first
            // occurrence.
            Dictionary<string, string> changeSetIdWorkspaceIdMap = new Dictionary<string, string>(wrappers.Count);
            // Builds change set id to source workspace id; wrappers with a null WorkspaceId still
            // add an entry, which later routes that change set to the plain accept path.
            foreach (var wrapper in wrappers)
            {
                if (!changeSetIdWorkspaceIdMap.ContainsKey(wrapper.ChangeSetId))
                {
                    changeSetIdWorkspaceIdMap.Add(wrapper.ChangeSetId, wrapper.WorkspaceId);
                }
            }

            /**
             * - The data structure returned here will contain the workspace list to display in UI to later
             * populate ParmsWorkspaceAcceptDetailed or ParmsAcceptChangeSets list
             */
            Dictionary<string, ContentAcceptComponentData> contentData = textChangedGetData.Run(GetContentAcceptData, null, PostGetContentAcceptData);

            // Null or empty covers both "no change sets found" and the case where a component had
            // no tracked workspace, because PostGetContentAcceptData then clears the map.
            if (contentData == null || contentData.Count == 0)
            {
                return null;
            }

            // Change sets whose source workspace is known go into detailed workspace accepts; the
            // rest go into plain change set accepts.
            List<ParmsWorkspaceAcceptDetailed> considerRecursiveAccept = new List<ParmsWorkspaceAcceptDetailed>();
            List<ParmsAcceptChangeSets> considerDefaultAccept = new List<ParmsAcceptChangeSets>();

            // A user can select more than 1 local workspace where to accept the same outgoing change
            foreach (var workspaceAndChangeSetData in contentData)
            {
                var componentData = workspaceAndChangeSetData.Value;
                // A component whose workspace dialog was cancelled has no SelectedWorkspaces and
                // contributes no parameters.
                foreach (ParmsWorkspace pathWorkspace in componentData.SelectedWorkspaces)
                {
                    foreach (string changeSetId in componentData.ChangeSetIds)
                    {
                        string workspaceId;

                        // per change set id, retrieve the parent workspace id
                        changeSetIdWorkspaceIdMap.TryGetValue(changeSetId, out workspaceId);
                        // Each parameter carries exactly one change set. For example, component A
                        // with change sets cs1 and cs2 and two chosen workspaces yields four
                        // entries, and component B with cs3 and one workspace adds a fifth.
                        if (workspaceId != null)
                        {
                            var recursiveAccept = new ParmsWorkspaceAcceptDetailed();
                            recursiveAccept.sourceWorkspace = new ParmsWorkspace();
                            // The source workspace is assumed to live in the same repository as
                            // the target workspace.
                            recursiveAccept.sourceWorkspace.repositoryUrl = pathWorkspace.repositoryUrl;
                            recursiveAccept.sourceWorkspace.workspaceItemId = workspaceId;
                            recursiveAccept.workspace = pathWorkspace;
                            recursiveAccept.changeSetItemIds = new String[] { changeSetId };
                            considerRecursiveAccept.Add(recursiveAccept);
                        }
                        else
                        {
                            var defaultAccept = new ParmsAcceptChangeSets();
                            defaultAccept.workspace = pathWorkspace;

                            var changeSet = new ParmsChangeSet();
                            changeSet.changeSetItemId = changeSetId;
                            if (pathWorkspace != null)
                            {
                                changeSet.repositoryUrl = pathWorkspace.repositoryUrl;
                            }

                            defaultAccept.changeSets = new ParmsChangeSet[] { changeSet };
                            considerDefaultAccept.Add(defaultAccept);
                        }
                    }
                }
            }

            // Both lists are empty when no component got a chosen workspace, so there is nothing
            // to run.
            if (considerRecursiveAccept.Count == 0 && considerDefaultAccept.Count == 0)
            {
                return null;
            }

            // Stored only once an operation is actually created; FindComponentDataForChangeSet
            // later searches this field to map gap change sets to components.
            this.contentData = contentData;
            return new WorkspaceUpdateByContentAcceptOperation(considerRecursiveAccept, considerDefaultAccept);
        }

        /**
         * For each selected change set the method will retrieve the component name and the change set ID,
         * grouped as component id -> component data.
	     */
        private Dictionary<string, ContentAcceptComponentData> GetContentAcceptData(
            object obj,
            IProgressMonitor monitor)
        {
            // Ten units in total: 2 after collecting ids, 3 for fetching change sets, 1 after the
            // fetch, 2 for component names and 2 after grouping.
            monitor.BeginWork(FilesystemUILibraryResources.AcceptingChanges_Progress, 10);
            try
            {
                string[] changeSetIds = new string[wrappers.Count];

                // Needs a non-empty selection in a single repository, which EvaluateCanExecute
                // guarantees before the command can run.
                string repoUrl = wrappers[0].RepositoryURL;

                int i = 0;
                foreach (ChangeSetWrapper wrapper in wrappers)
                {
                    changeSetIds[i++] = wrapper.ChangeSetId;
                }

                monitor.Worked(2);
                // Lets the user cancel before the first server round trip.
                ProgressMonitorUtil.CheckCancel(monitor);

                ITeamRepository repo = com.ibm.team.repository.client.TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repoUrl);
                var changeSetList = com.ibm.team.scm.client.ScmClient.DefaultInstance.GetChangeSets(repo, changeSetIds, new SubProgressMonitor(monitor, 3));
                var changeSetDTOs = changeSetList != null ? changeSetList.ChangeSets : null;
                // No change sets from the server means nothing to accept; CreateOperation treats
                // null as "do nothing".
                if (changeSetDTOs == null || changeSetDTOs.Length == 0)
                {
                    return null;
                }

                monitor.Worked(1);

                // Returns component item ID -> name
                Dictionary<string, string> componentNames = GetComponentNames(repo, changeSetDTOs, new SubProgressMonitor(monitor, 2));

                Dictionary<string, ContentAcceptComponentData> changeSetsAndComponentNames = new Dictionary<string, ContentAcceptComponentData>();

                foreach (ScmChangeSet changeSetDTO in changeSetDTOs)
                {
                    // Groups by component. For example, cs1 and cs2 in component A and cs3 in
                    // component B give A: [cs1, cs2] and B: [cs3], with each name set once when
                    // the component is first seen.
                    if (changeSetsAndComponentNames.ContainsKey(changeSetDTO.ComponentItemId))
                    {
                        changeSetsAndComponentNames[changeSetDTO.ComponentItemId].ChangeSetIds.Add(changeSetDTO.ItemId);
                        continue;
                    }

                    string componentName;
                    // The name stays null when the server did not return that component.
                    componentNames.TryGetValue(changeSetDTO.ComponentItemId, out componentName);
                    changeSetsAndComponentNames.Add(changeSetDTO.ComponentItemId, new ContentAcceptComponentData(componentName, changeSetDTO.ItemId));
                }

                monitor.Worked(2);

                ProgressMonitorUtil.CheckCancel(monitor);
                return changeSetsAndComponentNames;
            }
            finally
            {
                // Runs on every exit, including cancellation, so the progress monitor is always
                // closed.
                monitor.Done();
            }
        }

        /**
         * Works on a dictionary like:
         * component id -> component data (component name and a list of change set ids)
         * and fills in the workspaces selected for each component.
         */
        private void PostGetContentAcceptData(object argument, Dictionary<string, ContentAcceptComponentData> result, bool isCanceled, Exception exception)
        {
            // On cancellation the result is left as is and no dialogs are shown.
            if (isCanceled)
            {
                return;
            }

            if (exception != null)
            {
                ExceptionHandler.Handle(ParentControl, ActionTitle, ErrorMessage, exception);
                return;
            }

            try
            {
                // Cleared so that names from an earlier run do not linger.
                workspaceIdToNameMap.Clear();

                bool displayNoComponentFoundMessage = false;
                var repoUrl = wrappers[0].RepositoryURL;

                if (result != null)
                {
                    foreach (var entry in result)
                    {
                        var localWorkspacesForComponent = com.ibm.team.filesystem.client.SyncCache.Instance.GetTrackedWorkspacesForComponent(repoUrl, entry.Key);

                        // The first component with no tracked local workspace shows one message
                        // and ends the loop; the other components are not examined.
                        if (localWorkspacesForComponent == null || localWorkspacesForComponent.Count == 0)
                        {
                            MessageDialog.Info(ParentControl, FilesystemUILibraryResources.NoRepositoryWorkspaceFound, FilesystemUILibraryResources.NoComponentFoundMessage);

                            displayNoComponentFoundMessage = true;
                            break;
                        }

                        // With several candidate workspaces the user picks them in a checklist
                        // dialog; every candidate's name is recorded so any pick can be labelled
                        // later.
                        if (localWorkspacesForComponent != null && localWorkspacesForComponent.Count > 1)
                        {
                            CheckedListSelectionDialogData[] listItemsData = new CheckedListSelectionDialogData[localWorkspacesForComponent.Count];
                            int i = 0;
                            foreach (var localWorkspaceEntry in localWorkspacesForComponent)
                            {
                                listItemsData[i] = new CheckedListSelectionDialogData(localWorkspaceEntry.Key, localWorkspaceEntry.Value);
                                i++;

                                if (!workspaceIdToNameMap.ContainsKey(localWorkspaceEntry.Key))
                                {
                                    workspaceIdToNameMap.Add(localWorkspaceEntry.Key, localWorkspaceEntry.Value);
                                }
                            }

                            string why = FilesystemUILibraryResources.OverlappingComponents;
                            string whatHappened = string.Format(FilesystemUILibraryResources.OverlappingComponentsMessage, entry.Value.ComponentName);
                            var dialog = new com.ibm.team.foundation.ui.dialogs.CheckedListSelectionDialog(ParentControl, why, whatHappened, listItemsData);
                            com.ibm.team.foundation.ui.wpf.WPFUtil.ShowModalDialog(dialog);

                            // A dismissed dialog or an empty selection leaves this component with
                            // no workspaces, so it is skipped in CreateOperation.
                            if (dialog.DialogResult != null && (bool)dialog.DialogResult && dialog.GetSelectedItems() != null && dialog.GetSelectedItems().Length > 0)
                            {
                                foreach (var selectedItem in dialog.GetSelectedItems())
                                {
                                    CheckedListSelectionDialogData wsData = selectedItem as CheckedListSelectionDialogData;
                                    if (wsData != null)
                                    {
                                        entry.Value.AddIntoSelectedWorkspaces(repoUrl, wsData.WorkspaceId);
                                    }
                                }
                            }
                        }
                        else if (localWorkspacesForComponent != null && localWorkspacesForComponent.Count == 1)
                        {
                            // A single tracked workspace is used without asking; the loop simply
                            // takes its only key.
                            string wsId = null;
                            foreach (var localWorkspaceEntry in localWorkspacesForComponent)
                            {
                                wsId = localWorkspaceEntry.Key;
                            }

                            entry.Value.AddIntoSelectedWorkspaces(repoUrl, wsId);

                            if (wsId != null && localWorkspacesForComponent.ContainsKey(wsId) && !workspaceIdToNameMap.ContainsKey(wsId))
                            {
                                workspaceIdToNameMap.Add(wsId, localWorkspacesForComponent[wsId]);
                            }
                        }
                    }
                }

                if (displayNoComponentFoundMessage)
                {
                    // Clearing in place empties the same dictionary instance, so CreateOperation
                    // sees zero entries and returns null.
                    result.Clear();
                }
            }
            catch (Exception e)
            {
                // Failures while asking for workspaces are reported and the result is left partly
                // filled.
                ExceptionHandler.Handle(ParentControl, ActionTitle, ErrorMessage, e);
            }
        }
		

        protected override void RunCompleted(AbstractOperation operation, bool result, bool cancelled, Exception error)
        {
            // Raised before the base completion handling so the synchronization view reflects the
            // accepted changes.
            com.ibm.team.filesystem.client.SyncCache.Instance.RaiseSyncViewEvent();
            base.RunCompleted(operation, result, cancelled, error);
        }

        // Defines how the Gap Filling information is requested
        protected override GapFillingReport getGapFillingReport(com.ibm.team.filesystem.client.operations.WorkspaceUpdateOperation operation)
        {
            // Stays null unless the operation is a content accept, the runner finishes without
            // cancel or error, and every input below was found.
            GapFillingReport gapFillingReport = null;

            if (operation is com.ibm.team.filesystem.client.operations.WorkspaceUpdateByContentAcceptOperation)
            {
                com.ibm.team.filesystem.client.operations.WorkspaceUpdateByContentAcceptOperation acceptOp = operation as com.ibm.team.filesystem.client.operations.WorkspaceUpdateByContentAcceptOperation;
                if (wrappers != null && wrappers.Count > 0)
                {
                    OperationRunner<List<ChangeSetWrapper>, GapFillingReport> runner = new OperationRunner<List<ChangeSetWrapper>, GapFillingReport>(new ProgressMonitorDialog(ParentControl, FilesystemUILibraryResources.FetchingMissingChangeSets));
                    runner.IsBlocking = true;
                    // The fetch of missing change sets can be cancelled; a cancelled run leaves
                    // the report null.
                    runner.CanCancel = true;
                    runner.Run(delegate(List<ChangeSetWrapper> selectedChangeSets, IProgressMonitor monitor)
                    {
                        try
                        {
                            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUILibraryResources.FetchingMissingChangeSets, 100);
                            GapFillingReport report = null;
                            string result_repoUrl = null;
                            com.ibm.team.repository.common.ITeamRepository result_teamRepo = null;
                            string result_workspaceItemId = null;
                            List<string> result_changeSetIds = null;

                            var updateResult = acceptOp.Result;
                            // Only the first gap entry supplies the repository and workspace, even
                            // when the update reports several.
                            if (updateResult != null && updateResult.Gap != null && updateResult.Gap.Length > 0)
                            {
                                com.ibm.team.filesystem.rest.client.changeset.GapChangeSetsDTO gap = updateResult.Gap[0];
                                result_repoUrl = gap.RepositoryURL;
                                result_teamRepo = com.ibm.team.repository.client.TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(result_repoUrl);
                                result_workspaceItemId = gap.WorkspaceItemId;
                            }

                            // The gap query covers all selected change sets, not only those listed
                            // in the gap.
                            if (selectedChangeSets != null && selectedChangeSets.Count > 0)
                            {
                                result_changeSetIds = new List<string>(selectedChangeSets.Count);
                                foreach (ChangeSetWrapper csData in selectedChangeSets)
                                {
                                    result_changeSetIds.Add(csData.ChangeSetId);
                                }
                            }

                            // Any missing input means no server call and a null report.
                            if (result_repoUrl != null && result_teamRepo != null && result_workspaceItemId != null && result_changeSetIds != null && result_changeSetIds.Count > 0)
                            {
                                var changeSetsFillingGapReport = com.ibm.team.scm.client.ScmClient.DefaultInstance.GetChangeSetsFillingGap(result_teamRepo, result_workspaceItemId, result_changeSetIds.ToArray(), new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 100));
                                if (changeSetsFillingGapReport != null)
                                {
                                    report = new GapFillingReport(result_repoUrl, result_workspaceItemId, result_changeSetIds, changeSetsFillingGapReport);
                                }
                            }

                            return report;
                        }
                        finally
                        {
                            monitor.Done();
                        }
                    },
                    wrappers, 
                    delegate(List<ChangeSetWrapper> selectedChangeSets, GapFillingReport gapFillingResult, bool isCancelled, Exception gapFillingError)
                    {
                        // Cancel or error keeps gapFillingReport null, so the caller gets no
                        // report.
                        if (isCancelled || gapFillingError != null)
                        {
                            return;
                        }

                        // The report reaches the method's return value through this captured
                        // local.
                        gapFillingReport = gapFillingResult;
                    });
                }
            }

            return gapFillingReport;
        }

        protected override void PrepareDataToAutoOpenGapEditor(com.ibm.team.filesystem.client.operations.WorkspaceUpdateOperation operation, com.ibm.team.filesystem.rest.client.changeset.GapChangeSetsDTO[] gapDtos)
        {
            if (operation is com.ibm.team.filesystem.client.operations.WorkspaceUpdateByContentAcceptOperation)
            {
				IdentifyComponentsWithGap(gapDtos);
			}
		}

        private void IdentifyComponentsWithGap(com.ibm.team.filesystem.rest.client.changeset.GapChangeSetsDTO[] gapDtos)
        {
			// Cleared so that components from an earlier run are not reopened.
			componentsWithGap.Clear();
			foreach (com.ibm.team.filesystem.rest.client.changeset.GapChangeSetsDTO gapDto in gapDtos) {
				foreach (string changeSetId in gapDto.ChangeSetItemIds)
				{
					string componentId;
					ContentAcceptComponentData componentData;
					// Both outputs stay null when no component in contentData lists this change
					// set, and such ids are ignored.
					FindComponentDataForChangeSet(changeSetId, out componentId, out componentData);
					// Each component is kept once even when several of its change sets are in the
					// gap.
					if (componentId != null && componentData != null && !componentsWithGap.ContainsKey(componentId))
					{
						componentsWithGap.Add(componentId, componentData);
					}
				}
			}

			if (componentsWithGap.Count > 0)
			{
				// PostRun opens editors only when this flag is set and componentsWithGap is
				// non-empty.
				ScheduleToOpenGapEditor = true;
			}
		}

		/**
		 * Given a change set selected by the user, figure out which component it belongs to and the workspaces chosen for that component
		 */
		private void FindComponentDataForChangeSet(string changeSetId, out string componentId, out ContentAcceptComponentData componentData)
        {
			componentId = null;
			componentData = null;
			// Linear search; if a change set id appears under more than one component, the first
			// one found wins.
			foreach (KeyValuePair<string, ContentAcceptComponentData> contentEntry in contentData)
			{
				if (contentEntry.Value.ChangeSetIds.Contains(changeSetId))
				{
					componentId = contentEntry.Key;
					componentData = contentEntry.Value;
					break;
				}
			}
		}

        public override bool PostRun(AbstractOperation operation, bool exceptionOrCancelled)
        {
            if (operation is com.ibm.team.filesystem.client.operations.WorkspaceUpdateByContentAcceptOperation)
            {
                System.Windows.Input.RoutedUICommand openGapResolutionEditor = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.OpenPortEditor;

				// Editors open only when gaps were mapped to components and the operation neither
				// failed nor was cancelled.
				if (ScheduleToOpenGapEditor && componentsWithGap.Count > 0 && !exceptionOrCancelled)
				{
					foreach (KeyValuePair<string, ContentAcceptComponentData> entry in componentsWithGap)
					{
						string componentId = entry.Key;
						string componentName = entry.Value.ComponentName;

						// One port editor per component and chosen workspace; two gapped
						// components with two workspaces each open four editors.
						foreach (ParmsWorkspace pathWorkspace in entry.Value.SelectedWorkspaces)
						{
							string wsId = pathWorkspace.workspaceItemId;
							string repoUrl = pathWorkspace.repositoryUrl;

							// Falls back to the workspace id when no name was recorded.
							string wsName = LookupWorkspaceNameForWorkspaceId(wsId);

							PortEditorInput input = new PortEditorInput(repoUrl, wsId, wsName, componentId, componentName, com.ibm.team.filesystem.client.SyncCache.Instance.CurrentSandbox.DisplayName);
							OpenPortEditorHandler openPortEditorHandler = new OpenPortEditorHandler(ParentControl as AbstractPendingChangesControl, openGapResolutionEditor, input);
							openPortEditorHandler.ExecuteCommandExplicitly(this);
						}
					}
				}
			}

			// Runs for every operation type and outcome, after any editors have been opened.
			BringPendingChangesInFocus();

            return true;
        }
		
		private void BringPendingChangesInFocus()
        {
			FilesystemClientUIEnvironment.CurrentPendingChangesViewProvider?.ShowPendingChangesToolWindow();
		}
		
		private string LookupWorkspaceNameForWorkspaceId(string workspaceId)
        {
			 // Returns the id itself when the id is null or unknown, so callers always get a label
			 // to show.
			 if (workspaceIdToNameMap != null && workspaceId != null && workspaceIdToNameMap.ContainsKey(workspaceId))
             {
				 return workspaceIdToNameMap[workspaceId];
			 }

			 return workspaceId;
		}
		#endregion

        /**
         * Description: Accepting is only allowed when all the selected change sets belong to the same repository.
         * @param object sender
         *                   command handler class for the accept menu option.
         * @param object eventArg
         *                   Context on which command was executed.
	     */
        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            // An empty or missing selection disables the command.
            if (wrappers == null || wrappers.Count == 0)
            {
                return false;
            }

            if (wrappers.Count > 1)
            {
                var repoUrlToCompare = wrappers[0].RepositoryURL;

                // Every wrapper must match the first one's URL; for example, two change sets from
                // one repository and a third from another disable the command.
                foreach (ChangeSetWrapper currentWrapper in wrappers)
                {
                    if (!repoUrlToCompare.Equals(currentWrapper.RepositoryURL))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        // Returns component item ID -> component name
        private Dictionary<string, string> GetComponentNames(com.ibm.team.repository.common.ITeamRepository repo, com.ibm.team.scm.rich.rest.dto.ScmChangeSet[] dtos, IProgressMonitor monitor)
        {
            // Collects each distinct component id once, with a null placeholder for the name.
            var componentIdToNameMap = new Dictionary<string, string>();
            foreach (var dto in dtos)
            {
                if (!componentIdToNameMap.ContainsKey(dto.ComponentItemId))
                {
                    componentIdToNameMap.Add(dto.ComponentItemId, null);
                }
            }

            // One request fetches all the names for the distinct ids.
            com.ibm.team.scm.rich.rest.dto.ScmComponent2List componenets = com.ibm.team.scm.client.ScmClient.DefaultInstance.GetComponentsByIds(repo, componentIdToNameMap.Keys.ToArray(), monitor);
            if (componenets != null && componenets.Components != null)
            {
                foreach (var component in componenets.Components)
                {
                    // Overwrites the placeholders; components the server did not return keep a
                    // null name.
                    componentIdToNameMap[component.ItemId] = component.Name;
                }
            }

            return componentIdToNameMap;
        }
    }

    /// <summary>
    /// Per-component state: the grouped change set ids and, after PostGetContentAcceptData, the
    /// workspaces chosen to accept into.
    /// </summary>
    internal class ContentAcceptComponentData
    {
        /// <summary>
        /// Created with the component's first change set; later change sets in the same component
        /// are appended by GetContentAcceptData.
        /// </summary>
        public ContentAcceptComponentData(string componentName, string changeSetId)
        {
            ComponentName = componentName;
            ChangeSetIds = new System.Collections.Generic.List<string>() { changeSetId };
            SelectedWorkspaces = new System.Collections.Generic.List<ParmsWorkspace>();
        }

        public string ComponentName { get; set; }

        public System.Collections.Generic.List<string> ChangeSetIds { get; set; }
		public System.Collections.Generic.List<com.ibm.team.filesystem.client.rest.parameters.ParmsWorkspace> SelectedWorkspaces { get; set; }
		
		/// <summary>
		/// Appends without checking for duplicates; each call adds one target workspace in the
		/// given repository.
		/// </summary>
		public void AddIntoSelectedWorkspaces(string repoUrl, string id)
        {
			com.ibm.team.filesystem.client.rest.parameters.ParmsWorkspace pathWorkspace = new com.ibm.team.filesystem.client.rest.parameters.ParmsWorkspace();
			pathWorkspace.repositoryUrl = repoUrl;
			pathWorkspace.workspaceItemId = id;
			SelectedWorkspaces.Add(pathWorkspace);
		}
	}

	/// <summary>
	/// One row of the workspace checklist; the workspace id travels back out of the dialog so
	/// PostGetContentAcceptData can record the chosen workspace.
	/// </summary>
	internal class CheckedListSelectionDialogData : com.ibm.team.foundation.ui.dialogs.ICheckedSelectionDialogData
    {
		public CheckedListSelectionDialogData(string wsId, string wsName)
        {
			WorkspaceId = wsId; WorkspaceName = wsName;
		}
		
		public string WorkspaceId { get; set; }
		public string WorkspaceName { get; set; }
		public System.Uri Icon {
			get {
				return FilesystemImageCollection.GetImageUri("images\\workspace_obj.gif");
			}
		}

        public override string ToString()
        {
            return WorkspaceName;
        }
    }
}
