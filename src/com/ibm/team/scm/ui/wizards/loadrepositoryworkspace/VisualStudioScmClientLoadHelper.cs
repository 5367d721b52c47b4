/*
 * Supplies the Visual Studio steps of the load wizard. These are choosing a default load path,
 * asking before a different sandbox is disconnected, and validating through LoadValidator_VS. The
 * helper also offers to open a solution once loading ends and closes file areas when asked. The
 * cached copy file area in SyncCache is the shared reference point for both the default path and
 * the disconnect check.
 */
using System;
using System.Windows;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.scm.common.preferences;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.wizards.loadrepositoryworkspace
{
    public class VisualStudioScmClientLoadHelper : IScmClientLoadHelper
    {
        public string GetLoadPath()
        {
            // A cached copy file area wins; only when none is cached is one looked up from the
            // open solution's folder, and with no solution open the result stays null.
            String loadPath = SyncCache.Instance.GetCopyFileArea();
            if (loadPath == null)
            {
                String solutionDirectory = ScmUtil.GetSolutionDirectory();
                if (solutionDirectory.Length != 0)
                {
                    loadPath = FilesystemClient.DefaultInstance.GetCopyFileArea(solutionDirectory);
                }
            }
            return loadPath;
        }


        /// <summary>
        /// Returns false only when the user declines; closeAll becomes true only when a different
        /// sandbox is connected and the user confirms, so the caller knows to close it first.
        /// </summary>
        public bool ContinueDisconnect(DependencyObject parent, String dialogTitle, String loadPath, ref Boolean closeAll)
        {
            closeAll = false;
            String disconnectPath = SyncCache.Instance.GetCopyFileArea();
            // The match ignores case: a cached C:\Work and a load path of c:\work count as the
            // same folder, which gives no prompt, true, and closeAll false.
            if (disconnectPath != null && !String.Equals(disconnectPath, loadPath, StringComparison.OrdinalIgnoreCase))
            {
                // The message wording depends on whether a solution is open, judged by an empty
                // solution directory.
                String message = (ScmUtil.GetSolutionDirectory().Equals(string.Empty)) ? ScmUILibraryCommonMessages.Disonnect_cfa_dialog_message : ScmUILibrary_VSResources.Disconnect_dialog_message;
                MessageBoxResult result = MessageDialog.OkCancel(parent, dialogTitle, message, MessageBoxResult.Cancel);
                // Any answer but OK keeps the current sandbox and stops the load.
                if (result != MessageBoxResult.OK)
                {
                    return false;
                }
                closeAll = true;
            }
            return true;
        }

        public Boolean? VaildateLoad(DependencyObject parent, LoadWizardData data)
        {
            LoadValidator_VS loadValidator = new LoadValidator_VS(parent, data);
            return loadValidator.Validate();
        }

        public void LoadCompleted(LoadWizardData.LoadRepoOption option, string loadPath)
        {
            // Only these three load options offer to open a solution, and only when the preference
            // asks for a prompt; other options return without doing anything.
            if (option == LoadWizardData.LoadRepoOption.COMPONENT_LOAD || option == LoadWizardData.LoadRepoOption.LOAD_USING_LOADRULE || option == LoadWizardData.LoadRepoOption.COMPONENT_ROOTS)
            {
                bool optionPromptUser = ScmPreferences.Instance.PromptUserForSolutionOpen;
                if (optionPromptUser)
                {
                    string title = ScmUILibraryCommonMessages.LoadWizardData_load_dialog_title;
                    string cancelMessage = ScmUILibrary_VSResources.LoadWizardData_open_multiple_solution_dialog_title;
                    MessageBoxResult result = MessageDialog.YesNo(title, cancelMessage, MessageBoxResult.Yes, MessageBoxResult.No);

                    if (result == MessageBoxResult.Yes)
                    {
                        com.ibm.team.filesystem.client.ScmUtil.OpenSolutionAndProjectDialog(loadPath);
                    }
                }
            }
        }

        public void CloseFileAreasAndRelated(IProgressMonitor monitor)
        {
            SandboxUtil_VS.CloseFileAreasAndSolution(monitor, ScmUILibraryCommonMessages.Operation_disconnecting_sandbox);
        }
    }
}
