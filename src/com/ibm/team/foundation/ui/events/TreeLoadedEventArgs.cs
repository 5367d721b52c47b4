/*
 * Event data carrying the TreeItems that a tree has finished loading.
 */
using System;
namespace com.ibm.team.foundation.ui.events
{
    public class TreeLoadedEventArgs : EventArgs
    {
        public readonly TreeItems items;

        public TreeLoadedEventArgs(TreeItems items)
        {
            this.items = items;
        }
    }
}
