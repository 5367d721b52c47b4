/*
 * Creates property extenders for file system paths and keeps the non-ignored ones so they can be
 * refreshed. CreateExtender reads the path's sync status and property data and wraps the data in a
 * property cache. It then picks an extender class based on whether the path is an existing file,
 * ignored, or a symbolic link. The constructor subscribes to sync status events; each event maps
 * changed resource paths to OS paths and marks matching tracked extenders dirty. Dispose removes
 * that subscription.
 */
using System;
using System.IO;
using System.Reflection;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.common.wrappers;
using System.Diagnostics;
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.scm.ui.jazzproperties
{
    public class BasicResourceExtenderProvider : IDisposable
    {
        private static string extenderName = "ResourceExtender";

        /// <summary>
        /// Fixed for the provider's lifetime and passed to both the property lookup and the cache
        /// factory for every extender it creates.
        /// </summary>
        private bool computeFully;

        /// <summary>
        /// Keys are full paths compared with ResilientPathComparer, so paths from the event handler
        /// can match keys stored here. A later CreateExtender for the same path replaces the
        /// earlier entry.
        /// </summary>
        private System.Collections.Hashtable trackedExtenders = new System.Collections.Hashtable(new ResilientPathComparer());

        public BasicResourceExtenderProvider(bool computeFully)
        {
            this.computeFully = computeFully;
            string methodName = MethodBase.GetCurrentMethod().DeclaringType.FullName + "::" + MethodBase.GetCurrentMethod().Name;
            RTCTrace.Msg(TraceLevel.Verbose, "Entering " + methodName);
            SetupSubscriptions();
            RTCTrace.Msg(TraceLevel.Verbose, "Leaving " + methodName);
        }


        public static string ExtenderName
        {
            get
            {
                return extenderName;
            }
        }

        public BasicResourceExtender CreateExtender(string strFullPath, PROPERTIES_EDIT_MODE mode)
        {
            BasicResourceExtender extender = null;

            SyncInfo info = SyncCache.Instance.GetSyncStatus(strFullPath);

            bool isException;
            // A failed lookup gives null data with isException true. The cache is still built from
            // that null data, and the flag then only feeds the symlink test.
            ResourcePropertyData resourcePropertyData = CreateResourcePropertyData(strFullPath, computeFully, out isException);
            IPropertyDataCache cache = PropertyDataCacheFactory.GetPropertyDataCache(strFullPath, resourcePropertyData, computeFully, mode);

            // File.Exists is false for directories and missing paths, so both end up as
            // BasicResourceExtender or IgnoredResourceExtender.
            if (File.Exists(strFullPath))
            {
                if (info.Ignored)
                {
                    extender = new IgnoredFileResourceExtender();
                }
                else
                {
                    bool isSymlink = IsResourceASymlink(strFullPath, computeFully, isException, resourcePropertyData);
                    if (isSymlink)
                    {
                        extender = new SymlinkResourceExtender(cache);
                    }
                    else
                    {
                        extender = new FileResourceExtender(cache);
                    }
                }
            }
            else
            {
                if (info.Ignored)
                {
                    extender = new IgnoredResourceExtender();
                }
                else
                {
                    extender = new BasicResourceExtender(cache);
                }
            }
            // Ignored extenders have no cache to mark dirty, so only the others are tracked.
            if (!(extender is IIgnoredResourceExtender))
            {
                trackedExtenders[strFullPath] = extender;
            }
            return extender;
        }

        /// <summary>
        /// When isException is set, any data returned alongside it is discarded, so callers get
        /// null for a failed lookup.
        /// </summary>
        private ResourcePropertyData CreateResourcePropertyData(string strFullPath, bool computeFully, out bool isException)
        {
            ResourcePropertyData resourcePropertyData = PropertiesGetSetter.GetPropertiesWithProgress(strFullPath, computeFully, out isException);
            if (isException)
            {
                return null;
            }
            return resourcePropertyData;
        }

        /// <summary>
        /// Returns false when loading failed or gave no data, so such files fall back to
        /// FileResourceExtender. Otherwise it is true only for the versionable type
        /// "symbolic_link".
        /// </summary>
        private bool IsResourceASymlink(string strFullPath, bool computeFully, bool isException, ResourcePropertyData resourceDTO)
        {
            if (isException || resourceDTO == null)
            {
                return false;
            }

            return string.Equals(resourceDTO.VersionableItemType, "symbolic_link");
        }

        /// <summary>
        /// Marks the tracked extenders of the resources named in the sync status event as dirty.
        /// </summary>
        /// <param name="o"></param>
        /// <param name="e"></param>
        private void SyncCache_SyncStatusEvent(object o, SyncEventsMediator.SyncStatusEventArgs e)
        {
            // An empty file area or a null path list makes the event a no-op.
            string strFileArea = SyncCache.Instance.GetCopyFileArea();

            if (!string.IsNullOrEmpty(strFileArea) && (e.resourcePaths != null))
            {
                foreach (string resourcePath in e.resourcePaths)
                {
                    if (!string.IsNullOrEmpty(resourcePath))
                    {
                        // GetOSPath resolves each event path against the copy file area, giving
                        // the full-path form used as keys in trackedExtenders.
                        string fileSystemResourcePath = FilesystemClient.DefaultInstance.GetOSPath(strFileArea, resourcePath, null);
                        if (trackedExtenders.ContainsKey(fileSystemResourcePath))
                        {
                            BasicResourceExtender extender = trackedExtenders[fileSystemResourcePath] as BasicResourceExtender;
                            // The entry stays tracked after being marked dirty, so later events
                            // can dirty it again.
                            extender.MarkDirty();
                        }
                    }
                }
            }
        }

        private void SetupSubscriptions()
        {
            SyncEventsMediator.DefaultInstance.SyncStatusEvent += new SyncEventsMediator.SyncStatusHandler(SyncCache_SyncStatusEvent);
        }

        private void RemoveSubscriptions()
        {
            // Removing a newly built delegate works because delegate equality compares target and
            // method, so it matches the one added in SetupSubscriptions.
            SyncEventsMediator.DefaultInstance.SyncStatusEvent -= new SyncEventsMediator.SyncStatusHandler(SyncCache_SyncStatusEvent);
        }

        /// <summary>
        /// Without unsubscribing, the mediator's event keeps this provider reachable and still
        /// handling events. trackedExtenders is left as is.
        /// </summary>
        public void Dispose()
        {
            RemoveSubscriptions();
            return;
        }
    }
}
