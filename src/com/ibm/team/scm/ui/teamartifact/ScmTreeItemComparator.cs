/*
 * Orders ScmTreeItems by SortAttribute, which InsertBySortAttribute presumably relies on when
 * placing nodes.
 */
using System.Collections.Generic;
using System.Diagnostics;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.ui.util;

namespace com.ibm.team.scm.ui.teamartifact
{
    public class ScmTreeItemComparator : IComparer<ScmTreeItem>
    {

        #region IComparer<ScmTreeItem> Members

        public int Compare(ScmTreeItem x, ScmTreeItem y)
        {
            try
            {
                // Uses culture-sensitive comparison; any exception, such as a null item, is traced
                // as a warning and the pair is treated as equal.
                return string.Compare(x.SortAttribute, y.SortAttribute);
            }
            catch (System.Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, e);
                return 0;
            }
        }

        #endregion
    }
}
