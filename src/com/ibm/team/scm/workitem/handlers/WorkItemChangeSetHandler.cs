/*
 * Shows the change sets linked to given work items in the search view. The repository URL always
 * comes from the first wrapper passed to the constructor, and no workspace is used. CmdExecuted
 * takes wrappers from the command parameter when it is a WorkItemWrapper[], otherwise from the
 * constructor. It checks that the repository connection is logged in, then opens a change set
 * result page filled from WorkItemChangeSetsData. ExecuteCommandExplicitly lets non-command
 * callers run it with null arguments.
 */
using System;
using System.Reflection;
using System.Diagnostics;
using System.Windows.Input;

using com.ibm.team.filesystem.changeset.handler;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.workitem.searchdata;
using com.ibm.team.workitem.common.wrapper;
using com.ibm.team.filesystem.ui.searchui;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.scm.workitem.handlers
{
	internal class WorkItemChangeSetHandler : BaseHandler
	{
		private readonly WorkItemWrapper[] workItemWrappers;

		public WorkItemChangeSetHandler(WorkItemWrapper[] workItemWrappers)
		{
			this.workItemWrappers = workItemWrappers;
		}
		
		protected override string GetRepositoryURL()
		{
			// Uses the constructor's array even when CmdExecuted got its wrappers from the command
			// parameter; a null or empty array throws here, and CmdExecuted catches that and
			// writes a trace warning.
			return workItemWrappers[0].RepositoryURL;
		}

		protected override String GetWorkspaceID()
		{
			return null;
		}

		public override void CmdExecuted(Object sender, ExecutedRoutedEventArgs args)
		{
			try
			{
				WorkItemWrapper[] wrappers = null;
				// A null args, as from ExecuteCommandExplicitly, falls through to the
				// constructor's wrappers.
				if (args != null && args.Parameter is WorkItemWrapper[])
				{
					wrappers = args.Parameter as WorkItemWrapper[];
				}
				else
					if (workItemWrappers != null && workItemWrappers.Length > 0)
					{
						wrappers = workItemWrappers;
					}

				if (wrappers == null)
				{
					return;
				}

				ITeamRepository repository = RepositoryConnectionUtils.ValidateRepositoryConnection((System.Windows.DependencyObject)null, GetRepositoryURL());
				// Anything other than a logged-in repository, including a null one from the
				// validation call, ends the command without output.
				if (repository != null && repository.State.Equals(TeamRepositoryState.STATE_LOGGED_IN))
				{
					DisplayResults(repository, wrappers);
				}
			}
			catch (Exception e)
			{
				RTCTrace.Msg(TraceLevel.Warning,"WorkItemChangeSetHandler:CmdExecuted - Error: " + e.ToString());
			}
		}

        public override void CmdCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            // The command is always enabled, and Handled stops the query from routing further.
            args.CanExecute = true;
            args.Handled = true;
        }

		private void DisplayResults(ITeamRepository repository, WorkItemWrapper[] wrappers)
		{
			// Without a search view, nothing is shown and no error is raised.
			SearchView searchView = Searchview;
			if (searchView != null)
			{				
				ChangeSetResultListView resultList = new ChangeSetResultListView(searchView);
				searchView.SetActivePage(resultList);
				searchView.ShowResults(new WorkItemChangeSetsData(ChangeSetResultListView.ID, wrappers, repository));
			}
		}
		
		private SearchView Searchview
		{
			get
			{
				// The provider service is looked up globally on each access, so null is returned
				// when that service is not registered.
				SccProviderService service = Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(SccProviderService)) as SccProviderService;
				if (service != null)
				{
					return service.GetSearchView();
				}
				return null;
			}
		}

		public virtual void ExecuteCommandExplicitly(Object sender)
		{
			try
			{
				RTCTrace.Msg(TraceLevel.Info,"### Executing... " + this.ToString());
				// With null arguments, CmdExecuted uses the wrappers given to the constructor.
				CmdExecuted(sender, null);
			}
			catch (TargetInvocationException e)
			{
				RTCTrace.Msg(TraceLevel.Error,"Target invocation exception " + e);
			}
			catch (Exception e)
			{
				ExceptionHandler.HandleException(null, "WorkItemChangeSetHandler", e);
			}
		}

	}
}
