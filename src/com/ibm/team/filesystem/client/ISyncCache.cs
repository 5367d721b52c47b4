using System;
using System.Collections.Generic;
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.client;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.scm.common.wrappers;

namespace com.ibm.team.filesystem.client
{
    /// <summary>
    /// ISyncCache use cases:
    /// 
    /// 1. Initialize/Is Loaded
    /// 1. Update
    /// 2. Status
    /// 3. Local Change Data
    /// 4. Conflict Data
    /// 5. Incoming Data (determine changesets, baselines, value ranges, calculate available, rename)
    /// 6. Outgoing Data (determine changesets, baselines, value ranges, non-transformed, transformed, reset, revert)
    /// 7. Liveness (Monitor load file + change events, but var tree fitlers delta added/removed)
    /// 8. Stale Touchpoints (used when you've touched a predecessor, not all components for a flow table may not be in sync)
    /// 
    /// Items we need:
    /// 0. [1:0]    All Loaded SCM Info (read)
    /// 1. [3:0]    Local Change Data (read)
    /// 2. [4:0]    Conflict Data (read)
    /// 3. [5:0]    Incoming Data 
    /// 4. [6:0]    Outgong Data
    /// 5. [6:7]    Suspended Local Change Data
    /// 6. [5,7:0]  Suspended Incoming Data
    /// 7. [7:0]    Available Incoming Data
    /// 8. [6,7:0]  Suspended Outgoing Data
    /// 13. [6,7:0] Non-transformed Outgoing Data
    /// 14. [7:0]   Transformed Outgoing Data
    /// 16. FOR EACH EXING GROUP: name of repo that opened last $GroupName
    /// </summary>
    public interface ISyncCache
    {
        /// <summary>
        /// These members give the sandbox and copy file area that the other cache queries work
        /// against.
        /// </summary>
        SandboxWorkingCopy CurrentSandbox { get; }
        string Sandbox { get; }
        ITeamRepository LCS_DefaultRepository { get; }
        string GetCopyFileArea();
        ITeamRepository Get_LCSDefaultRepository();

        /// <summary>
        /// Changes which copy file area the cache reads from, so data already read for the previous
        /// area no longer applies afterwards.
        /// </summary>
        void SetCurrentCopyFileArea(string copyFileArea, IProgressMonitor monitor);
        void Set_LCSDefaultRepository(string repositoryUrl);
        void ResetCurrentCopyFileArea(IProgressMonitor monitor);
        void UnsetCurrentCopyFileArea(IProgressMonitor monitor);

        string GetSyncViewDescription();
        bool IsComponentNotLocal(String componentId);
        bool IsIgnored(String resourcePath);
        string GetItemId(string workspaceId, string componentId, string path);
        string GetComponentName(string componentId);

        List<WorkspaceWrapper> GetLoadedWorkspaces();
        /// <summary>
        /// Looks up the workspaces that have the given component loaded from the repository at
        /// repositoryUrl.
        /// </summary>
        Dictionary<string, string> GetLoadedWorkspacesForComponent(String repositoryUrl, String componentItemId);

        /// <summary>
        /// The two flags say whether the match is made on incoming changes, outgoing changes or
        /// both.
        /// </summary>
        WorkspaceSyncDTO GetLoadedWorkspaceForStream(string streamId, string componentId, bool matchIncoming, bool matchOutgoing);
        bool IsLoadedComponent(string repositoryUrl, string workspaceItemId, string componentItemId);
        List<LoadedComponent> GetLoadedComponents();
        ComponentWrapper GetLoadedComponent(String componentItemId);
        bool IsWorkspaceLoaded(string repositoryUrl, string workspaceItemId);
        /// <summary>
        /// Takes a list of component ids to check whether only some of a workspace's components are
        /// loaded.
        /// </summary>
        bool IsWorkspacePartiallyLoaded(string repositoryUrl, string workspaceItemId, List<string> componentItemIds);

        /// <summary>
        /// Each JobKind names one kind of cached data that gets refreshed, so several can be
        /// scheduled in one call.
        /// </summary>
        void ScheduleUpdate(JobKind[] kinds);

        SyncViewDTO GetSyncView();
        void RaiseSyncViewEvent();
        SyncInfo GetSyncStatus(string resourcePath);
        string GetSandboxSyncStatus();
        
        /// <summary>
        /// When shouldRefresh is true the cached data is refreshed first; otherwise the current
        /// cache is used.
        /// </summary>
        void GetChangesetDataForOutgoingFiles(string[] versionableIds, bool shouldRefresh, out OutgoingFileSyncInformation[] fileSyncData, IProgressMonitor monitor);
        /// <summary>
        /// Same parameters as GetChangesetDataForOutgoingFiles, but only for active change sets.
        /// </summary>
        void GetActiveChangesetDataForOutgoingFiles(string[] versionableIds, bool shouldRefresh, out OutgoingFileSyncInformation[] fileSyncData, IProgressMonitor monitor);
        void GetChangeSetDataForChangeSetIds(string[] changeSetItemIds, out OutgoingFileSyncInformation[] fileSyncData, IProgressMonitor monitor);
        void GetOutgoingChangesetDataForAllWorkspaces(out OutgoingFileSyncInformation[] fileSyncData, IProgressMonitor monitor);
        /// <summary>
        /// Unlike the other all-workspace queries, this one takes the sandbox path explicitly.
        /// </summary>
        void GetOutgoingBaselineInformationForAllWorkspaces(String sandbox, out BaselineSyncInformation[] baselineInfos, IProgressMonitor monitor);

        /// <summary>
        /// This API is used for incoming changes ("Get"), and related commands (e.g. Status, Load Preivew, etc) that don't use paths.
        /// </summary>
        void GetChangesetDataForIncomingFiles(IList<String> versionables, String[] versionableIds, out IncomingFileSyncInformation[] fileSyncData, IProgressMonitor monitor);
        /// <summary>
        /// This API is used for incoming changes ("Get"), and related commands (e.g. Status, Load Preview, etc) that have relative path information.
        /// This API can only be used for single component commands.
        /// </summary>
        void GetChangesetDataForIncomingFilesByPath(IEnumerable<String> relativePaths, out IncomingFileSyncInformation[] fileSyncData, IProgressMonitor monitor);
        /// <summary>
        /// This API is used for incoming changes ("Get"), and related commands (e.g. Baseline, Load Preview, etc) that only provide component information.
        /// </summary>
        void GetIncomingChangesetDataForAllWorkspaces(out IncomingFileSyncInformation[] fileSyncData, IProgressMonitor monitor);
        /// <summary>
        /// Covers incoming baselines for every loaded workspace; GetIncomingBaselinesInformation
        /// narrows this to the given components.
        /// </summary>
        void GetIncomingBaselineDataForAllWorkspaces(out BaselineSyncInformation[] incomingBaselineInfos, IProgressMonitor monitor);
        void GetIncomingBaselinesInformation(List<string> componentIds, out BaselineSyncInformation[] baselineData, IProgressMonitor monitor);
        
        void Initialize();

        /// <summary>
        /// Lists local changes and conflicts separately for the same ids in one call.
        /// </summary>
        void GetUnresolvedChangesDataById(IEnumerable<String> versionableIds, out List<String> bLocalChanges, out List<String> bConflictChanges, IProgressMonitor monitor);
        void GetUnresolvedLocalChangesDataByPath(IEnumerable<String> localFullPaths, out List<String> localChanges, IProgressMonitor monitor);
        void GetUnresolvedChangesDataForLoadedWorkspaces(out UnresolvedFileSyncInfo[] localChanges, IProgressMonitor monitor);
        /// <summary>
        /// The dictionary key is a workspace id and the value is the component ids to query within
        /// that workspace.
        /// </summary>
        void GetUnresolvedChangesDataForComponents(Dictionary<string, IList<string>> workspaceComponentItemIdsDict, out UnresolvedFileSyncInfo[] unresolvedFileSyncInfos, IProgressMonitor monitor);
        void GetConflictChangesDataById(IEnumerable<string> versionableIds, out List<ConflictFileSyncInfo> bConflictChanges, IProgressMonitor monitor);
        void GetUnresolvedConflictChangesDataByPath(IEnumerable<String> relativePaths, out List<String> conflictChanges, IProgressMonitor monitor);
        void GetChangesetDataForOutgoingFilesByPath(IEnumerable<String> relativePaths, out OutgoingFileSyncInformation[] fileSyncData, IProgressMonitor monitor);
        /// <summary>
        /// Finds the versionable ids that a local change at the given path points to.
        /// </summary>
        string[] GetTargetVersionableIdsForLocalChange(String path, IProgressMonitor monitor);
        String GetVersionableName(String componentId, String versionableId);

        /// <summary>
        /// This checks the SCM repo for unexported additions. It is needed for determining what to do after a 'submit addition'
        /// </summary>
        /// <returns>Whether there are additions in the SCM repo unexported yet in the file system</returns>
        bool AreThereAdditionsUnderFolderPath(String parentFolderFullPath, IProgressMonitor monitor);

        /// <summary>
        /// This method is used for SmartCanonicalization.
        /// 
        /// This method checks all loaded workspaces to see if they have outgoing flow targets pointing to the argument sandbox.
        /// </summary>
        bool AnyWorkspaceHasCurrentFlowTarget(string sandboxPath);

        /// <summary>
        /// These report per-workspace and per-component sync information for the given sandbox.
        /// </summary>
        void GetWorkspaceSyncInformation(string sandbox, out WorkspaceSyncInformation[] workspaceSyncInfos, IProgressMonitor monitor);
        void GetComponentSyncInformation(string sandbox, out ComponentSyncInformation[] componentSyncInfos, IProgressMonitor monitor);
    }
}
