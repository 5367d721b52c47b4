/*
 * Keeps a shared copy of the custom filter items and, while the custom base filter is selected,
 * marks a component as matched when its item id equals that of any stored item. Each time
 * FilterSelection raises RegisterFilter, the list is refreshed from the event arguments first, and
 * the compare handler is then attached or left detached according to the base type.
 */
using System;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui.uiutil;

namespace com.ibm.team.filesystem.ui.filters
{
    class CustomFilter : IPCFilterInterface
    {
        /// <summary>
        /// Static, so every instance and the CustomFilterList property share one list; it is
        /// created on the first non-null copy and cleared in place after that, and a null argument
        /// leaves the previous contents as they were.
        /// </summary>
        private static PCTreeItem customFilterList = null;
        private String[] storedComponentIds = null;

        public static PCTreeItem CustomFilterList { get { return customFilterList; } }

        public CustomFilter()
        {
            FilterSelection.RegisterFilter += FilterItem_ContributeFilter;
        }

        public void FilterItem_ContributeFilter(object sender, SubFilterArgs e)
        {
            // Runs before the base-type check, so the stored list is refreshed even when another
            // base filter is chosen.
            CopyFilters(e.customFilterList);

            FilterItem.CompareItem -= FilterItem_CompareItem; // ensure no duplicate registration

            if (e.baseType == ui.uiutil.BaseFilterType.CUSTOM)
            {
                FilterItem.CompareItem += FilterItem_CompareItem;
            }
        }

        public void FilterItem_CompareItem(object sender, EventArgs e)
        {
            //Check for current Custom Filter
            if (customFilterList != null)
            {
                foreach (PCTreeItem item in customFilterList)
                {
                    if (item != null && item.Handle != null)
                    {
                        if (sender is ComponentSyncDTO && item.Handle is ComponentSyncDTO)
                        {
                            if((sender as ComponentSyncDTO).ComponentItemId == (item.Handle as ComponentSyncDTO).ComponentItemId)
                            {
                                FilterItem.SetItemMatched();
                                // Stops after the first hit, so SetItemMatched is called at most
                                // once per compared item.
                                break;
                            }
                        }
                    }
                }
            }
        }

        private static void CopyFilters(PCTreeItem filters)
        {
            if (filters == null) return;

            if (customFilterList == null)
                customFilterList = new PCTreeItem();
            else
                customFilterList.Clear();

            foreach(PCTreeItem item in filters)
                customFilterList.Add(item);
        }
    }
}
