/*
 * Handles the load-component-as command for one component. It confirms a connection to the
 * component's repository, fetches the component from its workspace under a progress dialog, and
 * opens the load wizard with the result. The fetch runs as an OperationRunner operation, and a
 * second delegate receives its result, cancellation flag or error. Cancellation ends the command
 * quietly, errors go to the shared exception handler, and a component without a root folder is
 * only traced.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;

// Foundation Classes
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;

// Source Control
using com.ibm.team.scm;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.wizards;
using com.ibm.team.scm.ui.wizards.loadrepositoryworkspace;

// Diagnostics Library
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.filesystem.ui.handlers
{
	internal class LoadComponentAsHandler : com.ibm.team.foundation.ui.handlers.CommandHandler
	{
		/// <summary>
		/// Supplies the repository URL, workspace id and component id that drive every step of the
		/// command.
		/// </summary>
		readonly ComponentWrapper wrapper;

		public LoadComponentAsHandler(ComponentWrapper wrapper) : base(null,
		                                                FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.LoadComponentAsCommand)
		{
			this.wrapper = wrapper;
		}

		public override string ActionTitle
		{
			get
			{
				return FilesystemUIResources.LoadComponentAs;
			}
		}

		protected override string ErrorMessage
		{
			get
			{
				return FilesystemUIResources.ProblemsWhileLoadingComponentAs;
			}
		}

		// Implementation Methods
		protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
		{
			try
			{
				ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient();
				// The validated connection replaces the default client, and a null result stops
				// the command before any dialog is shown.
				repository = com.ibm.team.process.ui.authentication.RepositoryConnectionUtils.ValidateRepositoryConnection(this.ParentControl,
				                                                                                                            this.wrapper.RepositoryURL);
				if (repository == null)
				{
					return;
				}

				// create progress monitor dialog
				var dialog = new ProgressMonitorDialog(this.ParentControl, this.ActionTitle);
				// Run takes the fetch delegate, a null input passed to it as nullObject, and a
				// completion delegate that receives the fetched component.
				OperationRunner<object, Component> runner1 = new OperationRunner<object, Component>(dialog);
				runner1.Run(delegate (object nullObject, IProgressMonitor monitor)
				{
					// note nullObject is null object
					monitor = ProgressMonitorUtil.BeginWork(monitor,
						                                    com.ibm.team.foundation.ui.util.CommonMessages.OPERATION_PROGRESS_MESSAGE,
						                                    10);
					try
					{
						var scm = ScmClient.DefaultInstance;
						// get component metadata from workspace
						return scm.GetComponentByIdFromWorkspace(repository,
						                                         this.wrapper.WorkspaceId,
						                                         this.wrapper.ComponentId,
						                                         new SubProgressMonitor(monitor, 10));
					}
					finally
					{
						// Runs in finally so the monitor is ended even when the fetch throws.
						monitor.Done();
					}
				}, null, delegate (object nullObject, Component result, bool isCancelled, Exception error)
				{
					// A cancelled fetch is neither reported nor loaded.
					if (isCancelled)
					{
						return;
					}
					if (error != null)
					{
						com.ibm.team.foundation.ui.ExceptionHandler.Handle(this.ParentControl,
						                                                   this.ActionTitle,
						                                                   this.ErrorMessage,
						                                                   error);
						return;
					}
					// the result should not be null
					if (result == null || result.RootFolder == null)
					{
						// Without a root folder there is nothing to load, so the failure is only
						// traced and no wizard opens.
						RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "Could not obtain root folder for component " + this.wrapper.ComponentId);
						return;
					}
					WizardData data = new LoadComponentAsWizardData(this.ParentControl, repository, this.wrapper, result);
					data.Show();
				});
			}
			catch (Exception t)
			{
				// Catches exceptions raised in this method itself, using the exception's own
				// message, while fetch errors reach the completion delegate instead.
				com.ibm.team.foundation.ui.ExceptionHandler.Handle(this.ParentControl, this.ActionTitle, t.Message, t);
			}
		}
	}
}
