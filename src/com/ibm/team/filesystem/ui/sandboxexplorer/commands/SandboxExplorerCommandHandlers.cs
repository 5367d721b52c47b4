using System.Windows.Input;
using com.ibm.team.filesystem.ui.sandboxexplorer.handlers;
using com.ibm.team.foundation.ui;
using com.ibm.team.scm.ui;

namespace com.ibm.team.filesystem.ui.sandboxexplorer.commands
{

    /// <summary>
    /// Class containing all the commands of the sandbox history explorer
    /// </summary>
    public static class SandboxExplorerCommandHandlers
    {
        #region Command handlers
        /// <summary>
        /// Creates the refresh sandbox item command binding
        /// </summary>
        /// <param name="selectedTreeView">The tree view</param>
        public static CommandBinding CreateRefreshFileOrFolderCommandBinding(System.Windows.Controls.TreeView selectedTreeView)
        {
            // Each factory builds a new handler and returns only its binding, so the handler lives
            // on through the references the binding holds; call each factory once per tree view to
            // avoid duplicate bindings.
            RefreshFileOrFolderCommandHandler handler = new RefreshFileOrFolderCommandHandler(selectedTreeView);
            return handler.Binding;
        }

        /// <summary>
        /// Creates the move file or folder command binding
        /// </summary>
        /// <param name="selectedTreeView">The tree view</param>
        public static CommandBinding CreateMoveFileOrFolderCommandBinding(com.ibm.team.foundation.ui.CustomTreeView selectedTreeView)
        {
            // Move and the other handlers that take CustomTreeView need that subclass; a plain
            // TreeView will not compile here.
            MoveFileOrFolderCommandHandler handler = new MoveFileOrFolderCommandHandler(selectedTreeView);
            return handler.Binding;
        }

        /// <summary>
        /// Creates the rename file or folder command binding
        /// </summary>
        /// <param name="selectedTreeView">The tree view</param>
        public static CommandBinding CreateRenameFileOrFolderCommandBinding(System.Windows.Controls.TreeView selectedTreeView)
        {
            RenameFileOrFolderCommandHandler handler = new RenameFileOrFolderCommandHandler(selectedTreeView);
            return handler.Binding;
        }

        /// <summary>
        /// Creates the delete form sandbox command binding
        /// </summary>
        /// <param name="selectedTreeView">The tree view</param>
        public static CommandBinding CreateDeleteFromSandboxCommandBinding(System.Windows.Controls.TreeView selectedTreeView)
        {
            // This is the delete-from-sandbox handler, which differs from
            // DeleteTopLevelFolderCommandHandler used below for the delete file or folder binding.
            DeleteFromSandboxCommandHandler handler = new DeleteFromSandboxCommandHandler(selectedTreeView);
            return handler.Binding;
        }

        /// <summary>
        /// Creates the delete file or folder command binding
        /// </summary>
        /// <param name="selectedTreeView">The tree view</param>
        public static CommandBinding CreateDeleteFileOrFolderCommandBinding(System.Windows.Controls.TreeView selectedTreeView)
        {
            // Despite its method name, this binding is served by the top-level-folder delete
            // handler.
            DeleteTopLevelFolderCommandHandler handler = new DeleteTopLevelFolderCommandHandler(selectedTreeView);
            return handler.Binding;
        }

        /// <summary>
        /// Creates the move in repo command binding
        /// </summary>
        /// <param name="selectedTreeView">The tree view</param>
        internal static CommandBinding CreateMoveInRepositoryCommandBinding(com.ibm.team.foundation.ui.CustomTreeView selectedTreeView)
        {
            MoveInRepositoryCommandHandler handler = new MoveInRepositoryCommandHandler(selectedTreeView);
            return handler.Binding;
        }

        /// <summary>
        /// Creates the share from sandbox command binding
        /// </summary>
        /// <param name="selectedTreeView">The tree view</param>
        internal static CommandBinding CreateShareCommandBinding(com.ibm.team.foundation.ui.CustomTreeView selectedTreeView, ShareTypes shareType)
        {
            // The share type is passed through unchanged, so one factory serves every ShareTypes
            // value; each value needs its own binding.
            ShareFromSandboxCommandHandler handler = new ShareFromSandboxCommandHandler(selectedTreeView, shareType);
            return handler.Binding;
        }

        /// <summary>
        /// Creates the disconnect from sandbox command binding
        /// </summary>
        /// <param name="selectedTreeView">The tree view</param>
        internal static CommandBinding CreateDisconnectCommandBinding(com.ibm.team.foundation.ui.CustomTreeView selectedTreeView)
        {
            DisconnectFromSandboxCommandHandler handler = new DisconnectFromSandboxCommandHandler(selectedTreeView);
            return handler.Binding;
        }

        /// <summary>
        /// Creates the lock command binding
        /// </summary>
        /// <param name="selectedTreeView">The tree view</param>
        internal static CommandBinding CreateLockCommandBinding(com.ibm.team.foundation.ui.CustomTreeView selectedTreeView)
        {
            LockFromSandboxCommandHandler handler = new LockFromSandboxCommandHandler(selectedTreeView);
            return handler.Binding;
        }

        /// <summary>
        /// Creates the unlock command binding
        /// </summary>
        /// <param name="selectedTreeView">The tree view</param>
        internal static CommandBinding CreateUnlockCommandBinding(com.ibm.team.foundation.ui.CustomTreeView selectedTreeView)
        {
            UnlockFromSandboxCommandHandler handler = new UnlockFromSandboxCommandHandler(selectedTreeView);
            return handler.Binding;
        }

        /// <summary>
        /// Creates the check in command binding
        /// </summary>
        /// <param name="selectedTreeView">The tree view</param>
        internal static CommandBinding CreateCheckInCommandBinding(com.ibm.team.foundation.ui.CustomTreeView selectedTreeView)
        {
            CheckInFromSandboxCommandHandler handler = new CheckInFromSandboxCommandHandler(selectedTreeView);
            return handler.Binding;
        }

        /// <summary>
        /// Creates the deliver command binding
        /// </summary>
        /// <param name="selectedTreeView">The tree view</param>
        internal static CommandBinding CreateDeliverCommandBinding(com.ibm.team.foundation.ui.CustomTreeView selectedTreeView)
        {
            DeliverFromSandboxCommandHandler handler = new DeliverFromSandboxCommandHandler(selectedTreeView);
            return handler.Binding;
        }

        /// <summary>
        /// Creates the accept command binding
        /// </summary>
        /// <param name="selectedTreeView">The tree view</param>
        internal static CommandBinding CreateAcceptCommandBinding(com.ibm.team.foundation.ui.CustomTreeView selectedTreeView)
        {
            AcceptFromSandboxCommandHandler handler = new AcceptFromSandboxCommandHandler(selectedTreeView);
            return handler.Binding;
        }

        /// <summary>
        /// Creates the undo command binding
        /// </summary>
        /// <param name="selectedTreeView">The tree view</param>
        internal static CommandBinding CreateUndoCommandBinding(com.ibm.team.foundation.ui.CustomTreeView selectedTreeView)
        {
            UndoFromSandboxCommandHandler handler = new UndoFromSandboxCommandHandler(selectedTreeView);
            return handler.Binding;
        }

        /// <summary>
        /// Creates the compare with previous command binding
        /// </summary>
        /// <param name="selectedTreeView">The tree view</param>
        internal static CommandBinding CreateCompareWithPreviousCommandBinding(com.ibm.team.foundation.ui.CustomTreeView selectedTreeView)
        {
            // Both compare factories declare the shared base type, and the concrete subclass
            // decides what the selection is compared against.
            CompareWithSandboxICommandHandler handler = new CompareWithPreviousInSandboxICommandHandler(selectedTreeView);
            return handler.Binding;

        }

        /// <summary>
        /// Creates the compare with remote command binding
        /// </summary>
        /// <param name="selectedTreeView">The tree view</param>
        public static CommandBinding CreateCompareWithRemoteCommandBinding(com.ibm.team.foundation.ui.CustomTreeView selectedTreeView)
        {
            CompareWithSandboxICommandHandler handler = new CompareWithRemoteSandboxICommandHandler(selectedTreeView);
            return handler.Binding;

        }

        /// <summary>
        /// Create OpenInWindowsExplorer command binding
        /// </summary>
        /// <param name="selectedTreeView">The tree view</param>
        internal static CommandBinding CreateOpenInWindowsExplorerCommandBinding(com.ibm.team.foundation.ui.CustomTreeView selectedTreeView)
        {
            // The explorer and history views share OpenInWindowsExplorerCommandHandler, and the
            // command passed in selects which routed command it binds.
            var handler = new OpenInWindowsExplorerCommandHandler(selectedTreeView, SandboxExplorerCommands.OpenInWindowsExplorer);
            return handler.Binding;
        }

        /// <summary>
        /// Create GenerateLoadRules command binding
        /// </summary>
        /// <param name="selectedTreeView">The tree view</param>
        internal static CommandBinding CreateGenerateLoadRulesCommandBinding(com.ibm.team.foundation.ui.CustomTreeView selectedTreeView)
        {
            // CreateLoadRuleCommandHandler is also used by the history view with a different
            // command, so keep its constructor signature in line with both callers.
            var handler = new CreateLoadRuleCommandHandler(selectedTreeView, SandboxExplorerCommands.GenerateLoadRules);
            return handler.Binding;
        }

        /// <summary>
        /// Create AddToIgnore command binding
        /// </summary>
        /// <param name="selectedTreeView">The tree view</param>
        internal static CommandBinding CreateAddToIgnoreListCommandBinding(com.ibm.team.foundation.ui.CustomTreeView selectedTreeView)
        {
            var handler = new AddToIgnoreListSandboxCommandHandler(selectedTreeView);
            return handler.Binding;
        }

        /// <summary>
        /// Create Jazz Properties command binding
        /// </summary>
        /// <param name="selectedTreeView">The tree view</param>
        internal static CommandBinding CreateJazzPropertiesCommandBinding(com.ibm.team.foundation.ui.CustomTreeView selectedTreeView)
        {
            var handler = new JazzPropertiesCommandHandler(selectedTreeView);
            return handler.Binding;
        }

        /// <summary>
        /// Create remove from ignore list command binding
        /// </summary>
        /// <param name="selectedTreeView">The tree view</param>
        internal static CommandBinding CreateRemoveFromIgnoreListCommandBinding(com.ibm.team.foundation.ui.CustomTreeView selectedTreeView)
        {
            var handler = new RemoveFromIgnoreListSandboxCommandHandler(selectedTreeView);
            return handler.Binding;
        }

        /// <summary>
        /// Create Open Related Artifacts command binding
        /// </summary>
        /// <param name="selectedTreeView">The tree view</param>
        internal static CommandBinding CreateOpenRelatedArtifactsLinkedToFileCommandBinding(com.ibm.team.foundation.ui.CustomTreeView selectedTreeView)
        {
            // The flag chooses the mode: false opens the linked artifacts and true removes them,
            // as in the remove factory below.
            var handler = new OpenOrRemoveRelatedArtifactsLinkedToFileSandboxCommandHandler(selectedTreeView, false);
            return handler.Binding;
        }

        /// <summary>
        /// Create AddRelatedArtifactsToFile command binding
        /// </summary>
        /// <param name="selectedTreeView">The tree view</param>
        internal static CommandBinding CreateAddRelatedArtifactsToFileCommandBinding(com.ibm.team.foundation.ui.CustomTreeView selectedTreeView)
        {
            var handler = new AddRelatedArtifactsToFileSandboxCommandHandler(selectedTreeView);
            return handler.Binding;
        }

        /// <summary>
        /// Create Remove Related Artifacts Command Binding
        /// </summary>
        /// <param name="selectedTreeView">The tree view</param>
        internal static CommandBinding CreateRemoveRelatedArtifactsLinkedToFileCommandBinding(com.ibm.team.foundation.ui.CustomTreeView selectedTreeView)
        {
            // Same handler type as the open binding, switched to remove mode by true.
            var handler = new OpenOrRemoveRelatedArtifactsLinkedToFileSandboxCommandHandler(selectedTreeView, true);
            return handler.Binding;
        }

        #endregion
    }
}
