/*
 * SyncCache is a process-wide singleton that forwards almost every call to a replaceable
 * ISyncCache backend held in currentSyncCache. Callers read Instance, may assign CurrentSyncCache
 * to swap the backend, and then call the pass-through members; data-returning operations hand
 * results back through out parameters from the backend. When no backend has been assigned, the
 * first use of CurrentSyncCache creates a SyncCache_Common. Only GetTrackedWorkspacesForComponent
 * computes anything locally, by scanning the sync view the backend returns. Only creation of the
 * singleton is done under a lock; the lazy backend creation in CurrentSyncCache is not.
 */
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common.wrappers;
using System.Collections.Generic;



namespace com.ibm.team.filesystem.client
{
  public class SyncCache
  {
    /// <summary>
    /// Lock object used by Instance around the null check and creation of the singleton. It is
    /// public and static, so any other code locking on it shares the same monitor.
    /// </summary>
    public static object lockClass = new object();

    /// <summary>
    /// The single SyncCache; null until Instance is first read, and never reset afterwards by this
    /// class.
    /// </summary>
    private static SyncCache instance = null;

    /// <summary>
    /// Backend that every delegating member calls into; null until CurrentSyncCache is first read
    /// or assigned.
    /// </summary>
    private ISyncCache currentSyncCache = null;

    #region Interface

    /// <summary>
    /// Private so that the only way to obtain a SyncCache is through Instance.
    /// </summary>
    private SyncCache() { }

    /// <summary>
    /// Create and retrieve single instance for caching info 
    /// </summary>
    public static SyncCache Instance
    {
      get
      {
        // Both the null check and the construction sit inside the lock, so two threads reading
        // Instance for the first time at once still end up sharing one object. Returning after the
        // lock is released is fine because instance is never set back to null.
        lock (lockClass)
        {
          if (instance == null)
          {
            instance = new SyncCache();
          }
        }

        return instance;
      }
    }

    /// <summary>
    /// Every pass-through member goes through this property rather than the field, so the lazy
    /// creation below always runs before first use. Assigning a new backend redirects all later
    /// calls; assigning null makes the next read build a fresh SyncCache_Common.
    /// </summary>
    public ISyncCache CurrentSyncCache
    {
      get
      {
        if (currentSyncCache == null)
        {
          // Default backend when none was assigned; this check-and-create is not locked, so two
          // first readers on different threads could each create one.
          currentSyncCache = new SyncCache_Common();
        }
        return currentSyncCache;
      }
      set
      {
        currentSyncCache = value;
      }
    }


    public string GetComponentName(string componentId)
    {
      return CurrentSyncCache.GetComponentName(componentId);
    }


    public SyncViewDTO GetSyncView()
    {
      return CurrentSyncCache.GetSyncView();
    }


    /// <summary>
    /// Returns the current sandbox
    /// </summary>
    /// <returns>The current CopyFileArea</returns>
    public SandboxWorkingCopy CurrentSandbox
    {
      // Read-only; the sandbox object comes from the current backend, not from any state held
      // here.
      get { return CurrentSyncCache.CurrentSandbox; }
    }

    public string GetCopyFileArea()
    {
      // Returns the backend's Sandbox string, the path form, whereas CurrentSandbox returns the
      // SandboxWorkingCopy object.
      return CurrentSyncCache.Sandbox;
    }

    public ITeamRepository Get_LCSDefaultRepository()
    {
      return CurrentSyncCache.Get_LCSDefaultRepository();
    }

    public void RaiseSyncViewEvent()
    {
      CurrentSyncCache.RaiseSyncViewEvent();
    }


    public SyncInfo GetSyncStatus(string resourcePath)
    {
      return CurrentSyncCache.GetSyncStatus(resourcePath);
    }

    public string GetSandboxSyncStatus()
    {
      return CurrentSyncCache.GetSandboxSyncStatus();
    }

    public string GetSyncViewDescription()
    {
      return CurrentSyncCache.GetSyncViewDescription();
    }


    public void SetCurrentCopyFileArea(string copyFileArea, IProgressMonitor monitor)
    {
      CurrentSyncCache.SetCurrentCopyFileArea(copyFileArea, monitor);
    }

    public void Set_LCSDefaultRepository(string repositoryUrl)
    {
      CurrentSyncCache.Set_LCSDefaultRepository(repositoryUrl);
    }

    public void ResetCurrentCopyFileArea(IProgressMonitor monitor)
    {
      CurrentSyncCache.ResetCurrentCopyFileArea(monitor);
    }

    public void UnsetCurrentCopyFileArea(IProgressMonitor monitor)
    {
      CurrentSyncCache.UnsetCurrentCopyFileArea(monitor);
    }

    public List<WorkspaceWrapper> GetLoadedWorkspaces()
    {
      return CurrentSyncCache.GetLoadedWorkspaces();
    }

    public List<LoadedComponent> GetLoadedComponents()
    {
      return CurrentSyncCache.GetLoadedComponents();
    }


    public bool IsLoadedComponent(string repositoryUrl, string workspaceItemId, string componentItemId)
    {
      return CurrentSyncCache.IsLoadedComponent(repositoryUrl, workspaceItemId, componentItemId);
    }

    public bool IsComponentNotLocal(string componentId)
    {
      return CurrentSyncCache.IsComponentNotLocal(componentId);
    }

    public Dictionary<string, string> GetLoadedWorkspacesForComponent(string repositoryUrl, string componentItemId)
    {
      return CurrentSyncCache.GetLoadedWorkspacesForComponent(repositoryUrl, componentItemId);
    }


    /// <summary>
    /// The workspaces of the sync view (every workspace the sandbox tracks, loaded or not) that hold
    /// the component, by item id with their names.
    /// </summary>
    public Dictionary<string, string> GetTrackedWorkspacesForComponent(string repositoryUrl, string componentItemId)
    {
      // Result maps workspace item id to workspace name; it stays empty when the sync view, its
      // workspace list, or every matching workspace is missing, so callers never get null.
      Dictionary<string, string> workspaceItemIdToName = new Dictionary<string, string>();
      // Goes through GetSyncView, and so through the current backend, rather than reading any
      // cached field.
      SyncViewDTO syncView = GetSyncView();
      if (syncView != null && syncView.Workspaces != null)
      {
        foreach (WorkspaceSyncDTO workspace in syncView.Workspaces)
        {
          // Workspaces with no component list, or in a different repository, are skipped.
          // string.Equals here is ordinal and case-sensitive, and two null URLs count as equal.
          if (workspace.Components == null || !string.Equals(workspace.RepositoryUrl, repositoryUrl))
          {
            continue;
          }
          foreach (ComponentSyncDTO component in workspace.Components)
          {
            // String == compares values ordinally, so ids must match exactly in case.
            if (component.ComponentItemId == componentItemId)
            {
              // The indexer is used instead of Add, so a workspace id listed twice in the sync
              // view overwrites with the later name instead of throwing. The break stops after the
              // first matching component in this workspace. Example: in one repository W1 holds
              // the component and W2 does not, giving {W1: W1's name}.
              workspaceItemIdToName[workspace.WorkspaceItemId] = workspace.WorkspaceName;
              break;
            }
          }
        }
      }
      return workspaceItemIdToName;
    }

    public WorkspaceSyncDTO GetLoadedWorkspaceForStream(string streamId, string componentId, bool matchIncoming, bool matchOutgoing)
    {
      return CurrentSyncCache.GetLoadedWorkspaceForStream(streamId, componentId, matchIncoming, matchOutgoing);
    }

    public bool IsWorkspaceLoaded(string repositoryUrl, string workspaceItemId)
    {
      return CurrentSyncCache.IsWorkspaceLoaded(repositoryUrl, workspaceItemId);
    }

    public bool IsWorkspacePartiallyLoaded(string repositoryUrl, string workspaceItemId, List<string> componentItemIds)
    {
      return CurrentSyncCache.IsWorkspacePartiallyLoaded(repositoryUrl, workspaceItemId, componentItemIds);
    }

    public bool IsIgnored(string resourcePath)
    {
      return CurrentSyncCache.IsIgnored(resourcePath);
    }

    /// <summary>
    /// No network traffic, cached value returned
    /// File must be a loaded workspace/component.
    /// </summary>
    public string GetItemId(string workspaceId, string componentId, string path)
    {
      return CurrentSyncCache.GetItemId(workspaceId, componentId, path);
    }

    public void ScheduleUpdate(JobKind[] kinds)
    {
      CurrentSyncCache.ScheduleUpdate(kinds);
    }

    /// <summary>
    /// Performs "testForOutgoing" operation to retreive changeset information about current local changes.
    /// </summary>
    /// <param name="versionableIds"></param>
    /// <param name="fileSyncData">FileSyncInformation for the changed files.</param>
    /// <param name="monitor"></param>
    public void GetChangesetDataForOutgoingFiles(string[] versionableIds, out OutgoingFileSyncInformation[] fileSyncData, IProgressMonitor monitor)
    {
      // This overload always asks the backend to refresh by passing true for shouldRefresh.
      CurrentSyncCache.GetChangesetDataForOutgoingFiles(versionableIds,true, out fileSyncData, monitor);
    }

    public void GetChangesetDataForOutgoingFiles(string[] versionableIds, bool shouldRefresh, out OutgoingFileSyncInformation[] fileSyncData, IProgressMonitor monitor)
    {
      // Callers that already have fresh data can pass false for shouldRefresh; the backend decides
      // what a refresh involves.
      CurrentSyncCache.GetChangesetDataForOutgoingFiles(versionableIds, shouldRefresh, out fileSyncData, monitor);
    }

    public void GetChangeSetDataForChangeSetIds(string[] changeSetItemIds, out OutgoingFileSyncInformation[] fileSyncData, IProgressMonitor monitor)
    {
      CurrentSyncCache.GetChangeSetDataForChangeSetIds(changeSetItemIds, out fileSyncData, monitor);
    }

    public void GetActiveChangesetDataForOutgoingFiles(string[] versionableIds, out OutgoingFileSyncInformation[] fileSyncData, IProgressMonitor monitor)
    {
      // As with the outgoing overload, this form always passes true for shouldRefresh.
      CurrentSyncCache.GetActiveChangesetDataForOutgoingFiles(versionableIds,true, out fileSyncData, monitor);
    }

    public void GetActiveChangesetDataForOutgoingFiles(string[] versionableIds, bool shouldRefresh, out OutgoingFileSyncInformation[] fileSyncData, IProgressMonitor monitor)
    {
      CurrentSyncCache.GetActiveChangesetDataForOutgoingFiles(versionableIds, shouldRefresh, out fileSyncData, monitor);
    }

    /// <summary>
    /// Cache is used on all RTC side computed information.
    /// </summary>
    /// <param name="relativePaths"></param>
    /// <param name="fileSyncData"></param>
    /// <param name="monitor"></param>
    public void GetChangesetDataForOutgoingFilesByPath(IEnumerable<string> relativePaths, out OutgoingFileSyncInformation[] fileSyncData, IProgressMonitor monitor)
    {
      CurrentSyncCache.GetChangesetDataForOutgoingFilesByPath(relativePaths, out fileSyncData, monitor);
    }

    public void GetOutgoingChangesetDataForAllWorkspaces(out OutgoingFileSyncInformation[] fileSyncData, IProgressMonitor monitor)
    {
      CurrentSyncCache.GetOutgoingChangesetDataForAllWorkspaces(out fileSyncData, monitor);
    }

    public void GetOutgoingBaselineInformationForAllWorkspaces(string sandbox, out BaselineSyncInformation[] baselineInfos, IProgressMonitor monitor)
    {
      CurrentSyncCache.GetOutgoingBaselineInformationForAllWorkspaces(sandbox, out baselineInfos, monitor);
    }

    /// <summary>
    /// Performs "testForIncoming" to retrieve changeset information about remote incoming changes.
    /// Versionables file paths must be pre-fetched in order to set on resulting FileSyncInformation.
    /// </summary>
    /// <param name="versionables"></param>
    /// <param name="versionableIds"></param>
    /// <param name="fileSyncData">FileSyncInformation for the changed files.</param>
    /// <param name="monitor"></param>
    public void GetChangesetDataForIncomingFiles(IList<string> versionables, string[] versionableIds, out IncomingFileSyncInformation[] fileSyncData, IProgressMonitor monitor)
    {
      // versionables are passed alongside the ids so the backend can set paths on each resulting
      // IncomingFileSyncInformation.
      CurrentSyncCache.GetChangesetDataForIncomingFiles(versionables, versionableIds, out fileSyncData, monitor);
    }

    /// <summary>
    /// Cache is used on all RTC side computed information.
    /// </summary>
    /// <param name="relativePaths"></param>
    /// <param name="fileSyncData"></param>
    /// <param name="monitor"></param>
    public void GetChangesetDataForIncomingFilesByPath(IEnumerable<string> relativePaths, out IncomingFileSyncInformation[] fileSyncData, IProgressMonitor monitor)
    {
      CurrentSyncCache.GetChangesetDataForIncomingFilesByPath(relativePaths, out fileSyncData, monitor);
    }

    public void GetIncomingChangesetDataForAllWorkspaces(out IncomingFileSyncInformation[] fileSyncData, IProgressMonitor monitor)
    {
      CurrentSyncCache.GetIncomingChangesetDataForAllWorkspaces(out fileSyncData, monitor);
    }

    public void GetIncomingBaslineDataForAllWorkspaces(out BaselineSyncInformation[] baselineInfos, IProgressMonitor monitor)
    {
      // Forwards to the backend's GetIncomingBaselineDataForAllWorkspaces under this public name.
      CurrentSyncCache.GetIncomingBaselineDataForAllWorkspaces(out baselineInfos, monitor);
    }

    public void GetIncomingBaselinesInformation(List<string> componentIds, out BaselineSyncInformation[] baselineData, IProgressMonitor monitor)
    {
      CurrentSyncCache.GetIncomingBaselinesInformation(componentIds, out baselineData, monitor);
    }

    /// <summary>
    /// No network traffic, cached value returned.
    /// Files must be loaded.
    /// </summary>
    public void GetUnresolvedChangesDataById(IEnumerable<string> versionableIds, out List<string> bLocalChanges, out List<string> bConflictChanges, IProgressMonitor monitor)
    {
      CurrentSyncCache.GetUnresolvedChangesDataById(versionableIds, out bLocalChanges, out bConflictChanges, monitor);
    }

    /// <summary>
    /// Cache is used on all RTC side computed information.
    /// </summary>
    /// <param name="localFullPaths"></param>
    /// <param name="localChanges"></param>
    /// <param name="monitor"></param>
    public void GetUnresolvedLocalChangesDataByPath(IEnumerable<string> localFullPaths, out List<string> localChanges, IProgressMonitor monitor)
    {
      CurrentSyncCache.GetUnresolvedLocalChangesDataByPath(localFullPaths, out localChanges, monitor);
    }

    /// <summary>
    /// Cache is used on all RTC side computed information.
    /// </summary>
    /// <param name="relativePaths"></param>
    /// <param name="conflictChanges"></param>
    /// <param name="monitor"></param>
    public void GetUnresolvedConflictChangesDataByPath(IEnumerable<string> relativePaths, out List<string> conflictChanges, IProgressMonitor monitor)
    {
      CurrentSyncCache.GetUnresolvedConflictChangesDataByPath(relativePaths, out conflictChanges, monitor);
    }

    public void GetConflictChangesDataById(IList<string> versionableIds, out List<ConflictFileSyncInfo> conflictChanges, IProgressMonitor monitor)
    {
      CurrentSyncCache.GetConflictChangesDataById(versionableIds, out conflictChanges, monitor);
    }

    public void GetUnresolvedChangesDataForLoadedWorkspaces(out UnresolvedFileSyncInfo[] localChanges, IProgressMonitor monitor)
    {
      CurrentSyncCache.GetUnresolvedChangesDataForLoadedWorkspaces(out localChanges, monitor);
    }

    public void GetUnresolvedChangesDataForComponents(Dictionary<string, IList<string>> workspaceComponentItemIdsDict, out UnresolvedFileSyncInfo[] unresolvedFileSyncInfos, SubProgressMonitor monitor)
    {
      // Unlike the other forwarding methods, this one takes a SubProgressMonitor; the dictionary
      // maps workspace item ids to the component item ids to examine.
      CurrentSyncCache.GetUnresolvedChangesDataForComponents(workspaceComponentItemIdsDict, out unresolvedFileSyncInfos, monitor);
    }

    public bool AnyWorkspaceHasCurrentFlowTarget(string sandboxPath)
    {
      return CurrentSyncCache.AnyWorkspaceHasCurrentFlowTarget(sandboxPath);
    }

    public bool AreThereAdditionsUnderFolderPath(string parentFolderFullPath, IProgressMonitor monitor)
    {
      return CurrentSyncCache.AreThereAdditionsUnderFolderPath(parentFolderFullPath, monitor);
    }
    #endregion

    #region Utilities


    public static void LOG(string msg, TRACING level)
    {
      // Static and bound directly to SyncCache_Common.LOG, so logging neither depends on which
      // backend is assigned nor triggers creation of one.
      SyncCache_Common.LOG(msg, level);
    }


    public void TestClear()
    {
      // Re-initializes the current backend in place, creating a SyncCache_Common first if none
      // exists; neither the backend object nor the singleton is replaced.
      CurrentSyncCache.Initialize();
    }

    /// <summary>
    /// No network traffic, cached value returned
    /// File must be a loaded workspace/component.
    /// </summary>
    public string[] GetTargetVersionableIdsForLocalChange(string path, IProgressMonitor monitor)
    {
      return CurrentSyncCache.GetTargetVersionableIdsForLocalChange(path, monitor);
    }

    public string GetVersionableName(string componentId, string versionableId)
    {
      return CurrentSyncCache.GetVersionableName(componentId, versionableId);
    }

    /// <summary>
    /// File must be a loaded workspace/component.
    /// </summary>
    public ComponentWrapper GetLoadedComponent(string componentItemId)
    {
      // Returns the backend's wrapper for a component that is loaded; what happens for an unloaded
      // id is left to the backend.
      return CurrentSyncCache.GetLoadedComponent(componentItemId);
    }

    #endregion

    public void GetWorkspaceSyncInformation(string sandbox, out WorkspaceSyncInformation[] workspaceSyncInfos, IProgressMonitor monitor)
    {
      // The sandbox path is passed through unchanged; results come back in workspaceSyncInfos.
      CurrentSyncCache.GetWorkspaceSyncInformation(sandbox, out workspaceSyncInfos, monitor);
    }

    public void GetComponentSyncInformation(string sandbox, out ComponentSyncInformation[] componentSyncInfos, IProgressMonitor monitor)
    {
      // Same pattern as GetWorkspaceSyncInformation, filling componentSyncInfos for the given
      // sandbox.
      CurrentSyncCache.GetComponentSyncInformation(sandbox, out componentSyncInfos, monitor);
    }
  }
}
