/*
 * Opens the load component as wizard for one component of a repository workspace. PerformExecute
 * first checks the repository connection, then fetches the component from the workspace in a
 * progress operation, and its completion delegate opens the wizard only when the component and its
 * root folder came back.
 */
namespace com.ibm.team.filesystem.ui.handlers
{
	using com.ibm.team.foundation.ui.handlers;
	using com.ibm.team.foundation.ui;
	using com.ibm.team.scm.ui.wizards.loadrepositoryworkspace;
	using com.ibm.team.process.ui.authentication;
	using com.ibm.team.foundation.core.operationrunner;
	using com.ibm.team.foundation.ui.operationrunner;
	using com.ibm.team.foundation.ui.util;
	using com.ibm.team.scm.common.wrappers;
    using System;
	using com.ibm.team.filesystem.ui.resources;
    using System.Windows;
    using System.Windows.Input;

    public class LoadComponentAsHandler : CommandHandler
    {
		#region instance variables
		private readonly ComponentWrapper wrapper;
		#endregion
		
		/// <summary>
		/// Passes no parent control to the base class, so ParentControl, which is used for dialogs
		/// below, comes from the base class.
		/// </summary>
		public LoadComponentAsHandler(ComponentWrapper wrapper) : base( null, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.LoadComponentAsCommand)
        {
			this.wrapper = wrapper;
		}
		
		#region Overridden methods
		public override string ActionTitle {
			get {
				return FilesystemUILibraryResources.LoadComponentAs;
			}
		}
	
		protected override string ErrorMessage {
			get {
				return FilesystemUILibraryResources.ProblemsWhileLoadingComponentAs;
			}
		}

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
			try
            {
				var teamRepository = com.ibm.team.repository.client.TeamPlatform.GetTeamRepositoryClient();
				var repository = RepositoryConnectionUtils.ValidateRepositoryConnection(ParentControl, wrapper.RepositoryURL);
				// A failed or declined connection check ends the command quietly; no further
				// message is shown here.
				if (repository == null)
                {
					return;
				}
				var runner = new OperationRunner<object, com.ibm.team.scm.Component>(new ProgressMonitorDialog(ParentControl, ActionTitle));
				runner.Run(
					delegate(object nullObject, IProgressMonitor monitor)
					{
						monitor = ProgressMonitorUtil.BeginWork(monitor, CommonMessages.OPERATION_PROGRESS_MESSAGE, 10);
						try
                        {
                            // Takes all ten units of progress, so the monitor is full once the
                            // fetch returns.
                            return com.ibm.team.scm.client.ScmClient.DefaultInstance.GetComponentByIdFromWorkspace(repository, wrapper.WorkspaceId, wrapper.ComponentId, new SubProgressMonitor(monitor, 10));
						}
						finally {
							monitor.Done();
						}
					},
					null,
					delegate(object nullObject, com.ibm.team.scm.Component result, bool isCancelled, Exception error)
					{
						if (isCancelled) {
							return;
						}
						
						if (error != null) {
							ExceptionHandler.Handle(ParentControl, ActionTitle, ErrorMessage, error);
							return;
						}

						// A missing component or root folder is written to the trace log only, and
						// no wizard opens and no dialog tells the user.
						if (result == null || result.RootFolder == null)
						{
							com.ibm.team.RTC.NET.diagnostic.RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "Could not obtain root folder for component " + wrapper.ComponentId);
							return;
						}

                        new LoadComponentAsWizardData(ParentControl, repository, wrapper, result).Show();
                    });
			}
            catch (Exception e)
            {
				// Unlike the failure path in the completion delegate, this passes the exception's
				// own message instead of ErrorMessage.
				ExceptionHandler.Handle(ParentControl, ActionTitle, e.Message, e);
			}
		}

        #endregion
    }
}
