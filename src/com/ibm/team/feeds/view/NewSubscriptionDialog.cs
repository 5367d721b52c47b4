using System;



using System.Windows;

using System.Windows.Controls;







using com.ibm.team.feeds.model;

using com.ibm.team.feeds.resources;

using com.ibm.team.foundation.ui.dialogs;

using com.ibm.team.foundation.ui.wpf;

using com.ibm.team.foundation.ui.usercontrols;



namespace com.ibm.team.feeds.view

{
	/// <summary>
	/// Interaction logic for NewSubscriptionDialog.xaml
	/// </summary>
	public partial class NewSubscriptionDialog : RTCDialog
	{
		private Channel									fChannel;
        private FeedPreferenceUserControl				preferenceControl;

        internal NewSubscriptionDialog(DependencyObject parent)
		{
			InitializeComponent();

			// The Dialog's Button Panel manages the Action and Cancel buttons
			buttonPanel.SetActionHandler(this);

			// The temporary channel must exist first because the preference control is given it to
			// edit.
			fChannel = CreateTemporaryFeed();
			// The control decides when the dialog's action button is enabled.
			preferenceControl = new FeedPreferenceUserControl(parent, fChannel,  new FeedPreferenceUserControl.EnableButtonPanel(EnableActionButton));
			ParentGrid.Children.Add(preferenceControl);
			this.Title = FeedsResources.AddFeedSubscription;
			
			WPFUtil.ParentToWin32Window(parent, this);
		}

		/// <summary>
		/// Returns the same channel the dialog edits. It holds only the defaults until
		/// PerformAction reads the input into it.
		/// </summary>
		public Channel GetNewSubscriptionFeed() 
		{
			return fChannel;
		}


        /// <summary>
        /// performAction()  	
        /// 
        /// Overrides the standard ActionAction method to read the input into 
        /// the feed and then performs the base action.
        /// 
        /// </summary>
        public override void PerformAction()
		{
            try
            {
                this.preferenceControl.ReadInput(fChannel);
            }
            catch (Exception e)
            {	// if the input can't be read, report it but close anyway.
                com.ibm.team.foundation.ui.ExceptionHandler.Handle(FeedsResources.Feed_Error_Dialog_Title, FeedsResources.Error_Saving_Properties, e);
            }
            // Runs after ReadInput, so the channel already holds the entered values when the base
            // action completes.
            base.PerformAction();
		}

        public override void CancelAction()
        {
            base.CancelAction();
        }

        private void EnableActionButton(bool isEnabled)
		{
			buttonPanel.EnableActionButton = isEnabled;
		}

		/// <summary>
		/// Item limiting is on at 400 items. Age limiting is off, with its limit at 0. Automatic
		/// update is off, although an interval of 3 is stored.
		/// </summary>
		private Channel CreateTemporaryFeed()
		{
			Channel feed = FeedFactory.DefaultInstance().CreateChannel();
			// populates default values
			feed.setUrl(string.Empty);
			feed.setTitle(string.Empty);
			feed.setDescription(string.Empty);
			feed.setCategory(FeedsConstants.SYSTEM_FEED_CATEGORY);
			feed.setUpdateInterval(3);
			feed.IsAutoUpdate = false;
			feed.IsLoadOnStartup = false;
			feed.IsLimitItem = true;
			feed.IsLimitAge = false;
			feed.setItemLimit(400);
			feed.setAgeLimit(0L);
			feed.Info.Level = Level.GLOBAL; 
			feed.IsExternalFeed = true;
			return feed;
		}
	}
}
