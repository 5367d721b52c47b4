/*
 * Dialog that edits an event section: its name (only for news sections) plus channel and filter
 * choices held in a shared FeedListViewDataModel. After construction, UpdateDialogData loads the
 * child controls. PerformAction then turns their change flags into IsModified and
 * IsChannelFiltersModified before the base dialog action runs.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using com.ibm.team.feeds.resources;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.usercontrols.expander;

namespace com.ibm.team.feeds.teamdashboard.configurecontrols
{
    /// <summary>
    /// Interaction logic for ConfigureEventSectionDialog.xaml
    /// </summary>
    public partial class ConfigureEventSectionDialog : RTCDialog
    {
        /// <summary>
        /// Shared with both child controls, so their edits land in this same model.
        /// </summary>
        private readonly FeedListViewDataModel data;
        private AbstractExpanderItem expanderItem;

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "generated code")]
        public  ConfigureEventSectionDialog(AbstractExpanderItem expander, FeedListViewDataModel dataModel)
        {
            InitializeComponent();
            this.expanderItem = expander;
            this.data = dataModel;
            this.ButtonPanel.SetActionHandler(this);
            this.SectionNameTextBox.Text = expander.Name;
            // The name can only be edited for news sections, and this also decides whether
            // UpdateDialogData listens for name changes.
            this.SectionNameTextBox.IsEnabled = data.IsnewsSection;
            this.Title = string.Format(FeedsResources.TeamDashboard_EventSectionDialogTitle, this.expanderItem.Name);

        }

        /// <summary>
        /// Models must be set before RefreshData and InitializeFilters, which read them.
        /// </summary>
        public void UpdateDialogData()
        {
            this.channelOption.SetDataModel(data);
            this.filterOption.SetDataModel(data);

            channelOption.RefreshData();
            filterOption.InitializeFilters();

            // Read-only names never get a listener, so IsModified can only become true through
            // this listener when the section name is editable.
            if (this.SectionNameTextBox.IsEnabled)
            {
                this.SectionNameTextBox.TextChanged += new TextChangedEventHandler(SectionNameTextBox_TextChanged);
            }
        }

        void SectionNameTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.IsModified = true;
        }

        public bool IsModified { get; set; }

        public bool IsChannelFiltersModified { get; set; }

        public override void PerformAction()
        {
            // Taken from the child controls at the moment of the action, not tracked as they
            // change.
            IsChannelFiltersModified = (channelOption.IsModified || filterOption.IsModified);
            if (IsModified)
            {
                

                // A name is only applied when it is non-empty and different. For example, typing a
                // name and then restoring the original leaves the name as it was and clears
                // IsModified.
                if (!string.IsNullOrEmpty(this.SectionNameTextBox.Text)
                    && !this.expanderItem.Name.Equals(this.SectionNameTextBox.Text))
                {
                  this.expanderItem.Name = this.SectionNameTextBox.Text;
                }
                else
                {
                  this.IsModified = false;
                }

            }
            // Channel or filter changes set IsModified again, so callers can test this one flag
            // for any change.
            if (IsChannelFiltersModified)
            {
                IsModified = true;
            }

            // Runs last, after both flags are final.
            base.PerformAction();
        }
    }
}
