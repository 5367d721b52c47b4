namespace com.ibm.team.filesystem.changeset
{
    using System;
    using System.Collections.Generic;
    using System.Windows;

    using com.ibm.team.filesystem.changeset.resources;
    using com.ibm.team.filesystem.client;
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.foundation.core.wrappers;
    using com.ibm.team.repository.client;
    using com.ibm.team.scm.common;
    using com.ibm.team.scm.common.wrappers;
    using com.ibm.team.scm.rich.rest.dto;
    using com.ibm.team.scm.ui.dialogs;
    using com.ibm.team.scm.ui.searchdata;
    using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;
    using com.ibm.team.foundation.ui.wizards;
    using com.ibm.team.foundation.ui.wpf;

    /// <summary>
    /// Provides Utility methods
    /// </summary>
    public class Util
    {
        /// <summary>
        /// Returns a copyFileArea
        /// </summary>
        /// <param name="monitor"></param>
        /// <param name="canFetchTemporary">true - Force a sandbox to be created for the related workspace, if one is not already available.
        /// false - Use a CopyFileArea if one is available but need not make one available if it exists.</param>
        /// <returns></returns>
        public static string GetCFA(IProgressMonitor monitor, bool canFetchTemporary)
        {
            // Only this branch may acquire a copy file area; otherwise the cached one is returned
            // as is.
            if (canFetchTemporary) { return CopyFileAreaUtils.DefaultInstance.AcquireACopyFileArea(monitor); }

            return SyncCache.Instance.GetCopyFileArea();
        }

        /// <summary>
        /// Retrieves a selected workspace from a selection dialog
        /// </summary>
        /// <param name="wrapper">A wrapper for the current repository.</param>
        /// <param name="showRepositoryPicker">A flag to show/hide the repository picker in the dialog.</param>
        public static BasicWorkspaceDetails GetSelectedWorkspaceOrStream(DependencyObject parent, Wrapper wrapper, bool showRepositoryPicker, SelectionType type)
        {
            BasicWorkspaceDetails workspace = null;

            if (wrapper != null) {
                 BasicWorkspaceDetails selectedWorkspace = null;
                 // The picker is bound to the repository of the given wrapper.
                 var itemsRepo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(wrapper.RepositoryURL);
                 var dataContext = new WorkspaceStreamPickerDataContext(itemsRepo, showRepositoryPicker);
                 dataContext.InitialSelectionType = type;
                 var dialog = new WorkspaceStreamPickerDialog(parent, dataContext);
                 WPFUtil.ShowModalDialog(dialog);
                 // DialogResult is a nullable bool, so only an explicit true counts as
                 // confirmation.
                 if (dialog.DialogResult == true) {
                    selectedWorkspace = dialog.SelectedWorkspace;
                    var selectedRepository = dialog.SelectedRepository;
                 }
                 
                 if (selectedWorkspace != null) {
                    workspace = selectedWorkspace;
                 }
            }
            
            return workspace;
            
        }

        /// <summary>
        /// Retrieves a selected workspace from a selection dialog
        /// </summary>
        /// <param name="wrapper">A wrapper for the current repository.</param>
        /// <param name="showRepositoryPicker">A flag to show/hide the repository picker in the dialog.</param>
        public static BasicWorkspaceDetails GetSelectedWorkspaceOrStream(DependencyObject parent, Wrapper wrapper, bool showRepositoryPicker)
        {
            return GetSelectedWorkspaceOrStream(parent, wrapper, showRepositoryPicker, SelectionType.WORKSPACE);
        }
        
        /// <summary>
        /// Shows the picker without a parent element.
        /// </summary>
        public static BasicWorkspaceDetails GetSelectedWorkspaceOrStream(Wrapper wrapper, bool showRepositoryPicker)
        {
            return GetSelectedWorkspaceOrStream(null, wrapper, showRepositoryPicker);
        }

        /// <summary>
        /// Shows the snapshot wizard and returns null unless a workspace and a snapshot with a
        /// baseline set were both chosen; wrapper must not be null.
        /// </summary>
        public static SnapshotWrapper GetSelectedSnapshot(Wrapper wrapper)
        {
            var snapshotSelectionWizardController = new SnapshotSelectionWizardController(null,
                                                                                          ChangeSetExplorerResources.
                                                                                              CompareWithSnapshotTittle,
                                                                                          ChangeSetExplorerResources.
                                                                                              CompareWithSnapshotTittle,
                                                                                          ChangeSetExplorerResources.
                                                                                              SelectSnapshotForCompare,
                                                                                          wrapper.RepositoryURL);
            snapshotSelectionWizardController.Show();

            var wizardData =
                snapshotSelectionWizardController.WizardData as SnapshotSelectionWizardData;

            if ((wizardData != null) && (wizardData.SelectedWorkspace != null) && (wizardData.SelectedSnapshot != null) && (wizardData.SelectedSnapshot.BaselineSet != null))
            {
                var workspace = wizardData.SelectedWorkspace;
                ScmSnapshot cset = wizardData.SelectedSnapshot.BaselineSet;
                // Builds the wrapper from the selected workspace's repository, id, name and
                // stream, leaving the two other arguments null.
                var workspaceWrapper = new WorkspaceWrapper(workspace.repositoryUrl, workspace.ItemId, workspace.Name, null, null, workspace.Stream);
                return new SnapshotWrapper(wizardData.RepositoryURL, workspaceWrapper, cset);
            }

            return null;
        }

        /// <summary>
        /// Returns a list of small lists with a max size
        /// </summary>
        /// <param name="completeList">The complete list</param>
        /// <param name="size">the size you want any subsequent list not to go over </param>
        /// <returns>A list of lists</returns>
        public static List<List<String>> GetSmallLists(List<String> completeList, int size)
        {
            List<List<String>> parentList = new List<List<String>>();
            // With a size of zero or less, no items are removed on a pass while any remain, so the
            // loop never ends.
            while (completeList.Count > 0)
            {
                // The last chunk takes whatever remains when fewer than size items are left.
                int getCount = completeList.Count > size ? size : completeList.Count;
                parentList.Add(completeList.GetRange(0, getCount));
                completeList.RemoveRange(0, getCount);
            }
            return parentList;
        }
    }
}
