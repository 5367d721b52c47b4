/*
 * Declares three ways to hand work items to an editor: a single item by its history wrapper, a
 * list of numeric ids within a given repository, or a location opened in the web editor.
 */
using System.Collections.Generic;
using System.Windows;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.common.web.location;
using com.ibm.team.workitem.ui.wrappers;

namespace com.ibm.team.workitem.ui
{
    /// <summary>
    /// Opens work items in the host's work item editor.
    /// </summary>
    public interface IWorkItemEditorHelper
    {
        void OpenWorkItemInDefaultEditor(DependencyObject parent, WorkItemHistoryWrapper wrapper);

        void OpenWorkItemInWebEditor(Location location);

        /// <summary>
        /// Unlike the single-item call, the items arrive as bare numeric ids, so the repository
        /// they belong to has to come along with them.
        /// </summary>
        void OpenWorkItemsInDefaultEditor(DependencyObject parentControl, List<int> workItemIdList, ITeamRepository repository);
    }
}
