/*
 * Builds a refresh action for the sandbox selected in a tree view. The constructor reads the
 * selection once, and only a SandboxWorkingCopy selection yields a sandbox name. That stored state
 * decides both whether the command is enabled and what PerformExecute refreshes, so this instance
 * does not see a later change of selection.
 */
using System;
using System.Windows.Input;
using System.Windows.Controls;
using com.ibm.team.foundation.ui;
using com.ibm.team.filesystem.common;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.explorer.scm.resources;
using com.ibm.team.scm.ui.util;




namespace com.ibm.team.explorer.scm.commands
{
    /// <summary>
    /// The refresh sandbox command handler used to perform the custom refresh sandbox action.
    /// </summary>
    internal class RefreshSandboxCommandHandler : CommandHandler
    {
        private TreeView parent;
        private TreeItem selectedItem;
        private SandboxWorkingCopy sandboxCopy;
        private string sandbox;


        public RefreshSandboxCommandHandler(TreeView parentUI, ICommand command)
            : base(parentUI, command)
        {
            parent = parentUI;
            // The tree must have a TreeItem selected when the handler is built, because both the
            // cast and the Handle access below assume one.
            selectedItem = (TreeItem)parent.SelectedItem;

            // Any other kind of handle leaves sandboxCopy and sandbox null, which disables the
            // command.
            if (selectedItem.Handle is SandboxWorkingCopy)
            {
                sandboxCopy = selectedItem.Handle as SandboxWorkingCopy;
                this.sandbox = sandboxCopy.DisplayName;
            }

        }

        /// <summary>
        /// Performs the execute logic defined by this command.
        /// </summary>
        /// <param name="sender">The source of the command.</param>
        /// <param name="args">Parameter details for the command.</param>
        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            // Skips the refresh when the working copy's display name is null or empty, even though
            // a working copy was found.
            if (!string.IsNullOrEmpty(this.sandbox))
            {
                FilesystemSandboxUtil.RefreshSandboxAndRemoteChangesWithProgress(this.sandbox);
            }
        }

        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        { 
            // The command is enabled only when the constructor found a working copy.
            if (sandboxCopy == null)
            {
                return false;
            }
            
            return true;

        }

        public override string ActionTitle
        {
            get
            {
                return ScmTANContributions_WinExplorerResources.REFRESH_MENU;
            }
        }

        protected override string ErrorMessage
        {
            get
            {
                // When no sandbox was captured, the null argument is formatted as empty text.
                return String.Format(ScmTANContributions_WinExplorerResources.REFRESH_FAILED, this.sandbox);
            }
        }
    }
}
