/*
 * Offers a Locate Change Sets context-menu item when every selected element is a workspace
 * wrapper. It also opens an empty Locate Change Sets editor whenever the shared SCM event mediator
 * raises LCSOpenClicked. CreateMenuItems copies the selection into a typed array.
 * CreateLocateChangeSetMenu builds a LocateChangeSetHandler over that array, binds the
 * LocateChangeSets command to its callbacks, and passes the array as the command parameter. The
 * event subscription is the only lasting link; menu items are rebuilt on each call.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.foundation.ui.contributionloader;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.workitem.handlers;
using com.ibm.team.scm.workitem.commands;
using System.Windows.Input;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.workitem.locatechangeset;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.common.events;

namespace com.ibm.team.scm.workitem.menucontributions
{
    /// <summary>
    /// Adds the Locate Change Sets contribution for workspaces
    /// </summary>
    public class WorkspaceLocateChangeSetContribution : MenuContributionExtension
    {

        public WorkspaceLocateChangeSetContribution()
        : base(typeof(WorkspaceWrapper))
        {
            // Each constructed instance adds its own delegate to the mediator's event. With two
            // instances, one LCSOpenClicked would run LCSOpenClicked twice.
            ScmEventMediator.DefaultInstance.LCSOpenClicked += new EventHandler<System.EventArgs>(LCSOpenClicked);
        }

        private void LCSOpenClicked(object sender, EventArgs e)
        {
            // The sender and event arguments are ignored, so the editor opens empty and is not
            // tied to any workspace selection.
            LocateChangeSetViewUtil.ShowEmptyLocateChangeSetEditor();
        }
        

        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            // A mixed selection adds nothing, which is what keeps the as-casts below from
            // producing null entries.
            if (selection.AreAllOfType(typeof(WorkspaceWrapper)))
            {
                WorkspaceWrapper[] wrappers = new WorkspaceWrapper[selection.SelectedElements.Length];
                for (int i = 0; i < selection.SelectedElements.Length; i++)
                {
                    wrappers[i] = selection.SelectedElements[i] as WorkspaceWrapper;
                }

                result.Add(CreateLocateChangeSetMenu(wrappers));
            }
        }

        private ContributedMenuItem CreateLocateChangeSetMenu(WorkspaceWrapper[] workspaceWrappers)
        {
            // The handler is created for this one menu build, tied to the workspaces selected at
            // that moment.
            LocateChangeSetHandler lcsHandler = new LocateChangeSetHandler(workspaceWrappers);
            CommandBinding binding = new CommandBinding(VisualStudioScmWorkItemCommands.LocateChangeSets, lcsHandler.CmdExecuted, lcsHandler.CmdCanExecute);
            // Configure the menu item
            ContributedMenuItem menuItem = new ContributedMenuItem()
            {
                Command = VisualStudioScmWorkItemCommands.LocateChangeSets,
                Header = com.ibm.team.workitem.ui.utils.WorkItemUIResourceUtil.LocateChangeSet_ContextMenu,
                CommandBindings = { binding },
                CommandParameter = workspaceWrappers,
                MenuGroup = MenuGroup.TEAM,
                Relevance = 9,
                IsEnabled = true,
                Icon = SCMImageCollection.GetImage(SCMImageCollection.LOCATECHANGESET_ICON)
            };
            return menuItem;
        }
    }
}
