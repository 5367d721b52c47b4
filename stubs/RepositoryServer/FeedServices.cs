// Stand-in for the team repository server, for tests and the example: the feed service. It holds the
// events of the repository and serves each feed (a URL of the feed service with a provider and
// filters) as an Atom document built from them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace RepositoryServerStub
{
    /// <summary>
    /// The events of the stand-in and <c>GET service/com.ibm.team.repository.common.internal.IFeedService</c>:
    /// <c>provider</c> picks the events (build, team, WorkItem, scmUserHistory, usermodified),
    /// <c>project_area_id</c> and <c>team_area</c> narrow them to an area, <c>user</c> names the reader (for
    /// usermodified: the user whose changes are reported), <c>since</c> (ISO-8601) keeps the newer ones and
    /// <c>maxResults</c> the newest ones. The reply is an Atom feed, newest entry first; each entry carries
    /// the repository URL and the item id as extension elements of the syndication namespace and the
    /// modifier's item id in the feed namespace, as the client reads them.
    /// </summary>
    public sealed class FeedServices
    {
        public const string FeedServicePath = "service/com.ibm.team.repository.common.internal.IFeedService";

        private const string Atom = "http://www.w3.org/2005/Atom";
        private const string SyndicationNamespace = "http://www.ibm.com/jazz/0.1.0/syndication";
        private const string FeedNamespace = "http://www.ibm.com/team/Feed";

        private readonly RepositoryServer server;
        private readonly RepositoryData data;
        private readonly List<FeedEventRecord> events = new List<FeedEventRecord>();

        internal FeedServices(RepositoryServer server, RepositoryData data, ResourceRegistry resources)
        {
            this.server = server;
            this.data = data;
            resources.Add("GET", FeedServicePath, call =>
            {
                lock (data.Sync)
                {
                    return ResourceReply.Bytes("application/atom+xml; charset=utf-8", Feed(call));
                }
            });
        }

        /// <summary>
        /// Adds an event of the provider (build, team, WorkItem, scmUserHistory or usermodified);
        /// returns its id. It happened now, unless a time is given.
        /// </summary>
        public string AddEvent(string provider, string category, string title, string summary = null, string authorUserId = null,
            string projectAreaId = null, string teamAreaId = null, string itemId = null, DateTime? published = null)
        {
            lock (data.Sync)
            {
                FeedEventRecord record = new FeedEventRecord
                {
                    Id = RepositoryData.NewId(),
                    Provider = provider,
                    Category = category,
                    Title = title,
                    Summary = summary ?? string.Empty,
                    Published = (published ?? DateTime.UtcNow).ToUniversalTime(),
                    AuthorItemId = authorUserId != null ? data.RequireUser(authorUserId).ItemId : null,
                    ProjectAreaId = projectAreaId != null ? data.RequireArea(projectAreaId).ProjectAreaId : null,
                    TeamAreaId = teamAreaId != null ? data.RequireArea(teamAreaId).ItemId : null,
                    ItemId = itemId,
                };
                events.Add(record);
                return record.Id;
            }
        }

        private byte[] Feed(ResourceCall call)
        {
            string provider = call.Get("provider");
            string itemType = call.Get("itemType");
            string projectAreaId = call.Get("project_area_id");
            string teamAreaId = call.Get("team_area");
            string user = call.Get("user");
            DateTime since = DateTime.MinValue;
            string sinceText = call.Get("since");
            if (!string.IsNullOrEmpty(sinceText))
                since = DateTime.Parse(sinceText, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
            int max;
            if (!int.TryParse(call.Get("maxResults"), NumberStyles.Integer, CultureInfo.InvariantCulture, out max))
                max = 100;

            UserRecord subject = provider == "usermodified" && user != null ? data.FindUserByUserId(user) : null;
            IEnumerable<FeedEventRecord> selected = events
                .Where(e => (provider == null && itemType == null) || e.Provider == (provider ?? itemType))
                .Where(e => projectAreaId == null || e.ProjectAreaId == projectAreaId)
                .Where(e => teamAreaId == null || e.TeamAreaId == teamAreaId)
                .Where(e => subject == null || e.AuthorItemId == subject.ItemId)
                .Where(e => Truncated(e.Published) > since)
                .OrderByDescending(e => e.Published)
                .Take(max);

            string root = server.RootUri.ToString().TrimEnd('/');
            MemoryStream buffer = new MemoryStream();
            XmlWriterSettings settings = new XmlWriterSettings { Encoding = new UTF8Encoding(false) };
            using (XmlWriter xml = XmlWriter.Create(buffer, settings))
            {
                xml.WriteStartDocument();
                xml.WriteStartElement("feed", Atom);
                xml.WriteAttributeString("xmlns", "syndication", null, SyndicationNamespace);
                xml.WriteAttributeString("xmlns", "team.feed", null, FeedNamespace);
                xml.WriteElementString("title", Atom, Title(provider ?? itemType, projectAreaId, teamAreaId, subject));
                xml.WriteElementString("id", Atom, root + "/" + FeedServicePath + "?provider=" + (provider ?? itemType));
                xml.WriteElementString("updated", Atom, AtomDate(events.Count > 0 ? events.Max(e => e.Published) : DateTime.UtcNow));
                foreach (FeedEventRecord e in selected)
                {
                    xml.WriteStartElement("entry", Atom);
                    xml.WriteElementString("id", Atom, "urn:event:" + e.Id);
                    xml.WriteElementString("title", Atom, e.Title);
                    xml.WriteElementString("published", Atom, AtomDate(e.Published));
                    xml.WriteElementString("updated", Atom, AtomDate(e.Published));
                    xml.WriteStartElement("link", Atom);
                    xml.WriteAttributeString("rel", "alternate");
                    xml.WriteAttributeString("href", e.ItemId != null ? root + "/resource/itemOid/" + e.ItemId : root + "/events/" + e.Id);
                    xml.WriteEndElement();
                    xml.WriteStartElement("category", Atom);
                    xml.WriteAttributeString("term", e.Category);
                    xml.WriteEndElement();
                    xml.WriteStartElement("summary", Atom);
                    xml.WriteAttributeString("type", "html");
                    xml.WriteString(e.Summary);
                    xml.WriteEndElement();
                    UserRecord author = e.AuthorItemId != null ? data.FindUserByItemId(e.AuthorItemId) : null;
                    if (author != null)
                    {
                        xml.WriteStartElement("author", Atom);
                        xml.WriteElementString("name", Atom, author.Name);
                        xml.WriteElementString("email", Atom, author.EmailAddress);
                        xml.WriteEndElement();
                        xml.WriteElementString("team.feed", "modifier", FeedNamespace, author.ItemId);
                    }
                    xml.WriteElementString("syndication", "repositoryURL", SyndicationNamespace, root + "/");
                    if (e.ItemId != null)
                        xml.WriteElementString("syndication", "itemId", SyndicationNamespace, e.ItemId);
                    xml.WriteEndElement();
                }
                xml.WriteEndElement();
                xml.WriteEndDocument();
            }
            return buffer.ToArray();
        }

        private string Title(string provider, string projectAreaId, string teamAreaId, UserRecord subject)
        {
            ProcessAreaRecord area = data.FindArea(teamAreaId ?? projectAreaId ?? string.Empty);
            return "Events" + (provider != null ? " (" + provider + ")" : string.Empty)
                + (area != null ? " of " + area.Name : string.Empty)
                + (subject != null ? " by " + subject.Name : string.Empty);
        }

        /// <summary>The time to the second, as the feed writes it (and the client sends it back as since).</summary>
        private static DateTime Truncated(DateTime value)
        {
            return new DateTime(value.Ticks - value.Ticks % TimeSpan.TicksPerSecond, DateTimeKind.Utc);
        }

        private static string AtomDate(DateTime value)
        {
            return Truncated(value).ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);
        }
    }
}
