/*
 * Opens a compare editor on one file as it was at two change sets, fileData[0] and fileData[1].
 * Run fetches each change set whose state id is still empty and finds the file's change in it.
 * When the file is not touched there, it asks CompareFileUtil to search the history view toward
 * the other selection, and throws ChangeNotFoundException if that search also fails. The state
 * ids, path hints and labels it finds are written back into the caller's CompareFileData objects
 * before OpenOnRawChange is called. Both the request building and the change lookup match those in
 * CompareFileUtil.
 */
using System;
using System.Linq;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui.labels;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.exception;
using com.ibm.team.scm.ui.historyview.view;
using FilesystemClient = com.ibm.team.filesystem.client.FilesystemClient;

namespace com.ibm.team.scm.ui.historyview.handlers
{
    internal class CompareFileWithOtherOperation : AbstractOperation
    {
        private readonly FileItemWrapper fileItem;
        private readonly HistoryView historyView;
        private CompareFileData[] fileData;

        public CompareFileWithOtherOperation(FileItemWrapper fileItem, CompareFileData[] fileData, HistoryView historyView)
        {
            this.fileItem = fileItem;
            this.fileData = fileData;
            this.historyView = historyView;
        }

        public override bool Run(IProgressMonitor monitor)
        {
            // The run is measured out of 100 work units, and sub-monitors take slices of it for
            // each remote step.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUIHistoryViewResources.CompareFileWithOtherBinding_operation_description, 100);
            try
            {
                FilesystemClient filesystemClient = FilesystemClient.DefaultInstance;

                string fileRepositoryUrl = fileItem.RepositoryURL;

                string copyFileArea = CopyFileAreaUtils.DefaultInstance.AcquireACopyFileArea(new SubProgressMonitor(monitor, 10));

                // When there is no copy file area, fewer than two entries, or an entry without a
                // change set id, nothing is compared and Run still returns true.
                if(copyFileArea != null && fileData != null && fileData.Length >= 2
                    && fileData[0] != null && fileData[1] != null
                    && !String.IsNullOrEmpty(fileData[0].ChangesetId) && !String.IsNullOrEmpty(fileData[1].ChangesetId))
                {

                    // Get repo
                    ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(fileRepositoryUrl);

                    if(repository == null)
                    {
                        throw new UnknownRepositoryException(fileRepositoryUrl, TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories());
                    }

                    monitor.Worked(1);

                    // Determine stateIds if no state info was given (from previous dialog)
                    if(String.IsNullOrEmpty(fileData[0].StateId))
                    {
                        ParmsGetChangeSets getChangeSetParms = CreateGetChangeSetParms(repository, fileData[0].ChangesetId);

                        ChangeSetSyncDTO[] changeSetDTOs = filesystemClient.GetChangeSetDTOs(getChangeSetParms,
                            new SubProgressMonitor(monitor, 3));

                        // The first fetched change set is searched for the first change whose
                        // versionable id equals the file's id.
                        ChangeSyncDTO originalChange = FindChangeForFile(changeSetDTOs[0], fileItem.FileItemId);

                        ProgressMonitorUtil.CheckCancel(monitor);

                        if(originalChange == null)
                        {
                            // The search stops at fileData[1]'s entry. For example, with
                            // fileData[0] at index 6 and fileData[1] at 2, entries 5, 4, 3 and 2
                            // are checked.
                            int limitingIndex = historyView.GetHistoryIndex(fileData[1].ChangesetId);

                            // Get another change set which modifies or removes the versionable.
                            originalChange = CompareFileUtil.GetClosestChangeWithStateForVersionable(historyView, fileItem, fileData[0].ChangesetId,
                                limitingIndex, true, new SubProgressMonitor(monitor, 2));
                            
                            if(originalChange == null)
                            {
                                throw new ChangeNotFoundException();
                            }

                            // A change found by the search stands for a different change set. Its
                            // before state is taken as the file's content at fileData[0], not its
                            // after state.
                            fileData[0].StateId = originalChange.BeforeStateId;
                            fileData[0].PathHint = originalChange.PathHint;
                        }
                        else
                        {
                            fileData[0].StateId = originalChange.AfterStateId;
                            fileData[0].PathHint = originalChange.PathHint;
                        }

                        // The label always comes from fileData[0]'s own change set, even when the
                        // state came from another entry.
                        fileData[0].Label = GetLabel(changeSetDTOs[0]);
                    }

                    if(String.IsNullOrEmpty(fileData[1].StateId))
                    {
                        ParmsGetChangeSets getChangeSetParms = CreateGetChangeSetParms(repository, fileData[1].ChangesetId);

                        ChangeSetSyncDTO[] changeSetDTOs = filesystemClient.GetChangeSetDTOs(getChangeSetParms,
                            new SubProgressMonitor(monitor, 3));

                        ChangeSyncDTO change = FindChangeForFile(changeSetDTOs[0], fileItem.FileItemId);

                        ProgressMonitorUtil.CheckCancel(monitor);

                        if(change == null)
                        {
                            // Bounded by fileData[0]'s entry. With fileData[1] at index 2 and
                            // fileData[0] at 6, entries 3, 4, 5 and 6 are checked.
                            int historyIndex = historyView.GetHistoryIndex(fileData[0].ChangesetId);

                                                        // Get another change set which modifies or removes the versionable
                            change = CompareFileUtil.GetClosestChangeWithStateForVersionable(historyView, fileItem, fileData[1].ChangesetId,
                                historyIndex, false, new SubProgressMonitor(monitor, 2));

                            if(change == null)
                            {
                                throw new ChangeNotFoundException();
                            }
                        }

                        // This side uses the after state whether the change came from
                        // fileData[1]'s own change set or from the search.
                        fileData[1].StateId = change.AfterStateId;
                        fileData[1].PathHint = change.PathHint;
                        fileData[1].Label = GetLabel(changeSetDTOs[0]);
                    }

                    // Both sides must have state ids by now, either from earlier runs or from the
                    // lookups above.
                    OpenCompareEditor.OpenOnRawChange(fileRepositoryUrl, copyFileArea, fileItem.FileItemId,
                        fileData[0].StateId, fileData[0].PathHint, fileData[1].StateId, fileData[1].PathHint,
                        fileData[0].Label, fileData[1].Label, new SubProgressMonitor(monitor, 6));
                }
            }
            finally
            {
                monitor.Done();
            }
            return true;
        }

        /// <summary>
        /// Label rules: a work item label comes first; otherwise the resolved link description,
        /// then the local one. The result is "label - comment" when both are present, otherwise
        /// whichever one is non-empty. Only the first work item or link of the change set is used.
        /// </summary>
        private static string GetLabel(ChangeSetSyncDTO changeSet)
        {
            WorkItemSyncDTO workitem = changeSet.WorkItems != null ? changeSet.WorkItems.FirstOrDefault() : null;
            OslcLinkDTO oslcLink = changeSet.OslcLinks != null ? changeSet.OslcLinks.FirstOrDefault() : null;
            string changeSetComment = changeSet.ChangeSetComment;
            string label = string.Empty;

            if(workitem != null)
            {
                label = workitem.Label;
            }
            else if(oslcLink != null)
            {
                if(oslcLink.ResolvedDescription != null || oslcLink.LocalDescription != null)
                {
                    label = oslcLink.ResolvedDescription ?? oslcLink.LocalDescription;
                }
            }

            // A work item labelled "Task 12" with the comment "fix" gives "Task 12 - fix".
            if(!String.IsNullOrEmpty(label) && !String.IsNullOrEmpty(changeSetComment))
            {
                return LabelUtil.RemoveControlCharacters(String.Format("{0} - {1}", label, changeSetComment));
            }

            if(!String.IsNullOrEmpty(label))
            {
                return LabelUtil.RemoveControlCharacters(label);
            }

            // With no work item or link label, the comment is used on its own, whether or not it
            // is empty.
            return LabelUtil.RemoveControlCharacters(changeSetComment);
        }

        /// <summary>
        /// Walks change folders in order and returns the first change whose versionable id equals
        /// fileItemId. It returns null when there are no change folders or no match.
        /// </summary>
        protected static ChangeSyncDTO FindChangeForFile(ChangeSetSyncDTO changeSet, string fileItemId)
        {
            if (changeSet.Changes == null)
            {
                return null;
            }

            foreach (ChangeFolderSyncDTO changeFolderDTO in changeSet.Changes)
            {
                if (changeFolderDTO.Changes != null)
                {
                    foreach (ChangeSyncDTO changeDTO in changeFolderDTO.Changes)
                    {
                        if (changeDTO.VersionableItemId == fileItemId)
                        {
                            return changeDTO;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Builds a request for the single change set, resolved in the file's workspace context,
        /// with changes included for FindChangeForFile.
        /// </summary>
        private com.ibm.team.filesystem.client.rest.parameters.ParmsGetChangeSets CreateGetChangeSetParms(ITeamRepository repository, string changeSetId)
        {
            com.ibm.team.filesystem.client.rest.parameters.ParmsContext context = new com.ibm.team.filesystem.client.rest.parameters.ParmsContext();
            context.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
            context.itemId = fileItem.WorkspaceId;
            context.type = "workspace";

            com.ibm.team.filesystem.client.rest.parameters.ParmsResolveChangeSet parmsResolve = new com.ibm.team.filesystem.client.rest.parameters.ParmsResolveChangeSet();
            parmsResolve.context = context;
            parmsResolve.includeChanges = true;

            com.ibm.team.filesystem.client.rest.parameters.ParmsGetChangeSets parms = new com.ibm.team.filesystem.client.rest.parameters.ParmsGetChangeSets();
            parms.changeSetItemIds = new String[] { changeSetId };
            parms.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
            parms.settings = parmsResolve;

            return parms;
        }
    }
}
