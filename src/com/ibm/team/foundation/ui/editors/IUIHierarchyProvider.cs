/*
 * COM-visible interface, under a fixed GUID, through which a caller obtains a fully constructed
 * Visual Studio IVsUIHierarchy.
 */
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell.Interop;

namespace com.ibm.team.foundation.ui.editors
{
    [Guid("60EDCF59-7B4B-4ebc-B34E-F218694B2402")]
    [ComVisible(true)]
    public interface IUIHierarchyProvider
    {
        /*
         * Returns a fully constructed UIHierarchy
         */
        IVsUIHierarchy GetUIHierarchy();
    }
}
