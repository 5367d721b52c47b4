/*
 * Draws the merge-graph column of a history list. Initialize must run with a history before
 * Convert. It walks the entries in order and builds one MergeInfo row per entry through
 * ComputeFirstRow and then ComputePredecessorRow, recording any conflict points. It stores each
 * row in mergeData under its entry and keeps the largest lines-of-descent count. Convert looks up
 * an entry's row and paints it with the base class. HistoryMergeGraphEntry supplies each entry's
 * after and before states.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

using com.ibm.team.scm.common;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.merges;

namespace com.ibm.team.scm.ui.historyview.merges {
    internal class HistoryConverter : MergeGraphConverter {

        /// <summary>
        /// Instance and ProvideValue both return this single object, so markup and the caller of
        /// Initialize share one mergeData. Only one history can be loaded at a time.
        /// </summary>
        private static readonly HistoryConverter instance = new HistoryConverter();

        public static HistoryConverter Instance {
            get {
                return instance;
            }
        }

        public override object ProvideValue(IServiceProvider serviceProvider) {
            return instance;
        }

        public void Initialize(ScmItemHistory history, Brush backgroundColor) {
            // Clearing first stops rows from a previously loaded history from surviving into the
            // new one.
            mergeData.Clear();
            int maxLinesOfDescent = 0;
            bool conflictPointFound = false;

            // lodList is carried from each row to the next. Both MergeInfo calls read it and are
            // given it.
            ArrayList lodList = new ArrayList();
            global::com.ibm.team.scm.ui.merges.MergeInfo predecessorDictionaryInfo = null;

            if (history.HistoryEntries != null) {
                foreach (ScmHistoryEntry historyData in history.HistoryEntries) {
                    HistoryMergeGraphEntry iMergeData = new HistoryMergeGraphEntry(historyData);

                    // The first entry starts the graph. Each later entry is chained from the
                    // MergeInfo of the entry before it.
                    if (predecessorDictionaryInfo == null) {
                        predecessorDictionaryInfo = global::com.ibm.team.scm.ui.merges.MergeInfo.ComputeFirstRow(lodList, iMergeData);
                    } else {
                        predecessorDictionaryInfo = predecessorDictionaryInfo.ComputePredecessorRow(lodList, lodList, iMergeData);
                    }

                    // Only ScmHistoryEntry2 entries can mark a conflict point. Plain entries
                    // always count as no conflict.
                    bool isConflictPoint = historyData is ScmHistoryEntry2 && ((ScmHistoryEntry2)historyData).ConflictPoint;
                    predecessorDictionaryInfo.setConflictPoint(isConflictPoint);
                    // The flag becomes true if any entry is a conflict point, and
                    // InitializeColorBox receives it.
                    conflictPointFound |= isConflictPoint;
                    // The size of this list indicates how many lines of descent we need
                    if (lodList.Count > maxLinesOfDescent) {
                        // For example, if lodList holds 1, then 3, then 2 lines after successive
                        // entries, the maximum ends at 3.
                        maxLinesOfDescent = lodList.Count;
                    }
                    mergeData[historyData] = predecessorDictionaryInfo;
                }
            }
            // When HistoryEntries is null this stays 0, and Convert then returns null for every
            // entry.
            totalLinesOfDescent = maxLinesOfDescent;
            InitializeColorBox(totalLinesOfDescent, conflictPointFound, backgroundColor);
        }

        #region IMultiValueConverter Members

        /// <summary>
        /// The values are expected in order: the history entry, its ListViewItem, then the
        /// GridViewColumn. targetType must be exactly Object, or nothing is painted.
        /// </summary>
        public override object Convert(Object[] values, Type targetType, Object parameter, CultureInfo culture) {
            ScmHistoryEntry entry = values[0] as ScmHistoryEntry;
            if (entry == null || targetType != typeof(Object)) {
                return null;
            }

            if (totalLinesOfDescent < 1) {
                return null;
            }

            global::com.ibm.team.scm.ui.merges.MergeInfo dictionaryInfo = (global::com.ibm.team.scm.ui.merges.MergeInfo)mergeData[entry];
            ListViewItem item = values[1] as ListViewItem;
            GridViewColumn column = values[2] as GridViewColumn;
            return PaintCanvas(dictionaryInfo, item, column);
        }

        #endregion
    }

    /// <summary>
    /// Adapts an ScmHistoryEntry to IMergeStates so that MergeInfo can link entries by state ids.
    /// </summary>
    internal class HistoryMergeGraphEntry : IMergeStates {
        readonly private ScmHistoryEntry historyEntry;
        public HistoryMergeGraphEntry(ScmHistoryEntry historyEntry) {
            this.historyEntry = historyEntry;
        }

        /// <summary>
        /// An ScmHistoryEntry2 supplies its AfterStateId. Other entries fall back to
        /// ChangeSetItemId, and a null entry gives null.
        /// </summary>
        public string GetAfterState() {
            if (historyEntry is ScmHistoryEntry2) {
                ScmHistoryEntry2 historyEntry = this.historyEntry as ScmHistoryEntry2;
                if (historyEntry == null) {
                    return null;
                }
                return historyEntry.AfterStateId;
            } else {
                if (historyEntry == null) {
                    return null;
                }
                return historyEntry.ChangeSetItemId;
            }
        }

        /// <summary>
        /// For ScmHistoryEntry2 the non-empty merge state ids come first and BeforeStateId comes
        /// last. For example, MergeStateIds ["a", "", null, "b"] with BeforeStateId "c" give ["a",
        /// "b", "c"]. Other entries return PredecessorChangeSetIds as they are.
        /// </summary>
        public string[] GetBeforeStates() {
            if (historyEntry is ScmHistoryEntry2) {
                ScmHistoryEntry2 historyEntry = this.historyEntry as ScmHistoryEntry2;
                System.Collections.Generic.List<string> beforeStateList = new System.Collections.Generic.List<string>();
                if (historyEntry.MergeStateIds != null) {
                    foreach (string id in historyEntry.MergeStateIds) {
                        if (id != null && id.Length > 0) {
                            beforeStateList.Add(id);
                        }
                    }
                }
                if (historyEntry.BeforeStateId != null) {
                    beforeStateList.Add(historyEntry.BeforeStateId);
                }
                return beforeStateList.ToArray();
            } else {
                if (historyEntry == null) {
                    return null;
                }
                return historyEntry.PredecessorChangeSetIds;
            }
        }
    }
}
