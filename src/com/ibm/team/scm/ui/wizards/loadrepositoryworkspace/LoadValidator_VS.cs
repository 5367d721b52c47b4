/*
 * Validates a repository workspace load for Visual Studio as an operation that reports progress.
 * When the wizard data asks for it, the validator first closes open file areas and the solution.
 * It then makes sure the load folder exists. Finally it asks either the load-rule handler or the
 * filesystem client for a load evaluation.
 */
using System;
using System.Windows;
using System.IO;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.rest.client.load;
using com.ibm.team.foundation.core.exception;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.status;
using com.ibm.team.foundation.ui;


namespace com.ibm.team.scm.ui.wizards.loadrepositoryworkspace
{
    public class LoadValidator_VS : LoadValidator
    {

        public LoadValidator_VS(DependencyObject parent, LoadWizardData data)
            : base(parent, data)
        {

        }

        protected void CloseFileAreaAndRelated(IProgressMonitor monitor)
        {
            SandboxUtil_VS.CloseFileAreasAndSolution(monitor, ScmUILibraryCommonMessages.Operation_disconnecting_sandbox);
        }

        /// <summary>
        /// Any exception from these steps, including one from creating the folder, is rethrown as a
        /// CoreException with an error status and the original exception as its cause.
        /// </summary>
        protected override LoadEvaluationDTO RunOperation(object arg, IProgressMonitor monitor)
        {
            try
            {
                // Progress begins with 150 units, and each step below takes its share through a
                // SubProgressMonitor.
                monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUILibraryCommonMessages.VALIDATING_LOAD, 150);
                if (data.closeFileAreasAndSolution)
                {
                    CloseFileAreaAndRelated(new SubProgressMonitor(monitor, 50));
                }

                if (data.closeFileAreasAndSolution)
                {
                    SandboxUtil_VS.CloseFileAreasAndSolution(null, ScmUILibraryCommonMessages.Operation_disconnecting_sandbox);
                }

                //File area folder must be created before check-in and check-out for a Load Operation
                Directory.CreateDirectory(data.LoadPath);

                // Loads driven by a load rule go through the inherited HandleLoadRule; every other
                // option validates the workspace, folders and sandbox subfolder directly.
                if (data.LoadOperation == LoadWizardData.LoadRepoOption.LOAD_USING_LOADRULE)
                {
                    return HandleLoadRule(new SubProgressMonitor(monitor, 30));
                }
                return FilesystemClient.DefaultInstance.ValidateLoadWorkspace(data.LoadPath, data.Repository, data.WorkspaceItemId, data.FoldersToLoad, data.SandboxSubfolder, new SubProgressMonitor(monitor, 50));
            }
            catch (Exception e)
            {
                throw new CoreException(new Status(Severity.ERROR, ScmUILibraryCommonMessages.Error_can_not_start_daemon), e);
            }
        }

    }
}
