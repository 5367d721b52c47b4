/*
 * Pairs a SearchBoxFilter with a DropdownWithHeader that hosts it. The search box's apply and
 * clear actions are forwarded to the caller's handlers with this wrapper as the sender, so callers
 * can recognise the source, for example through Tag.
 */
using System;
using System.Windows;

namespace com.ibm.team.foundation.ui.usercontrols.filter
{
    public class DropdownWithSearchbox
    {
        public String FilterValue { get; set; }
        public delegate void PerformSearchActionHandler(object sender, EventArgs args, string filterValue);
        public delegate void ClearSearchActionHandler(object sender, EventArgs args);

        // control contained in the dropdown
        public SearchBoxFilter SearchBox { get; private set; }
        public DropdownWithHeader Dropdown { get; private set; }

        public PerformSearchActionHandler ApplyFilter;
        public ClearSearchActionHandler ClearFilter;
        public Object Tag
        {
            get;
            set;
        }

        public DropdownWithSearchbox(
                    string header,
                    bool showDropdown,
                    PerformSearchActionHandler filterActionHandler,
                    ClearSearchActionHandler clearActionHandler)
        {
            ApplyFilter = filterActionHandler;
            ClearFilter = clearActionHandler;

            // The search box gets this object's private forwarders rather than the caller's
            // handlers, so the sender the caller sees is the wrapper and not the search box.
            SearchBox = new SearchBoxFilter(new SearchBoxFilter.ApplyFilterActionHandler(PerformAction), new SearchBoxFilter.ClearFilterActionHandler(ClearAction));
            Dropdown = new DropdownWithHeader(header, showDropdown, SearchBox);
        }

        private void PerformAction(object sender, EventArgs args, String filterText)
        {
            // Reads ApplyFilter at call time, so reassigning the public field later redirects
            // searches.
            ApplyFilter(this, args, filterText);
        }
        private void ClearAction(object sender, EventArgs args)
        {
            ClearFilter(this, args);
        }
    }
}
