using System;
using System.Collections.Generic;
using System.Windows;
using com.ibm.team.process.common;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.common.web;

namespace com.ibm.team.workitem.ui.utils
{
    /// <summary>
    /// Opens work items for the other components (plans, builds, source control) in the host's
    /// work item editor.
    /// </summary>
    public static class WorkItemsUIUtil
    {
        /// <summary>
        /// Opens the work items with the given numbers of the project area's repository. Texts
        /// that are not numbers are skipped.
        /// </summary>
        public static void ShowWorkItems(string title, List<string> workItemIds, ProjectAreaWorkingCopy projectArea)
        {
            List<int> ids = new List<int>();
            foreach (string workItemId in workItemIds)
            {
                int id;
                if (int.TryParse(workItemId, out id))
                {
                    ids.Add(id);
                }
            }
            WorkItemClientUIEnvironment.CurrentWorkItemEditorHelper.OpenWorkItemsInDefaultEditor(null, ids, projectArea.Parent);
        }

        /// <summary>
        /// Opens the work items with the given item ids; empty ids are skipped.
        /// </summary>
        public static void OpenWorkItems(DependencyObject parent, string[] workItemItemIds, ITeamRepository repository)
        {
            foreach (string itemId in workItemItemIds)
            {
                if (!String.IsNullOrEmpty(itemId))
                {
                    WorkItemClientUIEnvironment.CurrentWorkItemEditorHelper.OpenWorkItemInWebEditor(WorkItemWebUrl.GetViewWorkItemWebUrlFromItemID(itemId, repository));
                }
            }
        }

        /// <summary>
        /// Opens the work item with the given number.
        /// </summary>
        public static void OpenWorkItem(int workItemId, ITeamRepository repository)
        {
            WorkItemClientUIEnvironment.CurrentWorkItemEditorHelper.OpenWorkItemsInDefaultEditor(null, new List<int> { workItemId }, repository);
        }
    }
}
