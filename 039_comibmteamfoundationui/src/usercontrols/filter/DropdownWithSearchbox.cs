/*
 * Pairs a search box with a header dropdown that contains it, and relays the search box's filter
 * and clear events to handlers supplied by the caller. The constructor stores those handlers
 * before building the search box, which is then placed inside the dropdown.
 */
using System;

/**
 *  Dropdown with search box.
 */
namespace com.ibm.team.foundation.ui.usercontrols.filter
{
    public class DropdownWithSearchbox
    {
        public delegate void PerformSearchActionHandler(object sender, EventArgs args, String filterValue);
        public PerformSearchActionHandler ApplyFilter;

        public delegate void ClearSearchActionHandler(object sender, EventArgs args);
        public ClearSearchActionHandler ClearFilter;

        public String FilterValue { get; set; }

        public object Tag { get; set; }

        public SearchBoxFilter SearchBox { get; private set; }
        public DropdownWithHeader Dropdown { get; private set; }

        public DropdownWithSearchbox(String header, Boolean showDropdown, PerformSearchActionHandler filterActionHandler, ClearSearchActionHandler clearActionHandler)
        {
            ApplyFilter = filterActionHandler;
            ClearFilter = clearActionHandler;

            // The search box gets the private relays, not the caller's handlers, so callers see
            // this object as sender.
            SearchBox = new SearchBoxFilter(PerformAction, ClearAction);
            Dropdown = new DropdownWithHeader(header, showDropdown, SearchBox);
        }

        private void PerformAction(object sender, EventArgs args, String filterText)
        {
            // The public field is read at call time, so reassigning ApplyFilter after construction
            // redirects later searches.
            ApplyFilter(this, args, filterText);
        }

        private void ClearAction(object sender, EventArgs args)
        {
            // ClearFilter is read at call time in the same way.
            ClearFilter(this, args);
        }

    }
}
