/*
 * Tree node that exposes a NewsItem to WPF bindings. Its properties read the wrapped item on every
 * get, and setting MarkedRead raises change notices for the properties that derive from read
 * state. A NEWSITEM node expands lazily: GenericTreeItem.IsExpanded swaps its placeholder for a
 * single FRAME node. That node's FileName points at a temporary HTML file built from the item's
 * description.
 */
using System;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.feeds.model;
using com.ibm.team.feeds.resources;
using com.ibm.team.foundation.ui.labels;

namespace com.ibm.team.feeds.impl
{
    public class NewsItemWrapper : GenericTreeItem
    {
        private NewsItemType itemType;
        private String fileName;
        private Uri icon;
        private NewsItem handle;

        public NewsItemType ItemType
        {
            get { return this.itemType; }
        }

        public String FileName
        {
            get { return this.fileName; }
        }

        public NewsItem Handle
        {
            get { return this.handle; }
        }

        public NewsItemWrapper Wrapper
        {
            get { return this; }
        }

        public String Summary
        {
            get { return FeedsUtils.ApplyStyleSheet(handle.getDescription()); }
        }

        public Uri BlankIcon { get { return FeedsUtils.GetBlankIcon(); } }

        /// <summary>
        /// Picks the read or unread icon from read state; it raises no change notice of its own and
        /// is refreshed through MarkedRead's setter.
        /// </summary>
        public Uri ToggleIcon
        {
            get
            {
                return handle.isIsRead() ? FeedImagePool.GetImageUri(FeedsConstants.READ_NEWSITEM_ICON) : FeedImagePool.GetImageUri(FeedsConstants.UNREAD_NEWSITEM_ICON);
            }
        }

        /// <summary>
        /// The negation of read state; the setter discards any value, so a two-way binding cannot
        /// change read state through this property.
        /// </summary>
        public Boolean? IsUnread
        {
            get
            {
                if (handle.isIsRead())
                {
                    return false;
                }
                else if (!handle.isIsRead())
                {
                    return true;
                } else
                    return null;
            }
            set
            {
                return;
            }
        }

        /// <summary>
        /// Writes read state to the item and notifies IsUnread, ToggleIcon and FontWeight, which
        /// all derive from it; MarkedRead itself raises no notice.
        /// </summary>
        public Boolean MarkedRead {
            get
            {
                return handle.isIsRead();
            }
            set
            {
                handle.setIsRead(value);
                OnPropertyChanged("IsUnread");
                OnPropertyChanged("ToggleIcon");
                OnPropertyChanged("FontWeight");
            }
        }

        public String Url
        {
            get { return handle.getLink(); }
        }

        public String Date
        {
            get
            {
                DateTime lastUpdated = handle.LastUpdatedDate.LocalDateTime;
                return DateLabelProvider.GetDateLabel(lastUpdated);
            }
        }

        /// <summary>
        /// The later of the local last-updated time and the publish date: updated 10:00 and
        /// published 09:00 gives 10:00, and on a tie the publish date is returned.
        /// </summary>
        public DateTime LastUpdateDate
        {
            get
            {
                DateTime lastUpdated = handle.LastUpdatedDate.LocalDateTime;
                DateTime publishedDate = handle.getPublishDate();
                DateTime d = lastUpdated.CompareTo(publishedDate) > 0 ? lastUpdated : publishedDate;
                return d;
            }
        }

        /// <summary>
        /// Bold for unread items, normal for read ones.
        /// </summary>
        public FontWeight FontWeight
        {
            get
            {
                if (handle.isIsRead())
                {
                    return FontWeights.Normal;
                }
                else
                {
                    return FontWeights.Bold;
                }
            }
        }

        public NewsItemWrapper(GenericTreeItem parent, String displayName, NewsItemType itemType, String fileName, NewsItem handle, bool addDummyChild) :
            base(displayName, parent, addDummyChild)
        {
            this.itemType = itemType;
            this.fileName = fileName;
            this.handle = handle;
            this.icon = icon;
        }

        /// <summary>
        /// Runs when IsExpanded opens a node that held the placeholder; only NEWSITEM nodes get a
        /// child.
        /// </summary>
        protected override void LoadChildItems()
        {
            if (itemType != NewsItemType.NEWSITEM)
                return;

            String htmlFileName = null;

            // Without a wrapped item the FRAME child gets a null file name.
            if (handle != null)
                htmlFileName = FeedsUtils.CreateTempHtmlFile(handle.getDescription());
            
            // The FRAME child has no item and no placeholder, so expanding it loads nothing.
            NewsItemWrapper child = new NewsItemWrapper(this, FeedsLibraryResources.SUMMARY, NewsItemType.FRAME, htmlFileName, null, false);
            // Clearing first leaves exactly one child even if the collection already held
            // something.
            this.Children.Clear();
            this.Children.Add(child);
            // The load is done, so the node takes expand and collapse requests again.
            isOpComplete = true;
        }

        /// <summary>
        /// Collapsing keeps the loaded child, so a later expand finds real children and skips
        /// reloading; this only reopens the node to expand and collapse requests.
        /// </summary>
        protected override void UnloadChildItems()
        {
            isOpComplete = true;
        }

        public void FireOnPropertyChangedEvent(String propertyName)
        {
            OnPropertyChanged(propertyName);
        }
    } 
}
