/*
 * Lists the two kinds of compare editor input, one per aliased change-summary data entry type.
 */
namespace com.ibm.team.filesystem.changesummary.handler
{
    using ChangeSummaryItemEntry = data.ChangeSummaryItemEntry;
    using ChangeSummaryReviewEntry = data.ChangeSummaryReviewEntry;

    internal enum CompareEditorInputType
    {
        ChangeSummaryItemEntry,
        ChangeSummaryReviewEntry,
    }
}
