/*
 * Event data that carries a Windows Forms context menu, set once at construction, which
 * subscribers can add items to.
 */
using System;
using System.Windows.Forms;

namespace com.ibm.team.workitem.ui.events
{
    public class WebUiEditorMenuContributionEventArgs : EventArgs
    {
        public ContextMenuStrip ContextMenu { get; private set; }

        public WebUiEditorMenuContributionEventArgs(ContextMenuStrip contextMenu)
        {
            this.ContextMenu = contextMenu;
        }
    }
}
