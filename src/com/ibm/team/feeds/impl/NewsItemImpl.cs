using System;
using System.Linq;
using System.ServiceModel.Syndication;
using System.Xml;
using com.ibm.team.feeds.model;

namespace com.ibm.team.feeds.impl
{
    /// <summary>
    /// A news item read from a feed: the syndication item as the feed gave it, plus the state the
    /// client keeps for it (read, deleted, visible, when it was received, its channel).
    /// </summary>
    public class NewsItemImpl : NewsItem
    {
        private readonly SyndicationItem item;
        private bool isRead;
        private bool deleted;
        private bool isVisible = true;
        private DateTime receiveDate;
        private Channel channel;

        public NewsItemImpl(SyndicationItem item)
        {
            this.item = item;
            this.receiveDate = DateTime.Now;
        }

        public String Title
        {
            get { return getTitle(); }
        }

        public String getTitle()
        {
            return item.Title != null ? item.Title.Text : null;
        }

        public void setTitle(String value)
        {
            item.Title = new TextSyndicationContent(value);
        }

        /// <summary>
        /// When the item last changed: its update time, or its publish time when the feed gives
        /// no update time (as RSS does not).
        /// </summary>
        public DateTimeOffset LastUpdatedDate
        {
            get { return item.LastUpdatedTime != DateTimeOffset.MinValue ? item.LastUpdatedTime : item.PublishDate; }
        }

        /// <summary>
        /// The address of the item: its alternate link, or else its first link.
        /// </summary>
        public String getLink()
        {
            SyndicationLink link = item.Links.FirstOrDefault(l => l.RelationshipType == null || l.RelationshipType == "alternate")
                ?? item.Links.FirstOrDefault();
            return link != null && link.Uri != null ? link.Uri.ToString() : null;
        }

        /// <summary>
        /// The summary of the item, or else the text of its content.
        /// </summary>
        public String getDescription()
        {
            if (item.Summary != null)
            {
                return item.Summary.Text;
            }
            TextSyndicationContent content = item.Content as TextSyndicationContent;
            return content != null ? content.Text : null;
        }

        public void setDescription(String value)
        {
            item.Summary = new TextSyndicationContent(value);
        }

        public DateTime getPublishDate()
        {
            return item.PublishDate.LocalDateTime;
        }

        public void setPublishDate(DateTime value)
        {
            item.PublishDate = new DateTimeOffset(value);
        }

        /// <summary>
        /// The event category of the item (the name, or term, of its first category).
        /// </summary>
        public String getCategory()
        {
            SyndicationCategory category = item.Categories.FirstOrDefault();
            return category != null ? category.Name : null;
        }

        /// <summary>
        /// The text of the extension element with this namespace and name, or null when the item
        /// has none.
        /// </summary>
        public String getCustomAttribute(String attributeNamespace, String name)
        {
            foreach (SyndicationElementExtension extension in item.ElementExtensions)
            {
                if (extension.OuterName == name && extension.OuterNamespace == attributeNamespace)
                {
                    using (XmlReader reader = extension.GetReader())
                    {
                        return reader.ReadElementContentAsString();
                    }
                }
            }
            return null;
        }

        public bool isIsRead()
        {
            return isRead;
        }

        public void setIsRead(bool value)
        {
            isRead = value;
        }

        public bool isDeleted()
        {
            return deleted;
        }

        public void setDeleted(bool value)
        {
            deleted = value;
        }

        public DateTime getReceiveDate()
        {
            return receiveDate;
        }

        public void setReceiveDate(DateTime value)
        {
            receiveDate = value;
        }

        public String getId()
        {
            return item.Id;
        }

        public void setId(String value)
        {
            item.Id = value;
        }

        public bool isIsVisible()
        {
            return isVisible;
        }

        public void setIsVisible(bool value)
        {
            isVisible = value;
        }

        /// <summary>
        /// The same news item object; two reads of one entry are different news items.
        /// </summary>
        public bool equals(Object obj)
        {
            return ReferenceEquals(this, obj);
        }

        public Channel getChannel()
        {
            return channel;
        }

        public void setChannel(Channel channel)
        {
            this.channel = channel;
        }

        /// <summary>
        /// True when the other item is the same entry of the feed unchanged: same id, title, link,
        /// description, category and update time.
        /// </summary>
        public bool sameContent(Object obj)
        {
            NewsItem other = obj as NewsItem;
            if (other == null)
            {
                return false;
            }
            return getId() == other.getId()
                && getTitle() == other.getTitle()
                && getLink() == other.getLink()
                && getDescription() == other.getDescription()
                && getCategory() == other.getCategory()
                && LastUpdatedDate == other.LastUpdatedDate;
        }
    }
}
