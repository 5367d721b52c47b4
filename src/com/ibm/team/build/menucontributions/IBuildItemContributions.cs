/*
 * Contract for adding a context menu for a handle shown in a tree view.
 */
using System.Windows.Controls;

namespace com.ibm.team.build.menucontributions
{
    interface IBuildItemContributions
    {
        void AddContextMenu(ContextMenuEventArgs e, TreeView selectedTreeView, object handle);
    }
}
