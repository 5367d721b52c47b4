/*
 * Immutable record of a persisted channel: its id, its project area id and its repository URL, all
 * set once by the constructor.
 */
using System;

namespace com.ibm.team.feeds.teamdashboard
{
    public class PersistedEventChannelInfo
    {
        public string ChannelId { get; private set; }
        public string ProjectAreaId { get; private set; }
        public string RepositoryUrl { get; private set; }

        public PersistedEventChannelInfo(String id, String pArea, String url)
        {
            ChannelId = id;
            ProjectAreaId = pArea;
            RepositoryUrl = url;
        }
    }
}
