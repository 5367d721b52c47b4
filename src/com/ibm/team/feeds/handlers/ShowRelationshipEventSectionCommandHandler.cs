/*
 * Checkable-menu handler that switches relationship display on or off for a feed list section.
 * PerformExecute copies the menu item's IsChecked state into the section's data model and
 * refreshes the view so the change appears. It then saves the section preferences through
 * EventsTeamDashboardContribution.
 */
using System.Windows;
using com.ibm.team.feeds.resources;
using com.ibm.team.feeds.teamdashboard;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.usercontrols.expander;

namespace com.ibm.team.feeds.handlers
{
    class ShowRelationshipEventSectionCommandHandler : CommandHandler
    {
        private readonly DynamicContentExpanderItem expanderItem;
        private readonly FeedListSectionView eventsView;

        public ShowRelationshipEventSectionCommandHandler(DynamicContentExpanderItem expander, 
            FeedListSectionView parent, System.Windows.Input.RoutedUICommand command) : base(parent, command)
        {
            this.expanderItem = expander;
            this.eventsView = parent;
        }

        /// <see cref="CommandHandler.ActionTitle"/>
        public override string ActionTitle
        {
            get{ return FeedsResources.ConfigureSectionActionTitle; }
        }

        protected override string ErrorMessage
        {
            get { return FeedsResources.ErrorConfiguringSection; }
        }

        /// <see cref="CommandHandler.PerformExecute"/>
        protected override void PerformExecute(object sender, System.Windows.Input.ExecutedRoutedEventArgs args)
        {
            // Only a MenuItem sender is handled; any other sender leaves the setting unchanged and
            // saves nothing.
            if (sender is System.Windows.Controls.MenuItem)
            {
                System.Windows.Controls.MenuItem item = sender as System.Windows.Controls.MenuItem;
                eventsView.DataModel.ShowRelationship = (bool)item.IsChecked;
                eventsView.Refresh();

                // Saving happens after the model is updated, so the stored preference reflects the
                // new ShowRelationship value.
                EventsTeamDashboardContribution.UpdateSectionPreferences(expanderItem, eventsView, true, false);
            }
        }
    }
}
