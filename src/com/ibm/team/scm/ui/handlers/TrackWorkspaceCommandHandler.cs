/*
 * Starts tracking the workspace that is selected in a tree view. The constructor reads the tree's
 * selected item once and keeps its workspace and parent repository. PerformExecute passes that
 * repository and the workspace's item id to TrackStreamWorksapceUtil.StartTracking, and
 * ErrorMessage puts the workspace name into the failure text.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

using com.ibm.team.foundation.core;
using com.ibm.team.foundation.ui.handlers;

using com.ibm.team.repository.common;
using com.ibm.team.repository.client;

using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.client;

using com.ibm.team.scm.ui.commands;
using com.ibm.team.foundation.ui;
using Microsoft.Win32;
using com.ibm.team.scm.common;
using com.ibm.team.filesystem.common;
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.handlers
{
    public class TrackWorkspaceCommandHandler : CommandHandler
    {
        private TreeView parent;
        private WorkspaceWorkingCopy workspace;
        private ITeamRepository repository;

        public TrackWorkspaceCommandHandler( TreeView parentUI )
            : base( parentUI, SCMUILibraryCommands.TrackWorkspace )
        {
            parent = parentUI;
            // The direct cast throws if the selected item is not a TreeItem, and a null selection
            // fails when Handle is read.
            TreeItem item = (TreeItem)parent.SelectedItem;
            object handle = item.Handle;
            // For any other handle, workspace and repository stay null, and both ErrorMessage and
            // PerformExecute read workspace.DTO.
            if (handle is WorkspaceWorkingCopy)
            {
                workspace = handle as WorkspaceWorkingCopy;
                this.repository = workspace.Parent;
            }
        }

        public override string ActionTitle
        {
            get
            {
                return SCMUIConstants.TRACK_WORKSPACE_ACTION_NAME;
            }
        }

        protected override string ErrorMessage
        {
            get
            {
                return string.Format( SCMUILibraryResources.TRACK_WORKSPACE_FAILED_MESSAGE, this.workspace.DTO.Name );
            }
        }

        protected override void PerformExecute( object sender, System.Windows.Input.ExecutedRoutedEventArgs args )
        {
            // The sender is passed twice: once as it is and once cast to DependencyObject, which
            // gives null if it is not one.
            TrackStreamWorksapceUtil.StartTracking(sender, sender as DependencyObject, this.repository, this.workspace.DTO.ItemId, false);
        }
    }
}
