/*
 * Opens the locate change set editor for a selection of work items, change sets, baselines,
 * workspaces or snapshots. Each constructor stores the repository URL of the first element of its
 * array. When the command runs, CmdExecuted matches the runtime array type of the command
 * parameter, copies that array into a list, and checks the connection to the stored repository
 * through GetRepositoryURL. It then calls ShowLocateChangeSetEditor, putting the list in the
 * argument slot for its kind. Any exception is written to the trace as a warning and not passed
 * on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.filesystem.changeset.handler;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.workitem.locatechangeset;
using com.ibm.team.scm.workitem.operations;
using com.ibm.team.scm.workitem.util;
using com.ibm.team.workitem.common.wrapper;
using System.Windows.Input;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;

namespace com.ibm.team.scm.workitem.handlers
{
    /// <summary>
    /// Opens the locate change set editor for work items, change sets, baselines, workspaces or
    /// snapshots, using the repository of the first element passed to the constructor.
    /// </summary>
    public class LocateChangeSetHandler : BaseHandler
    {
        /// <summary>
        /// Set only by the constructors, so it never changes after construction.
        /// </summary>
        private readonly String repositoryURL;

        public LocateChangeSetHandler(WorkItemWrapper[] workItemWrappers)
        {
            // A null or empty array leaves the repository URL null.
            if (workItemWrappers != null && workItemWrappers.Length > 0)
            {
                // Only the first element is read. For example, [a in repo X, b in repo Y] gives X,
                // and b's repository is never checked.
                repositoryURL = workItemWrappers[0].RepositoryURL;
            }
        }

        /// <summary>
        /// Each constructor below follows the same first-element rule for its own wrapper type.
        /// </summary>
        public LocateChangeSetHandler(BaselineWrapper[] baselineWrappers)
        {
            if (baselineWrappers != null && baselineWrappers.Length > 0)
            {
                repositoryURL = baselineWrappers[0].RepositoryURL;
            }
        }


        public LocateChangeSetHandler(WorkspaceWrapper[] workspaceWrappers)
        {
            if (workspaceWrappers != null && workspaceWrappers.Length > 0)
            {
                repositoryURL = workspaceWrappers[0].RepositoryURL;
            }
        }

        public LocateChangeSetHandler(ChangeSetData[] csWrappers)
        {
            if (csWrappers != null && csWrappers.Length > 0)
            {
                repositoryURL = csWrappers[0].RepositoryURL;
            }
        }

        public LocateChangeSetHandler(SnapshotWrapper[] snapshotWrappers)
        {
            if (snapshotWrappers != null && snapshotWrappers.Length > 0)
            {
                repositoryURL = snapshotWrappers[0].RepositoryURL;
            }
        }
        /// <summary>
        /// The parameter's runtime array type chooses the editor overload; any other type, or null,
        /// does nothing.
        /// </summary>
        public override void CmdExecuted(object sender, ExecutedRoutedEventArgs args)
        {
            // All branches run inside this try, so a failure in the connection check or while
            // opening the editor ends in the trace below instead of reaching the command routing.
            try
            {
                // A null parameter fails every `is` test here and in the branches below, so the
                // method falls through without doing anything.
                if (args.Parameter is WorkItemWrapper[])
                {
                    // ToList copies the array into a new list, and that list is what the editor
                    // receives.
                    List<WorkItemWrapper> workItems = (args.Parameter as WorkItemWrapper[]).ToList();
                    // The URL comes from the constructor array, not from args.Parameter, so both
                    // must point to the same repository.
                    ITeamRepository repository = RepositoryConnectionUtils.ValidateRepositoryConnection((System.Windows.DependencyObject)null, GetRepositoryURL());
                    // The editor opens only for a connected repository; otherwise the command ends
                    // quietly.
                    if (repository != null && repository.State.Equals(TeamRepositoryState.CONNECTED))
                    {
                        LocateChangeSetViewUtil.ShowLocateChangeSetEditor(repository, workItems, null);
                    }
                    // Each branch returns after its own work, so at most one editor opens per
                    // command.
                    return;
                }
                else if (args.Parameter is ChangeSetData[])
                {
                    List<ChangeSetData> changesets = (args.Parameter as ChangeSetData[]).ToList();
                    // The connection check gets a null DependencyObject, so no UI element is
                    // passed as its owner.
                    ITeamRepository repository = RepositoryConnectionUtils.ValidateRepositoryConnection((System.Windows.DependencyObject)null, GetRepositoryURL());
                    if (repository != null && repository.State.Equals(TeamRepositoryState.CONNECTED))
                    {
                        // Change sets use the three-argument overload: the work item slot is null
                        // and the list goes third.
                        LocateChangeSetViewUtil.ShowLocateChangeSetEditor(repository, null, changesets);
                    }
                    return;
                }

              
                else if (args.Parameter is BaselineWrapper[])
                {
                    List<BaselineWrapper> baselineWrappers = (args.Parameter as BaselineWrapper[]).ToList();
                    ITeamRepository repository = RepositoryConnectionUtils.ValidateRepositoryConnection((System.Windows.DependencyObject)null, GetRepositoryURL());
                    if (repository != null && repository.State.Equals(TeamRepositoryState.CONNECTED))
                    {
                        // Baselines use the four-argument overload in its third slot; the
                        // workspace and snapshot slots are null.
                        LocateChangeSetViewUtil.ShowLocateChangeSetEditor(repository, null, baselineWrappers, null);
                    }
                    return;
                }
               
                else if (args.Parameter is WorkspaceWrapper[])
                {
                    List<WorkspaceWrapper> wsWrappers = (args.Parameter as WorkspaceWrapper[]).ToList();
                    ITeamRepository repository = RepositoryConnectionUtils.ValidateRepositoryConnection((System.Windows.DependencyObject)null, GetRepositoryURL());
                    if (repository != null && repository.State.Equals(TeamRepositoryState.CONNECTED))
                    {
                        // Workspaces go in the second argument slot, where the work item branch
                        // passes its work items.
                        LocateChangeSetViewUtil.ShowLocateChangeSetEditor(repository, wsWrappers, null, null);
                    }
                    return;
                }
                else if (args.Parameter is SnapshotWrapper[])
                {
                    List<SnapshotWrapper> snapshotWrappers = (args.Parameter as SnapshotWrapper[]).ToList();
                    ITeamRepository repository = RepositoryConnectionUtils.ValidateRepositoryConnection((System.Windows.DependencyObject)null, GetRepositoryURL());
                    if (repository != null && repository.State.Equals(TeamRepositoryState.CONNECTED))
                    {
                        // Snapshots take the fourth slot of the same overload.
                        LocateChangeSetViewUtil.ShowLocateChangeSetEditor(repository, null, null, snapshotWrappers);
                    }
                    return;
                }
               
                


            }
            catch (Exception e)
            {
                // The full exception text goes to the trace at Warning level; the user sees no
                // dialog.
                RTCTrace.Msg(TraceLevel.Warning, "LocateChangeSetHandler:CmdExecuted - Error: " + e.ToString());
            }
        }

        /// <summary>
        /// The command is always enabled, even when no repository URL was captured.
        /// </summary>
        public override void CmdCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            // Because this is always true, a handler built from an empty array still runs. Its
            // connection check then gets a null URL.
            args.CanExecute = true;
            // Marking the event handled stops it from routing further, so no other handler decides
            // CanExecute for this command.
            args.Handled = true;
        }

       
        protected override string GetRepositoryURL()
        {
            // Returns null when the constructor got a null or empty array.
            return this.repositoryURL;
        }

        /// <summary>
        /// Not tied to any workspace.
        /// </summary>
        protected override string GetWorkspaceID()
        {
            return null;
        }

      
    }

}
