/*
 * Caches a resource's properties for one path and defers changes. Each setter edits the in-memory
 * copy and flags that property as changed. ApplyChanges then sends every flagged property to the
 * server through PropertiesGetSetter, using the values held at send time. ClearChanges unflags
 * everything and fetches the properties again. The accessors throw instead of fetching when the
 * data is missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using com.ibm.team.foundation.core.io;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.jazzproperties;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.itemssources
{
    /// <summary>
    /// A class used to model information about an SCM resource.
    /// </summary>
    internal class PropertyDataCacheCommon : IPropertyDataCache
    {
        /// <summary>
        /// The properties whose changes can be tracked and sent one by one.
        /// </summary>
        internal enum ChangeableProperty { EXECUTABLE, MIMETYPE, DELIMTYPE, USERPROPERTIES, SYMLINKTYPE };
        protected string path = System.String.Empty;
        /// <summary>
        /// A property with a true value still has to be sent. ClearChanges sets the values to false
        /// but keeps the keys.
        /// </summary>
        protected Dictionary<ChangeableProperty, bool> changedProperties = new Dictionary<ChangeableProperty, bool>();
        /// <summary>
        /// Set by every MarkDirty call. This class never clears it; the in-place subclass does when
        /// it reads the properties.
        /// </summary>
        protected bool isDirty = false;
        /// <summary>
        /// Records whether the fetching constructor's load failed. Only the in-place subclass reads
        /// it.
        /// </summary>
        protected bool isException = false;
        protected bool computeFully;

        protected ResourcePropertyData resourcePropertyData = null;

        public string FullPath { get { return path; } }

        /// <summary>
        /// Throws instead of loading when no data is cached. The in-place subclass overrides this
        /// to fetch lazily.
        /// </summary>
        public virtual ResourcePropertyData ResourceProps 
        {  
            get
            {
                if (resourcePropertyData == null)
                {
                    throw new System.Exception(SCMUILibraryResources.VALUE_UNKNOWN);
                }
                return resourcePropertyData;
            }
        }

        /// <summary>
        /// Reads through the virtual ResourceProps, so an override's refetching also applies here.
        /// A missing file-properties part throws.
        /// </summary>
        public virtual FilePropertyData FileProps 
        {
            get
            {
                if (ResourceProps.FileProperties == null)
                {
                    throw new System.Exception(SCMUILibraryResources.VALUE_UNKNOWN);
                }
                return ResourceProps.FileProperties;
            }
        }

        public virtual SymlinkPropertyData SymlinkProps
        {
            get
            {
                if (ResourceProps.SymlinkProperties == null)
                {
                    throw new System.Exception(SCMUILibraryResources.VALUE_UNKNOWN);
                }
                return ResourceProps.SymlinkProperties;
            }
        }

        public PropertyDataCacheCommon(string fullPath, bool computeFully)
        {
            path = fullPath;

            // Fetches at once and records any failure in isException through the out parameter.
            resourcePropertyData = PropertiesGetSetter.GetPropertiesWithProgress(path, computeFully, out isException);

            this.computeFully = computeFully;
        }

        /// <summary>
        /// Uses the data it is given without a fetch. The data may be null, and isException stays
        /// false.
        /// </summary>
        public PropertyDataCacheCommon(string fullPath, ResourcePropertyData resourcePropertyData, bool computeFully)
        {
            this.resourcePropertyData = resourcePropertyData;
            path = fullPath;

            this.computeFully = computeFully;
        }

        /// <summary>
        /// The setters write to the cached field directly, not through ResourceProps, so setting a
        /// value never causes a refetch.
        /// </summary>
        public virtual void SetExecutable(bool isExecutable)
        {
            resourcePropertyData.FileProperties.Executable = isExecutable;
            MarkDirty(ChangeableProperty.EXECUTABLE);
        }

        public virtual void SetMimeType(string mimeType)
        {
            resourcePropertyData.FileProperties.MimeType = mimeType;
            MarkDirty(ChangeableProperty.MIMETYPE);
        }

        public virtual void SetDelimiter(LineDelimiterType delimType)
        {
            // Stores the enum member's name in lower case, which is the form ApplyChanges sends.
            resourcePropertyData.FileProperties.DelimType = delimType.ToString().ToLower();
            MarkDirty(ChangeableProperty.DELIMTYPE);
        }

        /// <summary>
        /// A null dictionary is ignored and nothing is marked dirty. Otherwise the whole user
        /// property set is replaced with one entry per key. For example, {a: null, b: "x"} becomes
        /// [a="", b="x"], with null or empty values stored as an empty string.
        /// </summary>
        public virtual void SetUserProperties(PropertyDictionary userProps)
        {
            if (userProps == null)
            {
                return;
            }
            com.ibm.team.scm.Property[] mapSet = new com.ibm.team.scm.Property[userProps.Keys.Count];
            int count = 0;
            foreach (string key in userProps.Keys)
            {
                com.ibm.team.scm.Property mapEntry = new com.ibm.team.scm.Property();
                mapEntry.Key = key;
                string propertyValue;
                String value;
                userProps.TryGetValue(key, out propertyValue);
                value = String.IsNullOrEmpty(propertyValue) ? String.Empty : propertyValue;
                mapEntry.Value = value;
                mapSet[count] = mapEntry;
                count++;
            }
            resourcePropertyData.UserProperties = mapSet;
            MarkDirty(ChangeableProperty.USERPROPERTIES);
        }

        /// <summary>
        /// Marks SYMLINKTYPE dirty, so ApplyChanges sends a symlink type change made
        /// through this method.
        /// </summary>
        public virtual void SetType(string type)
        {
            resourcePropertyData.SymlinkProperties.Type = type;
            MarkDirty(ChangeableProperty.SYMLINKTYPE);
        }

        public void MarkDirty()
        {
            isDirty = true;
        }

        /// <summary>
        /// The indexer adds the key or overwrites it, so setting one property several times still
        /// sends it only once.
        /// </summary>
        protected void MarkDirty(ChangeableProperty prop)
        {
            MarkDirty();
            changedProperties[prop] = true;
        }

        /// <summary>
        /// The flags stay true after sending, so a second call sends the same properties again
        /// unless ClearChanges ran in between.
        /// </summary>
        public virtual void ApplyChanges()
        {
            foreach (ChangeableProperty prop in changedProperties.Keys)
            {
                if (changedProperties[prop])
                {
                    switch (prop)
                    {
                        case ChangeableProperty.EXECUTABLE:
                            PropertiesGetSetter.ChangeExecutablePropertyWithProgress(resourcePropertyData, resourcePropertyData.FileProperties.Executable);
                            break;

                        case ChangeableProperty.DELIMTYPE:
                            PropertiesGetSetter.ChangeLineDelimiterWithProgress(resourcePropertyData, resourcePropertyData.FileProperties.DelimType);
                            break;

                        case ChangeableProperty.MIMETYPE:
                            PropertiesGetSetter.ChangeMimeTypeWithProgress(resourcePropertyData, resourcePropertyData.FileProperties.MimeType);
                            break;

                        case ChangeableProperty.USERPROPERTIES:
                            PropertiesGetSetter.ReplaceUserPropertiesWithProgress(resourcePropertyData, resourcePropertyData.UserProperties);
                            break;

                        case ChangeableProperty.SYMLINKTYPE:
                            PropertiesGetSetter.ChangeSymlinkTypeWithProgress(resourcePropertyData, resourcePropertyData.SymlinkProperties.Type);
                            break;

                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Clear out any changes made, and get properties from the server.
        /// </summary>
        public void ClearChanges()
        {
            // Walks a copy of the keys so the loop can write back into the dictionary it is
            // enumerating.
            foreach (ChangeableProperty prop in new List<ChangeableProperty>(changedProperties.Keys))
            {
                changedProperties[prop] = false;
            }

            bool ignore;
            // Refetches as fully as the cache was asked to compute, and ignores whether that
            // fetch failed.
            resourcePropertyData = PropertiesGetSetter.GetPropertiesWithProgress(path, computeFully, out ignore);
        }
    }
}
