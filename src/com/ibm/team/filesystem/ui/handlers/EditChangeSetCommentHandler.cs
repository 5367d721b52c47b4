/*
 * Edits the comment of one or more change sets. CreateOperation checks that the repository is
 * connected and records the change set ids. It then shows a multi-line input dialog, prefilled
 * with the current comment when one change set is chosen or with a prompt text when there are
 * several. The entered text goes into an EditChangeSetCommentOperation. RunCompleted uses the
 * stored ids to raise a refresh after a successful run.
 */
namespace com.ibm.team.filesystem.ui.handlers
{
	using System.Collections.Generic;
	using System.Windows;
	using System.Windows.Input;
	using com.ibm.team.filesystem.client;
	using com.ibm.team.filesystem.client.operations;
	using com.ibm.team.filesystem.ui.resources;
	using com.ibm.team.foundation.core.operations;
	using com.ibm.team.foundation.ui;
	using com.ibm.team.foundation.ui.dialogs;
	using com.ibm.team.foundation.ui.handlers;
	using com.ibm.team.foundation.ui.wpf;
	using com.ibm.team.repository.client;
	using com.ibm.team.scm.common.events;
	using com.ibm.team.scm.common.wrappers;
	using com.ibm.team.repository.common;
	using System;

	public class EditChangeSetCommentHandler : OperationCommandHandler
	{
		private readonly string repositoryURL;
		private readonly List<ChangeSetWrapper> wrappers;
		private string comment;
		private List<string> changeSetItemsIds;

		public EditChangeSetCommentHandler(DependencyObject parentControl, string repositoryURL,
			List<ChangeSetWrapper> wrappers)
			: base(parentControl,
					FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.EditChangeSetCommentCommand)
		{
			this.repositoryURL = repositoryURL;
			this.wrappers = wrappers;
		}

		#region IOperationCommandHandler implementation
	
		public override string ActionTitle
		{
			get { return FilesystemUILibraryResources.EditCommentTitle; }
		}

		protected override string ErrorMessage
		{
			get { return FilesystemUILibraryResources.EditCommentFailed; }
		}

		protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
		{
			ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repositoryURL);
			// Without a repository client or connection info, no dialog is shown and null is
			// returned.
			if (repo == null || repo.ConnectionInfo == null)
				return null;

			bool single = (wrappers.Count == 1);
			// Kept in a field because RunCompleted needs the same ids for the refresh event.
			changeSetItemsIds = new List<string>(wrappers.Count);
			InputDialog dialog;
			foreach (ChangeSetWrapper cs in wrappers)
			{
				changeSetItemsIds.Add(cs.ChangeSetId);
			}
			if (single)
			{
				dialog = new InputDialog(
						ParentControl, ActionTitle, FilesystemUILibraryResources.EditCommentMessage, wrappers[0].ChangeSetComment);
			}
			else
			{
				dialog = new InputDialog(
						ParentControl, ActionTitle, FilesystemUILibraryResources.EditCommentMessage, FilesystemUILibraryResources.EnterComment);
			}
			// use multi-line text box to enter comments.
			dialog.EnableMultiline();
			WPFUtil.ShowModalDialog(dialog);

			// A null dialog result ends the command with no operation. An empty string is not
			// null, so it would be applied as the new comment.
			if (dialog.Result != null)
			{
				comment = dialog.Result;

				return new EditChangeSetCommentOperation(repositoryURL, changeSetItemsIds.ToArray(), comment);
			}
			
			return null;
		}

		#endregion

		protected override void RunCompleted(AbstractOperation operation, bool result, bool cancelled, Exception error)
		{
			// A refresh is raised only when the run was not cancelled, had no error and reported
			// success; the base completion runs in every case.
			if ((!cancelled && error == null) & result)
			{
				ScmEventMediator.DefaultInstance.OnChangeSetsRefreshed(ParentControl, repositoryURL,
					changeSetItemsIds);
			}

			base.RunCompleted(operation, result, cancelled, error);
		}
		protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
		{
			return true;
		}
	}
}
