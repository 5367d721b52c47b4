using System.Runtime.InteropServices;

namespace com.ibm.team.process.ui.web
{
    /// <summary>
    /// Identifies the service that implements IVisualStudioWebUIProvider.
    /// </summary>
    [ComVisible(true)]
    public interface SWebUIProvider
    {
    }
}
