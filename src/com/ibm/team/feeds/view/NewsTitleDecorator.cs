using System;
using System.ComponentModel;
using System.Windows;
using com.ibm.team.feeds.model;
using com.ibm.team.feeds.events;

namespace com.ibm.team.feeds.view
{
	/// <summary>
	/// NewsTitleDecorator class is created to stop the loading icon next to the title 
	/// when the next feed cycle update completes. 
	/// Also, NewsItemViewPage is bound to this class so that it recieves update notifications to change the icon.
	/// </summary>
	class NewsTitleDecorator : INotifyPropertyChanged
	{
		private Channel	                     fChannel;
		private FeedsEventMediator           mediator = FeedsEventMediator.DefaultInstance;
		private Uri                          progressIcon;
		private Uri                          newsIcon;
                           

        /// <summary>
        /// Listens for status changes on all channels. The Icon notification fires only for the
        /// channel set here.
        /// </summary>
        public NewsTitleDecorator()
		{
			mediator.ChannelStatusChanged                 +=  OnChannelStatusChanged;
			this.progressIcon = FeedImagePool.GetImageUri(FeedImagePool.PROGRESS_ICON);
			this.newsIcon = FeedImagePool.GetImageUri(FeedImagePool.FEED_TITLE_ICON);
		}
		public Channel Channel
		{
			get { return this.fChannel; }
			set 
			{ 
				fChannel = value; 
			}
		}

		/// <summary>
		/// Returns the progress icon while the channel loads, otherwise the title icon. Channel
		/// must be set before a binding reads this.
		/// </summary>
		public Uri Icon
		{
			get { 
				if (fChannel.isLoading())
					return progressIcon;
				return newsIcon;
			}
		}

		private void OnChannelStatusChanged(object sender, ChannelEventArgs e)
		{
			// Status changes of other channels are ignored.
			if (fChannel != null && fChannel.Equals(e.Channel))
				OnPropertyChanged("Icon");
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region INotifyPropertyChanged

        // Create the OnPropertyChanged method to raise the event
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }

}
