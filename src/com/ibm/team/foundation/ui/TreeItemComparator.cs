using System;
using System.Collections.Generic;

namespace com.ibm.team.foundation.ui
{
    /// <summary>
    /// Orders tree items for display: first by GroupOrder, so that items put in a lower group come
    /// first, then by SortAttribute (the name unless set otherwise), compared in the current
    /// culture.
    /// </summary>
    public class TreeItemComparator : IComparer<TreeItem>
    {
        public int Compare(TreeItem x, TreeItem y)
        {
            if (ReferenceEquals(x, y))
            {
                return 0;
            }
            if (x == null)
            {
                return -1;
            }
            if (y == null)
            {
                return 1;
            }
            int result = string.CompareOrdinal(x.GroupOrder ?? string.Empty, y.GroupOrder ?? string.Empty);
            if (result != 0)
            {
                return result;
            }
            return string.Compare(x.SortAttribute, y.SortAttribute, StringComparison.CurrentCulture);
        }
    }
}
