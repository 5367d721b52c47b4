/*
 * Initial page of a feed section, holding the section's configure handler and data model; a click
 * runs the configure command, and ChangeVisibility shows or hides the add-query text.
 */
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.feeds.resources;
using System.Windows;
using System.Windows.Controls;


namespace com.ibm.team.feeds.teamdashboard
{
    // xaml.cs for the default feed panel
    public partial class FeedListSectionInitialPage : UserControl
    {
        private CommandHandler handler;
        private FeedListViewDataModel dataModel;

        public FeedListSectionInitialPage(CommandHandler handler, FeedListViewDataModel dataModel)
        {
            InitializeComponent();
            this.handler = handler;
            this.dataModel = dataModel;
        }

        private void OnClick(object sender, RoutedEventArgs e)
        {
            // Runs the configure handler's command with this page passed in.
            handler.ExecuteCommandExplicitly(this);
        }

        public void ChangeVisibility(bool noQuery, bool notLoggedIn)
        {
            // Shows tblock_addQuery when noQuery is true and collapses it otherwise.
            if (noQuery)
            {
                tblock_addQuery.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                tblock_addQuery.Visibility = System.Windows.Visibility.Collapsed;
            }
        }
    }
}
