using System.Collections.Generic;
using com.ibm.team.feeds.model;

namespace com.ibm.team.feeds.impl
{
    /// <summary>
    /// The subscribed channels, in the order they were added.
    /// </summary>
    public class ChannelsImpl : Channels
    {
        private readonly List<Channel> channels = new List<Channel>();

        /// <summary>
        /// The live list: adding to or removing from it changes this collection.
        /// </summary>
        public List<Channel> GetInternalContents()
        {
            return channels;
        }

        public bool Contains(Channel channel)
        {
            return channels.Contains(channel);
        }
    }
}
