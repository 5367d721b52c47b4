/*
 * Relays sandbox events from the filesystem event mediator to the current work item manager,
 * passing only the sandbox's display name. Connecting sets the current work for that sandbox,
 * while disconnecting and removal report the matching state.
 */
using System;
using com.ibm.team.filesystem.common.events;
using com.ibm.team.filesystem.common;
using com.ibm.team.workitem.ui.workitemhistory.currentwork;

namespace com.ibm.team.scm.workitem.handlers
{
    public class CurrentSandboxChangedHandler
    {
        /// <summary>
        /// Nothing here unsubscribes, so each instance created adds its own handlers and the
        /// manager is called once per instance for every event.
        /// </summary>
        public CurrentSandboxChangedHandler()
        {
            FilesystemEventMediator.DefaultInstance.SandboxConnected += new EventHandler<SandboxEventArgs>(OnSandboxConnected);
            FilesystemEventMediator.DefaultInstance.SandboxDisconnected += new EventHandler<SandboxEventArgs>(OnSandboxDisconnected);
            FilesystemEventMediator.DefaultInstance.SandboxRemoved += new EventHandler<SandboxEventArgs>(OnSandboxRemoved);
        }

        private void OnSandboxRemoved(object sender, SandboxEventArgs e)
        {
            SandboxWorkingCopy sandbox = e.sandbox;
            CurrentWorkItemManager.DefaultInstance.SandboxRemoved(sandbox.DisplayName);
        }

        private void OnSandboxDisconnected(object sender, SandboxEventArgs e)
        {
            SandboxWorkingCopy sandbox = e.sandbox;
            CurrentWorkItemManager.DefaultInstance.SandboxDisconnected(sandbox.DisplayName);
        }

        private void OnSandboxConnected(object sender, SandboxEventArgs e)
        {
            SandboxWorkingCopy sandbox = e.sandbox;
            CurrentWorkItemManager.DefaultInstance.SetCurrentWorkForSandbox(sandbox.DisplayName);
        }

    }
}
