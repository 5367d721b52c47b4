/*
 * Declares a COM-visible interface whose implementers supply the Visual Studio tool window panes
 * that show web UI.
 */
using System;
using Microsoft.VisualStudio;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell;

namespace com.ibm.team.process.ui.web
{
    [Guid("1866692A-C40D-4043-922E-BE25964DC334")]
    [ComVisible(true)]
    public interface IVisualStudioWebUIProvider : IWebClientUIProvider
    {
        ToolWindowPane[] GetWebUIToolWindows();
    }
}
