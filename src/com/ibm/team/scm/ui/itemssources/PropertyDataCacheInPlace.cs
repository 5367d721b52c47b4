/*
 * Writes each property change to the server as it is set and keeps the local copy in step, so
 * ApplyChanges has nothing to do. Reading ResourceProps reloads lazily. It fetches when nothing is
 * cached, unless the last fetch failed and nothing has changed since. It fetches again whenever
 * the cache is dirty or the cached path no longer matches. A failed fetch keeps the data already
 * cached, and every successful read clears both the dirty and the failure flags.
 */
using System.Linq;

using com.ibm.team.foundation.core.io;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.jazzproperties;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.itemssources
{
    /// <summary>
    /// Updates the server immediately after property changes.  Updates the cache whenever the path differs from
    /// the cached version.
    /// </summary>
    internal class PropertyDataCacheInPlace : PropertyDataCacheCommon
    {
        public override ResourcePropertyData ResourceProps
        {
            get
            {
                string fullPath = path;

                if (resourcePropertyData == null)
                {
                    // Same as !isException || isDirty. After a failed load, no new attempt is made
                    // until a setter marks the cache dirty.
                    if ((isException == false) || (isException && isDirty))
                    {
                        resourcePropertyData = PropertiesGetSetter.GetPropertiesWithProgress(fullPath, computeFully, out isException);
                    }
                }

                if (resourcePropertyData == null)
                {
                    throw new System.Exception(SCMUILibraryResources.VALUE_UNKNOWN);
                }

                // A set property or a changed path forces a reload, so a read after a setter
                // returns the server's view.
                if (isDirty || (ResilientPath.Equals(fullPath, resourcePropertyData.FullPath) == false))
                {
                    ResourcePropertyData tempResourcePropertyData;
                    if (string.IsNullOrEmpty(resourcePropertyData.SandboxPath) == false)
                    {
                        // When the cached data knows its sandbox, the reload goes through that
                        // sandbox for the current path.
                        tempResourcePropertyData = PropertiesGetSetter.GetPropertiesWithProgress(resourcePropertyData.SandboxPath, fullPath, computeFully, out isException);
                    }
                    else
                    {
                        tempResourcePropertyData = PropertiesGetSetter.GetPropertiesWithProgress(fullPath, computeFully, out isException);
                    }
                    // A null reload result leaves the earlier data in place rather than dropping
                    // it.
                    if (tempResourcePropertyData != null)
                    {
                        resourcePropertyData = tempResourcePropertyData;
                    }
                }

                isDirty = false;
                isException = false;

                return resourcePropertyData;
            }
        }


        /// <summary>
        /// Only delegates. The base getter calls the overridden ResourceProps, so it gets the
        /// reload behaviour.
        /// </summary>
        public override FilePropertyData FileProps
        {
            get
            {
                return base.FileProps;
            }
        }

        public override SymlinkPropertyData SymlinkProps
        {
            get
            {
                return base.SymlinkProps;
            }
        }

        public PropertyDataCacheInPlace(string fullPath, ResourcePropertyData data, bool computeFully)
            : base(fullPath, data, computeFully)
        {
        }

        /// <summary>
        /// The server is changed first; then the base records the value locally and marks the cache
        /// dirty, so the next read reloads.
        /// </summary>
        public override void SetExecutable(bool isExecutable)
        {
            PropertiesGetSetter.ChangeExecutablePropertyWithProgress(resourcePropertyData, isExecutable);
            base.SetExecutable(isExecutable);
        }

        public override void SetMimeType(string mimeType)
        {
            PropertiesGetSetter.ChangeMimeTypeWithProgress(resourcePropertyData, mimeType);
            base.SetMimeType(mimeType);
        }

        public override void SetDelimiter(LineDelimiterType delimType)
        {
            // Uses the same lower-case name form that the base stores locally.
            string delimStr = delimType.ToString().ToLower();
            PropertiesGetSetter.ChangeLineDelimiterWithProgress(resourcePropertyData, delimStr);
            base.SetDelimiter(delimType);
        }

        public override void SetUserProperties(PropertyDictionary userProps)
        {
            // Passes the raw dictionary to the server call, while the base converts the same
            // dictionary into the cached entry array.
            PropertiesGetSetter.ReplaceUserPropertiesWithProgress(resourcePropertyData, userProps);
            base.SetUserProperties(userProps);
        }

        public override void SetType(string type)
        {
            PropertiesGetSetter.ChangeSymlinkTypeWithProgress(resourcePropertyData, type);
            base.SetType(type);
        }

        /// <summary>
        /// Does nothing, because each setter has already sent its change.
        /// </summary>
        public override void ApplyChanges()
        { }
    }
}
