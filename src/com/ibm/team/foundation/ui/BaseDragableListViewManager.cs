using com.ibm.team.RTC.NET.diagnostic;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.foundation.ui {

    /// <summary>
    /// Lets the items of a ListView be dragged within the view itself: the drag carries the list
    /// (as data of type ListBox), so that the drop target reads the selected items from it.
    /// </summary>
    public class BaseDragableListViewManager : DragableListViewManager
    {
        public BaseDragableListViewManager(ListView listView) : base(listView, null) {
        }

        /// <summary>
        /// Starts a move of the list's selection; nothing is dragged when no item is under the mouse.
        /// </summary>
        protected override void DoDragDrop(ListBox listBox, Object itemSelected)
        {
            if (itemSelected == null) {
                return;
            }
            try {
                DragDrop.DoDragDrop(listBox, new DataObject(typeof(ListBox), listBox), DragDropEffects.Move);
            } catch (Exception e) {
                RTCTrace.Msg(TraceLevel.Warning, "Error responding to DragEvent :DoDragDrop " + e.Message);
            }
        }
    }
}
