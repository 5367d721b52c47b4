/*
 * Shows every channel of a FeedListViewDataModel as a checkable row. Ticking or clearing a row
 * writes straight into that channel's wrapper, and the change is recorded in IsModified.
 * SetDataModel must be called before RefreshData.
 */
using com.ibm.team.feeds.impl;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.usercontrols;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.feeds.teamdashboard.configurecontrols
{
    /// <summary>
    /// Interaction logic for FeedChannelsOptionControl.xaml
    /// </summary>
    public partial class FeedChannelsOptionControl : UserControl
    {
        /// <summary>
        /// Set only through SetDataModel. RefreshData dereferences it, so calling RefreshData first
        /// fails.
        /// </summary>
        private FeedListViewDataModel dataModel;

        /// <summary>
        /// The list view is bound to this collection in the constructor, so the view follows
        /// whatever RefreshData puts in it.
        /// </summary>
        WorkerThreadObservableCollection<ChannelListBoxItem> dataContextList;

        
        
        /// <summary>
        /// Starts false and is never reset here. The dialog reads it to decide whether channel
        /// filters changed.
        /// </summary>
        public bool IsModified { get; private set; }

        public FeedChannelsOptionControl()
        {
            InitializeComponent();
            this.IsModified = false;
            this.dataContextList = new WorkerThreadObservableCollection<ChannelListBoxItem>();

            this.ChannelListView.DataContext = this.dataContextList;
        }

       
        public void SetDataModel(FeedListViewDataModel data)
        {
            this.dataModel = data;
        }

        public void RefreshData()
        {
            // Clearing first lets repeated refreshes rebuild the list without duplicating rows.
            this.dataContextList.Clear();

            var channelswrapperList = this.dataModel.GetAllChannels();

            foreach (ChannelWrapper eachchannel in channelswrapperList)
            {
                ChannelListBoxItem sitem = new ChannelListBoxItem();
                sitem.DisplayLabel = EventSectionHelperClass.GetChannelTitle(eachchannel.ChannelInfo);
                sitem.Icon = FeedImagePool.GetImageUri(FeedImagePool.FEED_TITLE_ICON);
                // The check state is taken from the wrapper, so the view opens with the model's
                // current selection.
                sitem.IsChecked = eachchannel.IsSelected;
                sitem.Wrapper = eachchannel;
                this.dataContextList.Add(sitem);
            }
        }

        /// <summary>
        /// Any button click counts as a change, even if nothing was edited.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.IsModified = true;
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            this.IsModified = true;
            // The Tag is expected to carry the row's ChannelWrapper. A different Tag is skipped,
            // although IsModified is still set.
            var wrapper = ((CheckBox)sender).Tag as ChannelWrapper;
            if (wrapper != null)
            {
                wrapper.IsSelected = true;
            }
        }

        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            this.IsModified = true;
            var wrapper = ((CheckBox)sender).Tag as ChannelWrapper;
            if (wrapper != null)
            {
                wrapper.IsSelected = false;
            }
            
            
        }

        ///localclass
        private class ChannelListBoxItem
        {
            /// <summary>
            /// These properties are bound from the XAML template; Wrapper is what the checkbox Tag
            /// carries back to the handlers.
            /// </summary>
            public string DisplayLabel { get; set; }
            public bool IsChecked { get; set; }
            public System.Uri Icon { get; set; }

            public ChannelWrapper Wrapper { get; set; }
        }

    }
}
