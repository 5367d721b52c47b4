/*
 * Turns sync-information records into artifact objects, each nesting a workspace artifact built
 * from the sandbox path inside a component artifact and then inside the item artifact. Records
 * missing any DTO that a builder needs are skipped, so a result list can be shorter than its
 * input. GetConflictInfo resolves a versionable to its item id through resource properties. It
 * then asks the shared SyncCache for conflict data and passes the result through
 * CreateConflictArtifacts. The two CreateChangeSetArtifacts overloads differ by input type and by
 * the status they stamp: Incoming or Outgoing.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm.ui.util;
using com.ibm.team.filesystem.ui.resources;

namespace com.ibm.team.filesystem.ui.util
{
    public static class FileSyncInfoUtil
    {
        /// <summary>
        /// A record becomes an artifact only when its workspace, component and baseline DTOs are
        /// all set; for example, three records where one lacks baselineSyncDTO yield two artifacts.
        /// </summary>
        public static List<BaselineArtifact> CreateBaselineArtifacts(String sandbox, IEnumerable<BaselineSyncInformation> baselineInfoArray)
        {
            var baselineArtifacts = new List<BaselineArtifact>();

            foreach (var syncInfo in baselineInfoArray)
            {
                if (syncInfo.wkspSyncDTO != null && syncInfo.compSyncDTO != null && syncInfo.baselineSyncDTO != null)
                {
                    // The sandbox and workspace DTO form the innermost artifact, the component
                    // wraps it, and the baseline wraps the component; every baseline built here is
                    // marked Incoming.
                    var baselineArtifact = new BaselineArtifact(new ComponentArtifact(new WorkspaceArtifact(sandbox, syncInfo.wkspSyncDTO), syncInfo.compSyncDTO), syncInfo.baselineSyncDTO, ArtifactStatus.Incoming);
                    baselineArtifacts.Add(baselineArtifact);
                }
            }

            return baselineArtifacts;
        }

        public static List<ConflictArtifact> CreateConflictArtifacts(String sandbox, IEnumerable<ConflictFileSyncInfo> conflictFileSyncInfos)
        {
            var conflictArtifacts = new List<ConflictArtifact>();

            foreach (var conflictInfo in conflictFileSyncInfos)
            {
                // Unlike the other builders, this one makes no null checks, so every record yields
                // exactly one conflict artifact.
                var conflictArtifact = new ConflictArtifact(new ComponentArtifact(new WorkspaceArtifact(sandbox, conflictInfo.wsDTO), conflictInfo.csDTO), conflictInfo.cfsDTO);
                conflictArtifacts.Add(conflictArtifact);
            }

            return conflictArtifacts;
        }

        public static List<ConflictArtifact> GetConflictInfo(String sandbox, String versionable, IProgressMonitor monitor)
        {
            try
            {
                // The progress budget is 100 units: 30 go to the property lookup and 40 to the
                // cache query. The finally block closes the monitor even if either call throws.
                monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUILibraryResources.GettingConflictInfo, 100);
                var rpDTO = FilesystemUtil.DoGetResourceProperties(new FilesystemUtil.GetResourcePropertiesArgs(sandbox, versionable), new SubProgressMonitor(monitor, 30));
                List<ConflictFileSyncInfo> conflictFileSyncInfos;
                // The cache query takes a one-element id list and returns its results through the
                // out parameter.
                SyncCache.Instance.GetConflictChangesDataById(new List<String> { rpDTO.ItemId }, out conflictFileSyncInfos, new SubProgressMonitor(monitor, 40));
                return CreateConflictArtifacts(sandbox, conflictFileSyncInfos);
            }
            finally
            {
                monitor.Done();
            }
        }

        public static List<ChangeSetArtifact> CreateChangeSetArtifacts(String sandbox, IEnumerable<IncomingFileSyncInformation> incomingFileSyncInfos)
        {
            var changeSetArtifacts = new List<ChangeSetArtifact>();

            foreach (var syncInfo in incomingFileSyncInfos)
            {
                // Change sets need all three DTOs; each artifact built by this overload is marked
                // Incoming.
                if (syncInfo.wkspSyncDTO != null && syncInfo.compSyncDTO != null && syncInfo.changeSetSyncDTO != null)
                {
                    var changeSetArtifact = new ChangeSetArtifact(new ComponentArtifact(new WorkspaceArtifact(sandbox, syncInfo.wkspSyncDTO), syncInfo.compSyncDTO), syncInfo.changeSetSyncDTO, ArtifactStatus.Incoming);
                    changeSetArtifacts.Add(changeSetArtifact);
                }
            }

            return changeSetArtifacts;
        }

        public static List<ComponentArtifact> CreateComponentArtifacts(String sandbox, IEnumerable<ComponentSyncInformation> componentSyncInfos)
        {
            var newComponentArtifacts = new List<ComponentArtifact>();

            foreach (var syncInfo in componentSyncInfos)
            {
                // Component artifacts need only the workspace and component DTOs.
                if (syncInfo.wkspSyncDTO != null && syncInfo.compSyncDTO != null)
                {
                    var newComponentArtifact = new ComponentArtifact(new WorkspaceArtifact(sandbox, syncInfo.wkspSyncDTO), syncInfo.compSyncDTO);
                    newComponentArtifacts.Add(newComponentArtifact);
                }
            }

            return newComponentArtifacts;
        }

        public static List<WorkspaceArtifact> CreateWorkspaceArtifacts(String sandbox, IEnumerable<WorkspaceSyncInformation> workspaceSyncInfos)
        {
            var newWorkspaceArtifacts = new List<WorkspaceArtifact>();

            foreach (var syncInfo in workspaceSyncInfos)
            {
                // Only the workspace DTO is required here.
                if (syncInfo.wkspSyncDTO != null)
                {
                    var newWorkspaceArtifact = new WorkspaceArtifact(sandbox, syncInfo.wkspSyncDTO);
                    newWorkspaceArtifacts.Add(newWorkspaceArtifact);
                }
            }

            return newWorkspaceArtifacts;
        }

        public static List<ChangeSetArtifact> CreateChangeSetArtifacts(String sandbox, IEnumerable<OutgoingFileSyncInformation> outgoingFileSyncInfos)
        {
            var changeSetArtifacts = new List<ChangeSetArtifact>();
            // A null input yields an empty list rather than an exception, which the incoming
            // overload does not offer; the artifacts built below are marked Outgoing.
            if (outgoingFileSyncInfos == null)
            {
                return changeSetArtifacts;
            }

            foreach (var syncInfo in outgoingFileSyncInfos)
            {
                if (syncInfo.wkspSyncDTO != null && syncInfo.compSyncDTO != null && syncInfo.changeSetSyncDTO != null)
                {
                    var changeSetArtifact = new ChangeSetArtifact(new ComponentArtifact(new WorkspaceArtifact(sandbox, syncInfo.wkspSyncDTO), syncInfo.compSyncDTO), syncInfo.changeSetSyncDTO, ArtifactStatus.Outgoing);
                    changeSetArtifacts.Add(changeSetArtifact);
                }
            }

            return changeSetArtifacts;
        }
    }
}
