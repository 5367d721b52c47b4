/*
 * Opens the load wizard for a repository workspace, with the given component item ids preselected,
 * and is disabled for streams. Running it looks up the workspace's repository by URL. Any failure,
 * including an unknown repository, is shown through the exception handler with the exception's
 * message instead of being passed on to the caller.
 */
using System;
using System.Windows;
using System.Windows.Input;

using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.exception;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;

namespace com.ibm.team.filesystem.ui.handlers
{
	/// <summary>
	/// LoadWorkspaceHandler is used for loading a workspace from the repository
	/// </summary>
	public class LoadWorkspaceHandler : CommandHandler
	{
		private readonly WorkspaceWrapper wrapper;

		private readonly string[]         initialComponentItemIds;

		public LoadWorkspaceHandler (WorkspaceWrapper wrapper, String[] initialComponentItemIds, ICommand command)
		: base (null, command)
		{
			this.wrapper = wrapper;
			this.initialComponentItemIds = initialComponentItemIds;
			// No parent control is given at construction, so both the wizard and the error
			// handling receive a null ParentControl.
			this.ParentControl = null;
		}

		public override string ActionTitle
		{
			get { return FilesystemUILibraryResources.LoadWorkspace; }
		}

		protected override string ErrorMessage
		{
			get { return FilesystemUILibraryResources.ProblemsWhileLoadingWorkspace; }
		}

		/// <see cref="CommandHandler.EvaluateCanExecute"/>
		protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
		{
			return !wrapper.IsStream;
		}

		/// <see cref="CommandHandler.PerformExecute"/>
		protected override void PerformExecute (object sender, ExecutedRoutedEventArgs ea)
		{
			try {
				ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient ().GetTeamRepository (wrapper.RepositoryURL);
				if (repository == null) {
					// An unknown URL is raised together with the list of known repositories, so it
					// lands in the same catch block as failures from the wizard.
					throw new UnknownRepositoryException (wrapper.RepositoryURL, TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories());
				}
				new scm.ui.wizards.loadrepositoryworkspace.LoadWizardData (ParentControl,
				                                                      repository, wrapper.ItemId, initialComponentItemIds, scm.ui.wizards.loadrepositoryworkspace.LoadWizardData.LoadRepoOption.USE_EXISTING).Show();
			} catch (Exception e) {
				com.ibm.team.foundation.ui.ExceptionHandler.Handle(ParentControl,FilesystemUILibraryResources.LoadWorkspace ,e.Message, e);
			}
		}
	}
}
