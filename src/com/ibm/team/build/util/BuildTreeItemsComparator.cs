/*
 * Orders build tree items by their SortAttribute strings, using culture-sensitive comparison. If
 * the comparison throws, for example on a null item, it writes a trace and treats the two items as
 * equal.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using com.ibm.team.build.data;
using com.ibm.team.RTC.NET.diagnostic;


namespace com.ibm.team.build.util
{
    class BuildTreeItemsComparator : IComparer<BuildTreeViewItem>
    {
        public int Compare(BuildTreeViewItem x, BuildTreeViewItem y)
        {

            try
            {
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
