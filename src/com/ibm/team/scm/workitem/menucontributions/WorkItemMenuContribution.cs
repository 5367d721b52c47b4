/*
 * Adds change set commands for selected work items. Each menu item gets its own handler built from
 * the selected wrappers, a CommandBinding that routes a shared routed command to that handler's
 * execute and can-execute callbacks, and the same wrapper array as its command parameter.
 * CreateMenuItem serves a single element, while CreateMenuItems adds both the
 * show-in-change-set-view and the locate-change-sets items for a selection made up only of work
 * items. The constructor also instantiates a PcWorkItemDropHandler without keeping it.
 */
using com.ibm.team.filesystem.changeset.commands;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.workitem.commands;
using com.ibm.team.scm.workitem.handlers;
using com.ibm.team.scm.workitem.util;
using com.ibm.team.workitem.ui.utils;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.workitem.common.wrapper;
using com.ibm.team.foundation.ui.contributionloader;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.scm.workitem.menucontributions
{
    class WorkItemMenuContribution : MenuContributionExtension
    {
        public WorkItemMenuContribution()
            : base(typeof(WorkItemWrapper))
        {
            new PcWorkItemDropHandler();
        }

        public override ContributedMenuItem CreateMenuItem(object element)
        {
            if (element is WorkItemWrapper)
            {
                // A single work item is wrapped in a one-element array so it goes through the same
                // CreateMenu path as a multi-selection; any other element yields null.
                return CreateMenu(new WorkItemWrapper[] { element as WorkItemWrapper });
            }
            return null;
        }

        public override void CreateMenuItems(Selection selection, System.Collections.Generic.ICollection<ContributedMenuItem> result)
        {
            // Mixed selections add nothing; within this branch every element is a WorkItemWrapper,
            // so the as-casts below do not produce nulls.
            if (selection.AreAllOfType(typeof(WorkItemWrapper)))
            {
                WorkItemWrapper[] wrappers = new WorkItemWrapper[selection.SelectedElements.Length];
                for(int i=0; i<selection.SelectedElements.Length; ++i)
                {
                    wrappers[i] = selection.SelectedElements[i] as WorkItemWrapper;
                }
                result.Add(CreateMenu(wrappers));
                result.Add(CreateLocateChangeSetMenu(wrappers));
            }
        }

        private ContributedMenuItem CreateMenu(WorkItemWrapper[] workItems)
        {
            WorkItemChangeSetHandler handler = new WorkItemChangeSetHandler(workItems);
            // The binding ties the shared ShowInChangeSetView command to this handler, so
            // execution and can-execute checks go to the handler holding these work items.
            CommandBinding binding = new CommandBinding(ChangeSetExplorerCommands.ShowInChangeSetView, handler.CmdExecuted, handler.CmdCanExecute);
            ContributedMenuItem menu = new ContributedMenuItem();
            menu.Command = ChangeSetExplorerCommands.ShowInChangeSetView;
            menu.Header = ScmWorkItemUtil.WorkItemsChangeSet_Menu;
            menu.CommandBindings.Add(binding);
            menu.CommandParameter = workItems;
            menu.MenuGroup = MenuGroup.CHANGESET_MANAGEMENT;
            menu.Relevance = 9;
            // ShouldEnableMenu returns true, so the item starts enabled.
            menu.IsEnabled = ShouldEnableMenu();
            menu.Icon = SCMImageCollection.GetImage("change_obj.gif");
            // A fixed automation ID lets UI automation locate this item.
            System.Windows.Automation.AutomationProperties.SetAutomationId(menu, "RtcNetCSWI_WorkItemsChangeSetMenu");
            return menu;
        }

        private ContributedMenuItem CreateLocateChangeSetMenu(WorkItemWrapper[] workItems)
        {
            LocateChangeSetHandler locateChangeSetHandler = new LocateChangeSetHandler(workItems);
            CommandBinding locateChangeSetBinding = new CommandBinding(VisualStudioScmWorkItemCommands.LocateChangeSets, locateChangeSetHandler.CmdExecuted, locateChangeSetHandler.CmdCanExecute);
            ContributedMenuItem locateChangeSetmenu = new ContributedMenuItem();
            locateChangeSetmenu.Command = VisualStudioScmWorkItemCommands.LocateChangeSets;
            locateChangeSetmenu.Header = WorkItemUIResourceUtil.LocateChangeSet_ContextMenu;
            locateChangeSetmenu.CommandBindings.Add(locateChangeSetBinding);
            locateChangeSetmenu.CommandParameter = workItems;
            locateChangeSetmenu.MenuGroup = MenuGroup.CHANGESET_MANAGEMENT;
            locateChangeSetmenu.Relevance = 9;
            locateChangeSetmenu.IsEnabled = true;
            locateChangeSetmenu.Icon = SCMImageCollection.GetImage(SCMImageCollection.LOCATECHANGESET_ICON);
            return locateChangeSetmenu;
        }

        /*
         * Return true if the menu should be enabled, false otherwise
         */
        private static bool ShouldEnableMenu()
        {
          return true;
            
        }

    }
}
