using System.Collections.ObjectModel;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.rich.rest.dto;

namespace com.ibm.team.scm.ui.historyview.view
{
    /// <summary>
    /// What a history view shows: the history of a file, a component, a change set, the
    /// baselines of a component or the operations on a workspace. The view computes the entries
    /// off the UI thread and lists them in its columns.
    /// </summary>
    public interface IHistoryInput
    {
        /// <summary>
        /// Text describing the input, shown as the view's label and in the back menu.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// The merge graph of the entries, or null when the input has none.
        /// </summary>
        ScmItemHistory MergeHistory { get; }

        bool ShowDescriptionColumn { get; }

        bool ShowAddedByColumn { get; }

        bool ShowDateAddedColum { get; }

        /// <summary>
        /// The entries ComputeHistoryEntries filled in.
        /// </summary>
        ObservableCollection<HistoryViewItem> HistoryEntries { get; }

        /// <summary>
        /// Fetches the entries; runs off the UI thread.
        /// </summary>
        void ComputeHistoryEntries(IProgressMonitor monitor);

        /// <summary>
        /// Menu items the input adds to the view's context menu for the selection, or null.
        /// </summary>
        ContributedMenuItem[] GetContextMenuItems(HistoryView historyView, Selection selection);

        /// <summary>
        /// Whether the other input shows the same history, so a view showing it can be reused.
        /// </summary>
        bool IsEqual(IHistoryInput input);
    }
}
