/*
 * Gathers the properties of a local sandbox resource into one flat object that a properties dialog
 * can show. GetResourceProperties refreshes the resource through the filesystem client and fetches
 * a ResourcePropertiesDTO. If that fetch throws or returns nothing, it falls back to a non-fresh
 * fetch, then hands the DTO to FillInProperties. FillInProperties copies the DTO fields and
 * derives share, repository and flow-target values. When computeFully is set it also asks the
 * server for flow targets, lock state and deletion state. Last, it turns the DTO's read-permission
 * context into a display string by looking up a contributor, process area or access group.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.dtos;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.repository.service.rest;
using com.ibm.team.repository.service.rest.internalimpl;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.rest;
using com.ibm.team.scm.dto;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.service.rest;
using com.ibm.team.scm.ui.jazzproperties;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.filesystem.rest.client.sync;

namespace com.ibm.team.scm.ui.itemssources
{
    /// <summary>
    /// Instances are built only inside this class, by the static factories or an object
    /// initializer, and then filled from a DTO by FillInProperties.
    /// </summary>
    public class ResourcePropertyData
    {
        public string RepositoryUUID { get; private set; }
        public string RepositoryURI { get; private set; }
        public string TargetIncomingRepositoryURI { get; set; }
        public String TargetIncomingRepositoryUUID { get; private set; }
        public string TargetIncomingWorkspaceId { get; set; }
        /// <summary>
        /// TargetRepositoryURI and TargetWorkspaceId are read-only aliases for the incoming target
        /// values, so they change whenever the incoming values are reassigned.
        /// </summary>
        public string TargetRepositoryURI { get { return TargetIncomingRepositoryURI; } }
        public string TargetWorkspaceId { get { return TargetIncomingWorkspaceId; } }
        public string TargetOutgoingRepositoryURI { get; set; }
        public String TargetOutgoingRepositoryUUID { get; private set; }
        public string TargetOutgoingWorkspaceId { get; set; }
        public string SandboxPath { get; private set; }

        public string WorkspaceName { get; private set; }
        public string WorkspaceId { get; private set; }
        public string ComponentName { get; private set; }
        public string ComponentId { get; private set; }
        public string Path { get; private set; }
        public string LocalFullPath { get; private set; }
        public string FullPath { get; private set; }
        public string RemotePath { get; set; }
        public string ShareName { get; private set; }
        public string VersionableItemType { get; private set; }
        public string ItemId { get; private set; }
        public string StateId { get; set; }

        public bool IsShared { get; private set; }
        public bool IsIgnored { get; private set; }
        public bool IsLocal { get; private set; }
        public bool IsRemote { get; private set; }
        public bool IsDirty { get; private set; }
        public bool IsLocked { get; set; }
        public string LockedBy { get; set; }
        public bool IsDeleted { get; set; }

        public string ReadAccess { get; private set; }
        public Property[] UserProperties { get; internal set; }
        public SymlinkPropertyData SymlinkProperties { get; private set; }
        public FilePropertyData FileProperties { get; private set; }

        /// <summary>
        /// Properties start as null or false, so an object returned before any DTO is applied
        /// describes an unknown, unshared, non-ignored resource.
        /// </summary>
        private ResourcePropertyData()
        {
            this.ItemId = this.StateId = this.ComponentId = this.ComponentName = this.WorkspaceId = this.WorkspaceName = this.SandboxPath =
                this.RepositoryURI = this.Path = this.RemotePath = this.FullPath = this.ShareName = this.VersionableItemType = null;

            this.LockedBy = null;

            this.IsShared = this.IsDirty = this.IsLocal = this.IsRemote = this.IsIgnored = this.IsLocked = this.IsDeleted = false;

            this.TargetIncomingWorkspaceId = this.ReadAccess = this.RepositoryUUID = this.TargetIncomingRepositoryURI = this.TargetIncomingRepositoryUUID =
                this.TargetOutgoingRepositoryUUID = this.TargetOutgoingWorkspaceId = this.TargetOutgoingRepositoryURI = this.LocalFullPath = null;

            this.UserProperties = null;
            this.SymlinkProperties = null;
        }

        /// <summary>
        /// Builds one in-place extender for the path, wraps it in a single-element list for the
        /// property browser, and blocks on the modal dialog. The provider is disposed only after
        /// the dialog returns.
        /// </summary>
        public static void ShowJazzPropertiesDialog(string resourcePath, bool computeFully)
        {
            BasicResourceExtenderProvider bbp = new BasicResourceExtenderProvider(computeFully);
            ArrayList alst = new ArrayList();
            alst.Add(bbp.CreateExtender(resourcePath, PROPERTIES_EDIT_MODE.IN_PLACE));
            dialogs.PropertyBrowserDialog pbd = new dialogs.PropertyBrowserDialog(null, resourcePath, alst);
            pbd.ShowModalDialogOverridableByChildren();
            bbp.Dispose();
        }

        /// <summary>
        /// Makes no filesystem or server calls: only the two path fields and IsIgnored are set, and
        /// everything else keeps the constructor defaults.
        /// </summary>
        public static ResourcePropertyData GetIgnoredResourceProperties(string resourcePath, string sandboxPath)
        {
            return new ResourcePropertyData { LocalFullPath = resourcePath, FullPath = resourcePath, IsIgnored = true, IsRemote = false };
        }

        /// <summary>
        /// Never returns null. Callers get a blank object when the paths are empty or when neither
        /// fetch produced a DTO.
        /// </summary>
        public static ResourcePropertyData GetResourceProperties(string resourcePath, string sandboxPath, bool computeFully, IProgressMonitor monitor)
        {
            ResourcePropertyData res = new ResourcePropertyData();
            // Empty input returns the blank object before any progress work is started, so Done is
            // not called on the monitor in that case.
            if (String.IsNullOrEmpty(resourcePath) || String.IsNullOrEmpty(sandboxPath)) return res;

            // The monitor is given a 100-unit budget, and the refresh, fetch, fallback and fill
            // steps each take a slice of it through sub-monitors.
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.GettingResourceProperties, 100);

            ResourcePropertiesDTO rInfo = null;
            try
            {
                try
                {
                    //Freshen the resource cache
                    FilesystemClient.DefaultInstance.RefreshResource(sandboxPath, resourcePath, new SubProgressMonitor(monitor, 20));
                    // computeFully is passed through here and again to FillInProperties, so the
                    // DTO and the server-side lookups that follow are computed to the same depth.
                    rInfo = FilesystemClient.DefaultInstance.GetResourceProperties(sandboxPath, resourcePath, computeFully, new SubProgressMonitor(monitor, 50));
                    monitor.Worked(50);
                }
                catch (Exception ex)
                {
                    // Failures of the refresh or the fresh fetch are traced and swallowed so the
                    // non-fresh fallback below can still run.
                    RTCTrace.Exception(ex);
                }
                finally
                {
                    // Because this sits in a finally block, the fallback runs both when the fresh
                    // fetch threw and when it returned null. An exception from the fallback itself
                    // propagates to the caller.
                    if (rInfo == null)
                    {
                        // try to get nonFresh resource properties.
                        rInfo = FilesystemClient.DefaultInstance.GetResourceProperties(sandboxPath, resourcePath, new SubProgressMonitor(monitor, 10));
                        monitor.Worked(10);
                    }
                }

                // When both fetches yield null, the blank object from the constructor is returned
                // unchanged.
                if (rInfo != null)
                {
                    res.FillInProperties(resourcePath, rInfo, computeFully, new SubProgressMonitor(monitor, 10));
                    monitor.Worked(10);
                }
            }
            finally
            {
                // Done runs even when the fallback or the fill step throws, so the progress
                // monitor is always closed once work has begun.
                monitor.Done();
            }
            return res;
        }

        /// <summary>
        /// Returns without changing anything when dto is null. Otherwise dto.Path must be non-null,
        /// because its relative and sandbox paths are read without a check.
        /// </summary>
        public void FillInProperties(string resourcePath, ResourcePropertiesDTO dto, bool computeFully, IProgressMonitor monitor)
        {
            if (dto == null) return;

            this.LocalFullPath = PathUtil.GetResourcePath(dto.Path.RelativePath);
            this.FullPath = dto.FullPath;
            this.VersionableItemType = dto.VersionableItemType;
            this.ItemId = dto.ItemId;
            this.StateId = dto.StateId;
            this.IsIgnored = dto.Ignored;
            this.IsDirty = dto.Dirty;
            this.IsLocal = dto.Local;
            this.IsRemote = dto.Remote;

            // User properties are copied into new Property objects only when the DTO has at least
            // one; for an empty or null list the field keeps its previous value, which is null on
            // a new object.
            if (dto.UserProperties != null && dto.UserProperties.Length > 0)
            {
                this.UserProperties = new Property[dto.UserProperties.Length];
                for (int i = 0; i < dto.UserProperties.Length; i++)
                {
                    this.UserProperties[i] = new Property();
                    this.UserProperties[i].Key = dto.UserProperties[i].Key;
                    this.UserProperties[i].Value = dto.UserProperties[i].Value;
                }
            }

            // Both wrappers are created on every call, whatever the DTO's symlink and file parts
            // hold.
            this.SymlinkProperties = new SymlinkPropertyData(dto.SymlinkProperties);
            this.FileProperties = new FilePropertyData(dto.FileProperties);

            // The sandbox path comes from the DTO path first; when the resource is shared, the
            // share's sandbox path below replaces it.
            this.SandboxPath = dto.Path.SandboxPath;
            if (dto.Share != null)
            {
                this.ComponentId = dto.Share.ComponentItemId;
                this.ShareName = this.ComponentName = dto.Share.ComponentName;
                // The share's workspace also seeds both target workspaces, and its repository
                // seeds both target repositories. These defaults stay unless the flow-target
                // lookup further down succeeds.
                this.WorkspaceId = this.TargetIncomingWorkspaceId = this.TargetOutgoingWorkspaceId = dto.Share.ContextItemId;
                this.WorkspaceName = dto.Share.ContextName;
                this.SandboxPath = dto.Share.SandboxPath;
                // The repository URI is resolved from the share's repository id by the filesystem
                // client. Without a share, RepositoryURI stays null, and the later repository
                // lookups receive null.
                this.RepositoryURI = FilesystemClient.DefaultInstance.GetRepositoryUrl(dto.Share.RepositoryId);
                this.TargetIncomingRepositoryURI = this.RepositoryURI;
                this.TargetOutgoingRepositoryURI = this.RepositoryURI;
                this.RepositoryUUID = dto.Share.RepositoryId;
                this.TargetIncomingRepositoryUUID = dto.Share.RepositoryId;
                this.TargetOutgoingRepositoryUUID = dto.Share.RepositoryId;

                if (dto.Share.Path != null)
                {
                    this.Path = PathUtil.GetResourcePath(dto.Share.Path);
                }
            }

            // A resource counts as shared only if it is both shared and remote. For example,
            // Shared true with Remote false gives IsShared false.
            this.IsShared = dto.Shared && dto.Remote;
            // Lock state is reset on every fill and can become true only inside the computeFully
            // branch below.
            this.IsLocked = false;
            this.LockedBy = null;

            if (dto.RemotePath != null)
            {
                this.RemotePath = PathUtil.GetResourcePath(dto.RemotePath);
            }

            // This branch makes the extra server round trips: flow targets, then lock search, then
            // remote item lookup, each on its own slice of the monitor.
            if (computeFully)
            {
                ITeamRepository repository = null;
                string incomingWorkspace = null;
                string incomingRepo = null;
                string mainWorkspace = null;

                string currentComponentId = null;

                bool isLatest = false;
                bool noOutgoing = false;

                string outgoingRepo = null;
                string outgoingWs = null;

                repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(this.RepositoryURI);

                // When GetFlowTargetInfo returns false, the targets keep the share defaults set
                // above, and IsLocked and IsDeleted are not recomputed.
                if (FilesystemClient.DefaultInstance.GetFlowTargetInfo(repository, resourcePath, this.SandboxPath, this.WorkspaceId, this.ComponentId,
                    out incomingRepo, out isLatest, out incomingWorkspace, out mainWorkspace, out outgoingRepo, out noOutgoing, out outgoingWs,
                    out currentComponentId, new SubProgressMonitor(monitor, 20)
                    ))
                {
                    // The outgoing target workspace is passed as the stream id for the lock
                    // search, so locks are looked up in the stream this resource delivers to.
                    if (IsResourceLocked(resourcePath, outgoingWs, out string lockedBy, repository, new SubProgressMonitor(monitor, 10)))
                    {
                        this.IsLocked = true;
                        this.LockedBy = lockedBy;
                    }

                    // Deletion is judged against the incoming target workspace and repository
                    // returned by the flow lookup, not against the resource's own workspace.
                    this.IsDeleted = IsResourceDeleted(repository, resourcePath, this.SandboxPath, this.WorkspaceId, incomingWorkspace, incomingRepo, this.ComponentId, this.RemotePath, new SubProgressMonitor(monitor, 10));
                    RTCTrace.Msg(TraceLevel.Error, String.Format("Resource {0} is deleted: {1}", resourcePath, this.IsDeleted));

                    this.TargetIncomingRepositoryURI = incomingRepo;
                    this.TargetIncomingWorkspaceId = incomingWorkspace;
                    this.TargetOutgoingRepositoryURI = outgoingRepo;
                    this.TargetOutgoingWorkspaceId = outgoingWs;
                    // The flow lookup yields only URIs, so the UUIDs copied from the share are
                    // cleared rather than left paired with a target that may differ.
                    this.TargetIncomingRepositoryUUID = null;
                    this.TargetOutgoingRepositoryUUID = null;
                }
            }

            // The read-access checks run in order and each sets ReadAccess and returns. A missing
            // or inaccessible permissions context gives the unknown value.
            if (dto.PermissionsContext == null)
            {
                this.ReadAccess = SCMUILibraryResources.VALUE_UNKNOWN;
                return;
            }

            if (!dto.PermissionsContext.Accessible)
            {
                this.ReadAccess = SCMUILibraryResources.VALUE_UNKNOWN;
                return;
            }

            // An accessible context with no read context is shown as component-scoped.
            if (dto.PermissionsContext.ReadContext == null)
            {
                this.ReadAccess = SCMUILibraryResources.COMPONENT_SCOPED;
                return;
            }

            // For a contributor context, the name is fetched by item id. Exactly one returned
            // contributor is required; zero or several give the unknown value.
            if (dto.PermissionsContext.ReadContext.TypeName == "com.ibm.team.repository.Contributor")
            {
                string userItemId = dto.PermissionsContext.ReadContext.ItemId;
                ITeamRepository contributorRepository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(this.RepositoryURI);
                ServiceInterfaceManager contributorSIM = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(contributorRepository);
                IScmRichClientRestService contributorRichRestService = contributorSIM.GetModeledRestServiceInterface<IScmRichClientRestService>();
                ParmsGetContributors parmsGetContributors = new ParmsGetContributors();
                parmsGetContributors.contributorItemIds = new string[] { userItemId };
                ScmContributorList results = contributorRichRestService.getContributors(parmsGetContributors, new SubProgressMonitor(monitor, 10));
                if (results != null && results.Contributors != null && results.Contributors.Length == 1)
                {
                    this.ReadAccess = String.Format(SCMUILibraryResources.CONTRIBUTOR_AND_NAME, results.Contributors[0].Name);
                }
                else
                {
                    this.ReadAccess = SCMUILibraryResources.VALUE_UNKNOWN;
                }
                return;
            }

            // Project and team areas share one lookup. The area-name parameter selects which kind
            // is queried, and exactly one result is required before its name is used.
            if (dto.PermissionsContext.ReadContext.TypeName == "com.ibm.team.process.ProjectArea" || dto.PermissionsContext.ReadContext.TypeName == "com.ibm.team.process.TeamArea")
            {
                string processAreaItemId = dto.PermissionsContext.ReadContext.ItemId;
                ITeamRepository processAreaRepository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(this.RepositoryURI);
                ServiceInterfaceManager processAreaSIM = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(processAreaRepository);
                IScmRichClientRestService processAreaRichRestService = processAreaSIM.GetModeledRestServiceInterface<IScmRichClientRestService>();
                ParmsGetProcessAreas parmsGetProcessAreas = new ParmsGetProcessAreas();
                parmsGetProcessAreas.processAreaItemIds = new string[] { processAreaItemId };
                parmsGetProcessAreas.processAreaItemName = dto.PermissionsContext.ReadContext.TypeName == "com.ibm.team.process.TeamArea" ? new string[] { ScmClient.TEAM_AREA } : new string[] { ScmClient.PROJECT_AREA };
                parmsGetProcessAreas.processAreaItemNamespace = new string[] { ScmClient.PROCESS_AREA_NAME_SPACE };
                ScmProcessAreaResult results = processAreaRichRestService.postGetProcessAreas2(parmsGetProcessAreas, new SubProgressMonitor(monitor, 10));
                if (results != null && results.ProcessAreas != null && results.ProcessAreas.Length == 1)
                {
                    if (dto.PermissionsContext.ReadContext.TypeName == "com.ibm.team.process.TeamArea")
                    {
                        this.ReadAccess = String.Format(SCMUILibraryResources.TEAM_AREA_AND_NAME, results.ProcessAreas[0].Name);
                    }
                    else
                    {
                        this.ReadAccess = String.Format(SCMUILibraryResources.PROJECT_AREA_AND_NAME, results.ProcessAreas[0].Name);
                    }
                }
                else
                {
                    this.ReadAccess = SCMUILibraryResources.VALUE_UNKNOWN;
                }
                return;
            }

            // For an access group, the first returned group's name is used if at least one comes
            // back. A read-context type matching none of these branches leaves ReadAccess as it
            // was before this call.
            if (dto.PermissionsContext.ReadContext.TypeName == "com.ibm.team.process.AccessGroup")
            {
                ITeamRepository accessGroupRepository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(this.RepositoryURI);
                string groupItemId = dto.PermissionsContext.ReadContext.ItemId;
                List<string> groupIds = new List<string> { groupItemId };
                ScmAccessGroupList results = ScmClient.DefaultInstance.GetAccessGroups(accessGroupRepository, groupIds, null, new SubProgressMonitor(monitor, 10));
                if (results != null && results.AccessGroups != null && results.AccessGroups.Length > 0)
                {
                    this.ReadAccess = String.Format(SCMUILibraryResources.ACCESS_GROUP_AND_NAME, results.AccessGroups[0].Name);
                }
                else
                {
                    this.ReadAccess = SCMUILibraryResources.VALUE_UNKNOWN;
                }
            }
        }

        /// <summary>
        /// Treats the resource as deleted when the remote item lookup returns nothing or returns an
        /// entry with no versionable.
        /// </summary>
        private bool IsResourceDeleted(ITeamRepository repository, string resourcePath, string sandboxPath, string wsItemId, string targetWsItemId,
        string targetRepositoryUri, string componentItemId, string remotePath, IProgressMonitor monitor)
        {
            ScmVersionable file1 = FilesystemClient.DefaultInstance.GetRemoteItemInfo(repository, resourcePath, sandboxPath, wsItemId, targetWsItemId,
                targetRepositoryUri, componentItemId, remotePath, new SubProgressMonitor(monitor, 5));

            return file1 == null || file1.Versionable ==null;
        }

        /// <summary>
        /// Returns true when any lock is found. lockedBy is then the contributor item id of the
        /// first lock's owner, or an empty string when the owner cannot be resolved. It stays null
        /// when false is returned.
        /// </summary>
        private bool IsResourceLocked(string resourcePath, string streamId, out string lockedBy, ITeamRepository repository, IProgressMonitor monitor)
        {
            lockedBy = null;
            if (String.IsNullOrEmpty(resourcePath) || repository == null) return false;

            // This lookup is given its own 50-unit budget inside the sub-monitor handed in by
            // FillInProperties.
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.GettingLockInformation, 50);

            try
            { 
                ServiceInterfaceManager sim = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
                IScmRestService scmRest = sim.GetModeledRestServiceInterface<IScmRestService>();
                if (scmRest == null)
                {
                    return false;
                }
                monitor.Worked(10);

                // With no stream to search in there is nothing to query, so the resource is
                // reported as unlocked.
                if (String.IsNullOrEmpty(streamId))
                {
                    return false;
                }

                // The criteria use this object's ComponentId and ItemId, so FillInProperties must
                // have set them from the DTO before this call.
                ParmsLockSearchCriteria searchCriteria = new ParmsLockSearchCriteria();
                searchCriteria.componentItemIds = new string[] { this.ComponentId };
                searchCriteria.streamItemIds = new string[] { streamId };
                searchCriteria.versionableItemId = new string[] { this.ItemId };
                // Only file items are searched, in the filesystem type namespace.
                searchCriteria.versionableItemType = new string[] {"FileItem"};
                searchCriteria.versionableItemTypeNamespace = new string[] { "com.ibm.team.filesystem" };
                

                WorkspaceLocks[] locks = null;
                try
                {
                    locks = scmRest.getFindLocks(searchCriteria, new SubProgressMonitor(monitor, 10));
                    monitor.Worked(10);
                }
                catch (Exception e)
                {
                    // A failed lock search is traced and treated as finding no locks.
                    RTCTrace.Exception(e);
                }

                if (locks == null || locks.Length == 0)
                {
                    return false;
                }
                else
                {
                    // An empty string, unlike null, tells the caller the item is locked even if
                    // the owner lookup below fails.
                    lockedBy = String.Empty;

                    IScmRichClientRestService rest = sim.GetModeledRestServiceInterface<IScmRichClientRestService>();
                    // Without the rich-client service the owner cannot be looked up, so the lock
                    // is reported with an empty owner.
                    if (rest == null) return true;

                    ScmContributorList contrListDTO = null;
                    try
                    {
                        ParmsGetContributors parms = new ParmsGetContributors();
                        // Only the first contributor lock of the first component lock in the first
                        // workspace lock is used to identify the owner.
                        parms.contributorItemIds = new String[] { locks[0].ComponentLocks[0].ContributorLocks[0].Contributor.ItemId };

                        contrListDTO = rest.getContributors(parms, new SubProgressMonitor(monitor, 10));
                    }
                    catch (Exception ex)
                    {
                        RTCTrace.Exception(ex);
                        contrListDTO = null;
                    }
                    if (contrListDTO != null && contrListDTO.Contributors != null && contrListDTO.Contributors.Length > 0)
                    {
                        // The contributor's item id is stored, not a display name.
                        lockedBy = contrListDTO.Contributors[0].ItemId;
                    }
                }
            }
            finally
            {
                monitor.Done();
            }

            // Reached only when at least one lock was found.
            return true;
        }
    }
}
