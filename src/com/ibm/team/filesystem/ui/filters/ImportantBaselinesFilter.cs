/*
 * Hides empty baselines through the filesystem client rather than by comparing tree items. When
 * the predefined base filter gains or loses its all-baselines bit, the new setting is sent to
 * FilesystemClient.DefaultInstance as a background operation. A per-instance flag remembers what
 * was last sent, so the client is called only when the state changes.
 */
using System;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.ui.uiutil;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;

namespace com.ibm.team.filesystem.ui.filters
{
    class ImportantBaselinesFilter : IPCFilterInterface
    {
        /// <summary>
        /// Mirrors the value last passed to SetEmptyBaselineFilter; it is updated right after the
        /// request is started, not when the request completes.
        /// </summary>
        private Boolean hideEmptyBaseline = false;

        public ImportantBaselinesFilter()
        {
            FilterSelection.RegisterFilter += FilterItem_ContributeFilter;
        }

        /// <summary>
        /// Filter Item contribution to the filter list.
        /// </summary>
        public void FilterItem_ContributeFilter(object sender, SubFilterArgs e)
        {
            FilterItem.ClearFilter(SubFilterType.ALL_BASELINES);

            Boolean filterEnabled = (e.baseType == ui.uiutil.BaseFilterType.PREDEFINED) &&
                (e.subType & SubFilterType.ALL_BASELINES) == SubFilterType.ALL_BASELINES;
            //entering hide empty baselines from previously not having the filter set
            if (!hideEmptyBaseline && filterEnabled)
            {
                // For example, with the flag false and the bit now set, the client is told true
                // and the flag becomes true; a later contribution with the bit still set makes no
                // call and only applies the filter again.
                SetBaselineFilterOnBackgroundThread(true);
                hideEmptyBaseline = true;
            }
            //leaving hide empty baselines from previously having the filter set
            else if (hideEmptyBaseline && !filterEnabled)
            {
                SetBaselineFilterOnBackgroundThread(false);
                hideEmptyBaseline = false;
            }

            //Redraw baseline filter if its selected
            if (filterEnabled)
            {
                FilterItem.SetFilter(SubFilterType.ALL_BASELINES);
            }
        }

        public void FilterItem_CompareItem(object sender, EventArgs e) { }

        private void SetBaselineFilterOnBackgroundThread(bool turnFilterOn)
        {
            OperationRunner<object, Object> runner = new OperationRunner<object, Object>(new HiddenProgressViewer());
            runner.Run(delegate(Object input, IProgressMonitor monitor)
            {
                FilesystemClient.DefaultInstance.SetEmptyBaselineFilter(turnFilterOn, monitor);
                return null;
            }
            , null, delegate(Object input, Object result, bool cancelred, Exception exception)
            {
            });
        }
    }
}
