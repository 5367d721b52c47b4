using System;
using System.Windows;

namespace com.ibm.team.foundation.ui.dragdrop
{
    /// <summary>
    /// A WPF drag event together with the view it comes from, as passed on by the
    /// DragDropServiceUtil.
    /// </summary>
    public class RTCDragEventArgs : EventArgs
    {
        public RTCDragEventArgs(DragEventArgs dragEventArgs, DragObjectSourceView dragSourceSourceView)
        {
            DragEventArgs = dragEventArgs;
            DragSourceSourceView = dragSourceSourceView;
        }

        public DragEventArgs DragEventArgs { get; private set; }

        public DragObjectSourceView DragSourceSourceView { get; private set; }
    }
}
