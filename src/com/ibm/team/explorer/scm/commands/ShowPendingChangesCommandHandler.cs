/*
 * Opens the pending changes editor, passing it the native handle of the window that hosts the tree
 * view, and keeps the command always enabled.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using com.ibm.team.explorer.scm.resources;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.explorer.utils.interop;

namespace com.ibm.team.explorer.scm.commands
{
    /// <summary>
    /// Command handler to show pending changes editor
    /// </summary>
    internal class ShowPendingChangesCommandHandler : CommandHandler
    {
        private TreeView parent;

        public ShowPendingChangesCommandHandler(TreeView parentUI, ICommand command)
            : base(parentUI, command)
        {
            parent = parentUI;
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            // The tree must be shown in an HWND-based window, otherwise the cast yields null and
            // reading Handle fails.
            HwndSource source = PresentationSource.FromVisual(parent) as HwndSource;
            ShellBrowserUtils.ShowPendingChanges(source.Handle);
        }

        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            return true;
        }

        public override string ActionTitle
        {
            get
            {
                return ScmTANContributions_WinExplorerResources.SHOW_PENDING_CHANGES_MENU;
            }
        }

        protected override string ErrorMessage
        {
            get
            {
                // No format arguments are supplied, so the resource text must contain no
                // placeholders, or String.Format throws.
                return String.Format(ScmTANContributions_WinExplorerResources.SHOW_PENDING_CHANGES_FAILED);
            }
        }
    }
}
