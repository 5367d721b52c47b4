using System;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.common.events;
using com.ibm.team.filesystem.ui;
using com.ibm.team.explorer.scm.workitems.resources;
using com.ibm.team.workitem.ui.workitemhistory.currentwork;


namespace com.ibm.team.explorer.scm.workitems.handlers
{
    /// <summary>
    /// Event Handler for Current Work item for sandbox
    /// </summary>
    public class CurrentWorkItemForSandboxHandler
    {

        /// <summary>
        /// Subscriptions are made on the shared mediator and never removed, so each instance stays
        /// alive and reacts for the lifetime of the mediator.
        /// </summary>
        public CurrentWorkItemForSandboxHandler()
        {
            FilesystemEventMediator.DefaultInstance.SandboxConnected += new EventHandler<SandboxEventArgs>(OnSandboxConnected);

            FilesystemEventMediator.DefaultInstance.SandboxDisconnected += new EventHandler<SandboxEventArgs>(OnSandboxDisconnected);

            FilesystemEventMediator.DefaultInstance.SandboxRemoved += new EventHandler<SandboxEventArgs>(OnSandboxRemoved);
        }


        /// <summary>
        /// Handles the event when a sandbox is removed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnSandboxRemoved(object sender, SandboxEventArgs e)
        {

            SandboxWorkingCopy sandbox = e.sandbox;
            // Sandboxes are keyed by display name in the current work manager, so the same name
            // must be used on connect, disconnect and remove.
            CurrentWorkItemManager.DefaultInstance.SandboxRemoved(sandbox.DisplayName);
        }

        /// <summary>
        /// Handles the OnSandboxDisconnected event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnSandboxDisconnected(object sender, SandboxEventArgs e)
        {
            com.ibm.team.filesystem.common.SandboxWorkingCopy sandbox = e.sandbox;
            CurrentWorkItemManager.DefaultInstance.SandboxDisconnected(sandbox.DisplayName);
        }

        /// <summary>
        /// Handles the Sanbox Connected Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnSandboxConnected(object sender, SandboxEventArgs e)
        {
            com.ibm.team.filesystem.common.SandboxWorkingCopy sandbox = e.sandbox;
        //Setting Current Work Item
            CurrentWorkItemManager.DefaultInstance.SetCurrentWorkForSandbox(sandbox.DisplayName);
        }

    }

   

}
