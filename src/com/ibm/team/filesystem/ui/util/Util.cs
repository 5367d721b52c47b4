/*
 * Static helpers for the filesystem UI. They choose a copy file area and let the user pick a
 * workspace, stream or snapshot through modal dialogs. They also split a list into fixed-size
 * chunks. The workspace picker overloads chain down to the one taking a parent and a selection
 * type, filling in a null parent and WORKSPACE as defaults. Each picker returns null when nothing
 * is chosen.
 */
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;
using System.Collections.Generic;
using com.ibm.team.repository.client;
using System.Windows;
using System;
using com.ibm.team.filesystem.client;

namespace com.ibm.team.filesystem.ui.util
{
    public class Util
    {

        public static string GetCFA(IProgressMonitor monitor, bool canFetchTemporary)
        {
            // With canFetchTemporary set, a copy file area is acquired using the monitor;
            // otherwise the sync cache's area is returned and the monitor is not used.
            if (canFetchTemporary)
            {
                return CopyFileAreaUtils.DefaultInstance.AcquireACopyFileArea(monitor);
            }
            else
            {
                return SyncCache.Instance.GetCopyFileArea();
            }

        }


        /// <summary>
        /// Gets the workspace selected from a wizard showing the list of workspaces for the given wrapper's repo url
        /// </summary>
        /// <param name="wrapper"></param>
        /// <returns>
        /// null if user cancelled wizard
        /// BasicWorkspaceDetails if user selects something and hits OK.
        /// </returns>
        public static BasicWorkspaceDetails GetSelectedWorkspaceOrStream(DependencyObject parent, Wrapper wrapper,
            bool showRepositoryPicker, SelectionType type)
        {
            BasicWorkspaceDetails selectedWorkspace = null;
            // A null wrapper returns null without showing any dialog.
            if (wrapper != null)
            {
                BasicWorkspaceDetails selectedItem = null;
                // The picker is bound to the repository for the wrapper's URL, and the flag
                // controls whether the repository picker is shown.
                WorkspaceStreamPickerDataContext dataContext = new WorkspaceStreamPickerDataContext(
                    TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(wrapper.RepositoryURL), showRepositoryPicker);
                dataContext.InitialSelectionType = type;

                com.ibm.team.scm.ui.dialogs.WorkspaceStreamPickerDialog dialog = new com.ibm.team.scm.ui.dialogs.WorkspaceStreamPickerDialog(parent,
                    dataContext);

                WPFUtil.ShowModalDialog(dialog);
                // Only a result equal to true counts; any other value leaves selectedItem null, so
                // the method returns null.
                if (true == dialog.DialogResult)
                {
                    selectedItem = dialog.SelectedWorkspace;
                    var selectedRepository = dialog.SelectedRepository;
                }


                if (selectedItem != null)
                {
                    selectedWorkspace = selectedItem;
                }
            }
            return selectedWorkspace;
        }
        public static BasicWorkspaceDetails GetSelectedWorkspaceOrStream(DependencyObject parent, Wrapper wrapper,
            bool showRepositoryPicker)
        {
            return GetSelectedWorkspaceOrStream(parent, wrapper, showRepositoryPicker, SelectionType.WORKSPACE);
        }

        public static BasicWorkspaceDetails GetSelectedWorkspaceOrStream(Wrapper wrapper, bool showRepositoryPicker)
        {
            return GetSelectedWorkspaceOrStream(null, wrapper, showRepositoryPicker);
        }

        public static SnapshotWrapper GetSelectedSnapshot(Wrapper wrapper)
        {
            com.ibm.team.scm.ui.searchdata.SnapshotSelectionWizardController controller = new com.ibm.team.scm.ui.searchdata.SnapshotSelectionWizardController
                (null, resources.FilesystemUILibraryResources.CompareWithSnapshotTitle,
                resources.FilesystemUILibraryResources.CompareWithSnapshotTitle, 
                resources.FilesystemUILibraryResources.SelectSnapshotForCompare, wrapper.RepositoryURL);
            // Shows the wizard and then reads its data; null is returned unless a workspace, a
            // snapshot and that snapshot's baseline set are all present.
            controller.Show();
           com.ibm.team.scm.ui.searchdata.SnapshotSelectionWizardData data = controller.WizardData as com.ibm.team.scm.ui.searchdata.SnapshotSelectionWizardData;
            if (data != null && data.SelectedWorkspace != null && data.SelectedSnapshot != null && data.SelectedSnapshot.BaselineSet != null)
            {
                // The workspace wrapper is built from the selected workspace with null for two of
                // its arguments. The snapshot wrapper takes the repository URL stored in the
                // wizard data.
                WorkspaceWrapper workspaceWrapper =  new WorkspaceWrapper(data.SelectedWorkspace.repositoryUrl, data.SelectedWorkspace.ItemId,
                    data.SelectedWorkspace.Name, null, null, data.SelectedWorkspace.Stream);
                SnapshotWrapper snapshotWrapper = new SnapshotWrapper(data.RepositoryURL, workspaceWrapper, data.SelectedSnapshot.BaselineSet);
                return snapshotWrapper;
            }
            return null;
        }

        /// <summary>
        /// Splits the list into consecutive chunks of at most size items and empties the caller's
        /// list as it goes. With 7 items and a size of 3 this gives chunks of 3, 3 and 1, and
        /// completeList ends with a Count of 0. An empty input returns an empty list.
        /// </summary>
        public static List<List<string>> GetSmallLists(List<String> completeList, int size)
        {
            List<List<string>> smallLists = new List<List<string>>();
            while (completeList.Count > 0)
            {
                int newSize = completeList.Count > size ? size : completeList.Count;

                // GetRange copies the items into a new list, so each chunk stays intact after that
                // range is removed from completeList.
                smallLists.Add(completeList.GetRange(0, newSize));
                completeList.RemoveRange(0, newSize);
            }

            return smallLists;
        }
    }
}
