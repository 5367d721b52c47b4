/*
 * Discards a fixed set of change sets from one workspace; the repository, workspace and change set
 * ids are set at construction. CreateOperation asks the user once for confirmation and builds a
 * DiscardOperation. After a successful run, PostRun announces the discard and, when
 * AutoReleaseLocks has no value, refreshes the workspace and offers to release locks.
 * HandleOperationFailure deals with two results from the server: configurations with changes that
 * are not checked in, where it may rerun the same operation, and out-of-sync shares.
 */
namespace com.ibm.team.filesystem.ui.handlers
{
	using com.ibm.team.filesystem.client;
	using com.ibm.team.filesystem.client.operations;
	using com.ibm.team.filesystem.client.registry;
	using com.ibm.team.filesystem.common.wrappers;
	using com.ibm.team.filesystem.rest.client.changeset;
	using com.ibm.team.filesystem.ui.resources;
	using com.ibm.team.foundation.core.operations;
	using com.ibm.team.foundation.ui;
	using com.ibm.team.foundation.ui.handlers;
	using com.ibm.team.scm.client;
	using com.ibm.team.scm.common;
	using com.ibm.team.scm.common.events;
	using com.ibm.team.scm.ui.util;
	using System;
	using System.Collections.Generic;
	using System.Windows;
	using System.Windows.Input;
	using System.Windows.Threading;

	public class DiscardChangeSetHandler : OperationCommandHandler
	{
		/// <summary>
		/// Shared by all instances; PostRun uses it to find the workspace working copy to refresh.
		/// </summary>
		private static WorkspaceRegistry registry = WorkspaceRegistry.DefaultInstance;
		private readonly string repositoryURL;
		private readonly String workspaceId;
		private readonly String[] changeSetIds;

		public DiscardChangeSetHandler(DependencyObject parent, FilesystemOperationContextManager contextManager,
			String repositoryURL, String workspaceId, String[] changeSetIds)
			: base(parent, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.DiscardChangeSetsCommand)
		{
			this.repositoryURL = repositoryURL;
			this.workspaceId = workspaceId;
			this.changeSetIds = changeSetIds;

			// An operation context is created only for a pending changes parent, and
			// CreateOperation fills it from the selection under the same condition.
			if (parent is AbstractPendingChangesControl)
			{
				this.OperationContext = contextManager.CreateFilesystemOperationContext(
					parent as AbstractPendingChangesControl);
			}
		}
	
		#region IOperationCommandHandler implementation
		
		public override string ActionTitle
		{
			get { return FilesystemUILibraryResources.DiscardChangeSets; }
		}

		protected override string ErrorMessage
		{
			get { return FilesystemUILibraryResources.ProblemDiscardingChangeSets; }
		}

		protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
		{
			// The change set count picks the singular or plural warning; answering No returns
			// null, so nothing runs.
			if (!ConfirmDiscardOnce(changeSetIds.Length))
				return null;

			if (this.ParentControl is AbstractPendingChangesControl)
			{
				AbstractPendingChangesControl control =
					this.ParentControl as AbstractPendingChangesControl;

				this.OperationContext.SetContext(control.GetSelectedItems());
			}

			DiscardOperation op = new DiscardOperation(repositoryURL, workspaceId, changeSetIds);

			return op;
		}
		#endregion

		public override bool PostRun(AbstractOperation operation, bool exceptionOrCancelled)
		{
			// Events and lock handling happen only after a run that produced an operation and
			// ended without an exception or cancellation.
			if (operation != null && !exceptionOrCancelled)
			{
#pragma warning disable 612
				ScmEventMediator.DefaultInstance.OnChangeSetsDiscarded(Command,
#pragma warning restore 612
					this.repositoryURL, new List<String>(this.changeSetIds));


				DiscardOperation discardOperation = operation as DiscardOperation;
				if (discardOperation != null)
				{
					// Workspace refresh and lock prompting take place only when the operation's
					// AutoReleaseLocks has no value.
					if (!discardOperation.AutoReleaseLocks.HasValue)
					{
						DiscardResultDTO result = discardOperation.Result;
						WorkspaceWorkingCopy workspace = registry.GetWorkspace(repositoryURL, this.workspaceId);
						if (workspace != null)
						{
							ScmEventMediator.DefaultInstance.OnWorkspaceRefreshed(this, workspace);
						}
						if (result.LocksToRelease != null && result.LocksToRelease.Length > 0)
						{

							com.ibm.team.scm.common.IAutoLockOptions autoLockOptions = ScmClient.DefaultInstance.AutoLockOptions;
							string actionString = autoLockOptions.DiscardLockedAction;
							// actionString is passed by reference, so the dialog can change the
							// stored discard-lock action. The option is saved only when the value
							// it returns differs from the current one.
							List<com.ibm.team.filesystem.common.wrappers.LockWrapper> answer = com.ibm.team.scm.ui.util.AutoLockUtil.PromptForLocks(this.ParentControl,
								result.LocksToRelease, true, 
								com.ibm.team.filesystem.ui.resources.FilesystemUILibraryResources.Locks_Discard, ref actionString);
							if (autoLockOptions.DiscardLockedAction != actionString)
							{
								autoLockOptions.DiscardLockedAction = actionString;
								autoLockOptions.Save();
							}
							
							// A null answer means no locks are released; otherwise the chosen
							// locks are unlocked through a separate progress-viewed operation.
							if (answer != null)
							{
								this.RunOperationWithProgressViewer(new UnlockLocksOperation(Dispatcher.CurrentDispatcher, answer));
							}

						}
					}
				}
			}

			return true;
		}

		protected override Boolean HandleOperationFailure(AbstractOperation operation)
		{
			DiscardOperation discardOperation = operation as DiscardOperation;
			if (discardOperation == null)
			{
				return base.HandleOperationFailure(operation);
			}
			DiscardResultDTO result = discardOperation.Result;

			if (result == null)
			{
				return base.HandleOperationFailure(operation);
			}
			// The first failure that reports configurations with changes not checked in shows a
			// three-button dilemma. The flag is set whatever the answer, so a later failure of the
			// rerun goes on to the other branches instead of asking again.
			if (!discardOperation.flagConfigurationsWithUnCheckedInChanges && result.ConfigurationsWithUncheckedInChanges != null)
			{
				string[] buttons = { FilesystemUILibraryResources.AbandonCurrentPort_CheckinAndDiscardButtonLabel,
									 FilesystemUILibraryResources.PortAction_AbandonCurrentPort,
									 FilesystemUILibraryResources.CancelButtonText };
				bool flag = discardOperation.PendingChangesDilemma.Handle(this.ParentControl,
					FilesystemUILibraryResources.CONFIRM_CHECKIN_TITLE, FilesystemUILibraryResources.DiscardWarningCheckIn, buttons);
				discardOperation.flagConfigurationsWithUnCheckedInChanges = true;
				// When Handle returns true this method returns false. Otherwise the same operation
				// is run again and true is returned, because that rerun does the work.
				if (flag)
				{
					return false;
				}

				this.RunOperationWithProgressViewer(operation);
				return true; // We started up another operation to do the actual work

			}
			else if (result.OutOfSyncShares != null)
			{
				// Out-of-sync shares are shown to the user, and false is returned.
				discardOperation.OutOfSyncDilemma.Handle(this.ParentControl, this.ActionTitle, result.OutOfSyncShares);
				return false; // User was notified
			}

			return base.HandleOperationFailure(operation);
		}

		private bool ConfirmDiscardOnce(int numberOfChangeSets)
		{
			// No is the default button, so dismissing the dialog without choosing Yes cancels the
			// discard.
			MessageBoxResult result =
					MessageDialog.YesNo(ActionTitle,
						numberOfChangeSets == 1 ? FilesystemUILibraryResources.DiscardWarningSingle
											: FilesystemUILibraryResources.DiscardWarningMultiple,
							MessageBoxResult.No);

			if (result == MessageBoxResult.Yes)
				return true;

			return false;
		}

		/// <summary>
		/// Always enabled; the change sets to discard are fixed at construction and do not depend
		/// on the selection.
		/// </summary>
		protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
		{
			return true;
		}
	}
}
