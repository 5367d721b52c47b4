/*
 * Marks a WPF element that knows the tool window pane hosting it.
 */
using Microsoft.VisualStudio.Shell;

namespace com.ibm.team.foundation.ui.wpf
{
    public interface IEmbeddedWPFControl
    {
        ToolWindowPane ParentToolWindowPane { get; set; }
    }
}
