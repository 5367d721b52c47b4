/*
 * Checks local changes in through FilesystemClient.DefaultInstance and keeps the reply in Result.
 * Run uses the first available source in a fixed order: a non-empty workspace list, then a
 * non-empty component list, then a single CheckInArtifact. Workspaces are expanded into one
 * ComponentArtifact per component and checked in as components. A CheckInArtifact checks in either
 * its whole component or only its listed local changes, into a change set that is created, read
 * from the artifact, or not named. The constructor makes line delimiter and encoding errors
 * cancel; callers can replace CommitDilemma and OutOfSyncDilemma before Run.
 */
namespace com.ibm.team.filesystem.client.operations {
    using System;
    using System.Collections.Generic;
    using com.ibm.team.filesystem.client;
    using com.ibm.team.filesystem.client.dilemma;
    using com.ibm.team.filesystem.client.resources;
    using com.ibm.team.filesystem.rest.client.changeset;
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.foundation.core.operations;
    using com.ibm.team.repository.common;
    using ScmRestDTO = com.ibm.team.filesystem.rest.client.sync;
    using ScmCommon = com.ibm.team.scm.common;
    public class CheckInOperation : AbstractOperation
    {
        private readonly List<WorkspaceArtifact> workspaceArtifacts;
        private readonly List<ComponentArtifact> componentArtifacts;
        private readonly CheckInArtifact checkInArtifact;
        private readonly String changeSetComment;
        public bool flagLineDelimiterFailures = false;
        public bool flagEncodingFailures = false;
        public bool flagNonPatchShareables = false;
        public bool flagLocalConflictShareables = false;
        public CheckInResultDTO Result { get; set; }
        public CommitDilemma CommitDilemma { get; set; }
        public OutOfSyncDilemma OutOfSyncDilemma { get; set; }
        /// <summary>
        /// Holds the id of the target change set. Once a new change set has been created, a second
        /// Run on the same instance reuses this id instead of creating another.
        /// </summary>
        private String changeSetItemId = null;
        public CheckInOperation(List<WorkspaceArtifact> workspaceArtifacts, List<ComponentArtifact> componentArtifacts, CheckInArtifact checkInArtifact, String changeSetComment)
        {
            this.workspaceArtifacts = workspaceArtifacts;
            this.componentArtifacts = componentArtifacts;
            this.checkInArtifact = checkInArtifact;
            this.changeSetComment = changeSetComment;
            CommitDilemma = new CommitDilemma();
            CommitDilemma.Instruction.lineDelimiterDilemmaHandler.generalLineDelimiterErrorInstruction = "cancel";
            CommitDilemma.Instruction.encodingDilemmaHandler.generalEncodingErrorInstruction = "cancel";
            OutOfSyncDilemma = new OutOfSyncDilemma();
        }
        override public bool Run(IProgressMonitor monitor)
        {
            try
            {
                // BeginWork sits inside try, so Done in finally runs even if a later step throws.
                // The 10 units are split 2 and 8 in the first two branches. In the third branch, 3
                // go to finding or creating the change set and 7 to the check-in.
                monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.CheckInOperation_progress, 10);
                if (workspaceArtifacts != null && workspaceArtifacts.Count > 0)
                {
                    // Every component of every given workspace is collected; a workspace whose
                    // Components is null adds nothing.
                    List<ComponentArtifact> workspaceComponentArtifacts = new List<ComponentArtifact>();
                    // The first workspace's cfa is used for the whole call; the other workspaces'
                    // cfa values are not read.
                    String cfa = workspaceArtifacts[0].cfa;
                    foreach (WorkspaceArtifact workspaceArtifact in workspaceArtifacts)
                    {
                        if (workspaceArtifact.contextWorkspace.Components != null)
                        {
                            foreach (ScmRestDTO.ComponentSyncDTO componentSyncDTO in workspaceArtifact.contextWorkspace.Components)
                            {
                                ComponentArtifact componentArtifact = new ComponentArtifact(workspaceArtifact, componentSyncDTO);
                                workspaceComponentArtifacts.Add(componentArtifact);
                            }
                        }
                    }
                    monitor.Worked(2);
                    ProgressMonitorUtil.CheckCancel(monitor);
                    // Passes null as the change set id, unlike the third branch, so no particular
                    // change set is named for this check-in.
                    Result = FilesystemClient.DefaultInstance.CheckInComponents(cfa, workspaceComponentArtifacts, null, changeSetComment, CommitDilemma.Instruction, OutOfSyncDilemma.Instruction, new SubProgressMonitor(monitor, 8));
                }
                else if (componentArtifacts != null && componentArtifacts.Count > 0)
                {
                    String cfa = componentArtifacts[0].cfa;
                    monitor.Worked(2);
                    ProgressMonitorUtil.CheckCancel(monitor);
                    Result = FilesystemClient.DefaultInstance.CheckInComponents(cfa, componentArtifacts, null, changeSetComment, CommitDilemma.Instruction, OutOfSyncDilemma.Instruction, new SubProgressMonitor(monitor, 8));
                }
                else if (checkInArtifact != null)
                {
                    String cfa = checkInArtifact.cfa;
                    String repositoryUrl = checkInArtifact.componentArtifact.workspaceArtifact.contextWorkspace.RepositoryUrl;
                    String workspaceItemId = checkInArtifact.componentArtifact.workspaceArtifact.contextWorkspace.WorkspaceItemId;
                    String componentItemId = checkInArtifact.componentArtifact.component.ComponentItemId;
                    // There are three cases for the target change set. A new one is created once
                    // and cached, an existing one is read from the artifact, or changeSetItemId
                    // keeps its current value (null on a first run) when neither applies.
                    if (checkInArtifact.newChangeSet)
                    {
                        if (changeSetItemId == null)
                        {
                            // Creation takes 3 of the 10 units. This matches the Worked(3) call in
                            // the existing-change-set branch, and the check-in below takes the
                            // remaining 7.
                            CreateResultDTO createResult = FilesystemClient.DefaultInstance.CreateNewChangeSet(cfa, repositoryUrl, workspaceItemId, componentItemId, changeSetComment, new SubProgressMonitor(monitor, 3));
                            changeSetItemId = createResult.ChangeSetItemId;
                        }
                    }
                    else if (checkInArtifact.changeSet != null)
                    {
                        changeSetItemId = checkInArtifact.changeSet.ChangeSetItemId;
                        monitor.Worked(3);
                    }
                    ProgressMonitorUtil.CheckCancel(monitor);
                    // With checkInAll, the whole component is sent as a one-element list.
                    // Otherwise each local change contributes its TargetVersionableItemId to
                    // localZenvoNoremIds.
                    if (checkInArtifact.checkInAll)
                    {
                        Result = FilesystemClient.DefaultInstance.CheckInComponents(cfa, new List<ComponentArtifact> { checkInArtifact.componentArtifact }, changeSetItemId, changeSetComment, CommitDilemma.Instruction, OutOfSyncDilemma.Instruction, new SubProgressMonitor(monitor, 7));
                    }
                    else
                    {
                        // The array has one entry per local change, filled in list order;
                        // localChanges must not be null on this path.
                        String[] localZenvoNoremIds = new String[checkInArtifact.localChanges.Count];
                        int i = 0;
                        foreach (ScmRestDTO.LocalChangeSyncDTO localChange in checkInArtifact.localChanges)
                        {
                            localZenvoNoremIds[i++] = localChange.TargetVersionableItemId;
                        }
                        Result = FilesystemClient.DefaultInstance.CheckInVersionables(cfa, repositoryUrl, workspaceItemId, componentItemId, changeSetItemId, null, localZenvoNoremIds, CommitDilemma.Instruction, OutOfSyncDilemma.Instruction, new SubProgressMonitor(monitor, 7));
                    }
                }
                return !Result.Cancelled;
            }
            finally
            {
                monitor.Done();
            }
        }
    }
}
