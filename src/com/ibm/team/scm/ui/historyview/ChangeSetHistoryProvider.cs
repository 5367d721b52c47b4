/*
 * Builds the intermediate-state history of one file within one change set, and turns it into view
 * items and context menu actions for the history view. ComputeChangesetHistory fetches the history
 * from the repository. GetContentStatus then asks the filesystem REST service which states had
 * their content deleted, and caches the display names of the contributors who deleted them.
 * GetIntermediateChangeSetEntries pairs each history node with its status by position and reads
 * that cache, so GetContentStatus must run first on the same provider for names rather than raw
 * ids to appear. Most operations act only when the history input is a ChangeSetsFromFile and yield
 * null otherwise.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rich.rest.dto;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.exception;
using com.ibm.team.repository.service.rest;
using com.ibm.team.repository.service.rest.internalimpl;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.client;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.historyview.commands;
using com.ibm.team.scm.ui.historyview.handlers;
using com.ibm.team.scm.ui.historyview.view;
using com.ibm.team.scm.ui.historyview.view.inputs;

namespace com.ibm.team.scm.ui.historyview
{
    public class ChangeSetHistoryProvider
    {
        /// <summary>
        /// Namespace and type passed to GetChangeSetHistory to identify the versionable as a file
        /// item.
        /// </summary>
        private const String VERSIONABLE_ITEM_NAMESPACE = "com.ibm.team.filesystem";
        private const String VERSIONABLE_ITEM_TYPE = "FileItem";
        /// <summary>
        /// Node Type value for which a missing version identifier is taken from the first history
        /// node instead.
        /// </summary>
        private const int HISTORY_ENTRY_TYPE = 3;
        private readonly IHistoryInput historyInput;
        /// <summary>
        /// Maps contributor item ids to display names. Only GetContentStatus writes it; the shown
        /// code never clears it, so entries persist across calls on the same provider.
        /// </summary>
        private Dictionary<String, String> contributorIdToNameCache = new Dictionary<string, string>();

        public ChangeSetHistoryProvider(IHistoryInput historyInput)
        {
            this.historyInput = historyInput;
        }

        /// <summary>
        /// Returns null without any repository call when the input is not a ChangeSetsFromFile.
        /// Otherwise it throws UnknownRepositoryException if the file's repository URL is not known
        /// to the team repository client.
        /// </summary>
        public ScmIntermediateHistory ComputeChangesetHistory(String changeSetId, IProgressMonitor monitor)
		{
            // Reports ten of the 20 units before the lookup; the same monitor is then handed to
            // GetChangeSetHistory.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUIHistoryViewResources.ChangeSetHistoryProgressMessage, 20);
			if (historyInput is ChangeSetsFromFile)
			{
				try
				{
					monitor.Worked(10);
					FileItemWrapper fileWrapper = (FileItemWrapper)((ChangeSetsFromFile)historyInput).Wrapper;
					String fileItemId = fileWrapper.FileItemId;
				    ITeamRepository teamRepository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(fileWrapper.RepositoryURL);
					if (teamRepository == null)
					{
						throw new UnknownRepositoryException(fileWrapper.RepositoryURL, TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories());
					}
					// Version identifiers are requested only when the client's options exist and
					// enable them for intermediate history.
					bool showVersion = ScmClient.DefaultInstance.VersionIdentifierOptions != null &&
					    ScmClient.DefaultInstance.VersionIdentifierOptions.ShowVersionInIntermediateHistory;
					// Checks for cancellation before the remote history call.
					ProgressMonitorUtil.CheckCancel(monitor);
                    ScmIntermediateHistory history = ScmClient.DefaultInstance.GetChangeSetHistory(teamRepository, changeSetId, fileItemId, VERSIONABLE_ITEM_NAMESPACE, VERSIONABLE_ITEM_TYPE, showVersion, monitor);
                    return history;
				}
				finally
				{
					// Ends the monitor on both the return path and the exception path of this
					// branch.
					monitor.Done();
				}
			}
			return null;
		}

        /// <summary>
        /// Expects contentStatusDtos to line up by index with History, as GetContentStatus returns
        /// it, including null entries for nodes without a state id. If the statuses are null or the
        /// lengths differ, it logs at Info and returns an empty list.
        /// </summary>
        public List<IntermediateChangeSetStateViewItem> GetIntermediateChangeSetEntries(ScmIntermediateHistory intermediateHistory, ContentStatusDTO[] contentStatusDtos)
        {
            if (intermediateHistory.History == null)
            {
                return new List<IntermediateChangeSetStateViewItem>(0);
            }
            List<IntermediateChangeSetStateViewItem> entries = new List<IntermediateChangeSetStateViewItem>(intermediateHistory.History.Length);
            // Built before the check only to explain a mismatch in the trace; for example, 4
            // statuses against 5 nodes gives "contentStatusDtos length=4 <> stateIds length=5".
            String state = contentStatusDtos == null ? "Content status null" : "contentStatusDtos length=" +
                contentStatusDtos.Length + " <> stateIds length=" + intermediateHistory.History.Length;
            if (contentStatusDtos != null && contentStatusDtos.Length == intermediateHistory.History.Length)
            {
                for (int i = 0; i < intermediateHistory.History.Length; i++) //foreach intermediate history node
                {
                    ScmIntermediateChangeNode historyNode = intermediateHistory.History[i];
                    ContentStatusDTO statusDto = contentStatusDtos[i];
                    // A null status, which GetContentStatus puts where a node had no state id,
                    // counts as not deleted.
                    bool isContentDeleted = statusDto != null && IsContentDeleted(statusDto);
                    // The view item receives the node together with its position i in History.
                    IntermediateChangeSetStateViewItem csEntry = new IntermediateChangeSetStateViewItem(historyNode, i)
                    {
                        IsContentDeleted = isContentDeleted
                    };
                    if (historyNode is ScmIntermediateChangeNode2) 
                    {
                        ScmIntermediateChangeNode2 node = (ScmIntermediateChangeNode2) historyNode;
                        ScmVersionableIdentifier currentIdentifier = node.VersionIdentifier; 
                        // When a node of this type has no identifier of its own, it borrows the
                        // one on History[0]. That stays null if the first node is not a
                        // ScmIntermediateChangeNode2.
                        if (currentIdentifier == null 
                            && node.Type == HISTORY_ENTRY_TYPE) {
                            currentIdentifier = ExtractVersionIdentifierForHistoryEntry(intermediateHistory.History[0]);
                        }
                        csEntry.VersionDto = currentIdentifier;
                    }
                    if (isContentDeleted)
                    {
                        // Falls back to the unknown-contributor text when no deleter id is
                        // recorded, and to the raw id when the id was never resolved into the
                        // cache.
                        String s = ScmUIHistoryViewResources.Contributor_Unknown;
                        if (statusDto.DeletedByContributorId != null)
                        {
                            if (!contributorIdToNameCache.TryGetValue(statusDto.DeletedByContributorId, out s))
                            {
                                s = statusDto.DeletedByContributorId;
                            }
                        }
                        csEntry.DeletedByContributorName = s;
                        csEntry.DeletedOnDateTimeStamp = statusDto.DeletedOn;
                    }
                    // Inserting at the front reverses the order, so the last history node becomes
                    // the first item in the list.
                    entries.Insert(0, csEntry);
                }
            }
            else
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "GetDeletedStates: Content status for file seems to be incorrect. " + state);
            }
            return entries;
        }

        public ContributedMenuItem[] GetContextMenuItems(HistoryView historyView, Selection selection)
        {
            // Returns null, not an empty array, when there is no selection or any selected element
            // is not a state item.
            if (selection == null || !selection.AreAllOfType(typeof(IntermediateChangeSetStateViewItem)))
            {
                return null;
            }
            // Load is offered only when a copy file area exists.
            bool cfaExists = SyncCache.Instance.GetCopyFileArea() != null;
            IntermediateChangeSetStateViewItem first = null;
            IntermediateChangeSetStateViewItem second = null;
            // A selection of three or more leaves both null, and every item below then ends up
            // disabled.
            if (selection.Count == 1)
            {
                first = selection.SelectedElements[0] as IntermediateChangeSetStateViewItem;
            }
            else if (selection.Count == 2)
            {
                first = selection.SelectedElements[0] as IntermediateChangeSetStateViewItem;
                second = selection.SelectedElements[1] as IntermediateChangeSetStateViewItem;
            }
            // One undo state anywhere in the selection disables every action in this menu.
            bool isOnUndoState = (first != null && first.IsAnUndoState()) || (second != null && second.IsAnUndoState());
            List<ContributedMenuItem> items = new List<ContributedMenuItem>(3);
            ContributedMenuItem openChangeSetFile = new ContributedMenuItem
            {
                Command = HistoryCommands.OpenChangeSetFile,
                Header = HistoryCommands.OpenChangeSetFile.Text,
                MenuGroup = MenuGroup.OpenGroup
            };

            // The handler is bound only for a single selection; for any other count the item is
            // still returned, but disabled.
            if (selection.Count == 1)
            {
                openChangeSetFile.CommandBindings.Add(new OpenChangeSetFileHandler(historyView, GetFileItemWrapper(), first.ChangeSetId, first.ChangeSetStateId).Binding);
                // Symlink inputs are not opened and their content is not deleted.
                openChangeSetFile.IsEnabled = !IsInputASymlink() && !isOnUndoState;
            }
            else
            {
                openChangeSetFile.IsEnabled = false;
            }
            openChangeSetFile.Relevance = 8;
            items.Add(openChangeSetFile);

            ContributedMenuItem deleteContent = new ContributedMenuItem
            {
                Command = HistoryCommands.DeleteContent,
                Header = HistoryCommands.DeleteContent.Text,
                MenuGroup = MenuGroup.OpenGroup,
                Icon = ImagePool.GetImage("delete_edit.gif", "EnabledIcons/")
            };

            if (selection.Count == 1)
            {
                deleteContent.CommandBindings.Add(new DeleteContentHandler(historyView, GetFileItemWrapper(), first.ChangeSetStateId).Binding);
                // Content already marked deleted cannot be deleted again.
                deleteContent.IsEnabled = !IsInputASymlink() && !first.IsContentDeleted && !isOnUndoState;
            }
            else
            {
                deleteContent.IsEnabled = false;
            }
            deleteContent.Relevance = 8;
            items.Add(deleteContent);

            ContributedMenuItem loadItem = new ContributedMenuItem
            {
                Command = HistoryCommands.LoadFile,
                Header = HistoryCommands.LoadFile.Text,
                MenuGroup = MenuGroup.OpenGroup
            };

            if (selection.Count == 1 && cfaExists)
            {
                loadItem.CommandBindings.Add(new LoadFileHandler(historyView, GetFileItemWrapper(), new SimpleFileStateProvider(first.ChangeSetStateId)).Binding);
                loadItem.IsEnabled = !first.IsContentDeleted && !isOnUndoState;
            }
            else
            {
                loadItem.IsEnabled = false;
            }
            loadItem.Relevance = 8;
            items.Add(loadItem);

            ContributedMenuItem compareItem = new ContributedMenuItem
            {
                Command = HistoryCommands.CompareWithOther,
                Header = HistoryCommands.CompareWithOther.Text,
                MenuGroup = MenuGroup.CompareGroup
            };

            if (selection.Count == 2 && first != null
                && second != null)
            {
                String[] stateIds;
                String[] labels;
                // Orders the pair by view index so the lower index and its label are always passed
                // first. For example, selecting items with Index 3 and then 1 sends the state of 1
                // before the state of 3.
                if (first.Index > second.Index)
                {
                    stateIds = new String[] { second.ChangeSetStateId, first.ChangeSetStateId };
                    labels = new String[]{GetLabel(second), GetLabel(first)};
                }
                else
                {
                    stateIds = new String[] { first.ChangeSetStateId, second.ChangeSetStateId };
                    labels = new String[] { GetLabel(first), GetLabel(second) };
                }
                compareItem.CommandBindings.Add(new CompareFileStatesHandler(historyView, GetFileItemWrapper(), stateIds, labels).Binding);
                compareItem.IsEnabled = !isOnUndoState;
            }
            else
            {
                compareItem.IsEnabled = false;
            }
            compareItem.Relevance = 8;
            items.Add(compareItem);

            return items.ToArray();
        }

        /// <summary>
        /// Produces "Type - Date" for a compare label, or null when either part is null or empty.
        /// </summary>
        private String GetLabel(IntermediateChangeSetStateViewItem item)
        {
            if (item != null && !String.IsNullOrEmpty(item.Type) && !String.IsNullOrEmpty(item.Date))
            {
                return String.Format("{0} - {1}", item.Type, item.Date);
            }
            return null;
        }

        /// <summary>
        /// Null for inputs other than ChangeSetsFromFile, or when the wrapper is not a
        /// FileItemWrapper; the handlers receive this value as is.
        /// </summary>
        private FileItemWrapper GetFileItemWrapper()
        {
            return (historyInput is ChangeSetsFromFile) ? ((ChangeSetsFromFile)historyInput).Wrapper as FileItemWrapper : null;
        }

        /// <summary>
        /// Queries status only for nodes that have a state id and resolves the names of
        /// contributors who deleted content. It returns an array parallel to History, with null
        /// where a node had no state id, and returns null when the history or its node array is
        /// null.
        /// </summary>
        public ContentStatusDTO[] GetContentStatus(ScmIntermediateHistory intermediateHistory, IProgressMonitor monitor)
        {
            List<String> contributorIds = new List<String>();
            bool hasNullStateIds = false;
            if (intermediateHistory != null && intermediateHistory.History != null)
            {
                // Every request pairs the same file item id with a different state id.
                String fileItemID = FileItemId;
                int count = 0;
                String[] fileItemIDs = new String[intermediateHistory.History.Length];
                String[] stateIDs = new String[intermediateHistory.History.Length];
                foreach (ScmIntermediateChangeNode node in intermediateHistory.History)
                {
                    if (node.StateId != null)
                    {
                        fileItemIDs[count] = fileItemID;
                        stateIDs[count] = node.StateId;
                        count++;
                    }
                    else
                    {
                        hasNullStateIds = true;
                    }
                }
                // fileItemIDs and stateIDs are cut down to count, so only nodes with a state id
                // are sent.
                Array.Resize(ref fileItemIDs, count);
                Array.Resize(ref stateIDs, count);
                // For example, nodes [A, null, B] give count 2, so the request carries states A
                // and B only.
                ContentStatusDTO[] statusDtos = GetContentStatus(fileItemIDs, stateIDs, monitor);
                foreach (ContentStatusDTO sDto in statusDtos)
                {
                    if (IsContentDeleted(sDto))
                    {
                        String contributorId = sDto.DeletedByContributorId;
                        // Skips ids already cached or already queued, so each unresolved
                        // contributor is asked for once per call.
                        if (!String.IsNullOrEmpty(contributorId)
                            && !contributorIdToNameCache.ContainsKey(contributorId)
                            && !contributorIds.Contains(contributorId))
					    {
						    contributorIds.Add(contributorId);
					    }
                    }
                }
                //retrieve the display names for all found contributor ids
                if (contributorIds.Count > 0)
                {
                    // Makes one batched lookup for all unresolved ids.
                    ScmContributorList contributorList = GetContributors(contributorIds, monitor);
                    if (contributorList != null)
                    {
                        foreach (ScmContributor contributor in contributorList.Contributors)
                        {
                            contributorIdToNameCache.Add(contributor.ItemId, contributor.Name);
                        }
                    }
                }
                // Expands the compact reply back to one entry per node. With nodes [A, null, B]
                // and replies [sA, sB], the result is [sA, null, sB], the positions
                // GetIntermediateChangeSetEntries relies on.
                if (hasNullStateIds)
                {
                    ContentStatusDTO[] retVal = new ContentStatusDTO[intermediateHistory.History.Length];
                    int index = 0;
                    for (int i = 0;i < intermediateHistory.History.Length; i++)
                    {
                        ScmIntermediateChangeNode node = intermediateHistory.History[i];
                        if (node.StateId != null)
                        {
                            retVal[i] = statusDtos[index++];
                        }
                        else
                        {
                            retVal[i] = null;
                        }
                    }
                    return retVal;
                }
                else
                {
                    return statusDtos;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null when either array is missing or the lengths differ; otherwise it sends both
        /// arrays in one REST request.
        /// </summary>
        private ContentStatusDTO[] GetContentStatus(String[] fileItemIDs, String[] stateIDs, IProgressMonitor monitor)
        {
            if (fileItemIDs != null && stateIDs != null && fileItemIDs.Length == stateIDs.Length)
            {
                // Get the Serviceinterface for the repository
                ServiceInterfaceManager manager =
                    RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(Repository);
                // Get the RESTInterface
                com.ibm.team.filesystem.rest.IFilesystemRichClientRestService myRestService =
                    manager.GetModeledRestServiceInterface<com.ibm.team.filesystem.rest.IFilesystemRichClientRestService>();
                com.ibm.team.filesystem.rest.ParmsContentStatus parms =
                    new com.ibm.team.filesystem.rest.ParmsContentStatus()
                    {
                        fileItemId = fileItemIDs,
                        fileItemStateId = stateIDs
                    };

                return myRestService.getContentStatus(parms, monitor);
            }
            return null;
        }

        /// <summary>
        /// Returns null for nodes that are not ScmIntermediateChangeNode2.
        /// </summary>
        private ScmVersionableIdentifier ExtractVersionIdentifierForHistoryEntry(ScmIntermediateChangeNode intermediateHistory) {
			if (intermediateHistory is ScmIntermediateChangeNode2) {
				return ((ScmIntermediateChangeNode2) intermediateHistory).VersionIdentifier;
			}
            return null;
		}


		private ScmContributorList GetContributors(List<String> contributorIds, IProgressMonitor monitor) {
            return ScmClient.DefaultInstance.GetUserDetails(Repository, contributorIds, monitor);
		}

        /// <summary>
        /// The comparison is case-sensitive against "deleted".
        /// </summary>
        private bool IsContentDeleted(ContentStatusDTO statusDto)
        {
            return statusDto.Status.Equals("deleted");
        }

        /// <summary>
        /// True for ChangeSetsFromSymlink input, and for ChangeSetsFromExternalFile input only when
        /// it reports IsSymlink.
        /// </summary>
        private bool IsInputASymlink()
        {
            if (historyInput is ChangeSetsFromSymlink)
            {
                return true;
            }
            else if(historyInput is ChangeSetsFromExternalFile)
            {
                return ((ChangeSetsFromExternalFile)historyInput).IsSymlink;
            }
            return false;
        }

        /// <summary>
        /// Null unless the input is a ChangeSetsFromFile. The wrapper is cast directly, so any
        /// other wrapper type raises InvalidCastException.
        /// </summary>
        private String FileItemId
        {
            get
            {
                if (historyInput is ChangeSetsFromFile)
                {
                    FileItemWrapper fileWrapper = (FileItemWrapper)((ChangeSetsFromFile)historyInput).Wrapper;
                    return fileWrapper.FileItemId;
                }
                return null;
            }
        }

        /// <summary>
        /// Looks up the repository from the wrapper's URL on each access; it is null for other
        /// input types.
        /// </summary>
        private ITeamRepository Repository
        {
            get
            {
                if (historyInput is ChangeSetsFromFile)
                {
                    FileItemWrapper fileWrapper = (FileItemWrapper)((ChangeSetsFromFile)historyInput).Wrapper;
                    return TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(fileWrapper.RepositoryURL);
                }
                return null;
            }
        }
    }
}
