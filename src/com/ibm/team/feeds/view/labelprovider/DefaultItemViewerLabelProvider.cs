/*
 * Fills an item viewer label from a bin of aggregated news items. The bin's most recent item
 * supplies the link, icons, date, colour and title text, and the title is prefixed with the item
 * count. The description combines each item in the bin. Items are sorted newest first and each is
 * rendered by NewsContentProvider in embeddable mode. When the bin holds more than one item, a
 * timeline date box comes before each entry. All items write into the label's CSS map, so the news
 * stylesheet is added only once.
 */
using System;
using com.ibm.team.feeds.view.javascript;
using com.ibm.team.feeds.model;
using System.Drawing;
using com.ibm.team.feeds.impl;
using System.Text;
using System.Collections.Generic;
using com.ibm.team.feeds.view;
using com.ibm.team.feeds.aggregator;
using com.ibm.team.feeds.utils;
using com.ibm.team.feeds.text;

namespace com.ibm.team.feeds.view.labelprovider {
    public class DefaultItemViewerLabelProvider : IItemViewerLabelProvider {
        
        /* (RGB=0,0,128) = (Hex 000080) = NavyBlue */
        readonly Color MYCOLOR = Color.FromArgb(0, 0, 128);

        private string fSpacerImgUrl;

        public DefaultItemViewerLabelProvider() {
            // Resolves the spacer image from the image pool and builds its resource URL once, so
            // every date box reuses it.
            Uri FeedImagePoolImage = FeedImagePool.GetImageUri("spacer.gif"); //$NON-NLS-1$
            fSpacerImgUrl = FeedsUtils.CreateResourceURL(FeedImagePoolImage, "spacer.gif"); //$NON-NLS-1$
        }
        
        /// <summary>
        /// Only a bin with a most recent item updates the label. Any other element, or a bin whose
        /// GetMostRecent returns null, leaves the label fields as they were.
        /// </summary>
        public void UpdateLabel(ItemViewerLabel label, object element){
            if (element is NewsitemAggregationBin){
                NewsItemWrapper newsItemWrapper = ((NewsitemAggregationBin)element).GetMostRecent();
                if (newsItemWrapper != null){
                    label.Title = getTitle((NewsitemAggregationBin)element);
                    label.Link = newsItemWrapper.Handle.getLink();
                    label.ImageToolTip = string.Empty;
                    label.Image = GetImage(newsItemWrapper);
                    label.SecondaryImage = GetSecondaryImage(newsItemWrapper);
                    label.SecondaryImageTooltip = GetSecondaryImageToolTip(newsItemWrapper);
                    label.Description = getDescription((NewsitemAggregationBin)element, label);
                    label.Date = newsItemWrapper.LastUpdateDate;
                    label.Color = GetLabelColor(newsItemWrapper);
                }
            }
        }

        private string getTitle(NewsitemAggregationBin element) {
            String title = string.Empty;
            
            if (element == null) {
                
                return title;
            }
            
            // A bin of three items whose latest title is "Build failed" gives "[3] Build failed".
            // A single item gets no prefix.
            if (element.GetItems().Count > 1) {
                title = "[" + element.GetItems().Count + "] "; //$NON-NLS-1$  //$NON-NLS-2$
            }
            

            NewsItemWrapper itemWrapper = element.GetMostRecent();
            if (itemWrapper != null) {
                // The title is read as XML text and converted to plain text before it is appended.
                title += XMLString.createFromXMLText(itemWrapper.Handle.getTitle()).getPlainText();
            }
            

            return title;
        }
            
        private String getDescription(NewsitemAggregationBin element, ItemViewerLabel label) {
            // Embeddable page info makes NewsHTMLGenerator emit only each item's description,
            // without headline or date.
            PageInfo pinfo = new PageInfo();
            pinfo.IsEmbeddeble = true;
            NewsContentProvider provider = new NewsContentProvider();
                    
            if (element == null) {
                return string.Empty;
            }
            System.Text.StringBuilder strBuf = new StringBuilder();
            
            // The next step sorts this list in place, newest first, using NewsItemDateComparer.
            List<NewsItemWrapper> items = element.GetItems();
            
            // sort
            items.Sort(new NewsItemDateComparer());
            
            // build html contribution of changegroup
            for (int i = 0; i < items.Count; i++) {
                NewsItemWrapper item = items[i];
                // Date boxes appear only when the bin has more than one item. From the second item
                // on, a <br/> separates each entry from the previous one.
                if (items.Count > 1) {
                    strBuf.Append(i > 0 ? "<br/>" : ""); //$NON-NLS-1$
                    renderTimelineDateBox(strBuf, item.LastUpdateDate);
                }
            
                // Every item shares the label.CSS map. This relies on NewsHTMLGenerator skipping
                // its stylesheet when the key is already present.
                provider.generateContentAsHTML(label.CSS, strBuf, item.Handle, pinfo);
            }

            return strBuf.ToString();
        }

        private Uri GetImage(NewsItemWrapper newsItemWrapper) {
            string category = newsItemWrapper.Handle.getCategory();
            // The item's category picks an icon from the registry. With no registered icon, the
            // generic news icon is used.
            Uri imageUri = FeedsIconRegistry.INSTANCE.GetImageUri(category);
            if (imageUri == null) {
                imageUri = FeedImagePool.GetImageUri(FeedImagePool.NEWS_ICON);
            }

            return imageUri;
        }

        private Uri GetSecondaryImage(NewsItemWrapper newsItemWrapper) {
            String relation = null; //$NON-NLS-1$
            // A null wrapper leaves relation null, and that null is still passed to
            // GetSecondaryImageUri.
            if (newsItemWrapper != null) {
                relation = ClientFeedUtils.INSTANCE.getRelation(newsItemWrapper.Handle);
            }
            return FeedsUtils.GetSecondaryImageUri(relation);
        }

        private string GetSecondaryImageToolTip(NewsItemWrapper newsItemWrapper) {
            String relation = null;
            if (newsItemWrapper != null) {
                relation = ClientFeedUtils.INSTANCE.getRelation(newsItemWrapper.Handle);
            }

            // A tooltip is produced only for a non-empty relation, using the localized relation
            // pattern. Otherwise it stays empty.
            if (!string.IsNullOrEmpty(relation)) {
                return String.Format(resources.FeedsResources.DefaultItemViewLabelProvider_RELATION, relation);
            }
            return string.Empty;
        }

        /// <summary>
        /// The owner relation takes precedence over the channel colour. With neither, Color.Empty
        /// is returned. The method is virtual, so a subclass can change the colouring.
        /// </summary>
        public virtual Color GetLabelColor(NewsItemWrapper newsItemWrapper) {
            NewsItem newsitem = newsItemWrapper.Handle;
            String relation = ClientFeedUtils.INSTANCE.getRelation(newsitem);
            if (FeedsConstants.SUBJREL_OWNER.Equals(relation)) {
                return MYCOLOR;
            }
            
            if (newsitem.getChannel() != null) {
                return newsitem.getChannel().getColor();
            }

            return Color.Empty;
        }

        /// <summary>
        /// Writes a subtitle with the formatted date, followed by two separator divs that each hold
        /// the 1-pixel-high spacer image.
        /// </summary>
        private void renderTimelineDateBox(StringBuilder strBuf, DateTime d) {
            strBuf.Append("<div class=\"timelineBoxSubTitle\" style=\"font-weight: normal;\">" + MediumDateFormat(d) + "</div>"); //$NON-NLS-1$ //$NON-NLS-2$
            strBuf.Append("<div class=\"timelineBoxSeparator1\" style=\"margin-left: 0px;\"><img src=\"" + fSpacerImgUrl + "\" height=\"1\" /></div>\n"); //$NON-NLS-1$ //$NON-NLS-2$
            strBuf.Append("<div class=\"timelineBoxSeparator2\" style=\"margin-left: 0px;\"><img src=\"" + fSpacerImgUrl + "\" height=\"1\" /></div>\n"); //$NON-NLS-1$ //$NON-NLS-2$
        }

        private string MediumDateFormat(DateTime date) {
            // The "f" standard format gives the full date with short time in the current culture.
            return String.Format("{0:f}", date); //$NON-NLS-1$
        }   
    }

    /// <summary>
    /// Compare checks y against x, reversing the natural order, so sorting puts the most recently
    /// updated item first.
    /// </summary>
    internal class NewsItemDateComparer : Comparer<NewsItemWrapper>
    {
        public override int Compare(NewsItemWrapper x, NewsItemWrapper y)
        {
            return y.LastUpdateDate.CompareTo(x.LastUpdateDate);
        }
    }
}
