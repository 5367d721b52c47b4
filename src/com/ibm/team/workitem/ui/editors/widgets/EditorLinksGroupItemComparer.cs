/*
 * Orders link group items by name, putting items with a null or empty name before named ones and
 * comparing the other names with culture-sensitive String.Compare.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.workitem.ui.editors.data;

namespace com.ibm.team.workitem.ui.editors.widgets
{
   class EditorLinksGroupItemComparer : IComparer<EditorLinksGroupItem>
   {
        public int Compare(EditorLinksGroupItem x,
                           EditorLinksGroupItem y)
        {
            // A null item on either side is treated as equal to anything.
            if ((x == null) || (y == null))
            {
                return 0;
            }

            if (String.IsNullOrEmpty(x.Name))
            {
                return String.IsNullOrEmpty(y.Name) ? 0 : -1;
            }

            if (String.IsNullOrEmpty(y.Name))
            {
                return 1;
            }

            return String.Compare(x.Name, y.Name);
        }
    }
}
