/*
 * Declares the contract for a filesystem REST service as one method per operation, covering
 * repository login, loading, sync views, locks, ignore rules, resource properties and links,
 * change sets, conflicts, baselines, workspaces, the methods ending in CE, patches, the accept
 * queue and custom attributes. Every method takes an IProgressMonitor as its last parameter, and
 * most also take one Parms object ahead of it. Results come back as a DTO, an array of DTOs, a
 * String, a bool or nothing. The interface holds no state and declares no required call order; the
 * RestServiceName attribute attaches a fixed service name to it.
 */
using System;
using com.ibm.team.foundation.dtos;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.filesystem.service.rest {
    /// <summary>
    /// The service name is a fixed string apart from the C# type name, so renaming or moving this
    /// interface does not zenvonor. Changing the string itself changes the name the attribute
    /// declares.
    /// </summary>
    [RestServiceName("com.ibm.team.filesystem.client.rest.IFilesystemRestClient")]
    public interface IFilesystemRestClient {
        
        /// <summary>
        /// getTeamRepositories takes only a monitor and returns the plural TeamRepositoriesDTO,
        /// while getTeamRepository takes ParmsTeamRepository and returns the singular
        /// TeamRepositoryDTO, the same type postLogin returns.
        /// </summary>
        TeamRepositoriesDTO getTeamRepositories(IProgressMonitor progress);
        TeamRepositoryDTO getTeamRepository(ParmsTeamRepository parms, IProgressMonitor progress);
        /// <summary>
        /// postLogin returns the same TeamRepositoryDTO as getTeamRepository, so one code path can
        /// handle both results; postLogout returns void, so its signature gives the caller no
        /// result value.
        /// </summary>
        TeamRepositoryDTO postLogin(ParmsLogin parms, IProgressMonitor progress);
        void postLogout(ParmsLogout parms, IProgressMonitor progress);
        /// <summary>
        /// All three load methods take ParmsLoad: getLoadCFA and postValidateLoadCFA both return
        /// LoadEvaluationDTO, and only postLoadCFA returns LoadResultDTO, so a single ParmsLoad can
        /// be passed to an evaluation method and then to postLoadCFA.
        /// </summary>
        com.ibm.team.filesystem.rest.client.load.LoadEvaluationDTO getLoadCFA(ParmsLoad parms, IProgressMonitor progress);
        com.ibm.team.filesystem.rest.client.load.LoadEvaluationDTO postValidateLoadCFA(ParmsLoad parms, IProgressMonitor progress);
        com.ibm.team.filesystem.rest.client.load.LoadResultDTO postLoadCFA(ParmsLoad parms, IProgressMonitor progress);
        /// <summary>
        /// Unloading has its own parameter and result types, ParmsUnload and UnLoadResultDTO,
        /// rather than reusing the load types.
        /// </summary>
        com.ibm.team.filesystem.rest.client.load.UnLoadResultDTO postUnloadCFA(ParmsUnload parms, IProgressMonitor progress);
        /// <summary>
        /// Activation, deactivation and the workspace and component target setters all return void.
        /// </summary>
        void postActivate(ParmsActivate parms, IProgressMonitor progress);
        void postDeactivate(ParmsDeactivate parms, IProgressMonitor progress);
        void postSetWorkspaceTarget(ParmsWorkspaceTarget parms, IProgressMonitor progress);
        void postSetComponentTarget(ParmsComponentTarget parms, IProgressMonitor progress);
        com.ibm.team.filesystem.rest.client.share.ShareResultDTO postShare(ParmsShare parms, IProgressMonitor progress);
        /// <summary>
        /// The three sync view getters take only a monitor and return SyncViewDTO, so their
        /// signatures are identical and they differ by method name alone.
        /// </summary>
        com.ibm.team.filesystem.rest.client.sync.SyncViewDTO getRefreshSyncView(IProgressMonitor progress);
        com.ibm.team.filesystem.rest.client.sync.SyncViewDTO getJoinSyncView(IProgressMonitor progress);
        com.ibm.team.filesystem.rest.client.sync.SyncViewDTO getSyncView(IProgressMonitor progress);
        /// <summary>
        /// getLockedResources takes only a monitor. postLockResources and postUnlockResources
        /// return separate result DTOs, and postTransferLocks returns void. These three name their
        /// monitor parameter monitor instead of progress, which matters only to callers using named
        /// arguments.
        /// </summary>
        com.ibm.team.filesystem.rest.client.locks.LockedResourcesDTO getLockedResources(IProgressMonitor progress);
        com.ibm.team.filesystem.rest.client.locks.LockResourcesResultDTO postLockResources(ParmsLockResources parms, IProgressMonitor monitor);
        void postTransferLocks(ParmsTransferLocks parms, IProgressMonitor monitor);
        com.ibm.team.filesystem.rest.client.locks.UnlockResourcesResultDTO postUnlockResources(ParmsUnlockResources parms, IProgressMonitor monitor);
        /// <summary>
        /// getOutOfSyncWorkspaces and getSyncStatus take only a monitor, whereas getVerifyInSync,
        /// getChangeSetsBaseline and the other sync queries each take their own Parms type.
        /// </summary>
        com.ibm.team.filesystem.rest.client.sync.OutOfSyncWorkspacesDTO getOutOfSyncWorkspaces(IProgressMonitor progress);
        com.ibm.team.filesystem.rest.client.sync.VerifyInSyncResultDTO getVerifyInSync(ParmsVerifyInSync parms, IProgressMonitor progress);
        com.ibm.team.filesystem.rest.client.sync.BaselineSyncDTO getChangeSetsBaseline(ParmsChangeSetsBaseline parms, IProgressMonitor progress);
        com.ibm.team.filesystem.rest.client.sync.DescriptionSyncDTO getSyncDescription(ParmsSyncDescription parms, IProgressMonitor monitor);
        com.ibm.team.filesystem.rest.client.sync.SyncStatusDTO getSyncStatus(IProgressMonitor monitor);
        com.ibm.team.filesystem.rest.client.sync.SameOccurrencesSyncDTO getSyncSameOccurrences(ParmsSyncSameOccurrences parms, IProgressMonitor monitor);
        /// <summary>
        /// Reading patterns takes ParmsIgnoreLocationList, while adding and removing both take
        /// ParmsIgnoreRuleList, so those two signatures match apart from their names;
        /// getIgnoredResources uses yet another Parms type.
        /// </summary>
        com.ibm.team.filesystem.rest.client.ignores.IgnoreRulesDTO getIgnorePatterns(ParmsIgnoreLocationList parms, IProgressMonitor progress);
        void postAddIgnorePatterns(ParmsIgnoreRuleList parms, IProgressMonitor monitor);
        void postRemoveIgnorePatterns(ParmsIgnoreRuleList parms, IProgressMonitor monitor);
        com.ibm.team.filesystem.rest.client.ignores.IgnoredResourcesDTO getIgnoredResources(ParmsGetIgnoredResourcesPaths parms, IProgressMonitor monitor);
        com.ibm.team.filesystem.rest.client.resource.SandboxPathsResultDTO getSandboxPaths(ParmsSandboxPaths parms, IProgressMonitor monitor);
        com.ibm.team.filesystem.rest.client.load.SandboxLoadRulesResultDTO getSandboxLoadRules(ParmsSandboxLoadRules parms, IProgressMonitor monitor);
        /// <summary>
        /// getResourceProperties and postFetchResourceProperties share both ParmsResourceProperties
        /// and ResourcesDTO. getExtendedProperties takes the same ParmsResourceProperties but
        /// returns an array of CustomAttributesDTO.
        /// </summary>
        com.ibm.team.filesystem.rest.client.resource.ResourcesDTO getResourceProperties(ParmsResourceProperties parms, IProgressMonitor progress);
        com.ibm.team.filesystem.rest.client.resource.ResourcesDTO postFetchResourceProperties(ParmsResourceProperties parms, IProgressMonitor progress);
        /// <summary>
        /// The link methods return arrays of DTOs, and getSupportedLinkTypes takes only a monitor.
        /// </summary>
        com.ibm.team.filesystem.rest.client.resource.FileLinkTypeInfoDTO[] getSupportedLinkTypes(IProgressMonitor progress);
        com.ibm.team.filesystem.rest.client.resource.ResourceLinksDTO[] getOutgoingLinks(ParmsResourceOutgoingLinksProperties parms, IProgressMonitor progress);
        com.ibm.team.filesystem.rest.client.resource.ResourceIncomingLinksDTO[] getIncomingLinks(ParmsResourceIncomingLinksProperties parms, IProgressMonitor progress);
        /// <summary>
        /// The element type here comes from com.ibm.team.calm.foundation.rcp.dto; it is the only
        /// fully qualified return type outside com.ibm.team.filesystem.
        /// </summary>
        com.ibm.team.calm.foundation.rcp.dto.OslcDialog_DTO[] getGlobalConfigurationDialogs(ParmsGlobalConfigurationDialog parms, IProgressMonitor progress);
        com.ibm.team.filesystem.rest.client.resource.CustomAttributesDTO[] getExtendedProperties(ParmsResourceProperties parms, IProgressMonitor progress);
        /// <summary>
        /// postResourceProperties and postExtendedProperties have identical signatures, both taking
        /// ParmsResourcePropertyUpdates and returning ResourcePropertyChangeResultDTO.
        /// </summary>
        com.ibm.team.filesystem.rest.client.resource.ResourcePropertyChangeResultDTO postResourceProperties(ParmsResourcePropertyUpdates parms, IProgressMonitor progress);
        com.ibm.team.filesystem.rest.client.resource.ResourcePropertyChangeResultDTO postExtendedProperties(ParmsResourcePropertyUpdates parms, IProgressMonitor progress);
        /// <summary>
        /// postMoveFoldersInWorkspace and postMoveVersionablesInWorkspace take different Parms
        /// types but return the same MoveFoldersInWorkspaceResultDTO.
        /// </summary>
        com.ibm.team.filesystem.rest.client.workspace.DeleteFoldersInWorkspaceResultDTO postDeleteFoldersInWorkspace(ParmsDeleteFoldersInWorkspace parms, IProgressMonitor progress);
        com.ibm.team.filesystem.rest.client.workspace.MoveFoldersInWorkspaceResultDTO postMoveFoldersInWorkspace(ParmsMoveFoldersInWorkspace parms, IProgressMonitor progress);
        com.ibm.team.filesystem.rest.client.workspace.MoveFoldersInWorkspaceResultDTO postMoveVersionablesInWorkspace(ParmsMoveVersionablesInWorkspace parms, IProgressMonitor progress);
        com.ibm.team.filesystem.rest.client.changeset.CheckInResultDTO postCheckInChanges(ParmsCheckInChanges parms, IProgressMonitor progress);
        /// <summary>
        /// Each undo operation has its own Parms and result pair: checked-in changes, merges and
        /// local changes are not handled through one shared signature.
        /// </summary>
        com.ibm.team.filesystem.rest.client.changeset.UndoCheckedInChangesResultDTO postUndoCheckedInChanges(ParmsUndoCheckedInChanges parms, IProgressMonitor progress);
        com.ibm.team.filesystem.rest.client.changeset.UndoMergesResultDTO postUndoMerges(ParmsUndoMerges parms, IProgressMonitor progress);
        com.ibm.team.filesystem.rest.client.changeset.UndoLocalChangesResultDTO postUndoLocalChanges(ParmsUndoLocalChanges parms, IProgressMonitor progress);
        com.ibm.team.filesystem.rest.client.changeset.DeliverResultDTO postDeliver(ParmsDeliver parms, IProgressMonitor progress);
        com.ibm.team.filesystem.rest.client.changeset.WorkspaceUpdateResultDTO postWorkspaceUpdate(ParmsWorkspaceUpdate parms, IProgressMonitor progress);
        /// <summary>
        /// postResolveWithProposed and getResolveWithProposed take the same
        /// ParmsResolveWithProposed. The post form returns ResolveWithProposedResultDTO and the get
        /// form returns ResolveWithProposedEvaluationDTO, so one set of parameters can go to
        /// either.
        /// </summary>
        com.ibm.team.filesystem.rest.client.conflict.ResolveWithProposedResultDTO postResolveWithProposed(ParmsResolveWithProposed parms, IProgressMonitor monitor);
        com.ibm.team.filesystem.rest.client.conflict.ResolveWithProposedEvaluationDTO getResolveWithProposed(ParmsResolveWithProposed parms, IProgressMonitor monitor);
        com.ibm.team.filesystem.rest.client.conflict.ResolveAsMergedResultDTO postResolveAsMerged(ParmsResolveAsMerged parms, IProgressMonitor monitor);
        com.ibm.team.filesystem.rest.client.conflict.ResolveAutoMergeResultDTO postAutoResolve(ParmsAutoMerge parms, IProgressMonitor monitor);
        /// <summary>
        /// Suspend, resume and discard each return a result DTO, while postCombineDeleteAdd,
        /// postRemoveSuspendedChangeSets and postMoveResources return void.
        /// </summary>
        com.ibm.team.filesystem.rest.client.changeset.SuspendResultDTO postSuspendChangeSets(ParmsSuspendChangeSets parms, IProgressMonitor progress);
        com.ibm.team.filesystem.rest.client.changeset.ResumeResultDTO postResumeChangeSets(ParmsResumeChangeSets parms, IProgressMonitor progress);
        com.ibm.team.filesystem.rest.client.changeset.DiscardResultDTO postDiscardChangeSets(ParmsDiscardChangeSets parms, IProgressMonitor progress);
        void postCombineDeleteAdd(ParmsCombineDeleteAdd parms, IProgressMonitor progress);
        void postRemoveSuspendedChangeSets(ParmsRemoveSuspendedChangeSets parms, IProgressMonitor progress);
        void postMoveResources(ParmsMoveResources parms, IProgressMonitor progress);
        /// <summary>
        /// Only creation returns a result, CreateResultDTO; setting the current change set, setting
        /// a comment and relocating changes return void.
        /// </summary>
        com.ibm.team.filesystem.rest.client.changeset.CreateResultDTO postCreateChangeSet(ParmsCreateChangeSet parms, IProgressMonitor progress);
        void postSetCurrentChangeSet(ParmsSetCurrentChangeSet parms, IProgressMonitor progress);
        void postSetChangeSetComment(ParmsSetChangeSetComment parms, IProgressMonitor progress);
        void postRelocateChanges(ParmsRelocateChanges parms, IProgressMonitor progress);
        com.ibm.team.filesystem.rest.client.changeset.CompleteChangeSetsResultDTO postCompleteChangeSets(ParmsCompleteChangeSets parms, IProgressMonitor progress);
        /// <summary>
        /// Creating a baseline or a baseline set returns a result DTO, while updating and removing
        /// return void.
        /// </summary>
        com.ibm.team.filesystem.rest.client.workspace.CreateBaselineResultDTO postCreateBaselines(ParmsCreateBaselines parms, IProgressMonitor progress);
        void postUpdateBaseline(ParmsUpdateBaseline parms, IProgressMonitor progress);
        com.ibm.team.filesystem.rest.client.workspace.CreateBaselineSetResultDTO postCreateBaselineSet(ParmsCreateBaselineSet parms, IProgressMonitor progress);
        void postUpdateBaselineSet(ParmsUpdateBaselineSet parms, IProgressMonitor progress);
        void postRemoveBaselineSet(ParmsRemoveBaselineSet parms, IProgressMonitor progress);
        /// <summary>
        /// Despite its get prefix this method returns void, and its parameter is named parm rather
        /// than parms.
        /// </summary>
        void getRecomputeLocalChanges(ParmsRecomputeLocalChanges parm, IProgressMonitor progress);
        com.ibm.team.filesystem.rest.client.workspace.GetWorkspaceDetailsResultDTO getWorkspaceDetails(ParmsGetWorkspaceDetails parms, IProgressMonitor progress);
        com.ibm.team.filesystem.rest.client.corruption.MetadataValidationResultDTO postValidateSandbox(ParmsPostValidateSandbox parms, IProgressMonitor progress);
        /// <summary>
        /// postWorkspace and postWorkspaceFromHistoryReference both return WorkspaceDetailsDTO from
        /// the core namespace, whereas postPutWorkspace and getWorkspaceDetails each return their
        /// own result DTO.
        /// </summary>
        com.ibm.team.filesystem.rest.client.core.WorkspaceDetailsDTO postWorkspace(ParmsPostWorkspace parms, IProgressMonitor progress);
        com.ibm.team.filesystem.rest.client.core.WorkspaceDetailsDTO postWorkspaceFromHistoryReference(ParmsPostWorkspaceFromHistoryReference parms, IProgressMonitor progress);
        com.ibm.team.filesystem.rest.client.workspace.PutWorkspaceResultDTO postPutWorkspace(ParmsPutWorkspace parms, IProgressMonitor progress);
        void postDeleteWorkspace(ParmsDeleteWorkspace parms, IProgressMonitor progress);
        void postPutComponent(ParmsPutComponent parms, IProgressMonitor progress);
        /// <summary>
        /// Returns an array of ChangeSetSyncDTO, the same element type that
        /// getAllStructuralChangesCE returns.
        /// </summary>
        com.ibm.team.filesystem.rest.client.sync.ChangeSetSyncDTO[] getChangeSets(ParmsGetChangeSets parms, IProgressMonitor progress);
        /// <summary>
        /// postCompareCE, postOpenCE and getInputNameCE return plain Strings rather than DTOs, and
        /// postDeallocateCE returns void.
        /// </summary>
        String postCompareCE(ParmsCompareCE parms, IProgressMonitor monitor);
        /// <summary>
        /// getChangeLogCE and getChangeLogString take the same ParmsChangeLogCE and differ only in
        /// returning ChangeLogEntryDTO or a String.
        /// </summary>
        com.ibm.team.filesystem.rest.client.changelog.ChangeLogEntryDTO getChangeLogCE(ParmsChangeLogCE parms, IProgressMonitor monitor);
        String getChangeLogString(ParmsChangeLogCE parms, IProgressMonitor progress);
        String postOpenCE(ParmsOpenCE parms, IProgressMonitor monitor);
        void postDeallocateCE(ParmsDeallocateCE parms, IProgressMonitor monitor);
        String getInputNameCE(ParmsInputNameCE parms, IProgressMonitor monitor);
        com.ibm.team.filesystem.rest.client.sync.CESyncDTO getComponentsCE(ParmsGetComponentsCE parms, IProgressMonitor monitor);
        com.ibm.team.filesystem.rest.client.sync.CEComponentSyncDTO getChangedComponentCE(ParmsGetChangedComponentCE parms, IProgressMonitor monitor);
        com.ibm.team.filesystem.rest.client.sync.CEBaselineSyncDTO getBaselineChangesCE(ParmsGetBaselineChangesCE parms, IProgressMonitor monitor);
        /// <summary>
        /// getStructuralChangesCE returns a single ChangeSetSyncDTO, and getAllStructuralChangesCE
        /// returns an array of that type.
        /// </summary>
        com.ibm.team.filesystem.rest.client.sync.ChangeSetSyncDTO getStructuralChangesCE(ParmsGetStructuralChangesCE parms, IProgressMonitor monitor);
        com.ibm.team.filesystem.rest.client.sync.ChangeSetSyncDTO[] getAllStructuralChangesCE(ParmsGetAllStructuralChangesCE parms, IProgressMonitor monitor);
        com.ibm.team.filesystem.rest.client.load.LoadFileOperationResultDTO postLoadFiles(ParmsLoadFiles parms, IProgressMonitor monitor);
        /// <summary>
        /// Pending patches, accept as patch and merge patch each return their own DTO from the sync
        /// namespace; postRemovePatch returns void.
        /// </summary>
        com.ibm.team.filesystem.rest.client.sync.PendingPatchesDTO getPendingPatches(ParmsPendingPatches parms, IProgressMonitor monitor);
        com.ibm.team.filesystem.rest.client.sync.AcceptAsPatchDTO postAcceptAsPatch(ParmsAcceptAsPatch parms, IProgressMonitor monitor);
        com.ibm.team.filesystem.rest.client.sync.MergePatchDTO postMergePatch(ParmsMergePatch parms, IProgressMonitor monitor);
        void postRemovePatch(ParmsRemovePatch parms, IProgressMonitor monitor);
        /// <summary>
        /// postCorruptionListener returns void, and postRebuildCopyFileArea takes
        /// ParmsRebuildSandbox and returns RebuildCopyFileAreaDTO.
        /// </summary>
        void postCorruptionListener(ParmsCorruptionListener parms, IProgressMonitor monitor);
        com.ibm.team.filesystem.rest.client.corruption.RebuildCopyFileAreaDTO postRebuildCopyFileArea(ParmsRebuildSandbox parms, IProgressMonitor monitor);
        /// <summary>
        /// Check-in policy, sync view filters, content transfer, sandbox listening and magic each
        /// come as a pair: a getter that takes only a monitor and a post method that takes its own
        /// Parms type and returns void.
        /// </summary>
        com.ibm.team.filesystem.rest.client.resource.CheckinPolicyDTO getCheckinPolicy(IProgressMonitor monitor);
        void postCheckinPolicy(ParmsCheckinPolicy parms, IProgressMonitor monitor);
        com.ibm.team.filesystem.rest.client.sync.SyncViewFiltersDTO getSyncViewFilters(IProgressMonitor monitor);
        void postSyncViewFilters(ParmsSyncViewFilters parms, IProgressMonitor monitor);
        com.ibm.team.filesystem.rest.client.resource.ChangeSummaryDTO getChangeSummary(ParmsChangeSummary parms, IProgressMonitor monitor);
        com.ibm.team.filesystem.rest.client.resource.ContentTransferDTO getContentTransfer(IProgressMonitor monitor);
        void postContentTransfer(ParmsContentTransfer parms, IProgressMonitor monitor);
        /// <summary>
        /// getBaselines takes ParmsGetBaselines, but getBaselineSets takes the general
        /// ParmsWorkspace, which getWorkspaceCustomAttributes also takes.
        /// </summary>
        com.ibm.team.filesystem.rest.client.sync.GetBaselinesDTO getBaselines(ParmsGetBaselines parms, IProgressMonitor monitor);
        com.ibm.team.filesystem.rest.client.sync.GetBaselineSetsDTO getBaselineSets(ParmsWorkspace parms, IProgressMonitor monitor);
        /// <summary>
        /// Registering and deregistering take the same ParmsSandboxes. Registering returns a
        /// SandboxDTO array and deregistering returns void, while getRegisteredSandboxes uses
        /// ParmsRegisteredSandboxes.
        /// </summary>
        SandboxDTO[] postRegisterSandboxes(ParmsSandboxes parms, IProgressMonitor progress);
        void postDeregisterSandbox(ParmsSandboxes parms, IProgressMonitor progress);
        SandboxDTO[] getRegisteredSandboxes(ParmsRegisteredSandboxes parms, IProgressMonitor mon);
        /// <summary>
        /// This is the only method in the interface that returns bool.
        /// </summary>
        bool getSandboxListeningEnablement(IProgressMonitor mon);
        void postSandboxListeningEnablement(ParmsSandboxListening parms, IProgressMonitor mon);
        ShareDTO[] getShares(ParmsGetShares parms, IProgressMonitor mon);
        com.ibm.team.filesystem.rest.client.resource.MagicDTO[] getMagic(IProgressMonitor monitor);
        void postMagic(ParmsMagicList parms, IProgressMonitor monitor);
        /// <summary>
        /// Takes only a monitor and returns the encoding as a String.
        /// </summary>
        String getDefaultFileEncoding(IProgressMonitor monitor);
        com.ibm.team.filesystem.rest.client.resource.FindShareablesDTO getFindShareables(ParmsFindShareablesList parms, IProgressMonitor monitor);
        /// <summary>
        /// Adding and removing a change request each return their own DTO from the changeset
        /// namespace.
        /// </summary>
        com.ibm.team.filesystem.rest.client.changeset.AddChangeRequestDTO postAddChangeRequest(ParmsPostAddChangeRequest parms, IProgressMonitor monitor);
        com.ibm.team.filesystem.rest.client.changeset.RemoveChangeRequestDTO postRemoveChangeRequest(ParmsPostRemoveChangeRequest parms, IProgressMonitor monitor);
        com.ibm.team.filesystem.rest.client.changeset.AssociateFileInfoDTO[] getAssociateFileInfo(ParmsAssociateFileInfo parms, IProgressMonitor monitor);
        /// <summary>
        /// getAllAssociateChangeRequestInfo and getAssociateChangeRequestInfo have identical
        /// signatures and differ by method name alone.
        /// </summary>
        com.ibm.team.filesystem.rest.client.changeset.AssociateChangeRequestInfoDTO[] getAllAssociateChangeRequestInfo(ParmsAssociateChangeRequestInfo parms, IProgressMonitor monitor);
        com.ibm.team.filesystem.rest.client.changeset.AssociateChangeRequestInfoDTO[] getAssociateChangeRequestInfo(ParmsAssociateChangeRequestInfo parms, IProgressMonitor monitor);
        void postSetVersionablePermissions(ParmsSetVersionablePermissionsRequest parms, IProgressMonitor monitor);
        void postDeleteContent(ParmsDeleteContent parms, IProgressMonitor monitor);
        /// <summary>
        /// The accept queue methods share the patch namespace. postCreateCurrentPatch and
        /// postUpdateCurrentPatch both return UpdateCurrentPatchResultDTO, while abort, complete
        /// and process each return their own result DTO.
        /// </summary>
        com.ibm.team.filesystem.rest.client.patch.AcceptQueueDTO getAcceptQueue(ParmsGetAcceptQueue parms, IProgressMonitor monitor);
        com.ibm.team.filesystem.rest.client.patch.UpdateCurrentPatchResultDTO postCreateCurrentPatch(ParmsCreateCurrentPatch parms, IProgressMonitor monitor);
        com.ibm.team.filesystem.rest.client.patch.AbortCurrentPatchResultDTO postAbortCurrentPatch(ParmsAbortCurrentPatch parms, IProgressMonitor monitor);
        com.ibm.team.filesystem.rest.client.patch.UpdateCurrentPatchResultDTO postUpdateCurrentPatch(ParmsUpdateCurrentPatch parms, IProgressMonitor monitor);
        com.ibm.team.filesystem.rest.client.patch.CompleteCurrentPatchResultDTO postCompleteCurrentPatch(ParmsCompleteCurrentPatch parms, IProgressMonitor monitor);
        com.ibm.team.filesystem.rest.client.patch.ProcessAcceptQueueResultDTO postProcessAcceptQueue(ParmsProcessAcceptQueue parms, IProgressMonitor monitor);
        /// <summary>
        /// Reordering, adding to and removing from the accept queue all return void.
        /// </summary>
        void postReorderAcceptQueue(ParmsReorderAcceptQueue parms, IProgressMonitor monitor);
        void postAddToAcceptQueue(ParmsAddToAcceptQueue parms, IProgressMonitor monitor);
        void postRemoveFromAcceptQueue(ParmsRemoveFromAcceptQueue parms, IProgressMonitor monitor);
        /// <summary>
        /// The workspace getter takes ParmsWorkspace but its setter takes
        /// ParmsWorkspaceCustomAttributes. The baseline and component getters share a Parms type
        /// with their setters, and getBaselineSetCustomAttributes returns the same
        /// BaselineCustomAttributesDTO as the baseline getter.
        /// </summary>
        com.ibm.team.filesystem.rest.client.workspace.WorkspaceCustomAttributesDTO getWorkspaceCustomAttributes(ParmsWorkspace parms, IProgressMonitor progress);
        void postWorkspaceCustomAttributes(ParmsWorkspaceCustomAttributes parms, IProgressMonitor progress);
        com.ibm.team.filesystem.rest.client.workspace.BaselineCustomAttributesDTO getBaselineCustomAttributes(ParmsBaselineCustomAttributes parms, IProgressMonitor progress);
        void postSetBaselineCustomAttributes(ParmsBaselineCustomAttributes parms, IProgressMonitor progress);
        com.ibm.team.filesystem.rest.client.workspace.BaselineCustomAttributesDTO getBaselineSetCustomAttributes(ParmsBaselineSetGetCustomAttributes parms, IProgressMonitor progress);
        void postSetBaselineSetCustomAttributes(ParmsBaselineSetCustomAttributes parms, IProgressMonitor progress);
        com.ibm.team.filesystem.rest.client.workspace.ComponentCustomAttributesDTO getComponentCustomAttributes(ParmsComponentCustomAttributes parms, IProgressMonitor progress);
        void postSetComponentCustomAttributes(ParmsComponentCustomAttributes parms, IProgressMonitor progress);
        
        /// <summary>
        /// getGuessRepositoryURI returns a String, and postBaselineHierarchy returns the core
        /// BaselineDTO rather than a result DTO.
        /// </summary>
        String getGuessRepositoryURI(ParmsGuessRepositoryURI parms, IProgressMonitor monitor);
        com.ibm.team.filesystem.rest.client.core.BaselineDTO postBaselineHierarchy(ParmsBaseline parms, IProgressMonitor progress);
        
        /// <summary>
        /// Both local-conflict methods take ParmsResolveLocalConflicts, but only
        /// postAutoResolveLocalConflicts returns a result DTO.
        /// </summary>
        void postResolveLocalConflictsAsMerged(ParmsResolveLocalConflicts parms, IProgressMonitor monitor);
        com.ibm.team.filesystem.rest.client.conflict.AutoResolveLocalConflictsResultDTO postAutoResolveLocalConflicts(ParmsResolveLocalConflicts parms, IProgressMonitor monitor);
        /// <summary>
        /// Returns void, like the other workspace setters above.
        /// </summary>
        void postWorkspaceSandboxSubfolder(ParmsWorkspaceSandboxSubfolder parms, IProgressMonitor progress);

    }
}
