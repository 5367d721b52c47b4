/*
 * Handles the configure command for an events section on the team dashboard. Execution opens a
 * modal configuration dialog on the section's current data model and, after OK, saves the section
 * preferences, leaves the initial page, refreshes the section and updates the dashboard's show and
 * hide menu items. Preferences are saved when the dialog reports changes, or, with no changes,
 * when the section still shows its initial page, a team repository is connected and the model has
 * channels. EvaluateCanExecute enables the command only while the model is off its initial page.
 */
using System;
using System.Windows.Input;
using System.Windows;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.usercontrols.expander;
using com.ibm.team.feeds.teamdashboard;
using com.ibm.team.feeds.resources;
using com.ibm.team.feeds.teamdashboard.configurecontrols;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;
using com.ibm.team.foundation.ui;
using Microsoft.VisualStudio.Shell;
using com.ibm.team.process.ui.teamdashboard;
using com.ibm.team.process.ui.teamdashboard.view;
using com.ibm.team.repository.client.internalimpl;

namespace com.ibm.team.feeds.handlers
{
    public class ConfigureEventSectionCommandHandler : CommandHandler
    {
        /// <summary>
        /// Execution reads the section through expanderItem.Control, while the enable check uses
        /// sectionView; both come from the constructor.
        /// </summary>
        private readonly DynamicContentExpanderItem expanderItem;
        private readonly FeedListSectionView sectionView;

        public ConfigureEventSectionCommandHandler(DynamicContentExpanderItem expander, FeedListSectionView parent, RoutedUICommand command)
            : base(parent, command)
        {
            this.expanderItem = expander;
            this.sectionView = parent;
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            // Nothing happens when the expander's control is not a FeedListSectionView.
            if (expanderItem.Control is FeedListSectionView)
            {
                FeedListSectionView feedListSectionView = expanderItem.Control as FeedListSectionView;
                FeedListViewDataModel currentDataModel = feedListSectionView.DataModel;
                try
                {
                    ConfigureEventSectionDialog configureSectionDialog = new ConfigureEventSectionDialog(expanderItem, currentDataModel);
                    // Loads the dialog's fields from the model before the dialog is shown.
                    configureSectionDialog.UpdateDialogData();
                    WPFUtil.ShowModalDialog(configureSectionDialog);
                    // Only an explicit OK is handled; Cancel or closing leaves the saved
                    // preferences untouched.
                    if (configureSectionDialog.DialogResult.HasValue && configureSectionDialog.DialogResult.Value)
                    {
                        if (configureSectionDialog.IsModified)
                        {
                            //Update the UI
                            EventsTeamDashboardContribution.UpdateSectionPreferences(expanderItem, expanderItem.Control as FeedListSectionView, true, configureSectionDialog.IsChannelFiltersModified);
                            // Cleared after saving and before Refresh, so the refreshed section
                            // and the enable check both see it as off the initial page.
                            currentDataModel.ShowInitialPage = false;
                            RTCTrace.Msg(TraceLevel.Verbose, "Configuration for " + feedListSectionView.Name + " has changed and saved");
                            feedListSectionView.Refresh();
                            UpdateMenuTitle();
                        }
                        else if (feedListSectionView.ShowingInitialPage && TeamRepositoryClient.DefaultInstance.GetConnectedTeamRepositories().Length > 0 && currentDataModel.GetCurrentChannels().Count > 0)
                        {
                            //Even in case no changes are made, if the sec is first setup, we need to persist the default event sec config 
                            EventsTeamDashboardContribution.UpdateSectionPreferences(expanderItem, expanderItem.Control as FeedListSectionView, true, configureSectionDialog.IsChannelFiltersModified);
                            // This branch also needs a connected repository and at least one
                            // channel, so a first setup that has nothing to show stays on the
                            // initial page and saves nothing.
                            RTCTrace.Msg(TraceLevel.Verbose, "Configuration for " + feedListSectionView.Name + " is initialized and saved");
                            currentDataModel.ShowInitialPage = false;
                            feedListSectionView.Refresh();
                            UpdateMenuTitle();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Failures in building, showing or saving are traced at Error, which Msg
                    // writes whatever the switch levels are.
                    RTCTrace.Msg(TraceLevel.Error, "Failed handling ConfigureEventSectionDialog " + ex);
                }
            }
        }

        private void UpdateMenuTitle()
        {
            // Looks up the dashboard UI service through the package's global service provider;
            // when the service is missing, the menu items are simply not updated.
            ITeamDashboardUIProvider TDUI = Package.GetGlobalService(typeof(ITeamDashboardUIProvider)) as ITeamDashboardUIProvider;
            if (TDUI != null)
            {
                TeamDashboardUserControl tdUserControl = TDUI.GetTeamDashboardView();
                tdUserControl.UpdateShowHideMenuItems();
            }
        }

        public override String ActionTitle
        {
            get { return FeedsResources.ConfigureSectionActionTitle; }
        }

        protected override String ErrorMessage
        {
            get { return FeedsResources.ErrorConfiguringSection; }
        }

        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            // Marking the query handled stops it from routing further up the element tree.
            args.Handled = true;
            return !sectionView.DataModel.ShowInitialPage;
        }
    }
}
