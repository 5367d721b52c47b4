using System;
using System.Collections.Generic;
using System.Linq;

namespace com.ibm.team.foundation.notificationframework.utils
{
    /*
     * Pool to cache image resources of the NotificationFramework
     */
    class ImagePool
    {
        private static readonly string ASSEMBLY_PATH = typeof(ImagePool).Assembly.GetName().Name;
        private static readonly string IMAGE_PATH_PREFIX = "pack://application:,,,/" + ASSEMBLY_PATH + ";component/images/";
        private const string PACK_NAME = "pack://application:,,,/";
        private const string COMPONENT_RESOURCE_PATH = ";component/images/";
        
        public const string DisabledPreviousIcon = "previous_disabled.gif";
        public const string EnabledPreviousIcon = "previous_enabled.gif";
        public const string DisabledNextIcon = "next_disabled.gif";
        public const string EnabledNextIcon = "next_enabled.gif";
        
        private readonly Dictionary<String, Uri> imageUriCache;

        private static ImagePool instance; // Singleton instance
        
        /// The singleton access method.
        public static ImagePool Instance
        {
            get
            {
                // The pool is created on first use.
                return instance ?? (instance = new ImagePool());
            }
        }

        // prevents external instantiation
        private ImagePool()
        {
            imageUriCache = new Dictionary<string, Uri>();
        }

        /* Creates a image uri with the given name or returns an uri from cache, if once created */
        public Uri GetImageUri(String iconName)
        {
            return GetImageUri(iconName, false);
        }

        /* Creates a image uri with the given name or returns an uri from cache, if once created */
        public Uri GetImageUri(String iconName, bool cache)
        {
            // Returns image uri from cache, if available
            if (cache && imageUriCache.ContainsKey(iconName))
            {
                return imageUriCache[iconName];
            }
            // Create uri
            var uri = new Uri( IMAGE_PATH_PREFIX + iconName, UriKind.Absolute);
            // Put uri to cache
            if (cache)
            {
                imageUriCache.Add(iconName, uri);
            }
            return uri;
        }
    }
}
