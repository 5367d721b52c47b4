/*
 * Implements the Accept Content command for selected change sets that share one repository.
 * CreateOperation first runs a blocking background step, GetContentAcceptData, which fetches the
 * change sets and groups their ids by component. Its completion callback then picks the target
 * workspaces for each component from those in which the component is loaded, asking the user when
 * there are several. The grouped data becomes one accept request per change set and target
 * workspace, and is kept in contentData. After the update, gap reports are mapped back to
 * components through contentData, and PostRun opens port editors whose workspace names come from
 * workspaceIdToNameMap.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.changeset;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui.handlers.port;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.wizards.newrepositoryworkspace;
using com.ibm.team.scm.ui.wizards.newstream;

namespace com.ibm.team.filesystem.ui.handlers {
    /// <summary>
    /// Command handler for "Accept Content".
    /// </summary>
    public class ContentAcceptHandler : WorkspaceUpdateByAcceptHandler {
        /// <summary>
        /// Change sets the command was invoked on, read by every step; the first entry's
        /// RepositoryURL stands for the whole selection.
        /// </summary>
        private readonly List<ChangeSetWrapper> wrappers;
        /// <summary>
        /// Component item id mapped to its grouped change sets and chosen target workspaces. It is
        /// set only when CreateOperation returns an operation, and FindComponentDataForChangeSet
        /// searches it after the update.
        /// </summary>
        private Dictionary<string, ContentAcceptComponentData> contentData;
        /// <summary>
        /// Components whose change sets appear in a gap report; IdentifyComponentsWithGap rebuilds
        /// it and PostRun reads it.
        /// </summary>
        private Dictionary<string, ContentAcceptComponentData> componentsWithGap = new Dictionary<string, ContentAcceptComponentData>();
        /// <summary>
        /// Workspace item id mapped to display name, filled while targets are chosen so that
        /// PostRun can label the port editors.
        /// </summary>
        private Dictionary<string, string> workspaceIdToNameMap = new Dictionary<string, string>();
        /// <summary>
        /// Set when at least one gap component is found; PostRun opens editors only while it is
        /// true.
        /// </summary>
        private bool ScheduleToOpenGapEditor;

        /// <summary>
        /// Binds the handler to the pending changes Accept command and keeps a reference to the
        /// caller's list rather than a copy.
        /// </summary>
        public ContentAcceptHandler(DependencyObject parentControl, List<ChangeSetWrapper> wrappers)
            : base(parentControl, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.AcceptCommand) {
            this.wrappers = wrappers;
        }

        /// <summary>
        /// Returns null, so that nothing runs, when the fetched data is null or empty or when no
        /// request could be built. An example of the second case is every component ending up with
        /// no selected workspace.
        /// </summary>
        protected override com.ibm.team.foundation.core.operations.AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea) {
            // The result of Run is used on the following lines, so the runner is set to block.
            var runner = new OperationRunner<object, Dictionary<string, ContentAcceptComponentData>>(new ProgressMonitorDialog(base.ParentControl, resources.FilesystemUIResources.AcceptingChanges_Progress));
            runner.IsBlocking = true;
            // A change set id selected more than once keeps the workspace id of its first occurrence.
            var csIdToWsIdMap = new Dictionary<string, string>(wrappers.Count);
            foreach (ChangeSetWrapper wrapper in wrappers) {
                if (!csIdToWsIdMap.ContainsKey(wrapper.ChangeSetId)) {
                    // A wrapper whose WorkspaceId is null stores null here, which later sends its
                    // change set down the history path.
                    csIdToWsIdMap.Add(wrapper.ChangeSetId, wrapper.WorkspaceId);
                }
            }
            // GetContentAcceptData groups the change sets by component, and
            // PostGetContentAcceptData then adds targets to those component objects. The loop
            // below therefore reads SelectedWorkspaces as the completion callback filled them.
            Dictionary<string, ContentAcceptComponentData> result = runner.Run(new OperationRunner<object, Dictionary<string, ContentAcceptComponentData>>.RunWithProgress(this.GetContentAcceptData), null,
                new OperationRunner<object, Dictionary<string, ContentAcceptComponentData>>.RunCompleted(this.PostGetContentAcceptData));
            if (result == null || result.Count == 0) {
                return null;
            }

            var updateList = new List<ParmsWorkspaceAcceptDetailed>();
            var historyList = new List<ParmsAcceptChangeSets>();
            // One request is built per component, target workspace and change set. For example,
            // two change sets of one component accepted into two workspaces give four requests.
            foreach (KeyValuePair<string, ContentAcceptComponentData> pair in result) {
                foreach (var targetWorkspace in pair.Value.SelectedWorkspaces) {
                    foreach (var changeSetItemId in pair.Value.ChangeSetIds) {
                        string sourceWorkitemId;
                        csIdToWsIdMap.TryGetValue(changeSetItemId, out sourceWorkitemId);
                        // A change set that came with a workspace id is accepted from that
                        // workspace into the target. The source is given the target's repository
                        // URL.
                        if (sourceWorkitemId != null) {
                            var acceptDTO = new ParmsWorkspaceAcceptDetailed();
                            acceptDTO.sourceWorkspace = new ParmsWorkspace();
                            acceptDTO.sourceWorkspace.repositoryUrl = targetWorkspace.repositoryUrl;
                            acceptDTO.sourceWorkspace.workspaceItemId = sourceWorkitemId;
                            acceptDTO.workspace = targetWorkspace;
                            acceptDTO.changeSetItemIds = new string[] { changeSetItemId };
                            updateList.Add(acceptDTO);
                        } else {
                            // Without a source workspace, the change set is accepted into the
                            // target by its id alone.
                            var historyDTO = new ParmsAcceptChangeSets();
                            historyDTO.workspace = targetWorkspace;

                            var changeSet = new ParmsChangeSet();
                            changeSet.changeSetItemId = changeSetItemId;
                            if ( targetWorkspace != null )
                                changeSet.repositoryUrl = targetWorkspace.repositoryUrl;
                            
                            historyDTO.changeSets = new ParmsChangeSet[] { changeSet };
                            historyList.Add(historyDTO);
                        }
                    }
                }
            }
            // This happens when no component received a target, for example because none was
            // loaded anywhere or the user cancelled the workspace choice.
            if (updateList.Count == 0 && historyList.Count == 0) {
                return null;
            }
            // The data is kept only when a real operation is returned, because gap handling after
            // the run looks change sets up in it.
            this.contentData = result;
            return new WorkspaceUpdateByContentAcceptOperation(updateList, historyList);
        }

        /// <summary>
        /// Resolves all selected change sets in one call against the first wrapper's repository,
        /// which EvaluateCanExecute requires every wrapper to share. The change sets are grouped by
        /// component item id. Progress totals 10 units: 2 for building the request, 5 for the
        /// fetch, 1 after it and 2 for grouping. Returns null when the server returns no change
        /// sets.
        /// </summary>
        private Dictionary<string, ContentAcceptComponentData> GetContentAcceptData(object obj, IProgressMonitor monitor) {
            monitor.BeginWork(resources.FilesystemUIResources.AcceptingChanges_Progress, 10);
            try {
                var changeSetIds = new string[this.wrappers.Count];
                // Indexing the first wrapper needs a non-empty list; EvaluateCanExecute returns
                // false for an empty one.
                var repoUrl = wrappers[0].RepositoryURL;
                int cnt = 0;
                foreach (ChangeSetWrapper wrapper in wrappers) {
                    changeSetIds[cnt++] = wrapper.ChangeSetId;
                }
                var fetchDTO = new ParmsGetChangeSets();
                fetchDTO.repositoryUrl = repoUrl;
                fetchDTO.changeSetItemIds = changeSetIds;
                // Only the component and id fields are read below, so changes and folders are not
                // requested.
                fetchDTO.settings = new ParmsResolveChangeSet();
                fetchDTO.settings.context = null;
                fetchDTO.settings.includeFoldersInChangeLists = false;
                fetchDTO.settings.includeChanges = false;

                monitor.Worked(2);
                // Checks for cancellation before the network fetch starts.
                ProgressMonitorUtil.CheckCancel(monitor);

                ChangeSetSyncDTO[] changeSetDTOs = FilesystemClient.DefaultInstance.GetChangeSetDTOs(fetchDTO, new SubProgressMonitor(monitor, 5));
                if (changeSetDTOs == null || changeSetDTOs.Length == 0) {
                    return null;
                }
                monitor.Worked(1);
                var result = new Dictionary<string, ContentAcceptComponentData>();
                // Example: change sets A and B in component X and C in component Y give X → [A, B]
                // and Y → [C].
                foreach (ChangeSetSyncDTO csDTO in changeSetDTOs) {
                    if (result.ContainsKey(csDTO.ComponentItemId)) {
                        result[csDTO.ComponentItemId].ChangeSetIds.Add(csDTO.ChangeSetItemId);
                    } else {
                        result.Add(csDTO.ComponentItemId, new ContentAcceptComponentData(csDTO.ComponentName, csDTO.ChangeSetItemId));
                    }
                }
                monitor.Worked(2);
                ProgressMonitorUtil.CheckCancel(monitor);
                return result;
            } finally {
                // Done runs whether the method returns normally or throws.
                monitor.Done();
            }
        }

        /// <summary>
        /// Completion callback. For each component it looks up the workspaces in which the
        /// component is loaded, chooses none of them, those the user ticks, or the single one as
        /// targets, and records their names. It returns without choosing anything on cancellation
        /// or error.
        /// </summary>
        private void PostGetContentAcceptData(object argument, Dictionary<string, ContentAcceptComponentData> result, bool isCanceled, Exception exception) {
            if (isCanceled) {
                return;
            }
            if (exception != null) {
                ExceptionHandler.Handle(base.ParentControl, this.ActionTitle, this.ErrorMessage, exception);
                return;
            }
            try {
                // Cleared so that names from an earlier run of this handler instance do not
                // remain.
                workspaceIdToNameMap.Clear();
                var repoUrl = wrappers[0].RepositoryURL;
                foreach (KeyValuePair<string, ContentAcceptComponentData> pair in result) {
                    var componentId = pair.Key;
                    var foundWorkspaces = SyncCache.Instance.GetLoadedWorkspacesForComponent(repoUrl, componentId);
                    // With no loaded workspace the user is informed, and the component keeps no
                    // target, so its change sets produce no requests.
                    if (foundWorkspaces == null || foundWorkspaces.Count == 0) {
                        MessageDialog.Info(this.ParentControl, resources.FilesystemUIResources.NoRepositoryWorkspaceFound,
                            string.Format(resources.FilesystemUIResources.NoRepositoryWorkspaceFoundMessage, pair.Value.ComponentName));
                    } else if (foundWorkspaces.Count > 1) {
                        // When several workspaces load the component, the user ticks which ones
                        // receive it. The name map is filled for every candidate, not only the
                        // ticked ones.
                        var wsList = new CheckedListSelectionDialogData[foundWorkspaces.Count];
                        int i = 0;
                        foreach (var kvp in foundWorkspaces) {
                            wsList[i++] = new CheckedListSelectionDialogData(kvp.Key, kvp.Value);
                            if (!workspaceIdToNameMap.ContainsKey(kvp.Key)) {
                                workspaceIdToNameMap.Add(kvp.Key, kvp.Value);
                            }
                        }
                        var dialogTitle = resources.FilesystemUIResources.OverlappingComponents;
                        var dialogMessage = string.Format(resources.FilesystemUIResources.OverlappingComponentsMessage, pair.Value.ComponentName);
                        CheckedListSelectionDialog checkedListDialog = new CheckedListSelectionDialog(this.ParentControl, dialogTitle, dialogMessage, wsList);
                        WPFUtil.ShowModalDialog(checkedListDialog);
                        // Targets are added only if the dialog is confirmed with at least one
                        // tick; cancelling or ticking none leaves the component without targets.
                        if (checkedListDialog.DialogResult != null && checkedListDialog.DialogResult.Value == true && 
                            checkedListDialog.GetSelectedItems() != null && checkedListDialog.GetSelectedItems().Length > 0) {
                            foreach (object item in checkedListDialog.GetSelectedItems()){
                                var csdItem = item as CheckedListSelectionDialogData;
                                if (csdItem != null) {
                                    pair.Value.AddIntoSelectedWorkspaces(repoUrl, csdItem.WorkspaceId);
                                }
                            }
                        }
                    } else if (foundWorkspaces.Count == 1) {
                        string foundWorkspaceId = null;
                        // The loop just takes the only key of the one-entry collection.
                        foreach (var kvp in foundWorkspaces) {
                           foundWorkspaceId = kvp.Key; 
                        }
                        pair.Value.AddIntoSelectedWorkspaces(repoUrl, foundWorkspaceId);
                        if (foundWorkspaceId != null && foundWorkspaces.ContainsKey(foundWorkspaceId) && !workspaceIdToNameMap.ContainsKey(foundWorkspaceId) ) {
                            workspaceIdToNameMap.Add(foundWorkspaceId, foundWorkspaces[foundWorkspaceId]);
                        }
                    }
                }
            } catch (Exception e) {
                // Failures while choosing workspaces are shown to the user instead of propagating
                // to the runner.
                ExceptionHandler.Handle(this.ParentControl, this.ActionTitle, this.ErrorMessage, e);
            }
        }

        protected override void RunCompleted(com.ibm.team.foundation.core.operations.AbstractOperation operation, bool result, bool cancelled, Exception error) {
            // Raises the sync view event before base completion handling, whatever the outcome.
            SyncCache.Instance.RaiseSyncViewEvent();
            base.RunCompleted(operation, result, cancelled, error);
        }

        /// <summary>
        /// For a content accept, asks the server which change sets would fill the gap reported by
        /// the update. The request uses the first gap entry's repository and workspace and the ids
        /// of all selected change sets. Returns null for other operations, an empty selection,
        /// cancellation, an error, or an update that reported no gap.
        /// </summary>
        protected override GapFillingReport getGapFillingReport(WorkspaceUpdateOperation operation) {
            GapFillingReport gapFillingReport = null;
            if (operation is WorkspaceUpdateByContentAcceptOperation) {
                var acceptOp = operation as WorkspaceUpdateByContentAcceptOperation;
                if (wrappers != null && wrappers.Count > 0) {
                    ProgressMonitorDialog monitorDialog = new ProgressMonitorDialog(this.ParentControl, resources.FilesystemUIResources.FetchingMissingChangeSets);
                    OperationRunner<List<ChangeSetWrapper>, GapFillingReport> gapFillingRunner = new OperationRunner<List<ChangeSetWrapper>, GapFillingReport>(monitorDialog) { IsBlocking = true, CanCancel = true };
                    gapFillingRunner.Run(new OperationRunner<List<ChangeSetWrapper>, GapFillingReport>.RunWithProgress((selectedChangeSets, monitor) => {
                        try {
                            monitor = ProgressMonitorUtil.BeginWork(monitor, resources.FilesystemUIResources.FetchingMissingChangeSets, 100);
                            GapFillingReport result = null;
                            string repoUrl = null;
                            ITeamRepository repo = null;
                            string workspaceItemId = null;
                            List<string> csItemIds = null;

                            // Only Gap[0] is consulted; further gap entries do not affect the
                            // report.
                            WorkspaceUpdateResultDTO resultDTO = acceptOp.Result;
                            if (resultDTO != null && resultDTO.Gap != null && resultDTO.Gap.Length > 0) {
                                GapChangeSetsDTO gapDTO = resultDTO.Gap[0];
                                repoUrl = gapDTO.RepositoryURL;
                                repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repoUrl);
                                workspaceItemId = gapDTO.WorkspaceItemId;
                            }
                            // selectedChangeSets is the wrappers list, passed as the runner
                            // argument below.
                            if (selectedChangeSets != null && selectedChangeSets.Count > 0) {
                                csItemIds = new List<string>(selectedChangeSets.Count);
                                foreach (ChangeSetWrapper wrapper in selectedChangeSets) {
                                    csItemIds.Add(wrapper.ChangeSetId);
                                }
                            }
                            if (repoUrl != null && repo != null && workspaceItemId != null && csItemIds != null && csItemIds.Count > 0) {
                                ScmGapFillingChangeSetsReportList dtoResult = ScmClient.DefaultInstance.GetChangeSetsFillingGap(repo, workspaceItemId, csItemIds.ToArray(),
                                    new SubProgressMonitor(monitor, 100));
                                if (dtoResult != null) {
                                    result = new GapFillingReport(repoUrl, workspaceItemId, csItemIds, dtoResult);
                                }
                            }
                            return result;
                        } finally {
                            monitor.Done();
                        }
                    }), wrappers, (selectedChangeSets, gapFillingResult, isCancelled, gapFillingError) => {
                        // Only a successful run writes the captured local, and the method returns
                        // whatever it holds once Run comes back.
                        if (isCancelled || gapFillingError != null) {
                            return;
                        }
                        gapFillingReport = gapFillingResult;
                    });
                }
            }
            return gapFillingReport;
        }

        protected override void PrepareDataToAutoOpenGapEditor(WorkspaceUpdateOperation operation, GapChangeSetsDTO[] gapDtos) {
            // Only content accept updates schedule the gap editor; other operations do nothing
            // here.
            if (operation is WorkspaceUpdateByContentAcceptOperation) {
                this.IdentifyComponentsWithGap(gapDtos);
            }
        }

        /// <summary>
        /// Maps every change set of every gap entry to its component through contentData. Each
        /// component is recorded once, and change sets not found there are ignored. For example,
        /// gap change sets A and C from components X and Y record both X and Y.
        /// </summary>
        private void IdentifyComponentsWithGap(GapChangeSetsDTO [] gapDtos) {
            this.componentsWithGap.Clear();
            foreach (GapChangeSetsDTO gapDto in gapDtos) {
                foreach (string changeSetItemId in gapDto.ChangeSetItemIds){
                    string componentId;
                    ContentAcceptComponentData componentData;
                    this.FindComponentDataForChangeSet(changeSetItemId, out componentId, out componentData);
                    if (componentId != null && componentData != null && !componentsWithGap.ContainsKey(componentId)) {
                        componentsWithGap.Add(componentId, componentData);
                    }
                }
            }
            // Only a non-empty result schedules the editor.
            if (componentsWithGap.Count > 0) {
                this.ScheduleToOpenGapEditor = true;
            }
        }

        /// <summary>
        /// Linear search that returns the first component whose list holds the id, or two nulls
        /// when none does. It requires contentData to have been set by CreateOperation.
        /// </summary>
        private void FindComponentDataForChangeSet(string changeSetId, out string componentId, out ContentAcceptComponentData componentData) {
            componentId = null;
            componentData = null;
            foreach (KeyValuePair<string, ContentAcceptComponentData> pair in this.contentData) {
                if (pair.Value.ChangeSetIds.Contains(changeSetId)) {
                    componentId = pair.Key;
                    componentData = pair.Value;
                    break;
                }
            }
        }

        /// <summary>
        /// After a content accept that found gap components and was not cancelled or failed, opens
        /// one port editor per gap component and per target workspace of that component. For
        /// example, one component accepted into two workspaces opens two editors. Always returns
        /// true.
        /// </summary>
        public override bool PostRun(com.ibm.team.foundation.core.operations.AbstractOperation operation, bool exceptionOrCancelled) {
            if (operation is WorkspaceUpdateByContentAcceptOperation) {
                RoutedUICommand cmd = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.OpenPortEditor;
                if (this.ScheduleToOpenGapEditor && this.componentsWithGap.Count > 0 && !exceptionOrCancelled) {
                    foreach (KeyValuePair<string, ContentAcceptComponentData> pair in this.componentsWithGap) {                        
                        var componentId = pair.Key;
                        var componentName = pair.Value.ComponentName;
                        foreach (var wsParm in pair.Value.SelectedWorkspaces) {
                            var workspaceId = wsParm.workspaceItemId;
                            var repoUri = wsParm.repositoryUrl;
                            string workspaceName = this.LookupWorkspaceNameForWorkspaceId(workspaceId);
                            PortEditorInput input = new PortEditorInput(repoUri, workspaceId, workspaceName, componentId, componentName, 
                                SyncCache.Instance.CurrentSandbox.DisplayName);
                            // The as-cast yields null when the parent control is not an
                            // AbstractPendingChangesControl.
                            OpenPortEditorHandler handler = new OpenPortEditorHandler(base.ParentControl as AbstractPendingChangesControl, cmd, input);
                            handler.ExecuteCommandExplicitly(this);
                        }
                    }                    
                }
            }
            return true;
        }

        /// <summary>
        /// Falls back to the id itself when no name was recorded for it.
        /// </summary>
        private string LookupWorkspaceNameForWorkspaceId(string workspaceId) {
            if (this.workspaceIdToNameMap != null && workspaceId != null && this.workspaceIdToNameMap.ContainsKey(workspaceId)) {
                return this.workspaceIdToNameMap[workspaceId];
            } else {
                return workspaceId;
            }
        }

        /// <summary>
        /// Enabled only for a non-empty selection from a single repository, because
        /// GetContentAcceptData fetches every change set from the first wrapper's repository URL.
        /// </summary>
        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args) {
            if (wrappers == null || wrappers.Count == 0) {
                return false;
            }
            if (wrappers.Count > 1) {
                var repoUrl = wrappers[0].RepositoryURL;
                foreach (ChangeSetWrapper wrapper in wrappers) {
                    if (!repoUrl.Equals(wrapper.RepositoryURL)) {
                        return false;
                    }
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Per-component accumulator, stored under the component item id, that holds the change sets to
    /// accept and the workspaces to accept them into.
    /// </summary>
    internal class ContentAcceptComponentData
    {
        /// <summary>
        /// Created for the first change set seen in a component, with no targets yet.
        /// </summary>
        public ContentAcceptComponentData(string componentName, string changeSetId) {
            this.ComponentName = componentName;
            this.ChangeSetIds = new List<string>() { changeSetId };
            this.SelectedWorkspaces = new List<ParmsWorkspace>();
        }

        public string ComponentName { get; set; }
        public List<string> ChangeSetIds { get; set; }
        public List<ParmsWorkspace> SelectedWorkspaces { get; set; }

        /// <summary>
        /// Appends without checking for duplicates; each entry produces its own accept requests.
        /// </summary>
        public void AddIntoSelectedWorkspaces(string repoUrl, string id) {
            ParmsWorkspace dto = new ParmsWorkspace();
            dto.repositoryUrl = repoUrl;
            dto.workspaceItemId = id;
            this.SelectedWorkspaces.Add(dto);
        }
    }

    /// <summary>
    /// One row of the workspace choice dialog; the WorkspaceId of a ticked row becomes an accept
    /// target.
    /// </summary>
    internal class CheckedListSelectionDialogData : ICheckedSelectionDialogData {
        public CheckedListSelectionDialogData(string wsId, string wsName) {
            this.WorkspaceId = wsId;
            this.WorkspaceName = wsName;
        }

        public String WorkspaceId { get; set; }

        public String WorkspaceName { get; set; }

        public Uri Icon {
            get {
                return FilesystemImageCollection.GetImageUri( @"images\workspace_obj.gif" );                
            }
        }

        /// <summary>
        /// Returns the name so that a list showing its items as text displays the workspace name
        /// rather than the id.
        /// </summary>
        public override String ToString() {
            return this.WorkspaceName;
        }
    }

}
