/*
 * Contributes work-item related context-menu entries for selections of change set wrappers.
 * CreateMenuItems collects one ChangeSetData per selected change set and one WorkItemData per
 * linked work item, takes a view context from the wrappers' view hints, and then adds associate,
 * remove, locate and open items, leaving out locate and open when the context is
 * WorkitemInScmView. Each menu item gets a command binding built from the lists collected for that
 * call, so its handler acts on the selection that was current when the menu was built. Creating
 * the contribution also starts several web-related handlers and listeners.
 */
using System.Collections.Generic;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.contributionloader;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.workitem.commands;
using com.ibm.team.scm.workitem.handlers;
using com.ibm.team.scm.workitem.operations;
using com.ibm.team.workitem.ui.utils;
using ChangeSetWorkItemEventHandler = com.ibm.team.scm.workitem.handlers.ChangeSetWorkItemEventHandler;
using System.Windows.Automation;
using System.Windows;
using System.Windows.Input;

namespace com.ibm.team.scm.workitem.menucontributions {

    internal class ChangeSetWorkItemMenuContribution : MenuContributionExtension
    {

        /// <summary>
        /// The base constructor receives typeof(ChangeSetWrapper), the wrapper type this
        /// contribution serves.
        /// </summary>
        public ChangeSetWorkItemMenuContribution()
            : base(typeof(ChangeSetWrapper))
        {
            // The handler instance is not stored; it is created only for what its constructor sets
            // up, and the three Initialize calls run each time a contribution is constructed.
            new ChangeSetWorkItemEventHandler();
            LocateChangeSetWebContextMenuClickHandler.Initialize();
            WorkItemChangeSetFromWebListener.Initialize();
            WorkitemSpecificChangeSetMenuContributionWeb.Initialize();
        }

        /// <summary>
        /// Provide menu for most of the views. Menus include
        /// - Associate Work Items ...
        /// - Remove Work Items ...
        /// - Locate Change Sets ...
        /// - Open Work Items ...
        /// </summary>
        /// <param name="selection">The selection of changesets we are over in a view <see cref="Selection" /> </param>
        /// <param name="result">This will contain all of the contributed menu items</param>
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            // Items are offered only for a non-empty selection made entirely of change set
            // wrappers; a mixed selection contributes nothing.
            if (selection.Count > 0 && selection.AreAllOfType(typeof(ChangeSetWrapper)))
            {
                List<ChangeSetData> changeSetList = new List<ChangeSetData>();
                List<WorkItemData> wiList = new List<WorkItemData>();
                WrapperViewContext viewContext = WrapperViewContext.None;

                foreach (ChangeSetWrapper s in selection.SelectedElements)
                {
                    // The view context ends up as the hint of the last selected wrapper that has
                    // one; wrappers without a hint keep the earlier value, and if none has a hint
                    // it stays None.
                    if (s.ViewHint != null)
                    {
                        viewContext = (WrapperViewContext)s.ViewHint;
                    }

                    changeSetList.Add(new ChangeSetData(s.RepositoryURL, s.WorkspaceId, s.ChangeSetId, s.WorkItems));
                    // Add up all the workitems (by handle).
                    foreach (WorkItemDataInChangeset wiStruct in s.WorkItems)
                    {
                        // A work item with a location is identified by that location, otherwise by
                        // its number, item id and summary. A work item linked to several selected
                        // change sets is added once per change set, since the list is not
                        // de-duplicated.
                        if (!string.IsNullOrEmpty(wiStruct.Location))
                        {
                            wiList.Add(new WorkItemData(s.RepositoryURL, wiStruct.Location));
                        }
                        else
                        {
                            wiList.Add(new WorkItemData(s.RepositoryURL, wiStruct.Id, wiStruct.WorkItemItemId, wiStruct.Summary));
                        }
                    }
                }

                if (changeSetList.Count > 0)
                {
                    // "Associate Work Items...".
                    result.Add(GetAssociateWorkItemMenuItem(changeSetList, viewContext));

                    // "Un-Associate Work Items...".
                    result.Add(GetRemoveWorkItemMenuItem(changeSetList, viewContext));

                    // In the WorkitemInScmView context only the locate item is left out here;
                    // associate and remove are still offered.
                    if (viewContext != WrapperViewContext.WorkitemInScmView)
                    {
                        // "Locate Change set in SCM Navigator".
                        result.Add(GetLocateChangesetMenuItem(changeSetList));
                    }
                }

                // Open needs at least one linked work item, a context other than WorkitemInScmView
                // and a parent view, because that view is passed to the handler.
                if (wiList.Count > 0 && viewContext != WrapperViewContext.WorkitemInScmView && selection.ParentView != null)
                {
                    result.Add(GetOpenWorkItemMenuItem(wiList, viewContext, selection.ParentView));
                }
            }
        }



        private static bool ShouldEnableMenu()
        {
            return true;
        }

        /// <summary>
        /// Unlike the associate and remove items, this handler receives the parent view along with
        /// the work item list and view context.
        /// </summary>
        private ContributedMenuItem GetOpenWorkItemMenuItem(List<WorkItemData> workItemDataList, WrapperViewContext viewHint, DependencyObject view)
        {
            // Work item menu
            ContributedMenuItem menu = new ContributedMenuItem();
            menu.Header = WorkItemUIResourceUtil.OpenWorkItems_Menu;
            menu.MenuGroup = MenuGroup.WORKITEM;
            menu.Relevance = 7;

            menu.Command = ScmWorkItemCommands.OpenWorkItems;
            menu.CommandBindings.Add(new WorkItemChangeSetOperationHandler(view, workItemDataList,
                                                                           ScmWorkItemCommands.OpenWorkItems, viewHint)
                                        .Binding);

            // The automation id gives UI automation tools a fixed name for this menu item.
            AutomationProperties.SetAutomationId(menu, "RtcNetCSWI_OpenWorkItemsMenu");
            return menu;
        }

        /// <summary>
        /// The command and its binding are attached only while ShouldEnableMenu reports the item
        /// enabled; the handler gets no view, only the change set list and the view context.
        /// </summary>
        private ContributedMenuItem GetAssociateWorkItemMenuItem(List<ChangeSetData> changeSetDataList,
                                                            WrapperViewContext viewContext)
        {
            ContributedMenuItem menu = new ContributedMenuItem();
            menu.Header = FilesystemUIResourceUtil.AssociateWorkItem_Menu;
            menu.MenuGroup = MenuGroup.WORKITEM;
            menu.Relevance = 9;

            menu.IsEnabled = ShouldEnableMenu();
            if (menu.IsEnabled)
            {
                menu.Command = ScmWorkItemCommands.AssociateWorkItem;
                menu.CommandBindings.Add(new WorkItemChangeSetOperationHandler(null, changeSetDataList,
                                                                           ScmWorkItemCommands.AssociateWorkItem, viewContext)
                                         .Binding);
            }

            AutomationProperties.SetAutomationId(menu, "RtcNetCSWI_AssociateWorkItemMenu");
            return menu;
        }

        /// <summary>
        /// Built the same way as the associate item, with the remove command and relevance 8
        /// against 9.
        /// </summary>
        private ContributedMenuItem GetRemoveWorkItemMenuItem(List<ChangeSetData> changeSetDataList,
                                                                    WrapperViewContext viewContext)
        {
            ContributedMenuItem menu = new ContributedMenuItem();
            menu.Header = FilesystemUIResourceUtil.RemoveWorkItem_Menu;
            menu.MenuGroup = MenuGroup.WORKITEM;
            menu.Relevance = 8;

            menu.IsEnabled = ShouldEnableMenu();
            if (menu.IsEnabled)
            {
                menu.Command = ScmWorkItemCommands.RemoveWorkItem;
                menu.CommandBindings.Add(new WorkItemChangeSetOperationHandler(null, changeSetDataList,
                                                                           ScmWorkItemCommands.RemoveWorkItem, viewContext)
                                             .Binding);
            }

            AutomationProperties.SetAutomationId(menu, "RtcNetCSWI_RemoveWorkItemMenuItem");
            return menu;
        }

        private ContributedMenuItem GetQuickEditWorkItemMenuItem(List<ChangeSetData> workItemDataList, WrapperViewContext viewHint)
        {
            // Work item menu
            ContributedMenuItem menu = new ContributedMenuItem();
            menu.Header = WorkItemUIResourceUtil.QuickEditWorkItem_Menu;
            menu.MenuGroup = MenuGroup.WORKITEM_NAVIGATION;
            menu.Relevance = 7;

            menu.Command = ScmWorkItemCommands.QuickEditWorkItem;
            bool enabled = false;
            if (workItemDataList != null && workItemDataList.Count > 0)
            {
                ChangeSetData changeSetData = workItemDataList[0];
                string repositoryURL = changeSetData.RepositoryURL;
                ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repositoryURL);
                var list = com.ibm.team.workitem.ui.projectareaselection.ProjectAreaPicker.GetAllConnectedProjectAreas(repo, false);
                if (list != null && list.Count > 0)
                {
                    enabled = true;
                }
            }
            menu.IsEnabled = enabled;
            if (menu.IsEnabled)
            {
                menu.CommandBindings.Add(new WorkItemChangeSetOperationHandler(null, workItemDataList,
                                                                           ScmWorkItemCommands.QuickEditWorkItem, viewHint)
                                         .Binding);
            }

            AutomationProperties.SetAutomationId(menu, "RtcNetCSWI_QuickEditWorkItemsMenu");
            return menu;
        }

        /// <summary>
        /// The handler and CommandParameter each get their own array copy of the change set list,
        /// so later changes to the list reach neither. The binding routes LocateChangeSets to the
        /// handler's CmdExecuted and CmdCanExecute, so whether the command can run also depends on
        /// CmdCanExecute, not only on IsEnabled.
        /// </summary>
        private ContributedMenuItem GetLocateChangesetMenuItem(List<ChangeSetData> changeSetDataList)
        {
            ContributedMenuItem menu = new ContributedMenuItem();
            menu.MenuGroup = MenuGroup.CHANGE_SET;
            menu.Relevance = 8;

            menu.Header = WorkItemUIResourceUtil.LocateChangeSet_ContextMenu;
            LocateChangeSetHandler handler = new LocateChangeSetHandler(changeSetDataList.ToArray());
            CommandBinding binding = new CommandBinding(VisualStudioScmWorkItemCommands.LocateChangeSets, handler.CmdExecuted, handler.CmdCanExecute);

            menu.Command = VisualStudioScmWorkItemCommands.LocateChangeSets;
            menu.CommandBindings.Add(binding);
            menu.CommandParameter = changeSetDataList.ToArray();
            menu.IsEnabled = true;
            menu.Icon = SCMImageCollection.GetImage(SCMImageCollection.LOCATECHANGESET_ICON);
            return menu;
        }
    }
}
