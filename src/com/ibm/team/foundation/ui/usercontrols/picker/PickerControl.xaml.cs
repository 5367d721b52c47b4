using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.ui.resources;

namespace com.ibm.team.foundation.ui.usercontrols.picker
{
    public class PickerParmsSearchCriteria
    {

        public string SearchString { get; set; }

        public PickerParmsSearchCriteria(string searchCriteria)
        {
            SearchString = searchCriteria;
        }
    }

    /// <summary>
    /// Interaction logic for PickerControl.xaml
    /// </summary>
    public partial class PickerControl : UserControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected void Notify(string propName)
        {
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }

        private string pickerMessage;
        public string PickerMessage
        {
            set
            {
                pickerMessage = value;
                //Update the UI 
                Notify("PickerMessage");
            }
            get
            {
                return pickerMessage;
            }
        }

        private string errorMessage;
        public string ErrorMessage
        {
            set
            {
                errorMessage = value;
                //Update the UI 
                Notify("ErrorMessage");
            }
            get
            {
                return errorMessage;
            }
        }

        public string SearchString
        {
            set
            {
                searchString = value;
                Notify("SearchString");
            }
            get
            {
                return searchString;
            }
        }
        private string searchString = String.Empty;

        private DispatcherTimer delayTimer;

        private PickerDataContext data;
        private PickerSearchInput searchInput;

        public event EventHandler PickerItemDoubleClicked;
        public event EventHandler PickerItemSelected;
        public event EventHandler PickerItemUnselected;

        
        /// <summary>
        /// Constructor for the picker control 
        /// </summary>
        public PickerControl()
        {
            delayTimer = new DispatcherTimer();
            // Each keystroke restarts this timer, so a search runs only after typing has paused
            // for 700 ms.
            delayTimer.Interval = TimeSpan.FromMilliseconds(700);
            delayTimer.Tick += new EventHandler(delayTimer_Tick);
            InitializeComponent();
            // The message and search box bind to this control's own properties. The list binds to
            // the PickerDataContext that InitPicker sets on the control, which does not override
            // these explicit contexts.
            this.Text_Block_PickerMessage.DataContext = this;
            this.TextBox_SearchString.DataContext = this;
            this.TextBox_SearchString.Focus();
            // Starts with the placeholder text, which PickerSearchHandler treats as an empty
            // search, so every item is listed at first.
            this.SearchString = UiUtilsResources.FILTER_TEXT_INPUT;
        }

        /// <summary>
        /// This function is used to initlize the picker, 
        /// </summary>
        /// <param name="dataContext"></param>
        public void InitPicker(PickerDataContext dataContext)
        {
            // InitPicker must run before any search. Until it does, PerformSearch ignores input
            // because data is null.
            this.TextBox_SearchString.Focus();  
            this.DataContext = dataContext;
            data = dataContext;
            if (data.SearchCriteria != null)
            {
                // This assigns the field, not the property, so no change notification is raised
                // and the text box keeps the text it already shows.
                this.searchString = data.SearchCriteria.SearchString;
            }
            // The search works on a copy of PickerItems taken now. Items added later are not
            // searched until InitPicker runs again.
            searchInput = new PickerSearchInput(data.PickerItems);
            // ErrorMessage is copied to the panel only here, so it has to be set before
            // InitPicker.
            StackPanel_Error_Panel.ErrorText = this.ErrorMessage;
            // set a inital result
            PerformSearch(searchString);
        }

        private void OnSearchStringChanged(object sender, TextChangedEventArgs e)
        {
            
            // Stop then Start resets the interval. This also runs when the binding sets
            // SearchString, not only when the user types.
            if (!delayTimer.IsEnabled)
            {
                delayTimer.Start();
            }
            else
            {
                delayTimer.Stop();
                delayTimer.Start();
            }
        }

        /// <summary>
        /// mouse double clicked event for the ListView SearchResults
        /// </summary>
        private void OnMouseDoubleClick(object sender, RoutedEventArgs e)
        {
            // The sender is the ListBoxItem, because the handler is attached through the item
            // container style.
            OnPickerItemDoubleClicked(sender, e);
        }

        private void delayTimer_Tick(object sender, EventArgs e)
        {
            // Stopping first makes the tick fire once per pause instead of repeating every 700 ms.
            delayTimer.Stop();
            CancelSearch();
            // This reads the box directly. The SearchString binding only updates on lost focus, so
            // it lags behind what the user is typing.
            PerformSearch(TextBox_SearchString.Text);
        }

        /*
         * There is no right clean approach to cancel the computation at the middle,
         * because there are so many combination user may use.
         * We will mitigate this issue later by using more efficient algorithm, less compute cost. This way, user can see minimal UI performance issue
         */
        public void CancelSearch()
        {

        }

        /// <summary>
        /// This function will recompute the search results given the current search text
        /// </summary>
        public void RecomputeResults(object sender, RoutedEventArgs e)
        {
            PerformSearch(TextBox_SearchString.Text);
        }

        /// <summary>
        /// click on any one of the item will enable the "OK" button on the parent dialog
        /// </summary>
        private void OnSelectItem(object sender, RoutedEventArgs e)
        {
            SendSelectUnselectEvents(sender, e);
        }

        /// <summary>
        /// Return selected item.
        /// </summary>
        /// <return>selected item</return>
        public object GetSelectedItem()
        {
            // Returns the caller's Handle, not the PickerItem. It is null before InitPicker or
            // when nothing is selected.
            if (data != null && data.SelectedItem != null)
            {
                return data.SelectedItem.Handle;
            }
            return null;
        }

        private void SendSelectUnselectEvents(object sender, System.EventArgs e)
        {
            //If there is no entry selected, then disable the "OK" Button
            if (!ListBox_SearchResult.HasItems || ListBox_SearchResult.SelectedIndex == -1)
            {
                OnPickerItemUnselected(sender, e); 
            }
            else
            {
                OnPickerItemSelected(sender, e);
            }
        }

        private void PerformSearch(string searchCriteria)
        {
            // Null becomes empty. Empty text matches every item, so the full list is shown.
            if (searchCriteria == null)
                searchCriteria = String.Empty;

            if (data != null)
            {
                // The criteria are stored on the data context, so a later InitPicker with the same
                // context starts from this text.
                data.SearchCriteria = new PickerParmsSearchCriteria(searchCriteria);
                WorkerRunSearch(data.SearchCriteria);
            }
        }

        /// <summary>
        /// Search all the picker items given the input search criteria and display the result.
        /// </summary>
        private void WorkerRunSearch(PickerParmsSearchCriteria input)
        {
            // Runs synchronously on the UI thread, and the result list is replaced as a whole.
            searchInput.Search.Execute(input);
            // Update search result displayed on UI.
            try
            {
                data.PopulateItems(searchInput.SearchResult);

                // Hidden, not Collapsed, so the error row keeps its space and the list does not
                // jump when it appears.
                if (searchInput.SearchResult.Count == 0)
                {
                    this.StackPanel_Error_Panel.Visibility = Visibility.Visible;
                }
                else
                {
                    this.StackPanel_Error_Panel.Visibility = Visibility.Hidden;
                }

                // Notify listeners whether an entry is selected.
                SendSelectUnselectEvents(this, new System.EventArgs());
            }
            catch (System.Exception e)
            {
                // Errors here, including those thrown by the select and unselect handlers, are
                // traced at Warning and not rethrown.
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "WorkerRunSearch: error " + e);
            }
        }

        private void OnPickerItemSelected(object sender, EventArgs e)
        {
            if (PickerItemSelected != null)
            {
                PickerItemSelected(sender, e);
            }
        }

        private void OnPickerItemUnselected(object sender, EventArgs e)
        {
            if (PickerItemUnselected != null)
            {
                PickerItemUnselected(sender, e);
            }
        }

        /// <summary>
        /// Raises PickerItemDoubleClicked when user double clicked on one of the list item.
        /// </summary>
        private void OnPickerItemDoubleClicked(object sender, EventArgs e)
        {
            if (PickerItemDoubleClicked != null)
            {
                PickerItemDoubleClicked(sender, e);
            }
        }


        /// <summary>
        /// This is to show the filter text input, select all when targetted
        /// </summary>
       
        private void SearchStringTargetUpdated(object sender, DataTransferEventArgs e)
        {

            // Selects all text whenever the binding pushes a new SearchString, so typing replaces
            // the placeholder instead of appending to it.
            TextBox_SearchString.SelectionStart = 0;
            TextBox_SearchString.SelectionLength = TextBox_SearchString.Text.Length;
        }
    }
}
