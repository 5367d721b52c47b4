/*
 * Workspace, stream and component upkeep for the filesystem client: deleting, renaming, changing
 * ownership and read access, unloading components or projects from a sandbox, reading and changing
 * flow targets, and listing each component's root folders. Most methods follow one pattern: begin
 * a progress monitor with a fixed unit budget, get an IFilesystemRestClient from
 * FSServiceInterfaceManager, fill a Parms object with the repository URI and item ids, post it,
 * and finish the monitor in a finally block. The root-folder helper uses ScmClient instead and has
 * a slower fallback path. The flow-target lookup reads the sandbox's join sync view instead of
 * posting anything.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Net.NetworkInformation;
using System.IO;

using Microsoft.Win32;

using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.scm.client;
using com.ibm.team.repository.service;
using com.ibm.team.process.client;
using com.ibm.team.filesystem.service.rest;

using com.ibm.team.filesystem.service;
using com.ibm.team.filesystem.client.operations;

using com.ibm.team.scm;
using com.ibm.team.scm.dto;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.process.common;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.rest.client.load;
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.foundation.core.operationrunner;
using System.Runtime.Remoting.Contexts;
using System.Resources;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.filesystem.client.rest;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.workitem.common;
using com.ibm.team.foundation.core.io;
using System.Web;
using System.Linq;
using com.ibm.team.scm.common;


namespace com.ibm.team.filesystem.client {
    public partial class FilesystemClient {

        /// <summary>
        /// Builds one FoldersInComponent per component in the workspace, holding the item ids of
        /// the folders directly under that component's root. The monitor has 8 units: the batch
        /// path uses 2, the fallback path uses 1 and 1, and the finally block's Done covers
        /// whatever is left.
        /// </summary>
        private static FoldersInComponent[] GetAllRootFoldersInWorkspace(ITeamRepository repository, string workspaceItemId, IProgressMonitor monitor) {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_eval_root_folders, 8 );
            List<FoldersInComponent> localResult = new List<FoldersInComponent>();
            ScmClient scmClient = ScmClient.DefaultInstance;
            try {
                    // Method is more efficient at the repository server and workspace client (less requests required).
                try {
                    // One batch request returns the root child entries of every component
                    // together. If it throws for any reason, the catch block below rebuilds the
                    // same result with per-component calls.
                    ComponentizedFolderEntryReport[] cfeReports = scmClient.GetBatchChildEntriesForRoot(repository, workspaceItemId, new SubProgressMonitor(monitor, 2));
                    foreach (ComponentizedFolderEntryReport report in cfeReports) {
                        FolderEntry[] folderEntries = report.Report.Entries;
                        // A component whose root has no entries (null or empty array) still gets a
                        // FoldersInComponent, built with only its id, so the result has one
                        // element per reported component.
                        if (folderEntries != null && folderEntries.Length > 0) {
                            List<string> folderStringIds = new List<string>(folderEntries.Length);
                            foreach (FolderEntry folderEntry in folderEntries) {
                                folderStringIds.Add(folderEntry.Value.ItemId);
                            }
                            localResult.Add(new FoldersInComponent(report.Component.ItemId, folderStringIds.ToArray()));
                        } else {
                            localResult.Add(new FoldersInComponent(report.Component.ItemId));
                        }
                    }
                } catch (Exception) {
                    // Any exception from the batch path lands here, not just an unsupported-server
                    // case. The warning is traced and the slower path runs.
                    RTCTrace.Msg(TraceLevel.Warning, "Repository server is not updated to version 1.0.1, will use slower APIs to evaluate component folders");
                        // Method uses multiple round-trips and is considerably slower.
                    Component[] comps = scmClient.GetComponentsByWorkspace(repository, workspaceItemId, new SubProgressMonitor(monitor, 1));
                    // The single parent unit is split into one unit per component, so each
                    // GetVersionableForPath call below advances the bar by one share.
                    SubProgressMonitor subMon = new SubProgressMonitor(monitor, 1);
                    subMon.BeginWork(FilesystemClientResources.FilesystemClient_operation_getting_component_folders, comps.Length);
                    foreach (Component comp in comps) {
                            // Asks for the versionable at "/" in the workspace context for this
                            // component; its Children are the root folders. A component with no
                            // children again yields an id-only entry.
                            ScmVersionable scv = scmClient.GetVersionableForPath(repository, "Workspace", workspaceItemId, comp.ItemId, "/", false, new SubProgressMonitor(subMon, 1));
                        Versionable[] vChildren = scv.Children;
                        if (vChildren != null && vChildren.Length > 0) {
                            List<string> foldStringIds = new List<string>(vChildren.Length);
                            foreach (Versionable child in vChildren) {
                                foldStringIds.Add(child.ItemId);
                            }
                            localResult.Add(new FoldersInComponent(comp.ItemId, foldStringIds.ToArray()));
                        } else {
                            localResult.Add(new FoldersInComponent(comp.ItemId));
                        }
                    }
                    subMon.Done();
                }
            } finally {
                // Done runs on success and on failure, so the monitor is always closed even if the
                // fallback path also throws.
                monitor.Done();
            }
            return localResult.ToArray();
        }

        /// <summary>
        /// Asks the sandbox's filesystem service for load rules describing what is loaded in
        /// copyFileArea. Units: 1 for getting the client and 3 for the request, of 5 in all; Done
        /// fills the rest.
        /// </summary>
        public SandboxLoadRulesResultDTO CreateLoadRule(string copyFileArea, string workspaceItemId, string repositoryUri, IProgressMonitor monitor) {
            try {
                monitor = ProgressMonitorUtil.BeginWork( monitor, FilesystemClientResources.Creating_Load_Rule_Progress, 5 );

                IFilesystemRestClient service = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(copyFileArea, new SubProgressMonitor(monitor, 1));

                ParmsSandboxLoadRules parms = new ParmsSandboxLoadRules();
                parms.sandboxPath = copyFileArea;
                // Pending dilemmas during the sandbox update are answered with the default
                // instruction of a fresh UpdateSandboxDilemma.
                parms.sandboxUpdateDilemmaHandler = new UpdateSandboxDilemma().Instruction;
                // The workspace is attached only when both the id and the repository URI are
                // non-null. With either one missing, the request names only the sandbox path.
                if( workspaceItemId != null && repositoryUri != null ) {
                    parms.workspace = new ParmsWorkspace() { workspaceItemId = workspaceItemId, repositoryUrl = repositoryUri };
                }
                return service.getSandboxLoadRules( parms, new SubProgressMonitor( monitor, 3 ) );

            } finally {
                monitor.Done();
            }
        }

        /// <summary>
        /// Convenience overload that deletes without a peer workspace. It passes string.Empty as
        /// the peer id, which the other overload treats as "no peer". Units: 1 + 8 for the inner
        /// call + 1 = 10.
        /// </summary>
        public void DeleteWorkspace(ITeamRepository repository, string workspaceId, string workspaceName, bool isStream, IProgressMonitor monitor) {
            string progressMessage = string.Format(FilesystemClientResources.FilesystemClient_operation_delete_workspace, workspaceName);
            if(isStream) {
                progressMessage = string.Format(FilesystemClientResources.FilesystemClient_operation_delete_stream, workspaceName);
            }
            monitor = ProgressMonitorUtil.BeginWork( monitor, progressMessage, 10 );
            try {
                monitor.Worked( 1 );
                DeleteWorkspace( repository, workspaceId, workspaceName, string.Empty, isStream, new SubProgressMonitor( monitor, 8 ) );
            } finally {
                monitor.Worked( 1 );
                monitor.Done();
            }
        }
        /// <summary>
        /// Deletes a workspace or stream through the REST service; isStream only changes the
        /// progress message. Units: 1 + 1 for the client + 4 for the post + 1 in finally = 7.
        /// </summary>
        public void DeleteWorkspace(ITeamRepository repository, string workspaceId, string workspaceName, string peerWorkspaceId, bool isStream, IProgressMonitor monitor) {
            string progressMessage = string.Format(FilesystemClientResources.FilesystemClient_operation_delete_workspace, workspaceName);
            if(isStream) {
                progressMessage = string.Format(FilesystemClientResources.FilesystemClient_operation_delete_stream, workspaceName);
            }
            monitor = ProgressMonitorUtil.BeginWork( monitor, progressMessage, 7 );
            try {
                monitor.Worked( 1 );
                IFilesystemRestClient service = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient( new SubProgressMonitor( monitor, 1 ) );
                ParmsWorkspace parmsWorkspace = new ParmsWorkspace();
                parmsWorkspace.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
                parmsWorkspace.workspaceItemId = workspaceId;

                ParmsDeleteWorkspace parms = new ParmsDeleteWorkspace();
                parms.workspace = parmsWorkspace;

                ParmsWorkspace parmsWorkspacePeer = new ParmsWorkspace();
                // A peer is sent only for a non-null, non-empty id. In every other case
                // parms.peerWorkspace stays unset, and the ParmsWorkspace built above is
                // discarded.
                if( peerWorkspaceId != null && peerWorkspaceId != string.Empty) {
                    parmsWorkspacePeer.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
                    parmsWorkspacePeer.workspaceItemId = peerWorkspaceId;
                    parms.peerWorkspace = parmsWorkspacePeer;
                }
                service.postDeleteWorkspace( parms, new SubProgressMonitor( monitor, 4 ) );
            } finally {
                monitor.Worked( 1 );
                monitor.Done();
            }
        }
        /// <summary>
        /// Renames a workspace or stream with a put request that carries only the workspace
        /// identity and the new name. The Stream flag only picks the progress message. Units add up
        /// to 7 as in DeleteWorkspace.
        /// </summary>
        public void RenameWorkspace(ITeamRepository repository, Workspace workspace, string newName, IProgressMonitor monitor) {
            string progressMessage = string.Empty;
            if(workspace.Stream) {
                progressMessage = FilesystemClientResources.FilesystemClient_operation_rename_stream;
            } else {
                progressMessage = FilesystemClientResources.FilesystemClient_operation_rename_workspace;
            }
            monitor = ProgressMonitorUtil.BeginWork( monitor, progressMessage, 7 );
            try {
                monitor.Worked( 1 );
                IFilesystemRestClient service = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient( new SubProgressMonitor( monitor, 1 ) );
                ParmsPutWorkspace parms = new ParmsPutWorkspace();
                ParmsWorkspace parmsWorkspace = new ParmsWorkspace();
                parmsWorkspace.workspaceItemId = workspace.ItemId;
                parmsWorkspace.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
                parms.workspace = parmsWorkspace;
                parms.name = newName;

                service.postPutWorkspace( parms, new SubProgressMonitor( monitor, 4 ) );
            } finally {
                monitor.Worked( 1 );
                monitor.Done();
            }
        }

        /// <summary>
        /// Renames a component with a put request holding only the component id, repository URI and
        /// new name. Owner and read scope fields are left unset.
        /// </summary>
        public void RenameComponent(ITeamRepository repository, string componentId, string newName, IProgressMonitor monitor) {
            monitor = ProgressMonitorUtil.BeginWork( monitor, string.Format( FilesystemClientResources.FilesystemClient_operation_rename_component), 7 );
            try {
                monitor.Worked( 1 );
                IFilesystemRestClient service = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient( new SubProgressMonitor( monitor, 1 ) );
                ParmsPutComponent parms = new ParmsPutComponent();
                parms.componentItemId = componentId;
                parms.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
                parms.name = newName;

                service.postPutComponent( parms, new SubProgressMonitor( monitor, 4 ) );
            } finally {
                monitor.Worked( 1 );
                monitor.Done();
            }
        }

        /// <summary>
        /// Moves a component to a new owner, given as an item id plus item type, and optionally
        /// sets its visibility in the same put request.
        /// </summary>
        public void ChangeComponentOwner(ITeamRepository repository, string componentId, string componentName, string newOwnerId, string newOwnerType, string visibility, IProgressMonitor monitor) {
            monitor = ProgressMonitorUtil.BeginWork( monitor, string.Format(FilesystemClientResources.FilesystemClient_operation_change_component_owners, componentName), 7 );
            try {
                monitor.Worked( 1 );
                IFilesystemRestClient service = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient( new SubProgressMonitor( monitor, 1 ) );
                ParmsPutComponent parms = new ParmsPutComponent();
                parms.componentItemId = componentId;
                parms.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
                parms.newOwnerItemId = newOwnerId;
                parms.newOwnerItemType = newOwnerType;
                // readScope is created only for a non-null, non-empty visibility. Otherwise the
                // request carries no read scope at all.
                if (!string.IsNullOrEmpty(visibility))
                {
                    parms.readScope = new ParmsReadScope();
                    parms.readScope.scope = visibility;
                }

                service.postPutComponent(parms, new SubProgressMonitor(monitor, 4));
            } finally {
                monitor.Worked( 1 );
                monitor.Done();
            }
        }

        /// <summary>
        /// Changes only a component's read access. Unlike ChangeComponentOwner, readScope is always
        /// sent, with scope set to newVisibility even when that is null.
        /// </summary>
        public void ChangeComponentAccess(ITeamRepository repository, string componentId, string newVisibility,string newDefersToItemId, IProgressMonitor monitor) {
            monitor = ProgressMonitorUtil.BeginWork( monitor, string.Format(FilesystemClientResources.FilesystemClient_operation_change_component_access), 7 );
            try {
                monitor.Worked( 1 );
                IFilesystemRestClient service = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient( new SubProgressMonitor( monitor, 1 ) );
                ParmsPutComponent parms = new ParmsPutComponent();
                parms.componentItemId = componentId;
                parms.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
                parms.readScope = new ParmsReadScope();
                parms.readScope.scope = newVisibility;
                // defer_to is set whenever the id is non-null, so an empty string would be sent as
                // is. Only null leaves it unset.
                if (newDefersToItemId != null)
                {
                    parms.readScope.defer_to = newDefersToItemId;
                }

                service.postPutComponent(parms, new SubProgressMonitor(monitor, 4));
            } finally {
                monitor.Worked( 1 );
                monitor.Done();
            }
        }

        /// <summary>
        /// Sends the name, owner and read access edits from a single save as one put request. Owner
        /// id and type are always assigned. The name is sent only when componentNameChanged is
        /// true, so an unchanged name is not re-posted.
        /// </summary>
        public void SaveComponent(ITeamRepository repository, string componentId, string componentName, bool componentNameChanged,
            string newOwnerId, string newOwnerType, string newVisibility, string newDefersToItemId, IProgressMonitor monitor) {
            monitor = ProgressMonitorUtil.BeginWork(monitor, string.Format(FilesystemClientResources.FilesystemClient_operation_change_component_owners, componentName), 7);
            try {
                monitor.Worked(1);
                IFilesystemRestClient service = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 1));
                ParmsPutComponent parms = new ParmsPutComponent();
                parms.componentItemId = componentId;
                parms.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
                parms.newOwnerItemId = newOwnerId;
                if (componentNameChanged) {
                    parms.name = componentName;
                }
                parms.newOwnerItemType = newOwnerType;
                // readScope is always attached here. Its scope is filled only for non-null
                // visibility, and defer_to only for non-empty ids, which differs from the
                // null-only check in ChangeComponentAccess.
                parms.readScope = new ParmsReadScope();
                if (newVisibility != null){
                    parms.readScope.scope = newVisibility;
                }
                if (!string.IsNullOrEmpty(newDefersToItemId)) {
                    parms.readScope.defer_to = newDefersToItemId;
                }

                service.postPutComponent(parms, new SubProgressMonitor(monitor, 4));
            } finally {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// Unloads components of one workspace from the sandbox at copyFileArea. A null
        /// componentItemIds means "every component in the workspace", and in that case the
        /// workspace is also deactivated afterwards.
        /// </summary>
        public void UnloadComponents(string copyFileArea, ITeamRepository repository, string workspaceItemId, string[] componentItemIds, bool deleteContent, IProgressMonitor monitor) {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_unloading_components, 10);
            try {
                monitor.Worked(1);
                IFilesystemRestClient service = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(copyFileArea, new SubProgressMonitor( monitor, 1 ) );
                List<ParmsWorkspaceComponent> unloadTargets = new List<ParmsWorkspaceComponent>();
                ParmsWorkspace parmsWorkspace = new ParmsWorkspace();
                parmsWorkspace.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
                parmsWorkspace.workspaceItemId = workspaceItemId;

                // Null list: the server's component list for the workspace becomes the unload
                // target set, using the 2 units reserved for this step.
                if (componentItemIds == null) {
                    Component[] comps = ScmClient.DefaultInstance.GetComponentsByWorkspace(repository, workspaceItemId, new SubProgressMonitor(monitor, 2));
                    foreach (Component comp in comps) {
                        ParmsWorkspaceComponent workspaceComponent = new ParmsWorkspaceComponent();
                        workspaceComponent.workspace = parmsWorkspace;
                        workspaceComponent.componentItemId = comp.ItemId;
                        unloadTargets.Add(workspaceComponent);
                    }
                } else {
                    foreach (string componentItemId in componentItemIds) {
                        ParmsWorkspaceComponent workspaceComponent = new ParmsWorkspaceComponent();
                        workspaceComponent.workspace = parmsWorkspace;
                        workspaceComponent.componentItemId = componentItemId;
                        unloadTargets.Add(workspaceComponent);
                    }
                    // The explicit-list branch makes no remote call, so it consumes the same 2
                    // units directly to keep the 10-unit budget in step with the null branch.
                    monitor.Worked(2);
                }

                // An empty array gives no targets, so no unload is posted. Because the array is
                // not null, no deactivation follows either, and the call does nothing remote apart
                // from getting the client.
                if (unloadTargets.Count > 0) {
                    ParmsUnload parms = new ParmsUnload();
                    // deleteContent is passed through, so the caller decides whether loaded files
                    // are removed from disk along with the unload.
                    parms.deleteContent = deleteContent;
                    parms.unloadRequests = unloadTargets.ToArray();
                    service.postUnloadCFA(parms, new SubProgressMonitor(monitor, 4));
                }
                // Deactivation follows the unload only in the unload-everything case. Units: 1 + 1
                // + 2 + 4 + 1 + 1 = 10 when targets exist.
                if (componentItemIds == null) {
                    ParmsDeactivate parms = new ParmsDeactivate();
                    parms.workspaces = new ParmsWorkspace[] { parmsWorkspace };
                    service.postDeactivate(parms, new SubProgressMonitor(monitor, 1));
                } else {
                    monitor.Worked(1);
                }
            } finally {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// Single-project wrapper; it wraps the name in a one-element array for DisconnectProjects.
        /// </summary>
        public UnLoadResultDTO DisconnectProject(string copyFileArea, string projectName, IProgressMonitor monitor) {
            return DisconnectProjects(copyFileArea, new string[] { projectName }, monitor);
        }

        /// <summary>
        /// Unloads the named projects from the sandbox without deleting their content, and returns
        /// the service's unload result. Each project's relative share path is resolved first with
        /// GetSandboxPath. For one project the units are 1 + 1 + 2 + 5 + 1 = 10.
        /// </summary>
        public UnLoadResultDTO DisconnectProjects(string copyFileArea, string[] projectNames, IProgressMonitor monitor) {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_unloading_projects, 10);
            try {
                monitor.Worked(1);
                IFilesystemRestClient service = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(copyFileArea, new SubProgressMonitor( monitor, 1 ) );

                ParmsUnload parms = new ParmsUnload();
                // Content is always kept on disk here; only the sandbox's tracking of the projects
                // is removed.
                parms.deleteContent = false;
                ParmsPath[] fullSharePaths = new ParmsPath[projectNames.Length];
                for (int i = 0; i < projectNames.Length; i++) {
                    fullSharePaths[i] = new ParmsPath();
                    fullSharePaths[i].sandboxPath = copyFileArea;
                    fullSharePaths[i].relativePath = GetSandboxPath(copyFileArea, projectNames[i], new SubProgressMonitor(monitor, 2));
                }
                parms.fullSharePaths = fullSharePaths;

                return service.postUnloadCFA(parms, new SubProgressMonitor(monitor, 5));
            } finally {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// Finds the incoming and outgoing flow targets (repository URI, login state, workspace id
        /// and name) of the component that holds resourcePath. It returns true only when a matching
        /// workspace and component are found in the sandbox's join sync view.
        /// </summary>
        public bool GetFlowTargetInfo(ITeamRepository repository, string resourcePath, string sandboxPath, string workspaceItemId, string componentItemId,
            out string targetIncomingRepositoryURI, out bool isTargetIncomingRepositoryLoggedIn, out string targetIncomingWorkspaceItemId, out string targetIncomingWorkspaceName,
            out string targetOutgoingRepositoryURI, out bool isTargetOutgoingRepositoryLoggedIn, out string targetOutgoingWorkspaceItemId, out string targetOutgoingWorkspaceName, 
            com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor) {

            // Every out parameter is given its null or false value up front, so each early false
            // return leaves them in a defined state.
            targetIncomingWorkspaceName = targetIncomingRepositoryURI = targetIncomingWorkspaceItemId = targetOutgoingRepositoryURI = targetOutgoingWorkspaceItemId = targetOutgoingWorkspaceName = null;
            isTargetIncomingRepositoryLoggedIn = isTargetOutgoingRepositoryLoggedIn = false;

            // These checks run before the monitor is started, so a call with no resource path or
            // no repository does no work and reports no progress.
            if (string.IsNullOrEmpty(resourcePath) || repository == null || string.IsNullOrEmpty(repository.ConnectionInfo.RepositoryURI)) {
                return false;
            }

            if (string.IsNullOrEmpty(sandboxPath)) {
                // With no sandbox given, the sandbox is derived locally from the resource path.
                // This can still be empty, which the check further down catches.
                sandboxPath= GetCopyFileAreaLocally(resourcePath);
            }

            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.GET_LATEST_STATUS, 60);

            // If either id is missing, both are read from the resource's share properties (20 of
            // the 60 units). A resource with no share leaves them empty, so the method returns
            // false.
            if (string.IsNullOrEmpty(workspaceItemId) || string.IsNullOrEmpty(componentItemId)) {
                ResourcePropertiesDTO  resourceProps = GetResourceProperties(sandboxPath, resourcePath, new SubProgressMonitor(monitor, 20));
                if (resourceProps != null && resourceProps.Share != null) {
                    workspaceItemId = resourceProps.Share.ContextItemId;
                    componentItemId = resourceProps.Share.ComponentItemId;
                }
            }

            if (string.IsNullOrEmpty(sandboxPath) || string.IsNullOrEmpty(workspaceItemId) || string.IsNullOrEmpty(componentItemId)) {
                return false;
            }

            try {
                if (ResilientPath.IsPathRooted(resourcePath) == true)
                {
                    GetRelativePath(resourcePath, sandboxPath);
                }

                // Matching is by exact string equality on item ids. If the workspace matches but
                // none of its components do, the loop goes on to later workspaces before falling
                // through to false.
                SyncViewDTO  syncView = GetJoinSyncView(sandboxPath, new SubProgressMonitor(monitor, 5));
                if (syncView == null || syncView.Workspaces == null) {
                    return false;
                }
                foreach (WorkspaceSyncDTO wsSync in syncView.Workspaces) {
                    if (wsSync.WorkspaceItemId == workspaceItemId) {
                        if (wsSync.Components == null)
                        {
                            return false;
                        }
                        foreach (ComponentSyncDTO compSync in wsSync.Components) {
                            if (compSync.ComponentItemId == componentItemId) {
                                targetIncomingRepositoryURI = compSync.TargetIncomingRepositoryUrl;
                                targetIncomingWorkspaceItemId = compSync.TargetIncomingWorkspaceItemId;
                                targetIncomingWorkspaceName = compSync.TargetIncomingWorkspaceName;
                                isTargetIncomingRepositoryLoggedIn = compSync.TargetIncomingRepositoryLoggedIn;
                                targetOutgoingRepositoryURI = compSync.TargetOutgoingRepositoryUrl;
                                targetOutgoingWorkspaceItemId = compSync.TargetOutgoingWorkspaceItemId;
                                targetOutgoingWorkspaceName = compSync.TargetOutgoingWorkspaceName;
                                isTargetOutgoingRepositoryLoggedIn = compSync.TargetOutgoingRepositoryLoggedIn;
                                return true;
                            }
                        }
                    }
                }
            } catch(Exception ex) {
                // Exceptions are traced and swallowed; the caller only sees false and the default
                // out values.
                com.ibm.team.RTC.NET.diagnostic.RTCTrace.Exception( ex );
            } finally {
                monitor.Done();
            }
            return false;
        }

        /// <summary>
        /// Sets or changes the flow target of the given components in the active workspace. Only
        /// the monitor's Done is handled here; one unit goes to getting the client and one to the
        /// post.
        /// </summary>
        public void ChangeComponentFlowTarget(ITeamRepository sourceRepository, string activeWorkspaceId, ITeamRepository targetRepository, string targetWorkspaceId, string[] componentId, IProgressMonitor monitor) {
            try {
                IFilesystemRestClient service = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient( new SubProgressMonitor( monitor, 1 ) );
                ParmsComponentTarget parms = new ParmsComponentTarget();
                parms.activeWorkspace = new ParmsWorkspace();
                parms.activeWorkspace.repositoryUrl = sourceRepository.ConnectionInfo.RepositoryURI;
                parms.activeWorkspace.workspaceItemId = activeWorkspaceId;
                // A null targetWorkspaceId leaves targetWorkspace unset. targetRepository is only
                // dereferenced in this branch, so it may be null when no target id is given.
                if (targetWorkspaceId != null) {
                    parms.targetWorkspace = new ParmsWorkspace();
                    parms.targetWorkspace.repositoryUrl = targetRepository.ConnectionInfo.RepositoryURI;
                    parms.targetWorkspace.workspaceItemId = targetWorkspaceId;
                }
                // The component id array is handed over unchanged, so every listed component gets
                // the same target in one request.
                parms.activeComponentItemIds = componentId;

                service.postSetComponentTarget(parms, new SubProgressMonitor(monitor, 1));
            } finally {
                monitor.Done();
            }
        }
	}
}
