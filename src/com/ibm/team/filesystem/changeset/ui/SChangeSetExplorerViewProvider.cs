using System.Runtime.InteropServices;

namespace com.ibm.team.filesystem.changeset.ui
{
    /// <summary>
    /// Service identity under which the package registers the IChangeSetExplorerViewProvider, for
    /// Package.GetGlobalService(typeof(SChangeSetExplorerViewProvider)).
    /// </summary>
    [Guid("ef52824d-2b0f-4222-89bf-5b606c78433a")]
    [ComVisible(true)]
    public interface SChangeSetExplorerViewProvider
    {
    }
}
