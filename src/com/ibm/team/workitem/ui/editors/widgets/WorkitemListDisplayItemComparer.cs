/*
 * Orders display items ascending by numeric WorkItemID for the sort in AddToDataContext.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.workitem.ui.editors.widgets
{
    /// <summary>
    /// Compares and sorts RTC work items
    /// </summary>
    class WorkitemListDisplayItemComparer : IComparer<WorkitemListDisplayItem>
    {


        public int Compare(WorkitemListDisplayItem x, WorkitemListDisplayItem y)
        {
            // A null on either side compares as equal.
            if(x ==null || y== null)
            {
                return 0;
            }
            if (x.WorkItemID < y.WorkItemID)
            {
                return -1;
            }
            return 1;
        }
    }
}
