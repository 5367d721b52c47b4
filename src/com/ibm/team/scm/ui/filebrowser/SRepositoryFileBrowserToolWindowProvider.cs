using System.Runtime.InteropServices;

namespace com.ibm.team.scm.ui.filebrowser
{
    /// <summary>
    /// Service identity under which the package registers the IRepositoryFileBrowserToolWindowProvider, for
    /// Package.GetGlobalService(typeof(SRepositoryFileBrowserToolWindowProvider)).
    /// </summary>
    [Guid("bf68ffd4-65e5-416b-ad2a-e5655258ad59")]
    [ComVisible(true)]
    public interface SRepositoryFileBrowserToolWindowProvider
    {
    }
}
