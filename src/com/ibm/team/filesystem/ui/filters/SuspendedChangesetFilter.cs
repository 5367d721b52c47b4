/*
 * Matches tree items of the suspended type while the predefined base filter has the
 * suspended-changesets bit set, and attaches its compare handler and sets the sub-filter only in
 * that case.
 */
using System;
using com.ibm.team.filesystem.ui.uiutil;

namespace com.ibm.team.filesystem.ui.filters
{
    class SuspendedChangesetFilter : IPCFilterInterface
    {
        public SuspendedChangesetFilter()
        {
            FilterSelection.RegisterFilter += FilterItem_ContributeFilter;
        }

        public void FilterItem_ContributeFilter(object sender, SubFilterArgs e)
        {
            FilterItem.CompareItem -= FilterItem_CompareItem; // ensure no duplicate registration

            FilterItem.ClearFilter(SubFilterType.SUSPENDED_CHANGESETS);

            if (e.baseType == ui.uiutil.BaseFilterType.PREDEFINED &&
                (e.subType & SubFilterType.SUSPENDED_CHANGESETS) == SubFilterType.SUSPENDED_CHANGESETS)
            {
                FilterItem.CompareItem += FilterItem_CompareItem;
                FilterItem.SetFilter(SubFilterType.SUSPENDED_CHANGESETS);
            }
        }

        public void FilterItem_CompareItem(object sender, EventArgs e)
        {
            // The sender here is a boxed PCTreeItemType value rather than a data record; the type
            // test guards the unboxing cast, so senders of any other type are ignored.
            if (sender is PCTreeItemType &&
                (PCTreeItemType)sender == PCTreeItemType.SUSPENDED)
            {
                FilterItem.SetItemMatched();
            }
        }
    }
}
