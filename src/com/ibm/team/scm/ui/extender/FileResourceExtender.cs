/*
 * COM-visible extenders that show a resource's source-control properties in a property grid. Each
 * property reads through Cache. Cache works out a full path: the path given to Init(string) is
 * used first, and otherwise the extender provider resolves the extendee. Cache then loads a
 * property cache when none exists or when the existing one is for a different path, and throws
 * when none can be built. Init with a site and cookie records them, and the finalizer later hands
 * that cookie to NotifyDelete. MarkDirty, Apply, Clear and the UserProperties setter forward edits
 * to the cache.
 */
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.scm.ui.jazzproperties;
using EnvDTE;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices;

namespace com.ibm.team.scm.ui.extender
{
    [Guid("AAA2E731-D7E5-4f91-A7BF-2329A7DF4057")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class ResourceExtender : AbstractResourceExtender
    {
        /// <summary>
        /// The category ID, extendee, site, cookie and provider are all set together by the
        /// five-argument Init.
        /// </summary>
        private string extenderCATID;
        private object extendeeObject;
        private IExtenderSite extenderSite;
        /// <summary>
        /// A cookie of 0 means the site is not notified on finalization.
        /// </summary>
        private int siteCookie;
        protected IPropertyDataCache cache = null;
        protected bool isDirty = false;
        private ResourceExtenderProvider extenderProvider;
        /// <summary>
        /// Filled through the out parameter by every properties load, and tested in UpdateCache.
        /// </summary>
        private bool isException = false;
        /// <summary>
        /// When set, this path takes precedence over the path the provider resolves.
        /// </summary>
        private string strFullPath = null;
        /// <summary>
        /// One dictionary is reused across reads of UserProperties.
        /// </summary>
        private PropertyDictionary dictionary = new PropertyDictionary();

        /// <summary>
        /// Only traces entry and exit at Verbose level.
        /// </summary>
        public ResourceExtender()
        {
            string name = MethodBase.GetCurrentMethod().DeclaringType.FullName + "::" + MethodBase.GetCurrentMethod().Name;
            RTC.NET.diagnostic.RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "Entering " + name);
            RTC.NET.diagnostic.RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "Leaving " + name);
        }

        /// <summary>
        /// With a cache supplied here, Init(string) skips its own load.
        /// </summary>
        public ResourceExtender(IPropertyDataCache cache)
            : this()
        {
            this.cache = cache;
        }

        /// <summary>
        /// The cookie is traced in hex, so 26 appears as "cookie 0x1A".
        /// </summary>
        public void Init(string extenderCATID, object extendeeObject, IExtenderSite ExtenderSite, int ExtenderCookie, ResourceExtenderProvider extenderProvider)
        {
            string name = MethodBase.GetCurrentMethod().DeclaringType.FullName + "::" + MethodBase.GetCurrentMethod().Name;
            RTC.NET.diagnostic.RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "Entering " + name + string.Format(" cookie 0x{0:X}", ExtenderCookie));
            this.extenderCATID = extenderCATID;
            this.extendeeObject = extendeeObject;
            this.extenderSite = ExtenderSite;
            this.siteCookie = ExtenderCookie;
            this.extenderProvider = extenderProvider;
            RTC.NET.diagnostic.RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "Leaving " + name);
        }

        /// <summary>
        /// Records the path and loads properties only when no cache exists yet.
        /// </summary>
        public void Init(string strFullPath)
        {
            this.strFullPath = strFullPath;
            if (cache == null)
            {
                ResourcePropertyData data = PropertiesGetSetter.GetPropertiesWithProgress(strFullPath, false, out isException);
                cache = PropertyDataCacheFactory.GetPropertyDataCache(strFullPath, data, false, PROPERTIES_EDIT_MODE.IN_PLACE);
            }
        }

        /// <summary>
        /// Runs on every property read, so each read resolves the path again and may reload the
        /// cache.
        /// </summary>
        protected IPropertyDataCache Cache
        {
            get
            {
                string propertyPath = null;
                // The provider path is asked for only after the five-argument Init has set both
                // the extendee and the category ID.
                if (extendeeObject != null && extenderCATID != null)
                {
                    propertyPath = extenderProvider.GetFullPath(extenderCATID, extendeeObject);
                }
                string fullPath = strFullPath == null ? propertyPath : strFullPath;
                // Cache could not be null if use the external factory method
                // to construct the ResourceExtender
                if (cache == null)
                {
                    UpdateCache(fullPath);
                }
                // The cache is reloaded when its FullPath no longer equals the resolved path under
                // ResilientPath.Equals, for example a cache for C:\a.cs when the path is now
                // C:\b.cs. A null or empty path keeps the current cache.
                if (cache!=null && !string.IsNullOrEmpty(fullPath) &&
                    !com.ibm.team.foundation.core.io.ResilientPath.Equals(fullPath, cache.FullPath))
                {
                    UpdateCache(fullPath);
                }
                // Callers see an exception with the unknown-value text rather than a null cache.
                if (cache == null) {
                    throw new Exception(resources.ScmUIResources.VALUE_UNKNOWN);
                }
                return cache;
            }
        }
        public override void MarkDirty()
        {
            Cache.MarkDirty();
        }

        /// <summary>
        /// Every step is wrapped in its own try with an empty catch, so no exception leaves the
        /// finalizer. In .NET an exception escaping a finalizer ends the process.
        /// </summary>
        ~ResourceExtender()
        {
            string name = MethodBase.GetCurrentMethod().DeclaringType.FullName + "::" + MethodBase.GetCurrentMethod().Name;
            try { RTC.NET.diagnostic.RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "Entering " + name); }
            catch { }
            try
            {
                // The site is notified only when the five-argument Init gave a site and a nonzero
                // cookie.
                if (extenderSite != null && siteCookie != 0)
                {
                    extenderSite.NotifyDelete(siteCookie);
                    RTC.NET.diagnostic.RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, string.Format("Extender cookie deleted 0x{0:X}", siteCookie));
                }
            }
            catch { }
            try { RTC.NET.diagnostic.RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "Leaving " + name); }
            catch { }
        }

        /// <summary>
        /// Throws when the load returns null or reports an exception through isException. In that
        /// case the previous cache stays in place.
        /// </summary>
        private void UpdateCache(string fullPath)
        {
            ResourcePropertyData data = PropertiesGetSetter.GetPropertiesWithProgress(fullPath, false, out isException);
            if (data == null || isException)
            {
                throw new Exception(com.ibm.team.scm.ui.resources.ScmUIResources.VALUE_UNKNOWN);
            }
            cache = PropertyDataCacheFactory.GetPropertyDataCache(fullPath, data, false, PROPERTIES_EDIT_MODE.IN_PLACE);
        }

        /// <summary>
        /// Provider, LocationUri and WebUrl always return the unknown-value text and are hidden
        /// from the grid.
        /// </summary>
        [Browsable(false)]
        [GlobalCategoryAttribute("Jazz")]
        public override string Provider
        {
            get { return resources.ScmUIResources.VALUE_UNKNOWN; }
        }

        [GlobalCategoryAttribute("Jazz")]
        [Browsable(false)]
        public override string LocationUri
        {
            get { return resources.ScmUIResources.VALUE_UNKNOWN; }
        }

        [Browsable(false)]
        [GlobalCategoryAttribute("Jazz")]
        public override string WebUrl
        {
            get
            {
                return resources.ScmUIResources.VALUE_UNKNOWN;
            }
        }

        [GlobalCategoryAttribute("Jazz"),
        GlobalDisplayName("LOCAL_FULL_PATH_PROPERTY")]
        public override string LocalFullPath
        {
            // Unlike the neighbouring properties, this returns the raw value with no unknown-value
            // fallback.
            get { return Cache.ResourceProps.LocalFullPath; }
        }

        [Browsable(false)]
        [GlobalCategoryAttribute("Jazz")]
        public override string RemotePath
        {
            get
            {
                // Each Cache access here repeats the path check, so one read can trigger up to two
                // checks.
                if (!string.IsNullOrEmpty(Cache.ResourceProps.RemotePath))
                    return Cache.ResourceProps.RemotePath;
                else
                    return resources.ScmUIResources.VALUE_UNKNOWN;
            }
        }

        /// <summary>
        /// Joins the flags that are set in the order shared, local, remote. For example, shared and
        /// local give the two state strings separated by ", ". When no flag is set, the
        /// unknown-value text is returned.
        /// </summary>
        [GlobalCategoryAttribute("Jazz"),
        GlobalDisplayName("STATE_PROPERTY")]
        public override string State
        {
            get
            {
                IList<string> stateList = new List<string>();
                if (Cache.ResourceProps.IsShared)
                {
                    stateList.Add(resources.ScmUIResources.STATE_SHARED);
                }
                if (Cache.ResourceProps.IsLocal)
                {
                    stateList.Add(resources.ScmUIResources.STATE_LOCAL);
                }
                if (Cache.ResourceProps.IsRemote)
                {
                    stateList.Add(resources.ScmUIResources.STATE_REMOTE);
                }
                if (stateList.Count == 0)
                {
                    return resources.ScmUIResources.VALUE_UNKNOWN;
                }
                string[] stateArray = new string[stateList.Count];
                stateList.CopyTo(stateArray, 0);
                return string.Join(", ", stateArray);
            }
        }

        [GlobalCategoryAttribute("Jazz"),
        GlobalDisplayName("REPOSITORY_URI_PROPERTY")]
        public override string RepositoryUri
        {
            get
            {
                if (!string.IsNullOrEmpty(Cache.ResourceProps.RepositoryURI))
                    return Cache.ResourceProps.RepositoryURI;
                else
                    return resources.ScmUIResources.VALUE_UNKNOWN;
            }
        }

        [GlobalCategoryAttribute("Jazz"),
        GlobalDisplayName("SANDBOX_PROPERTY")]
        public override string Sandbox
        {
            // Returns the raw sandbox path, which may be null or empty.
            get { return Cache.ResourceProps.SandboxPath; }
        }

        [GlobalCategoryAttribute("Jazz"),
        GlobalDisplayName("SHARE_ROOT_PROPERTY")]
        public override string ShareRoot
        {
            get
            {
                if (!string.IsNullOrEmpty(Cache.ResourceProps.Path))
                    return Cache.ResourceProps.Path;
                else
                    return resources.ScmUIResources.VALUE_UNKNOWN;
            }
        }

        [GlobalCategoryAttribute("Jazz"),
        GlobalDisplayName("REPOSITORY_WORKSPACE_PROPERTY")]
        public override string RepositoryWorkspaceName
        {
            get
            {
                if (!string.IsNullOrEmpty(Cache.ResourceProps.WorkspaceName))
                    return Cache.ResourceProps.WorkspaceName;
                else
                    return resources.ScmUIResources.VALUE_UNKNOWN;
            }
        }

        [GlobalCategoryAttribute("Jazz"),
        GlobalDisplayName("COMPONENT_PROPERTY")]
        public override string ComponentName
        {
            get
            {
                if (!string.IsNullOrEmpty(Cache.ResourceProps.ComponentName))
                    return Cache.ResourceProps.ComponentName;
                else
                    return resources.ScmUIResources.VALUE_UNKNOWN;
            }
        }

        [GlobalCategoryAttribute("Jazz"),
        GlobalDisplayName("READ_PERMISSION_PROPERTY")]
        public override string ReadAccess
        {
            get
            {
                if (!string.IsNullOrEmpty(Cache.ResourceProps.ReadAccess))
                    return Cache.ResourceProps.ReadAccess;
                else
                    return resources.ScmUIResources.VALUE_UNKNOWN;
            }
        }

        /// <summary>
        /// The editor attribute lets the grid edit the pairs. Reads show the cached values, and
        /// writes go to the cache.
        /// </summary>
        [GlobalCategoryAttribute("Jazz"),
        GlobalDisplayName("USER_PROPERTIES_TITLE"),
        Editor(typeof(PropertyDictionaryEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public override PropertyDictionary UserProperties
        {
            get
            {
                // The same dictionary object is returned on every read, so clearing and refilling
                // it here also changes what earlier callers hold. With duplicate keys, the last
                // value wins.
                dictionary.Clear();
                com.ibm.team.scm.Property[] userPropertiesArray = Cache.ResourceProps.UserProperties;
                if (userPropertiesArray != null)
                {
                    foreach (com.ibm.team.scm.Property prop in userPropertiesArray)
                    {
                        dictionary[prop.Key] = prop.Value;
                    }
                }
                return dictionary;
            }
            set
            {
                Cache.SetUserProperties(value);
            }
        }


        [GlobalCategoryAttribute("Jazz"),
        GlobalDisplayName("SHOW_UUIDS_PROPERTY")]
        public override UUIDs ShowUUIDs
        {
            // A new wrapper over the current resource properties is built on each read.
            get { return new UUIDs(Cache.ResourceProps); }
        }

        /// <summary>
        /// Applies and discards edits through the cache, which must be resolvable or these calls
        /// throw.
        /// </summary>
        public override void Apply()
        {
            Cache.ApplyChanges();
        }

        public override void Clear()
        {
            Cache.ClearChanges();
        }
    }

    /// <summary>
    /// Adds file-specific properties to the base extender.
    /// </summary>
    [Guid("AFD8A578-DFF2-413f-B6D0-FEE40CFC0357")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class FileResourceExtender : ResourceExtender, IFileResourceExtender
    {
        public FileResourceExtender() : base() { }
        public FileResourceExtender(IPropertyDataCache cache)
            : base(cache)
        {
        }

        [GlobalCategoryAttribute("Jazz"),
        GlobalDisplayName("FILE_PROPERTIES")]
        public FileProperties FileProperties
        {
            // Built over the resolved cache on every read.
            get { return new FileProperties(Cache); }
        }
    }
}
