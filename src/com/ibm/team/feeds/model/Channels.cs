/*
 * Collection of channels that exposes its internal list and a membership test.
 */
using System.Collections.Generic;

namespace com.ibm.team.feeds.model
{
    public interface Channels
    {
        List<Channel> GetInternalContents();
        bool Contains(Channel channel);
    }
}
