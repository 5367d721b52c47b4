/*
 * Maps local operating-system paths to sandbox roots and sandbox-relative paths, and classifies a
 * sandbox resource against the repository by searching the joined sync view. Path helpers query
 * the filesystem REST client obtained from FSServiceInterfaceManager. When the service gives no
 * root, they climb parent directories looking for marker subdirectories. The status lookups read a
 * resource's share, turn its path into a '/'-separated relative hint, and match it against
 * unresolved, conflicting, outgoing and incoming entries of the share's workspace and component.
 * Further helpers read the SyncCache sync view, report out-of-sync loaded workspaces and classify
 * sync DTOs by item type.
 */
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.io;
using com.ibm.team.filesystem.client.resources;
using FilesystemRest = com.ibm.team.filesystem.client.rest;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.foundation.dtos;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.client.rest.parameters;
using System.Diagnostics;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.utils;
using com.ibm.team.foundation.ui;
using com.ibm.team.RTC.NET.diagnostic;
using System;
using System.Collections.Generic;
using System.IO;
using com.ibm.team.repository;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common.wrappers;

namespace com.ibm.team.filesystem.client {
    /// <summary>
    /// Client for reading/updating a filesystem view
    /// </summary>
    public partial class FilesystemClient
    {
        /// <summary>
        /// Key used in an update metadata DTO if the resource operation is to add a file.
        /// </summary>
        private const string ADD_COMPONENT = "addComponent";
        
        /// <summary>
        /// Key used in an update metadata DTO if the resource operation is to replace a file.
        /// </summary>
        private const string REPLACE_COMPONENT = "replaceComponent";

        /// <summary>
        /// Key used in an update metadata DTO if the resource operation is to remove a file.
        /// </summary>
        private const string REMOVE_COMPONENT = "removeComponent";
        
        /// <summary>
        /// The conflict/change item type string value for a workspace.
        /// </summary>
        public const string WORKSPACE = "workspace";
        
        /// <summary>
        /// The conflict/change item type string value for a component baseline.
        /// </summary>
        public const string BASELINE = "baseline";

        /// <summary>
        /// The shared instance of the <code>FilesystemClient</code> class.
        /// </summary>
        private static readonly FilesystemClient instance = new FilesystemClient();

        /// <summary>
        /// Constant containing the value of a project area conflict item type
        /// </summary>
        public static string PROJECT_AREA = "ProjectArea";

        /// <summary>
        /// Constant containing the value of a team area conflict item type.
        /// </summary>
        public static string TEAM_AREA = "TeamArea";

        /// <summary>
        /// Constant containing the value of a contributor conflict item type.
        /// </summary>
        public static string CONTRIBUTOR = "Contributor";

        /// <summary>
        /// Constant containing the value of an access group conflict item type.
        /// </summary>
        public static string ACCESS_GROUP = "AccessGroup";

        /// <summary>
        /// Constant containing the value of a component conflict item type.
        /// </summary>
        public static string COMPONENT = "Component";

        /// <summary>
        /// Constant containing the value of a change history conflict item type.
        /// </summary>
        public static string CHANGEHISTORY = "ChangeHistory";


        /// <summary>
        /// Returns the default instance of the <code>FilesystemClient</code> class.
        /// </summary>
        public static FilesystemClient DefaultInstance
        {
            // The single instance is built by the static field initializer and the constructor is
            // private. Every caller of DefaultInstance therefore gets the same object, including
            // the CurrentSandbox value stored on it.
            get
            {
                return FilesystemClient.instance;
            }
        }

        /// <summary>
        /// Ctor
        /// </summary>
        private FilesystemClient()
        {
        }

        /// <summary>
        /// Connect the current copy file area with the given file area
        /// </summary>
        /// <param name="copyFileArea">Copy file area location</param>
        /// <param name="monitor">IProgressMonitor for reporting progress. Can be null but passing a monitor is recommended.</param>
        /// <exception cref="OperationCanceledException">Thrown if the operation was canceled.</exception>
        public void SetSandboxPath(string copyFileArea, IProgressMonitor monitor)
        {
            // The monitor returned by BeginWork replaces the argument for the rest of the method.
            // Work is then reported as 1 unit up front, 5 for the client lookup, 5 for the
            // listening switch and 1 in the finally block.
            monitor = ProgressMonitorUtil.BeginWork(monitor, string.Format(FilesystemClientResources.FilesystemClient_operation_set_file_system_path, copyFileArea), 15);
            try
            {
                monitor.Worked(1);
                IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(copyFileArea, new SubProgressMonitor(monitor, 5));

                // The preference is read on every call, so setting the path again after the
                // preference changes switches sandbox listening on or off to match it.
                if(FilesystemClientEnvironment.CurrentScmPreferences.ShouldEnableSandboxListening())
                {
                   EnableSandboxListening(new SubProgressMonitor(monitor, 5));
                }
                else
                {
                   DisableSandboxListening(new SubProgressMonitor(monitor, 5));
                }
            }
            finally
            {
                // The finally block reports the last unit and closes the monitor even when the
                // client lookup or the listening switch throws, for example on cancellation.
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// Takes an operating system path and makes it relative to <paramref name="copyFileArea"/>.
        /// </summary>
        /// <param name="copyFileArea">copyFileArea is the os local file system root directory of the sandbox containing osPath.</param>
        /// <param name="osPath">Pathname as a string to be made relative to copyFileArea</param>
        /// <param name="monitor">IProgressMonitor used to control the progress of long running operations. Can be null.</param>
        /// <returns>The osPath, but relative to the sandbox, or <code>null</code> if it is not possible to construct a path that is
        /// relative to the copyFileArea</returns>
        public string GetSandboxPath(string copyFileArea, string osPath, IProgressMonitor monitor)
        {
            // The segment array filled by the private overload is discarded; only the joined
            // relative path string reaches the caller.
            string[] segments;
            return GetSandboxPath(copyFileArea, osPath, out segments, monitor);
        }

        /// <summary>
        /// Takes an operating system path <osPath> and makes it relative to <copyFileArea>. Both must exist.
        /// </summary>
        /// <param name="copyFileArea">copyFileArea is the os local file system root directory of the sandbox containing osPath.</param>
        /// <param name="osPath">Pathname as a string to be made relative to copyFileArea</param>
        /// <param name="segments">Receives the segments of the relative path.</param>
        /// <param name="monitor">IProgressMonitor used to control the progress of long running operations. Can be null.</param>
        /// <returns>The osPath, but relative to the sandbox, or <code>null</code> if it is not possible to construct a path that is
        /// relative to the copyFileArea</returns>
        private string GetSandboxPath(string copyFileArea, string osPath, out string[] segments, IProgressMonitor monitor)
        {
            // segments is cleared first so that it reads null whenever resolution fails and the
            // method returns null.
            segments = null;
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_eval_relative_path, 10);
            try
            {
                monitor.Worked(1);
                IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(copyFileArea, new SubProgressMonitor(monitor, 5));
                // Exactly one path is sent for resolution, so only the first entry of the response
                // is examined below.
                ParmsSandboxPaths parms = new ParmsSandboxPaths();
                parms.pathsToResolve = new string[]{osPath};
                SandboxPathsResultDTO response = client.getSandboxPaths(parms, new SubProgressMonitor(monitor, 3));
                // Every link of the response chain is checked for null or emptiness. Any gap, such
                // as a path the service could not place inside a sandbox, yields null rather than
                // an exception.
                if(response != null && response.Paths != null && response.Paths.Length > 0 && response.Paths[0] != null && response.Paths[0].RelativePath != null)
                {
                    PathDTO pathDTO = response.Paths[0].RelativePath;
                    segments = pathDTO.Segments;
                    // The segments come straight from the DTO, and the returned string is built
                    // from the same DTO by PathUtil.GetResourcePath, so both describe one path.
                    return PathUtil.GetResourcePath(pathDTO);
                }
                return null;
            }
            finally
            {
                // Progress totals 1 before the lookup, 5 for the client, 3 for the resolution call
                // and 1 here, which matches the 10 units begun above.
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// Resolves a path relative to a sandbox to an os path.
        /// </summary>
        /// <param name="copyFileArea">The os path of the sandbox</param>
        /// <param name="workspacePath">Relative path to be resolved to an os path</param>
        /// <param name="monitor">IProgressMonitor used to control the progress of long running operations. Can be null.</param>
        /// <returns>The workspace path combined with copyFileArea.</returns>
        public string GetOSPath(string copyFileArea, string workspacePath, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_eval_file_system_path, 1);
            try
            {
                // Forward slashes, the separator that GetRelativePath produces, become the
                // platform separator before joining. For example, proj/src/a.cs turns into
                // proj\src\a.cs on Windows. A null workspacePath throws NullReferenceException at
                // this call.
                workspacePath = workspacePath.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);
                return ResilientPath.Combine(copyFileArea, workspacePath);
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Plain stored value with no validation or change notification. Because the class has a
        /// single shared instance, this acts as process-wide state seen by every caller.
        /// </summary>
        public String CurrentSandbox {
            get { return currentSandbox; }
            set { currentSandbox = value; }
        }
        private String currentSandbox;

        /// <summary>
        /// Returns the sandbox root directory
        /// </summary>
        /// <param name="filePath">The file of the sandbox.</param>
        public String GetCopyFileArea(String filePath)
        {
            // The service is asked first, with includeNonRegisteredSandboxes set so that roots not
            // registered with the service can still be resolved. Both the client lookup and the
            // query use NullProgressMonitor, so nothing is reported as progress.
            try{
                IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new NullProgressMonitor());
                ParmsSandboxPaths parms = new ParmsSandboxPaths();
                parms.pathsToResolve = new string[]{filePath};
                parms.includeNonRegisteredSandboxes = true;
                SandboxPathsResultDTO response = client.getSandboxPaths(parms, new NullProgressMonitor());
                // A null or empty response, or a first entry without SandboxPath, counts as not
                // found by the service and sends the lookup to the local directory walk.
                if(response != null && response.Paths != null && response.Paths.Length > 0 && response.Paths[0] != null && response.Paths[0].SandboxPath != null)
                {
                    return response.Paths[0].SandboxPath;
                }
                
                return GetCopyFileAreaLocally(filePath);
            }
            catch (Exception)
            {
                // Any exception from the service path, not only repository errors, is answered by
                // the local walk. That walk catches its own exceptions, so callers get either a
                // root path or null.
                return GetCopyFileAreaLocally(filePath);
            }            
        }

        /// <summary>
        /// Searches upward from the directory containing filePath for the first ancestor holding
        /// one of three marker subdirectories, without contacting the service. For C:\sb\proj\a.cs
        /// the search starts at C:\sb\proj; if only C:\sb holds a marker, C:\sb is returned. The
        /// start is always the parent of filePath, so a directory argument is searched from its
        /// parent, unlike GetMsscciCopyFileAreaLocally.
        /// </summary>
        public String GetCopyFileAreaLocally(String filePath)
        {
            //now do the local call
            try
            {
                String currentPath = ResilientPath.GetDirectoryName(filePath);
                // Directory.GetDirectories with a fixed name acts as an existence test for that
                // child directory. It throws if currentPath does not exist or cannot be read,
                // which lands in the catch below and yields null.
                while (!string.IsNullOrEmpty(currentPath) &&
                       ((Directory.GetDirectories(currentPath, ".jazz3").Length == 0) &&
                        (Directory.GetDirectories(currentPath, ".jazz4").Length == 0) &&
                        (Directory.GetDirectories(currentPath, ".jazz5").Length == 0)
                       ))
                {
                    // The loop also stops when GetDirectoryName yields null or an empty string,
                    // meaning no marker was found on the way up.
                    currentPath = ResilientPath.GetDirectoryName(currentPath);
                }

                // Only null is filtered here, so a walk that ran out on an empty string returns
                // that empty string rather than null.
                if (currentPath != null)
                {
                    return currentPath;
                }
            }
            catch (Exception ex)
            {
                // Failures are logged as two warnings, a fixed message and the exception text, and
                // reported to the caller as null, the same result as a path outside any sandbox.
                RTCTrace.Msg(TraceLevel.Warning, "Path is invalid, there is no opened solution under Jazz Source Control.");
                RTCTrace.Msg(TraceLevel.Warning, ex.ToString());
            }
            return null;
        }

        /// <summary>
        /// Variant of the local search that also accepts paths that do not exist yet and paths that
        /// are directories. It first climbs to the nearest existing ancestor, steps to the parent
        /// only if that ancestor is a file, and then runs the same marker search. For a directory
        /// C:\sb the search starts at C:\sb itself; for a not yet created C:\sb\new\a.cs it also
        /// starts at C:\sb.
        /// </summary>
        public String GetMsscciCopyFileAreaLocally(String filePath)
        {
            //now do the local call
            try
            {
                // check if the path is not a dir, we want to get dir level
                string currentPath = filePath;
                // If no ancestor exists, the loop ends on a null or empty path and
                // File.GetAttributes below throws, which the catch turns into a null result.
                while (!ResilientPath.Exists(currentPath) &&
                        !string.IsNullOrEmpty(currentPath))
                {
                    currentPath = ResilientPath.GetDirectoryName(currentPath);
                }
                FileAttributes attr = File.GetAttributes(currentPath);
                // Only a path without the Directory attribute bit, that is a file, is replaced by
                // its parent, so an existing directory is searched from itself.
                if ((attr & FileAttributes.Directory) != FileAttributes.Directory)
                {
                    currentPath = ResilientPath.GetDirectoryName(currentPath);
                }
                
                // From here on the walk matches GetCopyFileAreaLocally, including returning an
                // empty string when the walk runs out on one.
                while (!string.IsNullOrEmpty(currentPath) &&
                       ((Directory.GetDirectories(currentPath, ".jazz3").Length == 0) &&
                        (Directory.GetDirectories(currentPath, ".jazz4").Length == 0) &&
                        (Directory.GetDirectories(currentPath, ".jazz5").Length == 0)
                       ))
                {
                    currentPath = ResilientPath.GetDirectoryName(currentPath);
                }

                if (currentPath != null)
                {
                    return currentPath;
                }
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Warning, "Path is invalid, there is no opened solution under Jazz Source Control.");
                RTCTrace.Msg(TraceLevel.Warning, ex.ToString());
            }
            return null;
        }

        /// <summary>
        /// Gets the relative path for a given path and assumed copy file area. The path must be absolute.
        /// </summary>
        /// <param name="path">Absolute path for a resource or directory.</param>
        /// <param name="assumedCFA">An absolute path for the copy file area. The path must be a prefix of the <paramref name="path"/>.</param>
        public string GetRelativePath(string path, string assumedCFA)
        {
            // ResilientPath receives the path first and the copy file area second. The separator
            // swap then gives the '/'-separated form that GetSyncStatus compares against DTO path
            // hints, so proj\a.cs becomes proj/a.cs on Windows.
            string relativePath = ResilientPath.GetRelativePath(path, assumedCFA);

            return relativePath.Replace(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        }

        /// <summary>
        /// The copy file area comes from GetCopyFileArea: the service's answer, the local walk's
        /// answer, or null when neither finds a sandbox. That value is passed on unchecked.
        /// </summary>
        public string GetRelativePath(string path)
        {
            string cfa = this.GetCopyFileArea(path);
            return GetRelativePath(path, cfa);
        }

        /// <summary>
        /// The GetSyncStatus overloads return null, not None, when no entry matches. Otherwise they
        /// report the first category found, searched in the order Unresolved, Conflict, Outgoing,
        /// Incoming, which follows the declaration order after None.
        /// </summary>
        public enum SyncStatus {
            None,
            Unresolved,
            Conflict,
            Outgoing,
            Incoming
        }
        /// <summary>
        /// Returns the sync status of a resource in a sandbox.
        /// </summary>
        /// <param name="copyFileArea">toplevel of the sandbox you want to get status of</param>
        /// <param name="resourcePath">local path to the resource (shared by the sandbox)</param>
        /// <param name="monitor">IProgressMonitor for reporting progress. Can be null but passing a monitor is recommended.</param>
        /// <exception cref="OperationCanceledException">Thrown if the operation was canceled.</exception>
        /// <exception cref="TeamRepositoryException">Thrown by Team Repository client code.</exception>
        public SyncStatus? GetSyncStatus(string copyFileArea, string resourcePath, IProgressMonitor monitor)
        {
            // The 10 units are split as 1 before, 8 for the detailed overload and 1 after; the
            // matched DTO that the overload outputs is dropped.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.GET_LATEST_STATUS, 10);
            try
            {
                monitor.Worked(1);
                object syncDTO;
                return GetSyncStatus(copyFileArea, resourcePath, out syncDTO, new SubProgressMonitor(monitor, 8));
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// Finds how the resource at resourcePath relates to the repository and outputs the sync
        /// view entry that decided it. Only the workspace whose item id equals the share's context
        /// item id is searched, and within it only the component equal to the share's component.
        /// The first exact path match wins: each unresolved folder's local changes and conflicts
        /// first, then outgoing change sets, then incoming ones. Null means the resource is not
        /// shared, nothing matched, or fetching the sync view failed.
        /// </summary>
        public SyncStatus? GetSyncStatus(string copyFileArea, string resourcePath, out object syncDTO, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.GET_LATEST_STATUS, 10);
            // syncDTO stays null on every path that returns null, so callers can test either the
            // result or the out value.
            syncDTO = null;
            try
            {
                // Relative input is joined onto copyFileArea and rooted input is normalized
                // through GetResilientPath, so both forms reach the properties lookup in a
                // comparable shape.
                resourcePath = !ResilientPath.IsPathRooted(resourcePath) == true ? ResilientPath.Combine(copyFileArea, resourcePath) : ResilientPath.GetResilientPath(resourcePath);
                // Half of the 10 units go to the properties lookup. The other half go either to
                // the sync view fetch or, for unshared resources, to the Worked(5) call in the
                // else branch, so the monitor reaches its total either way.
                ResourcePropertiesDTO resourceProps = GetResourceProperties(copyFileArea, resourcePath, new SubProgressMonitor(monitor, 5));
                
                if (resourceProps.Shared)
                {
                    try
                    {
                        // The hint is the '/'-separated path relative to copyFileArea; if
                        // ResilientPath gives proj\a.cs for C:\sb\proj\a.cs under C:\sb, the hint
                        // is proj/a.cs. Matching below uses exact string equality, so a difference
                        // in case or a leading separator gives no match.
                        string pathHint = ResilientPath.IsPathRooted(resourcePath) == true ? GetRelativePath(resourcePath, copyFileArea) : resourcePath;
                        // The joined sync view spans all workspaces, so it is filtered by the
                        // share's workspace and component before any path comparison.
                        SyncViewDTO syncView = GetJoinSyncView(copyFileArea, new SubProgressMonitor(monitor, 5));
                        if (syncView.Workspaces != null)
                        {
                            foreach (WorkspaceSyncDTO workspace in syncView.Workspaces)
                            {
                                if (workspace.WorkspaceItemId == resourceProps.Share.ContextItemId)
                                {
                                    if (workspace.Components != null)
                                    {
                                        foreach (ComponentSyncDTO component in workspace.Components)
                                        {
                                            if (component.ComponentItemId == resourceProps.Share.ComponentItemId)
                                            {
                                                // Unresolved entries are checked first. Within each
                                                // unresolved folder, local changes, matched on Path,
                                                // take precedence over conflicts, matched on
                                                // PathHint, and folders are visited in view order.
                                                if (component.Unresolved != null)
                                                {
                                                    foreach (UnresolvedFolderSyncDTO folder in component.Unresolved)
                                                    {
                                                        if (folder.LocalChanges != null)
                                                        {
                                                            foreach (LocalChangeSyncDTO change in folder.LocalChanges)
                                                            {
                                                                if (change.Path == pathHint)
                                                                {
                                                                    syncDTO = change;
                                                                    return SyncStatus.Unresolved;
                                                                }
                                                            }
                                                        }

                                                        if (folder.Conflicts != null)
                                                        {
                                                            foreach (ConflictSyncDTO conflict in folder.Conflicts)
                                                            {
                                                                if (conflict.PathHint == pathHint)
                                                                {
                                                                    syncDTO = conflict;
                                                                    return SyncStatus.Conflict;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }

                                                // Outgoing change sets are searched only after every
                                                // unresolved folder of the component missed. A file
                                                // with both an unresolved local change and an
                                                // outgoing change therefore reports Unresolved.
                                                if (component.OutgoingChangeSetsAfterBasis != null)
                                                {
                                                    foreach (ChangeSetSyncDTO changeSet in component.OutgoingChangeSetsAfterBasis)
                                                    {
                                                        if (changeSet.Changes != null)
                                                        {
                                                            foreach (ChangeFolderSyncDTO folder in changeSet.Changes)
                                                            {
                                                                if (folder.Changes != null)
                                                                {
                                                                    foreach (ChangeSyncDTO change in folder.Changes)
                                                                    {
                                                                        if (change.PathHint == pathHint)
                                                                        {
                                                                            syncDTO = change;
                                                                            return SyncStatus.Outgoing;
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }

                                                // Incoming comes last, so a path with both outgoing
                                                // and incoming changes reports Outgoing. The
                                                // returned DTO is the first matching change in the
                                                // first matching change set.
                                                if (component.IncomingChangeSetsAfterBasis != null)
                                                {
                                                    foreach (ChangeSetSyncDTO changeSet in component.IncomingChangeSetsAfterBasis)
                                                    {
                                                        if (changeSet.Changes != null)
                                                        {
                                                            foreach (ChangeFolderSyncDTO folder in changeSet.Changes)
                                                            {
                                                                if (folder.Changes != null)
                                                                {
                                                                    foreach (ChangeSyncDTO change in folder.Changes)
                                                                    {
                                                                        if (change.PathHint == pathHint)
                                                                        {
                                                                            syncDTO = change;
                                                                            return SyncStatus.Incoming;
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }

                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (TeamRepositoryException ex)
                    {
                        //We're going to continue on.
                        RTCTrace.Msg(TraceLevel.Warning, "Exception occured while getting syncview: \n");
                        // Only TeamRepositoryException is caught here. It is logged and the method
                        // falls through to a null result, the same as for an unmatched path. Other
                        // exceptions, including those from GetResourceProperties, propagate after
                        // the finally block closes the monitor.
                        RTCTrace.Msg(TraceLevel.Warning, ex.ToString());
                    }
                }
                else
                {
                    monitor.Worked(5);
                }
            }
            finally
            {
                monitor.Done();
            }
            // Reached for unshared resources, for shared ones with no matching entry, and after a
            // logged sync view failure.
            return null;
        }

        /// <summary>
        /// Fetches change log text through the filesystem REST client for the given parameters. The
        /// client lookup gets a sub monitor for all 10 units, and the same outer monitor is then
        /// passed to the change log call itself.
        /// </summary>
        public string getChangeLogString(FilesystemRest.parameters.ParmsChangeLogCE parms, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FetchingChangeLog, 10);
            try
            {
                IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 10));
                return client.getChangeLogString(parms, monitor);
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Same search and precedence as the overload with one output, but it also reports the
        /// containers of the match: folder, change set, component and workspace. The change set is
        /// null for Unresolved and Conflict, which come from unresolved folders. The folder is an
        /// UnresolvedFolderSyncDTO for those two results and a ChangeFolderSyncDTO for Outgoing and
        /// Incoming, so callers must check its type before casting. All five outputs are null when
        /// the result is null.
        /// </summary>
        public SyncStatus? GetSyncStatus(string copyFileArea, string resourcePath, out object syncDTO, out object folderSyncDTO, out object changeSetSyncDTO, 
            out object componentSyncDTO, out object workspaceSyncDTO, IProgressMonitor monitor)
        {
            syncDTO = changeSetSyncDTO = componentSyncDTO = folderSyncDTO = null;
            workspaceSyncDTO = null;
            
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.GET_LATEST_STATUS, 10);
            try
            {                
                resourcePath = !ResilientPath.IsPathRooted(resourcePath) == true ? ResilientPath.Combine(copyFileArea, resourcePath) : ResilientPath.GetResilientPath(resourcePath);
                ResourcePropertiesDTO resourceProps = GetResourceProperties(copyFileArea, resourcePath, new SubProgressMonitor(monitor, 5));
                
                if (resourceProps.Shared)
                {
                    try
                    {
                        // Built exactly as in the overload with one output, so both overloads
                        // agree on which entry matches.
                        string pathHint = ResilientPath.IsPathRooted(resourcePath) == true ? GetRelativePath(resourcePath, copyFileArea) : resourcePath;
                        SyncViewDTO syncView = GetJoinSyncView(copyFileArea, new SubProgressMonitor(monitor, 5));
                        if (syncView.Workspaces != null)
                        {
                            foreach (WorkspaceSyncDTO workspace in syncView.Workspaces)
                            {
                                if (workspace.WorkspaceItemId == resourceProps.Share.ContextItemId)
                                {
                                    if (workspace.Components != null)
                                    {
                                        foreach (ComponentSyncDTO component in workspace.Components)
                                        {
                                            if (component.ComponentItemId == resourceProps.Share.ComponentItemId)
                                            {
                                                if (component.Unresolved != null)
                                                {
                                                    foreach (UnresolvedFolderSyncDTO folder in component.Unresolved)
                                                    {
                                                        if (folder.LocalChanges != null)
                                                        {
                                                            foreach (LocalChangeSyncDTO change in folder.LocalChanges)
                                                            {
                                                                // Unresolved local changes are matched on Path,
                                                                // while every other entry kind is matched on
                                                                // PathHint.
                                                                if (change.Path == pathHint)
                                                                {
                                                                    syncDTO = change;
                                                                    folderSyncDTO = folder;
                                                                    changeSetSyncDTO = null;
                                                                    componentSyncDTO = component;
                                                                    workspaceSyncDTO = workspace;
                                                                    
                                                                    return SyncStatus.Unresolved;
                                                                }
                                                            }
                                                        }

                                                        if (folder.Conflicts != null)
                                                        {
                                                            foreach (ConflictSyncDTO conflict in folder.Conflicts)
                                                            {
                                                                if (conflict.PathHint == pathHint)
                                                                {
                                                                    syncDTO = conflict;
                                                                    folderSyncDTO = folder;
                                                                    changeSetSyncDTO = null;
                                                                    componentSyncDTO = component;
                                                                    workspaceSyncDTO = workspace;
                                                                    return SyncStatus.Conflict;                                                                    
                                                                }
                                                            }
                                                        }
                                                    }
                                                }

                                                if (component.OutgoingChangeSetsAfterBasis != null)
                                                {
                                                    foreach (ChangeSetSyncDTO changeSet in component.OutgoingChangeSetsAfterBasis)
                                                    {
                                                        if (changeSet.Changes != null)
                                                        {
                                                            foreach (ChangeFolderSyncDTO folder in changeSet.Changes)
                                                            {
                                                                if (folder.Changes != null)
                                                                {
                                                                    foreach (ChangeSyncDTO change in folder.Changes)
                                                                    {
                                                                        if (change.PathHint == pathHint)
                                                                        {
                                                                            // For change set matches all five outputs are
                                                                            // filled, letting a caller reach the change set,
                                                                            // component and workspace of an outgoing or incoming
                                                                            // change without searching again.
                                                                            syncDTO = change;
                                                                            folderSyncDTO = folder;
                                                                            changeSetSyncDTO = changeSet;
                                                                            componentSyncDTO = component;
                                                                            workspaceSyncDTO = workspace;
                                                                            return SyncStatus.Outgoing;
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }

                                                if (component.IncomingChangeSetsAfterBasis != null)
                                                {
                                                    foreach (ChangeSetSyncDTO changeSet in component.IncomingChangeSetsAfterBasis)
                                                    {
                                                        if (changeSet.Changes != null)
                                                        {
                                                            foreach (ChangeFolderSyncDTO folder in changeSet.Changes)
                                                            {
                                                                if (folder.Changes != null)
                                                                {
                                                                    foreach (ChangeSyncDTO change in folder.Changes)
                                                                    {
                                                                        if (change.PathHint == pathHint)
                                                                        {
                                                                            syncDTO = change;
                                                                            folderSyncDTO = folder;
                                                                            changeSetSyncDTO = changeSet;
                                                                            componentSyncDTO = component;
                                                                            workspaceSyncDTO = workspace;
                                                                            return SyncStatus.Incoming;
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }

                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (TeamRepositoryException ex)
                    {
                        //We're going to continue on.
                        RTCTrace.Msg(TraceLevel.Warning, "Exception occured while getting syncview: \n");
                        // As in the other overload, a repository failure while fetching the sync
                        // view is logged and ends in a null result with every output null.
                        RTCTrace.Msg(TraceLevel.Warning, ex.ToString());
                    }
                }
                else
                {
                    monitor.Worked(5);
                }
            }
            finally
            {
                monitor.Done();
            }
            
            return null;
        }

        /// <summary>
        /// Returns the sync status of the given sandbox.
        /// </summary>
        public SyncStatusDTO GetSyncStatusForSandbox(String copyFileArea)
        {
            // Null is passed as the progress monitor both when obtaining the client for
            // copyFileArea and when querying status. The returned DTO comes straight from the REST
            // client.
            IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(copyFileArea, null);
            return client.getSyncStatus(null);
        }

        /// <summary>
        /// Checks every workspace that SyncCache reports as loaded and asks GetOutOfSyncItems which
        /// of its shares are out of sync. Component names behind those shares are appended without
        /// de-duplication, so a component shared from two workspaces can appear twice. Returns true
        /// when at least one workspace reported an out-of-sync share; with no loaded workspaces the
        /// list is empty and the result is false.
        /// </summary>
        public bool AreThereOutofSyncWorkspaces(out List<string> outOfSyncComponentNames, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_checking_outofsync_workspaces, 15);
            
            try
            {
                outOfSyncComponentNames = new List<string>();
                List<WorkspaceWrapper> workspaces = SyncCache.Instance.GetLoadedWorkspaces();
                monitor.Worked(2);
                // The parent monitor is charged one unit per workspace through subMonitor, and
                // each workspace check below receives a one-unit sub monitor of it.
                IProgressMonitor subMonitor = new SubProgressMonitor(monitor, workspaces.Count);
                bool hasOutOfSync = false;
                foreach(WorkspaceWrapper workspace in workspaces)
                {
                    // The call goes through DefaultInstance, which is this same shared instance.
                    // The null and false arguments are passed through unchanged.
                    VerifyInSyncResultDTO result = DefaultInstance.GetOutOfSyncItems(workspace.RepositoryURL, workspace.ItemId, null, false, new SubProgressMonitor(subMonitor, 1));
                    // A null or empty OutOfSyncShares array means the workspace is in sync and
                    // leaves the flag unchanged.
                    if(result.OutOfSyncShares != null && result.OutOfSyncShares.Length > 0)
                    {
                        foreach(ShareDTO shareDTO in result.OutOfSyncShares)
                        {
                            outOfSyncComponentNames.Add(shareDTO.ComponentName);
                        }
                        hasOutOfSync = true;
                    }
                }
                return hasOutOfSync;
            }
            finally
            {
                // The final unit is reported and the monitor closed even when a workspace check
                // throws.
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// Returns true and the versionable state ID for an itemId if this itemId is dirty, or false if it is not.
        /// </summary>
        /// <param name="itemId">The versionable item id of the cfa item in question</param>
        /// <param name="stateId">stateId, if null and this function returns true, the cfa item's stateId is the state currently in the case area and on disk,
        /// for the WRITABLE repository and workspace.  If this function is false, then just treat stateId as undefined.</param>
        public bool GetPreviousStateId(String itemId, out String stateId)
        {
            // stateId starts null and stays null whenever false is returned.
            stateId = null;
            // The answer comes from the sync view cached in SyncCache, not a fresh server query,
            // so it is only as current as that cache.
            SyncViewDTO localSyncView = SyncCache.Instance.GetSyncView();
            if (localSyncView.Workspaces != null)
            {
                foreach (WorkspaceSyncDTO workspace in localSyncView.Workspaces)
                {
                    if (workspace.Components != null)
                    {
                        foreach (ComponentSyncDTO component in workspace.Components)
                        {
                            // Only loaded components count. This first pass covers unresolved
                            // local changes in every workspace before any outgoing change set is
                            // examined, so a local change wins over an outgoing one for the same
                            // item; matches here use the target item and state ids.
                            if (component.Loaded && (component.Unresolved != null))
                            {
                                foreach (UnresolvedFolderSyncDTO localChangeFolder in component.Unresolved)
                                {
                                    if (localChangeFolder.LocalChanges != null)
                                    {
                                        foreach (LocalChangeSyncDTO change in localChangeFolder.LocalChanges)
                                        {
                                            if (change.TargetVersionableItemId == itemId)
                                            {
                                                stateId = change.TargetVersionableStateId;
                                                return true;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            if (localSyncView.Workspaces != null)
            {
                foreach (WorkspaceSyncDTO workspace in localSyncView.Workspaces)
                {
                    if (workspace.Components != null)
                    {
                        foreach (ComponentSyncDTO component in workspace.Components)
                        {
                            // Second pass: the first outgoing change in a loaded component whose
                            // VersionableItemId equals itemId decides the state.
                            if (component.Loaded && component.OutgoingChangeSetsAfterBasis != null)
                            {
                                foreach (ChangeSetSyncDTO cs in component.OutgoingChangeSetsAfterBasis)
                                {
                                    if (cs.Changes != null)
                                    {
                                        foreach (ChangeFolderSyncDTO cfs in cs.Changes)
                                        {
                                            if (cfs.Changes != null)
                                            {
                                                foreach (ChangeSyncDTO change in cfs.Changes)
                                                {
                                                    if (change.VersionableItemId == itemId)
                                                    {
                                                        //if it's not merged, then use beforestateid.  if it is merged, then use mergebasestate                                                        
                                                        stateId = change.LastMergeState ?? change.BeforeStateId;
                                                        // A match whose LastMergeState and BeforeStateId are
                                                        // both null still returns true, with a null stateId.
                                                        return true;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // False means no unresolved or outgoing entry of a loaded component mentions itemId.
            return false;
        }

        #region Static methods

        /// <summary>
        /// Returns true if syncDTO represents a file
        /// </summary>        
        public static bool IsFile(object syncDTO)
        {
            // Exact type comparison is used, so a subclass of any of the four DTO types falls
            // through to false. syncDTO must not be null, because GetType on null throws
            // NullReferenceException. String.Equals here is ordinal and case-sensitive, so only
            // the exact value file counts.
            if(syncDTO.GetType() == typeof(ChangeSyncDTO))
            {
                ChangeSyncDTO change = (ChangeSyncDTO)syncDTO;
                return String.Equals(change.VersionableItemType, "file");
            }
            else if (syncDTO.GetType() == typeof(LocalChangeSyncDTO))
            {
                LocalChangeSyncDTO localChange = (LocalChangeSyncDTO)syncDTO;
                return String.Equals(localChange.VersionableItemType, "file");
            }
            else if (syncDTO.GetType() == typeof(ConflictSyncDTO))
            {
                ConflictSyncDTO conflict = (ConflictSyncDTO)syncDTO;
                return String.Equals(conflict.VersionableItemType, "file");
            }
            else if (syncDTO.GetType() == typeof(LocalConflictSyncDTO))
            {
                LocalConflictSyncDTO localConflict = (LocalConflictSyncDTO)syncDTO;
                return String.Equals(localConflict.VersionableItemType, "file");
            }
            return false;
        }

        /// <summary>
        /// Returns true if syncDTO represents a symlink
        /// </summary>        
        public static bool IsSymLink(object syncDTO)
        {
            // Same four DTO kinds and the same exact-type and non-null rules as IsFile, but
            // VersionableItemType must equal symbolic_link exactly. A DTO can therefore never
            // satisfy both IsFile and IsSymLink.
            if (syncDTO.GetType() == typeof(ChangeSyncDTO))
            {
                ChangeSyncDTO change = (ChangeSyncDTO)syncDTO;
                return String.Equals(change.VersionableItemType, "symbolic_link");
            }
            else if (syncDTO.GetType() == typeof(LocalChangeSyncDTO))
            {
                LocalChangeSyncDTO localChange = (LocalChangeSyncDTO)syncDTO;
                return String.Equals(localChange.VersionableItemType, "symbolic_link");
            }
            else if (syncDTO.GetType() == typeof(ConflictSyncDTO))
            {
                ConflictSyncDTO conflict = (ConflictSyncDTO)syncDTO;
                return String.Equals(conflict.VersionableItemType, "symbolic_link");
            }
            else if (syncDTO.GetType() == typeof(LocalConflictSyncDTO))
            {
                LocalConflictSyncDTO localConflict = (LocalConflictSyncDTO)syncDTO;
                return String.Equals(localConflict.VersionableItemType, "symbolic_link");
            }
            return false;
        }

        /// <summary>
        /// Constant defining the change set source type of a changeset
        /// </summary>
        public static string CHANGE_SET_SOURCE_TYPE_CHANGE_SET = "changeset";

        /// <summary>
        /// Constant defining the change set source type of a patch
        /// </summary>
        public static string CHANGE_SET_SOURCE_TYPE_PATCH = "patch";

        #endregion
    }
}
