using System.Runtime.InteropServices;

namespace com.ibm.team.filesystem.changesummary.ui
{
    /// <summary>
    /// Service identity under which the package registers the IChangeSummaryViewProvider, for
    /// Package.GetGlobalService(typeof(SChangeSummaryToolWindowProvider)).
    /// </summary>
    [Guid("57a96dda-87ac-493f-8711-b760668fa616")]
    [ComVisible(true)]
    public interface SChangeSummaryToolWindowProvider
    {
    }
}
