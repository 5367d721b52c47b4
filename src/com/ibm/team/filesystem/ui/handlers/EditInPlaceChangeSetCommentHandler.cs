/*
 * Supports editing a change set comment inline in the pending changes tree. Executing the command
 * only asks the tree control to start inline editing. The control then calls SaveComment with the
 * new text, which runs the server update through an OperationRunner with a status viewer.
 * OperationCompleted reports errors and then either refreshes that one change set or raises a
 * general sync view event.
 */
namespace com.ibm.team.filesystem.ui.handlers
{
	using com.ibm.team.filesystem.client;
	using com.ibm.team.filesystem.client.operations;
	using com.ibm.team.filesystem.rest.client.sync;
	using com.ibm.team.filesystem.ui.resources;
	using com.ibm.team.foundation.core.operationrunner;
	using com.ibm.team.foundation.ui;
	using com.ibm.team.foundation.ui.handlers;
	using com.ibm.team.repository.common;
	using com.ibm.team.RTC.NET.diagnostic;
	using com.ibm.team.scm.common;
	using com.ibm.team.scm.common.events;
	using com.ibm.team.scm.common.wrappers;
	using com.ibm.team.scm.ui;
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Windows;
	using System.Windows.Input;

	public class EditInPlaceChangeSetCommentHandler : CommandHandler
	{
		private readonly string repositoryURL;
		private readonly ChangeSetWrapper wrapper;
		/// <summary>
		/// Set only by the constructor that takes a tree item; SaveComment returns false without a
		/// server call when it is null.
		/// </summary>
		private readonly PCTreeItem changeset;
		/// <summary>
		/// Written inside the runner delegate and read later in OperationCompleted to address the
		/// refresh event.
		/// </summary>
		private ChangeSetSyncDTO changeSetSyncDTO;

		public EditInPlaceChangeSetCommentHandler(DependencyObject parentControl,
			string repositoryURL, ChangeSetWrapper wrapper)
			: base(parentControl,
					FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.EditInPlaceChangeSetCommentCommand)
		{
			this.repositoryURL = repositoryURL;
			this.wrapper = wrapper;
		}

		public EditInPlaceChangeSetCommentHandler(DependencyObject parentControl, PCTreeItem changeset)
			: base(parentControl,
					FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.EditInPlaceChangeSetCommentCommand)
		{
			this.changeset = changeset;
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
		
		protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args) 
		{
			// The command has no effect unless the parent is a pending changes control.
			if (this.ParentControl != null && this.ParentControl is AbstractPendingChangesControl) 
			{
				AbstractPendingChangesControl treeControl = 
					((AbstractPendingChangesControl)this.ParentControl);
				treeControl.EditCommentInPlace();
			}
		}
		
		public void SaveComment(string newComment) 
		{
			RTCTrace.Msg(TraceLevel.Info, "Executing EditInPlaceChangeSetCommentHandler.SaveComment()...");
			IProgressViewer viewer = null;
			// With no parent control there is no status viewer, and the runner gets null.
			if ( ParentControl != null )
				viewer = com.ibm.team.foundation.ui.client.ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer( ParentControl.Dispatcher, FilesystemUILibraryResources.EditCommentTitle );

			OperationRunner<string, bool> runner = new OperationRunner<string, bool>(viewer);
			// The delegate returns false without calling the server when no tree item, no change
			// set DTO or an unchanged comment is found. It returns true only after
			// SetChangeSetComment has completed.
			runner.Run(delegate(string comment, IProgressMonitor monitor) {
				if (changeset == null)
					return false;
				changeSetSyncDTO = changeset.FindHandleOfType<ChangeSetSyncDTO>();
				if (changeSetSyncDTO == null)
					return false;
				if (comment.Equals(changeSetSyncDTO.ChangeSetComment))
					return false;
				FilesystemClient.DefaultInstance.SetChangeSetComment(
					changeSetSyncDTO.RepositoryUrl, changeSetSyncDTO.ChangeSetItemId, comment, monitor);
				return true;
			}, newComment, OperationCompleted);
		}

		private void OperationCompleted(string comment, bool result, bool isCanceled, Exception exception) 
		{
			try 
			{
				// Returning here still runs the finally block, so a cancelled run also triggers a
				// refresh.
				if ( isCanceled ) {
					return;
				}
				if (exception != null) 
				{
					// Errors are shown to the user; the finally block still runs afterwards.
					ExceptionHandler.HandleException(this.ParentControl, FilesystemUILibraryResources.EditCommentTitle, FilesystemUILibraryResources.EditCommentFailed, exception);
				}
			} 
			finally 
			{
				// ALWAYS do this so that we refetch the data in case there was a partial success.
				if (result)
				{
					ScmEventMediator.DefaultInstance.OnChangeSetsRefreshed(ParentControl,
						changeSetSyncDTO.RepositoryUrl, new List<string>() { changeSetSyncDTO.ChangeSetItemId });
				}
				else
				{
					SyncCache.Instance.RaiseSyncViewEvent();
				}
			}
		}
		#endregion
		/// <summary>
		/// Always enabled; whether an edit applies is checked in SaveComment.
		/// </summary>
		protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
		{
			return true;
		}
	}
}
