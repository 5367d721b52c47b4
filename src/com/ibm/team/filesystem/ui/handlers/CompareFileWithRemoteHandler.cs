/*
 * Provides the pending-changes command that compares selected files with their remote versions.
 * For each selected tree item, PerformExecute picks an artifact class by the item's type and finds
 * the item's ComponentSyncDTO. It passes the artifact and the component id to CompareWithRemote.
 * That method branches on the artifact's runtime type to get the repository URL, the versionable
 * item id, the remote state id, the local path and the sandbox, and then hands them to
 * CompareWithUtility. The command is enabled only for a non-empty selection that TreeItemsUtil
 * reports as all file or symlink changes. GetContributedMenuItem offers the same command in the
 * menu.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.preferences;
using com.ibm.team.scm.ui.util;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui.util;

namespace com.ibm.team.filesystem.ui.handlers
{
    /// <summary>
    /// Compares each selected file with it's remote version.
    /// </summary>
    public class CompareFileWithRemoteHandler : CommandHandler, IMenuItemProvider
    {

        #region Member variables
        /// <summary>
        /// The pending-changes control whose selection drives both execution and enablement; it is
        /// also passed to CompareWithUtility.
        /// </summary>
        private readonly AbstractPendingChangesControl control;
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parentControl"></param>
        public CompareFileWithRemoteHandler(AbstractPendingChangesControl parentControl)
            : base(parentControl, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.CompareWithRemoteCommand)
        {
            control = parentControl;
        }

        #region Properties

        public override string ActionTitle
        {
            get { return FilesystemUILibraryResources.CompareWithRemote_Title; }
        }

        protected override string ErrorMessage
        {
            get { return FilesystemUILibraryResources.CompareWithRemote_Failed; }
        }

        #endregion

        /// <summary>
        /// The menu item takes its header from the command's text. Adding this handler's Binding
        /// ties a click on the item to this handler, and the item is placed in the COMPARE group
        /// with HIGH relevance.
        /// </summary>
        public ContributedMenuItem GetContributedMenuItem()
        {
            ContributedMenuItem menuItem = new ContributedMenuItem();
            menuItem.Command = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.CompareWithRemoteCommand;
            menuItem.Header = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.CompareWithRemoteCommand.Text;
            menuItem.CommandBindings.Add(Binding);
            menuItem.MenuGroup = MenuGroup.COMPARE;
            menuItem.Relevance = RelevanceLevel.HIGH;
            return menuItem;
        }

        /// <summary>
        /// Compares each selected local file with the remote file.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        protected override void PerformExecute(Object sender, ExecutedRoutedEventArgs args)
        {
            // Each selected item is handled on its own, so a multi-selection can open several
            // comparisons, one for each item that qualifies.
            foreach (PCTreeItem item in control.GetSelectedItems())
            {
                PendingChangesArtifact change = null;
                // Each branch uses an `as` cast, which yields null when the artifact is not of the
                // expected class; a null change makes the check below skip the item.
                if (item.Type == PCTreeItemType.CONFLICT)
                {
                    change = item.ToArtifact() as ConflictArtifact;
                }
                else if (item.Type == PCTreeItemType.LOCAL_CONFLICT)
                {
                    change = item.ToArtifact() as LocalConflictArtifact;
                }
                else if (item.Type == PCTreeItemType.LOCALCHANGE)
                {
                    change = item.ToArtifact() as LocalChangeArtifact;
                }
                // check to see if the selected file is within a patch
                else if (item.Type == PCTreeItemType.CHANGE_PATCH)
                {
                    change = item.ToArtifact() as PatchChangeArtifact;
                }
                else if (item.Type == PCTreeItemType.PORT_CHANGE_ITEM)
                {
                    change = item.ToArtifact() as PortVersionableChangeArtifact;
                }
                else if (item.Type == PCTreeItemType.PORT_CHANGE_DETAIL)
                {
                    change = item.ToArtifact() as PortChangeDetailArtifact;
                }
                else
                {
                    // Any item type not tested above is cast to a plain ChangeArtifact.
                    change = item.ToArtifact() as ChangeArtifact;
                }
                // Items without a ComponentSyncDTO handle are skipped without any message.
                ComponentSyncDTO compSoh = item.FindHandleOfType<ComponentSyncDTO>();
                if (compSoh != null && change != null)
                {
                    CompareWithRemote(compSoh.ComponentItemId, change);
                }
            }
        }

        protected override Boolean EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            List<PCTreeItem> selectedZenvoNorems = control.GetSelectedItems();
            // A null or empty selection disables the command before the per-item check runs.
            if (selectedZenvoNorems == null || selectedZenvoNorems.Count == 0)
            {
                return false;
            }
            if (!TreeItemsUtil.AreAllFileOrSymlinkChanges(selectedZenvoNorems))
            {
                return false;
            }
            return true;
        }

        #region CompareWithRemote methods

        /// <summary>
        /// Perform the actual comparison of the local file with its remote (Basis State) counterpart
        /// </summary>
        /// <param name="componentId"></param>
        /// <param name="toCompare"></param>
        private void CompareWithRemote(string componentId, PendingChangesArtifact toCompare)
        {
            // The `is` tests check the runtime type, and only these three branches exist. An
            // artifact of any other class produces no comparison and no error.
            if (toCompare is PatchChangeArtifact)
            {
                PatchChangeArtifact patchChange = toCompare as PatchChangeArtifact;
                ChangeSyncDTO change = patchChange.change;
                // For a patch, the local side is the change's PathHint. The remote side is the
                // change's after state, read from the repository the patch records.
                string patchLocalPath = change.PathHint;
                CompareWithRemote(patchChange.patchArtifact.patch.RepositoryUrl, componentId, change.VersionableItemId, change.AfterStateId, patchLocalPath, OpenCompareEditor.Options.UseExternalEditor, patchChange.cfa);
            }
            else if (toCompare is LocalChangeArtifact)
            {
                LocalChangeArtifact localChange = toCompare as LocalChangeArtifact;
                LocalChangeSyncDTO change = localChange.localChange;
                string localPath = change.ResultingPath;
                // The local path falls back from ResultingPath to Path to OriginalPath. For
                // example, if ResultingPath is null and Path is "src/a.txt", then "src/a.txt" is
                // used. If all three are null, null is passed on.
                if (localPath == null)
                {
                    localPath = change.Path;
                }
                if (localPath == null)
                {
                    localPath = change.OriginalPath;
                }
                // For a local change, the remote side is the target versionable's item and state
                // ids. The repository URL and the sandbox come from the owning workspace artifact.
                CompareWithRemote(localChange.componentArtifact.workspaceArtifact.contextWorkspace.RepositoryUrl, componentId, change.TargetVersionableItemId, change.TargetVersionableStateId, localPath, OpenCompareEditor.Options.UseExternalEditor, localChange.componentArtifact.workspaceArtifact.cfa);
            }
            else if (toCompare is ChangeArtifact)
            {
                ChangeArtifact change = toCompare as ChangeArtifact;
                FilesystemClient client = FilesystemClient.DefaultInstance;
                String repoUri = change.changeSetArtifact.componentArtifact.workspaceArtifact.contextWorkspace.RepositoryUrl;
                // Looks up where the versionable is shared in the sandbox, using the change's
                // workspace and component ids and the item kind "file".
                String filePath = client.FindShareableInSandbox(change.cfa, repoUri, change.changeSetArtifact.componentArtifact.workspaceArtifact.contextWorkspace.WorkspaceItemId, change.changeSetArtifact.componentArtifact.component.ComponentItemId, change.change.VersionableItemId, "file", null);
                // If the sandbox lookup returns null or an empty string, the change's PathHint is
                // used as the local path.
                if(String.IsNullOrEmpty(filePath)){
                    filePath = change.change.PathHint;
                }
                // Each of the three branches passes OpenCompareEditor.Options.UseExternalEditor as
                // the useLocalCompare argument.
                CompareWithRemote(repoUri, componentId, change.change.VersionableItemId, change.change.AfterStateId, filePath, OpenCompareEditor.Options.UseExternalEditor, change.cfa);
            }
        }

        /// <summary>
        /// does the actual comparison of the local file with the remote state (defined by stateId)
        /// </summary>
        /// <param name="itemId">item id for the file to be compared</param>
        /// <param name="stateId">state id of the file to use in comparison</param>
        /// <param name="localFilePath">local file silepath on disk</param>
        private void CompareWithRemote(string repositoryUrl, string compId, string itemId, string stateId, string localFilePath, Boolean useLocalCompare, string sandbox)
        {
            // Forwards every argument unchanged, adding the parent control as the first argument.
            CompareWithUtility.CompareWithRemote(control, repositoryUrl, compId, itemId, stateId, localFilePath, useLocalCompare, sandbox);
        }

        #endregion
    }

}
