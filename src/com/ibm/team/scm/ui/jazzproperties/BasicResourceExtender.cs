namespace com.ibm.team.scm.ui.jazzproperties {
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing.Design;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using com.ibm.team.scm.ui.itemssources;
    using com.ibm.team.scm.ui.resources;
    using com.ibm.team.foundation.ui.client;
    using com.ibm.team.RTC.NET.diagnostic;
    using Property = com.ibm.team.scm.Property;

    /// <summary>
    /// This is an extender for the basic resource provider.
    /// This extends the Ambient properties with its own properties specific to this situatino.
    /// This is a COM interface.
    /// </summary>
    [Guid("8E32E37F-5EBA-4ACE-9756-7E5442AFEBD8")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BasicResourceExtender : AbstractResourceExtender
    {
        string extenderCATID;
        object extendeeObject;
        int siteCookie;
        protected IPropertyDataCache cache;
        private BasicResourceExtenderProvider extenderProvider;
        protected bool isDirty;
        /// <summary>
        /// Never read in the code shown.
        /// </summary>
        private bool isException = false;

        /// <summary>
        /// This has no data bindings.
        /// </summary>
        protected BasicResourceExtender()
        {
            // The protected constructor leaves cache null; every property below dereferences
            // cache, so instances made through it need a cache before use.
            string strMethodName = MethodBase.GetCurrentMethod().DeclaringType.FullName + "::" + MethodBase.GetCurrentMethod().Name;
            RTCTrace.Msg(TraceLevel.Verbose, "Entering " + strMethodName);  //$NON-NLS-1$
            RTCTrace.Msg(TraceLevel.Verbose, "Leaving " + strMethodName);  //$NON-NLS-1$
        }

        /// <summary>
        /// Constor that binds the extneder to the cache being used
        /// </summary>
        /// <param name="cache">The data used to marshall the data</param>
        public BasicResourceExtender(IPropertyDataCache cache) : this()
        {
            string strMethodName = MethodBase.GetCurrentMethod().DeclaringType.FullName + "::" + MethodBase.GetCurrentMethod().Name;
            RTCTrace.Msg(TraceLevel.Verbose, "Entering " + strMethodName);  //$NON-NLS-1$
            RTCTrace.Msg(TraceLevel.Verbose, "Leaving " + strMethodName);  //$NON-NLS-1$
            this.cache = cache;
        }

        /// <summary>
        /// One instance is reused by the UserProperties getter, so each read clears and refills the
        /// same object that earlier readers hold.
        /// </summary>
        PropertyDictionary dictionary = new PropertyDictionary();

        /// <summary>
        /// This is the extender provider that is the administrator of the stuff here.
        /// </summary>
        /// <param name="extenderCATID"></param>
        /// <param name="extendeeObject"></param>
        /// <param name="ExtenderCookie"></param>
        /// <param name="extenderProvider"></param>
        public void Init(string extenderCATID, object extendeeObject, int ExtenderCookie, BasicResourceExtenderProvider extenderProvider)
        {
            string strMethodName = MethodBase.GetCurrentMethod().DeclaringType.FullName + "::" + MethodBase.GetCurrentMethod().Name;
            RTCTrace.Msg(TraceLevel.Verbose, "Entering " + strMethodName + String.Format(" cookie 0x{0:X}", ExtenderCookie)); //$NON-NLS-1$
            this.extenderCATID = extenderCATID;
            this.extendeeObject = extendeeObject;
            // The cookie is stored as given and logged in hex.
            this.siteCookie = ExtenderCookie;

            this.extenderProvider = extenderProvider;
            RTCTrace.Msg(TraceLevel.Verbose, "Leaving " + strMethodName);  //$NON-NLS-1$
        }


        /// <summary>
        /// Marks the property data's cache dirty, signifying it to be changed onthe next save, apply or close.
        /// </summary>
        public override void MarkDirty()
        {
            // Pending changes are held in the cache until Apply or Clear.
            cache.MarkDirty();
        }

        /// <summary>
        /// Not used. something specific to how they wrote it.
        /// </summary>
        [Browsable(false)]
        [GlobalCategory("Jazz")]
        public override string Provider
        {
            get
            {
                return SCMUILibraryResources.VALUE_UNKNOWN;
            }
        }

        /// <summary>
        /// Not used. something specific to how they wrote it.
        /// </summary>
        [GlobalCategory("Jazz")]
        [Browsable(false)]
        public override string LocationUri
        {
            get
            {
                return SCMUILibraryResources.VALUE_UNKNOWN;
            }
        }

        /// <summary>
        /// Not used. something specific to how they wrote it.
        /// </summary>
        [GlobalCategory("Jazz")]
        [Browsable(false)]
        public override string WebUrl
        {
            get
            {
                return SCMUILibraryResources.VALUE_UNKNOWN;
            }
        }

        /// <summary>
        /// This gets path to its local file.
        /// This is an attribute that the RTC extender does not provide to us so we must add it.
        /// </summary>
        [GlobalCategory("Jazz")]
        [GlobalDisplayName("LOCAL_FULL_PATH_PROPERTY")]
        public override string LocalFullPath
        {
            get
            {
                return cache.ResourceProps.LocalFullPath;
            }
        }

        /// <summary>
        /// This gets the name that this file should have when it is brought into the workspace.
        /// </summary>
        [Browsable(false)]
        [GlobalCategory("Jazz")]
        public override string RemotePath
        {
            get
            {
                if (!String.IsNullOrEmpty(cache.ResourceProps.RemotePath))
                {
                    return cache.ResourceProps.RemotePath;
                }
                else
                {
                    return SCMUILibraryResources.VALUE_UNKNOWN;
                }
            }
        }

        /// <summary>
        /// Gets the state representation of the file passed in.
        /// This is only helpful for files that have been loaded into the Files from Repository or have either been brought into the ocmponents through the Load or Include commands.
        /// All or oneor a combination of the three attributes is the state returned.
        /// This states whether the file is shared, local, or remote (present in the components or not)
        /// </summary>
        [GlobalDisplayName("STATE_PROPERTY")]
        [GlobalCategory("Jazz")]
        public override string State
        {
            get
            {
                System.Collections.Generic.IList<string> stateStrings = new System.Collections.Generic.List<string>();
                if (cache.ResourceProps.IsShared)
                {
                    stateStrings.Add(SCMUILibraryResources.STATE_SHARED);
                }
                if (cache.ResourceProps.IsLocal)
                {
                    stateStrings.Add(SCMUILibraryResources.STATE_LOCAL);
                }
                if (cache.ResourceProps.IsRemote)
                {
                    stateStrings.Add(SCMUILibraryResources.STATE_REMOTE);
                }
                // Parts are joined in the fixed order shared, local, remote; for example shared
                // and local gives "Shared, Local" in the localized strings, and none gives the
                // unknown value.
                if (stateStrings.Count == 0)
                {
                    return SCMUILibraryResources.VALUE_UNKNOWN;
                }
                string[] strArray = new string[stateStrings.Count];
                stateStrings.CopyTo(strArray, 0);
                return string.Join(", ", strArray);
            }
        }

        /// <summary>
        /// The repository that this file or files contain in their NAJ.
        /// </summary>
        [GlobalDisplayName("REPOSITORY_URI_PROPERTY")]
        [GlobalCategory("Jazz")]
        public override string RepositoryUri
        {
            get
            {
                if (!String.IsNullOrEmpty(cache.ResourceProps.RepositoryURI))
                {
                    return cache.ResourceProps.RepositoryURI;
                }
                else
                {
                    return SCMUILibraryResources.VALUE_UNKNOWN;
                }
            }
        }

        /// <summary>
        /// The sandbox root path which uses OS seperators.
        /// </summary>
        [GlobalDisplayName("SANDBOX_PROPERTY")]
        [GlobalCategory("Jazz")]
        public override string Sandbox
        {
            get
            {
                // Unlike the neighbouring properties this one returns the raw value, which may be
                // null or empty, and has no unknown fallback.
                return cache.ResourceProps.SandboxPath;
            }
        }

        /// <summary>
        /// This is the share root at which folder in a sandbox does this file come from.
        /// </summary>
        [GlobalDisplayName("SHARE_ROOT_PROPERTY")]
        [GlobalCategory("Jazz")]
        public override string ShareRoot
        {
            get
            {
                if (!String.IsNullOrEmpty(cache.ResourceProps.Path))
                {
                    return cache.ResourceProps.Path;
                }
                else
                {
                    return SCMUILibraryResources.VALUE_UNKNOWN;
                }
            }
        }

        /// <summary>
        /// The file's workspace (aka sandbox) name
        /// </summary>
        [GlobalDisplayName("REPOSITORY_WORKSPACE_PROPERTY")]
        [GlobalCategory("Jazz")]
        public override string RepositoryWorkspaceName
        {
            get
            {
                if (!String.IsNullOrEmpty(cache.ResourceProps.WorkspaceName))
                {
                    return cache.ResourceProps.WorkspaceName;
                }
                else
                {
                    return SCMUILibraryResources.VALUE_UNKNOWN;
                }
            }
        }

        /// <summary>
        /// This is the file's component it was loaded in backed by RTC.
        /// </summary>
        [GlobalDisplayName("COMPONENT_PROPERTY")]
        [GlobalCategory("Jazz")]
        public override string ComponentName
        {
            get
            {
                if (!String.IsNullOrEmpty(cache.ResourceProps.ComponentName))
                {
                    return cache.ResourceProps.ComponentName;
                }
                else
                {
                    return SCMUILibraryResources.VALUE_UNKNOWN;
                }
            }
        }

        /// <summary>
        /// The read access that this file uses to check out and in and to move around.
        /// This can only be changed by an adminstratore
        /// </summary>
        [GlobalDisplayName("READ_PERMISSION_PROPERTY")]
        [GlobalCategory("Jazz")]
        public override string ReadAccess
        {
            get
            {
                if (!String.IsNullOrEmpty(cache.ResourceProps.ReadAccess))
                {
                    return cache.ResourceProps.ReadAccess;
                }
                else
                {
                    return SCMUILibraryResources.VALUE_UNKNOWN;
                }
            }
        }

        /// <summary>
        /// The user properites contained on the file.
        /// This only contains keys and values that the user has defined.
        /// </summary>
        [GlobalDisplayName("USER_PROPERTIES_TITLE")]
        [GlobalCategory("Jazz")]
        [Editor(typeof(PropertyDictionaryEditor), typeof(UITypeEditor))]
        public override PropertyDictionary UserProperties
        {
            get
            {
                // Rebuilt from the cache on every read, so edits made straight to the returned
                // dictionary are lost on the next read and only reach the cache through the
                // setter.
                this.dictionary.Clear();
                Property[] userProperties = this.cache.ResourceProps.UserProperties;
                if (userProperties != null)
                {
                    foreach (Property property in userProperties)
                    {
                        // Later duplicates of the same key overwrite earlier ones, so only the
                        // last value per key is shown.
                        this.dictionary[property.Key] = property.Value;
                    }
                }
                return this.dictionary;
            }
            set
            {
                // The collection editor's SetItems returns a new dictionary, so this setter
                // receives it and hands it to the cache, which records the change.
                this.cache.SetUserProperties(value);
            }
        }

        /// <summary>
        /// This is the UUIDS of the file. The file version uuid will always change, the versionable uudi wil not change unless it has been adjusted or deleted then reloaded.
        /// </summary>
        [GlobalCategory("Jazz")]
        [GlobalDisplayName("SHOW_UUIDS_PROPERTY")]
        public override UUIDs ShowUUIDs
        {
            get
            {
                // A new wrapper on each read, built from the current cache contents.
                return new UUIDs(cache.ResourceProps);
            }
        }

        /// <summary>
        /// Applies the pending changes held in the property data cache.
        /// </summary>
        public override void Apply()
        {
            cache.ApplyChanges();
        }

        /// <summary>
        /// Discards the pending changes held in the property data cache.
        /// </summary>
        public override void Clear()
        {
            cache.ClearChanges();
        }
    }
}
