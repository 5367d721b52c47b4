using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell;

namespace com.ibm.team.foundation.core
{
    /// <summary>
    /// Gives the tool window that hosts the team artifacts, whose package opens the editors.
    /// Obtained as the service SToolWindowProvider.
    /// </summary>
    [ComVisible(true)]
    public interface IToolWindowProvider
    {
        ToolWindowPane GetToolWindow();
    }
}
