using System;
using System.Collections.Generic;
using com.ibm.team.scm.common;

namespace com.ibm.team.filesystem.client
{

    public partial class FilesystemClient
    {
        /// <summary>
        /// Convenience overload that passes null for componentScope. The full overload uses that
        /// scope only when component is null and a component must be created after the workspace
        /// exists. Callers that pass an existing component, or one whose ItemId is "new", get the
        /// same behaviour from either overload.
        /// </summary>
        public com.ibm.team.filesystem.rest.client.share.ShareResultDTO ShareToNewWorkspace(ref String workspace,
                                                                                            String copyFileArea,
                                                                                            com.ibm.team.repository.common.ITeamRepository repository,
                                                                                            String newWorkspaceName,
                                                                                            com.ibm.team.scm.Workspace seedWorkspace,
                                                                                            com.ibm.team.scm.Component component,
                                                                                            bool checkInNewShareChildren,
                                                                                            String[] shareRoots,
                                                                                            com.ibm.team.filesystem.client.rest.parameters.ParmsJazzIgnoreRule[]ignoreRules,
                                                                                            com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
        {
            return ShareToNewWorkspace(ref workspace, copyFileArea, repository, newWorkspaceName, seedWorkspace, component, null, checkInNewShareChildren, shareRoots, ignoreRules, monitor);
        }

        /// <summary>
        /// Creates a workspace seeded from seedWorkspace, shares shareRoots into one of its
        /// components, and returns ShareToComponent's result. The component argument picks the
        /// path: null creates a component named newWorkspaceName after the workspace exists; an
        /// ItemId of the literal "new" creates the component in seedWorkspace first so it can be
        /// listed when the workspace is made; any other ItemId is listed directly. The caller's
        /// component object may be mutated (ItemId, RootFolder), and on the null path it is
        /// replaced.
        /// </summary>
        public com.ibm.team.filesystem.rest.client.share.ShareResultDTO ShareToNewWorkspace(ref String workspace,
                                                                                            String copyFileArea,
                                                                                            com.ibm.team.repository.common.ITeamRepository repository,
                                                                                            String newWorkspaceName,
                                                                                            com.ibm.team.scm.Workspace seedWorkspace,
                                                                                            com.ibm.team.scm.Component component,
                                                                                            SourceArtifactVisibility componentScope,
                                                                                            bool checkInNewShareChildren,
                                                                                            String[] shareRoots,
                                                                                            com.ibm.team.filesystem.client.rest.parameters.ParmsJazzIgnoreRule[]ignoreRules,
                                                                                            com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
        {
            // The monitor is given a budget of 100 ticks, and the final share takes 80 of them. As
            // a worked trace, the existing-component path reports 1 for the client lookup, 9 from
            // Worked, 5 for workspace creation and 80 for the share, which is 95 ticks.
            monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.filesystem.client.resources.FilesystemClientResources.FilesystemClient_operation_sharing, 100);
            try
            {
                // Set only for a null component. It tells the later steps to create the component
                // after the workspace and to skip the root-folder lookup, since there is not yet a
                // component id to match.
                bool createNewComponent = false;
                FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(copyFileArea, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 1));
                // Stays null when component is null, or when creating a "new" component returns
                // nothing. CreateWorkspaceDetails then receives a null list instead of a list of
                // component ids.
                List<String> componentIds = null;
                if (component == null)
                {
                    createNewComponent = true;
                }
                else if (component.ItemId == "new")
                {
                    com.ibm.team.filesystem.rest.client.core.ComponentDTO createdComponent;
                    // The "new" component is created against seedWorkspace using component.Name
                    // and a null scope. Its server ItemId then overwrites the "new" marker, so the
                    // match in the root-folder loop compares real ids.
                    CreateNewComponentForWorkspace(repository, seedWorkspace, component.Name, null, out createdComponent, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 6));
                    if (createdComponent != null)
                    {
                        // If createdComponent is null, ItemId keeps the value "new", componentIds
                        // stays null, and the workspace is created without naming this component.
                        component.ItemId = createdComponent.ItemId;
                        componentIds = new List<String>();
                        componentIds.Add(component.ItemId);
                    }
                }
                else
                {
                    componentIds = new List<String>();
                    componentIds.Add(component.ItemId);
                    // No creation call runs on this path, so 9 ticks are reported directly in
                    // place of the 6 that the creation sub-monitor receives on the "new" path.
                    monitor.Worked(9);
                }
                // Only the name, the seed workspace and the component id list are supplied. The
                // remaining options are passed as null or false.
                com.ibm.team.filesystem.rest.client.core.WorkspaceDetailsDTO newWorkspace = CreateWorkspaceDetails(repository, newWorkspaceName, null, false, null, null, null, seedWorkspace, false, componentIds, null,
                   new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 5));
                // Because workspace is a ref parameter, this assignment reaches the caller's
                // variable at once. If a later step throws, the caller still holds the id of the
                // workspace that was just created.
                workspace = newWorkspace.ItemId;
                // Finds the workspace's entry for the chosen component and copies its root folder
                // id into a new FolderHandle on the caller's component. The first matching entry
                // wins. If nothing matches, or Components is null, RootFolder keeps whatever value
                // it had.
                if (!createNewComponent && newWorkspace.Components != null)
                {
                    foreach (com.ibm.team.filesystem.rest.client.core.WorkspaceComponentDTO c in newWorkspace.Components)
                    {
                        if (c.ItemId == component.ItemId)
                        {
                            var componentRootFolderHandle = new com.ibm.team.scm.FolderHandle();
                            componentRootFolderHandle.ItemId = c.RootFolder;
                            component.RootFolder = componentRootFolderHandle;
                            break;
                        }
                    }
                }

                // On the null-component path the component is created only once the workspace
                // exists. It is named after the workspace and given componentScope, which is the
                // one place that scope is used.
                if (createNewComponent)
                {
                    // The connection to the filesystem service has created a new scm workspace object.
                    // Retrieve the workspace from the server so we have one that we can use to create a component handle.
                    com.ibm.team.scm.rest.dto.WorkspaceDTO dto = com.ibm.team.scm.client.ScmClient.DefaultInstance.GetWorkspace(repository, workspace, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 3));
                    if (dto != null)
                    {
                        com.ibm.team.filesystem.rest.client.core.ComponentDTO createdComponent;
                        // The dto's Workspace is passed, rather than the seed, so the component is
                        // created for the newly made workspace.
                        CreateNewComponentForWorkspace(repository, dto.Workspace, newWorkspaceName, componentScope, out createdComponent, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 5));
                        if (createdComponent != null)
                        {
                            // The local component reference is replaced by the copy read back from
                            // the workspace. If dto or createdComponent is null, component stays
                            // null when it reaches ShareToComponent.
                            component = com.ibm.team.scm.client.ScmClient.DefaultInstance.GetComponentByIdFromWorkspace(repository, workspace, createdComponent.ItemId, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 10));
                        }
                    }
                }

                // newWorkspace.ItemId is the same value already written to the ref parameter. The
                // share receives 80 of the 100 ticks.
                return this.ShareToComponent(copyFileArea, repository, newWorkspace.ItemId, component, checkInNewShareChildren, shareRoots, ignoreRules, null, null, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 80));
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Builds a ParmsShare from the caller's share requests and checkInNewShareChildren flag,
        /// fills in default sandbox-update and commit dilemma instructions, and posts it through
        /// the REST client for copyFileArea. The budget is 5 ticks: 1 to resolve the client and 4
        /// for the post.
        /// </summary>
        private com.ibm.team.filesystem.rest.client.share.ShareResultDTO Share(String copyFileArea, bool checkInNewShareChildren, com.ibm.team.filesystem.client.rest.parameters.ParmsShareRequest[] shareRequests, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
        {
            monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, "", 5);
            try
            {
                com.ibm.team.filesystem.service.rest.IFilesystemRestClient Service = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(copyFileArea, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 1));
                com.ibm.team.scm.client.ScmClient ScmClient = com.ibm.team.scm.client.ScmClient.DefaultInstance;

                com.ibm.team.filesystem.client.rest.parameters.ParmsShare SJP = new com.ibm.team.filesystem.client.rest.parameters.ParmsShare();
                SJP.checkInNewShareChildren = checkInNewShareChildren;
                SJP.shareRequests = shareRequests;
                // A fixed instruction string, so callers of this helper cannot choose how multiple
                // sandboxes are treated.
                SJP.multipleSandboxInstruction = "continue";
                SJP.sandboxUpdateDilemmaHandler = new com.ibm.team.filesystem.client.dilemma.UpdateSandboxDilemma().Instruction;
                SJP.commitDilemmaHandler = new com.ibm.team.filesystem.client.dilemma.CommitDilemma().Instruction;

                com.ibm.team.filesystem.rest.client.share.ShareResultDTO result = Service.postShare(SJP, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 4));
                return result;
            }
            finally
            {
                monitor.Done();
            }

        }

        /// <summary>
        /// Wraps the single path in a new one-element array. The overload rewrites that array in
        /// place, which no caller can observe because the array is new.
        /// </summary>
        public com.ibm.team.filesystem.rest.client.changeset.CheckInResultDTO CheckInChanges(String copyFileArea, String resourceToCheckIn, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
        {
            return CheckInChanges(copyFileArea, new string[] { resourceToCheckIn }, monitor);
        }

        /// <summary>
        /// Checks resources into the workspace behind the share of the first resource. It returns
        /// null when that resource is not shared.
        /// </summary>
        public com.ibm.team.filesystem.rest.client.changeset.CheckInResultDTO CheckInChanges(String copyFileArea, String[] resourcesToCheckIn, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
        {
            monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.filesystem.client.resources.FilesystemClientResources.FilesystemClient_operation_checking_in_resources, 10);
            // result stays null unless the first resource is shared, so callers must accept a null
            // return.
            com.ibm.team.filesystem.rest.client.changeset.CheckInResultDTO result = null;
            try
            {
                // Only the first resource is actually used to figure out what to chek in.
                // For now, the UI restricts the checkin selection to one repo.
                // 
                // Make sure the resource is shared and a share exists
                com.ibm.team.filesystem.rest.client.resource.ResourcePropertiesDTO resourceProperties = GetResourceProperties(copyFileArea, resourcesToCheckIn[0], new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 5));
                // Only resourcesToCheckIn[0] decides whether anything is checked in and which
                // repository is used. An empty array throws IndexOutOfRangeException inside the
                // try block, so the finally still marks the monitor done.
                if (resourceProperties.Shared)
                {
                    // convert the leading absolute paths to relative
                    for (int i = 0; i < resourcesToCheckIn.Length && com.ibm.team.foundation.core.io.ResilientPath.IsPathRooted(resourcesToCheckIn[i]) == true; i++)
                    {
                        // The caller's array is rewritten in place, and conversion stops at the
                        // first path that is not rooted. For example, with C:\a, b, C:\c only the
                        // first entry is converted; the loop ends at b, so C:\c stays absolute.
                        resourcesToCheckIn[i] = GetRelativePath(resourcesToCheckIn[i]);
                    }

                    // The subtask label names only the first resource, even when several are
                    // checked in.
                    monitor.Subtask = String.Format(com.ibm.team.filesystem.client.resources.FilesystemClientResources.FilesystemClient_operation_checking_in_resource, resourcesToCheckIn[0]);
                    // Every resource is checked in against the repository URL found from the
                    // repository id of the first resource's share.
                    String rURL = GetRepositoryUrl(resourceProperties.Share.RepositoryId);
                    // A null change set id means CheckInShareables builds no change set object.
                    // String.Empty is non-null, so the comment field is still set. The null
                    // dilemma arguments make it supply its default instructions.
                    result = CheckInShareables(copyFileArea,
                                               rURL,
                                               null,
                                               String.Empty,
                                               resourcesToCheckIn,
                                               null,
                                               null,
                                               null,
                                               new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 5));
                }
                else
                {
                    // Reports the 5 ticks the check-in would have used, so the unshared path still
                    // completes the 10-tick budget before returning null.
                    monitor.Worked(5);
                }
                return result;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// versionablesToCheckIn and shareablesToCheckIn are relative paths to either file or folder / symlinks resources
        /// </summary>
        /// <param name="copyFileArea"></param>
        /// <param name="repositoryURL"></param>
        /// <param name="changeSetItemId"></param>
        /// <param name="newChangeSetComment"></param>
        /// <param name="resourcesToCheckIn">the resource paths to a ShareableResource</param>
        /// <param name="commitDilemmaHandler">Instrtuction for how to handle a commit dilemma, if there is one.  Either retry, abort or commitAll</param>
        /// <param name="outOfSyncDilemmaHandler">Instrtuction for how to handle a out of sync dilemma, if there is one.  Either takeTheirs, overWriteOurs</param>
        /// <param name="monitor"></param>
        /// <returns></returns>
        public com.ibm.team.filesystem.rest.client.changeset.CheckInResultDTO CheckInShareables(String copyFileArea,
                                                                                          String repositoryURL,
                                                                                          String changeSetItemId,
                                                                                          String newChangeSetComment,
                                                                                          String[] resourcesToCheckIn,
                                                                                          com.ibm.team.filesystem.client.rest.parameters.ParmsCommitDilemmaHandler commitDilemmaHandler,
                                                                                          com.ibm.team.filesystem.client.rest.parameters.ParmsOutOfSyncInstructions outOfSyncDilemmaHandler,
                                                                                          com.ibm.team.filesystem.client.rest.parameters.ParmsSandboxUpdateDilemmaHandler updateDilemmaHandler,
                                                                                          com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
        {
            // Builds one shareables request whose sandboxPath is copyFileArea and whose
            // resourcesToCheckIn are the caller's paths, with no copy made. The result comes from
            // the central CheckInChanges overload.
            com.ibm.team.filesystem.client.rest.parameters.ParmsCheckInChanges parms = new com.ibm.team.filesystem.client.rest.parameters.ParmsCheckInChanges();
            com.ibm.team.filesystem.client.rest.parameters.ParmsCheckInShareablesRequest thisChanges = new com.ibm.team.filesystem.client.rest.parameters.ParmsCheckInShareablesRequest();
            thisChanges.sandboxPath = copyFileArea;
            // A change set is targeted only when the id is non-empty. repositoryURL is read only
            // inside this block, so it has no effect when no change set id is given.
            if (!String.IsNullOrEmpty(changeSetItemId))
            {
                thisChanges.changeSet = new com.ibm.team.filesystem.client.rest.parameters.ParmsChangeSet();
                thisChanges.changeSet.repositoryUrl = repositoryURL;
                thisChanges.changeSet.changeSetItemId = changeSetItemId;
            }
            // Only null skips the comment. An empty string is still assigned, which is what
            // CheckInChanges(copyFileArea, resourcesToCheckIn, monitor) passes.
            if (newChangeSetComment != null)
            {
                thisChanges.newChangeSetComment = newChangeSetComment;
            }

                thisChanges.resourcesToCheckIn = resourcesToCheckIn;

            // Each call sends exactly one shareables request under parms.paths and leaves the
            // versionables and components fields unset.
            parms.paths = new com.ibm.team.filesystem.client.rest.parameters.ParmsCheckInShareablesRequest[] { thisChanges };

            // The commit instruction is the caller's handler when given; otherwise it is the
            // Instruction of a new CommitDilemma.
            if (commitDilemmaHandler != null)
            {
                parms.commitDilemmaHandler = commitDilemmaHandler;
            }
            else
            {
                com.ibm.team.filesystem.client.dilemma.CommitDilemma commitDilemma = new com.ibm.team.filesystem.client.dilemma.CommitDilemma();
                parms.commitDilemmaHandler = commitDilemma.Instruction;
            }

            // The out-of-sync instruction is likewise the caller's handler or the Instruction of a
            // new OutOfSyncDilemma.
            if (outOfSyncDilemmaHandler != null)
            {
                parms.outOfSyncInstructions = outOfSyncDilemmaHandler;
            }
            else
            {
                com.ibm.team.filesystem.client.dilemma.OutOfSyncDilemma outofSyncDilemma = new com.ibm.team.filesystem.client.dilemma.OutOfSyncDilemma();
                parms.outOfSyncInstructions = outofSyncDilemma.Instruction;
            }
            // Of the builders in this class, only this one sets sandboxUpdateDilemmaHandler.
            // CheckInVersionables and both CheckInComponents overloads leave that field untouched.
            parms.sandboxUpdateDilemmaHandler = updateDilemmaHandler != null ? updateDilemmaHandler
                : new com.ibm.team.filesystem.client.dilemma.UpdateSandboxDilemma().Instruction;
            // The central overload then adds check-in options and the refresh mode before posting.
            return CheckInChanges(copyFileArea,parms, monitor);
        }


        /// <summary>
        /// versionablesToCheckIn are relative paths to the root of the rep
        /// </summary>
        /// <param name="copyFileArea"></param>
        /// <param name="repositoryURL"></param>
        /// <param name="workspaceItemId"></param>
        /// <param name="componentItemId"></param>
        /// <param name="changeSetItemId"></param>
        /// <param name="newChangeSetComment"></param>
        /// <param name="versionablesToCheckIn"></param>
        /// <param name="commitDilemmaHandler">Instrtuction for how to handle a commit dilemma, if there is one.  Either retry, abort or commitAll</param>
        /// <param name="outOfSyncDilemmaHandler">Instrtuction for how to handle a out of sync dilemma, if there is one.  Either takeTheirs, overWriteOurs</param>
        /// <param name="monitor"></param>
        /// <returns></returns>
        public com.ibm.team.filesystem.rest.client.changeset.CheckInResultDTO CheckInVersionables(String copyFileArea,
                                                                                      String repositoryURL,
                                                                                      String workspaceItemId,
                                                                                      String componentItemId,
                                                                                      String changeSetItemId,
                                                                                      String newChangeSetComment,
                                                                                      String[] versionablesToCheckIn,
                                                                                      com.ibm.team.filesystem.client.rest.parameters.ParmsCommitDilemmaHandler commitDilemmaHandler,
                                                                                      com.ibm.team.filesystem.client.rest.parameters.ParmsOutOfSyncInstructions outOfSyncDilemmaHandler,
                                                                                      com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
        {
            // Versionables are identified by a workspace (repositoryURL plus workspaceItemId) and
            // a componentItemId, not by a sandbox path. Here copyFileArea only selects which REST
            // client receives the request.
            com.ibm.team.filesystem.client.rest.parameters.ParmsCheckInChanges parms = new com.ibm.team.filesystem.client.rest.parameters.ParmsCheckInChanges();
            com.ibm.team.filesystem.client.rest.parameters.ParmsCheckInVersionablesRequest thisChanges = new com.ibm.team.filesystem.client.rest.parameters.ParmsCheckInVersionablesRequest();
            thisChanges.workspace = new com.ibm.team.filesystem.client.rest.parameters.ParmsWorkspace();
            thisChanges.workspace.repositoryUrl = repositoryURL;
            thisChanges.workspace.workspaceItemId = workspaceItemId;
            thisChanges.componentItemId = componentItemId;
            // A null or empty change set id leaves changeSetItemId unset. Unlike
            // CheckInShareables, no separate change set object with a repository URL is built.
            if (!String.IsNullOrEmpty(changeSetItemId))
            {
                thisChanges.changeSetItemId = changeSetItemId;
            }
            // As with shareables, only a null comment is skipped; an empty comment is still sent.
            if (newChangeSetComment != null)
            {
                thisChanges.newChangeSetComment = newChangeSetComment;
            }
            thisChanges.versionablesToCheckIn = versionablesToCheckIn;

            // The single request goes under parms.versionables, so a ParmsCheckInChanges from this
            // builder never carries shareable paths as well.
            parms.versionables = new com.ibm.team.filesystem.client.rest.parameters.ParmsCheckInVersionablesRequest[] { thisChanges };

            // The commit handler falls back to a new CommitDilemma's Instruction when null.
            if (commitDilemmaHandler != null)
            {
                parms.commitDilemmaHandler = commitDilemmaHandler;
            }
            else
            {
                com.ibm.team.filesystem.client.dilemma.CommitDilemma commitDilemma = new com.ibm.team.filesystem.client.dilemma.CommitDilemma();
                parms.commitDilemmaHandler = commitDilemma.Instruction;
            }

            // The out-of-sync handler falls back to a new OutOfSyncDilemma's Instruction when
            // null.
            if (outOfSyncDilemmaHandler != null)
            {
                parms.outOfSyncInstructions = outOfSyncDilemmaHandler;
            }
            else
            {
                com.ibm.team.filesystem.client.dilemma.OutOfSyncDilemma outofSyncDilemma = new com.ibm.team.filesystem.client.dilemma.OutOfSyncDilemma();
                parms.outOfSyncInstructions = outofSyncDilemma.Instruction;
            }

            return CheckInChanges(copyFileArea,parms, monitor);
        }

        /// <summary>
        /// Builds one component request per distinct loaded component among the artifacts. For
        /// example, artifacts A (loaded, component X), B (loaded, component X, another workspace)
        /// and C (unloaded, component Y) produce a single request for X that uses A's workspace.
        /// </summary>
        public com.ibm.team.filesystem.rest.client.changeset.CheckInResultDTO CheckInComponents(String copyFileArea,
                                                                                      List<com.ibm.team.filesystem.client.operations.ComponentArtifact> componentArtifacts,
                                                                                      String changeSetItemId,
                                                                                      String newChangeSetComment,
                                                                                      com.ibm.team.filesystem.client.rest.parameters.ParmsCommitDilemmaHandler commitDilemmaHandler,
                                                                                      com.ibm.team.filesystem.client.rest.parameters.ParmsOutOfSyncInstructions outOfSyncDilemmaHandler,
                                                                                      com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
        {
            com.ibm.team.filesystem.client.rest.parameters.ParmsCheckInChanges parms = new com.ibm.team.filesystem.client.rest.parameters.ParmsCheckInChanges();

            List<com.ibm.team.filesystem.client.rest.parameters.ParmsCheckInComponentRequest> compDTOs = new List<com.ibm.team.filesystem.client.rest.parameters.ParmsCheckInComponentRequest>();
            // Records component ids already turned into requests. Contains is a linear scan, so
            // cost grows with the square of the number of distinct components.
            List<String> alreadyCheckedInComponents = new List<string>();
            foreach (com.ibm.team.filesystem.client.operations.ComponentArtifact ca in componentArtifacts)
            {
                // Unloaded components are skipped. For duplicates the first artifact wins, so
                // later artifacts with the same component id contribute nothing, even if their
                // workspace differs.
                if (ca.component.Loaded && !alreadyCheckedInComponents.Contains(ca.component.ComponentItemId))
                {
                    alreadyCheckedInComponents.Add(ca.component.ComponentItemId);

                    com.ibm.team.filesystem.client.rest.parameters.ParmsCheckInComponentRequest comp = new com.ibm.team.filesystem.client.rest.parameters.ParmsCheckInComponentRequest();
                    comp.componentItemId = ca.component.ComponentItemId;
                    comp.workspace = new com.ibm.team.filesystem.client.rest.parameters.ParmsWorkspace();
                    comp.workspace.workspaceItemId = ca.workspaceArtifact.contextWorkspace.WorkspaceItemId;
                    comp.workspace.repositoryUrl = ca.workspaceArtifact.contextWorkspace.RepositoryUrl;
                    // The same change set id and comment are copied into every request, null
                    // included, with no emptiness checks like those in the other builders.
                    comp.changeSetItemId = changeSetItemId;
                    comp.newChangeSetComment = newChangeSetComment;
                    compDTOs.Add(comp);
                }
            }

            // An empty list, or one where no component is loaded, gives an empty components array,
            // which is still posted.
            parms.components = compDTOs.ToArray();

            // The commit instruction falls back to a new CommitDilemma's Instruction when null.
            if (commitDilemmaHandler != null)
            {
                parms.commitDilemmaHandler = commitDilemmaHandler;
            }
            else
            {
                com.ibm.team.filesystem.client.dilemma.CommitDilemma commitDilemma = new com.ibm.team.filesystem.client.dilemma.CommitDilemma();
                parms.commitDilemmaHandler = commitDilemma.Instruction;
            }

            // The out-of-sync instruction falls back to a new OutOfSyncDilemma's Instruction when
            // null.
            if (outOfSyncDilemmaHandler != null)
            {
                parms.outOfSyncInstructions = outOfSyncDilemmaHandler;
            }
            else
            {
                com.ibm.team.filesystem.client.dilemma.OutOfSyncDilemma outofSyncDilemma = new com.ibm.team.filesystem.client.dilemma.OutOfSyncDilemma();
                parms.outOfSyncInstructions = outofSyncDilemma.Instruction;
            }



            return CheckInChanges(copyFileArea,parms, monitor);
        }
        /// <summary>
        /// Single-component overload that sets only the component and workspace. No change set id
        /// or comment is sent.
        /// </summary>
        public com.ibm.team.filesystem.rest.client.changeset.CheckInResultDTO CheckInComponents(String copyFileArea,
                                                                                      String repositoryUrl,
                                                                                      String workspaceItemId,
                                                                                      String componentItemId,
                                                                                      com.ibm.team.filesystem.client.rest.parameters.ParmsCommitDilemmaHandler commitDilemmaHandler,
                                                                                      com.ibm.team.filesystem.client.rest.parameters.ParmsOutOfSyncInstructions outOfSyncDilemmaHandler,
                                                                                      com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
        {
            com.ibm.team.filesystem.client.rest.parameters.ParmsCheckInChanges parms = new com.ibm.team.filesystem.client.rest.parameters.ParmsCheckInChanges();

            // The components field is always a one-element array here.
            parms.components = new com.ibm.team.filesystem.client.rest.parameters.ParmsCheckInComponentRequest[1];
            parms.components[0] = new com.ibm.team.filesystem.client.rest.parameters.ParmsCheckInComponentRequest();
            parms.components[0].componentItemId = componentItemId;
            parms.components[0].workspace = new com.ibm.team.filesystem.client.rest.parameters.ParmsWorkspace();
            parms.components[0].workspace.workspaceItemId = workspaceItemId;
            parms.components[0].workspace.repositoryUrl = repositoryUrl;

            // The caller's commit handler is used when given; otherwise a new CommitDilemma's
            // Instruction.
            if (commitDilemmaHandler != null)
            {
                parms.commitDilemmaHandler = commitDilemmaHandler;
            }
            else
            {
                com.ibm.team.filesystem.client.dilemma.CommitDilemma commitDilemma = new com.ibm.team.filesystem.client.dilemma.CommitDilemma();
                parms.commitDilemmaHandler = commitDilemma.Instruction;
            }

            // The caller's out-of-sync handler is used when given; otherwise a new
            // OutOfSyncDilemma's Instruction.
            if (outOfSyncDilemmaHandler != null)
            {
                parms.outOfSyncInstructions = outOfSyncDilemmaHandler;
            }
            else
            {
                com.ibm.team.filesystem.client.dilemma.OutOfSyncDilemma outofSyncDilemma = new com.ibm.team.filesystem.client.dilemma.OutOfSyncDilemma();
                parms.outOfSyncInstructions = outofSyncDilemma.Instruction;
            }

            return CheckInChanges(copyFileArea,parms, monitor);
        }

        /// <summary>
        /// Given a parms object, this method checks resources into the workspace and component identified in
        /// the objects.  The resoures are identifed by the parms object too.  Can be versionable, or shareable
        /// resources, but not both at the same time.
        /// </summary>
        /// <param name="cfa">the cfa in which to perform the operation</param>
        /// <param name="parms"></param>
        /// <param name="monitor"></param>
        /// <returns></returns>
        public com.ibm.team.filesystem.rest.client.changeset.CheckInResultDTO CheckInChanges(String cfa,
                                                                                      com.ibm.team.filesystem.client.rest.parameters.ParmsCheckInChanges parms,
                                                                                      com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
        {
            // Every check-in builder ends here. This method mutates the parms object it is given
            // and spends 2 of its 10 ticks resolving the client and 8 on the post.
            monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.filesystem.client.resources.FilesystemClientResources.FilesystemClient_operation_checking_in_resources, 10);
            try
            {
                com.ibm.team.filesystem.service.rest.IFilesystemRestClient Service = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(cfa, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 2));
                // Check-in options replace parms.checkInOptions only when GetCheckInOptions
                // returns non-null. Otherwise the field keeps whatever the caller set.
                com.ibm.team.filesystem.client.rest.parameters.ParmsCheckInOptions parmsCheckInOptions = GetCheckInOptions();
                if (parmsCheckInOptions != null)
                {
                    parms.checkInOptions = parmsCheckInOptions;
                }
                com.ibm.team.filesystem.client.rest.parameters.ParmsPreOperationRefresh preOpRefresh = new com.ibm.team.filesystem.client.rest.parameters.ParmsPreOperationRefresh();
                // Worked cases: CheckForChangesBeforeUpload true with
                // SyncExternalChangesAutomatically false gives "complete". Both true gives "none".
                // CheckForChangesBeforeUpload false gives "none" whatever the other setting is.
                if (com.ibm.team.scm.common.preferences.ScmPreferences.Instance.CheckForChangesBeforeUpload
                     && !com.ibm.team.scm.common.preferences.ScmPreferences.Instance.SyncExternalChangesAutomatically)
                {
                    preOpRefresh.refreshMode = "complete";
                }
                else
                {
                    preOpRefresh.refreshMode = "none";
                }
                // Always overwrites any preoperationRefresh the caller placed in parms, so the
                // refresh mode is set only by the two preferences.
                parms.preoperationRefresh = preOpRefresh;

                return Service.postCheckInChanges(parms, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 8));
            }
            finally
            {
                monitor.Done();
            }
        }

        //
        // matching pair of operations: UndoLocalChanges and UndoCheckedInChanges
        //
        /// <summary>
        ///  Given a parms object, this method undoes local changes against the resources specified.
        ///  The resources defined in the parms object can be child resourceshandles.  Using a child resource
        ///  handle to specify a container resource might cause some resources to not be undone.
        /// </summary>
        /// <param name="cfa">the cfa in which to perform the operation</param>
        /// <param name="parms"></param>
        /// <param name="monitor"></param>
        /// <returns></returns>
        public com.ibm.team.filesystem.rest.client.changeset.UndoLocalChangesResultDTO UndoLocalChanges(String cfa,
                                                                                      com.ibm.team.filesystem.client.rest.parameters.ParmsUndoLocalChanges parms,
                                                                                      com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
        {
            // Passes parms through unchanged, with no default dilemma handlers or refresh mode
            // added. It spends 2 of 10 ticks resolving the client and 8 on the post.
            monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.filesystem.client.resources.FilesystemClientResources.FilesystemClient_operation_undo_local_changes, 10);
            try
            {
                com.ibm.team.filesystem.service.rest.IFilesystemRestClient Service = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(cfa, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 2));
                return Service.postUndoLocalChanges(parms, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 8));
            }
            finally
            {
                monitor.Done();
            }
        }

        //
        // matching pair of operations: UndoCheckedInChanges and UndoLocalChanges
        //
        /// <summary>
        ///  Given a parms object, this method performs a content-less checkin to remove the local changes against the resources
        ///  specified.  The resources defined in the parms object can be child resourceshandles.  Using a child resource
        ///  handle to specify a container resource might cause some resources to not be undone.
        /// </summary>
        /// <param name="cfa">the cfa in which to perform the operation</param>
        /// <param name="parms"></param>
        /// <param name="monitor"></param>
        /// <returns></returns>
        public com.ibm.team.filesystem.rest.client.changeset.UndoCheckedInChangesResultDTO UndoCheckedInChanges(String cfa,
                                                                                      com.ibm.team.filesystem.client.rest.parameters.ParmsUndoCheckedInChanges parms,
                                                                                      com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
        {
            // Same shape as UndoLocalChanges: parms is posted as given, and the service's result
            // is returned directly.
            monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.filesystem.client.resources.FilesystemClientResources.FilesystemClient_operation_undo_checked_in_changes, 10);
            try
            {
                com.ibm.team.filesystem.service.rest.IFilesystemRestClient Service = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(cfa, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 2));
                return Service.postUndoCheckedInChanges(parms, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 8));
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Given a parms object, this method performs a undo operation against the merges specified.
        /// The resources defined in the parms object cannot be a container
        /// </summary>
        /// <param name="cfa">the cfa in which to perform the operation</param>
        /// <param name="parms"></param>
        /// <param name="monitor"></param>
        /// <returns></returns>
        public com.ibm.team.filesystem.rest.client.changeset.UndoMergesResultDTO UndoMerges(String cfa,
                                                                                      com.ibm.team.filesystem.client.rest.parameters.ParmsUndoMerges parms,
                                                                                      com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
        {
            // Like the undo calls, this adds nothing to parms, so the caller must fill in whatever
            // the service needs.
            monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.filesystem.client.resources.FilesystemClientResources.FilesystemClient_operation_undo_merges, 10);
            try
            {
                com.ibm.team.filesystem.service.rest.IFilesystemRestClient Service = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(cfa, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 2));
                return Service.postUndoMerges(parms, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 8));
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// This method calls the rest service client to activate, or set the CFA to a different workspace from the
        /// original
        /// </summary>
        /// <param name="copyFileArea"></param>
        /// <param name="repository"></param>
        /// <param name="workspaceItemId"></param>
        /// <param name="monitor"></param>
        public void Activate(String copyFileArea,
                             com.ibm.team.repository.common.ITeamRepository repository,
                             String workspaceItemId,
                             com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
        {
            // The repository overload only reads repository.ConnectionInfo.RepositoryURI, so
            // repository must be non-null.
            Activate(copyFileArea, repository.ConnectionInfo.RepositoryURI, workspaceItemId, monitor);
        }

        /// <summary>
        /// This method calls the rest service client to activate, or set the CFA to a different workspace from the
        /// original
        /// </summary>
        /// <param name="copyFileArea"></param>
        /// <param name="repositoryURL"></param>
        /// <param name="workspaceItemId"></param>
        /// <param name="monitor"></param>
        public void Activate(String copyFileArea,
                             String repositoryURL,
                             String workspaceItemId,
                             com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
        {
            com.ibm.team.filesystem.service.rest.IFilesystemRestClient Service = null;
            // Only the progress label depends on the client's mode of operation: Basic mode uses
            // the work-area wording and other modes use the copy-file-area wording.
            String msg = com.ibm.team.foundation.core.client.ClientEnvironment.ModeOfOperation.Equals(com.ibm.team.foundation.core.client.ModeOfOperation.Basic)
                       ? com.ibm.team.filesystem.client.resources.FilesystemClientResources.SyncCache_operation_set_workarea
                       : com.ibm.team.filesystem.client.resources.FilesystemClientResources.SyncCache_operation_set_cfa;
            monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, msg, 10);
            try
            {
                // Half the 10-tick budget goes to resolving the client and half to the activate
                // post.
                Service = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(copyFileArea, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 5));
                com.ibm.team.filesystem.client.rest.parameters.ParmsWorkspace parmsWorkspace = new com.ibm.team.filesystem.client.rest.parameters.ParmsWorkspace();
                parmsWorkspace.repositoryUrl = repositoryURL;
                parmsWorkspace.workspaceItemId = workspaceItemId;
                com.ibm.team.filesystem.client.rest.parameters.ParmsActivate parmsActivate = new com.ibm.team.filesystem.client.rest.parameters.ParmsActivate();
                // The activate request always carries exactly one workspace.
                parmsActivate.workspaces = new com.ibm.team.filesystem.client.rest.parameters.ParmsWorkspace[] { parmsWorkspace };
                Service.postActivate(parmsActivate, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 5));
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Description:
        ///  returns the sync view, which you can then inspect for outgoing changes, backups, shared shareables; those sorts of things.
        ///Parameters
        ///  cfa: the source of all the information.
        ///  monitor: for progress reporting.
        ///Returns
        ///  A sync view, a thing that you can then inspect.
        /// </summary>
        /// <param name="copyFileArea"></param>
        /// <param name="monitor"></param>
        /// <returns></returns>
        public com.ibm.team.filesystem.rest.client.sync.SyncViewDTO GetSyncView(String copyFileArea,
                                                                                com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
        {
            // Fetches the sync view computed for copyFileArea. It spends 2 of 10 ticks resolving
            // the client and 8 on the fetch, and returns the service's result as is.
            monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.filesystem.client.resources.FilesystemClientResources.FilesystemClient_operation_compute_pending_changes, 10);
            try
            {
                com.ibm.team.filesystem.service.rest.IFilesystemRestClient Service = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(copyFileArea, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 2));
                return Service.getSyncView(new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 8));
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Same budget and progress label as GetSyncView. It differs only in calling
        /// getJoinSyncView on the service.
        /// </summary>
        public com.ibm.team.filesystem.rest.client.sync.SyncViewDTO GetJoinSyncView(String copyFileArea,
                                                                                com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
        {
            monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.filesystem.client.resources.FilesystemClientResources.FilesystemClient_operation_compute_pending_changes, 10);
            try
            {
                com.ibm.team.filesystem.service.rest.IFilesystemRestClient Service = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(copyFileArea, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 2));
                return Service.getJoinSyncView(new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 8));
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Same budget and progress label as GetSyncView. It differs only in calling
        /// getRefreshSyncView on the service.
        /// </summary>
        public com.ibm.team.filesystem.rest.client.sync.SyncViewDTO GetRefreshSyncView(String copyFileArea,
                                                                                com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
        {
            monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.filesystem.client.resources.FilesystemClientResources.FilesystemClient_operation_compute_pending_changes, 10);
            try
            {
                com.ibm.team.filesystem.service.rest.IFilesystemRestClient Service = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(copyFileArea, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 2));
                return Service.getRefreshSyncView(new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 8));
            }
            finally
            {
                monitor.Done();
            }
        }


        /// <summary>
        /// return the differences between the CFA and the workspace by generating and returning pending patches
        /// </summary>
        /// <param name="cfa"></param>
        /// <param name="parms"></param>
        /// <param name="monitor"></param>
        /// <returns></returns>
        public com.ibm.team.filesystem.rest.client.sync.PendingPatchesDTO GetPendingPatches(String cfa,
                                                                                com.ibm.team.filesystem.client.rest.parameters.ParmsPendingPatches parms,
                                                                                com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
        {
            // parms reaches the service unchanged. 2 ticks go to resolving the client and 8 to
            // computing the patches.
            monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.filesystem.client.resources.FilesystemClientResources.FilesystemClient_operation_compute_pending_patches, 10);
            try
            {
                com.ibm.team.filesystem.service.rest.IFilesystemRestClient Service = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(cfa, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 2));
                return Service.getPendingPatches(parms, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 8));
            }
            finally
            {
                monitor.Done();
            }
        }

    }

}
