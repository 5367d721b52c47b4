using System;

namespace com.ibm.team.foundation.ui.filters
{
    /// <summary>
    /// ItemViewerFilter wraps an IFilter implementation together with its id, display name,
    /// group, sort order and optional image.
    /// Filters with a sort order are ordered by it, otherwise they are ordered alphabetically.
    /// </summary>
    public class ItemViewerFilter : IComparable
    {
        /// <summary>
        /// These values are passed as the constructor's type argument and are not validated.
        /// </summary>
        public static readonly int GROUP_DISPLAY = 0;
        public static readonly int GROUP_HIDE = 1;
        public static readonly int GROUP_SCOPE = 2;
        public static readonly int GROUP_SEARCH = 3;

        public static readonly String FILTER_PROPERTY = "filter";

        /// <summary>
        /// Holds a flag indicating that the viewer filter is enabled
        /// </summary>
        public bool IsFilterEnabled
        {
            // Starts equal to IsEnabledByDefault. Changing either one later does not change the
            // other.
            get;
            set;
        }
        
        /// <summary>
        /// Use this to customize the default filter's enabled state after the filter is created
        /// </summary>
        public bool IsEnabledByDefault
        {
            // Setting this after construction does not change IsFilterEnabled.
            get;
            set;
        }

        /// <summary>
        /// Use this to mark the filter as an exclusion filter
        /// </summary>
        public bool IsExclusionFilter
        {
            get;
            set;
        }
        
        /// <summary>
        /// Holds the filter Id
        /// </summary>
        public string Id
        {
            get
            {
                return fId;
            }
        }
        
        /// <summary>
        /// Holds the ItemViewerFilter string name display
        /// </summary>
        public string Name
        {
            get
            {
                return fName;
            }
        }
        
        /// <summary>
        /// Holds the IFilter implementation
        /// </summary>
        public IFilter Filter
        {
            get
            {
                return fViewerFilter;
            }
        }

        /// <summary>
        /// Holds the GroupType for the ItemViewer Filter
        /// </summary>
        public int Group
        {
            get
            {
                return fGroup;
            }
        }
        
        /// <summary>
        /// Holds the SortOrder for the Viewer Filter
        /// </summary>
        public int SortOrder
        {
            get
            {
                return fSortOrder;
            }
        }

        /// <summary>
        /// Holds the location of the image associated with the filter
        /// If null, no image is used to display this filter
        /// </summary>
        public Uri ImageUri
        {
            get;
            private set;
        }

        private string fId;
        private string fName;
        private IFilter fViewerFilter;
        private int fGroup;
        private int fSortOrder;

        /// <summary>
        /// Create a new instance of ItemViewerFilter
        /// </summary>
        /// <param name="filter">
        /// The IFilter implementation
        /// </param>
        /// <param name="id">
        /// The filter Id
        /// </param>
        /// <param name="name">
        /// The string name used to display this filter
        /// </param>
        /// <param name="type">
        /// The group of this ItemViewerFilter. Options are GROUP_SCOPE,
        /// GROUP_DISPLAY, GROUP_HIDE and GROUP_SEARCH
        /// </param>
        /// <param name="enabledByDefault">
        /// Flag used to enable this filter from the beginning
        /// </param>
        /// <param name="imageUri">
        /// URI to the image associated with the filter
        /// </param>
        public ItemViewerFilter(IFilter filter, string id, string name, int type, Boolean enabledByDefault, Uri imageUri)
            : this(filter, id, name, type, enabledByDefault, -1, imageUri)
        {
        }

        /// <summary>
        /// Create a new instance of ItemViewerFilter
        /// </summary>
        /// <param name="filter">
        /// The IFilter implementation
        /// </param>
        /// <param name="id">
        /// The filter Id
        /// </param>
        /// <param name="name">
        /// The string name used to display this filter
        /// </param>
        /// <param name="type">
        /// The group of this ItemViewerFilter. Options are GROUP_SCOPE,
        /// GROUP_DISPLAY, GROUP_HIDE and GROUP_SEARCH
        /// </param>
        /// <param name="enabledByDefault">
        /// Flag used to enable this filter from the beginning
        /// </param>
        /// <param name="sortOrder">
        /// The sortOrder together with the name and id are used to order filters
        /// </param>
        /// <param name="imageUri">
        /// URI to the image associated with the filter
        /// </param>
        public ItemViewerFilter(IFilter filter, string id, string name, int type, Boolean enabledByDefault, int sortOrder, Uri imageUri)
        {
            // A sort order of -1 means none. The constructor without a sortOrder passes -1, so
            // those filters order by name and then id.
            this.fViewerFilter = filter;
            this.fId = id;
            this.fName = name;
            this.fGroup = type;
            this.IsEnabledByDefault = enabledByDefault;
            this.IsFilterEnabled = IsEnabledByDefault;
            this.fSortOrder = sortOrder;
            this.ImageUri = imageUri;
        }

        /// <summary>
        /// Orders filters by SortOrder when both filters have one, otherwise by name and then by id.
        /// </summary>
        /// <param name="obj">
        /// A ItemViewerFilter object
        /// </param>
        public int CompareTo(object obj)
        {
            // Anything that is not an ItemViewerFilter, including null, compares as -1, which puts
            // this filter first.
            if (obj is ItemViewerFilter)
            {
                ItemViewerFilter that = (ItemViewerFilter)obj;
                // The sort order decides only when both filters have one and they differ, so a lower
                // number comes first: 1 before 5. Otherwise ordering falls back to name.
                if ((fSortOrder != -1) && (that.fSortOrder != -1) && (fSortOrder != that.fSortOrder))
                {
                    return fSortOrder < that.fSortOrder ? -1 : 1;
                }
                // String.Compare is culture-sensitive, and a null name sorts before any non-null
                // name.
                int ret = String.Compare(fName, that.fName);
                if (ret != 0)
                {
                    return ret;
                }
                return String.Compare(fId, that.fId);
            }
            return -1;
        }

        /// <summary>
        /// The hash uses only the id, matching Equals; name, group and sort order are ignored. A
        /// null id gives 31 * 1 + 0 = 31.
        /// </summary>
        public override int GetHashCode()
        {
            const int prime = 31;
            int result = 1;
            result = prime * result + ((fId == null) ? 0 : fId.GetHashCode());
            return result;
        }

        /// <summary>
        /// Equality requires the same runtime type and the same id, so a subclass instance never
        /// equals a base instance.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }
            if (obj == null)
            {
                return false;
            }
            if (GetType() != obj.GetType())
            {
                return false;
            }
            ItemViewerFilter other = (ItemViewerFilter)obj;
            // Two filters with null ids are equal.
            if (fId == null)
            {
                if (other.fId != null)
                {
                    return false;
                }
            }
            else if (!fId.Equals(other.fId))
            {
                return false;
            }
            return true;
        }
    }
}
