/*
 * Fills a build result editor with source control details about the build. When a build
 * contribution request event arrives from an editor, three separate background operations look up
 * the build workspace contribution, the build snapshot and a post-build deliver target workspace.
 * As each lookup finishes, it adds a clickable entry to the editor. Clicking a workspace entry
 * opens a resource URL made from the repository URL and workspace UUID. Clicking a snapshot entry
 * first fetches the snapshot in the background, then runs the open-snapshot command handler on it.
 * Each worker delegate hands its result to its completion delegate through a captured local
 * variable rather than through the runner's result object.
 */
namespace com.ibm.team.scm.build.handlers {
    using System;
    using System.Collections.Generic;
    using System.Windows.Threading;
    using System.Windows;

    using com.ibm.team.build.client;
    using com.ibm.team.build.client.wrappers;
    using com.ibm.team.build.data;
    using com.ibm.team.build.events;
    using com.ibm.team.build.ui;
    using com.ibm.team.build.ui.editors.buildresult;
    using com.ibm.team.foundation.ui.handlers;
    using com.ibm.team.process.ui.utils;
    using com.ibm.team.repository.client;
    using com.ibm.team.repository.client.internalimpl;
    using com.ibm.team.repository.common;
    using com.ibm.team.repository.dtos;
    using com.ibm.team.scm.build.resources;
    using com.ibm.team.scm.client;
    using com.ibm.team.scm.common;
    using com.ibm.team.scm.common.wrappers;
    using com.ibm.team.scm.rest.dto;
    using com.ibm.team.scm.rich.rest.dto;
    using com.ibm.team.scm.ui.handlers;

    using com.ibm.team.foundation.ui.operationrunner;
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.foundation.core.wrappers;
    using Microsoft.VisualStudio.PlatformUI;


    class ScmBuildContributionEventHandler {
        /// <summary>
        /// Captures the repository URL and a workspace UUID so that WorkspaceClickHandler can be
        /// passed as a parameterless ClickHandler delegate.
        /// </summary>
        internal class WorkspaceClickHandlerProvider {
            string repoURL = string.Empty;
            string workspaceUUID = string.Empty;

            public WorkspaceClickHandlerProvider(string repoURL, string workspaceUUID) {
                this.repoURL = repoURL;
                this.workspaceUUID = workspaceUUID;
            }

            public void WorkspaceClickHandler() {
                // The constructor stores whatever it receives, so a null or empty URL or UUID is
                // caught here and the click does nothing.
                if (string.IsNullOrEmpty(repoURL) || string.IsNullOrEmpty(workspaceUUID)) {
                    return;
                }

                // Trailing slashes are removed so the join below gives one slash; a URL ending in
                // "/ccm/" becomes ".../ccm/resource/" followed by WORKSPACE_SERVICE, "/" and the
                // UUID.
                repoURL = repoURL.TrimEnd(new char[] { '/' });
                string url = repoURL + "/resource/" + ScmServiceConstants.WORKSPACE_SERVICE + "/" + workspaceUUID;

                OpenArtifactUtil.OpenArtifact(null, url);
            }
        }

        /// <summary>
        /// Like the workspace provider, but the click opens a snapshot, which must first be fetched
        /// from the repository.
        /// </summary>
        internal class SnapshotClickHandlerProvider {
            string repoURL = string.Empty;
            string snapshotUUID = string.Empty;

            public SnapshotClickHandlerProvider(string repoURL, string snapshotUUID) {
                this.repoURL = repoURL;
                this.snapshotUUID = snapshotUUID;
            }

            public void SnapshotClickHandler() {
                if (string.IsNullOrEmpty(repoURL) || string.IsNullOrEmpty(snapshotUUID)) {
                    return;
                }

                // The trimmed URL is written back to the field, which both the fetch and its
                // completion callback read, so the trim must come before GetSnapshot.
                repoURL = repoURL.TrimEnd(new char[] { '/' });

                GetSnapshot();
            }

            private void GetSnapshot() {
                // Uses the dispatcher of the thread running the click handler, with an empty
                // status text.
                IProgressViewer vsViewer = new VsStatusbarProgressViewer(Dispatcher.CurrentDispatcher, "");
                OperationRunner<object, object> operationRunner = new OperationRunner<object, object>(vsViewer);
                // Set to non-blocking so the click handler does not wait on the fetch; the
                // snapshot is handled in FetchSnapshotCompleted.
                operationRunner.IsBlocking = false;
                operationRunner.Run(FetchSnapshotOperation, null, FetchSnapshotCompleted);
            }

            private object FetchSnapshotOperation(object arg, IProgressMonitor monitor) {
                // Progress budget of 100: 10 units are marked at once and 80 go to the snapshot
                // fetch; Done in the finally block closes the monitor even if a lookup throws.
                monitor = ProgressMonitorUtil.BeginWork(monitor, "", 100);
                try {
                    monitor.Worked(10);
                    ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(repoURL);
                    ScmSnapshot snapshot = ScmClient.DefaultInstance.GetSnapshot(repo, snapshotUUID, new SubProgressMonitor(monitor, 80));
                    return snapshot;
                }
                finally {
                    monitor.Done();
                }
            }

            private void FetchSnapshotCompleted(object arg, object result, bool isCancelled, Exception error) {
                // A cancelled fetch opens nothing.
                if (isCancelled) {
                    return;
                }

                // On an error or a null result nothing is opened, and nothing is reported from
                // here.
                if (error == null && result != null) {
                    TeamRepositoryClient.DefaultInstance.GetTeamRepository(repoURL);
                    ScmSnapshot snapshot = result as ScmSnapshot;
                    // The snapshot wrapper needs a containing workspace wrapper, which is built
                    // from the snapshot owner's item id and the snapshot's name.
                    WorkspaceWrapper workspace = new WorkspaceWrapper(repoURL, snapshot.Owner.ItemId, snapshot.Name, null, null, false);
                    SnapshotWrapper snapshotWrapper = new SnapshotWrapper(repoURL, workspace, snapshot);

                    CommandHandler openSnapshotHandler = new OpenSnapshotCommandHandler(snapshotWrapper, null);
                    // Runs the handler directly with this provider as the argument rather than
                    // through a routed command.
                    openSnapshotHandler.ExecuteCommandExplicitly(this);
                }
            }
        }

        /// <summary>
        /// Subscribing in the constructor is what activates the handler, so creating an instance is
        /// enough to start serving events.
        /// </summary>
        public ScmBuildContributionEventHandler() {
            BuildsEventMediator.DefaultInstance.RequestBuildContributionEvent += new EventHandler<RequestBuildContributionEventArgs>(OnRequestBuildContributionEvent);
        }

        private void OnRequestBuildContributionEvent(object sender, RequestBuildContributionEventArgs e) {
            // Events whose sender is not an IBuildResultEditor are ignored, because the entries
            // are added to the editor and the progress viewers use its dispatcher.
            IBuildResultEditor editor = sender as IBuildResultEditor;
            if (editor == null) {
                return;
            }
            BuildResultWrapper buildResultWrapper = e.Wrapper;

            // Each call starts its own non-blocking operation, so the three entries may appear in
            // the editor in any order.
            PopulateWorkspaceContribution(editor, buildResultWrapper);
            PopulateSnapshotContribution(editor, buildResultWrapper);
            PopulatePostBuildDeliverTargetContribution(editor, buildResultWrapper);
        }

        private void PopulateWorkspaceContribution(IBuildResultEditor editor, BuildResultWrapper wrapper) {
            // Captured by both delegates: the worker assigns it and the completion delegate reads
            // it. If the worker throws before assigning it, it stays null and no entry is added.
            List<BuildResultContributionWrapper> WorkspaceWrappers = null;

            IProgressViewer vsViewer = new VsStatusbarProgressViewer(editor.GetDispatcher(), ScmBuildResources.GetBuildWkspDetails);
            OperationRunner<object, object> operationRunner = new OperationRunner<object, object>(vsViewer);
            operationRunner.IsBlocking = false;
            // Cancellation is turned off, so the completion delegate does not check isCanceled and
            // relies only on the captured list.
            operationRunner.CanCancel = false;

            operationRunner.Run(delegate(Object obj, IProgressMonitor monitor) {
                try {
                    monitor = ProgressMonitorUtil.BeginWork(monitor, ScmBuildResources.GetBuildWkspDetailsProgress, 10);
                    TeamRepositoryClient.DefaultInstance.GetTeamRepository(wrapper.RepositoryURL);
                    // Keeps only the contributions of type BUILD_WORKSPACE from those carried on
                    // the build result.
                    WorkspaceWrappers = BuildClient.DefaultInstance.FilterBuildResultContributions(wrapper.BuildResultContributionWrappers,
                                                                                                   BuildResultContributionType.BUILD_WORKSPACE,
                                                                                                   new SubProgressMonitor(monitor, 20));
                    return null;

                }
                finally {
                    monitor.Done();
                }
            }, null,
            delegate(Object obj, object resultObj, bool isCanceled, Exception exception) {
                // A null or empty list, or a null first element, adds nothing; when there are
                // several workspace contributions, only the first is shown.
                if ((WorkspaceWrappers != null) && (WorkspaceWrappers.Count > 0) && (WorkspaceWrappers[0] != null)) {
                    BuildResultContributionWrapper buildResultContribution = WorkspaceWrappers[0];
                    // The contribution's ItemId is used as the workspace UUID in the URL opened on
                    // click.
                    BuildContributionViewObject viewObject = new BuildContributionViewObject(null, new ClickHandler(new WorkspaceClickHandlerProvider(wrapper.RepositoryURL,
                                                                                                                                                      buildResultContribution.ItemId).WorkspaceClickHandler),
                                                                                             BuildResultContributionType.BUILD_WORKSPACE,
                                                                                             BuildContributionViewObjectStatus.Success);
                    viewObject.Name = ScmBuildResources.WorkspaceContribName;
                    viewObject.Value = buildResultContribution.Label;

                    editor.AddBuildContributionViewObject(viewObject);
                }
            });
        }

        private void PopulateSnapshotContribution(IBuildResultEditor editor, BuildResultWrapper wrapper) {
            // Set by the worker and read by the completion delegate; it stays null when no
            // snapshot is found or the lookup throws, and then no entry is added.
            BuildSnapshotWrapper SnapshotWrapper = null;

            IProgressViewer vsViewer = new VsStatusbarProgressViewer(editor.GetDispatcher(), ScmBuildResources.GetSnapshotDetails);
            OperationRunner<object, object> operationRunner = new OperationRunner<object, object>(vsViewer);
            operationRunner.IsBlocking = false;
            operationRunner.CanCancel = false;

            operationRunner.Run(delegate(Object obj, IProgressMonitor monitor) {
                try {
                    monitor = ProgressMonitorUtil.BeginWork(monitor, ScmBuildResources.GetSnapshotDetailsInProgress, 10);
                    ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(wrapper.RepositoryURL);
                    // Resolves the build snapshot from the build result's contributions against
                    // the repository found by the build's URL.
                    SnapshotWrapper = BuildClient.DefaultInstance.GetBuildSnapshotWrapper(repo, wrapper.BuildResultContributionWrappers,
                                                                                          new SubProgressMonitor(monitor, 20));
                    return null;

                }
                finally {
                    monitor.Done();
                }
            }, null,
            delegate(Object obj, object resultObj, bool isCanceled, Exception exception) {
                if (SnapshotWrapper != null) {
                    // Only the snapshot's ItemId is kept for the click, which fetches the full
                    // snapshot again when the user clicks.
                    BuildContributionViewObject viewObject = new BuildContributionViewObject(null, new ClickHandler(new SnapshotClickHandlerProvider(wrapper.RepositoryURL,
                                                                                                                                                     SnapshotWrapper.ItemId).
                                                                                                                                                     SnapshotClickHandler),
                                                                                             BuildResultContributionType.SNAPSHOT,
                                                                                             BuildContributionViewObjectStatus.Success);
                    viewObject.Name = ScmBuildResources.SnapshotContribName;
                    viewObject.Value = SnapshotWrapper.Label;

                    editor.AddBuildContributionViewObject(viewObject);
                }
            });
        }

        private void PopulatePostBuildDeliverTargetContribution(IBuildResultEditor editor, BuildResultWrapper wrapper) {
            // Stays null when the build has no deliver target property or the lookup fails, and
            // then no entry is added.
            WorkspaceDTO deliverTargetWkspDTO = null;

            IProgressViewer vsViewer = new VsStatusbarProgressViewer(editor.GetDispatcher(), ScmBuildResources.GetDeliverTargetWkspDetails);
            OperationRunner<object, object> operationRunner = new OperationRunner<object, object>(vsViewer);
            operationRunner.IsBlocking = false;
            operationRunner.CanCancel = false;

            operationRunner.Run(delegate(Object obj, IProgressMonitor monitor) {
                try {
                    monitor = ProgressMonitorUtil.BeginWork(monitor, ScmBuildResources.GetDeliverTargetWkspDetailsProgress, 10);
                    ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(wrapper.RepositoryURL);
                    // The target UUID comes from the build result properties; an empty string
                    // means no post-build deliver was configured.
                    string deliverTargetUuid = GetPostBuildDeliverTarget(wrapper.BuildResultProperties);
                    monitor.Worked(20);

                    // With no target UUID the workspace lookup is skipped entirely.
                    if (!string.IsNullOrEmpty(deliverTargetUuid)) {
                        deliverTargetWkspDTO = ScmClient.DefaultInstance.GetWorkspace(repo, deliverTargetUuid, new SubProgressMonitor(monitor, 60));
                    }

                    return null;

                }
                finally {
                    monitor.Done();
                }
            }, null,
            delegate(Object obj, object resultObj, bool isCanceled, Exception exception) {
                if (deliverTargetWkspDTO != null) {
                    // The click reuses the workspace provider with the target workspace's item id,
                    // so it opens the same way as the build workspace entry.
                    BuildContributionViewObject viewObject = new BuildContributionViewObject(null,
                                                                                             new ClickHandler(new WorkspaceClickHandlerProvider(wrapper.RepositoryURL,
                                                                                                                                                deliverTargetWkspDTO.Workspace.ItemId).WorkspaceClickHandler),
                                                                                             BuildResultContributionType.POST_BUILD_DELIVER_TARGET,
                                                                                             BuildContributionViewObjectStatus.Success);
                    viewObject.Name = ScmBuildResources.PostBuildDeliverTarget;
                    // The value shown is the target workspace's name, taken from the fetched DTO,
                    // not from a contribution label.
                    viewObject.Value = deliverTargetWkspDTO.Workspace.Name;

                    editor.AddBuildContributionViewObject(viewObject);
                }
            });
        }

        /// <summary>
        /// Matches by substring rather than equality, so any property name containing
        /// "team.scm.deliver.targetUUID" counts, and the first such property in list order wins.
        /// The list must be non-null, since foreach over null throws.
        /// </summary>
        private static string GetPostBuildDeliverTarget(List<BuildPropertyData> properties) {
            foreach (BuildPropertyData proprty in properties) {
                if (proprty.Name.Contains("team.scm.deliver.targetUUID")) {
                    return proprty.Value;
                }
            }
            // An empty string, not null, signals no target; the caller tests it with
            // IsNullOrEmpty.
            return string.Empty;
        }
    }
}
