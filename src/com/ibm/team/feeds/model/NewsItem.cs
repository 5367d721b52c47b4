using System;

namespace com.ibm.team.feeds.model
{
    /// <summary>
    /// Levels of the repository structure. GLOBAL is a feed of no repository (an external one),
    /// TEAM a feed about the people of a repository rather than one team area.
    /// </summary>
    public enum Level { REPOSITORY, PROJECT_AREA, TEAM_AREA, LOGIN, DEFAULT, GLOBAL, TEAM };

    public enum NewsItemType { WORKITEM, BUILD, CHANGESET, NEWSITEM, FRAME, NONE, COMPONENT_CHANGE, WORKITEM_ACTION_COMMENT };
    
    /// <summary>
    /// One entry in a feed; custom attributes are looked up by namespace URI and tag name.
    /// </summary>
    public interface NewsItem
    {
        String Title { get; }
        String getTitle();

        void setTitle(String value);

        DateTimeOffset LastUpdatedDate { get; }

        String getLink();

        String getDescription();

        void setDescription(String value);

        DateTime getPublishDate();

        void setPublishDate(DateTime value);

        String getCategory();

        /// <summary>
        /// Returns null when the attribute is missing, and callers test for that.
        /// </summary>
        String getCustomAttribute(String attributeNamespace, String name);

        bool isIsRead();

        void setIsRead(bool value);

        bool isDeleted();

        void setDeleted(bool value);
        DateTime getReceiveDate();

        void setReceiveDate(DateTime value);

        String getId();

        void setId(String value);

        bool isIsVisible();

        void setIsVisible(bool value);

        bool equals(Object obj);

        Channel getChannel();

        void setChannel(Channel channel);

        /// <summary>
        /// Compares content, while equals and Channel.contains go by identity.
        /// </summary>
        bool sameContent(Object obj);
    }
}
