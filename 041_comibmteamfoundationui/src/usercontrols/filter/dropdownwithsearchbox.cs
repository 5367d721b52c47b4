using com.ibm.team.foundation.ui.resources;
using com.ibm.team.foundation.ui.usercontrols;
using System;
using System.Windows.Controls;

namespace com.ibm.team.foundation.ui.usercontrols.filter
{
    /// <summary>
    /// Wraps a SearchBoxFilter in a DropdownWithHeader and passes its search and clear events on
    /// with this wrapper as sender.
    /// </summary>
    public class DropdownWithSearchbox
    {
        #region public methods

        public delegate void PerformSearchActionHandler(object sender, EventArgs args, string filterValue);
        public delegate void ClearSearchActionHandler(object sender, EventArgs args);


        /// <summary>
        /// Public fields, so callers may replace the handlers after construction; the new ones are
        /// used on the next event.
        /// </summary>
        public PerformSearchActionHandler ApplyFilter;
        public ClearSearchActionHandler ClearFilter;
        public String FilterValue { get; set; }
        public object Tag { get; set; }
        /// <summary>
        /// Wrapped SearchBoxFilter control.
        /// </summary>
        /// <value>The search box.</value>
        public SearchBoxFilter SearchBox { get; private set; }
        /// <summary>
        /// Wrapped DropdownWithHeader control.
        /// </summary>
        /// <value>The dropdown.</value>
        public DropdownWithHeader Dropdown { get; private set; }

        #endregion public methods


        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DropdownWithSearchbox" /> class.
        /// </summary>
        /// <param name="header">Header of the searchbox.</param>
        /// <param name="showDropdown">Whether to show or hide the dropdown arrow.</param>
        /// <param name="filterActionHandler">performsearchactionhandler method to be called when search is activated.</param>
        /// <param name="clearActionHandler">clearsearchactionhandler method to be called when the searchbox is cleared.</param>
        public DropdownWithSearchbox(string header, bool showDropdown, PerformSearchActionHandler filterActionHandler, ClearSearchActionHandler clearActionHandler)
        {
            this.ApplyFilter = filterActionHandler;
            this.ClearFilter = clearActionHandler;
            // The box is given this wrapper's private forwarders, not the caller's handlers, so
            // the sender reaching the caller is always this wrapper.
            this.SearchBox = new SearchBoxFilter(PerformAction, ClearAction);
            this.Dropdown = new DropdownWithHeader(header, showDropdown, this.SearchBox);
        }

        #endregion constructors

        #region private methods

        private void PerformAction(object sender, EventArgs args, string filterText)
        {
            // Called without a null check, so ApplyFilter must be set before a search fires.
            ApplyFilter(this, args, filterText);
        }

        private void ClearAction(object sender, EventArgs args)
        {
            // Called without a null check, so ClearFilter must be set before the box is cleared
            // with text in it.
            ClearFilter(this, args);
        }

        #endregion private methods
        
    }
}
