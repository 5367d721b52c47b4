/*
 * Visual Studio layer over SyncCache_Common that records which SCC projects live under which
 * folder and answers per-file sync status. RegisterSccProject and UnregisterSccProject change the
 * shared path2Projects map under a lock on the instance, then raise sync status events through
 * SyncEventsMediator after that lock is released. GetSyncStatus maps a path to a cached
 * SyncInfo_VS. It then uses the IScmFunctions set through ScmFunctions to fill in solution or
 * project membership plus the shared, ignored and locked flags. SyncInfo_VS carries the owning
 * projects, and VisualStudioScmPreferences ties sandbox listening to a user preference.
 */
using System;
using System.Collections.Generic;

using System.IO;
using System.Threading;

using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

using com.ibm.team.foundation.core.io;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.preferences;

namespace com.ibm.team.filesystem.client {
    public class SyncCache_VS : SyncCache_Common {
        /// <summary>
        /// Stays null until ScmFunctions is set. While it is null, GetSyncStatus skips the project
        /// lookup and only the solution path gets flags.
        /// </summary>
        protected IScmFunctions jazzSccProvider;

        /// <summary>
        /// The getter is private, so outside code can set the provider but cannot read it back.
        /// </summary>
        public IScmFunctions ScmFunctions {
            private get { return this.jazzSccProvider; }
            set { this.jazzSccProvider = value; }
        }

        public void RegisterSccProject(IVsSccProject2 pscp2Project,
                                       string projectFilename,
                                       string projectFilepath,
                                       string pszSccProjectName,
                                       string pszSccAuxPath,
                                       string pszSccLocalPath,
                                       string pszProvider) {
            // Separators are unified to Path.AltDirectorySeparatorChar so folder keys compare
            // consistently, e.g. C:\src\App\App.csproj becomes C:/src/App/App.csproj.
            projectFilename = projectFilename.Replace(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);

            // The folder key is everything before the last separator, C:/src/App in the example.
            // The name must contain a separator, or Remove(-1) throws ArgumentOutOfRangeException.
            string parentFolder = projectFilename.Remove(projectFilename.LastIndexOf(Path.AltDirectorySeparatorChar));
            // If that folder is missing on disk and a project path was supplied, the folder of
            // projectFilepath is used instead, after the same separator normalization.
            if (!Directory.Exists(parentFolder) && !string.IsNullOrEmpty(projectFilepath)) {
                projectFilepath = projectFilepath.Replace(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                parentFolder = projectFilepath.Remove(projectFilepath.LastIndexOf(Path.AltDirectorySeparatorChar));
            }
            LOG("SyncCache_VS.RegisterSccProject " + projectFilename + ", " + pszSccProjectName + ", " + pszSccAuxPath + ", " + pszSccLocalPath + ", " + pszProvider, TRACING.INFO);
            bool lockTaken = false;
            try {
                // The lock on this guards path2Projects, which UnregisterSccProject also searches
                // and edits. lockTaken makes sure Exit runs only if Enter succeeded.
                Monitor.Enter(this, ref lockTaken);
                HashSet<object> projectSet;
                // Each folder gets one set, created on first use. Registering the same project
                // object twice leaves the HashSet unchanged.
                if (!this.path2Projects.TryGetValue(parentFolder, out projectSet)) {
                    projectSet = new HashSet<object>();
                    this.path2Projects[parentFolder] = projectSet;
                }
                projectSet.Add(pscp2Project);
            }
            finally {
                if (lockTaken) Monitor.Exit(this);
            }

            // register the events after adding this project to the set of newly-live ones
            if (pscp2Project != null) {
                // A null project is still stored in the map but raises no event here. Otherwise
                // the event carries just this project with the flag set to true.
                List<object> newProject = new List<object>();
                newProject.Add(pscp2Project);
                SyncEventsMediator.DefaultInstance.RaiseSyncStatusEvent(this, null, newProject, true);
            }
        }

        public void UnregisterSccProject(IVsSccProject2 pscp2Project) {
            LOG("SyncCache_VS.UnregisterSccProject " + pscp2Project, TRACING.INFO);

            // Decides whether an event is raised once the lock has been released.
            bool somethingChanged = false;
            bool lockTaken = false;
            try {
                Monitor.Enter(this, ref lockTaken);
                string rememberProjectParentPath = null;
                HashSet<object> rememberProjectSet = null;
                // Only the first folder whose set contains the project is handled, and the search
                // stops there.
                foreach (KeyValuePair<string, HashSet<object>> kvp in this.path2Projects) {
                    if (kvp.Value.Contains(pscp2Project)) {
                        rememberProjectParentPath = kvp.Key;
                        rememberProjectSet = kvp.Value;
                        break;
                    }
                }

                if (rememberProjectParentPath != null) {
                    rememberProjectSet.Remove(pscp2Project);

                    // Empty sets are dropped so that a folder with no projects left is no longer a
                    // key.
                    if (rememberProjectSet.Count == 0) {
                        this.path2Projects.Remove(rememberProjectParentPath);
                    }

                    somethingChanged = true;
                }
                else {
                    LOG("SyncCache_VS.UnregisterSccProject - project to unregister is unknown " + pscp2Project, TRACING.INFO);
                }

            }
            finally {
                if (lockTaken) Monitor.Exit(this);
            }

            // A null argument clears isSolutionShared and forces an event even when no null entry
            // was found in the map.
            if (pscp2Project == null) {
                // unregister the solution too
                this.isSolutionShared = false;
                somethingChanged = true;
            }

            if (somethingChanged) {
                // For a project, the event lists it as dead. For the solution, the dead list is
                // empty and the relative solution path is sent as a file path instead, in both
                // cases with the flag false.
                List<object> deadProject = new List<object>();
                List<string> newFilePaths = null;
                if (pscp2Project != null) {
                    deadProject.Add(pscp2Project);
                }
                else {
                    // if the project is null, then we're asking about the solution
                    newFilePaths = new List<string>();
                    newFilePaths.Add(this.relativeSolutionPathName);
                }
                SyncEventsMediator.DefaultInstance.RaiseSyncStatusEvent(this, newFilePaths, deadProject, false);
            }
        }

        /// <summary>
        /// Returns the VS subtype, so entries made through this factory pass the SyncInfo_VS cast
        /// in GetSyncStatus.
        /// </summary>
        public override SyncInfo CreateSyncInfo() {
            return new SyncInfo_VS();
        }

        /// <summary>
        /// Gets the sync status of the file with the given relative path
        /// </summary>
        /// <param name="resourcePath">path of the file relative to the current cfa</param>
        /// <returns>SyncInfo if the file with the given path is cached, <code>null</code> if the path is not found</returns>
        public override SyncInfo GetSyncStatus(string resourcePath) {
            SyncInfo_VS syncInfo;

            if (this.Sandbox == null) {
                // no sandbox, so nothing shared but no error
                LOG("SyncCache_VS.GetSyncStatus " + resourcePath + ": no cfa/daemon running yet ", TRACING.INFO);
                return new SyncInfo_VS();
            }


            // Normalize resource path to be relative to current copy file area
            string relativePath = ResilientPath.IsPathRooted(resourcePath).GetValueOrDefault() ? FilesystemClient.DefaultInstance.GetRelativePath(resourcePath, Sandbox) : resourcePath;
            
            // The lookup key is relative to the sandbox. Rooted paths are converted by
            // FilesystemClient, and a null from IsPathRooted counts as not rooted.
            SyncInfo temp;
            // An uncached path gets a fresh SyncInfo_VS that is still filled in below. A cached
            // entry that is not a SyncInfo_VS returns a blank default at once.
            if (!this.path2SyncData.TryGetValue(relativePath, out temp)) {
                syncInfo = new SyncInfo_VS();
            }
            else {
                // A cached entry is the object held in path2SyncData itself, so the flags set
                // below are written onto that cached instance.
                syncInfo = temp as SyncInfo_VS;
                if (syncInfo == null) {
                    // sync info for all unshared files is null, return the default
                    return new SyncInfo_VS();
                }
            }

            try {
                // The project lookup, IsShared and IsLocked are passed resourcePath, so a relative
                // input is first turned back into an OS path inside the sandbox.
                if (!ResilientPath.IsPathRooted(resourcePath).GetValueOrDefault()) {
                    // Replace the relative resourcePath with an absolute path
                    resourcePath = FilesystemClient.DefaultInstance.GetOSPath(Sandbox, resourcePath, null);
                }

                string oldRelative = this.relativeSolutionPathName;

                // Matching the relative solution path marks the item as the solution with an empty
                // project list. Its shared flag comes from isSolutionShared, which unregistering
                // the solution clears.
                if (!string.IsNullOrEmpty(oldRelative) && oldRelative.Equals(relativePath)) {
                    syncInfo.Solution = true;
                    syncInfo.vsProjectInfo = new List<VSITEMSELECTION>(0);
                    syncInfo.Shared = isSolutionShared;
                    syncInfo.Ignored = base.IsIgnored(oldRelative);
                    syncInfo.Locked = base.IsLocked(syncInfo, resourcePath);
                }
                else if (this.jazzSccProvider != null) {
                    // is it a project?
                    syncInfo.vsProjectInfo = this.jazzSccProvider.GetControlledProjectsInfoContainingFile(resourcePath);
                    // Shared, ignored and locked are set only when at least one controlled project
                    // contains the file; otherwise they keep their default values.
                    if (syncInfo.vsProjectInfo.Count > 0) {
                        syncInfo.Shared = base.IsShared(resourcePath);
                        syncInfo.Ignored = base.IsIgnored(relativePath);
                        syncInfo.Locked = base.IsLocked(syncInfo, resourcePath);
                    }
                }

                LOG("SyncCache_VS.GetSyncStatus " + resourcePath + ": " + syncInfo, TRACING.INFO);
            }
            catch (Exception e) {
                // Any failure is logged rather than rethrown, and the partly filled syncInfo is
                // still returned.
                LOG("SyncCache_VS.GetSyncStatus Exception " + e, TRACING.SEVERE);
            }

            return syncInfo;
        }
    }

    /// <summary>
    /// A SyncInfo_VS is extended from the generic syncinfo to store some additional
    /// visual studio-specific properties.  In this case all of the projects that contain
    /// the resource
    /// </summary>
    public class SyncInfo_VS : SyncInfo
    {
        /// <summary>
        ///  Projects that this item belongs to (or is included in, by a wildcard)
        /// </summary>
        public IList<VSITEMSELECTION> vsProjectInfo;
    }

    /// <summary>
    /// Sandbox listening follows the SyncExternalChangesAutomatically preference, and pinning of
    /// the history view is always allowed.
    /// </summary>
    public class VisualStudioScmPreferences : IScmPreferences {

        public bool ShouldEnableSandboxListening() {
            return ScmPreferences.Instance.SyncExternalChangesAutomatically;
        }

        public bool AllowPinningOfHistoryView() {
            return true;
        }
    }
}
