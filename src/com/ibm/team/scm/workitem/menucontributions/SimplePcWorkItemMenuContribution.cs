/*
 * Builds Remove Work Item and Open Work Item context-menu items for work items listed in the
 * pending-changes page. CreateMenuItems collects the selected PcWorkItemWrappers. Both items share
 * ShouldEnableMenu, which enables them only when the selection is non-empty and comes from one
 * repository. An enabled item converts the wrappers through ScmWorkItemUtil, into change-set data
 * for removal or work-item data for opening, and binds a WorkItemChangeSetOperationHandler with
 * the SCM view context.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.workitem.commands;
using com.ibm.team.scm.workitem.handlers;
using com.ibm.team.scm.workitem.operations;
using com.ibm.team.scm.workitem.util;
using com.ibm.team.workitem.ui.utils;
using System.Windows.Controls;
using System.Windows.Automation;
using System.Windows;

namespace com.ibm.team.scm.workitem.menucontributions
{
    /// <summary>
    /// This contribution will create Work Item menus in the Pending Changes page.
    /// 
    /// Menu : When WI is selected,create a Contribution Menu to show "Open/Remove WI..."
    /// </summary>
    public class SimplePcWorkItemMenuContribution : MenuContribution
    {
        #region MenuContributions
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            if (selection.AreAllOfType(typeof(PcWorkItemWrapper)))
            {
                List<PcWorkItemWrapper> parents = new List<PcWorkItemWrapper>(selection.SelectedElements.Length);
                for (int i = 0; i < selection.SelectedElements.Length; i++)
                {
                    // The as cast relies on the type check above, so each element added here is a
                    // PcWorkItemWrapper.
                    parents.Add(selection.SelectedElements[i] as PcWorkItemWrapper);
                }

                // The remove item is always added; when the selection spans repositories it is
                // shown disabled instead of being left out.
                result.Add(CreateRemoveWorkItem(parents));

                // Open is left out when there is no parent view, because its handler is given that
                // view; the remove handler is given no view.
                if (selection.ParentView != null)
                {
                    result.Add(CreateOpenWorkItem(parents, selection));
                }
            }
        }

        #region Remove Work Item
        private ContributedMenuItem CreateRemoveWorkItem(List<PcWorkItemWrapper> wrapperList)
        {
            ContributedMenuItem item = new ContributedMenuItem();
            item.Header = FilesystemUIResourceUtil.RemoveOnWorkItemCommand_Menu;
            item.MenuGroup = MenuGroup.REPO_WORKSPACE_PENDING_CHANGES;
            item.Relevance = 9;

            item.IsEnabled = ShouldEnableMenu(wrapperList);
            // A disabled item gets no command and no binding at all.
            if (item.IsEnabled)
            {
                item.Command = ScmWorkItemCommands.RemoveWorkItem;
                List<ChangeSetData> changeSetDataList = ScmWorkItemUtil.GetChangeSetDataList(wrapperList);

                CommandHandler removeWorkItemHandler = new WorkItemChangeSetOperationHandler(null, changeSetDataList, ScmWorkItemCommands.RemoveWorkItem, WrapperViewContext.SCM_VIEW);
                item.CommandBindings.Add(removeWorkItemHandler.Binding);
            }

            AutomationProperties.SetAutomationId(item, "RtcNetFSWI_RemoveWorkItemMenuItem");

            return item;
        }
        #endregion Remove Work Item

        private ContributedMenuItem CreateOpenWorkItem(List<PcWorkItemWrapper> wrapperList, Selection selection)
        {
            ContributedMenuItem item = new ContributedMenuItem();
            item.Header = WorkItemUIResourceUtil.OpenWorkItem_Menu;
            item.MenuGroup = MenuGroup.LOCATION_OPEN;
            item.Relevance = 8;

            // Uses the same rule as the remove item, so both items are enabled or disabled
            // together.
            item.IsEnabled = ShouldEnableMenu(wrapperList);
            if (item.IsEnabled)
            {
                item.Command = ScmWorkItemCommands.OpenWorkItem;
                List<WorkItemData> workItemDataList = ScmWorkItemUtil.GetWorkItemDataList(wrapperList);

                CommandHandler openWorkItemHandler = new WorkItemChangeSetOperationHandler(selection.ParentView, workItemDataList, ScmWorkItemCommands.OpenWorkItem, WrapperViewContext.SCM_VIEW);
                item.CommandBindings.Add(openWorkItemHandler.Binding);
            }
            return item;
        }

        /// <summary>
        /// Compares each wrapper's RepositoryURL with the first non-null one found. For URLs A, A,
        /// B, the third fails and the menu is disabled. A null URL before any non-null one is
        /// passed over, but a null after one fails the Equals test. An empty or null list disables
        /// the menu.
        /// </summary>
        private static bool ShouldEnableMenu(List<PcWorkItemWrapper> wrapperList)
        {
            if (wrapperList == null || wrapperList.Count == 0)
                return false;

            string repositoryURL = null;

            foreach (PcWorkItemWrapper wrapper in wrapperList)
            {
                string currentRepositoryURL = wrapper.RepositoryURL;

                if (repositoryURL == null)
                {
                    repositoryURL = currentRepositoryURL;
                    continue;
                }

                if (!repositoryURL.Equals(currentRepositoryURL))
                {
                    // All selected work items must come from the same repository.
                    return false;
                }
            }

            return true;
        }
        #endregion MenuContributions
    }
}
