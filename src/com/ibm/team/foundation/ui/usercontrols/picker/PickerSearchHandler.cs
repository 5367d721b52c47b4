/*
 * Filters picker items by a search text, keeping their original order. A null text or the filter
 * prompt text counts as an empty search, which matches every item.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.ui.resources;

namespace com.ibm.team.foundation.ui.usercontrols.picker
{
    class PickerSearchHandler
    {
        public List<PickerItem> PerformSearch(String searchText, List<PickerItem> allItems)
        {
            List<PickerItem> itemsCollection = new List<PickerItem>();
            if (searchText == null)
                searchText = String.Empty;
            // This is the prompt text the picker puts in its search box, so an untouched box shows
            // all items.
            if (searchText.Equals(UiUtilsResources.FILTER_TEXT_INPUT))
                searchText = String.Empty;

            searchText = searchText.Replace("?", string.Empty).Replace("*", string.Empty);
            foreach (PickerItem _item in allItems)
            {
                if (_item.Match(searchText)) itemsCollection.Add(_item);
            }

            return itemsCollection;
        }   

        private static void SortItems(List<PickerItem> itemsCollection)
        {
            itemsCollection.Sort(delegate(PickerItem p1, PickerItem p2)
            {
                return p1.Name.CompareTo(p2.Name);
            }
            );
        }
    }
}
