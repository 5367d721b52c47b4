/*
 * Selects the history-view row that matches a clicked annotation marker. When a marker is clicked,
 * HandleCallBack gets the history view from the shared provider. ShouldHandle then checks that the
 * view shows the list page for change sets of the same file item as this annotation. If so, the
 * first row whose change set item ID equals the marker's element ID is selected and scrolled into
 * view. If no row matches, the selection is cleared.
 */
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.foundation.ui.annotation;
using com.ibm.team.scm.ui.historyview;
using com.ibm.team.scm.ui.historyview.view;
using com.ibm.team.scm.ui.historyview.view.inputs;
using System.Collections.Generic;

namespace com.ibm.team.scm.ui.annotations
{
    class HistoryItemHighlighter : IMarkerClickCallbackHandler
    {
        private FileItemWrapper annotationInput;
        /// <summary>
        /// Taken from the provider singleton when the object is built, not on each click.
        /// </summary>
        private IHistoryViewPackage historyViewPackage = JazzSccProvider.Instance;

        public HistoryItemHighlighter(FileItemWrapper wrapper)
        {
            annotationInput = wrapper;
        }

        /// <summary>
        /// Does nothing without an annotation input or a marker, and likewise when the view fails
        /// the checks in ShouldHandle.
        /// </summary>
        public void HandleCallBack(IMarkerElement source)
        {
            if (annotationInput == null)
            {
                return;
            }
            if (source != null)
            {
                HistoryView historyView = historyViewPackage.GetHistoryView();
                if (ShouldHandle(historyView))
                {
                    List<HistoryViewItem> items = historyView.GetAllItems();
                    bool found = false;
                    foreach (HistoryViewItem item in items)
                    {
                        if (source.GetElementId().Equals(item.MergeEntry.ChangeSetItemId))
                        {
                            found = true;
                            historyView.SelectSingleRow(item);
                            historyView.BringSelectionIntoView();
                            // Only the first matching row is selected.
                            break;
                        }
                    }
                    // Clearing the selection keeps a row from an earlier click from staying
                    // highlighted when this change set has no row.
                    if (!found)
                    {
                        historyView.ClearSelection();
                    }
                }
            }
        }

        private bool ShouldHandle(HistoryView historyView)
        {
            if (historyView == null)
            {
                return false;
            }
            // Other pages of the view are ignored.
            if (!historyView.GetActiveViewPageId().Equals("com.ibm.team.scm.ui.historyview.list"))
            {
                return false;
            }
            IHistoryInput input = historyView.GetCurrentInput();
            if (input is ChangeSetsFromFile)
            {
                ChangeSetResultInput fileInput = input as ChangeSetsFromFile;
                // The input must carry a file wrapper. Inputs built on any other wrapper type are
                // ignored.
                if (fileInput.Wrapper == null || !(fileInput.Wrapper is FileItemWrapper))
                {
                    return false;
                }
                return AreEqual(annotationInput, fileInput.Wrapper as FileItemWrapper);
            }
            return false;
        }

        /// <summary>
        /// Items count as the same file when both are non-null and their FileItemId values are
        /// equal.
        /// </summary>
        private bool AreEqual(FileItemWrapper file1, FileItemWrapper file2)
        {
            return file1 != null && file2 != null && file1.FileItemId.Equals(file2.FileItemId);
        }
    }
}
