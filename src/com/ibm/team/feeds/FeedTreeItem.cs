/*
 * A tree node for a single feed with a fixed feed icon, an error flag shown through overlay and
 * underlay icons, and a font weight and style for bindings. Its sort key follows its name, because
 * the constructor and NameChanged both copy Name into SortAttribute. Each settable property raises
 * a change notification so bound views update.
 */
using System;
using com.ibm.team.foundation.ui;
using com.ibm.team.feeds.resources;
using System.Windows;
using com.ibm.team.process.ui.feeds;

namespace com.ibm.team.feeds
{
    public class FeedTreeItem : TreeItem, IFeedTreeItem
    {
        /// <summary>
        /// Resolved once when the type is first used and shared by all instances.
        /// </summary>
        private static readonly Uri icon = FeedImagePool.GetImageUri(FeedImagePool.FEED_TITLE_ICON);
        private object handle;
        private Uri overlay;
        private Uri underlay;
        private bool hasError;
        private FontWeight fontWeight;
        private FontStyle fontStyle;

        public FeedTreeItem(string strname, TreeItem parent, object ohandle, bool hasError) : 
            base(strname, icon, parent, ohandle)
        {
            handle = ohandle;
            // Goes through the property setter, which acts only on a change. hasError starts
            // false, so a feed created without an error keeps Overlay and Underlay null until the
            // flag later flips.
            HasError = hasError;
            this.SortAttribute = this.Name;
        }

        protected override void NameChanged()
        {
            this.SortAttribute = this.Name;
        }

        public bool HasError
        {
            get { return hasError; }
            set
            {
                // The two icons never appear together. Setting true gives an error overlay and no
                // underlay, and setting false afterwards gives no overlay and a blank underlay.
                if (hasError != value)
                {
                    hasError = value;
                    Overlay = GetOverlayIcon(value);
                    Underlay = GetUnderlayIcon(value);
                }
            }
        }

        public Uri Overlay
        {
            get
            {
                return this.overlay;
            }

            set
            {
                this.overlay = value;
                // The name passed must match the property name, or bindings to Overlay will not
                // refresh.
                OnPropertyChanged("Overlay");
            }
        }

        public Uri Underlay
        {
            get
            {
                return this.underlay;
            }

            set
            {
                this.underlay = value;
                OnPropertyChanged("Underlay");
            }
        }

        private Uri GetOverlayIcon(bool error)
        {
            Uri imgUri = null;
            if (error)
            {
                imgUri = FeedImagePool.GetImageUri(FeedImagePool.ERROR);
            }
            return imgUri;
        }

        private Uri GetUnderlayIcon(bool error)
        {
            Uri imgUri = null;
            if (!error)
            {
                imgUri = FeedImagePool.GetImageUri(FeedImagePool.BLANK_OVER_ICON);
            }
            return imgUri;
        }

        public FontWeight FontWeight
        {
            set
            {
                this.fontWeight = value;
                OnPropertyChanged("FontWeight");
            }

            get
            {
                return this.fontWeight;
            }
        }

        public FontStyle FontStyle
        {
            set
            {
                this.fontStyle = value;
                OnPropertyChanged("FontStyle");
            }

            get
            {
                return this.fontStyle;
            }
        }
    }
}
