/*
 * Exposes a search over a fixed copy of picker items as an ICommand. Executing Search with a
 * PickerParmsSearchCriteria runs the handler over that copy and replaces SearchResult with a new
 * list. Callers must read SearchResult after Execute, since a list read earlier keeps the old
 * results.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace com.ibm.team.foundation.ui.usercontrols.picker
{
    class PickerSearchInput
    {
        private List<PickerItem> _searchResult;
        private ICommand _searchCommand;
        private PickerSearchHandler handler;

        private String _searchText = string.Empty;

        private List<PickerItem> inputItems = new List<PickerItem>();

        public PickerSearchInput(List<PickerItem> items)
        {
            _searchResult = new List<PickerItem>();
            handler = new PickerSearchHandler();
            // Items are copied once, so later changes to the caller's list are not searched.
            inputItems.AddRange(items);
            _searchCommand = new SearchCommand(this);
        }

        public List<PickerItem> SearchResult
        {
            get
            {
                return _searchResult;
            }
        }

        public ICommand Search
        {
            get { return _searchCommand; }
        }

        private void PerformSearch(string searchText)
        {
            this._searchText = searchText;
            _searchResult = handler.PerformSearch(_searchText, inputItems);
        }

        /// <summary>
        /// Implementation of ICommand that wraps the PerformSearch method
        /// </summary>
        private class SearchCommand : ICommand
        {
            private PickerSearchInput searchInput;
            public SearchCommand(PickerSearchInput searchInput)
            {
                this.searchInput = searchInput;
            }

            /// <summary>
            /// Always executable, so the CanExecuteChanged accessors below keep no subscribers.
            /// </summary>
            public bool CanExecute(object parameter)
            {
                return true;
            }

            public void Execute(object parameter)
            {
                // The parameter must be a PickerParmsSearchCriteria, because a null or other type
                // leaves search null before it is dereferenced.
                PickerParmsSearchCriteria search = parameter as PickerParmsSearchCriteria;
                searchInput.PerformSearch(search.SearchString);
            }

            event EventHandler ICommand.CanExecuteChanged
            {
                add { }
                remove { }
            }
        }
    }


}
