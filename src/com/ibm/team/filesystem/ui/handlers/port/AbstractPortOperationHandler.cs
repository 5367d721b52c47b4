/*
 * Shared base for port command handlers. It holds the repository URL, workspace and component ids
 * that locate the port, the parent element that owns its dialogs, and the tree selection, all set
 * once in the constructor. Subclasses implement ValidateSelection, extend GetContributedMenuItem
 * to place their menu entry, and use the helpers here for an out-of-sync warning and for questions
 * that carry a remember-my-decision checkbox.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.dialogs.preferences;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.scm.common.preferences;
using System.Windows.Input;

namespace com.ibm.team.filesystem.ui.handlers.port
{
    #region AbstractPortOperationHandler

    /// <summary>
    /// Handles port operations such as 'start' and 'complete' port.
    /// Takes in the repository, workspace and component used to find a port to operate on.
    /// </summary>
    public abstract class AbstractPortOperationHandler : OperationCommandHandler
    {
        /// <summary>
        /// Subclasses decide from the tree selection whether the command can act; some base their
        /// answer on the ids instead of the argument.
        /// </summary>
        internal abstract bool ValidateSelection(List<PCTreeItem> selection);

        public String RepositoryUrl { get; private set; }
        public String WorkspaceId { get; private set; }
        public String ComponentId { get; private set; }
        /// <summary>
        /// The dialogs shown by this class and its subclasses are created with Parent as their
        /// owner.
        /// </summary>
        public DependencyObject Parent { get; private set; }

        /// <summary>
        /// Can be null; AbandonCurrentPortHandler passes null.
        /// </summary>
        public List<PCTreeItem> Selection { get; private set; }
             

        protected AbstractPortOperationHandler(DependencyObject parent, RoutedUICommand command,
            List<PCTreeItem> selection, String repositoryUrl, String workspaceId, String componentId) :
            base(parent, command)
        {
            Parent = parent;
            RepositoryUrl = repositoryUrl;
            WorkspaceId = workspaceId;
            ComponentId = componentId;
            Selection = selection;
        }

        /// <summary>
        /// Get the ContributedMenuItem for this handler.
        /// </summary>
        public virtual ContributedMenuItem GetContributedMenuItem()
        {
            // The header comes from the command's text, so Command must be a RoutedUICommand or
            // the cast throws. Adding the handler's Binding lets the menu item reach this
            // handler's execute logic.
            return new ContributedMenuItem()
            {
                Command = Command,
                Header = ((RoutedUICommand)Command).Text,
                CommandBindings = { Binding }
            };
        }

        /// <summary>
        /// Shows a warning dialog for out of sync shares.
        /// </summary>
        /// <param name="outOfSyncShares"></param>
        /// <param name="title"></param>
        /// <param name="message"></param>
        protected void ShowMessageForOutOfSync(ShareDTO[] outOfSyncShares, String title, String message)
        {
            // Shows a modal warning with only an OK button. The message must already contain the
            // share details, as callers build with OutOfSyncDilemma.CreateMessageDetails.
            WPFUtil.ShowModalDialog(new BasicMessageDialog(Parent, title, message, SystemIcons.Warning, BasicMessageDialog.OK, MessageBoxResult.OK));            
        }

        /// <summary>
        /// Builds the dialog from its parts and delegates to the overload below, which adds the
        /// checkbox and returns the clicked button.
        /// </summary>
        protected MessageBoxResult ShowDialogWithRememberDecision(String title, String message, Icon icon,
             MessageBoxResult[] buttons, MessageBoxResult defaultButton, String[] buttonLabels, String prefKey)
        {
            BasicMessageDialog dialog = new BasicMessageDialog(Parent, title, 
                message, icon, buttons, defaultButton, buttonLabels);

            return ShowDialogWithRememberDecision(dialog, prefKey);
        }

        protected MessageBoxResult ShowDialogWithRememberDecision(BasicMessageDialog dialog, String prefKey)
        {
            // The checkbox is tied to prefKey in the port-action preference store and the default
            // repository preferences file; its content replaces the dialog's content before the
            // modal display.
            DoNotAskAgainCheckbox doNotAskAgainCheckbox = new DoNotAskAgainCheckbox(ScmPreferences.Instance.GetPortActionPrefsStoreName,
                FilesystemUILibraryResources.RememberMyDecisionText, ScmPreferences.Instance.GetDefaultRepositoryPrefsFileName, prefKey, String.Empty);

            dialog.SetDialogContent(doNotAskAgainCheckbox.CreateDialogContent());

            WPFUtil.ShowModalDialog(dialog);
            return dialog.Result;
        }
    }
    #endregion
}
