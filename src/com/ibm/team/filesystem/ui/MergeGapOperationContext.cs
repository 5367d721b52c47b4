/*
 * Adapts a pending-changes control to the merge gap context interface, so a merge gap operation
 * can open the port editor for a component.
 */
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.ui.handlers.port;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui;
using System;
using System.Windows;
using System.Windows.Input;

namespace com.ibm.team.filesystem.ui
{
    public class MergeGapOperationContext : IMergeGapOperationContext
    {
        private readonly AbstractPendingChangesControl pcControl;

        public MergeGapOperationContext(AbstractPendingChangesControl pcControl)
        {
            this.pcControl = pcControl;
        }

        /// <summary>
        /// Opens nothing when the current sandbox has no display name. Otherwise it builds the
        /// editor input from the component's repository URL, workspace and component ids and names,
        /// plus the sandbox name. It then runs the handler for the provider's port editor command
        /// with this context.
        /// </summary>
        public void OpenPortEditor(DependencyObject parent, ComponentWrapper component)
        {
            String sandbox = SyncCache.Instance.CurrentSandbox.DisplayName;
            if (sandbox == null)
            {
                return;
            }
            RoutedUICommand command = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.OpenPortEditor;
            PortEditorInput input = new PortEditorInput(component.RepositoryURL, component.WorkspaceId,
                component.WorkspaceWrapper.Name, component.ComponentId, component.ComponentName, sandbox);
            new OpenPortEditorHandler(pcControl, command, input).ExecuteCommandExplicitly(this);
        }
    }
}
