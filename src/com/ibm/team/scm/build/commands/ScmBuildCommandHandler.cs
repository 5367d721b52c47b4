/*
 * Adds the build-result commands for showing changes, making a workspace or stream from a build,
 * comparing, and opening a build's workspace or snapshot. Each command has a public factory that
 * returns a CommandBinding pairing a CanExecute check with an Executed handler. The handler checks
 * the parameter again, opens a progress dialog and passes an argument to an OperationRunner,
 * together with a worker method and a completion method. Each worker re-reads the build result(s)
 * from the repository by item id and looks up the build snapshot. It then returns a baseline set,
 * a workspace wrapper, a snapshot, or a compare configuration built by GetCEConfig. Each
 * completion method returns quietly on cancel and routes exceptions to ExceptionHandler. It shows
 * a dialog when the result is null, and otherwise opens the change set view, a wizard or an open
 * handler.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Microsoft.VisualStudio.Shell;
using com.ibm.team.build.client;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.ui;
using com.ibm.team.filesystem.changeset;
using com.ibm.team.filesystem.changeset.data;
using com.ibm.team.filesystem.changeset.ui;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.process.ui;
using com.ibm.team.repository;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.scm.ui.wizards.newrepositoryworkspace;
using com.ibm.team.scm.ui.wizards.newstream;

namespace com.ibm.team.scm.build.commands
{
    /// <summary>
    /// All members are static and the class has no fields, so separate bindings share nothing
    /// except the global services and clients they call.
    /// </summary>
    public class ScmBuildCommandHandler
    {
        //
        // Show changes
        //
        public static CommandBinding CreateShowChangesCommandBinding()
        {
            // The binding routes Executed and CanExecute for ShowChangesForBuild to the two
            // private handlers below; whoever adds the binding to a command host decides where the
            // command is live.
            return new CommandBinding(ScmBuildCommands.ShowChangesForBuild, CmdExecuted_ShowChangesForBuild, CmdCanExecute_ShowChangesForBuild);
        }

        /// <summary>
        /// Enables the command only for a completed build that records a previous build, since the
        /// change list is the difference between the two builds' snapshots.
        /// </summary>
        private static void CmdCanExecute_ShowChangesForBuild(object sender, CanExecuteRoutedEventArgs e)
        {
            BuildResultWrapper buildResultWrapper = e.Parameter as BuildResultWrapper;
            e.CanExecute = buildResultWrapper != null &&
                     BuildResultWrapper.IsCompleted(buildResultWrapper);
            // Because of the && chain, PreviousBuild is read only when the wrapper is non-null and
            // completed; a completed first build with no previous build leaves the command
            // disabled.
            e.CanExecute = e.CanExecute && buildResultWrapper.PreviousBuild != null;
        }

        /// <summary>
        /// Repeats the CanExecute checks, so an invocation with a parameter that would have
        /// disabled the command starts no work.
        /// </summary>
        private static void CmdExecuted_ShowChangesForBuild(object sender, ExecutedRoutedEventArgs e)
        {
            BuildResultWrapper buildResultWrapper = e.Parameter as BuildResultWrapper;

            if (buildResultWrapper == null ||
                !BuildResultWrapper.IsCompleted(buildResultWrapper) || buildResultWrapper.PreviousBuild == null)
                return;

            // The dialog has a null owner and takes the command title; the runner reports the
            // worker's progress through it.
            IProgressViewer progress = new ProgressMonitorDialog(null, BuildUIResourceUtil.ShowChangesForBuild);

            OperationRunner<BuildResultWrapper, ChangeSetConfigInput> runner = new OperationRunner<BuildResultWrapper, ChangeSetConfigInput>(progress);
            // Run receives the worker, the argument and the completion method; the completion
            // method gets the same argument back, plus the worker's result, a cancel flag and any
            // exception.
            runner.Run(WorkerRunShowChanges, buildResultWrapper, WorkerCompletedShowChanges);
        }

        /// <summary>
        /// Fetches the current and previous build results in one request and looks up both
        /// snapshots, then builds a compare configuration with the current snapshot as side A and
        /// the previous one as side B. Any missing piece makes it return null, which the completion
        /// method turns into an error dialog. Progress totals 160 units: 10 + 50 + 50 + 50.
        /// </summary>
        private static ChangeSetConfigInput WorkerRunShowChanges(BuildResultWrapper argument, IProgressMonitor monitor)
        {
            try
            {
                if (argument != null)
                {
                    // BeginWork returns the monitor that all later Worked calls and the final Done
                    // go to, so the local variable is reassigned rather than kept.
                    monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResourceUtil.FetchingBuildData, 160);
                    // The repository is looked up by the build's URL, and every later query in
                    // this worker goes to that repository.
                    ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(argument.RepositoryURL);
                    monitor.Worked(10);
                    // Analyze parameters, get contribution item ids
                    List<BuildResultWrapper> buildResultWrappers = BuildClient.GetBuildResults(repo, argument.BuildDefinitonItemId,
                        new string[] { argument.ItemId, argument.PreviousBuild }, null);
                    monitor.Worked(50);

                    // Two ids were requested, so exactly two results are required; any other count
                    // means a build could not be read, and the worker gives up.
                    if (buildResultWrappers == null || buildResultWrappers.Count != 2)
                        return null;

                    // One of them is the current build, the other wrapper will need have its snapshot
                    argument = buildResultWrappers[0];
                    // Index 0 is read as the current build and index 1 as the previous one. The
                    // previous build's contributions id is copied onto the current wrapper so both
                    // snapshot lookups below can start from a single object.
                    argument.PreviousBuildResultContributionsItemId = buildResultWrappers[1].BuildResultContributionsItemId;

                    // A previous build with no contributions id has no snapshot to compare
                    // against, so the comparison cannot be made.
                    if (String.IsNullOrEmpty(argument.PreviousBuildResultContributionsItemId))
                        return null;

                    // get snapshots for the contribution item ids
                    BuildSnapshotWrapper snapshotWrapper = BuildClient.DefaultInstance.GetBuildSnapshotWrapper(repo, argument.BuildResultContributionsItemId);
                    // The 50 units are reported even when the lookup returned null, just before
                    // the null check stops the worker.
                    monitor.Worked(50);

                    // Without the current build's snapshot there is no side A, and the
                    // configuration would have no context id.
                    if (snapshotWrapper == null)
                        return null;

                    // The same lookup as above, for the previous build's contributions id copied
                    // onto the wrapper earlier.
                    BuildSnapshotWrapper previousSnapshotWrapper = BuildClient.DefaultInstance.GetBuildSnapshotWrapper(repo, argument.PreviousBuildResultContributionsItemId);
                    monitor.Worked(50);

                    if (previousSnapshotWrapper == null)
                        return null;

                    // hooray, we have the snapshot UUIDs, so we're all set
                    string repoURL = argument.RepositoryURL;
                    // The compare context is the current build's snapshot, typed as a baseline
                    // set; GetCEConfig stores it as ContextID and ContextIDType.
                    string contextID = snapshotWrapper.ItemId;
                    string contextIdType = "baselineset";
                    // Labels become the group names for changes found only on one side; a null
                    // label is shown with the Unlabeled resource text.
                    string workspaceNameA = ExtractSnapshotName(snapshotWrapper.Label);
                    string workspaceNameB = ExtractSnapshotName(previousSnapshotWrapper.Label);
                    // Side A takes the current snapshot's own repository URL and side B the
                    // previous snapshot's, so each side names the repository its snapshot came
                    // from.
                    ParmsContext contextA = new ParmsContext()
                    {
                        itemId = snapshotWrapper.ItemId,
                        repositoryUrl = snapshotWrapper.RepositoryURL,
                        type = "baselineset"
                    };
                    ParmsContext contextB = new ParmsContext()
                    {
                        itemId = previousSnapshotWrapper.ItemId,
                        repositoryUrl = previousSnapshotWrapper.RepositoryURL,
                        type = "baselineset"
                    };

                    // The owning workspace ids let GetCEConfig see when both snapshots were taken
                    // from the same workspace or stream; in that case it also sets
                    // WorkspaceStreamContextID.
                    return GetCEConfig(repoURL, contextID, contextIdType, workspaceNameA, workspaceNameB, 
                        contextA, contextB, snapshotWrapper.OwningWorkspaceItemId, previousSnapshotWrapper.OwningWorkspaceItemId);
                }
                return null;
            }
            finally
            {
                // Done sits in finally so the monitor is closed on every early return and on
                // exceptions from the client calls.
                monitor.Done();
            }
        }

        /// <summary>
        /// Receives the worker's outcome: cancellation wins over everything, then an exception,
        /// then a null result, and only a non-null configuration reaches the change set view.
        /// </summary>
        private static void WorkerCompletedShowChanges(BuildResultWrapper argument, ChangeSetConfigInput result, bool isCanceled, Exception exception)
        {
            try
            {
                // A cancelled run shows nothing, even if the worker also produced a result or
                // failed.
                if (isCanceled)
                    return;

                if (exception != null)
                {
                    // Exceptions from the worker are reported with the command title and the
                    // show-changes error text, and nothing is opened.
                    ExceptionHandler.Handle(BuildUIResourceUtil.ShowChangesForBuild, BuildUIResourceUtil.ErrorShowingChanges, exception);
                    return;
                }

                // A null result stands for any early return of the worker, such as a wrong result
                // count, a missing contributions id or a missing snapshot, so a single generic
                // error message covers them all.
                if (result == null)
                {
                    // show an error dialog
                    MessageDetails details = new MessageDetails(BuildUIResourceUtil.ErrorShowingChanges);
                    MessageDialog.Error(null, BuildUIResourceUtil.ShowChangesForBuild, details);
                    return;
                }
                // ChangeSetView is resolved from the global service on each access; if that lookup
                // gives null, this call throws and the catch below reports it.
                ChangeSetView.ShowChangeSets(result);
            }
            catch (Exception e)
            {
                // Catches failures from the dialogs and the view itself, so nothing thrown here
                // escapes the completion method.
                ExceptionHandler.Handle(BuildUIResourceUtil.ShowChangesForBuild, BuildUIResourceUtil.ErrorShowingChanges, e);
            }
        }

        //
        // Create  new workspace
        public static CommandBinding CreateNewWorkspaceCommandBinding()
        {
            // Binds NewWorksapceFromBuild to its handlers; the worker it starts is the one the
            // new-stream command also uses.
            return new CommandBinding(ScmBuildCommands.NewWorksapceFromBuild, CmdExecuted_NewWorksapceFromBuild, CmdCanExecute_NewWorksapceFromBuild);
        }

        /// <summary>
        /// Personal builds are excluded along with incomplete ones; the command needs a baseline
        /// set that comes from the build's snapshot.
        /// </summary>
        private static void CmdCanExecute_NewWorksapceFromBuild(object sender, CanExecuteRoutedEventArgs e)
        {
            BuildResultWrapper buildResultWrapper = e.Parameter as BuildResultWrapper;
            if (buildResultWrapper == null || buildResultWrapper.PersonalBuild || !BuildResultWrapper.IsCompleted(buildResultWrapper))
            {
                e.CanExecute = false;
                return;
            }
            e.CanExecute = true;
        }

        /// <summary>
        /// Same checks as CanExecute, then starts the background lookup of the build's baseline
        /// set.
        /// </summary>
        private static void CmdExecuted_NewWorksapceFromBuild(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                BuildResultWrapper buildResultWrapper = e.Parameter as BuildResultWrapper;
                if (buildResultWrapper == null || buildResultWrapper.PersonalBuild || !BuildResultWrapper.IsCompleted(buildResultWrapper))
                    return;

                IProgressViewer progress = new ProgressMonitorDialog(null, BuildUIResourceUtil.NewStreamFromBuild);

                OperationRunner<BuildResultWrapper, BaselineSet> runner =
                    new OperationRunner<BuildResultWrapper, BaselineSet>(progress);

                // Only the completion method differs from the new-stream command: here the
                // baseline set seeds a repository workspace wizard.
                runner.Run(WorkerRunGetBuildSnapshot, buildResultWrapper, WorkerCompletedCreateNewWorksapce);
            }
            finally
            {
                // Handled is set in finally, so the routed event is marked handled after the early
                // return and even if setting up the runner throws.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Opens the new repository workspace wizard for the baseline set found by
        /// WorkerRunGetBuildSnapshot.
        /// </summary>
        private static void WorkerCompletedCreateNewWorksapce(BuildResultWrapper argument, BaselineSet result, bool isCanceled, Exception exception)
        {
            try
            {
                if (isCanceled)
                    return;

                if (exception != null)
                {
                    ExceptionHandler.Handle(BuildUIResourceUtil.NewWorksapceFromBuild, BuildUIResourceUtil.ErrorCreatingWorkspace, exception);
                    return;
                }

                // A null result means the build's snapshot or baseline set could not be found;
                // this is shown as a warning rather than an error.
                if (result == null)
                {
                    MessageDialog.Warn(null, BuildUIResourceUtil.NewWorksapceFromBuild, BuildUIResourceUtil.CannotCreateNewWorkspaceFromBuild);
                    return;
                }

                // The repository is looked up again from the wrapper handed to Run, because the
                // worker's repository object is not part of its result.
                ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(argument.RepositoryURL);

                // The wizard gets a null owner, the repository and the baseline set, and takes
                // over from here.
                NewRepositoryWorkspaceWizardController controller = new NewRepositoryWorkspaceWizardController(null, repo, result);
                controller.Show();
            }
            catch (Exception e)
            {
                ExceptionHandler.Handle(BuildUIResourceUtil.NewWorksapceFromBuild, BuildUIResourceUtil.ErrorCreatingWorkspace, e);
            }
        }

        //
        // New stream
        //

        public static CommandBinding CreateNewStreamCommandBinding()
        {
            // Binds CreateNewStream to the new-stream handlers below.
            return new CommandBinding(ScmBuildCommands.CreateNewStream, CmdExecuted_NewStreamFromBuild, CmdCanExecute_NewStreamFromBuild);
        }

        /// <summary>
        /// Same rule as the other snapshot-based commands: a non-null, non-personal, completed
        /// build.
        /// </summary>
        private static void CmdCanExecute_NewStreamFromBuild(object sender, CanExecuteRoutedEventArgs e)
        {
            BuildResultWrapper buildResultWrapper = e.Parameter as BuildResultWrapper;
            if (buildResultWrapper == null || buildResultWrapper.PersonalBuild || !BuildResultWrapper.IsCompleted(buildResultWrapper))
            {
                e.CanExecute = false;
                return;
            }
            e.CanExecute = true;
        }

        /// <summary>
        /// Checks the parameter again, then runs the shared baseline-set worker with the new-stream
        /// completion method.
        /// </summary>
        private static void CmdExecuted_NewStreamFromBuild(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                BuildResultWrapper buildResultWrapper = e.Parameter as BuildResultWrapper;
                if (buildResultWrapper == null || buildResultWrapper.PersonalBuild || !BuildResultWrapper.IsCompleted(buildResultWrapper))
                    return;

                IProgressViewer progress = new ProgressMonitorDialog(null, BuildUIResourceUtil.NewStreamFromBuild);

                OperationRunner<BuildResultWrapper, BaselineSet> runner =
                    new OperationRunner<BuildResultWrapper, BaselineSet>(progress);

                // The worker's BaselineSet result reaches WorkerCompletedCreateNewStream, which
                // opens the stream wizard.
                runner.Run(WorkerRunGetBuildSnapshot, buildResultWrapper, WorkerCompletedCreateNewStream);
            }
            finally
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Re-reads one build result, gets its snapshot, lists the baseline sets of the workspace
        /// that owns the snapshot, and returns the set whose ItemId equals the snapshot's ItemId.
        /// It returns null if any step finds nothing. Progress reports 10 + 50 + 50 units directly
        /// and 30 more through the sub-monitor, against a total of 160.
        /// </summary>
        static BaselineSet WorkerRunGetBuildSnapshot(BuildResultWrapper resultWrapper, IProgressMonitor monitor)
        {
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResourceUtil.FetchingBuildData, 160);
                ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(resultWrapper.RepositoryURL);

                monitor.Worked(10);
                // One id is requested, so exactly one result is accepted.
                List<BuildResultWrapper> wrappers = BuildClient.GetBuildResults(repo, resultWrapper.BuildDefinitonItemId, new string[] { resultWrapper.ItemId }, null);
                monitor.Worked(50);
                if (wrappers == null || wrappers.Count != 1)
                    return null;

                // The fetched wrapper replaces the caller's, so BuildResultContributionsItemId
                // comes from the server's copy of the build.
                resultWrapper = wrappers[0];

                BuildSnapshotWrapper buildSnapshot = BuildClient.DefaultInstance.GetBuildSnapshotWrapper(repo, resultWrapper.BuildResultContributionsItemId);
                monitor.Worked(50);
                // Both ids are needed: ItemId to pick the matching baseline set and
                // OwningWorkspaceItemId to list the sets at all.
                if (buildSnapshot == null || buildSnapshot.ItemId == null || buildSnapshot.OwningWorkspaceItemId == null)
                    return null;

                // now I have the workspace
                BaselineSet[] baselines = ScmClient.DefaultInstance.GetBaselines(repo, buildSnapshot.OwningWorkspaceItemId, new SubProgressMonitor(monitor, 30));
                // A linear scan with a case-sensitive string comparison; the first set whose id
                // equals the snapshot id is returned, and null is returned if none matches.
                foreach (BaselineSet baseline in baselines)
                {
                    if (buildSnapshot.ItemId.Equals(baseline.ItemId))
                        return baseline;
                }
                return null;
            }
            finally
            {
                // Closes the monitor on every path, including the early nulls and exceptions from
                // the client calls.
                monitor.Done();
            }
        }
        
        /// <summary>
        /// The argument is not read; the stream wizard needs only the baseline set.
        /// </summary>
        private static void WorkerCompletedCreateNewStream(Wrapper argument, BaselineSet result, bool isCanceled, Exception exception)
        {
            try
            {
                if (isCanceled)
                    return;

                if (exception != null)
                {
                    ExceptionHandler.Handle(BuildUIResourceUtil.NewStreamFromBuild, BuildUIResourceUtil.ErrorCreatingStream, exception);
                    return;
                }

                // A null baseline set means the build's snapshot was not found among its
                // workspace's baseline sets, so the user gets a warning instead of a wizard.
                if (result == null)
                {
                    MessageDialog.Warn(null, BuildUIResourceUtil.NewStreamFromBuild, BuildUIResourceUtil.CannotCreateNewStreamFromBuild);
                    return;
                }

                // baseline is here
                NewStreamWizardController controller = new NewStreamWizardController(null, result);
                // Show hands control to the wizard; this method does no further work.
                controller.Show();
            }
            catch (Exception e)
            {
                ExceptionHandler.Handle(BuildUIResourceUtil.NewStreamFromBuild, BuildUIResourceUtil.ErrorCreatingStream, e);
            }
        }

        //
        // Compare With workspace
        //
        public static CommandBinding CreateCompareWithWorkspaceOrStreamCommandBinding()
        {
            // Binds CompareWithWorkspaceOrStream to the handlers that compare a build's snapshot
            // with a workspace or stream the user picks.
            return new CommandBinding(ScmBuildCommands.CompareWithWorkspaceOrStream, CmdExecuted_CompareWithWorksapceOrStream, CmdCanExecute_CompareWithWorksapceOrStream);
        }

        /// <summary>
        /// Enabled only for completed, non-personal builds, because the build's snapshot is one
        /// side of the comparison.
        /// </summary>
        private static void CmdCanExecute_CompareWithWorksapceOrStream(object sender, CanExecuteRoutedEventArgs e)
        {
            BuildResultWrapper buildResultWrapper = e.Parameter as BuildResultWrapper;
            if (buildResultWrapper == null || buildResultWrapper.PersonalBuild || !BuildResultWrapper.IsCompleted(buildResultWrapper))
            {
                e.CanExecute = false;
                return;
            }
            e.CanExecute = true;
        }

        /// <summary>
        /// The workspace or stream is chosen before any background work starts, so a null choice
        /// leaves nothing to clean up.
        /// </summary>
        private static void CmdExecuted_CompareWithWorksapceOrStream(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                BuildResultWrapper buildResultWrapper = e.Parameter as BuildResultWrapper;
                if (buildResultWrapper == null || buildResultWrapper.PersonalBuild || !BuildResultWrapper.IsCompleted(buildResultWrapper))
                    return;

                // A null return from the selection step ends the command without opening a
                // progress dialog.
                BasicWorkspaceDetails workspace = Util.GetSelectedWorkspaceOrStream(buildResultWrapper, false);
                if (workspace == null)
                    return;

                // The worker unpacks this array by position, with the build at index 0 and the
                // workspace at index 1, so the order must match.
                object[] arg = new object[] { buildResultWrapper, workspace };

                IProgressViewer progress = new ProgressMonitorDialog(null, BuildUIResourceUtil.CompareWithWorkspaceOrStream);

                OperationRunner<object[], ChangeSetConfigInput> runner =
                    new OperationRunner<object[], ChangeSetConfigInput>(progress);

                runner.Run(WorkerRunCompareWithWorksapce, arg, WorkerCompletedCompareWithWorksapce);
            }
            finally
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Compares the build's snapshot (side A, a baseline set) with the chosen workspace or
        /// stream (side B, a workspace). Progress totals 110 units: 10 + 50 + 50.
        /// </summary>
        static ChangeSetConfigInput WorkerRunCompareWithWorksapce(object[] argument, IProgressMonitor monitor)
        {
            try
            {
                // The as casts give null for an element of the wrong type instead of throwing.
                BuildResultWrapper resultWrapper = argument[0] as BuildResultWrapper;
                BasicWorkspaceDetails workspace = argument[1] as BasicWorkspaceDetails;

                monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResourceUtil.FetchingBuildData, 110);
                ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(resultWrapper.RepositoryURL);

                monitor.Worked(10);
                // Refreshes the wrapper from the server, as the other workers do, and accepts
                // exactly one result.
                if (resultWrapper != null)
                {
                    List<BuildResultWrapper> wrappers = BuildClient.GetBuildResults(repo, resultWrapper.BuildDefinitonItemId, new string[] { resultWrapper.ItemId }, null);
                    monitor.Worked(50);
                    if (wrappers == null || wrappers.Count != 1)
                        return null;

                    resultWrapper = wrappers[0];
                }

                // do the comparison
                if (resultWrapper != null && workspace != null)
                {
                    // The snapshot is looked up from the refreshed wrapper's contributions id; a
                    // null snapshot ends the comparison.
                    BuildSnapshotWrapper buildSnapshot = BuildClient.DefaultInstance.GetBuildSnapshotWrapper(repo, resultWrapper.BuildResultContributionsItemId);
                    monitor.Worked(50);
                    if (buildSnapshot == null)
                        return null;

                    // hooray, we have the snapshot and the workspace/stream UUIDs, so we're all set
                    string repoURL = resultWrapper.RepositoryURL;
                    // The compare context is the build snapshot, typed as a baseline set.
                    string contextID = buildSnapshot.ItemId;
                    string contextIdType = "baselineset";
                    string workspaceNameA = ExtractSnapshotName(buildSnapshot.Label);
                    // The snapshot label falls back to Unlabeled, but the workspace name is used
                    // as given.
                    string workspaceNameB = workspace.Name;
                    ParmsContext contextA = new ParmsContext()
                    {
                        itemId = buildSnapshot.ItemId,
                        repositoryUrl = resultWrapper.RepositoryURL,
                        type = "baselineset"
                    };
                    // Side B is typed as a workspace because it is a live workspace or stream, not
                    // a frozen snapshot.
                    ParmsContext contextB = new ParmsContext()
                    {
                        itemId = workspace.ItemId,
                        repositoryUrl = workspace.repositoryUrl,
                        type = "workspace"
                    };
                    // The owners are the snapshot's owning workspace and the chosen workspace
                    // itself; if the build ran from that same workspace, both ids are equal and
                    // WorkspaceStreamContextID is set.
                    return GetCEConfig(repoURL, contextID, contextIdType, workspaceNameA, workspaceNameB, contextA, contextB, buildSnapshot.OwningWorkspaceItemId, workspace.ItemId);
                }
                return null;
            }
            finally
            {
                monitor.Done();
            }
        }
        
        /// <summary>
        /// Same outcome handling as show-changes, with the compare error text and title.
        /// </summary>
        private static void WorkerCompletedCompareWithWorksapce(object[] argument, ChangeSetConfigInput result, bool isCanceled, Exception exception)
        {
            try
            {
                if (isCanceled)
                    return;

                if (exception != null)
                {
                    ExceptionHandler.Handle(BuildUIResourceUtil.CompareWithWorkspaceOrStream, BuildUIResourceUtil.ErrorCompareBuilds, exception);
                    return;
                }

                if (result == null)
                {
                    // show an error dialog
                    MessageDetails details = new MessageDetails(BuildUIResourceUtil.ErrorCompareBuilds);
                    MessageDialog.Error(null, BuildUIResourceUtil.CompareWithWorkspaceOrStream, details);
                    return;
                }
                ChangeSetView.ShowChangeSets(result);
            }
            catch (Exception e)
            {
                ExceptionHandler.Handle(BuildUIResourceUtil.CompareWithWorkspaceOrStream, BuildUIResourceUtil.ErrorCompareBuilds, e);
            }
        }

        //
        // Compare with snapshot
        //

        public static CommandBinding CreateCompareWithSnapshotCommandBinding()
        {
            // Binds CompareWithSnapshot to handlers that compare the build's snapshot with a
            // snapshot the user picks.
            return new CommandBinding(ScmBuildCommands.CompareWithSnapshot, CmdExecuted_CompareWithSnapshot, CmdCanExecute_CompareWithSnapshot);
        }

        /// <summary>
        /// Enabled only for completed, non-personal builds.
        /// </summary>
        private static void CmdCanExecute_CompareWithSnapshot(object sender, CanExecuteRoutedEventArgs e)
        {
            BuildResultWrapper buildResultWrapper = e.Parameter as BuildResultWrapper;
            if (buildResultWrapper == null || buildResultWrapper.PersonalBuild || !BuildResultWrapper.IsCompleted(buildResultWrapper))
            {
                e.CanExecute = false;
                return;
            }
            e.CanExecute = true;
        }

        /// <summary>
        /// The snapshot is chosen first; a null choice ends the command before any progress dialog
        /// appears.
        /// </summary>
        private static void CmdExecuted_CompareWithSnapshot(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                BuildResultWrapper buildResultWrapper = e.Parameter as BuildResultWrapper;
                if (buildResultWrapper == null || buildResultWrapper.PersonalBuild || !BuildResultWrapper.IsCompleted(buildResultWrapper))
                    return;

                // The build wrapper is passed to the selection step along with the command
                // context.
                SnapshotWrapper snapshot = Util.GetSelectedSnapshot(buildResultWrapper);
                if (snapshot == null)
                    return;

                // Position matters: the worker reads the build from index 0 and the chosen
                // snapshot from index 1.
                object[] arg = new object[] { buildResultWrapper, snapshot };

                IProgressViewer progress = new ProgressMonitorDialog(null, BuildUIResourceUtil.CompareWithSnapshot);

                OperationRunner<object[], ChangeSetConfigInput> runner =
                    new OperationRunner<object[], ChangeSetConfigInput>(progress);

                runner.Run(WorkerRunCompareWithSnapshot, arg, WorkerCompletedCompareWithSnapshot);
            }
            finally
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Compares the build's snapshot (side A) with the chosen snapshot (side B), both typed as
        /// baseline sets. Progress totals 110 units: 10 + 50 + 50.
        /// </summary>
        static ChangeSetConfigInput WorkerRunCompareWithSnapshot(object[] argument, IProgressMonitor monitor)
        {
            try
            {
                // Non-matching element types become null through the as casts.
                BuildResultWrapper resultWrapper = argument[0] as BuildResultWrapper;
                SnapshotWrapper snapshot = argument[1] as SnapshotWrapper;

                // 110 units is the sum of the three Worked calls on the path that produces a
                // result.
                monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResourceUtil.FetchingBuildData, 110);
                ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(resultWrapper.RepositoryURL);

                monitor.Worked(10);
                if (resultWrapper != null)
                {
                    List<BuildResultWrapper> wrappers = BuildClient.GetBuildResults(repo, resultWrapper.BuildDefinitonItemId, new string[] { resultWrapper.ItemId }, null);
                    monitor.Worked(50);
                    if (wrappers == null || wrappers.Count != 1)
                        return null;

                    resultWrapper = wrappers[0];
                }

                // do the comparison
                if (resultWrapper != null && snapshot != null)
                {
                    // The snapshot is taken from the refreshed build result; if it is missing, the
                    // worker returns null and the completion method shows an error dialog.
                    BuildSnapshotWrapper buildSnapshot = BuildClient.DefaultInstance.GetBuildSnapshotWrapper(repo, resultWrapper.BuildResultContributionsItemId);
                    monitor.Worked(50);
                    if (buildSnapshot == null)
                        return null;

                    // hooray, we have the snapshot and the workspace/stream UUIDs, so we're all set
                    string repoURL = resultWrapper.RepositoryURL;
                    string contextID = buildSnapshot.ItemId;
                    string contextIdType = "baselineset";
                    string workspaceNameA = ExtractSnapshotName(buildSnapshot.Label);
                    // The chosen snapshot's name is used as given, while the build snapshot's
                    // label gets the Unlabeled fallback.
                    string workspaceNameB = snapshot.Name;
                    ParmsContext contextA = new ParmsContext()
                    {
                        itemId = buildSnapshot.ItemId,
                        repositoryUrl = resultWrapper.RepositoryURL,
                        type = "baselineset"
                    };
                    // Both sides are baseline sets, each carrying its own repository URL.
                    ParmsContext contextB = new ParmsContext()
                    {
                        itemId = snapshot.ItemId,
                        repositoryUrl = snapshot.RepositoryURL,
                        type = "baselineset"
                    };
                    // The chosen snapshot's WorkspaceID serves as side B's owner, so comparing
                    // with a snapshot of the build's own workspace sets WorkspaceStreamContextID.
                    return GetCEConfig(repoURL, contextID, contextIdType, workspaceNameA, workspaceNameB, contextA, contextB, buildSnapshot.OwningWorkspaceItemId, snapshot.WorkspaceID);
                }
                return null;
            }
            finally
            {
                monitor.Done();
            }
        }
        
        /// <summary>
        /// Reports the worker's outcome under the compare-with-snapshot title.
        /// </summary>
        private static void WorkerCompletedCompareWithSnapshot(object[] argument, ChangeSetConfigInput result, bool isCanceled, Exception exception)
        {
            try
            {
                if (isCanceled)
                    return;

                if (exception != null)
                {
                    ExceptionHandler.Handle(BuildUIResourceUtil.CompareWithSnapshot, BuildUIResourceUtil.ErrorCompareBuilds, exception);
                    return;
                }

                if (result == null)
                {
                    // show an error dialog
                    MessageDetails details = new MessageDetails(BuildUIResourceUtil.ErrorCompareBuilds);
                    MessageDialog.Error(null, BuildUIResourceUtil.CompareWithSnapshot, details);
                    return;
                }
                ChangeSetView.ShowChangeSets(result);
            }
            catch (Exception e)
            {
                ExceptionHandler.Handle(BuildUIResourceUtil.CompareWithSnapshot, BuildUIResourceUtil.ErrorCompareBuilds, e);
            }
        }

        //
        // Compare with other build
        //
        public static CommandBinding CreateCompareBuildResultCommandBinding()
        {
            // Binds CompareBuilds; its parameter is an array of build results rather than a single
            // wrapper.
            return new CommandBinding(ScmBuildCommands.CompareBuilds, CmdExecuted_CompareBuilds, CmdCanExecute_CompareBuilds);
        }

        /// <summary>
        /// Requires exactly two non-null, completed, non-personal builds. The conditions
        /// short-circuit in order, so the length check comes before indexing and the null checks
        /// come before any property read.
        /// </summary>
        private static void CmdCanExecute_CompareBuilds(object sender, CanExecuteRoutedEventArgs e)
        {
            BuildResultWrapper[] buildResultWrappers = e.Parameter as BuildResultWrapper[];
            if (buildResultWrappers == null || 
                buildResultWrappers.Length != 2 || 
                buildResultWrappers[0]  == null  || 
                buildResultWrappers[1] == null || 
                buildResultWrappers[0].PersonalBuild || 
                buildResultWrappers[1].PersonalBuild || 
                !BuildResultWrapper.IsCompleted(buildResultWrappers[0]) || 
                !BuildResultWrapper.IsCompleted(buildResultWrappers[1]))
            {
                e.CanExecute = false;
                return;
            }
            e.CanExecute = true;
        }

        private static void CmdExecuted_CompareBuilds(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // A parameter that is not a BuildResultWrapper array becomes null and fails the
                // checks below.
                BuildResultWrapper[] buildResultWrappers = e.Parameter as BuildResultWrapper[];
                if (buildResultWrappers == null ||
                    buildResultWrappers.Length != 2 ||
                    buildResultWrappers[0]  == null ||
                    buildResultWrappers[1] == null ||
                    buildResultWrappers[0].PersonalBuild ||
                    buildResultWrappers[1].PersonalBuild ||
                    !BuildResultWrapper.IsCompleted(buildResultWrappers[0]) ||
                    !BuildResultWrapper.IsCompleted(buildResultWrappers[1]))
                    return;
                
                IProgressViewer progress = new ProgressMonitorDialog(null, BuildUIResourceUtil.CompareBuilds);

                OperationRunner<BuildResultWrapper[], ChangeSetConfigInput> runner =
                    new OperationRunner<BuildResultWrapper[], ChangeSetConfigInput>(progress);

                // The array itself is the worker argument; the worker writes the refreshed
                // wrappers into it.
                runner.Run(WorkerRunCompareBuilds, buildResultWrappers, WorkerCompletedCompareBuilds);
            }
            finally
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Fetches both builds, looks up each snapshot from that build's own repository, and
        /// compares the first snapshot (A) with the second (B). Progress totals 120 units: 10 + 50
        /// + 10 + 50.
        /// </summary>
        static ChangeSetConfigInput WorkerRunCompareBuilds(BuildResultWrapper[] argument, IProgressMonitor monitor)
        {
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResourceUtil.FetchingBuildData, 120);
                // The repository and the build definition id used for the first query both come
                // from argument[0].
                ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(argument[0].RepositoryURL);

                monitor.Worked(10);

                // Both builds are requested under the first build's definition id; no progress is
                // reported for this call.
                List<BuildResultWrapper> wrappers = BuildClient.GetBuildResults(repo, argument[0].BuildDefinitonItemId, new string[] { argument[0].ItemId, argument[1].ItemId }, null);
                // Exactly two results are required, one per requested id.
                if (wrappers == null || wrappers.Count != 2)
                    return null;

                // The refreshed wrappers are written back into the argument array, so the later
                // reads of RepositoryURL and contributions ids use server data.
                argument[0] = wrappers[0];
                argument[1] = wrappers[1];

                BuildSnapshotWrapper buildSnapshot = BuildClient.DefaultInstance.GetBuildSnapshotWrapper(repo, argument[0].BuildResultContributionsItemId);
                // First snapshot, looked up in the first build's repository.
                monitor.Worked(50);

                // The repository is looked up again from the second build's URL, so the second
                // snapshot is read from the repository its build belongs to.
                repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(argument[1].RepositoryURL);
                monitor.Worked(10);

                BuildSnapshotWrapper buildSnapshot2 = BuildClient.DefaultInstance.GetBuildSnapshotWrapper(repo, argument[1].BuildResultContributionsItemId);
                monitor.Worked(50);

                // Both lookups finish before the nulls are checked, so a missing first snapshot
                // still costs the second request.
                if (buildSnapshot == null || buildSnapshot2 == null)
                    return null;

                // The compare context and repository URL follow the first build; side B carries
                // the second build's URL.
                string repoURL = argument[0].RepositoryURL;
                string contextID = buildSnapshot.ItemId;
                string contextIdType = "baselineset";
                string workspaceNameA = ExtractSnapshotName(buildSnapshot.Label);
                string workspaceNameB = ExtractSnapshotName(buildSnapshot2.Label);
                ParmsContext contextA = new ParmsContext()
                {
                    itemId = buildSnapshot.ItemId,
                    repositoryUrl = argument[0].RepositoryURL,
                    type = "baselineset"
                };
                ParmsContext contextB = new ParmsContext()
                {
                    itemId = buildSnapshot2.ItemId,
                    repositoryUrl = argument[1].RepositoryURL,
                    type = "baselineset"
                };

                // If both snapshots have the same owning workspace, for example id W, GetCEConfig
                // sets WorkspaceStreamContextID to W; otherwise only the two container ids are
                // set.
                return GetCEConfig(repoURL, contextID, contextIdType, workspaceNameA, workspaceNameB,
                    contextA, contextB, buildSnapshot.OwningWorkspaceItemId, buildSnapshot2.OwningWorkspaceItemId);
            }
            finally
            {
                monitor.Done();
            }
        }
        
        /// <summary>
        /// Same outcome handling as the other compare commands, under the CompareBuilds title.
        /// </summary>
        private static void WorkerCompletedCompareBuilds(BuildResultWrapper[] argument, ChangeSetConfigInput result, bool isCanceled, Exception exception)
        {
            try
            {
                if (isCanceled)
                    return;

                if (exception != null)
                {
                    ExceptionHandler.Handle(BuildUIResourceUtil.CompareBuilds, BuildUIResourceUtil.ErrorCompareBuilds, exception);
                    return;
                }

                if (result == null)
                {
                    // show an error dialog
                    MessageDetails details = new MessageDetails(BuildUIResourceUtil.ErrorCompareBuilds);
                    MessageDialog.Error(null, BuildUIResourceUtil.CompareBuilds, details);
                    return;
                }
                ChangeSetView.ShowChangeSets(result);
            }
            catch (Exception e)
            {
                ExceptionHandler.Handle(BuildUIResourceUtil.CompareBuilds, BuildUIResourceUtil.ErrorCompareBuilds, e);
            }
        }


        //
        // 
        // Aux functions
        static ChangeSetConfigInput GetCEConfig(string repoURL, string contextID, string contextIDType, string workspaceNameA, string workspaceNameB,
            ParmsContext contextA, ParmsContext contextB, string owningRepoObjA, string owningRepoObjB)
        {
            // Builds a compare-mode configuration with no change set or component ids and
            // IsInComing false, so the view works from the two contexts. The caller-chosen context
            // id and type, the two group names and both ParmsContext sides are copied in
            // unchanged.
            ChangeSetConfigInput config = new ChangeSetConfigInput()
            {
                ChangeSetIDs = null,
                ComponentID = null,
                IsInComing = false,
                Mode = ChangeSetConfigInput.OpenMode.COMPARE,
                RepositoryURL = repoURL,
                ContextID = contextID,
                ContextIDType = contextIDType,
                OnlyInGroupNameA = workspaceNameA,
                OnlyInGroupNameB = workspaceNameB,
                ContextA = contextA,
                ContextB = contextB
            };

            // WorkspaceStreamContextID is set only when both owner ids are non-empty and equal,
            // compared case-sensitively; "W" and "W" sets it to "W", while "W" and "V", or any
            // null or empty id, leave it at its default.
            if (!String.IsNullOrEmpty(owningRepoObjA) && !String.IsNullOrEmpty(owningRepoObjB) && owningRepoObjA.Equals(owningRepoObjB))
                config.WorkspaceStreamContextID = owningRepoObjA; // same workspace and stream
            // The container ids are always copied, even when null or empty, so each side keeps its
            // own owner whether or not the two match.
            config.ComponentContainerItemIdA = owningRepoObjA;
            config.ComponentContainerItemIdB = owningRepoObjB;
            return config;
        }

        /// <summary>
        /// Resolved on each read rather than cached; it gives null when the source-control provider
        /// service is not registered or has another type.
        /// </summary>
        static ChangeSetExplorerView ChangeSetView
        {
            get
            {
                // The as cast turns a service of an unexpected type into null instead of throwing.
                SccProviderService service = Package.GetGlobalService(typeof(SccProviderService)) as SccProviderService;
                if (service != null)
                    return service.GetChangeSetExplorerView();
                return null;
            }
        }

        /// <summary>
        /// Only null is replaced: a null label becomes the Unlabeled resource text, while an empty
        /// label stays empty.
        /// </summary>
        static string ExtractSnapshotName(string label)
        {
            return label ?? BuildUIResourceUtil.Unlabeled;
        }

        //
        // Compare with latest in stream
        //
        public static CommandBinding CreateCompareWithLatestInStreamCommandBinding()
        {
            // Binds CompareWithLatestInStream to handlers that compare the build's snapshot with
            // the current state of its stream.
            return new CommandBinding(ScmBuildCommands.CompareWithLatestInStream, CmdExecuted_CompareWithLatestInStream, CmdCanExecute_CompareWithLatestInStream);
        }

        /// <summary>
        /// Enabled only for completed, non-personal builds, because the build snapshot's owning
        /// workspace is the starting point.
        /// </summary>
        private static void CmdCanExecute_CompareWithLatestInStream(object sender, CanExecuteRoutedEventArgs e)
        {
            BuildResultWrapper buildResultWrapper = e.Parameter as BuildResultWrapper;
            if (buildResultWrapper == null || buildResultWrapper.PersonalBuild || !BuildResultWrapper.IsCompleted(buildResultWrapper))
            {
                e.CanExecute = false;
                return;
            }
            e.CanExecute = true;
        }

        /// <summary>
        /// Checks the parameter again, then runs the stream-finding worker.
        /// </summary>
        private static void CmdExecuted_CompareWithLatestInStream(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                BuildResultWrapper buildResultWrapper = e.Parameter as BuildResultWrapper;
                if (buildResultWrapper == null || buildResultWrapper.PersonalBuild || !BuildResultWrapper.IsCompleted(buildResultWrapper))
                    return;

                IProgressViewer progress = new ProgressMonitorDialog(null, BuildUIResourceUtil.NewStreamFromBuild);

                OperationRunner<BuildResultWrapper, ChangeSetConfigInput> runner =
                    new OperationRunner<BuildResultWrapper, ChangeSetConfigInput>(progress);

                // The completion method treats a null result as the case where no stream could be
                // found for the build.
                runner.Run(WorkerRunBuildStream, buildResultWrapper, WorkerCompletedCompareWithStream);
            }
            finally
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Finds the stream to compare with. If the snapshot's owning workspace is itself a stream,
        /// that stream is used; otherwise the stream is taken from the workspace's flow entries
        /// marked as current incoming. The stream (side A, a workspace) is then compared with the
        /// build snapshot (side B, a baseline set). Progress reports 10 + 50 + 50 + 22 units, plus
        /// 20 for each flagged flow entry.
        /// </summary>
        static ChangeSetConfigInput WorkerRunBuildStream(BuildResultWrapper resultWrapper, IProgressMonitor monitor)
        {
            try
            {
                if (resultWrapper != null)
                {
                    // BeginWork runs only inside the null check; for a null wrapper the original
                    // monitor is closed in finally.
                    monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResourceUtil.FetchingBuildData, 160);
                    ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(resultWrapper.RepositoryURL);

                    monitor.Worked(10);
                    List<BuildResultWrapper> wrappers = BuildClient.GetBuildResults(repo, resultWrapper.BuildDefinitonItemId, new string[] { resultWrapper.ItemId }, null);
                    monitor.Worked(50);
                    // One id is requested, so exactly one result is accepted.
                    if (wrappers == null || wrappers.Count != 1)
                        return null;

                    resultWrapper = wrappers[0];

                    BuildSnapshotWrapper buildSnapshot = BuildClient.DefaultInstance.GetBuildSnapshotWrapper(repo, resultWrapper.BuildResultContributionsItemId);
                    monitor.Worked(50);
                    // OwningWorkspaceItemId is needed to read the workspace details, and ItemId
                    // becomes side B of the comparison.
                    if (buildSnapshot == null || buildSnapshot.ItemId == null || buildSnapshot.OwningWorkspaceItemId == null)
                        return null;

                    // now I have the workspace, whether it's a repo workspace , sandbox or a stream
                    WorkspaceDetailsDTO workspaceDTO = FilesystemClient.DefaultInstance.GetWorkspaceDetails(resultWrapper.RepositoryURL, buildSnapshot.OwningWorkspaceItemId, false, true, new SubProgressMonitor(monitor, 22));
                    // A workspace that is not itself a stream and has no flow entries has no stream
                    // to compare against, so the command stops here before any flow lookup.
                    if (workspaceDTO == null || (!workspaceDTO.Stream && (workspaceDTO.FlowEntries == null || workspaceDTO.FlowEntries.Length == 0)))
                        return null;

                    // Both start null and stay null if no flow entry is flagged; the check below
                    // turns that into a null result.
                    string streamId = null;
                    string name = null;
                    // A build that ran straight from a stream compares with that same stream,
                    // using the details already fetched.
                    if (workspaceDTO.Stream) // this is the stream, we found
                    {
                        streamId = workspaceDTO.ItemId;
                        name = workspaceDTO.Name;
                    }
                    else  

                    {
                        // find the first incoming flow 
                        foreach (WorkspaceFlowEntryDTO flow in workspaceDTO.FlowEntries)
                        {
                            // The loop does not stop at a match, so each flagged entry overwrites
                            // streamId and name and costs another details request.
                            if (flow.CurrentIncomingFlow)
                            {   // found it, now get the name
                                streamId = flow.WorkspaceItemId;
                                // The name is cleared before the lookup; if the lookup finds
                                // nothing, the worker returns null anyway.
                                name = String.Empty;
                                // This lookup passes the repository object rather than a URL, and
                                // turns off the flags that the first details call turned on.
                                WorkspaceDetailsDTO streamDTO = FilesystemClient.DefaultInstance.GetWorkspaceDetails(repo, streamId, false, false, new SubProgressMonitor(monitor, 20));
                                // A null result, for example for a flow target the user cannot
                                // read, ends the worker; the completion method then shows the
                                // no-workspace warning.
                                if (streamDTO != null)
                                    name = streamDTO.Name;
                                else
                                {
                                    // can happen for private flows, we don't have any access so return
                                    return null;
                                }
                            }
                        }
                    }
                    // Catches the case where no flagged flow entry was found and the two locals
                    // are still null.
                    if (streamId == null || name == null) // something went wrong, abort!
                        return null;

                    // hooray, we have the snapshot and the workspace/stream UUIDs, so we're all set
                    string repoURL = resultWrapper.RepositoryURL;
                    // The stream is the compare context here, typed as a workspace, which reverses
                    // the other compare commands where the build snapshot is the context.
                    string contextID = streamId;
                    string contextIdType = "workspace";
                    // Side A is named after the stream and side B after the snapshot label, with
                    // the Unlabeled fallback.
                    string workspaceNameA = name;
                    string workspaceNameB = ExtractSnapshotName(buildSnapshot.Label);
                    ParmsContext contextA = new ParmsContext()
                    {
                        itemId = streamId,
                        repositoryUrl = resultWrapper.RepositoryURL,
                        type = "workspace"
                    };
                    ParmsContext contextB = new ParmsContext()
                    {
                        itemId = buildSnapshot.ItemId,
                        repositoryUrl = resultWrapper.RepositoryURL,
                        type = "baselineset"
                    };
                    // The owners are the stream and the snapshot's owning workspace. When the
                    // build ran from the stream S itself, both are S and WorkspaceStreamContextID
                    // becomes S.
                    return GetCEConfig(repoURL, contextID, contextIdType, workspaceNameA, workspaceNameB, contextA, contextB, streamId, buildSnapshot.OwningWorkspaceItemId);
                }
                return null;
            }
            finally
            {
                monitor.Done();
            }
        }
        
        /// <summary>
        /// Reports failures under the CompareWithLatestInStream title; a null result becomes a
        /// warning rather than an error.
        /// </summary>
        private static void WorkerCompletedCompareWithStream(BuildResultWrapper argument, ChangeSetConfigInput result, bool isCanceled, Exception exception)
        {
            try
            {
                if (isCanceled)
                    return;

                if (exception != null)
                {
                    ExceptionHandler.Handle(BuildUIResourceUtil.CompareWithLatestInStream, BuildUIResourceUtil.ErrorCompareBuilds, exception);
                    return;
                }

                // Null here means no stream was found (no flow, an unreadable flow target, or a
                // missing snapshot), so the user is warned instead of shown an error.
                if (result == null)
                {
                    // show an warning dialog
                    MessageDialog.Warn(null, BuildUIResourceUtil.CompareWithLatestInStream, BuildUIResourceUtil.CannotCompareBuildsNoWorkspace);
                    return;
                }

                ChangeSetView.ShowChangeSets(result);
            }
            catch (Exception e)
            {
                ExceptionHandler.Handle(BuildUIResourceUtil.CompareWithLatestInStream, BuildUIResourceUtil.ErrorCompareBuilds, e);
            }
        }

        //
        // Open the repo workspace or stream.
        //
        public static CommandBinding CreateOpenRepoWorkspaceCommandBinding()
        {
            // Binds OpenRepoWorkspace to handlers that open the workspace or stream recorded for
            // the build.
            return new CommandBinding(ScmBuildCommands.OpenRepoWorkspace, CmdExecuted_OpenRepoWorkspace, CmdCanExecute_OpenRepoWorkspace);
        }

        /// <summary>
        /// Only a non-null build result is required; neither completion nor personal builds are
        /// checked for this command.
        /// </summary>
        private static void CmdCanExecute_OpenRepoWorkspace(object sender, CanExecuteRoutedEventArgs e)
        {
            BuildResultWrapper buildResultWrapper = e.Parameter as BuildResultWrapper;
            e.CanExecute = buildResultWrapper != null;
        }

        /// <summary>
        /// Checks the parameter again and starts the workspace lookup worker.
        /// </summary>
        private static void CmdExecuted_OpenRepoWorkspace(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                BuildResultWrapper buildResultWrapper = e.Parameter as BuildResultWrapper;
                if (buildResultWrapper == null)
                    return;

                IProgressViewer progress = new ProgressMonitorDialog(null, BuildUIResourceUtil.OpenRepoWorkspace);

                OperationRunner<BuildResultWrapper, WorkspaceWrapper> runner =
                    new OperationRunner<BuildResultWrapper, WorkspaceWrapper>(progress);

                runner.Run(WorkerGetRepoWorksapce, buildResultWrapper, WorkerCompletedOpenRepoWorkspaceWorksapce);
            }
            finally
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Re-reads the build, asks the build client for the build's workspace id, loads that
        /// workspace, and wraps it for the open handler. It returns null when the build cannot be
        /// re-read or the workspace comes back null. Progress totals 100 units: 10 + 50 + 25
        /// through the sub-monitor + 25.
        /// </summary>
        private static WorkspaceWrapper WorkerGetRepoWorksapce(BuildResultWrapper resultWrapper, IProgressMonitor monitor)
        {
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResourceUtil.FetchingBuildData, 100);
                ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(resultWrapper.RepositoryURL);

                monitor.Worked(10);
                List<BuildResultWrapper> wrappers = BuildClient.GetBuildResults(repo, resultWrapper.BuildDefinitonItemId, new string[] { resultWrapper.ItemId }, null);
                monitor.Worked(50);
                if (wrappers == null || wrappers.Count != 1)
                    return null;

                resultWrapper = wrappers[0];

                // Guards against a null entry in the returned list.
                if (resultWrapper != null)
                {
                    // The workspace id comes from the build's contributions, not from the build
                    // snapshot used by the other commands.
                    string nameSpaceItemId = BuildClient.DefaultInstance.GetBuildWorkspace(repo, resultWrapper.BuildResultContributionsItemId);
                    com.ibm.team.scm.rest.dto.WorkspaceDTO workspace = ScmClient.DefaultInstance.GetWorkspace(repo, nameSpaceItemId, new SubProgressMonitor(monitor, 25));
                    monitor.Worked(25);
                    if (workspace != null)
                    { // Component has been found, build specific namespace, return it!
                        // The wrapper uses the repository's connection URI and the fetched
                        // workspace's name and stream flag, so the open handler treats streams and
                        // workspaces alike.
                        return new WorkspaceWrapper(repo.ConnectionInfo.RepositoryURI, nameSpaceItemId, workspace.Workspace.Name,
                            workspace.Workspace, workspace, workspace.Workspace.Stream);
                    }
                }
                return null;
            }
            finally
            {
                // Closes the monitor on each path, including the early null and exceptions from
                // the client calls.
                monitor.Done();
            }
        }

        /// <summary>
        /// Opens the workspace or stream found by the worker, or explains why it could not be
        /// opened.
        /// </summary>
        private static void WorkerCompletedOpenRepoWorkspaceWorksapce(BuildResultWrapper argument, WorkspaceWrapper workspaceWrapper, bool isCanceled, Exception exception)
        {
            try
            {
                if (isCanceled)
                    return;

                if (exception != null)
                {
                    // The is check makes the casts valid, and the null check on
                    // RemoteExceptionType comes before Equals; only the exact remote type name for
                    // item-not-found gets the specific message.
                    if (exception is TeamRepositoryException && ((TeamRepositoryException)exception).RemoteExceptionType != null &&
                        ((TeamRepositoryException)exception).RemoteExceptionType.Equals("com.ibm.team.repository.common.ItemNotFoundException"))
                    {
                        // The not-found details carry a message id, a user action and an
                        // explanation, along with the exception itself.
                        MessageDetails details = new MessageDetails(BuildUIResourceUtil.WorkspaceNotFound, BuildUIResourceUtil.WorkspaceNotFound_MessageId,
                                                                    BuildUIResourceUtil.WorkspaceNotFound_UserAction, BuildUIResourceUtil.WorkspaceNotFound_UserExplanation, exception);
                        MessageDialog.Error(BuildUIResourceUtil.OpenRepoWorkspace, details);
                    }
                    else
                    {
                        // All other exceptions go to the generic handler with the
                        // opening-workspace error text.
                        ExceptionHandler.Handle(BuildUIResourceUtil.OpenRepoWorkspace, BuildUIResourceUtil.ErrorOpeningWorkspace, exception);
                    }
                    return;
                }

                // A null wrapper means the build has no workspace attached, which is reported as
                // information rather than an error.
                if (workspaceWrapper == null)
                {
                    MessageDialog.Info(null, BuildUIResourceUtil.OpenRepoWorkspace, BuildUIResourceUtil.NoWorksapceAttached);
                    return;
                }
             
                // open the stream or workspace
                OpenWorkspaceCommandHandler handler = new OpenWorkspaceCommandHandler(workspaceWrapper, null);
                // The wrapper is given both to the constructor and as the command parameter.
                handler.ExecuteCommandExplicitly(workspaceWrapper);
            }
            catch (Exception e)
            {
                ExceptionHandler.Handle(BuildUIResourceUtil.OpenRepoWorkspace, BuildUIResourceUtil.ErrorOpeningWorkspace, e);
            }
        }

        //
        // Open the snapshot used by the build
        //
        public static CommandBinding CreateOpenBuildSnapshotCommandBinding()
        {
            // Binds OpenBuildSnapshot to handlers that open the snapshot the build recorded.
            return new CommandBinding(ScmBuildCommands.OpenBuildSnapshot, CmdExecuted_OpenBuildSnapshot, CmdCanExecute_OpenBuildSnapshot);
        }

        /// <summary>
        /// Personal builds are excluded, but unlike the compare commands, completion is not
        /// required.
        /// </summary>
        private static void CmdCanExecute_OpenBuildSnapshot(object sender, CanExecuteRoutedEventArgs e)
        {
            BuildResultWrapper buildResultWrapper = e.Parameter as BuildResultWrapper;
            e.CanExecute = buildResultWrapper != null && !buildResultWrapper.PersonalBuild;
        }

        /// <summary>
        /// Checks the parameter again and starts the snapshot lookup worker.
        /// </summary>
        private static void CmdExecuted_OpenBuildSnapshot(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                BuildResultWrapper buildResultWrapper = e.Parameter as BuildResultWrapper;
                if (buildResultWrapper == null || buildResultWrapper.PersonalBuild)
                    return;

                IProgressViewer progress = new ProgressMonitorDialog(null, BuildUIResourceUtil.OpenBuildSnapshot);

                OperationRunner<BuildResultWrapper, ScmSnapshot> runner =
                    new OperationRunner<BuildResultWrapper, ScmSnapshot>(progress);

                runner.Run(WorkerGetBuildSnapshot, buildResultWrapper, WorkerCompletedOpenBuildSnapshot);
            }
            finally
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Re-reads the build, finds its snapshot wrapper, and loads the full snapshot from the SCM
        /// client; it returns null if any step finds nothing. Progress totals 100 units: 10 + 30 +
        /// 20 + 30 through the sub-monitor.
        /// </summary>
        private static ScmSnapshot WorkerGetBuildSnapshot(BuildResultWrapper resultWrapper, IProgressMonitor monitor)
        {
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResourceUtil.FetchingBuildData, 100);
                ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(resultWrapper.RepositoryURL);

                monitor.Worked(10);
                List<BuildResultWrapper> wrappers = BuildClient.GetBuildResults(repo, resultWrapper.BuildDefinitonItemId, new string[] { resultWrapper.ItemId }, null);
                monitor.Worked(30);
                if (wrappers == null || wrappers.Count != 1)
                    return null;

                resultWrapper = wrappers[0];

                if (resultWrapper != null)
                {
                    BuildSnapshotWrapper snapshotWrapper = BuildClient.DefaultInstance.GetBuildSnapshotWrapper(repo, resultWrapper.BuildResultContributionsItemId);
                    monitor.Worked(20);

                    if (snapshotWrapper != null)
                    { 
                        // The snapshot is loaded by the snapshot wrapper's ItemId, and 30 units of
                        // progress go to the sub-monitor.
                        ScmSnapshot snapshot = ScmClient.DefaultInstance.GetSnapshot(repo, snapshotWrapper.ItemId, new SubProgressMonitor(monitor, 30));
                        return snapshot;
                    }
                }
                // Reached when the list entry is null or the build has no snapshot.
                return null;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Builds a snapshot wrapper around the loaded snapshot and hands it to the open-snapshot
        /// handler.
        /// </summary>
        private static void WorkerCompletedOpenBuildSnapshot(BuildResultWrapper resultWrapper, ScmSnapshot result, bool isCanceled, Exception exception)
        {
            try
            {
                if (isCanceled)
                    return;

                if (exception != null)
                {
                    ExceptionHandler.Handle(BuildUIResourceUtil.OpenBuildSnapshot, BuildUIResourceUtil.ErrorOpeningSnapshot, exception);
                    return;
                }
                // The owner wrapper uses the snapshot owner's id and the snapshot's name, with
                // null details and the stream flag false.
                WorkspaceWrapper workspaceWrapper = new WorkspaceWrapper(resultWrapper.RepositoryURL, result.Owner.ItemId, result.Name, null, null, false);
                // The snapshot wrapper ties the snapshot to the build's repository URL and to the
                // owner wrapper just built.
                SnapshotWrapper snapshotWrapper = new SnapshotWrapper(resultWrapper.RepositoryURL, workspaceWrapper, result);

                CommandHandler handler = new OpenSnapshotCommandHandler(snapshotWrapper, null);
                // The handler already holds the snapshot wrapper, so the explicit execute is
                // passed null.
                handler.ExecuteCommandExplicitly(null);
            }
            catch (Exception e)
            {
                ExceptionHandler.Handle(BuildUIResourceUtil.OpenBuildSnapshot, BuildUIResourceUtil.ErrorOpeningSnapshot, e);
            }
        }

        /// <summary>
        /// Opens the given snapshot URI through the current web client UI provider.
        /// </summary>
        static void OpenBuildSnapshotWebUI(string snapshotURI)
        {
            WebUIEnvironment.CurrentWebClientUIProvider.OpenWebURL(snapshotURI);
        }
    }
}
