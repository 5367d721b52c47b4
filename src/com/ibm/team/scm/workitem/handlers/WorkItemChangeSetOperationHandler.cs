/*
 * Handles the work-item commands offered on change sets and work items: associate, remove, open
 * and quick edit. CreateOperation picks a path by the command and runs any confirmation or
 * selection dialogs. It then builds an operation that adds links, removes links or resolves work
 * item URIs; quick edit instead opens editor dialogs directly and builds none. When an operation
 * finishes, RunCompleted opens the resolved work items in the editor or, for associate and remove,
 * raises a change-set refresh event. Every path shares the repository URL taken at construction
 * from the first change set or work item, and the history helpers raise an add-to-history event
 * for each work item they touch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.workitem.commands;
using com.ibm.team.scm.workitem.operations;
using com.ibm.team.scm.workitem.util;
using com.ibm.team.repository.client; 
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;
using com.ibm.team.workitem.ui.wrappers;
using com.ibm.team.workitem.ui.explorer.attributes;
using com.ibm.team.workitem.ui.events;
using com.ibm.team.workitem.ui.dialogs.workitemselection;
using com.ibm.team.workitem.ui.utils;
using com.ibm.team.workitem.ui.projectareaselection;
using com.ibm.team.workitem.ui.dialogs.lightweightworkitemeditor;
using com.ibm.team.process.common;

namespace com.ibm.team.scm.workitem.handlers
{
    /// <summary>
    /// One instance serves one command over one selection: change sets for associate, remove and
    /// quick edit, or work items for the open commands, depending on which public constructor built
    /// it.
    /// </summary>
    public class WorkItemChangeSetOperationHandler : OperationCommandHandler
    {
        /// <summary>
        /// Set only through the change-set constructors; it stays null when the handler is built
        /// from work items, and ChangeSetIDLst then yields an empty list.
        /// </summary>
        readonly private List<ChangeSetData> changeSetDataList;
        /// <summary>
        /// Set only by the work-item constructor and read only by the open commands in
        /// CreateOperation.
        /// </summary>
        readonly private List<WorkItemData> workItemDataList;
        /// <summary>
        /// Taken from the first entry of whichever list was passed, and null when that list is null
        /// or empty; repository lookups, history entries and the refresh event all use this one
        /// URL.
        /// </summary>
        readonly private String repositoryURL;
        /// <summary>
        /// True means remove and quick edit show a checked list to pick items. False means remove
        /// asks one yes/no question and quick edit takes every linked item; the work-item
        /// constructor never sets it, so it keeps the default false there.
        /// </summary>
        readonly private Boolean showRemoveWISelDialog;

        /// <summary>
        /// Shared setup for the change-set constructor; it is private, so callers must supply the
        /// view context that decides showRemoveWISelDialog.
        /// </summary>
        private WorkItemChangeSetOperationHandler(DependencyObject parent, List<ChangeSetData> changeSetDataList, ICommand command)
            : base(parent, command)
        {
            this.changeSetDataList = changeSetDataList;
            if (changeSetDataList != null && changeSetDataList.Count > 0)
            {
                // Only the first change set's URL is read, and it is used for the whole selection.
                this.repositoryURL = changeSetDataList[0].RepositoryURL;
            }
        }

        public WorkItemChangeSetOperationHandler(DependencyObject parent, List<ChangeSetData> changeSetDataList, ICommand command, WrapperViewContext viewHint)
            : this(parent, changeSetDataList, command)
        {
            // In the pending change sets accept view, removal skips the per-item selection dialog
            // and asks a single yes/no question instead. Quick edit also opens every linked item
            // without a selection dialog there, because GetWorkItems receives the same flag.
            if (viewHint == WrapperViewContext.ScmPendingChangeSetsAcceptView)
            {
                this.showRemoveWISelDialog = false;
            }
            else {
                this.showRemoveWISelDialog = true;
            }
        }

        /// <summary>
        /// Built for the open commands: changeSetDataList stays null and showRemoveWISelDialog
        /// keeps its default of false.
        /// </summary>
        public WorkItemChangeSetOperationHandler(DependencyObject parent, List<WorkItemData> workItemDataList, ICommand command, WrapperViewContext viewContext)
            : base(parent, command)
        {
            this.workItemDataList = workItemDataList;
            if (workItemDataList != null && workItemDataList.Count > 0)
            {
                this.repositoryURL = workItemDataList[0].RepositoryURL;
            }
        }

        /// <summary>
        /// Dialog and error titles follow the command; a command not listed here gives an empty
        /// title.
        /// </summary>
        public override string ActionTitle
        {
            get
            {
                if (Command == ScmWorkItemCommands.AssociateWorkItem)
                {
                    return FilesystemUIResourceUtil.AssociateWorkItems;
                }
                else if (Command == ScmWorkItemCommands.RemoveWorkItem)
                {
                    return FilesystemUIResourceUtil.RemoveWorkItems;
                }
                else if (Command == ScmWorkItemCommands.OpenWorkItems || Command == ScmWorkItemCommands.OpenWorkItem)
                {
                    return WorkItemUIResourceUtil.OpenWorkItems;
                }
                else if (Command == ScmWorkItemCommands.QuickEditWorkItem)
                {
                    return WorkItemUIResourceUtil.QuickEditWorkItem_Menu;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Uses the same command dispatch as ActionTitle; open and quick edit share the generic
        /// failure message.
        /// </summary>
        protected override string ErrorMessage
        {
            get
            {
                if (Command == ScmWorkItemCommands.AssociateWorkItem)
                {
                    return ScmWorkItemUtil.ErrorAssociateWorkItem;
                }
                else if (Command == ScmWorkItemCommands.RemoveWorkItem)
                {
                    return ScmWorkItemUtil.ErrorRemoveWorkItem;
                }
                else if (Command == ScmWorkItemCommands.OpenWorkItems || Command == ScmWorkItemCommands.OpenWorkItem || Command == ScmWorkItemCommands.QuickEditWorkItem)
                {
                    return FilesystemUIResourceUtil.OperationFailedMessage;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns null whenever there is nothing to run: open commands with no work items, a
        /// cancelled or empty selection, a declined confirmation, or change sets without work
        /// items. Quick edit always returns null, because it opens its editors here instead.
        /// </summary>
        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            if (Command == ScmWorkItemCommands.OpenWorkItem || Command == ScmWorkItemCommands.OpenWorkItems)
            {
                if (workItemDataList != null && workItemDataList.Count > 0)
                {
                    // History is updated before the URIs are resolved, so the items enter history
                    // even if opening them fails later in RunCompleted.
                    AddWorkItemsToHistory(workItemDataList);
                    return new CreateWorkItemURIOperation(workItemDataList);
                }
            }
            else
            {
                if (Command == ScmWorkItemCommands.AssociateWorkItem)
                {
                    List<WorkItemSummary> workItemsSummary = null;

                    // The selection dialog works against the repository of the first change set.
                    ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repositoryURL);
                    WorkItemSelectionDialog dlg = new WorkItemSelectionDialog(ParentControl, repo, true, true);
                    WPFUtil.ShowModalDialog(dlg);
                    // DialogResult is a nullable bool, so only an explicit OK counts; closing the
                    // dialog leaves workItemsSummary null.
                    if (dlg.DialogResult == true)
                    {
                        workItemsSummary = dlg.GetResults();
                    }

                    // An OK with nothing chosen also falls through to return null.
                    if (workItemsSummary != null && workItemsSummary.Count > 0)
                    {
                        /* add associated previous work items */
                        ScmWorkItemUtil.AddWorkItemsToHistory(this.ParentControl, workItemsSummary, repositoryURL);

                        /* build the operation */
                        return new AddWorkItemsOperation(changeSetDataList, workItemsSummary);
                    }

                }
                else if (Command == ScmWorkItemCommands.RemoveWorkItem)
                {
                    // Stops with an info message when no selected change set carries work items.
                    if (ConfirmWorkItems(changeSetDataList, ScmWorkItemCommands.RemoveWorkItem.Name))
                    {
                        if (showRemoveWISelDialog)
                        {
                            List<String> workItemIDsStrMgr;
                            if (GetWorkItemsToRemove(changeSetDataList, out workItemIDsStrMgr))
                            {
                                // Only the IDs ticked in the dialog are passed on; for located
                                // items these are locations rather than item IDs.
                                return new RemoveWorkItemsOperation(changeSetDataList, workItemIDsStrMgr);
                            }
                        }
                        else
                        {
                            if (ConfirmRemoveOnce())
                            {
                                // No IDs are passed on this path, unlike the checklist path above.
                                return new RemoveWorkItemsOperation(changeSetDataList);
                            }
                        }
                    }
                }
                else if (Command == ScmWorkItemCommands.QuickEditWorkItem)
                {
                    ProjectAreaWorkingCopy paWorkingCopy = null;
                    // Quick edit works inline and reaches the final return null instead of
                    // building an operation.
                    ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repositoryURL);
                    try
                    {
                        // Quick edit goes through the same no-work-items check as remove, with its
                        // own message title.
                        if (ConfirmWorkItems(changeSetDataList, ScmWorkItemCommands.QuickEditWorkItem.Name))
                        {
                            // With showRemoveWISelDialog false this is every distinct linked item;
                            // otherwise it is the ticked items, or null if the dialog was
                            // cancelled.
                            List<String> workitems = GetWorkItems(changeSetDataList, showRemoveWISelDialog);
                            List<ProjectAreaWorkingCopy> listOfPAWorkingCopy = ProjectAreaPicker.GetAllConnectedProjectAreas(repo, false);
                            if (listOfPAWorkingCopy != null && listOfPAWorkingCopy.Count > 0)
                            {
                                // Every editor gets the first connected project area; if there is
                                // none, no editor opens, but the history below is still updated.
                                paWorkingCopy = listOfPAWorkingCopy[0];
                            }
                            if (workitems != null && workitems.Count > 0)
                            {
                                foreach (string workItemID in workitems)
                                {
                                    if (paWorkingCopy != null)
                                    {
                                        LightweightWorkItemEditorContext quickEditContext = new LightweightWorkItemEditorContext(workItemID, paWorkingCopy);
                                        LightweightWorkItemEditorDialog quickEditdialog = new LightweightWorkItemEditorDialog(ParentControl, quickEditContext);
                                        quickEditdialog.Show();
                                    }
                                }
                                //update history list
                                AddWorkItemsToHistory(changeSetDataList, workitems);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Failures are only traced as a warning, so the user sees no error dialog
                        // and the method still returns null.
                        RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Error responding to QuickEditWorkItem CreateOperation" + e.Message);
                    }
                }
            }
            return null;

        }
        /*helps to fill history with associated old work items */
        private void AddWorkItemsToHistory(List<WorkItemData> workItemList)
        {
            // Raises one add-to-history event for each work item that has an item ID. The
            // repository comes from the handler's URL or, failing that, from connecting with an
            // item's own URL, and once found it is reused for the remaining items.
            ITeamRepository repo = null;
            if (repositoryURL != null)
            {
                repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repositoryURL);
            }

            if (workItemList != null && workItemList.Count > 0)
            {
                foreach (WorkItemData workItem in workItemList)
                {
                    // Each item has its own try, so a failure skips only that item and the loop
                    // goes on.
                    try
                    {
                        if (workItem.WorkItemItemId != null)
                        {
                            // Labels have the form "<id>: <summary>"; for example, "42: Fix build"
                            // gives summary " Fix build", keeping the leading space, and wiId 42.
                            string summary = GetSummaryfromLabel(workItem.Summary);
                            string Id = workItem.WorkItemItemId;
                            // Text before the colon that is not numeric makes int.Parse throw; the
                            // per-item catch logs it at Error level.
                            int wiId = GetIdfromLabel(workItem.Summary);
                            if (repo == null)
                            {
                                //repo is not connected, connect and open.
                                repo = RepositoryConnectionUtils.ValidateRepositoryConnection(ParentControl, workItem.RepositoryURL);
                            }

                            if (repo != null)
                            {
                                WorkItemHistoryWrapper wiWrapper = new WorkItemHistoryWrapper(workItem.RepositoryURL, Id, summary, wiId, repo);
                                WorkItemEventMediator.DefaultInstance.RaiseOnAddtoWorkItemHistoryEvent(wiWrapper, new EventArgs());
                            }
                        }

                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "Error responding to AddWorkItemsToHistory" + e.Message);
                    }
                }
            }
        }

        /*helps to fill history with associated work items */
        private void AddWorkItemsToHistory(List<ChangeSetData> changeSetDataList, List<string> workItemList)
        {
            // Follows the same flow as the other overload, but walks the links of each change set
            // and records only those whose WorkItemItemId appears in workItemList.
            ITeamRepository repo = null;
            if(repositoryURL != null)
            {
                repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repositoryURL);
            }
            if (changeSetDataList != null && changeSetDataList.Count > 0)
            {
                foreach (ChangeSetData cs in changeSetDataList)
                {
                    try
                    {
                        if (cs.WorkItems.Count > 0)
                        {
                            foreach (WorkItemDataInChangeset wi in cs.WorkItems)
                            {
                                if (workItemList.Contains(wi.WorkItemItemId))
                                {
                                    string summary = GetSummaryfromLabel(wi.Summary);
                                    int wiId = GetIdfromLabel(wi.Summary);
                                    if (repo == null)
                                    {
                                        //repo is not connected, connect and open.
                                        repo = RepositoryConnectionUtils.ValidateRepositoryConnection(ParentControl, cs.RepositoryURL);
                                    }

                                    if (repo != null)
                                    {
                                        // The history entry takes the change set's own repository
                                        // URL, not the handler's.
                                        WorkItemHistoryWrapper wiWrapper = new WorkItemHistoryWrapper(cs.RepositoryURL, wi.WorkItemItemId, summary, wiId, repo);
                                        WorkItemEventMediator.DefaultInstance.RaiseOnAddtoWorkItemHistoryEvent(wiWrapper, new EventArgs());
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "Error responding to AddWorkItemsToHistory" + e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// get work items 
        /// </summary>
        /// <param name="changeSetDataList"></param>
        /// <param name="workitemsToRemove"></param>
        /// <returns></returns>
        static private Boolean GetWorkItemsToRemove(ICollection<ChangeSetData> changeSetDataList, out List<string> workitemsToRemove)
        {
            // The out list is always assigned and stays empty unless the user ticks something. The
            // method returns true only when the dialog ends with OK and at least one item is
            // ticked.
            workitemsToRemove = new List<string>();
            if (changeSetDataList != null && changeSetDataList.Count > 0)
            {
                // Create a hash table, keyed on location, so that each work item appears once 
                Hashtable htWorkitems = new Hashtable();
                foreach (ChangeSetData cs in changeSetDataList)
                {
                    if (cs.WorkItems.Count > 0)
                    {
                        foreach (WorkItemDataInChangeset wi in cs.WorkItems)
                        {
                            // Items with a location are keyed and identified by that location, and
                            // others by their item ID. The first occurrence of a key wins, so an
                            // item linked to several change sets is offered once.
                            if (string.IsNullOrEmpty(wi.Location))
                            {
                                if (!htWorkitems.ContainsKey(wi.WorkItemItemId))
                                {
                                    htWorkitems[wi.WorkItemItemId] = new WorkitemInfo(wi.WorkItemItemId, wi.Summary);
                                }
                            }
                            else
                            {
                                if (!htWorkitems.ContainsKey(wi.Location))
                                {
                                    // Summaries of located items are converted from HTML and
                                    // entity-decoded before they appear in the list.
                                    htWorkitems[wi.Location] = new WorkitemInfo(wi.Location, HttpUtility.HtmlDecode(HtmlToStringConverter.Convert(wi.Summary)));
                                }
                            }
                        }
                    }
                }
                // Hashtable values come out in no defined order, so the dialog's order need not
                // follow the change-set order.
                WorkitemInfo[] workItems = new WorkitemInfo[htWorkitems.Values.Count];
                htWorkitems.Values.CopyTo(workItems, 0);

                // The owner is null, so the dialog is not parented to ParentControl.
                CheckedListSelectionDialog dlg = new CheckedListSelectionDialog(null, ScmWorkItemUtil.RemoveWorkItems, ScmWorkItemUtil.SelectWorkitems, workItems);
                WPFUtil.ShowModalDialog(dlg);

                // process the results
                if (dlg.DialogResult == true)
                {
                    // populate the workitemsToRemove list
                    object[] selectedItems = dlg.GetSelectedItems();
                    if (selectedItems != null)
                    {
                        for (int i = 0; i < selectedItems.Length; ++i)
                        {
                            // Only WorkitemInfo entries are kept, and the value collected is their
                            // ID, which is the location for located items.
                            if (selectedItems[i] is WorkitemInfo)
                                workitemsToRemove.Add(((WorkitemInfo)selectedItems[i]).ID);
                        }
                    }

                    if (workitemsToRemove.Count > 0)
                        return true;
                }
            }
            return false;		// if we get to this point we abort the remove workitem operation
        }

        /// <summary>
        /// Gets workitems from change sets to pass it to quick edit 
        /// </summary>
        /// <param name="changeSetDataList"></param>
        /// <returns>When checlbox on important dialog message is selected this return workitems list that needs to be opened in quickEdit
        ///In the case the checkbox is deselected, this same call will also get called to open workitems in quickEdit, 
        ///In that case inside this method Hashmap will have distrinct workitems to be passed to quickedit 
        ///</returns>
        static private List<String> GetWorkItems(ICollection<ChangeSetData> changeSetDataList, Boolean isShowDlgOptionOn)
        {
            // Returns the distinct item keys for quick edit, using the location when set and the
            // item ID otherwise. It returns all of them in first-seen order when isShowDlgOptionOn
            // is false, and only the ticked ones otherwise. Null or empty input and a cancelled
            // dialog give null; OK with nothing ticked gives an empty list.
            List<string> workItemIDsStrMgr = new List<string>();
            WorkitemInfo workItemInfo = null;
            if (changeSetDataList != null && changeSetDataList.Count > 0)
            {
                // Create a hash table, keyed on location, so that each work item appears once.
                // This is done because same workitem can be associated with different changesets, 
                //then need to identfy distrinct workitems 
                Hashtable htWorkitems = new Hashtable();
                foreach (ChangeSetData cs in changeSetDataList)
                {
                    if (cs.WorkItems.Count > 0)
                    {
                        foreach (WorkItemDataInChangeset wi in cs.WorkItems)
                        {
                            if (string.IsNullOrEmpty(wi.Location))
                            {
                                if (!htWorkitems.ContainsKey(wi.WorkItemItemId))
                                {
                                    // Example: change set 1 links A (no location) and B (location
                                    // L), and change set 2 links A again; the table gets keys A
                                    // and L, and the list is [A, L].
                                    workItemInfo = new WorkitemInfo(wi.WorkItemItemId, wi.Summary);
                                    htWorkitems[wi.WorkItemItemId] = workItemInfo;
                                    workItemIDsStrMgr.Add(workItemInfo.ID);
                                }
                            }
                            else
                            {
                                if (!htWorkitems.ContainsKey(wi.Location))
                                {
                                    // Unlike GetWorkItemsToRemove, the summary here is passed
                                    // through without HTML conversion.
                                    workItemInfo = new WorkitemInfo(wi.Location, wi.Summary);
                                    htWorkitems[wi.Location] = workItemInfo;
                                    workItemIDsStrMgr.Add(workItemInfo.ID);
                                }
                            }
                        }
                    }
                }
                //above for loop is for fetching workitems ( Hash map will have distinct items)
                WorkitemInfo[] workItems = new WorkitemInfo[htWorkitems.Values.Count];
                htWorkitems.Values.CopyTo(workItems, 0);
                // The list was filled alongside the table, so it already holds each key once, in
                // first-seen order.
                if (!isShowDlgOptionOn)
                {
                    return workItemIDsStrMgr;//add all the work items to  quickeditlist 
                }
                // Cleared so that the result holds only what the dialog returns.
                workItemIDsStrMgr.Clear();
                CheckedListSelectionDialog dlg = new CheckedListSelectionDialog(null, WorkItemUIResourceUtil.QuickEditWorkItem_Menu, WorkItemUIResourceUtil.SelectWorkItems, workItems);
                WPFUtil.ShowModalDialog(dlg);

                if (dlg.DialogResult == true)
                {
                    // populate the selected work items list
                    object[] selectedItems = dlg.GetSelectedItems();
                    if (selectedItems != null)
                    {
                        for (int i = 0; i < selectedItems.Length; ++i)
                        {
                            if (selectedItems[i] is WorkitemInfo)
                                workItemIDsStrMgr.Add(((WorkitemInfo)selectedItems[i]).ID);
                        }
                    }

                    return workItemIDsStrMgr;
                }
            }
            return null;
        }

        /// <summary>
        /// Helper function to  confirm change sets that have workitems
        /// </summary>
        /// <param name="changeSetList"></param>
        /// <param name="commandName"></param>
        /// <returns></returns>
        private Boolean ConfirmWorkItems(List<ChangeSetData> changeSetList, string commandName)
        {
            // Returns true if any change set has work items. Otherwise it shows an info message
            // for remove or quick edit and returns false; other command names get no message.
            Boolean workitemsAvailable = false;
            foreach (ChangeSetData cs in changeSetList)
            {
                if (cs.HasWorkItems)
                    workitemsAvailable = true;
            }

            if (!workitemsAvailable)
            {
                if (commandName == ScmWorkItemCommands.RemoveWorkItem.Name)
                {
                    MessageDialog.Info(FilesystemUIResourceUtil.RemoveWorkItems, FilesystemUIResourceUtil.NoWorkItemsInChangeSets);
                }
                else if (commandName == ScmWorkItemCommands.QuickEditWorkItem.Name)
                {
                    MessageDialog.Info(WorkItemUIResourceUtil.QuickEditWorkItem_Menu, FilesystemUIResourceUtil.NoWorkItemsInChangeSets);
                }

                return false;		// abort operation
            }
            else
                return true;
        }

        /// <summary>
        /// Helper function to confirm removal once
        /// </summary>
        /// <returns></returns>
        private bool ConfirmRemoveOnce()
        {
            // No is the default button, so only an explicit Yes approves the removal.
            MessageBoxResult result = MessageDialog.YesNo(this.ActionTitle,
    FilesystemUIResourceUtil.RemoveWorkItemsWarning, MessageBoxResult.No);

            if (result == MessageBoxResult.Yes)
                return true;

            return false;
        }

        /// <summary>
        /// helper fucntion to decide whther to raise refresh events
        /// </summary>
        /// <returns></returns>
        private bool ShouldRaiseRefreshEvent()
        {
            //only raise workitem events from Associate and Remove command
            if (Command == ScmWorkItemCommands.AssociateWorkItem ||
                Command == ScmWorkItemCommands.RemoveWorkItem)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// raises event to get updated changesets/workitems
        /// </summary>
        private void RaiseRefreshEvent()
        {
            // raise events to display updated changes and continue on
            if (ShouldRaiseRefreshEvent())
            {
                // The refresh names every change set in the selection, not only those whose links
                // changed.
                ScmEventMediator.DefaultInstance.OnChangeSetsRefreshed(Command,
                    repositoryURL, ChangeSetIDLst());
            }
        }

        /// <summary>
        /// helper function 
        /// </summary>
        /// <returns></returns>
        private List<string> ChangeSetIDLst()
        {
            // The list is empty when the handler was built from work items.
            List<string> ids = new List<string>();
            if (changeSetDataList != null)
            {
                foreach (ChangeSetData cs in changeSetDataList)
                    ids.Add(cs.ChangeSetItemID);
            }

            return ids;
        }

        /// <summary>
        /// Cancellation and errors go straight to the base class. On success, URI results are
        /// opened in the default editor and other operations trigger a refresh. An exception from
        /// either step is reported through ExceptionHandler with a message chosen by the command.
        /// </summary>
        protected override void RunCompleted(AbstractOperation operation, bool result, bool cancelled, Exception error)
        {
            if (cancelled || error != null)
            {
                base.RunCompleted(operation, result, cancelled, error);
                return;
            }

            try
            {
                // Without a repository URL, the exception thrown below is caught here and reported
                // with the generic failure message.
                if (operation is CreateWorkItemURIOperation)
                {
                    /* open workitems in repositoryURl */
                    if (!string.IsNullOrEmpty(repositoryURL))
                    {
                        // The numeric IDs come from the finished CreateWorkItemURIOperation; a
                        // null list opens nothing and raises no error.
                        List<int> WorkItemIdList = (operation as CreateWorkItemURIOperation).WorkItemIdList;
                        /* open the workitem */
                        ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repositoryURL);
                        if (WorkItemIdList != null)
                        {
                            /* open the workitem */
                            com.ibm.team.workitem.ui.WorkItemClientUIEnvironment.CurrentWorkItemEditorHelper.OpenWorkItemsInDefaultEditor(ParentControl, WorkItemIdList, repo);
                        }
                    }
                    else
                    {
                        // problem opening Workitem editor 
                        throw new Exception(WorkItemUIResourceUtil.OpenWorkItems);
                    }
                }
                else
                {
                    // Reached for associate and remove operations; RaiseRefreshEvent checks the
                    // command again before raising anything.
                    RaiseRefreshEvent();
                }
            }
            catch (Exception e)
            {
                // The open commands and any other command end with the same generic message.
                if (Command == ScmWorkItemCommands.AssociateWorkItem)
                {
                    ExceptionHandler.Handle(ParentControl, ActionTitle, ScmWorkItemUtil.ErrorAssociateWorkItem, e);
                }
                else if (Command == ScmWorkItemCommands.RemoveWorkItem)
                {
                    ExceptionHandler.Handle(ParentControl, ActionTitle, ScmWorkItemUtil.ErrorRemoveWorkItem, e);
                }
                else if (Command == ScmWorkItemCommands.OpenWorkItem || Command == ScmWorkItemCommands.OpenWorkItems
                    )
                {
                    ExceptionHandler.Handle(ParentControl, ActionTitle, FilesystemUIResourceUtil.OperationFailedMessage, e);
                }
                else
                {
                    ExceptionHandler.Handle(ParentControl, ActionTitle, FilesystemUIResourceUtil.OperationFailedMessage, e);
                }
            }
        }

        /*helper function to remove workitem label */
        private string GetSummaryfromLabel(string label)
        {
            // Returns the text after the first colon, including the leading space: "12: a:b" gives
            // " a:b". A label with no colon, or a null or empty label, is returned unchanged.
            if (!string.IsNullOrEmpty(label))
            {
                if (label.Contains(":"))
                {
                    int s = label.IndexOf(":") + 1;
                    int length = label.Length - s;
                    string summary = label.Substring(s, length);
                    return summary;
                }
            }
            return label;
        }

        /* helper function to get WI id from workItem label */
        private int GetIdfromLabel(string label)
        {
            // Parses the text before the first colon, so "12: x" gives 12. No colon, or a null or
            // empty label, gives 0; a non-numeric prefix throws FormatException to the caller.
            if (!string.IsNullOrEmpty(label))
            {
                if (label.Contains(":"))
                {
                    string s = label.Substring(0, label.IndexOf(":"));
                    return int.Parse(s);
                }
            }
            return 0;
        }
    }
}
