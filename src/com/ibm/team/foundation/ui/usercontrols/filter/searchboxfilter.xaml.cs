using com.ibm.team.foundation.ui.resources;
using System;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.foundation.ui.usercontrols.filter
{
    /// <summary>
    /// Interaction logic for SearchBoxFilter.xaml
    /// </summary>
    public partial class SearchBoxFilter : UserControl
    {
        public delegate void ApplyFilterActionHandler(object sender, EventArgs args, string filterValue);
        public delegate void ClearFilterActionHandler(object sender, EventArgs args);

        public ApplyFilterActionHandler SearchActionHandler;
        public ClearFilterActionHandler ClearActionHandler;
        /// <summary>
        /// Gets the filter text.
        /// </summary>
        /// <value>The filter text.</value>
        public string FilterText { get; set; }
        /// <summary>
        /// Timer to delay the search until the user has stopped typing. Else seaching becomes too slow.
        /// </summary>
        private readonly System.Windows.Threading.DispatcherTimer delayTimer;
        /// <summary>
        /// Initializes a new instance of the <see cref="SearchBoxFilter" /> class.
        /// </summary>
        /// <param name="filterActionHandler">applyfilteractionhandler method to be called when search is activated.</param>
        /// <param name="clearActionHandler">clearfilteractionhandler method to be called when the searchbox is cleared.</param>
        public SearchBoxFilter(ApplyFilterActionHandler filterActionHandler, ClearFilterActionHandler clearActionHandler)
        {
            InitializeComponent();
            this.SearchActionHandler = filterActionHandler;
            this.ClearActionHandler = clearActionHandler;
            this.clearButton.ToolTip = UiUtilsResources.Clear_Filter_Tooltip;
            delayTimer = new System.Windows.Threading.DispatcherTimer();
            // A search runs once typing has paused for 700 ms; each keystroke restarts the wait.
            delayTimer.Interval = TimeSpan.FromMilliseconds(700);
            delayTimer.Tick += new EventHandler(delayTimer_Tick);
            
        }
        /// <summary>
        /// Invoked when there is a click in the clear search box.
        /// </summary>
        public void ClearSearch(object sender, EventArgs e)
        {
            // Clearing an empty box does nothing, so the clear handler never runs for no change.
            if (!String.IsNullOrEmpty(searchBox.Text))
            {
                // Clearing the text also fires TextChanged, which starts the timer, so a search
                // with an empty string follows 700 ms after the clear handler.
                searchBox.Text = String.Empty;
                ClearActionHandler(sender, e);
            }
        }
        /// <summary>
        ///  Invokes the search action with the current text of the search box.
        /// </summary>        
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event data.</param>
        private void PerformSearch(object sender, EventArgs e)
        {
            if (this.SearchActionHandler != null)
            {
                // The text is read at tick time, so only the latest value is searched.
                this.SearchActionHandler(sender, e, this.searchBox.Text);
            }
        }
        /// <summary>
        /// Called when [text change].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="TextChangedEventArgs" /> instance containing the event data.</param>
        private void OnTextChange(object sender, TextChangedEventArgs e)
        {
            if (!delayTimer.IsEnabled)
            {
                delayTimer.Start();
            }
            else
            {
                // Stop then Start resets the interval; Start alone on a running timer would not
                // reset it.
                delayTimer.Stop();
                delayTimer.Start();
            }
        }
        /// <summary>
        /// Handles the Tick event of the delayTimer control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void delayTimer_Tick(object sender, System.EventArgs e)
        {
            // Stopping makes this a single search per pause instead of one every 700 ms.
            delayTimer.Stop();
            PerformSearch(sender, e);
        }       
     }
}
