/*
 * Declares one method that returns the selected tree items as a List.
 */
using System.Collections.Generic;

namespace com.ibm.team.filesystem.ui.portui
{
    public interface ISelectionProvider
    {
        List<PCTreeItem> GetSelectedItems();
    }
}
