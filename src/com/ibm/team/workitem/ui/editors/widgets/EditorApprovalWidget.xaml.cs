/*
 * Edits the approvals of a work item in a WPF list and turns those edits into save commands.
 * SetWidgetDataContext loads the project area's approval types and states and the signed-in
 * contributor. SetWidgetCurrentValue then fills ApprovalViewDataList with one header row per
 * approval, each followed by its approver rows. The button and double-click handlers open modal
 * dialogs, replace rows and record each change in a pending-change map; the map is chosen by
 * whether the approval was created in this session or already existed. UpdateSaveDataInEditorTab
 * later walks those maps in a fixed order and hands the editor tab one JSON command per recorded
 * entry, but only while IsModified is set.
 */
namespace com.ibm.team.workitem.ui.editors.widgets
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using com.ibm.team.foundation.json;
    using com.ibm.team.foundation.ui;
    using com.ibm.team.foundation.ui.labels;
    using com.ibm.team.foundation.ui.wpf;
    using com.ibm.team.process.common;
    using com.ibm.team.process.ui.dialogs;
    using com.ibm.team.repository.client;
    using com.ibm.team.RTC.NET.diagnostic;
    using com.ibm.team.workitem.ui.dialogs.approvalinputdialog;
    using com.ibm.team.workitem.ui.dialogs.approverstatedialog;
    using com.ibm.team.workitem.ui.editors.data;
    using com.ibm.team.workitem.ui.editors.presentation;
    using com.ibm.team.workitem.ui.editors.tabcontrols;
    using com.ibm.team.workitem.ui.resources;

    public partial class EditorApprovalWidget : UserControl, IWorkItemEditorWidget
    {
        /// <summary>
        /// Created once in SetWidgetCurrentValue and kept here, so the same delegate instance is
        /// the one attached to ApprovalViewDataList.CollectionChanged.
        /// </summary>
        private NotifyCollectionChangedEventHandler approvalListChangeHandler;
        /// <summary>
        /// Item id of the signed-in contributor, set by SetWidgetDataContext. It stays null until
        /// then, or when nobody is logged in; IsCurrentUser then returns false for every approver,
        /// and state editing stays disabled.
        /// </summary>
        private string currentContributorId;
        /// <summary>
        /// Flat rows bound to ApprovalListView: each ApprovalHeader row is followed by the User
        /// rows that share its ApprovalId. Edited rows are replaced by new instances rather than
        /// changed, so the Replace notification reaches ApprovalsDataListCollectionChanged.
        /// </summary>
        private ObservableCollection<ApprovalViewFields> ApprovalViewDataList = new ObservableCollection<ApprovalViewFields>();
        /// <summary>
        /// Types offered in the new and edit dialogs, copied from approvalTypeMap in its key
        /// enumeration order.
        /// </summary>
        private List<ApprovalType> approvalTypeList;
        /// <summary>
        /// States offered by the approver state dialog, copied from approvalStateMap in its key
        /// enumeration order.
        /// </summary>
        private List<ApprovalState> approvalStateList;
        /// <summary>
        /// State lookup by state id. It resolves an approver's current state for the dialog and
        /// supplies the pending state for new rows, so it must be loaded before any of those
        /// handlers run.
        /// </summary>
        private Dictionary<string, ApprovalState> approvalStateMap;
        /// <summary>
        /// Type lookup by type id. AddApprovarHeaderInViewList and UpdateApprovalHeaderInViewList
        /// index it with the dialog's "type" value, which throws KeyNotFoundException for an id the
        /// map lacks.
        /// </summary>
        private Dictionary<string, ApprovalType> approvalTypeMap;
        /// <summary>
        /// Pending creations keyed by the time-derived id from CreateUniqueId; each value holds the
        /// type, name and dueDate params for createApproval. The other methods check membership
        /// here to tell an approval made in this session from one loaded from the work item.
        /// </summary>
        private Dictionary<int, Dictionary<string, string>> createdApprovalsMap;//new map to add while creating a new approval
        /// <summary>
        /// Approvers, as user and state params, that are nested inside the createApproval command
        /// of the approval with the same key.
        /// </summary>
        private Dictionary<int, List<Dictionary<string, string>>> approversInCreatedApprovalsMap;//new map to add here for new approver for a new approval
        /// <summary>
        /// Edits to approvals loaded from the work item. Each entry in a list becomes its own
        /// updateApproval command, in the order the entries were added.
        /// </summary>
        private Dictionary<int, List<Dictionary<string, string>>> updatedExistingApprovalsMap;//for existing approval which is modified
        /// <summary>
        /// Approvers added to an existing approval, or given a new state on one. Each entry becomes
        /// one updateApprover command.
        /// </summary>
        private Dictionary<int, List<Dictionary<string, string>>> addedApproverExistingApprovalmap; //for existing approval added a new approver
        /// <summary>
        /// Approvers taken off an existing approval. Each entry holds only the user and becomes one
        /// removeApprover command.
        /// </summary>
        private Dictionary<int, List<Dictionary<string, string>>> deletedApproverExistingApprovalmap;//for existing approval removed the approver
        /// <summary>
        /// Ids of existing approvals removed in this session; each one becomes a removeApproval
        /// command, sent after all other commands.
        /// </summary>
        private List<int> deletedApprovalsList;//for existing approvals which is removed
        /// <summary>
        /// Approver ids already listed under each approval, used by AddApproverButtonClick to skip
        /// contributors who are already approvers.
        /// </summary>
        private Dictionary<int, List<string>> approvalApproverMap;
        /// <summary>
        /// Type picked in the last confirmed new or edit dialog; it seeds the next new-approval
        /// dialog.
        /// </summary>
        private ApprovalType lastusedType = null;
        /// <summary>
        /// Label from the last confirmed new or edit dialog; it stays empty until one is confirmed
        /// and seeds the next new-approval dialog.
        /// </summary>
        private string lastUsedLabel = string.Empty;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public EditorApprovalWidget()
        {
            // Builds the XAML controls, then creates the collections. From here on the maps exist,
            // so ClearAllMaps in the setters never meets null.
            this.InitializeComponent();
            this.InitializeDatamembers();
        }

        /// <summary>
        /// The changed event for observable collection 
        /// </summary>
        /// <param name="sender">event source</param>
        /// <param name="e">change event arguments</param>
        private void ApprovalsDataListCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Refreshes the ListView after any add, remove, replace or clear on
            // ApprovalViewDataList, so replaced header and approver rows are redrawn.
            this.ApprovalListView.Items.Refresh();
        }

        /// <summary>
        /// Gets the WorkItemEditor tab which contains this widget.
        /// </summary>
        public IWorkItemEditorTab EditorTab
        {
            // Must be assigned before SetWidgetDataContext, because the editor data, repository
            // and project area are all reached through it.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the attribute identifier.
        /// </summary>
        public string AttributeIdentifier
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the widget unique identifier.
        /// </summary>
        public string WidgetIdentifier
        {
            get;
            set;
        }

        /// <summary>
        /// This property returns if the widget has been modified.
        /// </summary>
        public bool IsModified
        {
            // Set by every handler that records a change and cleared by UpdateSaveDataInEditorTab.
            // While it is false, that method sends nothing.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets whether the widget value has been set.
        /// </summary>
        public bool IsValueSet
        {
            // False from SetWidgetDataContext until SetWidgetCurrentValue has filled the rows from
            // the work item.
            get;
            set;
        }

        /// <summary>
        /// Gets WidgetLabel control.
        /// </summary>
        public TextBlock LabelContainer
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the control details attribute.
        /// </summary>
        public DetailsAttribute ControlAttribute
        {
            get;
            set;
        }

        /// <summary>
        /// Property Indicating if widget has valid value.
        /// </summary>
        public bool HasValidValue
        {
            get
            {
                // Always true, because no validation rule in this widget can fail.
                return true;
            }
        }

        /// <summary>
        /// Gets or sets Messageboard.
        /// </summary>
        public TextBlock MessageBoard
        {
            get;
            set;
        }

        /// <summary>
        /// Indicates whether label should be placed horizontally or vertically.
        /// </summary>
        /// <returns>if true, shows label horizantal</returns>
        public virtual bool IsLabelOrientationHorizontal()
        {
            // Returns false so the label is laid out vertically; derived classes can override
            // this.
            return false;
        }

        /// <summary>
        /// Indicates whether the widget displays an icon.
        /// </summary>
        /// <returns>always false</returns>
        public bool HasIconDisplay()
        {
            // This widget never shows an icon.
            return false;
        }

        /// <summary>
        /// Intialize the maps
        /// </summary>
        private void InitializeDatamembers()
        {
            // Creates every collection once. Later resets go through ClearAllMaps, which empties
            // these same instances instead of replacing them.
            this.createdApprovalsMap = new Dictionary<int, Dictionary<string, string>>();
            this.approversInCreatedApprovalsMap = new Dictionary<int, List<Dictionary<string, string>>>();
            this.updatedExistingApprovalsMap = new Dictionary<int, List<Dictionary<string, string>>>();
            this.addedApproverExistingApprovalmap = new Dictionary<int, List<Dictionary<string, string>>>();
            this.deletedApproverExistingApprovalmap = new Dictionary<int, List<Dictionary<string, string>>>();
            this.deletedApprovalsList = new List<int>();
            this.approvalStateList = new List<ApprovalState>();
            this.approvalTypeList = new List<ApprovalType>();
            this.approvalApproverMap = new Dictionary<int, List<string>>();
        }

        /// <summary>
        /// Get the current contributor Id
        /// </summary>
        /// <returns>contributor id</returns>
        private string GetCurrentUserId()
        {
            // Looks up the signed-in contributor for the repository of the edited work item, which
            // requires EditorTab to be set already.
            var loggedInUser = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(this.EditorTab.GetEditorData().Repository);
            // A missing contributor yields a null id, which IsCurrentUser treats as matching
            // nobody.
            return loggedInUser != null ? loggedInUser.ItemId : null;
        }

        /// <summary>
        /// Is current logged in user
        /// </summary>
        /// <param name="approverId">approver id</param>
        /// <returns>yes for current user</returns>
        private bool IsCurrentUser(string approverId)
        {
            // Ordinal comparison of item ids in which both ids must be non-empty, so an approver
            // row without a user id never counts as the current user.
            return !string.IsNullOrEmpty(approverId) && !string.IsNullOrEmpty(this.currentContributorId) && approverId.Equals(this.currentContributorId);
        }

        /// <summary>
        /// ListviewItem selection changed
        /// </summary>
        /// <param name="sender">event source</param>
        /// <param name="e">event args</param>
        private void ApprovalListViewSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var item = this.ApprovalListView.SelectedItem as ApprovalViewFields;

            // With nothing selected, all four buttons are disabled.
            if (item == null)
            {
                this.Button_AddApprover.IsEnabled = false;
                this.Button_EditApproval.IsEnabled = false;
                this.Button_EditState.IsEnabled = false;
                this.Button_Remove.IsEnabled = false;
            }
            else if (item.FieldType.Equals(ApprovalViewType.ApprovalHeader))
            {
                // A header row can get approvers, be edited or be removed, but it has no state of
                // its own to edit.
                this.Button_AddApprover.IsEnabled = true;
                this.Button_EditApproval.IsEnabled = true;
                this.Button_EditState.IsEnabled = false;
                this.Button_Remove.IsEnabled = true;
            }
            else
            {
                // An approver row can always be removed. Its state can be edited only when its
                // UserId equals currentContributorId, meaning it is the signed-in contributor's
                // own row.
                this.Button_AddApprover.IsEnabled = false;
                this.Button_EditApproval.IsEnabled = false;
                this.Button_EditState.IsEnabled = this.IsCurrentUser(item.UserId);
                this.Button_Remove.IsEnabled = true;
            }
        }

        /// <summary>
        /// mouse double click
        /// </summary>
        /// <param name="sender">event source</param>
        /// <param name="e">event args</param>
        private void ApprovalListViewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Reacts only to double-clicks on the signed-in contributor's own approver row, and
            // then does the same work as EditStateButtonClick.
            if (sender is ListView)
            {
                var item = this.ApprovalListView.SelectedItem as ApprovalViewFields;

                if (item != null && item.FieldType.Equals(ApprovalViewType.User) && this.IsCurrentUser(item.UserId))
                {
                    try
                    {
                        var existingState = item.State;
                        // approvalStateMap is indexed with the row's current state id to preselect
                        // that state. A state id the map lacks throws and lands in the catch
                        // below.
                        var approverStateDialog = new ApproverEditStateDialog(item.DisplayName, this.approvalStateList, this.approvalStateMap[existingState.StateId]);
                        WPFUtil.ShowModalDialog(approverStateDialog);

                        // Continues only when the dialog result is true; false, or null when the
                        // dialog was closed, leaves everything unchanged.
                        if (!approverStateDialog.DialogResult.GetValueOrDefault() || !approverStateDialog.DialogResult.HasValue)
                        {
                            return;
                        }

                        // The page is marked dirty as soon as the dialog is confirmed, before
                        // checking whether a state was returned.
                        EditorTab.SetPageDirty(e);
                        var result = approverStateDialog.GetResults();

                        // A confirmed dialog without a chosen state ends here, with the page dirty
                        // but no change recorded.
                        if (result == null)
                        {
                            return;
                        }

                        // Records the new state in the pending-change maps before the row is
                        // swapped, so the save step and the view agree.
                        this.UpdateStateDatainModifiedList(item, result);

                        // Builds a new row instead of changing the old one, so the collection
                        // raises a Replace notification and the list redraws.
                        var newitem = new ApprovalViewFields(ApprovalViewType.User, item.Type, item.DisplayName, result, item.ApprovalId, item.UserId);

                        // The selected row is still in ApprovalViewDataList, and the new row takes
                        // its exact position under the same header.
                        int index = this.ApprovalViewDataList.IndexOf(item);
                        this.ApprovalViewDataList[index] = newitem;
                        this.IsModified = true;
                    }
                    catch (Exception exception)
                    {
                        // Failures from the dialog or the map lookups go to ExceptionHandler with
                        // the editing-approval title and message instead of propagating.
                        ExceptionHandler.HandleException(
                            this, WorkItemUILibraryResources.ERROR_TITLE, WorkItemUILibraryResources.ApprovalsTab_Error_EditingApproval, exception);
                    }
                }
            }
        }

        /// <summary>
        /// listview item context menu opening
        /// </summary>
        /// <param name="sender">event source</param>
        /// <param name="e">context menu args</param>
        private void ApprovalListViewContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // Marking the event handled keeps the context menu from opening on the list.
            e.Handled = true;
        }

        /// <summary>
        /// Sets the widget data context and loads the approval types and states.
        /// </summary>
        /// <param name="context">not used</param>
        public virtual void SetWidgetDataContext(object context)
        {
            // Resets the widget for a newly bound work item: flags, contributor id, type and state
            // lookups, pending changes and rows are rebuilt or cleared.
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "EditorApprovalWidget : Entering - SetWidgetDataContext ");
            this.IsModified = false;
            this.IsValueSet = false;
            // Must be read here, before any selection can occur, because IsCurrentUser compares
            // against this value.
            this.currentContributorId = this.GetCurrentUserId();
            this.approvalTypeList.Clear();
            this.approvalStateList.Clear();
            this.ClearAllMaps();

            // Binds to the same collection instance every time; the collection is cleared below
            // rather than replaced, so the binding stays valid.
            this.ApprovalListView.DataContext = this.ApprovalViewDataList;

            // Loads the types of the editor's project area. A null or empty result leaves
            // approvalTypeList empty, and the new and edit handlers then return without opening a
            // dialog.
            this.approvalTypeMap = WorkItemEditorPresentation.DefaultInstance.GetApprovalTypesInformation(this.EditorTab.GetEditorData().ProjectArea, true);

            if (this.approvalTypeMap != null && this.approvalTypeMap.Count > 0)
            {
                var typeKeys = this.approvalTypeMap.Keys;

                foreach (string key in typeKeys)
                {
                    this.approvalTypeList.Add(this.approvalTypeMap[key]);
                }
            }

            // Loads the states of the same project area; the list built below feeds the state
            // dialog, while the map resolves state ids.
            this.approvalStateMap = WorkItemEditorPresentation.DefaultInstance.GetApprovalStateInformation(this.EditorTab.GetEditorData().ProjectArea, true);

            if (this.approvalStateMap != null)
            {
                var stateKeys = this.approvalStateMap.Keys;

                if (stateKeys != null)
                {
                    foreach (string key in stateKeys)
                    {
                        this.approvalStateList.Add(this.approvalStateMap[key]);
                    }
                }
            }

            // Rows are cleared last; SetWidgetCurrentValue refills them from the work item.
            this.ApprovalViewDataList.Clear();
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "EditorApprovalWidget : Exiting - SetWidgetDataContext ");
        }

        /// <summary>
        /// Sets the initial widget state.
        /// </summary>
        /// <param name="context">User object context.</param>
        public virtual void SetWidgetCurrentValue(object context)
        {
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "EditorApprovalWidget : Entering - SetWidgetCurrentValue ");
            // Rebuilds the rows from the work item's saved approvals and drops all pending
            // changes, so edits not yet passed to UpdateSaveDataInEditorTab are discarded.
            var approvalList = this.EditorTab.GetEditorData().GetWorkItemApprovalsList();
            this.ClearAllMaps();
            this.ApprovalViewDataList.Clear();

            foreach (var approval in approvalList)
            {
                // One header row per approval carries its cumulative state and due date. One User
                // row per approver follows it directly, keeping the header-then-approvers order
                // the other methods rely on.
                var viewItem = new ApprovalViewFields(ApprovalViewType.ApprovalHeader, approval.ApprovalType, approval.Name, approval.CumulativeState, approval.DueDate, approval.Id);
                this.ApprovalViewDataList.Add(viewItem);

                if (approval.Approvals != null)
                {
                    foreach (var app in approval.Approvals)
                    {
                        var userItem = new ApprovalViewFields(ApprovalViewType.User, approval.ApprovalType, app.ApproverName, app.State, approval.Id, app.ApproverItemId);
                        this.ApprovalViewDataList.Add(userItem);
                        // Remembers each saved approver so the add-approver dialog can skip them.
                        this.AddApproverApprovalsmap(approval.Id, app.ApproverItemId);
                    }
                }
            }

            // The delegate is created only on the first call and reused from the field afterwards.
            if (this.approvalListChangeHandler == null)
            {
                this.approvalListChangeHandler = new NotifyCollectionChangedEventHandler(this.ApprovalsDataListCollectionChanged);
            }

            // The subscription is made only after the initial rows are added.
            this.ApprovalViewDataList.CollectionChanged += this.approvalListChangeHandler;
            this.IsValueSet = true;
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "EditorApprovalWidget : Exiting - SetWidgetCurrentValue ");
        }

        /// <summary>
        /// Updates the widget's data which is modified.
        /// </summary>
        /// <param name="context">context object</param>
        public void SetWidgetModifiedValue(object context)
        {
        }

        /// <summary>
        /// Updates the modified data in Editor Tab.
        /// </summary>
        public virtual void UpdateSaveDataInEditorTab()
        {
            // Sends one UpdateSaveApprovalData call per pending entry, in a fixed order:
            // creations, approval edits, approver adds or state changes, approver removals, and
            // finally approval removals.
            if (this.IsModified)
            {
                try
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "EditorApprovalWidget: Entering - UpdateSaveDataInEditorTab ");

                    //New approvals - Create Approval MAP
                    if (this.createdApprovalsMap.Count > 0)
                    {
                        // Each new approval becomes {"cmd":"createApproval","param":{...}}. Its
                        // param holds the stored type, name and dueDate entries, plus an
                        // "approvers" array of user and state objects when approvers are recorded.
                        // The local time-derived key itself is not sent.
                        Dictionary<int, Dictionary<string, string>>.KeyCollection keys = this.createdApprovalsMap.Keys;

                        foreach (var key in keys)
                        {
                            JSONObject approvalFullMap = new JSONObject();
                            JSONObject param = new JSONObject();

                            approvalFullMap.Put("cmd", ApprovalSaveCommands.createApproval.ToString());
                            Dictionary<string, string> valMap = this.createdApprovalsMap[key];
                            var valKeys = valMap.Keys;

                            // Copies every stored param unchanged; dueDate is already milliseconds
                            // since 1970, as produced by ConvertDateToApprovedValue.
                            foreach (var k in valKeys)
                            {
                                param.Put(k, valMap[k]);
                            }

                            // Approvers are nested only when the approval has an entry in
                            // approversInCreatedApprovalsMap. An entry whose list is empty still
                            // sends an empty array.
                            if (this.approversInCreatedApprovalsMap.ContainsKey(key))
                            {
                                List<Dictionary<string, string>> approverDictList = this.approversInCreatedApprovalsMap[key];
                                JSONArray approverList = new JSONArray();

                                foreach (var listItem in approverDictList)
                                {
                                    JSONObject approverParams = new JSONObject();
                                    var approverKeys = listItem.Keys;

                                    foreach (var approverKey in approverKeys)
                                    {
                                        approverParams.Put(approverKey, listItem[approverKey]);
                                    }

                                    approverList.Add(approverParams);
                                }

                                param.Put("approvers", approverList);
                            }

                            approvalFullMap.Put("param", param);
                            // One call per new approval, so the editor tab receives a separate
                            // command string for each one.
                            EditorTab.UpdateSaveApprovalData(approvalFullMap.ToString(false));
                        }
                    }

                    // Existing approvals carry their real id at the top level, and each recorded
                    // edit is sent separately. For example, two edits of approval 12 give two
                    // updateApproval commands with id 12.
                    if (this.updatedExistingApprovalsMap.Count > 0)
                    {
                        Dictionary<int, List<Dictionary<string, string>>>.KeyCollection updatedKeys = this.updatedExistingApprovalsMap.Keys;

                        foreach (var key in updatedKeys)
                        {
                            List<Dictionary<string, string>> updatedMapList = this.updatedExistingApprovalsMap[key];

                            foreach (var listItem in updatedMapList)
                            {
                                JSONObject fullupdatedMap = new JSONObject();
                                JSONObject updatedParam = new JSONObject();
                                fullupdatedMap.Put("id", key);
                                fullupdatedMap.Put("cmd", ApprovalSaveCommands.updateApproval.ToString());
                                Dictionary<string, string> updatedValMap = listItem;
                                var updatedValKeys = updatedValMap.Keys;

                                foreach (var k in updatedValKeys)
                                {
                                    updatedParam.Put(k, updatedValMap[k]);
                                }

                                fullupdatedMap.Put("param", updatedParam);
                                EditorTab.UpdateSaveApprovalData(fullupdatedMap.ToString(false));
                            }
                        }
                    }

                    // Added approvers and state changes of existing approvers both go out as
                    // updateApprover, with the user and, when present, the state.
                    if (this.addedApproverExistingApprovalmap.Count > 0)
                    {
                        Dictionary<int, List<Dictionary<string, string>>>.KeyCollection addApproverKeys = this.addedApproverExistingApprovalmap.Keys;

                        foreach (var key in addApproverKeys)
                        {
                            List<Dictionary<string, string>> updatedAddApproverList = this.addedApproverExistingApprovalmap[key];

                            foreach (var listItem in updatedAddApproverList)
                            {
                                JSONObject fullAddedApproverMap = new JSONObject();
                                JSONObject addApproverParam = new JSONObject();
                                fullAddedApproverMap.Put("id", key);
                                fullAddedApproverMap.Put("cmd", ApprovalSaveCommands.updateApprover.ToString());
                                Dictionary<string, string> addApproverValMap = listItem;
                                var addApproverValKeys = addApproverValMap.Keys;

                                foreach (var k in addApproverValKeys)
                                {
                                    addApproverParam.Put(k, addApproverValMap[k]);
                                }

                                fullAddedApproverMap.Put("param", addApproverParam);
                                EditorTab.UpdateSaveApprovalData(fullAddedApproverMap.ToString(false));
                            }
                        }
                    }

                    // Removed approvers go out as removeApprover commands carrying only the user.
                    if (this.deletedApproverExistingApprovalmap.Count > 0)
                    {
                        Dictionary<int, List<Dictionary<string, string>>>.KeyCollection deletedApproverKeys = this.deletedApproverExistingApprovalmap.Keys;

                        foreach (var key in deletedApproverKeys)
                        {
                            List<Dictionary<string, string>> deletedUpdatedApproverList = this.deletedApproverExistingApprovalmap[key];

                            foreach (var listItem in deletedUpdatedApproverList)
                            {
                                JSONObject fullDeletedApproverMap = new JSONObject();
                                JSONObject deleteApproverParam = new JSONObject();
                                fullDeletedApproverMap.Put("id", key);
                                fullDeletedApproverMap.Put("cmd", ApprovalSaveCommands.removeApprover.ToString());
                                Dictionary<string, string> deleteApproverValMap = listItem;
                                var deleteApproverValKeys = deleteApproverValMap.Keys;

                                foreach (var k in deleteApproverValKeys)
                                {
                                    deleteApproverParam.Put(k, deleteApproverValMap[k]);
                                }

                                fullDeletedApproverMap.Put("param", deleteApproverParam);
                                EditorTab.UpdateSaveApprovalData(fullDeletedApproverMap.ToString(false));
                            }
                        }
                    }

                    // Removed approvals go out last, with an empty param object.
                    if (this.deletedApprovalsList.Count > 0)
                    {
                        foreach (int id in this.deletedApprovalsList)
                        {
                            JSONObject approvalFullMap = new JSONObject();
                            JSONObject param = new JSONObject();

                            approvalFullMap.Put("id", id);
                            approvalFullMap.Put("cmd", ApprovalSaveCommands.removeApproval.ToString());
                            approvalFullMap.Put("param", param);
                            EditorTab.UpdateSaveApprovalData(approvalFullMap.ToString(false));
                        }
                    }

                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "EditorApprovalWidget: Exiting - UpdateSaveDataInEditorTab ");
                }
                catch (Exception ex)
                {
                    // A failure partway through is only traced. Commands already handed to the
                    // editor tab stay handed over, and IsModified is still cleared below.
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, ex.Message);
                }

                // The pending maps are not cleared here; SetWidgetCurrentValue and
                // SetWidgetDataContext clear them.
                this.IsModified = false;
            }
        }

        /// <summary>
        /// Clean up.
        /// </summary>
        public void CleanUp()
        {
        }

        /// <summary>
        /// New button clicked to add new approval
        /// </summary>
        /// <param name="sender">event source</param>
        /// <param name="e">event args </param>
        private void NewApprovalButtonClick(object sender, RoutedEventArgs e)
        {
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "EditorApprovalWidget: Entering - NewApprovalButton_Click ");

            // Without loaded types there is nothing to pick, so no dialog is shown.
            if (this.approvalTypeList == null || this.approvalTypeList.Count <= 0)
            {
                return;
            }

            try
            {
                // The dialog starts from the last used type and label, with an empty due date.
                var dialog = new ApprovalInputDialog(WorkItemUILibraryResources.Editor_ApprovalTab_NewApproval, this.approvalTypeList, this.lastusedType, this.lastUsedLabel, string.Empty, true);
                WPFUtil.ShowModalDialog(dialog);

                // Only a true dialog result counts; cancelling or closing gives false or null.
                if (dialog.DialogResult.GetValueOrDefault() && dialog.DialogResult.HasValue)
                {
                    var map = dialog.GetResult();

                    // An empty result map adds nothing and leaves IsModified as it was.
                    if (map.Count > 0)
                    {
                        // The header row and the pending creation share the id made in
                        // AddApprovarHeaderInViewList. That id later ties approvers, edits and
                        // removals to this creation.
                        var approvalId = this.AddApprovarHeaderInViewList(map);
                        this.lastusedType = dialog.SelectedType;
                        this.lastUsedLabel = dialog.SelectedName;
                        this.AddToCreatedApprovalParamsMap(approvalId, map);
                        this.IsModified = true;
                        this.EditorTab.SetPageDirty(e);
                    }
                }
            }
            catch (Exception exception)
            {
                ExceptionHandler.HandleException(
                    this, WorkItemUILibraryResources.ERROR_TITLE, WorkItemUILibraryResources.ApprovalsTab_Error_CreatingApproval, exception);
            }

            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "EditorApprovalWidget: Exiting - NewApprovalButton_Click ");
        }

        /// <summary>
        /// Converts a date string to milliseconds since 1970-01-01 (UTC).
        /// </summary>
        /// <param name="dateString">date as text</param>
        /// <returns>milliseconds as text, "0" if the date cannot be parsed</returns>
        private static string ConvertDateToApprovedValue(string dateString)
        {
            DateTime parsedDate;

            // Empty or unparsable text yields "0". Callers still store "0" as a dueDate value,
            // because it is non-empty.
            if (!string.IsNullOrEmpty(dateString) && DateTime.TryParse(dateString, out parsedDate))
            {
                var epochStart = new DateTime(1970, 1, 1, 0, 0, 0, 0);
                // Rebuilds the date without milliseconds and with unspecified kind, so
                // ToUniversalTime treats it as local time.
                var universalDate = new DateTime(parsedDate.Year, parsedDate.Month, parsedDate.Day, parsedDate.Hour, parsedDate.Minute, parsedDate.Second).ToUniversalTime();
                // Subtracting the epoch gives whole milliseconds. For example, with the local zone
                // set to UTC, "1970-01-02" gives 86400000.
                long milliseconds = (long)universalDate.Subtract(epochStart).TotalMilliseconds;
                return milliseconds.ToString();
            }

            return "0";
        }

        /// <summary>
        /// Creates the parameter map for an approver.
        /// </summary>
        /// <param name="userId">approver item id</param>
        /// <param name="stateId">state id, left out when empty</param>
        /// <returns>params map</returns>
        private static Dictionary<string, string> CreateApprovalParamsMap(string userId, string stateId)
        {
            // The user entry is always present, even for a null id. The state is added only when
            // given, so passing null builds an entry with just the user.
            var approverMap = new Dictionary<string, string>() { { "user", userId } };

            if (!string.IsNullOrEmpty(stateId))
            {
                approverMap.Add("state", stateId);
            }

            return approverMap;
        }

        /// <summary>
        /// Creates the parameter map for an approval.
        /// </summary>
        /// <param name="typeId">approval type id</param>
        /// <param name="approvalName">approval name</param>
        /// <param name="dueDate">due date</param>
        /// <returns>params map</returns>
        private static Dictionary<string, string> CreateApprovalParamsMap(string typeId, string approvalName, string dueDate)
        {
            // Only non-empty values are kept, so a partial edit produces a partial map; for
            // example, a name-only change gives just a "name" entry.
            var approvalMap = new Dictionary<string, string>();

            if (!string.IsNullOrEmpty(typeId))
            {
                approvalMap.Add("type", typeId);
            }

            if (!string.IsNullOrEmpty(approvalName))
            {
                approvalMap.Add("name", approvalName);
            }

            if (!string.IsNullOrEmpty(dueDate))
            {
                approvalMap.Add("dueDate", dueDate);
            }

            return approvalMap;
        }

        /// <summary>
        /// Creates an id for a new approval from the current time.
        /// </summary>
        /// <returns>approval id</returns>
        private static int CreateUniqueId()
        {
            // Builds the id from the day, hour, minute and second of local time. For example, the
            // 14th at 09:05:32 gives 14090532; the largest possible value, 31235959, fits in an
            // int.
            string timeStamp = DateTime.Now.ToString("ddHHmmss");
            return int.Parse(timeStamp);
        }

        /// <summary>
        /// Add to created approval map to sen to repos while save
        /// </summary>
        /// <param name="id">item id</param>
        /// <param name="map">params map</param>
        private void AddToCreatedApprovalParamsMap(int id, IDictionary<string, string> map)
        {
            // The dialog's due-date text is converted to milliseconds since 1970. Without a
            // dueDate key the value stays empty and is left out of the map.
            string dueDateForApproval = string.Empty;

            if (map.ContainsKey("dueDate"))
            {
                dueDateForApproval = EditorApprovalWidget.ConvertDateToApprovedValue(map["dueDate"]);
            }

            // The indexers require "type" and "name" keys in the input and throw
            // KeyNotFoundException otherwise.
            var approvalMap = EditorApprovalWidget.CreateApprovalParamsMap(map["type"], map["name"], dueDateForApproval);

            // An id already present keeps its earlier params. Callers that replace params remove
            // the entry first, as UpdateEditApprovalDatainCreatedApprovalsMap does.
            if (!this.createdApprovalsMap.ContainsKey(id))
            {
                this.createdApprovalsMap.Add(id, approvalMap);
            }
        }

        /// <summary>
        /// Add approval to list
        /// </summary>
        /// <param name="approvalId">approval id</param>
        /// <param name="inputMap">params to add</param>
        private void AddToUpdatedApprovalDataList(int approvalId, ICollection<KeyValuePair<string, string>> inputMap)
        {
            // A null or empty edit records nothing.
            if (inputMap == null || inputMap.Count <= 0)
            {
                return;
            }

            string type = null;
            string name = null;
            string dueDate = null;

            // Picks out only type, name and dueDate and ignores other keys. The due date is
            // converted to milliseconds, or "0" if it cannot be parsed, so an empty dueDate is
            // still sent as "0".
            foreach (var kvp in inputMap)
            {
                switch (kvp.Key)
                {
                    case "type":
                        type = kvp.Value;
                        break;

                    case "name":
                        name = kvp.Value;
                        break;

                    case "dueDate":
                        dueDate = EditorApprovalWidget.ConvertDateToApprovedValue(kvp.Value);
                        break;
                }
            }

            var map = EditorApprovalWidget.CreateApprovalParamsMap(type, name, dueDate);

            // Appends to the approval's list, so every edit is kept and sent in order. The
            // remove-and-add puts the same list instance back under its key.
            if (this.updatedExistingApprovalsMap.ContainsKey(approvalId))
            {
                var updatedList = this.updatedExistingApprovalsMap[approvalId];
                updatedList.Add(map);
                this.updatedExistingApprovalsMap.Remove(approvalId);
                this.updatedExistingApprovalsMap.Add(approvalId, updatedList);
            }
            else
            {
                var updatedList = new List<Dictionary<string, string>>() { map };
                this.updatedExistingApprovalsMap.Add(approvalId, updatedList);
            }
        }

        /// <summary>
        /// edit approval button clicked to edit the approval
        /// </summary>
        /// <param name="sender">event source</param>
        /// <param name="e">event args </param>
        private void EditApprovalButtonClick(object sender, RoutedEventArgs e)
        {
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "EditorApprovalWidget: Entering - EditApprovalButton_Click ");
            // Works on the selected row. The button is enabled only for header rows, whose type,
            // name and due date seed the dialog.
            var item = this.ApprovalListView.SelectedItem as ApprovalViewFields;

            if (item == null)
            {
                return;
            }

            if (this.approvalTypeList == null || this.approvalTypeList.Count <= 0)
            {
                return;
            }

            try
            {
                var dialog = new ApprovalInputDialog(WorkItemUILibraryResources.Editor_ApprovalTab_EditApproval, this.approvalTypeList, item.Type, item.DisplayName, item.DueDate, false);
                WPFUtil.ShowModalDialog(dialog);

                if (!dialog.DialogResult.GetValueOrDefault() || !dialog.DialogResult.HasValue)
                {
                    return;
                }

                // The page is marked dirty once the dialog is confirmed, even if the result map
                // turns out empty.
                EditorTab.SetPageDirty(e);
                var map = dialog.GetResult();

                if (map == null || map.Count == 0)
                {
                    return;
                }

                // An approval created in this session has its pending creation rewritten, so a
                // single createApproval carries the final values. An existing approval instead
                // gets one more updateApproval entry.
                if (this.createdApprovalsMap.ContainsKey(item.ApprovalId))
                {
                    // The row is built from the merged map, so fields the dialog left out keep
                    // their stored values.
                    var currentMap = this.UpdateEditApprovalDatainCreatedApprovalsMap(item.ApprovalId, map);
                    this.UpdateApprovalHeaderInViewList(item, currentMap);
                }
                else
                {
                    this.AddToUpdatedApprovalDataList(item.ApprovalId, map);
                    // The row is updated from the dialog map alone; keys it lacks fall back to the
                    // row's current values.
                    this.UpdateApprovalHeaderInViewList(item, map);
                }

                this.lastusedType = dialog.SelectedType;
                this.lastUsedLabel = dialog.SelectedName;
                this.IsModified = true;
            }
            catch (Exception exception)
            {
                ExceptionHandler.HandleException(
                    this, WorkItemUILibraryResources.ERROR_TITLE, WorkItemUILibraryResources.ApprovalsTab_Error_EditingApproval, exception);
            }

            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "EditorApprovalWidget: Exiting - EditApprovalButton_Click ");
        }

        /// <summary>
        /// Adds the item to listview and maps
        /// </summary>
        /// <param name="map">approval data map</param>
        /// <returns>approval id</returns>
        private int AddApprovarHeaderInViewList(IDictionary<string, string> map)
        {
            // The id is made first so the header row and the pending creation can share it.
            int approvalId = EditorApprovalWidget.CreateUniqueId();
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "EditorApprovalWidget: Entering - AddApprovarHeaderInViewList ");

            // Requires "type", "name" and "dueDate" keys in the dialog map and a type id known to
            // approvalTypeMap. A new approval always starts in the pending state, and its due date
            // is shown as the dialog's text.
            ApprovalViewFields item = new ApprovalViewFields(ApprovalViewType.ApprovalHeader, this.approvalTypeMap[map["type"]], map["name"], this.approvalStateMap["com.ibm.team.workitem.approvalState.pending"], map["dueDate"], approvalId);

            this.ApprovalViewDataList.Add(item);
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "EditorApprovalWidget: Exiting - AddApprovarHeaderInViewList ");
            return approvalId;
        }

        /// <summary>
        /// Update the modified item in list
        /// </summary>
        /// <param name="exixtingItem">item to change</param>
        /// <param name="map">new params</param>
        private void UpdateApprovalHeaderInViewList(ApprovalViewFields exixtingItem, IDictionary<string, string> map)
        {
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "EditorApprovalWidget: Entering - UpdateApprovalHeaderInViewList ");

            // Each field comes from the map when present and from the old row otherwise. The state
            // is always kept, because editing an approval does not touch its cumulative state.
            var approvalType = map.ContainsKey("type") ? this.approvalTypeMap[map["type"]] : exixtingItem.Type;
            var name = map.ContainsKey("name") ? map["name"] : exixtingItem.DisplayName;
            var dueDate = map.ContainsKey("dueDate") ? map["dueDate"] : exixtingItem.DueDate;

            ApprovalViewFields item = new ApprovalViewFields(ApprovalViewType.ApprovalHeader, approvalType, name, exixtingItem.State, dueDate, exixtingItem.ApprovalId);

            // -99 marks the row as absent, so a header no longer in the list is appended at the
            // end instead of replaced.
            var index = -99;

            if (this.ApprovalViewDataList.Contains(exixtingItem))
            {
                index = this.ApprovalViewDataList.IndexOf(exixtingItem);
            }

            if (index >= 0)
            {
                this.ApprovalViewDataList[index] = item;
            }
            else
            {
                this.ApprovalViewDataList.Add(item);
            }

            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "EditorApprovalWidget: Exiting - UpdateApprovalHeaderInViewList ");
        }

        /// <summary>
        /// Update the map for existing created approvals
        /// </summary>
        /// <param name="approvalId">approval id</param>
        /// <param name="map">map</param>
        /// <returns>final map</returns>
        private Dictionary<string, string> UpdateEditApprovalDatainCreatedApprovalsMap(int approvalId, IDictionary<string, string> map)
        {
            // The stored due date is in milliseconds, so it is first turned back into a date
            // label; the merge and the reconversion below then treat it like dialog text. A value
            // of 0 or less becomes null, and null converts back to "0", so a stored "0" stays "0"
            // unless the dialog supplies a date.
            Dictionary<string, string> existingDataMap = this.createdApprovalsMap[approvalId];

            if (existingDataMap.ContainsKey("dueDate"))
            {
                string dueDate = existingDataMap["dueDate"];
                long result;

                if (!string.IsNullOrEmpty(dueDate) && long.TryParse(dueDate, out result))
                {
                    dueDate = (result > 0) ? DateLabelProvider.GetDateLabelFromTimeStamp(result) : null;
                    existingDataMap["dueDate"] = dueDate;
                }
            }

            // Dialog values overwrite stored ones key by key, and stored keys the dialog lacks
            // survive.
            foreach (var kvp in map)
            {
                if (existingDataMap.ContainsKey(kvp.Key))
                {
                    existingDataMap.Remove(kvp.Key);
                }

                existingDataMap.Add(kvp.Key, kvp.Value);
            }

            // The entry is removed first because AddToCreatedApprovalParamsMap keeps any existing
            // entry. Re-adding converts the due date back to milliseconds and needs "type" and
            // "name" in the merged map.
            this.createdApprovalsMap.Remove(approvalId);
            this.AddToCreatedApprovalParamsMap(approvalId, existingDataMap);
            // The returned map still holds the due date as text and the type as an id, which is
            // the form UpdateApprovalHeaderInViewList expects.
            return existingDataMap;
        }

        /// <summary>
        /// Add button clicked for approver selection
        /// </summary>
        /// <param name="sender">event source</param>
        /// <param name="e">event Args</param>
        private void AddApproverButtonClick(object sender, RoutedEventArgs e)
        {
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "EditorApprovalWidget: Entering - AddApproverButton_Click ");

            var item = this.ApprovalListView.SelectedItem as ApprovalViewFields;

            if (item != null)
            {
                // Refers to the same list held in approvalApproverMap, so ids added during the
                // loop below also appear through it.
                List<string> exisitingApproverIds = null;

                if (this.approvalApproverMap.ContainsKey(item.ApprovalId))
                {
                    exisitingApproverIds = this.approvalApproverMap[item.ApprovalId];
                }

                // Ids accepted from this one dialog; it also filters out duplicates within the
                // selection.
                List<string> selectedMemberIdsList = new List<string>();

                try
                {
                    var dialog = new ContributorSelectionDialog(this, this.EditorTab.GetEditorData().Repository, true, WorkItemUILibraryResources.ContributorSelectionDialog_TITLE, WorkItemUILibraryResources.ContributorSelectionDialog_PANEL_SUMMARY, string.Empty);
                    WPFUtil.ShowModalDialog(dialog);

                    if (dialog.DialogResult.GetValueOrDefault() && dialog.DialogResult.HasValue)
                    {
                        var memberList = dialog.GetSelectedContributors();
                        List<ContributorWorkingCopy> selectedMemberList = new List<ContributorWorkingCopy>();
                        // Each contributor is kept at most once, and only if not already an
                        // approver. For example, with A already on the approval and a selection of
                        // A, B, B, only B is kept.
                        foreach (var member in memberList)
                        {
                            if (!selectedMemberIdsList.Contains(member.ItemId))
                            {
                                bool isMemberExistingApprover = false;

                                if (exisitingApproverIds != null)
                                {
                                    isMemberExistingApprover = exisitingApproverIds.Contains(member.ItemId);
                                }

                                if (!isMemberExistingApprover)
                                {
                                    selectedMemberIdsList.Add(member.ItemId);
                                    selectedMemberList.Add(member);
                                    // Recorded at once, so later clicks on this approval skip the
                                    // contributor.
                                    this.AddApproverApprovalsmap(item.ApprovalId, member.ItemId);
                                }
                            }
                        }

                        // When every pick was a duplicate, nothing changes and the page is not
                        // marked dirty.
                        if (selectedMemberIdsList.Count > 0)
                        {
                            // Pending changes are recorded before the rows are inserted.
                            this.UpdateApproverdatainModifiedList(item, selectedMemberIdsList);
                            this.UpdateApprovalViewList(item, selectedMemberList);
                            this.EditorTab.SetPageDirty(e);
                            this.IsModified = true;
                        }
                    }
                }
                catch (Exception exception)
                {
                    ExceptionHandler.HandleException(
                        this, WorkItemUILibraryResources.ERROR_TITLE, WorkItemUILibraryResources.ApprovalsTab_Error_EditingApproval, exception);
                }
            }

            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "EditorApprovalWidget: Exiting - AddApproverButton_Click ");
        }

        /// <summary>
        /// update the datamap
        /// </summary>
        /// <param name="selectedItem">list view item</param>
        /// <param name="approvarIdList">list of app ids</param>
        private void UpdateApproverdatainModifiedList(ApprovalViewFields selectedItem, List<string> approvarIdList)
        {
            var selectedId = selectedItem.ApprovalId;

            // Routes new approvers by the approval's origin. For an approval created this session
            // they join its nested approver list; for an existing one they become updateApprover
            // entries.
            if (this.createdApprovalsMap.ContainsKey(selectedId))
            {
                if (this.approversInCreatedApprovalsMap.ContainsKey(selectedId))
                {
                    // Each id is added in the pending state unless that user already has an entry.
                    foreach (var appid in approvarIdList)
                    {
                        var approversList = this.approversInCreatedApprovalsMap[selectedId];
                        var doesApproverExists = approversList.Exists(match => match["user"] == appid);

                        if (!doesApproverExists)
                        {
                            var approverMap = EditorApprovalWidget.CreateApprovalParamsMap(appid, "com.ibm.team.workitem.approvalState.pending");
                            approversList.Add(approverMap);
                            this.approversInCreatedApprovalsMap.Remove(selectedId);
                            this.approversInCreatedApprovalsMap.Add(selectedId, approversList);
                        }
                    }
                }
                else
                {
                    // These are the first approvers of this created approval, so all ids go in
                    // with the pending state.
                    List<Dictionary<string, string>> approvers = new List<Dictionary<string, string>>();

                    foreach (var appId in approvarIdList)
                    {
                        var approverMap = EditorApprovalWidget.CreateApprovalParamsMap(appId, "com.ibm.team.workitem.approvalState.pending");
                        approvers.Add(approverMap);
                    }

                    this.approversInCreatedApprovalsMap.Add(selectedId, approvers);
                }
            }
            else
            {
                // A contributor removed and then added again in the same session is taken out of
                // the pending removals, so no removeApprover is sent for them.
                if (this.deletedApproverExistingApprovalmap.ContainsKey(selectedId))
                {
                    var deletedApprovers = this.deletedApproverExistingApprovalmap[selectedId];

                    foreach (var appid in approvarIdList)
                    {
                        var doesApproverExists = deletedApprovers.Exists(match => match["user"] == appid);

                        if (doesApproverExists)
                        {
                            var approver = deletedApprovers.Find(match => match["user"] == appid);
                            deletedApprovers.Remove(approver);
                            this.deletedApproverExistingApprovalmap.Remove(selectedId);
                            this.deletedApproverExistingApprovalmap.Add(selectedId, deletedApprovers);
                        }
                    }
                }

                // When the approval already has pending adds, new ids are appended with only a
                // user entry and no state. Otherwise a new list is started with each id in the
                // pending state.
                if (this.addedApproverExistingApprovalmap.ContainsKey(selectedId))
                {
                    var addedApprovers = this.addedApproverExistingApprovalmap[selectedId];

                    foreach (var appid in approvarIdList)
                    {
                        var doesApproverExists = addedApprovers.Exists(match => match["user"] == appid);

                        if (!doesApproverExists)
                        {
                            var approver = EditorApprovalWidget.CreateApprovalParamsMap(appid, null);
                            addedApprovers.Add(approver);
                            this.addedApproverExistingApprovalmap.Remove(selectedId);
                            this.addedApproverExistingApprovalmap.Add(selectedId, addedApprovers);
                        }
                    }
                }
                else
                {
                    List<Dictionary<string, string>> approvers = new List<Dictionary<string, string>>();

                    foreach (var appid in approvarIdList)
                    {
                        var approver = EditorApprovalWidget.CreateApprovalParamsMap(appid, "com.ibm.team.workitem.approvalState.pending");
                        approvers.Add(approver);
                    }

                    this.addedApproverExistingApprovalmap.Add(selectedId, approvers);
                }
            }
        }

        /// <summary>
        /// Update the view list
        /// </summary>
        /// <param name="fields">items</param>
        /// <param name="contributors">contributors</param>
        private void UpdateApprovalViewList(ApprovalViewFields fields, IEnumerable<ContributorWorkingCopy> contributors)
        {
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "EditorApprovalWidget: Entering - UpdateApprovalViewList ");

            ApprovalViewFields approvalHeaderFields = null;

            // Finds the approval's header row; without one, no rows are inserted.
            foreach (var viewitem in this.ApprovalViewDataList)
            {
                if (viewitem.ApprovalId == fields.ApprovalId && viewitem.FieldType.Equals(ApprovalViewType.ApprovalHeader))
                {
                    approvalHeaderFields = viewitem;
                    break;
                }
            }

            if (approvalHeaderFields == null)
            {
                return;
            }

            var approvalIndex = this.ApprovalViewDataList.IndexOf(approvalHeaderFields);
            int index = approvalIndex;

            // New approver rows go right after the header, ahead of older approver rows, in
            // selection order. For example, a header at index 3 with two picks gets them at 4 and
            // 5, and older rows shift down.
            foreach (var contributor in contributors)
            {
                index++;
                // Each new row copies the header's type and starts in the pending state.
                ApprovalViewFields approverFields = new ApprovalViewFields(ApprovalViewType.User, approvalHeaderFields.Type, contributor.Name, this.approvalStateMap["com.ibm.team.workitem.approvalState.pending"], approvalHeaderFields.ApprovalId, contributor.ItemId);
                this.ApprovalViewDataList.Insert(index, approverFields);
            }

            // Assigning the header to its own slot raises a Replace notification, which refreshes
            // the list through ApprovalsDataListCollectionChanged.
            this.ApprovalViewDataList[approvalIndex] = approvalHeaderFields;
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "EditorApprovalWidget: Exiting - UpdateApprovalViewList ");
        }

        /// <summary>
        /// Edit the state of approver
        /// </summary>
        /// <param name="sender">event source</param>
        /// <param name="e">event args</param>
        private void EditStateButtonClick(object sender, RoutedEventArgs e)
        {
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "EditorApprovalWidget: Entering - EditStateButton_Click ");
            var item = this.ApprovalListView.SelectedItem as ApprovalViewFields;

            // Only approver rows have a state to edit; the button's enabled state further limits
            // this to the signed-in contributor's row.
            if (item == null || !item.FieldType.Equals(ApprovalViewType.User))
            {
                return;
            }

            try
            {
                // The index is taken before the dialog opens, so the replacement row lands in the
                // same slot.
                int index = this.ApprovalViewDataList.IndexOf(item);
                var existingState = item.State;
                var approverStateDialog = new ApproverEditStateDialog(item.DisplayName, this.approvalStateList, this.approvalStateMap[existingState.StateId]);
                WPFUtil.ShowModalDialog(approverStateDialog);

                if (!approverStateDialog.DialogResult.GetValueOrDefault() || !approverStateDialog.DialogResult.HasValue)
                {
                    return;
                }

                EditorTab.SetPageDirty(e);
                var result = approverStateDialog.GetResults();

                if (result == null)
                {
                    return;
                }

                this.IsModified = true;
                this.UpdateStateDatainModifiedList(item, result);
                var newitem = new ApprovalViewFields(ApprovalViewType.User, item.Type, item.DisplayName, result, item.ApprovalId, item.UserId);
                this.ApprovalViewDataList[index] = newitem;
            }
            catch (Exception exception)
            {
                ExceptionHandler.HandleException(
                    this, WorkItemUILibraryResources.ERROR_TITLE, WorkItemUILibraryResources.ApprovalsTab_Error_EditingApproval, exception);
            }

            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "EditorApprovalWidget: Exiting - EditStateButton_Click ");
        }

        /// <summary>
        /// update the state data map
        /// </summary>
        /// <param name="selectedItem">selected item</param>
        /// <param name="result">new state</param>
        private void UpdateStateDatainModifiedList(ApprovalViewFields selectedItem, ApprovalState result)
        {
            // The new entry carries the user and the chosen state id.
            var updatedMap = EditorApprovalWidget.CreateApprovalParamsMap(selectedItem.UserId, result.StateId);

            // For an approval created this session, the approver's nested entry is replaced by the
            // new one, which moves it to the end of the list. An approver with no entry there is
            // left unchanged. When no list exists yet, one is started with this entry.
            if (this.createdApprovalsMap.ContainsKey(selectedItem.ApprovalId))
            {
                if (this.approversInCreatedApprovalsMap.ContainsKey(selectedItem.ApprovalId))
                {
                    var approversList = this.approversInCreatedApprovalsMap[selectedItem.ApprovalId];
                    var doesApproverExists = approversList.Exists(match => match["user"] == selectedItem.UserId);

                    if (doesApproverExists)
                    {
                        var approver = approversList.Find(match => match["user"] == selectedItem.UserId);
                        approversList.Remove(approver);
                        approversList.Add(updatedMap);
                        this.approversInCreatedApprovalsMap.Remove(selectedItem.ApprovalId);
                        this.approversInCreatedApprovalsMap.Add(selectedItem.ApprovalId, approversList);
                    }
                }
                else
                {
                    var approversList = new List<Dictionary<string, string>>() { updatedMap };
                    approversInCreatedApprovalsMap.Add(selectedItem.ApprovalId, approversList);
                }
            }
            else
            {
                // For an existing approval the change is queued as an updateApprover entry. Every
                // call appends, so each state change is sent in turn.
                this.AddApproverToExistingApprovalsmap(selectedItem.ApprovalId, updatedMap);
            }
        }

        /// <summary>
        /// Remove the item from list view and data map
        /// </summary>
        /// <param name="sender">event source</param>
        /// <param name="e">event args</param>
        private void RemoveButtonClick(object sender, RoutedEventArgs e)
        {
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "EditorApprovalWidget: Entering - RemoveButton_Click ");
            var item = this.ApprovalListView.SelectedItem as ApprovalViewFields;

            if (item == null)
            {
                return;
            }

            // Header and approver rows both carry the approval id, so it is read once for either
            // case.
            var approvalId = item.ApprovalId;

            try
            {
                // The page is marked dirty before anything is removed.
                this.EditorTab.SetPageDirty(e);

                if (item.FieldType.Equals(ApprovalViewType.ApprovalHeader))
                {
                    this.IsModified = true;
                    // Rows are collected first and removed afterwards, because removing from
                    // ApprovalViewDataList while enumerating it throws InvalidOperationException.
                    var toBeDeleteds = new List<ApprovalViewFields>();

                    // Matches every row with this approval id, so the header goes together with
                    // its approver rows.
                    foreach (var viewitem in this.ApprovalViewDataList)
                    {
                        if (viewitem.ApprovalId == item.ApprovalId)
                        {
                            toBeDeleteds.Add(viewitem);
                        }
                    }

                    foreach (var viewitem in toBeDeleteds)
                    {
                        this.ApprovalViewDataList.Remove(viewitem);
                    }

                    // A creation that was never saved is simply forgotten along with its nested
                    // approvers; no command is sent for it.
                    if (this.createdApprovalsMap.ContainsKey(approvalId))
                    {
                        this.createdApprovalsMap.Remove(approvalId);

                        if (this.approversInCreatedApprovalsMap.ContainsKey(approvalId))
                        {
                            this.approversInCreatedApprovalsMap.Remove(approvalId);
                        }
                    }
                    else
                    {
                        // An existing approval loses all its queued edits and approver changes and
                        // is queued for removeApproval instead.
                        if (this.updatedExistingApprovalsMap.ContainsKey(approvalId))
                        {
                            this.updatedExistingApprovalsMap.Remove(approvalId);
                        }

                        if (this.addedApproverExistingApprovalmap.ContainsKey(approvalId))
                        {
                            this.addedApproverExistingApprovalmap.Remove(approvalId);
                        }

                        if (this.deletedApproverExistingApprovalmap.ContainsKey(approvalId))
                        {
                            this.deletedApproverExistingApprovalmap.Remove(approvalId);
                        }

                        this.deletedApprovalsList.Add(approvalId);
                    }

                    // The approval's remembered approver ids are dropped with it.
                    if (this.approvalApproverMap.ContainsKey(approvalId))
                    {
                        this.approvalApproverMap.Remove(approvalId);
                    }
                }
                else
                {
                    this.IsModified = true;
                    string approverId = item.UserId;

                    // Only this one row leaves the list; the header and the other approvers stay.
                    this.ApprovalViewDataList.Remove(item);

                    // For a created approval the approver is dropped from the nested list, so
                    // createApproval simply omits them and nothing is queued for removal.
                    if (this.createdApprovalsMap.ContainsKey(approvalId))
                    {
                        if (this.approversInCreatedApprovalsMap.ContainsKey(approvalId))
                        {
                            var approverList = this.approversInCreatedApprovalsMap[approvalId];
                            var doesApproverExistInApproversList = approverList.Exists(match => match["user"] == approverId);

                            if (doesApproverExistInApproversList)
                            {
                                var approverMap = approverList.Find(match => match["user"] == approverId);
                                approverList.Remove(approverMap);
                                this.approversInCreatedApprovalsMap.Remove(approvalId);
                                this.approversInCreatedApprovalsMap.Add(approvalId, approverList);
                            }
                        }
                    }
                    else
                    {
                        // For an existing approval, if the user has an entry in the pending adds,
                        // the first such entry is removed and nothing more is queued. Otherwise a
                        // removeApprover entry is queued, unless that user already has one.
                        bool doesApproverExist = false;

                        if (this.addedApproverExistingApprovalmap.ContainsKey(approvalId))
                        {
                            var addedApproverList = this.addedApproverExistingApprovalmap[approvalId];
                            var doesApproverExistInAddedApproversList = addedApproverList.Exists(match => match["user"] == approverId);

                            if (doesApproverExistInAddedApproversList)
                            {
                                doesApproverExist = true;
                                var approverMap = addedApproverList.Find(match => match["user"] == approverId);
                                addedApproverList.Remove(approverMap);
                                this.addedApproverExistingApprovalmap.Remove(approvalId);
                                this.addedApproverExistingApprovalmap.Add(approvalId, addedApproverList);
                            }
                        }

                        if (!doesApproverExist)
                        {
                            // A removal entry carries only the user id, because the state is left
                            // out when null.
                            var approverMap = EditorApprovalWidget.CreateApprovalParamsMap(approverId, null);
                            if (deletedApproverExistingApprovalmap.ContainsKey(approvalId))
                            {
                                var deletedApproverList = this.deletedApproverExistingApprovalmap[approvalId];
                                var doesAddedApproverExistInDeletedList = deletedApproverList.Exists(match => match["user"] == approverId);

                                if (!doesAddedApproverExistInDeletedList)
                                {
                                    deletedApproverList.Add(approverMap);
                                    this.deletedApproverExistingApprovalmap.Remove(approvalId);
                                    this.deletedApproverExistingApprovalmap.Add(approvalId, deletedApproverList);
                                }
                            }
                            else
                            {
                                var deleteApproverList = new List<Dictionary<string, string>>() { approverMap };
                                deletedApproverExistingApprovalmap.Add(approvalId, deleteApproverList);
                            }
                        }
                    }

                    // Forgets the id, so the contributor can be picked again in the add-approver
                    // dialog.
                    if (this.approvalApproverMap.ContainsKey(approvalId))
                    {
                        var approverIds = this.approvalApproverMap[approvalId];

                        if (approverIds.Contains(approverId))
                        {
                            approverIds.Remove(approverId);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                ExceptionHandler.HandleException(
                    this, WorkItemUILibraryResources.ERROR_TITLE, WorkItemUILibraryResources.ApprovalsTab_Error_Remove, exception);
            }

            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "EditorApprovalWidget: Exiting - RemoveButton_Click ");
        }

        /// <summary>
        /// Add to existing map
        /// </summary>
        /// <param name="id">approval id</param>
        /// <param name="map">params</param>
        private void AddApproverToExistingApprovalsmap(int id, Dictionary<string, string> map)
        {
            List<Dictionary<string, string>> approversList;

            // Appends the entry to the approval's list, starting a list when none exists; every
            // call adds exactly one entry, and so one updateApprover command.
            if (this.addedApproverExistingApprovalmap.ContainsKey(id))
            {
                approversList = this.addedApproverExistingApprovalmap[id];
                approversList.Add(map);
                this.addedApproverExistingApprovalmap.Remove(id);
                this.addedApproverExistingApprovalmap.Add(id, approversList);
            }
            else
            {
                var approver = new List<Dictionary<string, string>>() { map };
                this.addedApproverExistingApprovalmap.Add(id, approver);
            }
        }

        /// <summary>
        /// To Add approvers while save
        /// </summary>
        /// <param name="id">approval id</param>
        /// <param name="approverId">approver item id</param>
        private void AddApproverApprovalsmap(int id, string approverId)
        {
            List<string> approversList;

            if (this.approvalApproverMap.ContainsKey(id))
            {
                approversList = this.approvalApproverMap[id];

                // Keeps each approver id at most once per approval.
                if (!approversList.Contains(approverId))
                {
                    approversList.Add(approverId);
                }

                this.approvalApproverMap.Remove(id);
                this.approvalApproverMap.Add(id, approversList);
            }
            else
            {
                // The first approver id seen for this approval starts its list.
                var approversIdList = new List<string>() { approverId };
                this.approvalApproverMap.Add(id, approversIdList);
            }
        }

        /// <summary>
        /// Clear all maps
        /// </summary>
        private void ClearAllMaps()
        {
            // Empties the instances made in InitializeDatamembers; approvalTypeList and
            // approvalStateList are cleared separately by SetWidgetDataContext.
            this.createdApprovalsMap.Clear();
            this.approversInCreatedApprovalsMap.Clear();
            this.updatedExistingApprovalsMap.Clear();
            this.addedApproverExistingApprovalmap.Clear();
            this.deletedApproverExistingApprovalmap.Clear();
            this.deletedApprovalsList.Clear();
            this.approvalApproverMap.Clear();
        }
    }
}
