using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using com.ibm.team.foundation.ui.search.Commands;
using com.ibm.team.foundation.ui.resources;
using com.ibm.team.foundation.ui.util;

namespace com.ibm.team.foundation.ui.search
{
    /// <summary>
    /// Interaction logic for SearchToolBarPage.xaml
    /// </summary>
    public partial class SearchToolBarPage : UserControl
    {
        private readonly SearchView searchView;

        /// <summary>
        /// InitializeComponent must run first, because the named buttons and image are only created
        /// by it.
        /// </summary>
        public SearchToolBarPage(SearchView searchView)
        {
            InitializeComponent();
            this.searchView = searchView;

            this.helpButton.ToolTip = ProductHelpUtil.HelpToolTip;
            this.helpBtnImage.Source = ProductHelpUtil.HelpIcon;
            SetCommandBindings();
        }

        /// <summary>
        /// Sets the command bindings to be used by the different items of the Toobar.
        /// </summary>
        private void SetCommandBindings() 
        {
            // The command runs only where an ancestor has a binding for it; the search view adds
            // that binding on its grid.
            this.rerunSearch.Command = SearchCommands.RerunSearch;
        }
        
        /// <summary>
        /// Shows when the results were last refreshed; null hides the note.
        /// </summary>
        public void UpdateLastRefreshMessage(string message)
        {
            if (message != null)
            {
                this.tblock_lastUpdated.Text = string.Format(UiUtilsResources.LastRefreshedTimeStampMessage, message);
                this.tblock_lastUpdated.Visibility = Visibility.Visible;
            }
            else
            {
                this.tblock_lastUpdated.Text = null;
                this.tblock_lastUpdated.Visibility = Visibility.Collapsed;
            }
        }

        private void helpButton_Click(object sender, RoutedEventArgs e)
        {
            // Opens the search help page directly, without using a routed command.
            ProductHelpUtil.ShowRTCHelp(ProductHelpUtil.HelpPage.SEARCH);
        }
    }
}
