/*
 * Sends workspace, sandbox and repository changes through the filesystem REST client: flow target
 * updates, disconnecting a copy file area, check-in policy, content transfer thread limits, and
 * deleting, renaming and moving resources. Nearly every public method begins work on the given
 * progress monitor, gets an IFilesystemRestClient from the shared
 * FSServiceInterfaceManager.DefaultInstance (scoped to a sandbox path where one is given), fills a
 * Parms request object and posts it, calling Done in a finally block. The methods that act on all
 * sandboxes loop over GetLocalFileAreas and call the per-sandbox method with a one-tick
 * sub-monitor. Rename and the single-path Move both build requests and hand them to another Move
 * overload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.ServiceProcess;
using Microsoft.Win32;
using Microsoft.Win32.SafeHandles;
using System.Security.Principal;
using System.Xml.Serialization;
using System.Web;
using com.ibm.team.repository.common;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.dilemma;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.filesystem.rest.client.workspace;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.dtos;
using com.ibm.team.foundation.core.io;
using com.ibm.team.repository.client;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.filesystem.client.rest;
using com.ibm.team.filesystem.client.resources;

namespace com.ibm.team.filesystem.client
{
    public partial class FilesystemClient
    {
        /// <code>
        /// Determine if a change workspace flow target is needed and then create it.
        /// 
        /// FlowDirection     'incoming'  - outgoing from target, incoming to source
        ///                   'outgoing'  - outgoing from source, incoming to target
        ///                   'incoming_outgoing' both
        ///                   else delete
        /// 
        /// </code>
        public void AddOrChangeWorkspaceFlowTarget(ITeamRepository sourceRepository, String activeWorkspaceId, ITeamRepository targetRepository, String targetWorkspaceId, bool isIncoming,
            bool isOutgoing, bool isSetAsDefault, bool isSetAsCurrent, IProgressMonitor monitor)
        {
            // Two ticks are planned: one for getting the client and one for the existing-entry
            // lookup; postPutWorkspace is then given the parent monitor itself rather than a
            // sub-monitor.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.ChangeWorkspaceFlowTarget, 2);
            try
            {
                IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 1));

                ParmsPutWorkspace parms = new ParmsPutWorkspace();

                ParmsWorkspace workspaceParm = new ParmsWorkspace();
                workspaceParm.workspaceItemId = activeWorkspaceId;
                workspaceParm.repositoryUrl = sourceRepository.ConnectionInfo.RepositoryURI;


                ParmsWorkspace flowTargetParm = new ParmsWorkspace();
                flowTargetParm.workspaceItemId = targetWorkspaceId;
                flowTargetParm.repositoryUrl = targetRepository.ConnectionInfo.RepositoryURI;

                ParmsFlowTargetChange flowChange = new ParmsFlowTargetChange();
                flowChange.workspace = flowTargetParm;
                bool newIncoming = isIncoming;
                bool newOutgoing = isOutgoing;

                
                // Existing directions are merged with the requested ones by OR, so this method
                // never drops a direction already on the entry. Example: the entry already has
                // IncomingFlow true, and the call passes isIncoming false and isOutgoing true, so
                // both become true and "incoming_outgoing" is sent.
                WorkspaceFlowEntryDTO currentFlowTarget = isFlowTarget(sourceRepository, activeWorkspaceId, targetWorkspaceId,
                    new SubProgressMonitor(monitor, 1));

                if(currentFlowTarget != null){
                    newIncoming = currentFlowTarget.IncomingFlow ? true : newIncoming;
                    newOutgoing = currentFlowTarget.OutgoingFlow ? true : newOutgoing;
                }
            
                
                // The direction is null only when neither the merged incoming flag nor the merged
                // outgoing flag is true.
                String flowDirection = (newIncoming && newOutgoing)  ? "incoming_outgoing" : (newIncoming ? "incoming" : (newOutgoing ? "outgoing" : null));

                
                flowChange.flowDirection = flowDirection;

                parms.flowTargets = new ParmsFlowTargetChange[1] { flowChange };
                parms.workspace = workspaceParm;
                // The current and default fields stay null unless their set flag is passed. Each
                // one asks getFlowTarget using whether the entry is new, the requested flag for
                // that direction before the merge, and whether the existing entry already holds
                // that role.
                parms.currentIncomingFlowTarget = isSetAsCurrent? getFlowTarget(currentFlowTarget == null, isIncoming, (currentFlowTarget != null && currentFlowTarget.CurrentIncomingFlow), workspaceParm,flowTargetParm) : null;
                parms.currentOutgoingFlowTarget = isSetAsCurrent ? getFlowTarget(currentFlowTarget == null, isOutgoing, (currentFlowTarget != null && currentFlowTarget.CurrentOutgoingFlow), workspaceParm, flowTargetParm) : null;
                parms.defaultIncomingFlowTarget = isSetAsDefault ? getFlowTarget(currentFlowTarget == null, isIncoming, (currentFlowTarget != null &&  currentFlowTarget.DefaultIncomingFlow), workspaceParm, flowTargetParm) : null;
                parms.defaultOutgoingFlowTarget = isSetAsDefault ? getFlowTarget(currentFlowTarget == null, isOutgoing, (currentFlowTarget != null && currentFlowTarget.DefaultOutgoingFlow), workspaceParm, flowTargetParm) : null;

                client.postPutWorkspace(parms, monitor);
            }
            finally{
                monitor.Done();
            }
        }

        /// <summary>
        /// Returns the matching flow entry or null, not a bool. It reads the source workspace's
        /// details, scans FlowEntries in order and returns the first entry whose WorkspaceItemId
        /// equals the target id by ordinal Equals. It returns null when FlowEntries is null or
        /// nothing matches. A null target id would throw on the Equals call.
        /// </summary>
        private WorkspaceFlowEntryDTO isFlowTarget(ITeamRepository repository, String workspaceItemId, String targetWorkspaceItemId, IProgressMonitor monitor)
        {
            WorkspaceDetailsDTO details = GetWorkspaceDetails(repository, workspaceItemId, false, true,
                new SubProgressMonitor(monitor, 1));

            if (details.FlowEntries != null) {
                foreach (WorkspaceFlowEntryDTO flowEntry in details.FlowEntries)
                {
                    if (targetWorkspaceItemId.Equals(flowEntry.WorkspaceItemId))
                    {
                        return flowEntry;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Decision table for one current or default slot. For a new entry it returns the target
        /// only if the direction was requested, otherwise null. For an existing entry it returns
        /// the source workspace when the direction was not requested but the entry already holds
        /// the role, returns the target when it was requested and not yet held, and returns null
        /// when the state already matches. Example: existing entry is the current incoming target
        /// and isIncoming is false, which gives source.
        /// </summary>
        private ParmsWorkspace getFlowTarget(bool newFlow, bool setFlow, bool hasFlow, ParmsWorkspace source, ParmsWorkspace target)
        {
                ParmsWorkspace setTarget = null;
                if (newFlow)
                {
                    if (setFlow)
                        setTarget = target;
                }
                else
                {
                    if (!setFlow && hasFlow)
                    {
                        setTarget = source;
                    }
                    else if (setFlow && (!hasFlow))
                    {
                        setTarget = target;
                    }
                }
                return setTarget;
        }

        public void DisposeCFA(String cfa, IProgressMonitor monitor)
        {
            // Only the progress label depends on the mode of operation; the disconnect itself is
            // the same in both modes.
            String label = ModeOfOperation.Basic.Equals(ClientEnvironment.ModeOfOperation) ? FilesystemClientResources.SyncCache_operation_disconnect_workarea : FilesystemClientResources.SyncCache_operation_disconnect_cfa;
            // 100 ticks: 10 before the disconnect, 80 for Disconnect, and 10 in finally, so the
            // total is reported even if Disconnect throws.
            monitor = ProgressMonitorUtil.BeginWork(monitor, label, 100);
            try
            {
                monitor.Worked(10);
                FSServiceInterfaceManager.DefaultInstance.Disconnect(cfa, new SubProgressMonitor(monitor, 80));
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }
        }

        public CheckinPolicyDTO GetCheckinPolicy(String copyFileArea)
        {
            // No progress monitor is used here; null goes to both the client lookup and the policy
            // request.
            IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(copyFileArea, null);
            return client.getCheckinPolicy(null);
        }

        public void SetCheckinPolicy(String copyFileArea, bool autoCheckin, IProgressMonitor monitor)
        {
            // 10 ticks, split as 2 for getting the client and 8 for posting the policy.
            monitor = ProgressMonitorUtil.BeginWork(monitor, CommonMessages.OPERATION_PROGRESS_MESSAGE, 10);
            try
            {
                IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(copyFileArea, new SubProgressMonitor(monitor, 2));

                ParmsCheckinPolicy parms = new ParmsCheckinPolicy();
                parms.autoCheckin = autoCheckin;
                client.postCheckinPolicy(parms, new SubProgressMonitor(monitor, 8));
            }
            finally
            {
                monitor.Done();
            }
        }

        public void SetCheckinPolicyOnAllCfas(bool autoCheckin, IProgressMonitor monitor)
        {
            // The ticks are numCfas plus 2: one before the loop, one per area and one in finally.
            // The count comes from this first call, and the loop makes a second call to
            // GetLocalFileAreas.
            int numCfas = FSServiceInterfaceManager.DefaultInstance.GetLocalFileAreas().Count;
            monitor = ProgressMonitorUtil.BeginWork(monitor, CommonMessages.OPERATION_PROGRESS_MESSAGE, numCfas + 2);
            try
            {
                monitor.Worked(1);
                foreach (String path in FSServiceInterfaceManager.DefaultInstance.GetLocalFileAreas())
                {
                    SetCheckinPolicy(path, autoCheckin, new SubProgressMonitor(monitor, 1));
                }
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// Returns null unless non-atomic commit is enabled and the threshold is above zero.
        /// Example: NonAtomicCommit true with threshold 0 gives null, so callers get options only
        /// when both conditions hold.
        /// </summary>
        private ParmsCheckInOptions GetCheckInOptions()
        {
            ICheckinOptions options = ScmClient.DefaultInstance.CheckinOptions;
            if (options != null)
            {
                ParmsCheckInOptions parms = new ParmsCheckInOptions();
                parms.allowNonAtomicCommit = options.NonAtomicCommit;
                parms.numberOfUploads = options.NonAtomicCommitThreshold;
                if (parms.allowNonAtomicCommit == true && parms.numberOfUploads > 0)
                {
                    return parms;
                }
            }
            return null;
        }


        /// <summary>
        /// All progress reporting happens inside GetContentTransfer; this only reads MaxThreads
        /// from the result.
        /// </summary>
        public int GetMaximumThreads(IProgressMonitor monitor)
        {
            ContentTransferDTO transfer = GetContentTransfer(monitor);
            return transfer.MaxThreads;
        }

        /// <summary>
        /// Uses the general client rather than a sandbox-scoped one; 20 of 100 ticks go to the
        /// client lookup and 80 to the fetch.
        /// </summary>
        public ContentTransferDTO GetContentTransfer(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.GET_CONTENT_TRANSFER, 100);
            try
            {
                FSServiceInterfaceManager serviceIF = FSServiceInterfaceManager.DefaultInstance;

                IFilesystemRestClient client = serviceIF.GetFilesystemRestClient(new SubProgressMonitor(monitor, 20));

                return client.getContentTransfer(new SubProgressMonitor(monitor, 80));
            }
            finally
            {
                monitor.Done();
            }
        }

        public void SetMaximumThreads(String sandbox, int maxThreads, IProgressMonitor monitor)
        {
            // Only maxThreads is set; every other field of the new transfer object keeps its
            // default value when posted.
            ParmsContentTransfer transfer = new ParmsContentTransfer();
            transfer.maxThreads = maxThreads;
            SetContentTransfer(sandbox, transfer, monitor);
        }

        public void SetContentTransfer(String sandbox, ParmsContentTransfer parmsTransfer, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.SET_CONTENT_TRANSFER, 100);
            try
            {

                FSServiceInterfaceManager serviceIF = FSServiceInterfaceManager.DefaultInstance;
                // The client is scoped to the given sandbox, so the setting is posted for that
                // sandbox. Ticks are split 20/80 as in GetContentTransfer.
                IFilesystemRestClient client = serviceIF.GetFilesystemRestClient(sandbox, new SubProgressMonitor(monitor, 20));

                client.postContentTransfer(parmsTransfer, new SubProgressMonitor(monitor, 80));
            }
            finally
            {
                monitor.Done();
            }
        }

        public void SetMaximumThreadsOnAllSandboxes(int maxThreads, IProgressMonitor monitor)
        {
            List<String> sandboxPaths = FSServiceInterfaceManager.DefaultInstance.GetLocalFileAreas();
            // One tick per sandbox; with an empty list the monitor begins with zero work and the
            // loop does nothing.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.SET_CONTENT_TRANSFER, sandboxPaths.Count);
            try
            {
                foreach (String sandboxPath in sandboxPaths)
                {
                    SetMaximumThreads(sandboxPath, maxThreads, new SubProgressMonitor(monitor, 1));
                }

            }
            finally
            {
                monitor.Done();
            }

        }

        public void DeleteInRepository(String copyFileArea, List<String> topLevelFoldersToDelete, IProgressMonitor monitor)
        {
            // 7 ticks: 1 up front, 1 for the client, 4 for the post and 1 in finally.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_moving_resources, 7);
            try
            {
                monitor.Worked(1);

                IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(copyFileArea, new SubProgressMonitor(monitor, 1));

                ParmsDeleteFoldersInWorkspace request = new ParmsDeleteFoldersInWorkspace();
                request.sandboxPath = copyFileArea;
                // deleteContent is always true here, and a null folder list would throw at
                // ToArray.
                request.deleteContent = true;
                request.projectsToDelete = topLevelFoldersToDelete.ToArray();
                request.sandboxUpdateDilemmaHandler = new UpdateSandboxDilemma().Instruction;
                client.postDeleteFoldersInWorkspace(request, new SubProgressMonitor(monitor, 4));
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        public void Rename(String copyFileArea, String oldName, String newName, IProgressMonitor monitor)
        {
            // The names are wrapped into one-element arrays that the array Move may rewrite in
            // place; they are local to this call.
            Move(copyFileArea, new String[] {oldName}, new String[] {newName}, monitor);
        }

        public MoveFoldersInWorkspaceResultDTO RenameInRepository(String sandbox, ResourcePropertiesDTO sourceProperties, String newName, String oldName, IProgressMonitor monitor)
        {

			// 5 ticks: 1 for the client and 4 for the post.
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.MOVING_IN_REPOSITORY, 5);

			try
			{
					IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(sandbox, new SubProgressMonitor(monitor, 1));
					

					ParmsMoveFoldersInWorkspace request = new ParmsMoveFoldersInWorkspace();
					ParmsRenameFolderRequest[] renameRequests = new ParmsRenameFolderRequest[1];
					ParmsRenameFolderRequest rename = new ParmsRenameFolderRequest();

					rename.newNames = new String[1];
					rename.newNames[0] = newName;
					rename.renameFolderItemIds = new String[1];
					// The rename targets the repository item id of the source resource, not a
					// path, within the component and workspace taken from its share.
					rename.renameFolderItemIds[0] = sourceProperties.ItemId;
					ParmsWorkspace worksapce = new ParmsWorkspace();
					worksapce.repositoryUrl = GetRepositoryUrl(sourceProperties.Share.RepositoryId);
					worksapce.workspaceItemId = sourceProperties.Share.ContextItemId;
					rename.workspace = worksapce;
					rename.componentItemId = sourceProperties.Share.ComponentItemId;
					request.pendingChangesDilemmaHandler = new ParmsPendingChangesDilemmaHandler();
					// The pending-changes instruction and sandbox update handler are fixed here,
					// unlike MoveInRepository, which takes its handlers from the caller.
					request.pendingChangesDilemmaHandler.pendingChangesInstruction = "no";
					request.sandboxUpdateDilemmaHandler = new UpdateSandboxDilemma().Instruction;
					// oldName is used only for this change set comment; the rename itself relies
					// on the item id and newName.
					rename.changeSetComment = String.Format(FilesystemClientResources.RENAME_COMMENT, oldName, newName);
					renameRequests[0] = rename;
					request.renameFolderRequests = renameRequests;

					return client.postMoveFoldersInWorkspace(request, new SubProgressMonitor(monitor, 4));
		
			}
			finally
			{
				monitor.Done();
			}
        }

        // oldNames and newNames must be parallel lists
        public void Move(String copyFileArea, String[] oldNames, String[] newNames, IProgressMonitor monitor)
        {
            // Rewrites rooted entries of the caller's oldNames and newNames arrays in place to
            // sandbox-relative paths before posting. The arrays are indexed in step, so a newNames
            // array shorter than oldNames throws IndexOutOfRangeException. Ticks: 1 up front, 1
            // for the client, 4 for the post and 1 in finally.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_moving_resources, 7);
            try
            {
                monitor.Worked(1);

                IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(copyFileArea, new SubProgressMonitor(monitor, 1));
                

                // The flag is not reset inside the loop, so once one pair matches, it also applies
                // to every later index with a rooted new name.
                Boolean removeFileName = false; 

                for (int i = 0; i < oldNames.Length; i++){
                    
                    // A case-insensitive match means the pair differs only in letter case, such as
                    // "Foo.txt" to "foo.txt".
                    if(String.Equals(oldNames[i], newNames[i],StringComparison.OrdinalIgnoreCase)){
                        removeFileName = true;
                    }
                    
                    if(ResilientPath.IsPathRooted(oldNames[i])==true){
                            // get relative to the CFA root
                            oldNames[i] = this.GetSandboxPath(copyFileArea, oldNames[i], null);
                    }                       

                    if(ResilientPath.IsPathRooted(newNames[i])==true){

                        // The file name is taken from the rooted path before conversion so it can
                        // be put back with its requested casing.
                        String name = ResilientPath.GetFileName(newNames[i]);
                        // get relative to the CFA root
                        newNames[i] = this.GetSandboxPath(copyFileArea, newNames[i], null);

                        // newNames [i] - returns the sandbox path for new name , but would have
                        // removed the filename already. So if the removeFileName is true, then
                        // we need to add the name back
                        
                        if (removeFileName){
                             // replace the file portion of the string
                               int index = newNames[i].LastIndexOf(System.IO.Path.AltDirectorySeparatorChar);
                               // Example: if the converted path is "proj/dir/Foo.txt" and name is
                               // "foo.txt", the last '/' is kept and the result is
                               // "proj/dir/foo.txt". With no '/' the converted path is left as it
                               // is.
                               if(index != -1){
                                    newNames[i]= newNames[i].Substring(0,index+1) + name;
                               }
                        }
                    }
                }

                // One move entry per index, all tied to the same sandbox path, in the same order
                // as the input arrays.
                ParmsMoveResources request = new ParmsMoveResources();
                ParmsMoveResource[] moves = new ParmsMoveResource[oldNames.Length];
                for (int i = 0; i < oldNames.Length; i++)
                {
                    ParmsMoveResource move = new ParmsMoveResource();
                    move.sandboxPath = copyFileArea;
                    move.source = oldNames[i];
                    move.dest = newNames[i];

                    moves[i] = move;
                }

                request.moves = moves;
                client.postMoveResources(request, new SubProgressMonitor(monitor, 4));

            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        public void Move(String sandbox, String oldRelativePath, String newRelativePath, IProgressMonitor monitor)
        {

            // Unlike the array overload, the paths are passed as given, with no rooted-path
            // conversion.
            ParmsMoveResource move = new ParmsMoveResource();
            move.sandboxPath = sandbox;
            move.source = oldRelativePath;
            move.dest = newRelativePath;

            ParmsMoveResources request = new ParmsMoveResources();
            request.moves = new ParmsMoveResource[1] { move };

            Move(sandbox, request, monitor);
        }

        public void Move(String sandbox, ParmsMoveResources parms, IProgressMonitor monitor)
        {
            // 10 ticks: 2 for the sandbox-scoped client and 8 for the post.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_move, 10);
            try
            {
                IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(sandbox, new SubProgressMonitor(monitor, 2));
                client.postMoveResources(parms, new SubProgressMonitor(monitor, 8));
            }
            finally
            {
                monitor.Done();
            }
        }


        public MoveFoldersInWorkspaceResultDTO MoveInRepository(String sandbox, ResourcePropertiesDTO sourceProperties, String targetComponentId, String targetComponentName, String parentFolderId,
            ParmsPendingChangesDilemmaHandler changeDilemmaHandler,
         ParmsOutOfSyncInstructions outOfSyncDilemmaHandler, ParmsSandboxUpdateDilemmaHandler updateInstruction,
            IProgressMonitor monitor)
        {
			// 5 ticks: 1 for the client and 4 for the post. Only one versionable is moved per
			// call.
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.MOVING_IN_REPOSITORY, 5);

			try
			{
			IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(sandbox, new SubProgressMonitor(monitor, 1));

                // Only an exact "file" type picks the file comment strings; any other type gets
                // the folder comment strings.
                var	isFile = sourceProperties.VersionableItemType.Equals("file");

				String sourceComponentItemId = sourceProperties.Share.ComponentItemId;

				ParmsMoveVersionablesInWorkspace request = new ParmsMoveVersionablesInWorkspace();
				// An ordinal string comparison of the target component id with the share's
				// component id picks a cross-component move or a move within the component.
				if (!String.Equals(targetComponentId, sourceComponentItemId))
				{
					ParmsMoveVersionablesAcrossComponentRequest[] moveAcrossComponentRequests = new ParmsMoveVersionablesAcrossComponentRequest[1];
					ParmsMoveVersionablesAcrossComponentRequest moveRequest = new ParmsMoveVersionablesAcrossComponentRequest();
					ParmsWorkspace worksapce = new ParmsWorkspace();
					worksapce.repositoryUrl = GetRepositoryUrl(sourceProperties.Share.RepositoryId);
					worksapce.workspaceItemId = sourceProperties.Share.ContextItemId;
					moveRequest.workspace = worksapce;
					moveRequest.sourceComponentItemId = sourceProperties.Share.ComponentItemId;
					ParmsVersionable itemToMove = new ParmsVersionable();
					itemToMove.itemId = sourceProperties.ItemId;
					itemToMove.versionableItemType = sourceProperties.VersionableItemType;
					moveRequest.versionablesToMove = new ParmsVersionable[] { itemToMove };
					moveRequest.targetComponentItemId = targetComponentId;
					moveRequest.parentFolderItemIds = new String[] {parentFolderId};
					String resourceName = PathUtil.GetFileNameFromPath(sourceProperties.Path.RelativePath);
					var commentString = isFile ? FilesystemClientResources.MOVE_FILE_TO_COMMENT : FilesystemClientResources.MOVE_FOLDER_TO_COMMENT;
					var commentString2 = isFile ? FilesystemClientResources.MOVE_FILE_FROM_COMMENT : FilesystemClientResources.MOVE_FOLDER_FROM_COMMENT;
					// A cross-component move gets two comments: the source side names the target
					// component, and the target side names the source component from the share.
					moveRequest.sourceChangeSetComment = String.Format(commentString, resourceName, targetComponentName);
					moveRequest.targetChangeSetComment = String.Format(commentString2, resourceName, sourceProperties.Share.ComponentName );
					moveAcrossComponentRequests[0] = moveRequest;
					request.moveAcrossComponentRequests = moveAcrossComponentRequests;

				}
				else
				{
					ParmsMoveVersionablesWithinComponentRequest[] moveWithinComponentRequests = new ParmsMoveVersionablesWithinComponentRequest[1];
					ParmsMoveVersionablesWithinComponentRequest moveRequest = new ParmsMoveVersionablesWithinComponentRequest();
					ParmsWorkspace worksapce = new ParmsWorkspace();
					worksapce.repositoryUrl = GetRepositoryUrl(sourceProperties.Share.RepositoryId);
					worksapce.workspaceItemId = sourceProperties.Share.ContextItemId;
					moveRequest.workspace = worksapce;
					moveRequest.componentItemId = sourceProperties.Share.ComponentItemId;
					ParmsVersionable itemToMove = new ParmsVersionable();
					itemToMove.itemId = sourceProperties.ItemId;
					itemToMove.versionableItemType = sourceProperties.VersionableItemType;
					moveRequest.versionablesToMove = new ParmsVersionable[] { itemToMove };
					moveRequest.parentFolderItemIds = new String[] { parentFolderId };
					String resourceName = PathUtil.GetFileNameFromPath(sourceProperties.Path.RelativePath);
					var commentString = isFile ? FilesystemClientResources.MOVE_FILE_COMMENT : FilesystemClientResources.MOVE_FOLDER_COMMENT;
					// A move within one component gets a single comment with only the resource
					// name.
					moveRequest.changeSetComment = String.Format(commentString, resourceName);
					moveWithinComponentRequests[0] = moveRequest;
					request.moveWithinComponentRequests = moveWithinComponentRequests;
				}


				// The three dilemma handlers are passed through from the caller unchanged, so how
				// conflicts are resolved is the caller's choice.
				request.pendingChangesDilemmaHandler = changeDilemmaHandler;
				request.outOfSyncInstructions = outOfSyncDilemmaHandler;
				request.sandboxUpdateDilemmaHandler = updateInstruction;
				return client.postMoveVersionablesInWorkspace(request, new SubProgressMonitor(monitor, 4));
		
			}
			finally
			{
				monitor.Done();
			}
        }
    }
}
