using System.Runtime.InteropServices;

namespace com.ibm.team.filesystem.ui.sandboxexplorer
{
    /// <summary>
    /// Service identity under which the package registers the ISandboxToolWindowProvider, for
    /// Package.GetGlobalService(typeof(SSandboxToolWindowProvider)).
    /// </summary>
    [Guid("f265a9bf-025f-40b6-bebb-75eb25aa4c4a")]
    [ComVisible(true)]
    public interface SSandboxToolWindowProvider
    {
    }
}
