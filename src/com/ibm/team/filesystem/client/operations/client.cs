/*
 * Six operations run repository actions for a client UI: removing change-request links from change
 * sets, removing pending patches, resolving local conflicts as merged, undoing local changes,
 * undoing merges, and unlocking files. Each class keeps its inputs from construction, and its Run
 * method turns them into the matching Parms request object before handing it to
 * FilesystemClient.DefaultInstance. Run starts a progress monitor, reports a little work for
 * building the request, checks cancellation, and gives the rest of the work to the service call
 * through a SubProgressMonitor. Several classes store the service result in Result and return
 * false when that result reports cancellation.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Threading;
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rest.client.changeset;
using com.ibm.team.filesystem.rest.client.locks;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.rich.rest.dto;

namespace com.ibm.team.filesystem.client.operations {

	/// <summary>
	/// Removes selected change-request links from a list of change sets, first trying to remove
	/// each link's back link on the target side.
	/// </summary>
	public class RemoveChangeRequestOperation : AbstractOperation {

		private ScmChangeSetList changeSetInfo;
		private List<ScmOslcLink> linksToRemove;
		private string repoURL;
		/// <summary>
		/// Links already handled. A link is removed from the first change set where it matches and
		/// skipped for later ones. The list lives in the field, so links recorded by an earlier Run
		/// are skipped if Run is called again.
		/// </summary>
		private List<ScmOslcLink> removedLinks = new List<ScmOslcLink>();
		private string message;
		private DependencyObject parentControl;
		public String Suffix { get; set; }

		public RemoveChangeRequestOperation(DependencyObject parentControl, ScmChangeSetList changeSetInfo, List<ScmOslcLink> linksToRemove, string repoURL, string message) {
			this.changeSetInfo = changeSetInfo;
			this.linksToRemove = linksToRemove;
			this.repoURL = repoURL;
			this.message = message;
			this.parentControl = parentControl;
			// Suffix starts empty and is passed unchanged to TryRemoveBackLink.
			this.Suffix = string.Empty;
		}

		public override bool Run(IProgressMonitor monitor) {
			// There are 200 units in total. Each removal reports 5 through its sub-monitor and 5
			// more directly, so 20 removals fill the bar.
			monitor = ProgressMonitorUtil.BeginWork(monitor, message, 200);

			try {

				// If either input is null, nothing is removed and Run still returns true.
				if(changeSetInfo != null && linksToRemove != null) {
					foreach(ScmChangeSet c in changeSetInfo.ChangeSets) {
						if(c.OslcLinks != null) {
							foreach(ScmOslcLink baseLink in c.OslcLinks) {
								foreach(ScmOslcLink link in linksToRemove) {
									// A change set's link matches a requested link only when both
									// TargetComment and TargetUri are equal.
									if(baseLink.TargetComment.Equals(link.TargetComment) && baseLink.TargetUri.Equals(link.TargetUri) && !removedLinks.Contains(link)) {
										try {
											// If the back link cannot be removed for any reason
											// other than a login failure, the error is traced and
											// the link is still removed from the change set below.
											ChangeRequestUtils.TryRemoveBackLink(this.parentControl, repoURL, link.TargetUri, c.ItemId, Suffix);
										} catch(OslcLoginFailedException e) {
											// A login failure stops the whole loop, including
											// links not yet processed. The finally block still
											// closes the monitor.
											throw e;
										} catch(Exception ex) {
											RTCTrace.Msg(TraceLevel.Error, ex);
										}
										FilesystemClient.DefaultInstance.RemoveChangeRequest(repoURL, c.ItemId, null, link.TargetUri, true, new SubProgressMonitor(monitor, 5));
										// The link is recorded only after RemoveChangeRequest
										// returns, so if that call throws, the link is not marked
										// as removed.
										removedLinks.Add(link);
										monitor.Worked(5);
									}
								}
							}
						}
					}
				}

				return true;
			} finally {
				monitor.Done();
			}
		}
	}
	
	/// <summary>
	/// Removes pending patches from the sandbox given by cfa, identified by the change set item ids
	/// of the supplied sync entries.
	/// </summary>
	public class RemovePatchOperation : AbstractOperation {

		private readonly String cfa; // required
		private readonly List<ChangeSetSyncDTO> patchArtifactList;

		public RemovePatchOperation(String cfa, List<ChangeSetSyncDTO> patchArtifactList) {
			this.cfa = cfa;
			this.patchArtifactList = patchArtifactList;
		}

		public override bool Run(IProgressMonitor monitor) {
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.MergePatchOperation_progress, 10);

			// A null cfa or list makes Run return false without calling the service. This check
			// comes after BeginWork, outside the try, so Done is not called on this path.
			if(cfa == null || patchArtifactList == null) {
				return false;
			}
			
			// The array has the list's size and is filled in list order; an empty list sends an
			// empty id array.
			String[] pendingPatchIds = new String[patchArtifactList.Count];
			int i = 0;
			
			try {
				foreach(ChangeSetSyncDTO patch in patchArtifactList) {
					pendingPatchIds[i++] = patch.ChangeSetItemId;
				}
				ParmsRemovePatch parms = new ParmsRemovePatch { pendingPatchIds = pendingPatchIds };

				// 2 of the 10 units cover building the request; the remaining 8 go to the service
				// call.
				monitor.Worked(2);
				ProgressMonitorUtil.CheckCancel(monitor);

				FilesystemClient.DefaultInstance.RemovePatches(cfa, parms, new SubProgressMonitor(monitor, 8));
				
				return true;
			} finally {
				monitor.Done();
			}
		}
	}
	
	/// <summary>
	/// Resolves local conflicts in one batch by calling ResolveLocalConflictsAsMerged, passing the
	/// external auto-resolve settings.
	/// </summary>
	public class ResolveLocalConflictsWithMineOperation : AbstractOperation {

		private readonly List<LocalConflictArtifact> conflictArtifactList;

		public ResolveLocalConflictsWithMineOperation(List<LocalConflictArtifact> conflictArtifactList) {
			this.conflictArtifactList = conflictArtifactList;
		}
		public override bool Run(IProgressMonitor monitor) {
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.ResolveAsMergedOperation_progress, 10);

			// The list must be non-empty. The cfa, sandbox path and workspace all come from the
			// first artifact, so every artifact is treated as belonging to that same workspace and
			// sandbox.
			LocalConflictArtifact firstConflictArtifact = conflictArtifactList[0];
				
			String cfa = firstConflictArtifact.componentArtifact.workspaceArtifact.cfa;
			String sandboxPath = firstConflictArtifact.conflict.SandboxPath;

			// Each conflict becomes one entry holding its component and versionable item id, in
			// list order.
			ParmsLocalConflictToResolve[] conflictsToResolve = new ParmsLocalConflictToResolve[conflictArtifactList.Count];
			int i = 0;
			
			try {
				foreach(LocalConflictArtifact conflictArtifact in conflictArtifactList) {
					ParmsLocalConflictToResolve conflictToResolve = new ParmsLocalConflictToResolve();
					conflictToResolve.componentItemId = conflictArtifact.componentArtifact.component.ComponentItemId;
					conflictToResolve.versionableItemId = conflictArtifact.conflict.VersionableItemId;
					conflictsToResolve[i++] = conflictToResolve;
				}

				ParmsResolveLocalConflicts parms = new ParmsResolveLocalConflicts();
				parms.workspace = new ParmsWorkspace();
				parms.workspace.repositoryUrl = firstConflictArtifact.componentArtifact.workspaceArtifact.contextWorkspace.RepositoryUrl;
				parms.workspace.workspaceItemId = firstConflictArtifact.componentArtifact.workspaceArtifact.contextWorkspace.WorkspaceItemId;
				parms.sandboxPath = sandboxPath;
				parms.localConflictsToResolve = conflictsToResolve;
				parms.externalTool = OpenCompareEditor.getExternalAutoResolveParms();

				monitor.Worked(2);
				ProgressMonitorUtil.CheckCancel(monitor);

				Resolve(cfa, parms, new SubProgressMonitor(monitor, 8));
				
				return true;
			} finally {
				monitor.Done();
			}
		}

		/// <summary>
		/// Public so the service call can be made directly with a prepared request; Run builds that
		/// request and then calls this.
		/// </summary>
		public void Resolve(String cfa, ParmsResolveLocalConflicts parms, IProgressMonitor monitor) {
			FilesystemClient.DefaultInstance.ResolveLocalConflictsAsMerged(cfa, parms, monitor);
		}
	}
	
	/// <summary>
	/// Undoes the local changes behind the given conflicts in one UndoLocalChanges call. The
	/// dilemma objects decide how out-of-sync and sandbox-update situations are handled.
	/// </summary>
	public class ResolveLocalConflictsWithProposedOperation : AbstractOperation {

		private readonly List<LocalConflictArtifact> localChangeArtifactList;

		/// <summary>
		/// Holds the service result after Run; it is null until Run reaches the call.
		/// </summary>
		public UndoLocalChangesResultDTO Result { get; set; }
		/// <summary>
		/// Both dilemma handlers start as fresh instances. Callers may replace them before Run,
		/// because their Instruction values are only read while the request is being built.
		/// </summary>
		public OutOfSyncDilemma OutOfSyncDilemma { get; set; }
		public UpdateSandboxDilemma UpdateSandboxDilemma { get; set; }

		public Nullable<bool> AutoReleaseLocks { get; private set; }

		public ResolveLocalConflictsWithProposedOperation(List<LocalConflictArtifact> localChangeArtifactList) {
			this.localChangeArtifactList = localChangeArtifactList;
			this.OutOfSyncDilemma = new OutOfSyncDilemma();
			this.UpdateSandboxDilemma = new UpdateSandboxDilemma();
			
			IAutoLockOptions autoLockOptions = ScmClient.DefaultInstance.AutoLockOptions;
			// The lock-release choice is taken from the auto-lock options when the operation is
			// constructed, and the private setter keeps it fixed for Run.
			this.AutoReleaseLocks = AutoLockDilemma.GetAutoLockAction(autoLockOptions.UndoLockedAction, true);
		}

		public override bool Run(IProgressMonitor monitor) {
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.UndoLocalChangesOperation_progress, 10);

			LocalConflictArtifact firstConflictArtifact = localChangeArtifactList[0];
			
			String cfa = firstConflictArtifact.cfa;

			ParmsUndoLocalChangesRequest[] undoRequests = new ParmsUndoLocalChangesRequest[localChangeArtifactList.Count];
			int i = 0;
			
			try {
				foreach(LocalConflictArtifact localConflictArtifact in localChangeArtifactList) {
					ParmsUndoLocalChangesRequest undoRequest = new ParmsUndoLocalChangesRequest();
					// Each request uses its own artifact's cfa as the sandbox path, while the
					// service call below uses the first artifact's cfa.
					undoRequest.sandboxPath = localConflictArtifact.cfa;
					undoRequest.workspace = new ParmsWorkspace();
					undoRequest.workspace.repositoryUrl = localConflictArtifact.componentArtifact.workspaceArtifact.contextWorkspace.RepositoryUrl;
					undoRequest.workspace.workspaceItemId = localConflictArtifact.componentArtifact.workspaceArtifact.contextWorkspace.WorkspaceItemId;
					undoRequest.componentItemId = localConflictArtifact.componentArtifact.component.ComponentItemId;
					// With no deleted-during-replay id the request carries one id, for example
					// [v1]. Otherwise it carries two, for example [v1, d1], so both items are
					// undone together.
					if(localConflictArtifact.conflict.DeletedDuringReplayVersionableItemId == null) {
						undoRequest.versionableItemIds = new String[] { localConflictArtifact.conflict.VersionableItemId };
					} else {
						undoRequest.versionableItemIds = new String[] { localConflictArtifact.conflict.VersionableItemId, localConflictArtifact.conflict.DeletedDuringReplayVersionableItemId };
					}
					undoRequests[i++] = undoRequest;
				}

				ParmsUndoLocalChanges parms = new ParmsUndoLocalChanges();
				parms.undoRequests = undoRequests;
				parms.outOfSyncInstructions = OutOfSyncDilemma.Instruction;
				parms.sandboxUpdateDilemmaHandler = UpdateSandboxDilemma.Instruction;
				parms.autoReleaseLocks = AutoReleaseLocks;

				monitor.Worked(2);
				ProgressMonitorUtil.CheckCancel(monitor);

				Result = FilesystemClient.DefaultInstance.UndoLocalChanges(cfa, parms, new SubProgressMonitor(monitor, 8));
				
				return !Result.Cancelled;
			} finally {
				monitor.Done();
			}
		}
	}
	
	/// <summary>
	/// Undoes merged changes, grouping the selected changes by change set so that each change set
	/// appears once in the request.
	/// </summary>
	public class UndoMergesOperation : AbstractOperation {

		private readonly List<ChangeArtifact> changeArtifactList;

		public UndoMergesResultDTO Result { get; set; }
		public OutOfSyncDilemma OutOfSyncDilemma { get; set; }
		public UpdateSandboxDilemma UpdateSandboxDilemma { get; set; }
		public UpdateDilemma UpdateDilemma { get; set; }

		public UndoMergesOperation(List<ChangeArtifact> changeArtifactList) {
			this.changeArtifactList = changeArtifactList;
			this.OutOfSyncDilemma = new OutOfSyncDilemma();
			this.UpdateSandboxDilemma = new UpdateSandboxDilemma();
			this.UpdateDilemma = new UpdateDilemma();
			
			IAutoLockOptions autoLockOptions = ScmClient.DefaultInstance.AutoLockOptions;
		}

		public override bool Run(IProgressMonitor monitor) {
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.UndoCheckedInChangesOperation_progress, 10);

			// The list must be non-empty; the workspace for the request comes from its first
			// element.
			ChangeArtifact firstChangeArtifact = changeArtifactList[0];
			
			String cfa = firstChangeArtifact.cfa;

			List<ParmsUndoChanges> undoList = new List<ParmsUndoChanges>();
			int changeSetIndex;

			try {
				// Example: the inputs (cs1,v1), (cs2,v2), (cs1,v3) produce [{cs1,[v1,v3]},
				// {cs2,[v2]}]. A change set's first occurrence adds an entry, and later
				// occurrences grow that entry's id array by one.
				foreach(ChangeArtifact changeArtifact in changeArtifactList) {
					changeSetIndex = -1;
					foreach(ParmsUndoChanges p in undoList) {
						if(changeArtifact.changeSetArtifact.changeSet.ChangeSetItemId.Equals(p.changeSetItemId)) {
							changeSetIndex = undoList.IndexOf(p);
						}
					}
					if(changeSetIndex != -1) {
						// Array.Resize swaps in a new, longer array on the stored request object,
						// and the next line writes the new id into its last slot.
						Array.Resize(ref undoList[changeSetIndex].versionableItemIds, undoList[changeSetIndex].versionableItemIds.Length + 1);
						undoList[changeSetIndex].versionableItemIds[undoList[changeSetIndex].versionableItemIds.Length - 1] = changeArtifact.change.VersionableItemId;
					} else {
						ParmsUndoChanges undoChange = new ParmsUndoChanges();
						undoChange.changeSetItemId = changeArtifact.changeSetArtifact.changeSet.ChangeSetItemId;
						undoChange.versionableItemIds = new String[] { changeArtifact.change.VersionableItemId };
						undoList.Add(undoChange);
					}
					// cfa is overwritten on every pass, so the call below uses the last artifact's
					// cfa, not the first one's.
					cfa = changeArtifact.cfa;
				}

				ParmsUndoMerges parms = new ParmsUndoMerges();
				parms.workspace = new ParmsWorkspace();
				parms.workspace.repositoryUrl = firstChangeArtifact.changeSetArtifact.componentArtifact.workspaceArtifact.contextWorkspace.RepositoryUrl;
				parms.workspace.workspaceItemId = firstChangeArtifact.changeSetArtifact.componentArtifact.workspaceArtifact.contextWorkspace.WorkspaceItemId;
				parms.changesToUndo = undoList.ToArray();
				parms.outOfSyncInstructions = OutOfSyncDilemma.Instruction;
				parms.sandboxUpdateDilemmaHandler = UpdateSandboxDilemma.Instruction;
				parms.updateDilemmaHandler = UpdateDilemma.Instruction;

				monitor.Worked(2);
				ProgressMonitorUtil.CheckCancel(monitor);

				Result = FilesystemClient.DefaultInstance.UndoMerges(cfa, parms, new SubProgressMonitor(monitor, 8));
				
				return !Result.Cancelled;
			} finally {
				monitor.Done();
			}
		}
	}
	
	/// <summary>
	/// Unlocks files in one UnlockResources call, building one unlock entry per lock wrapper.
	/// </summary>
	public class UnlockLocksOperation : AbstractOperation {
		private readonly List<LockWrapper> lockWrappers;

		/// <summary>
		/// Passed through to UnlockResources.
		/// </summary>
		private Dispatcher dispatcher;

		public UnlockResourcesResultDTO Result { get; private set; }
		/// <summary>
		/// This text is sent as the handler for locks the current user does not own, and it starts
		/// as "cancel".
		/// </summary>
		public String currentUserDoesntOwnLockDilemma { get; set; }

		public UnlockLocksOperation(Dispatcher dispatcher, List<LockWrapper> lockWrappers) {
			this.dispatcher = dispatcher;
			this.lockWrappers = lockWrappers;
			this.currentUserDoesntOwnLockDilemma = "cancel";
		}

		public override bool Run(IProgressMonitor monitor) {
			// The 10 units are split as 1 here, 8 for the service call, and 1 in the finally
			// block.
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_Operation_UnlockingResources, 10);

			monitor.Worked(1);

			try {
				FilesystemClient client = FilesystemClient.DefaultInstance;

				ParmsUnlock[] parms = new ParmsUnlock[lockWrappers.Count];

				int i = 0;
				foreach(LockWrapper wrapper in lockWrappers) {
					ParmsUnlock parm = new ParmsUnlock();
					
					parm.workspace = new ParmsWorkspace();
					parm.workspace.repositoryUrl = ((Wrapper)wrapper).RepositoryURL;
					// The lock's stream item id serves as the workspace id, and every lock is sent
					// as a versionable of type "file".
					parm.workspace.workspaceItemId = wrapper.StreamItemId;
					parm.componentItemId = wrapper.ComponentItemId;
					
					parm.versionable = new ParmsVersionable();
					parm.versionable.itemId = wrapper.FileItemId;
					parm.versionable.versionableItemType = "file";

					parm.contributorItemId = null;

					// When the sync cache holds a loaded workspace for this stream and component,
					// it is sent as the source workspace. Otherwise sourceWorkspace is left unset.
					WorkspaceSyncDTO workspace = SyncCache.Instance.GetLoadedWorkspaceForStream(wrapper.StreamItemId, wrapper.ComponentItemId, false, true);
					if(workspace != null) {
						ParmsWorkspace sourceWorkspace = new ParmsWorkspace();
						sourceWorkspace.repositoryUrl = workspace.RepositoryUrl;
						sourceWorkspace.workspaceItemId = workspace.WorkspaceItemId;
						parm.sourceWorkspace = sourceWorkspace;
					}

					parms[i++] = parm;
				}

				ProgressMonitorUtil.CheckCancel(monitor);

				ParmsUnlockResources parm2 = new ParmsUnlockResources();
				parm2.locks = parms;
				parm2.lockDilemmaHandler = new ParmsLockDilemmaHandler();
				parm2.lockDilemmaHandler.currentUserDoesntOwnLock = currentUserDoesntOwnLockDilemma;
				Result = client.UnlockResources(dispatcher, parm2, new SubProgressMonitor(monitor, 8));

				// Returns false when the service reports cancellation, for example when the
				// current user does not own the lock and the handler is "cancel".
				return !Result.Cancelled;
			} finally {
				monitor.Worked(1);
				monitor.Done();
			}
		}
	}
}
