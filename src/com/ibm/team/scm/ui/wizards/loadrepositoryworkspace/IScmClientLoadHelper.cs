using System;

using System.Security.Policy;
using System.Security.Principal;
using System.Windows;
using com.ibm.team.foundation.core.operationrunner;


namespace com.ibm.team.scm.ui.wizards.loadrepositoryworkspace
    {
    /// <summary>
    /// Callbacks the load repository workspace wizard uses for client-specific steps: load path,
    /// disconnect prompt, validation, closing file areas, and completion. VaildateLoad returns a
    /// nullable bool, with null meaning cancelled, so callers must handle three outcomes.
    /// ContinueDisconnect passes closeAll by ref, so an implementation can zenvonor for the
    /// caller.
    /// </summary>
    public interface IScmClientLoadHelper
        {
		String GetLoadPath();

		/// <summary>
		/// Continues the disconnect.
		/// </summary>
		/// <param name="parent"> The parent. </param>
		/// <param name="dialogTitle"> The dialog title. </param>
		/// <param name="loadPath"> The load path. </param>
		/// <param name="closeAll"> The close all. </param>
		/// <returns>true if a disconnect occurs</returns>
		bool ContinueDisconnect(DependencyObject parent, String dialogTitle, String loadPath, ref Boolean closeAll);

		/// <summary>
		/// Vaildates the load.
		/// </summary>
		/// <param name="parent"> The parent. </param>
		/// <param name="data"> The data. </param>
		/// <returns>null if cancelled</returns>
		Boolean? VaildateLoad(DependencyObject parent, LoadWizardData data);

		/// <summary>
		/// Closes the file areas and related.
		/// </summary>
		/// <param name="monitor">The monitor.</param>
		void CloseFileAreasAndRelated(IProgressMonitor monitor);

		/// <summary>
		/// Called once the load has finished, with the load option and path used.
		/// </summary>
		void LoadCompleted(LoadWizardData.LoadRepoOption option, String loadPath);
        }
    }
