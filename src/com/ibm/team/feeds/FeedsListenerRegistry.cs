using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using com.ibm.team.feeds.impl;
using com.ibm.team.feeds.model;

namespace com.ibm.team.feeds
{
    /// <summary>
    /// Registry for IFeedListeners. Feed dispatches the news item to all registered listeners for further processing (e.g. interop)
    /// </summary>
    public class FeedsListenerRegistry
    {
        /// <summary>
        /// Created lazily on the first read of DefaultInstance.
        /// </summary>
        private static FeedsListenerRegistry instance;
        private HashSet<IFeedsListener> listeners;

        /// <summary>
        /// Default instance of FeedListenerRgeistry
        /// If not already exists instantiates a new instance and returns it.
        /// </summary>
        public static FeedsListenerRegistry DefaultInstance
        {
            get
            {
                if (instance==null)
                {
                    instance = new FeedsListenerRegistry();
                }
                return instance;
            }
        }

        /// <summary>
        /// Private constructor to hide standard constructor and to enforce singleton instance creation
        /// </summary> 
        private FeedsListenerRegistry() : base()
        {
            listeners = new HashSet<IFeedsListener>();
        }

        /// <summary>
        /// Register the given IFeedsListener in the registry
        /// </summary>
        /// <param name="listener">IFeedsListener to be registered</param>
        public void Register(IFeedsListener listener)
        {
            // Backed by a HashSet, so registering the same listener again, by its Equals, has no
            // effect.
            this.listeners.Add(listener);
        }

        /// <summary>
        /// Unregister the given IFeedsListener from the registry
        /// </summary>
        /// <param name="listener">listener to be unregistered</param>
        public void Unregister(IFeedsListener listener)
        {
            if (listeners.Contains(listener))
            {
                listeners.Remove(listener);
            }
        }

        /// <summary>
        /// Notify all listeners with the given newsItem (if appropriate to going listeners)
        /// </summary>
        /// <param name="newsItem"></param>
        /// <returns></returns>
        public bool NotifyListeners(NewsItem newsItem, String repositoryUri)
        {
            // A new dictionary is built for each news item and shared by every CanHandle call and
            // by the one Handle call.
            Dictionary<String, String> newsItemParms = new Dictionary<string, string>(6);
            InitParams(newsItemParms, newsItem, repositoryUri);

            // Only the first listener whose CanHandle returns true is called, and its Handle
            // result is returned. HashSet order is not registration order, so when several
            // listeners accept, which one runs is not set by Register order.
            foreach (IFeedsListener listener in listeners)
            {
                if (listener.CanHandle(newsItemParms))
                {
                    return listener.Handle(newsItemParms);
                }
            }
            // Returns false when no listener accepts the item, or when none are registered.
            return false;
        }

        /// <summary>
        /// Matches the URI's against the template.
        /// </summary>
        /// <param name="baseAddress">the base address of the service</param>
        /// <param name="fullUri">the full URI to match to the template</param>
        /// <param name="template">URI template to match the full URI to</param>
        /// <returns>true if the full URI matches the template, otherwise return false</returns>
        public static bool Match(Uri baseAddress, Uri fullUri, UriTemplate template)
        {
            UriTemplateMatch match;
            return FeedsListenerRegistry.Match(baseAddress, fullUri, template, out match);
        }

        /// <summary>
        /// Matches the URI against the template and returns the mathc object in case of successful match
        /// </summary>
        /// <param name="baseAddress">the base address of the service</param>
        /// <param name="fullUri">the full URI to match to the template</param>
        /// <param name="template">URI template to match the full URI to</param>
        /// <returns>true if the full URI matches the template, otherwise return false</returns>
        public static bool Match(Uri baseAddress, Uri fullUri, UriTemplate template, out UriTemplateMatch result)
        {
            // UriTemplate.Match returns null when fullUri does not match the template relative to
            // baseAddress.
            result = template.Match(baseAddress, fullUri);
            return result != null;
        }

        /// <summary>
        /// Returns true if the given newsItem can be handle by one of the given types.
        /// </summary>
        /// <param name="item">the newsItem to be matched</param>
        /// <param name="categories">the categories the newsItem should match</param>
        /// <returns>true of the given item matches one of the given types</returns>
        public static bool Match(NewsItem item, String[] categories)
        {
            // A null item, null categories or an empty item category gives false. Categories are
            // compared exactly and case-sensitively.
            if (item != null && categories != null)
            {
                String category = item.getCategory();
                if (!String.IsNullOrEmpty(category))
                {
                    foreach (String c in categories)
                    {
                        if (c.Equals(category))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Initializes the HashSet with all possible interop data from the given newsItem and the current repository
        /// </summary>
        /// <param name="newsItemParms"></param>
        /// <param name="newsItem"></param>
        /// <param name="repositoryUri"></param>
        private void InitParams(Dictionary<String, String> newsItemParms, NewsItem newsItem, String repositoryUri)
        {
            // Dictionary.Add throws on a duplicate key, so Clear keeps a reused dictionary valid.
            // resourceURL is read under PROCESS_NAMESPACE_URI; the other attributes are read under
            // DEFAULT_EXTENSION_NAMESPACE_URI.
            newsItemParms.Clear();
            newsItemParms.Add("repositoryUri", repositoryUri);
            newsItemParms.Add("resourceURL", newsItem.getCustomAttribute(FeedsConstants.PROCESS_NAMESPACE_URI, FeedsConstants.CUSTOM_TAG_RESOURCE_URL));
            newsItemParms.Add("category", newsItem.getCategory());
            newsItemParms.Add("itemId", newsItem.getCustomAttribute(FeedsConstants.DEFAULT_EXTENSION_NAMESPACE_URI, FeedsConstants.CUSTOM_TAG_ITEM_ID));
            newsItemParms.Add("workspaceId", newsItem.getCustomAttribute(FeedsConstants.DEFAULT_EXTENSION_NAMESPACE_URI, FeedsConstants.CUSTOM_TAG_WORKSPACE));
            newsItemParms.Add("componentId", newsItem.getCustomAttribute(FeedsConstants.DEFAULT_EXTENSION_NAMESPACE_URI, FeedsConstants.CUSTOM_TAG_COMPONENT));
            newsItemParms.Add("newsLink", newsItem.getLink());
        }
    }
}
