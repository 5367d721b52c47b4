// Stand-in for the team repository server, for tests and the example: an event the feeds report.
using System;

namespace RepositoryServerStub
{
    /// <summary>
    /// An event: the provider whose feeds carry it (build, team, WorkItem, scmUserHistory,
    /// usermodified), its category, title and summary, when it happened, who caused it, and the
    /// project area, team area and item it is about.
    /// </summary>
    internal sealed class FeedEventRecord
    {
        public string Id;
        public string Provider;
        public string Category;
        public string Title;
        public string Summary;
        public DateTime Published;
        public string AuthorItemId;
        public string ProjectAreaId;
        public string TeamAreaId;
        public string ItemId;
    }
}
