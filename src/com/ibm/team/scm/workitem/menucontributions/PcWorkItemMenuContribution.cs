using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using com.ibm.team.foundation.ui.contributionloader;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.workitem.handlers;
using com.ibm.team.scm.workitem.util;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.workitem.common.query;
using com.ibm.team.workitem.ui.utils;
using System.Windows.Controls;
using com.ibm.team.filesystem.client;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.workitem.common.wrapper;
using System.Windows.Automation;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.filesystem.common.wrappers;
using System.Diagnostics;
using com.ibm.team.repository.common.util;
using com.ibm.team.workitem.common;
using com.ibm.team.workitem.ui;
using com.ibm.team.workitem.ui.projectareaselection;
using com.ibm.team.workitem.ui.wrappers;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.workitem.operations;
using com.ibm.team.process.common;
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.scm.ui.util;
using com.ibm.team.filesystem.ui;
using com.ibm.team.scm.workitem.commands;
using com.ibm.team.scm.common.exceptions;
using com.ibm.team.scm.common;
using com.ibm.team.workitem.common.expression;
using com.ibm.team.scm.workitem.menucontributions;
using System.Windows;

namespace com.ibm.team.scm.workitem.menucontributions
{
    /// <summary>
    /// Adds the Work Item contributions to Pending changes nodes
    /// </summary>
    public class PcWorkItemMenuContribution : MenuContributionExtension
    {
        public PcWorkItemMenuContribution() :
            base(typeof(PcWorkItemWrapper))
        {
        }

        /// <summary>
        /// Builds the menu from two sources: the work item contributions collected by re-querying
        /// the registry with work item wrappers, then this class's own Remove entry.
        /// </summary>
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            // we admit Pending Changes
            if (!selection.AreAllOfType(typeof(PcWorkItemWrapper)))
                return;

            // find our menu contribution with the the same wrapper
            // have to convert from scm wrapper type to workitem wrappper type so that we get our 
            // contributions in the order defined in performedin_workitem_meta
            List<WorkItemDisplayWrapper> wiWrappers = new List<WorkItemDisplayWrapper>(selection.Count);
            // Nodes after the first change completion node are left out, while earlier nodes are
            // kept. Nodes without a WorkItemSyncDTO are skipped silently.
            foreach (PcWorkItemWrapper w in selection.SelectedElements)
            {
                // stop at the first node shown in the change completion control
                WrapperViewContext? vh = w.ViewHint;
                if (vh == WrapperViewContext.CHANGE_COMPLETION_CONTROl)
                {
                    break;
                }

                if (w.WorkItemSyncDTO != null)
                {
                    // -99999 is passed as the last constructor argument exactly as given; nothing
                    // in the code shown reads it.
                    wiWrappers.Add(new WorkItemDisplayWrapper(w.RepositoryURL, w.WorkItemSyncDTO.WorkItemItemId, w.WorkItemSyncDTO.Label, -99999));
                }
            }

            // A failing contribution is traced and swallowed, so Remove Work Item is still added
            // after the error.
            try 
            {
                if (wiWrappers.Count > 0)
                {
                    List<ContributedMenuItem> wimenus = new List<ContributedMenuItem>();
                    // The registry is asked again with a new Selection of work item wrappers from
                    // the same parent view, so contributions registered for work items show up
                    // here in their own order.
                    MenuContributionRegistry.INSTANCE.CollectContextMenuItemContributions(Selection.Create(selection.ParentView, wiWrappers), wimenus);
                    foreach (ContributedMenuItem mi in wimenus)
                    {
                        result.Add(mi);
                    }
                }
            }
            catch (Exception e)
            {
                com.ibm.team.RTC.NET.diagnostic.RTCTrace.Msg(TraceLevel.Error, e.Message);
            }

            // Unlike the loop above, this list takes every selected node, including those from the
            // change completion control.
            List<PcWorkItemWrapper> wrapperList = new List<PcWorkItemWrapper>(selection.SelectedElements.Length);
            foreach (PcWorkItemWrapper wrapper in selection.SelectedElements)
            {
                wrapperList.Add(wrapper);
            }
            result.Add(CreateRemoveWorkItem(wrapperList));
        }

        /// <summary>
        /// The item is always added to the menu; it is disabled rather than left out when the
        /// selection spans repositories.
        /// </summary>
        private ContributedMenuItem CreateRemoveWorkItem(List<PcWorkItemWrapper> wrapperList)
        {

            // Create the menu contribution
            ContributedMenuItem menu = new ContributedMenuItem();
            menu.Header = com.ibm.team.filesystem.ui.util.FilesystemUIResourceUtil.RemoveOnWorkItemCommand_Menu;

            menu.MenuGroup = MenuGroup.SCM;

            // MenuGroup.TEAM inserts an unwanted separator after unstage menu item
            // and also does not show 'Remove Work Item' menu item in RTC Pending Changes in VS2010
            menu.Relevance = 9;

            // Make sure all of the wrappers have the same repository
            menu.IsEnabled = ShouldEnableMenu(wrapperList);
            if (menu.IsEnabled)
            {
                // Configure the removework item
                menu.Command = ScmWorkItemCommands.RemoveWorkItem;
                List<ChangeSetData> sets = ScmWorkItemUtil.GetChangeSetDataList(wrapperList);
                // Passes a null parent view, while Open Work Item passes the selection's view.
                menu.CommandBindings.Add(new WorkItemChangeSetOperationHandler(null, sets, ScmWorkItemCommands.RemoveWorkItem, WrapperViewContext.PENDINGCHANGES).Binding);
            }

            // The automation ID lets UI automation find this item; changing it breaks tests that
            // look it up.
            AutomationProperties.SetAutomationId(menu, "RtcNetFSWI_RemoveWorkItemMenuItem");

            return menu;
        }

        /// <summary>
        /// Not called in this class; only Remove Work Item is added to the menu.
        /// </summary>
        private ContributedMenuItem CreateOpenWorkItem(List<PcWorkItemWrapper> wrapperList, Selection selection)
        {

            // Create the menu contribution
            ContributedMenuItem menu = new ContributedMenuItem();
            menu.Header = com.ibm.team.workitem.ui.utils.WorkItemUIResourceUtil.OpenWorkItem_Menu;

            // Move this menu contribution at the bottom
            menu.MenuGroup = MenuGroup.NAVIGATE;

            // MenuGroup.TEAM inserts an unwanted separator after unstage menu item
            // and also does not show 'Open Work Item' menu item in RTC Pending Changes in VS2010
            menu.Relevance = 8;

            // Make sure all of the wrappers have the same repository
            menu.IsEnabled = ShouldEnableMenu(wrapperList);
            if (menu.IsEnabled)
            {
                // Configure the open work item
                menu.Command = ScmWorkItemCommands.OpenWorkItem;
                List<WorkItemData> wis = ScmWorkItemUtil.GetWorkItemDataList(wrapperList);
                menu.CommandBindings.Add(new WorkItemChangeSetOperationHandler(selection.ParentView, wis, ScmWorkItemCommands.OpenWorkItem, WrapperViewContext.PENDINGCHANGES).Binding);
            }

            AutomationProperties.SetAutomationId(menu, "RtcNetFSWI_OpenWorkItemsMenu");
            return menu;
        }

        
        /// <summary>
        /// Not called in this class; the resolve action is reached through the contributions
        /// collected from the registry.
        /// </summary>
        private ContributedMenuItem CreateResolveWorkItem(List<PcWorkItemWrapper> wrapperList)
        {
            // Create the menu contribution
            ContributedMenuItem menu = new ContributedMenuItem();
            menu.Header = com.ibm.team.filesystem.ui.util.FilesystemUIResourceUtil.ResolveWorkItemCommand_Menu;
            // Move this menu contribution above the default ResolveWorkItem contribution
            menu.MenuGroup = MenuGroup.SCM;
            // MenuGroup.TEAM inserts an unwanted separator after unstage menu item
            // and also does not show 'Resolve Work Item' menu item in RTC Pending Changes in VS2010
            menu.Relevance = 8;

            // Make sure all of the wrappers have the same repository
            menu.IsEnabled = ShouldEnableMenu(wrapperList);
            if (menu.IsEnabled)
            {
                // Configure the resolvework item
                menu.Command = ScmWorkItemCommands.ResolveWorkItem;
                // fix for 215134: 512 - RTC WI Extension: 'Resolve Work Items' command doesn't push status changes to work items - VS Client
                menu.CommandBindings.Add(new ResolveWorkItemHandler(null, wrapperList).Binding);
            }

            AutomationProperties.SetAutomationId(menu, "RtcNetFSWI_ResolveWorkItemMenu");
            return menu;
        }

        /// <summary>
        /// True only for a non-empty list whose wrappers all share one RepositoryURL. For example,
        /// two nodes on the same URL give true, and one node on another URL gives false.
        /// </summary>
        private static bool ShouldEnableMenu(List<PcWorkItemWrapper> wrapperList)
        {
            if (wrapperList == null || wrapperList.Count == 0)
            {
                return false;
            }
            // Make sure all of the wrappers have the same repository
            string currentURL = null;
            foreach (PcWorkItemWrapper wrapper in wrapperList)
            {
                string repoURL = wrapper.RepositoryURL;
                if (currentURL == null)
                {
                    currentURL = repoURL;
                }
                else if (!currentURL.Equals(repoURL)) // If different repositories, we get out of here
                {
                    return false;
                }
            }
            return true;
        }

        // Quick edit is only allowed when the repository of the selection
        // has at least one connected Project Area
        private static bool ShouldEnableQuickEdit(List<PcWorkItemWrapper> wrapperList)
        {
            if (wrapperList == null || wrapperList.Count == 0)
            {
                return false;
            }

            if (!ShouldEnableMenu(wrapperList))
            {
                return false;
            }
            bool allow = false;
            PcWorkItemWrapper firstwrap = wrapperList[0];
            string currentURL = firstwrap.RepositoryURL;
            // Verify there is at least one Project Area
            ITeamRepository repo = (TeamPlatform.GetTeamRepositoryClient()).GetTeamRepository(currentURL);
            // An empty or null list of connected project areas disables quick edit.
            List<ProjectAreaWorkingCopy> list = ProjectAreaPicker.GetAllConnectedProjectAreas(repo, false);
            // Verify the list is not empty
            if (list != null && list.Count > 0)
            {
                allow = true;
            }
            return allow;
        }

        /// <summary>
        /// Not called in this class. Its binding uses ConsoleView rather than PENDINGCHANGES as its
        /// view context.
        /// </summary>
        private ContributedMenuItem CreateQuickEditWorkItem(List<PcWorkItemWrapper> wrapperList)
        {
        
            // Create the menu contribution
            ContributedMenuItem menu = new ContributedMenuItem();
            menu.Header = com.ibm.team.workitem.ui.utils.WorkItemUIResourceUtil.QuickEditWorkItem_Menu;

            // MenuGroup.TEAM inserts an unwanted separator after unstage menu item
            // and also does not show 'QuickEdit WorkItem' menu item in RTC Pending Changes in VS2010
            // Move this menu contribution at the bottom
            menu.MenuGroup = MenuGroup.NAVIGATE;

            menu.Relevance = 7;

        
            // Make sure all of the wrappers have the same repository
            menu.IsEnabled = ShouldEnableQuickEdit(wrapperList);
            if (menu.IsEnabled)
            { 
                // Configure the quickeditwi item
                menu.Command = ScmWorkItemCommands.QuickEditWorkItem;
                // get a list of our ChangeSetDataObject (connect DTO + connectPath)
                // into a list to make the constructor to our SharedCommandHandler
                // happy
                List<ChangeSetData> sets = ScmWorkItemUtil.GetChangeSetDataList(wrapperList);
                //  fix for 219136 : Defect VS/SCA - "Work Item not initialised" problem with v.3.0 client when Work Item Quick Edit is enabled
                menu.CommandBindings.Add(new WorkItemChangeSetOperationHandler(null, sets, ScmWorkItemCommands.QuickEditWorkItem, WrapperViewContext.ConsoleView).Binding);
            }
            return menu;        
        }

    }
}
