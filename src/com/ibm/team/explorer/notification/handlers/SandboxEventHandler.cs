using System;
using com.ibm.team.explorer.notification.events;
using com.ibm.team.scm.ui.util;

namespace com.ibm.team.explorer.notification.handlers
{
    /// <summary>
    /// Sandbox (work area) actions of the tray menu. Each runs behind its own progress dialog,
    /// which reports a failure itself.
    /// </summary>
    internal static class SandboxEventHandler {

        /// <summary>
        /// Makes the sandbox the working one and refreshes its local and remote changes.
        /// </summary>
        public static void OnSetSandboxEvent(object sender, WorkAreaEventArgs eventArgs) {
            if (!string.IsNullOrEmpty(eventArgs.SandboxPath)) {
                FilesystemSandboxUtil.SetSandboxWithRefresh(eventArgs.SandboxPath);
            }
        }

        /// <summary>
        /// Refreshes the local and remote changes of the sandbox.
        /// </summary>
        public static void OnRefreshSandboxEvent(object sender, WorkAreaEventArgs eventArgs) {
            if (!string.IsNullOrEmpty(eventArgs.SandboxPath)) {
                FilesystemSandboxUtil.RefreshSandboxAndRemoteChangesWithProgress(eventArgs.SandboxPath);
            }
        }

        /// <summary>
        /// Reloads the workspaces of the working sandbox (the one the tray shows) that are out of
        /// sync with it.
        /// </summary>
        public static void OnReloadSandboxEvent(object sender, WorkAreaEventArgs eventArgs) {
            if (!string.IsNullOrEmpty(eventArgs.SandboxPath)) {
                FilesystemUtil.ReloadLoadedWorkspaces();
            }
        }
    }
}
