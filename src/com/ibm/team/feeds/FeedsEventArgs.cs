using System;

using com.ibm.team.feeds.model;

namespace com.ibm.team.feeds
{
    /// <summary>
    /// Event data naming the Channel that raised a feeds event. The channel is fixed at
    /// construction and is not checked for null.
    /// </summary>
    public class FeedsEventArgs : EventArgs
    {
        /// <summary>
        /// the channel generating this event.
        /// </summary>
        private readonly Channel channel;

        public Channel Channel
        {
            get
            {
                return channel;
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="channel"></param>
        public FeedsEventArgs(Channel channel)
        {
            this.channel = channel;
        }

    }
}
