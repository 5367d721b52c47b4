using System.Runtime.InteropServices;

namespace com.ibm.team.process.ui
{
    /// <summary>
    /// Identifies the service that implements ITeamArtifactUIProvider.
    /// </summary>
    [ComVisible(true)]
    public interface STeamArtifactUIProvider
    {
    }
}
