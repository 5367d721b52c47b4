/*
 * Filter that, once selected, marks components that are not loaded as matches. The constructor
 * subscribes to FilterSelection.RegisterFilter. On each registration the filter detaches its
 * comparer and clears its subfilter, then reattaches and sets it only for the predefined base type
 * with the unloaded-component bit.
 */
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui.uiutil;
using System;

namespace com.ibm.team.filesystem.ui.filters
{
    class ExcludeUnloadedComponentFilter : IPCFilterInterface
    {
        public ExcludeUnloadedComponentFilter()
        {
            FilterSelection.RegisterFilter += FilterItem_ContributeFilter;
        }
        public void FilterItem_ContributeFilter(object sender, SubFilterArgs e)
        {
            // Detaching first keeps the comparer from being attached twice when RegisterFilter
            // fires repeatedly; detaching a handler that is not attached has no effect.
            FilterItem.CompareItem -= FilterItem_CompareItem;
            FilterItem.ClearFilter(SubFilterType.UNLOADED_COMPONENT);

            // subType is a bit mask, so the filter activates when the unloaded-component flag is
            // among several selected subtypes.
            if (e.baseType == BaseFilterType.PREDEFINED && (e.subType & SubFilterType.UNLOADED_COMPONENT) == SubFilterType.UNLOADED_COMPONENT)
            {
                FilterItem.CompareItem += FilterItem_CompareItem;
                FilterItem.SetFilter(SubFilterType.UNLOADED_COMPONENT);
            }
        }
        public void FilterItem_CompareItem(object sender, EventArgs e)
        {
            ComponentSyncDTO compSyncDTO = sender as ComponentSyncDTO;
            // A sender that is not a ComponentSyncDTO, or a component that is loaded, leaves the
            // item unmatched.
            if (compSyncDTO != null && compSyncDTO.Loaded == false)
            {
                FilterItem.SetItemMatched();
            }
        }
    }
}
