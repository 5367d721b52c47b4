using System.Runtime.InteropServices;

namespace com.ibm.team.foundation.ui.editors
{
    /// <summary>
    /// Identifies the service that implements IUIHierarchyProvider.
    /// </summary>
    [ComVisible(true)]
    public interface SUIHierarchyProvider
    {
    }
}
