using System;
using System.Collections.Generic;
using System.Linq;

namespace com.ibm.team.feeds
{
    /// <summary>
    /// Registry for images for a certain category which are used for tasks, valid filters, and many more.
    /// 
    /// Also maintains a set of known categories for which the client associates icons.
    /// </summary>
    public class FeedsIconRegistry
    {
        /// <summary>
        /// A dictionary for all images to be used by the category given as the dictinary key.
        /// </summary>
        private readonly Dictionary<String, System.Uri> categoryIconCache;

        /// <summary>
        /// Created lazily on the first read of INSTANCE, with no lock around the creation.
        /// </summary>
        private static FeedsIconRegistry instance;
        public static FeedsIconRegistry INSTANCE
        {
            get
            {
                return instance == null ? instance = new FeedsIconRegistry() : instance;
            }
        }
        private readonly object lockimages = new Object();

        /// <summary>
        /// private constructor to hide standard constructor
        /// </summary>
        private FeedsIconRegistry()
            : base()
        {
            categoryIconCache = new Dictionary<string, Uri>();
        }
        
        /// <summary>
        /// Adds the image for the given category to the cache if it doesn't exist already.
        /// Associates this category as a known category and thus filters in this category will show feed items.
        /// </summary>
        /// <param name="category">category with which the given image should be associated with</param>
        /// <param name="image">image to be associated with the given category</param>
        public void AddImage(String category, System.Uri imageUri)
        {
            // The single-argument overload always registers the category as known for filtering.
            AddImage(category, imageUri, true);
        }

        /// <summary>
        /// Adds the image for the given category to the cache if it doesn't exist already.
        /// </summary>
        /// <param name="category">category with which the given image should be associated with</param>
        /// <param name="image">image to be associated with the given category</param>
        /// <param name="isFilterAssociated">specifies whether the given category should be associated with filters as well. True adds a known involved category.</param>
        public void AddImage(String category, System.Uri imageUri, bool isFilterAssociated)
        {
            lock (lockimages)
            {
                // The first registration wins. A later call for the same category keeps the
                // existing Uri but still marks the category known when isFilterAssociated is true.
                if (!categoryIconCache.ContainsKey(category))
                {
                    categoryIconCache.Add(category, imageUri);
                }
            }

            // Runs after lockimages is released, so only lockcategories is held while the category
            // is recorded.
            if (isFilterAssociated)
            {
                FeedsFilterRegistry.INSTANCE.AddToKnownCategories(category);
            }
        }

        /// <summary>
        /// Removes the image for the given category to the cache if it exists in it.
        /// </summary>
        /// <param name="category">category associated with the image to be removed from the cache</param>
        public void RemoveImage(String category)
        {
            lock (lockimages)
            {
                if (categoryIconCache.ContainsKey(category))
                {
                    // Removing the image leaves the category in the known categories of
                    // FeedsFilterRegistry.
                    categoryIconCache.Remove(category);
                }
            }
        }

        /// <summary>
        /// Returns the Uri of the image for the specified category.
        /// </summary>
        /// <param name="category">category to get image for</param>
        /// <returns>the URI of the image associated with the given category or null if there's no image associated with this category</returns>
        public System.Uri GetImageUri(String category)
        {
            // A null or empty category returns null without touching the cache. This read does not
            // take lockimages.
            if (!String.IsNullOrEmpty(category) && categoryIconCache.ContainsKey(category))
            {
                return (Uri)categoryIconCache[category];
            }

            return null;
        }

    }
}
