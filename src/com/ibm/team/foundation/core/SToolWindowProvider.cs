using System.Runtime.InteropServices;

namespace com.ibm.team.foundation.core
{
    /// <summary>
    /// Identifies the service that implements IToolWindowProvider.
    /// </summary>
    [ComVisible(true)]
    public interface SToolWindowProvider
    {
    }
}
