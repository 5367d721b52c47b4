/*
 * Supplies the history view with the change sets that touched one file, and with the context menu
 * commands that act on them. ComputeResult fetches the file's history either across the whole
 * repository or within its workspace, stream, baseline or change history context, and stores it in
 * MergeHistory before building a title. ComputeWrapper reads that stored history's context, so it
 * can only run after the history has been set. GetContextMenuItems offers commands for a single
 * selected change set and a compare command for two, and the equality methods decide when two
 * inputs show the same file history.
 */
using System;
using System.IO;

using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.historyview.commands;
using com.ibm.team.scm.ui.historyview.handlers;

namespace com.ibm.team.scm.ui.historyview.view.inputs
{
    /// <summary>
    /// Holds change set entries to show for a specified file.
    /// </summary>
    public class ChangeSetsFromFile : ChangeSetResultInput
    {
        public ChangeSetsFromFile(FileItemWrapper wrapper)
            : base(wrapper)
        {
        }

		/// <summary>
		/// When true, history is read for the file across the whole repository rather than within
		/// its context; Equals also compares this flag.
		/// </summary>
		public bool ShowAllInRepository { get; set; }

        #region IHistoryInput

        /// <summary>
        /// File history is shown without who added a change set and when; the component input turns
        /// both columns on.
        /// </summary>
        public override bool ShowAddedByColumn
        {
            get
            {
                return false;
            }
        }

        public override bool ShowDateAddedColum
        {
            get
            {
                return false;
            }
        }

        #endregion

		#region ChangeSetResultInput

		/// <summary>
		/// Ten units are reserved: four go to the history query and at most one more to each
		/// description lookup, with the remainder consumed when Done runs in the finally block. The
		/// description output becomes the view's title and componentWrapper the component of the
		/// final file wrapper.
		/// </summary>
		protected override ScmHistoryEntry[] ComputeResult(Wrapper wrapper, ITeamRepository repository, out ComponentWrapper componentWrapper, out string description, 
            com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUIHistoryViewResources.ChangeSetResultInput_operation_description, 10);
            try
            {
                FileItemWrapper fileWrapper = (FileItemWrapper)wrapper;

				ScmClient scmClient = ScmClient.DefaultInstance;

				// Version identifiers are requested only when options exist and ask for them in
				// history; missing options mean they are not requested.
				bool showVersionIds = ScmClient.DefaultInstance.VersionIdentifierOptions != null && ScmClient.DefaultInstance.VersionIdentifierOptions.ShowVersionInHistory;
		 
		
				// The context type of the component's context is mapped to an id string; the
				// branches below test it for "baseline" and "changehistory" without regard to
				// case.
				String contextTypeID = com.ibm.team.scm.common.ScmCommonConstants.MapContextTypeId(fileWrapper.ComponentWrapper.GetContextTypeId());
		

				// The repository-wide query needs no context id or context type; the contextual
				// query needs both.
				ScmItemHistory fileHistory = ShowAllInRepository ? scmClient.GetAllInRepositoryItemHistory(repository, fileWrapper.ComponentId,fileWrapper.FileItemId, showVersionIds, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 4)) : scmClient.GetItemHistory(repository, 
                    fileWrapper.ContextId, fileWrapper.ComponentId, fileWrapper.FileItemId, showVersionIds,contextTypeID,  new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 4));

				// MergeHistory must be set before the else branch below, because ComputeWrapper
				// reads MergeHistory.Context to find the workspace.
				MergeHistory = fileHistory;
				if (ShowAllInRepository)
				{
					description = String.Format(ScmUIHistoryViewResources.AllChangeSetsFromFile_description, fileWrapper.Name, fileWrapper.RepositoryURL);
					// This branch makes no further server call, so its progress unit is reported
					// directly.
					monitor.Worked(1);
				}
				else if (contextTypeID.ToLower().Equals("baseline"))
				{
					// A baseline title needs the baseline's id and name, which are fetched here
					// through the filesystem REST client.
					com.ibm.team.filesystem.service.rest.IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new com.ibm.team.foundation.core.operationrunner.NullProgressMonitor());


					System.Collections.Generic.List<String> baselineIDList = new System.Collections.Generic.List<String>();
					baselineIDList.Add(fileWrapper.BaselineId);
					ParmsGetBaselines parms = new ParmsGetBaselines { repositoryUrl = fileWrapper.RepositoryURL, baselineItemIds = baselineIDList.ToArray() };
					GetBaselinesDTO baselineResult = client.getBaselines(parms, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 1));

					// Only one baseline id is requested, so the title takes the first entry of the
					// result.
					description = String.Format(ScmUIHistoryViewResources.ChangeSetsFromFile_description_baseline, fileWrapper.Name, baselineResult.BaselinesInRepository[0].Id, baselineResult.BaselinesInRepository[0].Name);
				}
				else if (contextTypeID.ToLower().Equals("changehistory"))
				{
					description = String.Format(ScmUIHistoryViewResources.ChangeSetsFromFile_description_changehistory, fileWrapper.Name);
				}
				else
				{

					// The wrapper is rebuilt when it lacks a component wrapper, or when neither
					// the component nor its workspace carries a describing DTO; a wrapper with
					// either DTO is kept as it is.
					if ((fileWrapper.ComponentWrapper == null) || ((fileWrapper.ComponentWrapper.DescribingDTO == null) && ((fileWrapper.ComponentWrapper.WorkspaceWrapper == null) || (fileWrapper.ComponentWrapper.WorkspaceWrapper.DescribingDTO == null))))
					{

                        // Replaces the stored Wrapper, so the menus and equality checks use the
                        // rebuilt one from now on, and componentWrapper below comes from it.
                        Wrapper = ComputeWrapper(monitor);
                        FileItemWrapper fileItemW = (FileItemWrapper)Wrapper;
                        fileWrapper = fileItemW;
					}


					// The history's context id is looked up so the title can say whether the file
					// is viewed in a stream or a workspace.
					com.ibm.team.scm.rest.dto.WorkspaceDTO workspace = scmClient.GetWorkspace(repository, fileHistory.Context.ItemId, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 1));
					if (workspace.Workspace.Stream)
					{
						description = String.Format(ScmUIHistoryViewResources.ChangeSetsFromFile_description_stream, fileWrapper.Name, workspace.Workspace.Name);
					}
					else
					{
						description = String.Format(ScmUIHistoryViewResources.ChangeSetsFromFile_description, fileWrapper.Name, workspace.Workspace.Name);
					}

				}

				componentWrapper = fileWrapper.ComponentWrapper;
                return fileHistory.HistoryEntries;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Builds a fresh file wrapper whose workspace is the history's context, keeping the file's
        /// id, name, state id and DTO from the current Wrapper. The workspace DTO comes from the
        /// loaded workspaces in SyncCache when a match exists; otherwise it is fetched from the
        /// server.
        /// </summary>
        protected override Wrapper ComputeWrapper(com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
        {
            FileItemWrapper fileItem = (FileItemWrapper)Wrapper;

            //Find values
            Value contextData = null;
            Value componentData = null;
            var wipWS = SyncCache.Instance.GetLoadedWorkspaces();
            String contextName = null;

            foreach (WorkspaceWrapper workspace in wipWS)
            {
                // A match also supplies the component's sync data when that workspace lists the
                // file's component; otherwise contextData stays null.
                if (workspace.ItemId == MergeHistory.Context.ItemId)
                {
                    contextName = workspace.Name;
                    componentData = workspace.DescribingDTO;

                    foreach (ComponentSyncDTO component in ((WorkspaceSyncDTO)workspace.DescribingDTO).Components)
                    {
                        if (component.ComponentItemId == fileItem.ComponentId)
                        {
                            contextData = component;
                            break;
                        }
                    }
                    break;
                }
            }

            // A context that is not loaded locally is described with workspace details from the
            // server, and the name is taken from that result.
            if (componentData == null)
            {
                WorkspaceDetailsDTO workspace = FilesystemClient.DefaultInstance.GetWorkspaceDetails(fileItem.RepositoryURL, MergeHistory.Context.ItemId, false, true, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 10));
                componentData = workspace;
                contextName = workspace.Name;
            }

            WorkspaceWrapper cachedWorkspace = new WorkspaceWrapper(fileItem.RepositoryURL, MergeHistory.Context.ItemId, contextName, null, componentData, false);
            ComponentWrapper component2 = new ComponentWrapper(cachedWorkspace, fileItem.ComponentWrapper.ComponentId, fileItem.ComponentWrapper.ComponentName, contextData);
            var returnValue = new FileItemWrapper(component2, fileItem.FileItemId, fileItem.Name, fileItem.FileItemStateId, fileItem.DescribingDTO);

            return returnValue;
        }

        #endregion

        #region active handler

        /// <summary>
        /// Returns null unless every selected element is a change set. One selection yields open,
        /// load, compare with local and compare with previous; two yield compare with other; any
        /// other count yields an empty array. Relevance values set the order within each menu
        /// group.
        /// </summary>
        public override ContributedMenuItem[] GetContextMenuItems(HistoryView historyView, Selection selection)
        {
            if (!selection.AreAllOfType(typeof(ChangeSetWrapper)))
            {
                return null;
            }
            FileItemWrapper fileWrapper = (FileItemWrapper)Wrapper;
            System.Collections.Generic.List<ContributedMenuItem> result = new System.Collections.Generic.List<ContributedMenuItem>(4);

            if (selection.Count == 1)
            {
                ChangeSetWrapper selectedChangeSetWrapper = (ChangeSetWrapper)selection.SelectedElements[0];
                // The state id after the selected change set is known only when the view row holds
                // an ScmHistoryEntry2; it stays null when no row is found.
                HistoryViewItem selectedHistoryViewitem = GetSelectedHistoryViewItem(historyView, selectedChangeSetWrapper);
                String stateId = null;
                if (selectedHistoryViewitem != null)
                {
                    stateId = GetStateId(selectedHistoryViewitem);
                }


                ContributedMenuItem openMenuItem = new ContributedMenuItem();
                openMenuItem.Command = HistoryCommands.OpenChangeSetFile;
                openMenuItem.Header = HistoryCommands.OpenChangeSetFile.Text;
                openMenuItem.MenuGroup = MenuGroup.Open;
                openMenuItem.CommandBindings.Add(new OpenChangeSetFileHandler(historyView, fileWrapper, selectedChangeSetWrapper.ChangeSetId, stateId).Binding);

                openMenuItem.Relevance = 8;
                result.Add(openMenuItem);

                // Loading and comparing with local both need a copy file area, so those two items
                // are shown disabled when none is set.
                var copyFileAreaSet = SyncCache.Instance.GetCopyFileArea() != null;

                ContributedMenuItem loadMenuItem = new ContributedMenuItem();
                loadMenuItem.Command = HistoryCommands.LoadFile;
                loadMenuItem.Header = HistoryCommands.LoadFile.Text;
                loadMenuItem.MenuGroup = MenuGroup.Local;
                loadMenuItem.Relevance = 8;
                loadMenuItem.IsEnabled = copyFileAreaSet;
                IFileStateProvider fileStateProvider;
                // Without a known state id the loaded state is found from the file and the change
                // set; with one, that exact state is loaded.
                if (stateId == null)
                {
                    fileStateProvider = new AfterChangeSetFileStateProvider(fileWrapper, selectedChangeSetWrapper.ChangeSetId);
                }
                else
                {
                    fileStateProvider = new SimpleFileStateProvider(stateId);
                }
                loadMenuItem.CommandBindings.Add(new LoadFileHandler(historyView, fileWrapper, fileStateProvider).Binding);
                result.Add(loadMenuItem);

                ContributedMenuItem compareFileWithLocalHandlerItem = new ContributedMenuItem();
                compareFileWithLocalHandlerItem.Command = HistoryCommands.CompareWithLocal;
                compareFileWithLocalHandlerItem.Header = HistoryCommands.CompareWithLocal.Text;
                compareFileWithLocalHandlerItem.MenuGroup = MenuGroup.Local;
                compareFileWithLocalHandlerItem.Relevance = 6;
                compareFileWithLocalHandlerItem.IsEnabled = copyFileAreaSet;
                compareFileWithLocalHandlerItem.CommandBindings.Add(new CompareFileWithLocalHandler(historyView, fileWrapper, selectedChangeSetWrapper.ChangeSetId, stateId).Binding);
                result.Add(compareFileWithLocalHandlerItem);

                ContributedMenuItem compareFileWithPreviousHandlerItem = new ContributedMenuItem();
                // The handler supplies its own command, and only the header text comes from
                // HistoryCommands.CompareWithPrevious.
                OperationCommandHandler compareFileWithPreviousHandler = GetCompareCommandHandler(historyView, fileWrapper, selectedChangeSetWrapper);
                compareFileWithPreviousHandlerItem.Command = compareFileWithPreviousHandler.Command;
                compareFileWithPreviousHandlerItem.Header = HistoryCommands.CompareWithPrevious.Text;
                compareFileWithPreviousHandlerItem.MenuGroup = MenuGroup.Local;
                compareFileWithPreviousHandlerItem.Relevance = 4;
                compareFileWithPreviousHandlerItem.CommandBindings.Add(compareFileWithPreviousHandler.Binding);
                result.Add(compareFileWithPreviousHandlerItem);
            }
            else if (selection.Count == 2)
            {
                ChangeSetWrapper selectedChangeSet1 = (ChangeSetWrapper)selection.SelectedElements[0];
                HistoryViewItem selectedHistoryViewItem1 = GetSelectedHistoryViewItem(historyView, selectedChangeSet1);
                ChangeSetWrapper selectedChangeSet2 = (ChangeSetWrapper)selection.SelectedElements[1];
                HistoryViewItem selectedHistoryViewItem2 = GetSelectedHistoryViewItem(historyView, selectedChangeSet2);
                int index1 = -1;
                int index2 = -1;
                // Without a view both indexes stay at -1, the test below fails, and the selection
                // order is kept.
                if (historyView != null)
                {
                    index1 = historyView.GetHistoryIndex(selectedChangeSet1.ChangeSetId);
                    index2 = historyView.GetHistoryIndex(selectedChangeSet2.ChangeSetId);
                }

                CompareFileData[] dataElements;
                // The entry with the larger history index goes first. For example, indexes 2 and 5
                // put the change set at index 5 first and the one at index 2 second.
                if (index1 < index2)
                {
                    dataElements = new CompareFileData[2] { new CompareFileData(selectedChangeSet2.ChangeSetId, GetStateId(selectedHistoryViewItem2), selectedHistoryViewItem2.Comment, fileWrapper.Name), 
                    new CompareFileData(selectedChangeSet1.ChangeSetId, GetStateId( selectedHistoryViewItem1), selectedHistoryViewItem1.Comment, fileWrapper.Name)};
                }
                else
                {
                    dataElements = new CompareFileData[2] { new CompareFileData(selectedChangeSet1.ChangeSetId, GetStateId(selectedHistoryViewItem1), selectedHistoryViewItem1.Comment, fileWrapper.Name),
                    new CompareFileData(selectedChangeSet2.ChangeSetId, GetStateId(selectedHistoryViewItem2), selectedHistoryViewItem2.Comment, fileWrapper.Name)};
                }

                ContributedMenuItem compareFileWithOtherHandlerItem = new ContributedMenuItem();
                compareFileWithOtherHandlerItem.Command = HistoryCommands.CompareWithOther;
                compareFileWithOtherHandlerItem.Header = HistoryCommands.CompareWithOther.Text;
                compareFileWithOtherHandlerItem.MenuGroup = MenuGroup.Local;
                compareFileWithOtherHandlerItem.Relevance = 2;
                compareFileWithOtherHandlerItem.CommandBindings.Add(new CompareFileWithOtherHandler(historyView, fileWrapper, dataElements).Binding);
                result.Add(compareFileWithOtherHandlerItem);
            }

            return result.ToArray();
        }

        /// <summary>
        /// Public and static so callers outside this input can build the same compare-with-previous
        /// handler for a file and a change set.
        /// </summary>
        public static OperationCommandHandler GetCompareCommandHandler(HistoryView historyView, FileItemWrapper wrapper, ChangeSetWrapper selectedChangeSet)
        {
            return new CompareFileWithPreviousHandler(historyView, wrapper, selectedChangeSet.ChangeSetId);
        }

        /// <summary>
        /// Maps a change set to its row by the change set's history index.
        /// </summary>
        private static HistoryViewItem GetSelectedHistoryViewItem(HistoryView historyView, ChangeSetWrapper selectedChangeSet)
        {
            int index = historyView.GetHistoryIndex(selectedChangeSet.ChangeSetId);
            return historyView.GetHistoryViewItemAtIndex(index);
        }

        /// <summary>
        /// Only ScmHistoryEntry2 entries carry the state after the change set; any other entry kind
        /// yields null.
        /// </summary>
        private static string GetStateId(HistoryViewItem historyViewItem)
        {
            if (historyViewItem.MergeEntry is ScmHistoryEntry2)
            {
                ScmHistoryEntry2 entry2 = ((ScmHistoryEntry2)historyViewItem.MergeEntry);
                return entry2.AfterStateId;
            }
            return null;
        }
        #endregion

        #region Equals

        /// <summary>
        /// Subclass instances also match when their wrappers agree. If either side shows all of the
        /// repository, the workspace id is ignored but both flags must agree, so a repository-wide
        /// input never equals a contextual one. Otherwise component, file, repository and workspace
        /// ids must all match, with null counting as equal to null.
        /// </summary>
        public override bool Equals(object obj)
        {
            IHistoryInput input = obj as IHistoryInput;
            if (input == null)
            {
                return false;
            }
            if (input is ChangeSetsFromFile)
            {
                ChangeSetsFromFile fileInput = (ChangeSetsFromFile)input;
                FileItemWrapper wrap = this.Wrapper as FileItemWrapper;
                FileItemWrapper inputWrap = fileInput.Wrapper as FileItemWrapper;
                if (inputWrap == null || wrap == null)
                {
                    return false;
                }
                if (fileInput.ShowAllInRepository || ShowAllInRepository)
                {
                    return this.AreEqual(wrap.ComponentId, inputWrap.ComponentId) && this.AreEqual(wrap.FileItemId, inputWrap.FileItemId) && this.AreEqual(wrap.RepositoryURL, inputWrap.RepositoryURL) && fileInput.ShowAllInRepository == this.ShowAllInRepository;
                }
                return this.AreEqual(wrap.ComponentId, inputWrap.ComponentId) && this.AreEqual(wrap.FileItemId, inputWrap.FileItemId) && this.AreEqual(wrap.RepositoryURL, inputWrap.RepositoryURL) && this.AreEqual(wrap.WorkspaceId, inputWrap.WorkspaceId);
            }
            return false;
        }

        /// <summary>
        /// Looser than Equals: only component, file item and repository are compared, so the same
        /// file seen in another workspace, or repository-wide, counts as the same input.
        /// </summary>
        public override bool IsEqual(IHistoryInput input)
        {
            if (input == null)
            {
                return false;
            }
            if (input is ChangeSetsFromFile)
            {
                ChangeSetsFromFile fileInput = (ChangeSetsFromFile)input;
                FileItemWrapper wrap = this.Wrapper as FileItemWrapper;
                FileItemWrapper inputWrap = fileInput.Wrapper as FileItemWrapper;
                if (inputWrap == null || wrap == null)
                {
                    return false;
                }
                return this.AreEqual(wrap.ComponentId, inputWrap.ComponentId) && this.AreEqual(wrap.FileItemId, inputWrap.FileItemId) && this.AreEqual(wrap.RepositoryURL, inputWrap.RepositoryURL);
            }
            return false;
        }

        /// <summary>
        /// A null-tolerant ordinal comparison. Two nulls are equal, a null and any string are not,
        /// and otherwise String.Equals decides, with case counting.
        /// </summary>
        private bool AreEqual(String str1, String str2)
        {
            if (str1 == null && str2 == null)
            {
                return true;
            }

            return str1 != null && (str1.Equals(str2));
        }
        #endregion
    }
}
