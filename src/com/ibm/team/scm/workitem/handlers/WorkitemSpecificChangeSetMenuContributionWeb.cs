/*
 * Adds the work-item command class's items to context menus requested for change-set links in
 * embedded web pages. A single instance, created on first read of DefaultInstance, subscribes to
 * the mediator's menu-request event. For each request with a repository URL and the change-set
 * link type, it acts only while no other contributor has registered for change-set menus. It wraps
 * the linked change sets and builds a selection over them. It then queues on the dispatcher a step
 * that collects registry contributions and keeps those whose routed command belongs to that class.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.process.ui.events;
using System.Windows.Threading;
using System.Windows.Controls;
using com.ibm.team.filesystem.ui.handlers.web;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.core.wrappers;

namespace com.ibm.team.scm.workitem.handlers
{
    class WorkitemSpecificChangeSetMenuContributionWeb
    {
        private static readonly Object lockInstance = new Object();
        private static WorkitemSpecificChangeSetMenuContributionWeb instance;

        public static void Initialize()
        {
            // Reading DefaultInstance forces creation, and with it the event subscription.
            var notUsed = DefaultInstance;
        }

        public static WorkitemSpecificChangeSetMenuContributionWeb DefaultInstance
        {
            get
            {
                // Locked so the instance, and therefore its single subscription, is created only
                // once.
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new WorkitemSpecificChangeSetMenuContributionWeb();
                    }
                }
                return instance;
            }
        }

        private WorkitemSpecificChangeSetMenuContributionWeb()
        {
            WebBrowserEventMediator.DefaultInstance.WebBrowserMenuRequestEvent += OnContextMenuRequest;
        }

        private void OnContextMenuRequest(object sender, WebBrowserMenuRequestEventArgs e)
        {
            // When another contributor has registered for change-set menus, this handler leaves
            // the request to it.
            if (e.RepoUrl != null && e.LinkType != null && "com.ibm.team.scm.ChangeSet".Equals(e.LinkType)
                    && !WebBrowserEventMediator.DefaultInstance.HasContributorForChangeSetMenu)
            {
                // Create the wrappers
                var wrappers = new List<ChangeSetWrapper>(e.Links.Length);
                foreach (String href in e.Links)
                {
                    String uuidValueItemId = null;
                    String workspaceitemId = null;
                    // Links without an item id produce no wrapper; the workspace id may still be
                    // null for those that do.
                    WebMenuUtil.GetParametersFromURL(href, out uuidValueItemId, out workspaceitemId);
                    if (uuidValueItemId != null)
                    {
                        // Most fields are left blank or null. The wrapper is marked initialized
                        // and tagged with the menu view hint so it is treated as a menu selection.
                        ChangeSetWrapper wrapper = new ChangeSetWrapper(e.RepoUrl, workspaceitemId, null, "", uuidValueItemId, "", null, "", "", null, WrapperContext.INITIALIZED, new List<WorkItemDataInChangeset>())
                        {
                             ViewHint = WrapperViewContext.MENU
                        };
                        wrappers.Add(wrapper);
                    }
                }

                if (wrappers.Count > 0)
                {
                    // Create the selection
                    Selection selection = Selection.Create(e.DependencyObject, wrappers);
                    // Menu items are added and Handled is set only when the dispatcher runs this,
                    // after OnContextMenuRequest has returned.
                    CollectMenu command = () =>
                    {
                        MenuContributionRegistry registry = MenuContributionRegistry.INSTANCE;
                        List<ContributedMenuItem> menuItems = new List<ContributedMenuItem>();
                        registry.CollectContextMenuItemContributions(selection, menuItems);
                        foreach (ContributedMenuItem menu in menuItems)
                        {
                           // Items whose command is not a RoutedUICommand, or is owned by another
                           // class, are left out of the menu.
                           if (menu.Command != null && (menu.Command as System.Windows.Input.RoutedUICommand) != null)
                            {
                                System.Windows.Input.RoutedUICommand routedCommand = menu.Command as System.Windows.Input.RoutedUICommand;
                                if (routedCommand.OwnerType == typeof(com.ibm.team.scm.workitem.commands.VisualStudioScmWorkItemCommands))
                                {
                                    e.ContributedMenu.Add(menu);
                                }
                            }
                        }
                        e.Handled = true;
                    };
                    Dispatcher dispatcher = e.Dispatcher ?? Dispatcher.CurrentDispatcher;
                    dispatcher.BeginInvoke(DispatcherPriority.Send, command);
                }
            }
        }
        private delegate void CollectMenu();
    }
}
