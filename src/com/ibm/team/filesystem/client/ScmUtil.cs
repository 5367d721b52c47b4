/*
 * Static helpers that fetch the IVsSolution or IVsUIShell global service on each call and use it
 * to read solution paths, open or close a solution, and show tool windows. The IVsSolution calls
 * assume the service is present, while the tool-window helpers check for a missing shell. The open
 * helpers show an error dialog only for E_FAIL and reduce the HRESULT to a bool. SandboxUtil_VS
 * calls CloseSolution after the copy file area has been released.
 */
using System;
using System.Linq;


using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.util;

namespace com.ibm.team.filesystem.client {
    /// <summary>
    ///	A ScmUtil is a collection of static methods that operate on visual
    ///	studio constructs from the scc protocol. 
    /// </summary>
    public static class ScmUtil
    {
        /// <summary>
        /// Returns the fully qualified path of the solution file
        /// </summary>
        /// <returns>string</returns>
        public static string GetSolutionFile()
        {
            // GetSolutionInfo fills all three out values and only the file path is kept; a null
            // path becomes an empty string, so callers never need a null check.
            IVsSolution vsSolutionObj = (IVsSolution)Package.GetGlobalService(typeof(SVsSolution));
            string solutionDir, solutionFile, userOptsFile;
            vsSolutionObj.GetSolutionInfo(out solutionDir, out solutionFile, out userOptsFile);

            return solutionFile == null ? string.Empty : solutionFile;
        }

        /// <summary>
        /// Returns the directory path of the solution file
        /// </summary>
        /// <returns>string</returns>
        public static string GetSolutionDirectory()
        {
            IVsSolution vsSolutionObj = (IVsSolution)Package.GetGlobalService(typeof(SVsSolution));
            string solutionDir, solutionFile, userOptsFile;
            vsSolutionObj.GetSolutionInfo(out solutionDir, out solutionFile, out userOptsFile);

            // Same query as GetSolutionFile, but the directory is kept; a null directory becomes
            // string.Empty.
            return solutionDir == null ? string.Empty : solutionDir;
        }

        /// <summary>
        /// Opens a Dialog for selecting a solution file to Open / Create
        /// </summary>
        public static bool OpenSolutionAndProjectDialog(string startDirectory)
        {
            IVsSolution vsSolutionObj = (IVsSolution)Package.GetGlobalService(typeof(SVsSolution));
            Int32 result = vsSolutionObj.OpenSolutionViaDlg(startDirectory, -1);

            // Only E_FAIL reaches the user. ThrowOnFailure turns it into an exception whose
            // message fills the error dialog. Any other failure code returns false without a
            // dialog.
            if (result == VSConstants.E_FAIL) {
                try {
                    ErrorHandler.ThrowOnFailure(result);
                }
                catch (Exception e) {
                    MessageDetails details = new MessageDetails(e.Message);
                    MessageDialog.Error(CommonMessages.ERROR_TITLE, details);     
                }
            }

            // True only for S_OK, so S_FALSE and every failure code give false.
            return result == VSConstants.S_OK;
        }

        /// <summary>
        /// Opens the solution specified by the fully qualified solution file.
        /// </summary>
        /// <param name="startDirectory"></param>
        public static bool OpenSolution(string startDirectory)
        {
            IVsSolution vsSolutionObj = (IVsSolution)Package.GetGlobalService(typeof(SVsSolution));
            // The argument, whatever its name, is passed to OpenSolutionFile as the solution file
            // to open.
            Int32 result = vsSolutionObj.OpenSolutionFile(0, startDirectory);

            // Reporting matches OpenSolutionAndProjectDialog: only E_FAIL produces a dialog, and
            // the returned bool reflects S_OK alone.
            if (result == VSConstants.E_FAIL) {
                try {
                    ErrorHandler.ThrowOnFailure(result);
                }
                catch (Exception e) {
                    MessageDetails details = new MessageDetails(e.Message);
                    MessageDialog.Error(CommonMessages.ERROR_TITLE, details);     
                }
            }
            return result == VSConstants.S_OK;
        }

        /// <summary>
        /// Closes the active solution normally prompting the user to save any unsaved modifications.
        /// </summary>
        public static void CloseSolution()
        {
            IVsSolution vsSolutionObj = (IVsSolution)Package.GetGlobalService(typeof(SVsSolution));
            // SLNSAVEOPT_PromptSave lets the user save or discard modified items. A null hierarchy
            // with cookie 0 closes the whole solution rather than a single element. The returned
            // HRESULT is not checked.
            vsSolutionObj.CloseSolutionElement((uint)__VSSLNSAVEOPTIONS.SLNSAVEOPT_PromptSave, null, 0);
        }

        /// <summary>
        /// Opens solution explorer.
        /// </summary>
        public static void OpenSolutionExplorer()
        {
            IVsUIShell uiShell = Package.GetGlobalService(typeof(SVsUIShell)) as IVsUIShell;
            IVsWindowFrame solutionExplorerWindow = null;

            // FindToolWindow looks up the tool window by this GUID, and FTW_fForceCreate creates
            // the window if it does not exist yet.
            Guid persistenceGuid = new Guid("{3AE79031-E1BC-11D0-8F78-00A0C9110057}");
            if (uiShell != null && uiShell.FindToolWindow((uint)__VSFINDTOOLWIN.FTW_fForceCreate, ref persistenceGuid, out solutionExplorerWindow) == VSConstants.S_OK) {
                object retValue;
                solutionExplorerWindow.GetProperty((int)__VSFPROPID.VSFPROPID_DocView, out retValue);
            }
            // Show runs whenever FindToolWindow produced a frame, and a failing Show becomes an
            // exception for the caller.
            if (solutionExplorerWindow != null) {
                ErrorHandler.ThrowOnFailure(solutionExplorerWindow.Show());
            }
        }

        /// <summary>
        /// Follows the same pattern as OpenSolutionExplorer with a different tool window GUID: the
        /// window is force-created and then shown, and an exception is thrown if Show fails.
        /// </summary>
        public static void OpenVsErrorListView()
        {
            IVsUIShell uiShell = Package.GetGlobalService(typeof(SVsUIShell)) as IVsUIShell;
            IVsWindowFrame solutionExplorerWindow = null;

            Guid guidErrorListWinPersistence = new Guid("{D78612C7-9962-4B83-95D9-268046DAD23A}");
            if (uiShell != null && uiShell.FindToolWindow((uint)__VSFINDTOOLWIN.FTW_fForceCreate, ref guidErrorListWinPersistence, out solutionExplorerWindow) == VSConstants.S_OK) {
                object retValue;
                solutionExplorerWindow.GetProperty((int)__VSFPROPID.VSFPROPID_DocView, out retValue);
            }
            if (solutionExplorerWindow != null) {
                ErrorHandler.ThrowOnFailure(solutionExplorerWindow.Show());
            }
        }
    }
}
