/*
 * Checks a planned load of a repository workspace before it runs and decides whether the wizard
 * may go on. Validate picks a progress viewer, then runs one operation through a blocking
 * OperationRunner. For a reload, that operation is an out-of-sync check. Otherwise it is a load
 * evaluation, which may first close open file areas and create the load directory. The completion
 * callbacks write their findings into the shared LoadWizardData and into canContinueLoad and
 * IsValidationFailed, and Validate reads those fields after the run returns.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Windows.Shapes;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.filesystem.client;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.core.exception;
using com.ibm.team.foundation.core.operationrunner;
using System.Windows.Controls.Primitives;
using com.ibm.team.foundation.core.status;
using com.ibm.team.scm.client;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.load;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.scm.ui.wizards.loadrepositoryworkspace;
using System.Windows.Automation;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.wizards.loadrepositoryworkspace;

namespace com.ibm.team.scm.ui.wizards.loadrepositoryworkspace
{
	public class LoadValidator
	{
	    protected readonly DependencyObject parent;
	    protected readonly LoadWizardData data;
	    /// <summary>
	    /// Set only by RunCompleted; Validate returns it when validation has not failed.
	    /// </summary>
	    private bool canContinueLoad = false;

        /// <summary>
        /// Set to true when the background operation reports an error; Validate then returns null
        /// instead of a bool.
        /// </summary>
        public bool IsValidationFailed { get; set; }

	    public LoadValidator(DependencyObject parent, LoadWizardData data)
	    {
	        this.parent = parent;
	        this.data = data;
	    }

	    /// <summary>
	    /// Returns null when an error occurred, true when the load can go ahead, and false when it
	    /// was cancelled, has problems or was declined at a prompt.
	    /// </summary>
	    public Boolean? Validate()
	    {
	        return StartOperationRunner();
	    }

	    private Boolean? StartOperationRunner()
	    {
	        IProgressViewer viewer;
	        // On either wizard page, progress appears in that page's status message area; any
	        // other parent gets a modal progress dialog.
	        if (parent is LoadRepositoryWorkspacePageFn1)
	        {
	            LoadRepositoryWorkspacePageFn1 fn1Page = (LoadRepositoryWorkspacePageFn1)parent;
	            viewer = new EmbeddedProgressViewer(fn1Page._StatusMessage, false, fn1Page);
	        }
	        else if (parent is LoadRepositoryWorkspacePageFn2)
	        {
	            LoadRepositoryWorkspacePageFn2 fn2Page = (LoadRepositoryWorkspacePageFn2)parent;
	            viewer = new EmbeddedProgressViewer(fn2Page._StatusMessage, false, fn2Page);
	        }
	        else
	        {
	            viewer = new ProgressMonitorDialog(parent, SCMUILibraryResources.LoadValidator_progress_dialog_title);
	        }

	        // ReSyncCompleted never sets canContinueLoad, so this branch returns false unless an
	        // error turns the result into null.
	        if (data.LoadOperation == LoadWizardData.LoadRepoOption.RELOAD_OUT_OF_SYNC)
	        {
	            OperationRunner<object, VerifyInSyncResultDTO> runner = new OperationRunner<object, VerifyInSyncResultDTO>(viewer);
                // The fields read after Run are only set in the completion callback, so the runner
                // is made blocking.
                runner.IsBlocking = true;
	            runner.Run(ReSyncOperation, null, ReSyncCompleted);
	        }

	        else
	        {
	            OperationRunner<object, LoadEvaluationDTO> runner = new OperationRunner<object, LoadEvaluationDTO>(viewer);
                runner.IsBlocking = true;
	            runner.Run(RunOperation, null, RunCompleted);
	        }

	        if (IsValidationFailed)
	        {
	            return null;
	        }
	        return canContinueLoad;
	    }

		protected VerifyInSyncResultDTO ReSyncOperation(object arg, IProgressMonitor monitor)
        {
			// Asks the filesystem client which shares are out of sync for the workspace and its
			// initial components.
			return FilesystemClient.DefaultInstance.GetOutOfSyncItems(data.Repository.ConnectionInfo.RepositoryURI, data.WorkspaceItemId, data.InitialComponentItemIds, false, monitor);
            
        }

		protected void ReSyncCompleted(object arg, VerifyInSyncResultDTO result, Boolean isCancelled, Exception error)
		{
			// A cancelled check leaves the wizard data unchanged and does not count as a failure.
			if (isCancelled)
			{
				return;
			}
			if (error != null)
			{
				ExceptionHandler.Handle(data.DialogTitle, error.Message, error);
				IsValidationFailed = true;
				return;
			}
			if (result == null)
			{
				return;
			}
			// Each path segment of each out-of-sync share adds one load problem and one folder to
			// load. For example, two shares with one segment each give two problems and two
			// folders.
			if (result.OutOfSyncShares != null && result.OutOfSyncShares.Length > 0)
	        {
	            // reset load problems
	            data.clearLoadProblems();

	            List<FilesystemClient.FoldersInComponent> foldersToLoad = new List<FilesystemClient.FoldersInComponent>();
				foreach(ShareDTO outOfSyncShare in result.OutOfSyncShares)
				{
					foreach (string segment in outOfSyncShare.Path.Segments)
					{
						data.loadProblems.Add(new LoadProblem(segment));
						foldersToLoad.Add(new FilesystemClient.FoldersInComponent(outOfSyncShare.ComponentItemId, outOfSyncShare.RootVersionableItemId, segment));
					}
				}
	            // FoldersToLoad is replaced only when some share is out of sync; otherwise the
	            // earlier value stays.
	            data.FoldersToLoad = foldersToLoad.ToArray();
	        }
		}

		protected void CloseFileAreaAndRelated(IProgressMonitor monitor)
        {
            SandboxUtil.CloseFileAreas(monitor, SCMUILibraryResources.Operation_disconnecting_sandbox);
        }

        /// <summary>
        /// With a remote rule, the rule file is named by component and file item id. Otherwise the
        /// local rule file is sent.
        /// </summary>
        protected LoadEvaluationDTO HandleLoadRule(IProgressMonitor monitor)
        {
            if (data.UseRemoteLoadRule)
            {
                return FilesystemClient.DefaultInstance.ValidateLoadFromLoadRule(data.LoadPath, data.Repository, data.WorkspaceItemId, data.LoadRuleComponentId, data.LoadRuleFileItemId, monitor);
            }
            else
            {
                return FilesystemClient.DefaultInstance.ValidateLoadFromLoadRule(data.LoadPath, data.Repository, data.WorkspaceItemId, data.LocalLoadRuleFile, monitor);
            }
        }

		/// <summary>
		/// Reserves 150 units of work. Closing file areas takes 50, the load-rule check takes 30,
		/// and the workspace check takes 50. For example, a load-rule run with no closing reports
		/// only 30 of the 150 units.
		/// </summary>
		protected virtual LoadEvaluationDTO RunOperation(object arg, IProgressMonitor monitor)
		{
			try
			{
				monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.VALIDATING_LOAD, 150);
				if (data.closeFileAreasAndSolution)
				{
					CloseFileAreaAndRelated(new SubProgressMonitor(monitor, 50));
				}
				// The load directory must exist before the client validates a load into it;
				// CreateDirectory does nothing when it already exists.
				Directory.CreateDirectory(data.LoadPath);
                
                // Load-rule loads return here and never reach the folder-based check below.
                if (data.LoadOperation == LoadWizardData.LoadRepoOption.LOAD_USING_LOADRULE)
                {
                    return HandleLoadRule(new SubProgressMonitor(monitor, 30));
                }

				return FilesystemClient.DefaultInstance.ValidateLoadWorkspace(data.LoadPath, data.Repository, data.WorkspaceItemId, data.FoldersToLoad, 
                    data.SandboxSubfolder, new SubProgressMonitor(monitor, 50));
			}
			catch (Exception e)
			{
				// Any failure from closing, creating the directory or validating is wrapped with a
				// validation error status and rethrown.
				throw new CoreException(new Status(Severity.Error, SCMUILibraryResources.Error_validating_workdspace_load), e);
			}
		}

		protected void RunCompleted(object arg, LoadEvaluationDTO result, Boolean isCancelled, Exception error)
		{
            // Starts out true, and every failing case below sets it back to false before
            // returning. A result with no problems leaves it true.
            canContinueLoad = true;
			if (isCancelled)
			{
                canContinueLoad = false;
				return;
			}
			if (error != null)
			{
                ExceptionHandler.Handle(data.DialogTitle, error.Message, error);
				canContinueLoad = false;
				IsValidationFailed = true;
				return;
			}

			try
			{
				// Reset here, so a run that succeeds clears a failure from an earlier Validate
				// call on the same instance.
				IsValidationFailed = false;
				List<LoadProblem> errorProblems = new List<LoadProblem>();
                List<LoadProblem> warningProblems = new List<LoadProblem>();

				// However many overlapping requests there are, they add just one error.
				if (result.OverlappingLoadRequests != null && result.OverlappingLoadRequests.Length > 0)
				{
					errorProblems.Add(new LoadProblem(SCMUILibraryResources.LoadValidator_error_overlapping_loads));
				}

				if (result.InvalidLoadRequests != null && result.InvalidLoadRequests.Length > 0)
				{
					foreach (InvalidLoadRequestDTO invalidLoadRequest in result.InvalidLoadRequests)
					{
						// Only the first reason of each invalid request is reported; requests with
						// no reasons add nothing.
						if (invalidLoadRequest.Reason.Length > 0)
						{
							errorProblems.Add(new LoadProblem(invalidLoadRequest.Reason[0]));
						}
					}
				}
				// Rebuilt on every run, so folders from an earlier validation do not carry over.
				data.FoldersWithCollisions = new List<string>();
	            if (result.Collisions != null && result.Collisions.Length > 0)
	            {
	                foreach (CollisionDTO collision in result.Collisions)
	                {
	                    // A collision with more than one load location is an error. A collision
	                    // with exactly one is a warning, and its versionable item id is recorded
	                    // in FoldersWithCollisions.
	                    if (collision.LoadLocations.Length > 1)
	                    {
		                    errorProblems.Add(new LoadProblem(collision.Detail));
	                    }
	                    else
	                    {
		                    warningProblems.Add(new LoadProblem(collision.Detail));
	                        string componentId = collision.LoadLocations[0].VersionableItemId;
	                        data.FoldersWithCollisions.Add(componentId);
	                    }
	                }
	            }

                // Check for multiple sandboxes loaded from same component folder
                if ((result.MultipleSandboxLoads != null) && (result.MultipleSandboxLoads.Length > 0) && data.MultipleSandboxCheckRequired)
	            {
					StringBuilder message = new StringBuilder();
					foreach (MultipleSandboxLoadDTO multipleLoad in result.MultipleSandboxLoads)
					{
						// Only conflicts that name a conflicting remote workspace lead to a
						// prompt; the rest are skipped.
						if (multipleLoad.RemoteLoadConflictWorkspaceName != null)
						{
							message.Append(FilesystemClientResourceUtil.MULTIPLE_SANDBOX_LOAD_MESSAGE);
							message.Append("\n");
							message.Append(FilesystemClientResourceUtil.REASON + " :"); 
							message.Append("\n");
							message.Append(string.Format(FilesystemClientResourceUtil.MULTIPLE_SANDBOX_LOAD_DETAIL, multipleLoad.RemoteLoadConflictWorkspaceName, 
                                       multipleLoad.RemoteLoadConflictPath, multipleLoad.RemoteLoadConflictHostName));
	                        // Cancel is the default answer, so closing the box counts as
	                        // declining.
	                        MessageBoxResult reloadChoice = MessageDialog.OkCancel(parent, FilesystemClientResourceUtil.MULTIPLE_SANDBOX_SHARE_TITLE, message.ToString(), MessageBoxResult.Cancel);
                            // Cancel stops the load here, keeps the errors found so far, and
                            // turns the check off, so the next validation skips this prompt.
                            if (reloadChoice == MessageBoxResult.Cancel)
                            {
                                this.canContinueLoad = false;
                                data.MultipleSandboxCheckRequired = false;
                                if (errorProblems.Count > 0)
                                {
                                    // Warnings are not stored on this path; only errors collected
                                    // so far replace the load problems.
                                    data.loadProblems = errorProblems;
                                    data.CanContinueLoadAfterPrompt = false;
                                }
                                return;
                            }
                            else
                            {
								// Choosing OK keeps the check on and goes on to the next conflict,
								// then to the checks below.
								data.MultipleSandboxCheckRequired = true;
							}
						}
					}
					 
				}

                // Errors take priority: once any error exists, the warnings are dropped and the
                // user may not continue after the prompt.
                if (errorProblems.Count > 0)
                {
                    data.loadProblems = errorProblems;
                    data.CanContinueLoadAfterPrompt = false;
                    this.canContinueLoad = false;
                    return;
                }

                // With only warnings, this run still returns false, but CanContinueLoadAfterPrompt
                // tells the wizard that the user may choose to go on.
                if (warningProblems.Count > 0)
                {
                    data.loadProblems = warningProblems;
                    data.CanContinueLoadAfterPrompt = true;
                    this.canContinueLoad = false;
	                return;
                }
			}
			catch (Exception e)
			{
				// An exception while reading the result is only traced. canContinueLoad keeps
				// whatever value it had last, which is true if the exception came before any check
				// set it.
				RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning,"LoadWizardData::RunCompleted " + e);
			}
		}

	    /// <summary>
	    /// Collects the distinct component ids of collisions that have exactly one load location.
	    /// For example, three such collisions in two components give two ids.
	    /// </summary>
	    private List<string> GetAllComponentsWithCollision(CollisionDTO[] collisionDtos)
	    {
	        List<string> ret = new List<string>();
		    foreach (CollisionDTO collisionDto in collisionDtos)
		    {
		        if (collisionDto.LoadLocations.Length == 1)
		        {
		            string componentItemId = collisionDto.LoadLocations[0].ComponentItemId;
		            if (!ret.Contains(componentItemId))
		            {
		                ret.Add(componentItemId);
		            }
		        }
		    }
		    return ret;
        }

	    /// <summary>
	    /// Lists the workspace's components as folders to load. The query runs through a blocking
	    /// runner inside its own progress dialog.
	    /// </summary>
	    private List<FilesystemClient.FoldersInComponent> GetComponentFoldersForWorkspace()
	    {
	        ScmClient scmService = ScmClient.DefaultInstance;
	        List<FilesystemClient.FoldersInComponent> componentsInWorkspace = null;

	        IProgressViewer viewer = new ProgressMonitorDialog(parent, SCMUILibraryResources.LoadValidator_progress_dialog_title);

	        // run the operation
	        OperationRunner<LoadWizardData, List<FilesystemClient.FoldersInComponent>> runner = new OperationRunner<LoadWizardData, List<FilesystemClient.FoldersInComponent>>(viewer);
            runner.IsBlocking = true;
	        runner.Run(delegate(LoadWizardData input, IProgressMonitor monitor)
	                       {
	                           // Reserves 10 units of work, 8 of which go to the component query.
	                           monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.LoadValidator_progress_dialog_title, 10);
	                           Component[] components = scmService.GetComponentsByWorkspace(input.Repository, input.WorkspaceItemId,
	                                                                                        new SubProgressMonitor(monitor, 8));
	                           List<FilesystemClient.FoldersInComponent> result = new List<FilesystemClient.FoldersInComponent>(components.Length);

	                           foreach(Component c in components)
	                           {
	                               // Each component becomes one entry, made from its item id, its
	                               // root folder's item id and its name.
	                               result.Add(new FilesystemClient.FoldersInComponent(c.ItemId, c.RootFolder.ItemId, c.Name));
	                           }

	                           return result;
	                       }, data,
                       delegate(LoadWizardData input, List<FilesystemClient.FoldersInComponent> result, Boolean cancelled, Exception error)
                       {
                           // The result is stored whether the run finished, was cancelled or
                           // failed.
                           componentsInWorkspace = result;
                       }

	                       );

	        // Never returns null; if nothing was stored, an empty list is returned instead.
	        return (componentsInWorkspace != null) ? componentsInWorkspace : new List<FilesystemClient.FoldersInComponent>(0);
	    }
	}
}
