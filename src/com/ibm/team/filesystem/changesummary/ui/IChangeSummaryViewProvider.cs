/*
 * Declares a contract for getting the change summary tool window and the change summary view
 * separately.
 */
namespace com.ibm.team.filesystem.changesummary.ui
{
    using com.ibm.team.filesystem.changesummary.view;

    public interface IChangeSummaryViewProvider
    {
        ChangeSummaryViewToolWindow GetChangeSummaryToolWindow();
        ChangeSummaryView GetChangeSummaryView();
    }
}
