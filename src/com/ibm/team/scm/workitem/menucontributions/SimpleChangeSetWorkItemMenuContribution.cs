/*
 * Builds the work-item menu items for selected change sets: Associate Work Item, Remove Work Item
 * and Open Work Items. CreateMenuItems walks the selection once. It turns each change set into a
 * ChangeSetData and each work item linked to it into a WorkItemData, and it also picks up a view
 * context from the wrappers' view hints. The change-set list drives the associate and remove
 * items, whose handlers get no view. The work-item list drives the open item, whose handler gets
 * the parent view. All three items sit in the same menu group, with relevances 9, 8 and 7.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.workitem.commands;
using com.ibm.team.scm.workitem.handlers;
using com.ibm.team.scm.workitem.operations;
using com.ibm.team.workitem.ui.utils;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.handlers;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Automation;

namespace com.ibm.team.scm.workitem.menucontributions
{
    /// <summary>
    /// This contribution will create menus on the Changeset.
    /// 
    /// Menu   :  Associate Work Item ...
    ///           Remove Work Item ...
    ///           
    ///           Open Work Items ...
    /// </summary>
    public class SimpleChangeSetWorkItemMenuContribution : MenuContribution
    {
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            if (selection.Count > 0 && selection.AreAllOfType(typeof(ChangeSetWrapper)))
            {
                List<ChangeSetData> changeSetDataList = new List<ChangeSetData>();
                List<WorkItemData> workItemDataList = new List<WorkItemData>();
                // Stays NONE unless some selected wrapper carries a view hint. When several
                // wrappers do, the last one in selection order wins, so a single context is used
                // for the whole selection.
                WrapperViewContext viewContext = WrapperViewContext.NONE;

                // OpenWorkItem feature uses context hint
                // (a) Event Navigator
                // (b) Repository Explorer
                // (c) Baseline Set Editor
                // (d) Changeset comparison (which is accessed via (a), (b) or (c))
                // Work Item will be opened in Editor tab, if context hint is Event Navigator or Repositor Explorer
                // Otherwise (Baseline Set Editor or Changeset Comparison), Work Item will be opened in Browser tab.

                foreach (ChangeSetWrapper changeSetWrapper in selection.SelectedElements)
                {
                    if (changeSetWrapper.ViewHint != null)
                    {
                        viewContext = (WrapperViewContext)changeSetWrapper.ViewHint;
                    }
                    // Each selected change set yields one ChangeSetData, which carries its linked
                    // work items along.
                    changeSetDataList.Add(new ChangeSetData(changeSetWrapper.RepositoryURL, changeSetWrapper.WorkspaceId, changeSetWrapper.ChangeSetId, changeSetWrapper.WorkItems));
                    // Work items are not merged across change sets: if two selected change sets
                    // link the same work item, it appears twice in the list. A change set with no
                    // work items adds nothing here.
                    foreach (WorkItemDataInChangeset workItemDataInChangeset in changeSetWrapper.WorkItems)
                    {
                        if (!string.IsNullOrEmpty(workItemDataInChangeset.Location))
                        {
                            // Location is generally never used as scm backend gives valid id, item id and summary.
                            // But it is available in work item data in changeset, so maintaining it.
                            workItemDataList.Add(new WorkItemData(changeSetWrapper.RepositoryURL, workItemDataInChangeset.Location));
                        }
                        else
                        {
                            // Without a location, the work item is identified by its id, item id
                            // and summary as stored in the change set.
                            workItemDataList.Add(new WorkItemData(changeSetWrapper.RepositoryURL, workItemDataInChangeset.Id, workItemDataInChangeset.WorkItemItemId, workItemDataInChangeset.Summary));
                        }
                    }
                }

                if (changeSetDataList.Count != 0)
                {
                    // The associate and remove items appear whenever at least one change set is
                    // selected, whether or not it already has work items.
                    result.Add(GetAssociateWorkItemMenuItem(changeSetDataList, viewContext));
                    result.Add(GetRemoveWorkItemMenuItem(changeSetDataList, viewContext));
                }
                if (workItemDataList.Count != 0)
                {
                    // Open needs a parent view to hand to its handler, and it is withheld in the
                    // component baseline-set table view. For example, two change sets with three
                    // linked work items between them give three entries here and one Open item.
                    if (selection.ParentView != null && viewContext != WrapperViewContext.COMPONENT_BASELINESET_TABLEVIEW)
                    {
                        result.Add(GetOpenWorkItemMenuItem(workItemDataList, viewContext, selection.ParentView));
                    }
                }
            }
        }

        /// <summary>
        /// Has no conditions and returns true, so the associate and remove items are always enabled
        /// and always bound to their command.
        /// </summary>
        private static bool ShouldEnableMenu()
        {
            return true;
        }

        private ContributedMenuItem GetOpenWorkItemMenuItem(List<WorkItemData> workItemDataList, WrapperViewContext viewHint, DependencyObject view)
        {
            ContributedMenuItem item = new ContributedMenuItem();
            item.Header = WorkItemUIResourceUtil.OpenWorkItems_Menu;
            item.MenuGroup = MenuGroup.REPO_CSET_WI_ASSOCIATION;
            item.Relevance = 7;

            item.Command = ScmWorkItemCommands.OpenWorkItems;
            // Unlike associate and remove, this handler is given the view as well as the view
            // hint, and it is bound without any enabled check.
            WorkItemChangeSetOperationHandler openWorkItemsHandler = new WorkItemChangeSetOperationHandler(view, workItemDataList, ScmWorkItemCommands.OpenWorkItems, viewHint);
            item.CommandBindings.Add(openWorkItemsHandler.Binding);
            return item;
        }

        private ContributedMenuItem GetAssociateWorkItemMenuItem(List<ChangeSetData> changeSetDataList, WrapperViewContext viewContext)
        {
            ContributedMenuItem item = new ContributedMenuItem();
            item.Header = FilesystemUIResourceUtil.AssociateWorkItem_Menu;
            item.MenuGroup = MenuGroup.REPO_CSET_WI_ASSOCIATION;
            item.Relevance = 9;

            item.IsEnabled = SimpleChangeSetWorkItemMenuContribution.ShouldEnableMenu();
            if (item.IsEnabled)
            {
                item.Command = ScmWorkItemCommands.AssociateWorkItem;
                CommandHandler associateWorkItemHandler = new WorkItemChangeSetOperationHandler(null, changeSetDataList, ScmWorkItemCommands.AssociateWorkItem, viewContext);
                item.CommandBindings.Add(associateWorkItemHandler.Binding);
            }
            // Gives UI automation clients a fixed id to find this item by.
            AutomationProperties.SetAutomationId(item, "RtcNetCSWI_AssociateWorkItemMenu");
            return item;
        }

        private ContributedMenuItem GetRemoveWorkItemMenuItem(List<ChangeSetData> changeSetDataList, WrapperViewContext viewContext)
        {
            ContributedMenuItem item = new ContributedMenuItem();
            item.Header = FilesystemUIResourceUtil.RemoveWorkItem_Menu;
            item.MenuGroup = MenuGroup.REPO_CSET_WI_ASSOCIATION;
            item.Relevance = 8;

            item.IsEnabled = SimpleChangeSetWorkItemMenuContribution.ShouldEnableMenu();
            if (item.IsEnabled)
            {
                item.Command = ScmWorkItemCommands.RemoveWorkItem;
                CommandHandler removeWorkItemHandler = new WorkItemChangeSetOperationHandler(null, changeSetDataList, ScmWorkItemCommands.RemoveWorkItem, viewContext);
                item.CommandBindings.Add(removeWorkItemHandler.Binding);
            }
            // Fixed automation id, like the one on the associate item.
            AutomationProperties.SetAutomationId(item, "RtcNetCSWI_RemoveWorkItemMenuItem");
            return item;
        }
    }
}
