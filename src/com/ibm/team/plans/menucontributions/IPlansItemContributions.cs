using System;
using System.Windows.Controls;

namespace com.ibm.team.plans.menucontributions
{
    /// <summary>
    /// Adds menus for plans tree items
    /// </summary>
    interface IPlansItemContributions
    {
        /// <summary>
        /// Adds any context menus by creating MenuItems and adding them to the passed in TreeView.ContextMenu
        /// </summary>
        /// <param name="e"></param>
        /// <param name="selectedTreeView"></param>
        /// <param name="handle">the tree item.  an ItemHandle or PlanWrapper</param>
        void AddContextMenu(ContextMenuEventArgs e, TreeView selectedTreeView, Object handle);
    }
}
