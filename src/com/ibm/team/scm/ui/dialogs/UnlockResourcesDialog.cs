/*
 * Reuses the lock-resources dialog for unlocking by replacing its title, panel name and summary
 * with unlock texts. It also supplies its own message for when no unlock target was chosen.
 */
using System.Windows;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.dialogs
{
	public class UnlockResourcesDialog : LockResourcesDialog
	{
		public UnlockResourcesDialog(string repositoryUrl, string workspaceId)
			: base(repositoryUrl, workspaceId)
		{
			this.Title = SCMUILibraryResources.UNLOCK_RESOURCES_TITLE;
			this.TopPanel.PanelName = SCMUILibraryResources.UNLOCK_RESOURCES_TITLE;
			this.TopPanel.PanelSummary = SCMUILibraryResources.UNLOCK_RESOURCES_MESSAGE;
		}

		protected override string ErrorMessage { get{ return SCMUILibraryResources.UNLOCK_TARGET_REQUIRED; } }
	}
}
