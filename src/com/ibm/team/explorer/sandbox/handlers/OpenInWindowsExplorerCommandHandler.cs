using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.filesystem.common;
using com.ibm.team.foundation.core.utils;
using com.ibm.team.explorer.scm.resources;

namespace com.ibm.team.explorer.sandbox.handlers 
{
    /// <summary>
    /// Command handler to open a selected folder in Windows Explorer.
    /// </summary>
    public class OpenInWindowsExplorerCommandHandler : CommandHandler
    {

        /// <summary>
        /// Protected so ExploreInWindowsExplorerCommandHandler can reuse the selection captured
        /// here.
        /// </summary>
        protected TreeView parent;
        /// <summary>
        /// Set once at construction; it stays null when the selected item is neither a working copy
        /// nor a sandbox item wrapper.
        /// </summary>
        protected string folder;

        /// <summary>
        /// Create a command handler to open a path in Windows Explorer
        /// </summary>
        /// <param name="parentUI"></param>
        /// <param name="command"></param>
        public OpenInWindowsExplorerCommandHandler(TreeView parentUI, ICommand command)
            : base((DependencyObject)parentUI, command)
        {

            parent = parentUI;
            // A direct cast, so a null selection or another item type throws here rather than at
            // execute time.
            TreeItem selectedItem = (TreeItem)parent.SelectedItem;

            if (selectedItem.Handle is SandboxWorkingCopy)
            {

                SandboxWorkingCopy sbCopy = selectedItem.Handle as SandboxWorkingCopy;
                // For a working copy the display name is used as the folder path.
                folder = sbCopy.DisplayName;

            }
            else if (selectedItem.Handle is com.ibm.team.filesystem.common.wrappers.SandboxItemWrapper)
            {

                com.ibm.team.filesystem.common.wrappers.SandboxItemWrapper sbWrapper = selectedItem.Handle as com.ibm.team.filesystem.common.wrappers.SandboxItemWrapper;
                // For a sandbox item the full name of the wrapped item gives the path.
                folder = sbWrapper.Handle.FullName;

            }

        }

        /// <summary>
        /// Performs the execute logic defined by this command.
        /// </summary>
        /// <param name="sender">The source of the command.</param>
        /// <param name="args">Parameter details for the command.</param>
        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            Shell32.OpenFolder(folder);
            // Refreshes after opening so the shell shows current attributes for the folder, such
            // as overlay state.
            RefreshItem(folder);
        }

        /// <summary>
        /// Refreshes the folder's attributes and item in Windows Explorer.
        /// </summary>
        /// <param name="path">the path to refresh</param>
        public void RefreshItem(string path)
        {
            // Works on the captured folder field; the path argument is not read.
            Shell32.RefreshFolderAttributesInExplorer(folder);
            Shell32.RefreshItemInExplorer(folder);
        }

        public override  string ActionTitle
        {
            get
            {
                return ScmTANContributions_WinExplorerResources.OPEN_IN_WINDOWS_EXPLORER_ACTION_NAME;
            }
        }

        protected override string ErrorMessage
        {
            get
            {
                // The folder is put into the failure message; a null folder shows up as blank
                // text.
                return String.Format(ScmTANContributions_WinExplorerResources.OPEN_IN_WINDOWS_EXPLORER_FAILED_MESSAGE, folder);
            }
        }  
    }        

}
