using System;
using com.ibm.team.RTC.NET.diagnostic;
using System.Collections.Generic;
using System.Diagnostics;
using com.ibm.team.plans.data;

namespace com.ibm.team.plans.util
{
    /// <summary>
    /// Orders items by SortAttribute, using culture-sensitive string comparison.
    /// </summary>
    class PlansTreeItemsComparator : IComparer<PlansTreeViewItem>
    {
        /// <summary>
        /// Compares 2 PlansTreeViewItem objects
        /// </summary>
        /// <param name="x">First item to be compared</param>
        /// <param name="y">Second item to be compared</param>
        /// <returns>Number representing if the first item is greater than, less than, or equal to the other item</returns>
        public int Compare(PlansTreeViewItem x, PlansTreeViewItem y)
        {
            try
            {
                // Sort attributes carry a group prefix, so they also order items of different types.
                return String.Compare(x.SortAttribute, y.SortAttribute);
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, e);
                return 0;
            }
        }
    }
}
