/*
 * Supplies the per-row merge graph drawing for a list of review entries. Initialize computes a
 * MergeInfo layout for each entry in list order and sizes the colour set by the widest row.
 * Convert then paints an entry's stored layout for its ListViewItem and column. One shared
 * instance is exposed through Instance and ProvideValue, so Initialize must be called on it before
 * bindings use it.
 */
using System;
using System.Collections;
using System.Globalization;
using com.ibm.team.filesystem.changesummary.data;
using com.ibm.team.scm.ui.merges;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace com.ibm.team.filesystem.changesummary.merges
{
    public class DependencyGraphConverter : MergeGraphConverter
    {
        public static DependencyGraphConverter Instance
        {
            get { return DependencyGraphConverter.instance; }
        }

        public DependencyGraphConverter()
        {
        }

        private static readonly DependencyGraphConverter instance = new DependencyGraphConverter();

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return instance;
        }

        public void Initialize(ChangeSummaryReviewEntry[] changeSummaryReviewEntries, Brush backgroundColor)
        {
            // Clearing first drops layouts left over from a previous list.
            mergeData.Clear();

            int maxLines = 0;
            ArrayList spawnmapping = new ArrayList();
            MergeInfo mergeInfo = null;
            // Order matters: the first entry starts the graph, and each later row is computed from
            // the previous row's MergeInfo, with spawnmapping carried across rows. The largest
            // spawnmapping count seen becomes totalLinesOfDescent; for counts 1, 3 and 2 that is
            // 3.
            foreach (ChangeSummaryReviewEntry entry in changeSummaryReviewEntries)
            {
                if (mergeInfo == null)
                {
                    mergeInfo = MergeInfo.ComputeFirstRow(spawnmapping, entry);
                }
                else
                {
                    mergeInfo = mergeInfo.ComputePredecessorRow(spawnmapping, spawnmapping, entry);
                }

                if (spawnmapping.Count > maxLines)
                {
                    maxLines = spawnmapping.Count;
                }

                mergeData[entry] = mergeInfo;
            }

            totalLinesOfDescent = maxLines;


            InitializeColorBox(totalLinesOfDescent, backgroundColor);
        }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            ChangeSummaryReviewEntry entry = values[0] as ChangeSummaryReviewEntry;
            // The binding must pass the entry, its ListViewItem and its GridViewColumn in that
            // order. Anything other than a review entry, or a target type other than object, gives
            // null.
            if (entry == null || targetType != typeof(object))
            {
                return null;
            }

            MergeInfo mergeInfo = (MergeInfo)mergeData[entry];
            ListViewItem lvi = values[1] as ListViewItem;
            GridViewColumn dpColumn = values[2] as GridViewColumn;

            return PaintCanvas(mergeInfo,lvi,dpColumn);
        }

    }
}
