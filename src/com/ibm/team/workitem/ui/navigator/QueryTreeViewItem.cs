/*
 * A work item tree node for a query: it hands the QueryDTO to the base constructor and keeps an
 * IsEdited flag that starts false.
 */
using com.ibm.team.foundation.ui;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository.service;
using com.ibm.team.workitem.query.rest.dto;

namespace com.ibm.team.workitem.ui.navigator
{
    public class QueryTreeViewItem : WorkItemTreeViewItem
    {
        public bool IsEdited { get; set; }

        public QueryTreeViewItem(string name, WorkItemTreeItemType type, TreeItem parent, QueryDTO query)
            : base(name, type, parent, query)
        {
            IsEdited = false;
        }
    }
}
