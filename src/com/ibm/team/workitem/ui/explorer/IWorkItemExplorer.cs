using System.Collections.Generic;
using System.Windows;

namespace com.ibm.team.workitem.ui.explorer
{
    /// <summary>
    /// A view that lists work items (such as query results); the work item commands act on its
    /// selection.
    /// </summary>
    public interface IWorkItemExplorer
    {
        /// <summary>
        /// The work items selected in the view.
        /// </summary>
        List<WorkItemListViewItem> GetSelectedItems();

        /// <summary>
        /// The control of the view, to parent dialogs.
        /// </summary>
        DependencyObject WorkItemControl();
    }
}
