/*
 * Gives the load wizard its default behaviour. The load path is the sync cache's current copy file
 * area. Load validation is passed to LoadValidator. Closing file areas is passed to SandboxUtil.
 * ContinueDisconnect asks the user to confirm before loading to a different area, and reports
 * through closeAll whether every sandbox must be closed. LoadCompleted does nothing by default,
 * and subclasses can override it.
 */
using System;
using System.Windows;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.exception;
using com.ibm.team.foundation.core.status;
using com.ibm.team.scm.ui.resources;


namespace com.ibm.team.scm.ui.wizards.loadrepositoryworkspace
{
    public class DefaultScmClientLoadHelper : IScmClientLoadHelper
    {

        public String GetLoadPath()
        {
            return SyncCache.Instance.GetCopyFileArea();
        }

        public bool ContinueDisconnect(DependencyObject parent, string dialogTitle, String loadPath, ref bool closeAll)
        {
            // Cleared first, so callers get false on every path except a confirmed change of area.
            closeAll = false;
            string currentCfa = SyncCache.Instance.GetCopyFileArea();
            // if new cfa does not match the current one, need to prompt user that they will close all sandboxes
            if (currentCfa != null && !String.Equals(currentCfa, loadPath, StringComparison.OrdinalIgnoreCase))
            {
                string message = SCMUILibraryResources.Disonnect_cfa_dialog_message;
                // Cancel is the default answer, so dismissing the dialog stops the load.
                MessageBoxResult result = MessageDialog.OkCancel(parent, dialogTitle, message, MessageBoxResult.Cancel);
                if (result != MessageBoxResult.OK)
                {
                    return false;
                }
                else
                {
                    closeAll = true;
                }
            }
            // Also reached when no area is open or the paths match ignoring case. For example,
            // "C:\Work" and "c:\work" continue without a prompt.
            return true;

        }

        public Boolean? VaildateLoad(DependencyObject parent, LoadWizardData data)
        {
            LoadValidator validator = new LoadValidator(parent, data);
            return validator.Validate();
        }

		/// <summary>
		/// This is the only virtual member here, so it is the hook subclasses use to act after a
		/// load.
		/// </summary>
		public virtual void LoadCompleted(LoadWizardData.LoadRepoOption option, string loadPath)
        {
        	//Default behavior is to do nothing.
        }


        public void CloseFileAreasAndRelated(IProgressMonitor monitor)
        {
            // Closes the sandboxes with a disconnecting message, using the given monitor for
            // progress.
            SandboxUtil.CloseFileAreas(monitor, ScmUILibraryCommonMessages.Operation_disconnecting_sandbox);
        }

    }
}
