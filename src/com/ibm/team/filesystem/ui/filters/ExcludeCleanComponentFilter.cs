/*
 * Matches only components that show no pending work. A component sync record passes when every
 * incoming, outgoing, suspended and unresolved collection is null and no local or target add or
 * remove flag is set. The handler is attached only while the predefined base filter has the
 * changed-components bit set, and other bits may be set alongside it.
 */
using System;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui.uiutil;

namespace com.ibm.team.filesystem.ui.filters
{
    class ExcludeCleanComponentFilter : IPCFilterInterface
    {
        public ExcludeCleanComponentFilter()
        {
            FilterSelection.RegisterFilter += FilterItem_ContributeFilter;
        }

        public void FilterItem_ContributeFilter(object sender, SubFilterArgs e)
        {
            // Detaching and clearing happen on every contribution, so switching to any other
            // filter removes this one; removing first keeps at most one subscription.
            FilterItem.CompareItem -= FilterItem_CompareItem; // ensure no duplicate registration
            FilterItem.ClearFilter(SubFilterType.CHANGED_COMPONENTS);

            if (e.baseType == ui.uiutil.BaseFilterType.PREDEFINED &&
                (e.subType & SubFilterType.CHANGED_COMPONENTS) == SubFilterType.CHANGED_COMPONENTS)
            {
                FilterItem.CompareItem += FilterItem_CompareItem;
                FilterItem.SetFilter(SubFilterType.CHANGED_COMPONENTS);
            }
        }

        public void FilterItem_CompareItem(object sender, EventArgs e)
        {
            // Senders of any other type are never matched.
            ComponentSyncDTO item = sender as ComponentSyncDTO;
            if (item != null)
            {
                if (item.IncomingBaselines == null && item.IncomingChangeSetsAfterBasis == null
                    && !item.LocalAddedType && !item.LocalRemovedType && item.OutgoingBaselines == null
                    && item.OutgoingChangeSetsAfterBasis == null && item.Suspended == null
                    && !item.TargetAddedType && !item.TargetRemovedType && item.Unresolved == null)
                {
                    FilterItem.SetItemMatched();
                }
            }
        }
    }
}
