/*
 * Shows a work item attribute whose value is a list of mixed items (categories, contributors,
 * iterations, project or team areas, work items) in a list box, and lets the user add or remove
 * entries. SetWidgetCurrentValue and SetWidgetModifiedValue rebuild the shared
 * ObservableCollection from a ListDTO, turning contributor and work item DTOs into UIItemDTO rows.
 * AddButton_Click asks for an item kind and sends it to a picker handler. Category and iteration
 * choices are fetched through an OperationRunner whose completion callback shows the picker. Each
 * row goes through AddToDataContext, which drops entries whose Id is already listed. Edits set
 * IsModified and, for removals with a selection and for every picker addition, mark the editor tab
 * dirty, so UpdateSaveDataInEditorTab can later write the Ids back as a JSON array.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;
using System.Linq;
using System.Web;
using com.ibm.team.foundation.json;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.client;
using com.ibm.team.process.common;
using com.ibm.team.process.ui.dialogs;
using com.ibm.team.process.ui.dialogs.processareapicker;
using com.ibm.team.vs.@internal.service.dto;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.workitem.ui.dialogs.iterationpicker;
using com.ibm.team.workitem.ui.dialogs.workitemselection;
using com.ibm.team.workitem.ui.explorer.attributes;
using com.ibm.team.workitem.ui.resources;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.workitem.ui.editors.tabcontrols;
using com.ibm.team.workitem.ui.editors.openworkitem;
using com.ibm.team.workitem.ui.editors.presentation;
using com.ibm.team.workitem.ui.dialogs.categorypicker;
using com.ibm.team.repository.common.util;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.RTC.NET.diagnostic;
using ListDTO = com.ibm.team.workitem.rest.dto.ListDTO;
using ContributorDTO = com.ibm.team.workitem.rest.dto.ContributorDTO;

namespace com.ibm.team.workitem.ui.editors.widgets
{
    /// <summary>
    /// Interaction logic for EditorListAttributeWidget.xaml
    /// </summary>
    public partial class EditorListAttributeWidget : UserControl, IWorkItemEditorWidget
    {
        /// <summary>
        /// Starts with an empty list and binds it to the list box, so each Add, Remove or Clear on
        /// widgetViewDataContext shows up in the UI without a separate refresh. Both buttons start
        /// enabled; SetWidgetDataContext may later disable them.
        /// </summary>
        public EditorListAttributeWidget()
        {
            InitializeComponent();
            widgetViewDataContext = new ObservableCollection<UIItemDTO>();
            WidgetListBox.DataContext = widgetViewDataContext;
            RemoveButton.IsEnabled = true;
            AddButton.IsEnabled = true;
            AddButton.Click += new RoutedEventHandler(AddButton_Click);
            RemoveButton.Click += new RoutedEventHandler(RemoveButton_Click);
        }

        /// <summary>
        /// Handle user clicking on the contributor button
        /// </summary>
        private void HandleContributors()
        {
            RTCTrace.Msg(TraceLevel.Verbose, "EditorListAttributeWidget : Entering HandleContributors");

            // The editor data supplies the repository for the dialog; without a tab or its data
            // the method returns before showing anything.
            if (EditorTab == null || EditorTab.GetEditorData() == null)
                return;

            OpenWorkItemEditorData editorData = this.EditorTab.GetEditorData();

            com.ibm.team.process.ui.dialogs.ContributorSelectionDialog dialog = new com.ibm.team.process.ui.dialogs.ContributorSelectionDialog(this, editorData.Repository, true,
                           WorkItemUILibraryResources.ContributorSelectionDialog_TITLE, WorkItemUILibraryResources.Editor_Subscribers_AddSubscriberComment, "");

            // The dialog is modal, so the selection below is read only after it has closed.
            WPFUtil.ShowModalDialog(dialog);

            try
            {
                // DialogResult is a nullable bool and GetValueOrDefault is true only when the user
                // confirmed, so a cancelled or closed dialog adds nothing.
                if (dialog.DialogResult.GetValueOrDefault() && dialog.DialogResult.HasValue)
                {
                    List<ContributorWorkingCopy> contributors = dialog.GetSelectedContributors();
                    if (contributors == null || contributors.Count <= 0)
                        return;

                    // Each selected contributor becomes one row tagged with item type
                    // "contributor" and Arguments "new". A contributor already listed by Id is
                    // skipped by AddToDataContext, yet IsModified and the dirty flag are still set
                    // for it.
                    foreach (ContributorWorkingCopy copy in contributors)
                    {
                        UIItemDTO contributor = new UIItemDTO()
                        {
                            Id = copy.ItemId,
                            Label = copy.Name,
                            Name = copy.UserId,
                            ItemType = "contributor",
                            Arguments = "new"
                        };

                        AddToDataContext(contributor);
                        this.IsModified = true;
                        this.EditorTab.SetPageDirty(new System.EventArgs());
                    }
                }
            }
            catch (Exception e)
            {
                // Failures while reading the selection are logged at error level and never reach
                // the click handler.
                RTCTrace.Msg(TraceLevel.Error, " Error in Adding new subscriber " + e.Message);
            }

            RTCTrace.Msg(TraceLevel.Verbose, "EditorListAttributeWidget : Exiting HandleContributors");
        }

        /// <summary>
        /// Starts the category flow: GetOperationValues fetches the categories of the given project
        /// area under a status viewer, then SetOperationValues receives the list and shows the
        /// picker. IsBlocking is false, so Run is not asked to wait for the fetch before returning
        /// to AddButton_Click.
        /// </summary>
        private void FetchandShowcategory(ProjectAreaWorkingCopy projectAreaWorkingCopy)
        {
            IProgressViewer monitor = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(this,
                    WorkItemUILibraryResources.RETRIEVING_WORK_ITEM);

            OperationRunner<ProjectAreaWorkingCopy, List<UIItemDTO>> runner =
                    new OperationRunner<ProjectAreaWorkingCopy, List<UIItemDTO>>(monitor);

            runner.IsBlocking = false;
            runner.Run(
                    new OperationRunner<ProjectAreaWorkingCopy, List<UIItemDTO>>.RunWithProgress(
                            GetOperationValues), projectAreaWorkingCopy,
                    new OperationRunner<ProjectAreaWorkingCopy, List<UIItemDTO>>.RunCompleted(
                            SetOperationValues));
        }

        private List<UIItemDTO> GetOperationValues(ProjectAreaWorkingCopy projectAreaWorkingCopy, IProgressMonitor monitor)
        {
            // The five progress units are split as two handed to the client call through a
            // SubProgressMonitor and three marked worked once it returns, so the bar ends at 5 of
            // 5.
            monitor = ProgressMonitorUtil.BeginWork(monitor,
                    WorkItemUILibraryResources.RETRIEVING_WORK_ITEM, 5);
            try
            {
                OpenWorkItemEditorData editorData = this.EditorTab.GetEditorData();

                IWorkItemClient wiClient = WorkItemClient.DefaultInstance;
                WorkItemCategoryDTO[] categories = wiClient.getWorkItemCategories(projectAreaWorkingCopy, new SubProgressMonitor(monitor, 2));

                monitor.Worked(3);
                List<UIItemDTO> itemList = new List<UIItemDTO>();
                // Each category becomes a row whose Label and Arguments are its name and whose Id
                // is its item id; a null or empty result gives an empty list, not null.
                if (categories != null && categories.Length > 0)
                {
                    foreach (WorkItemCategoryDTO dto in categories)
                    {
                        UIItemDTO item = new UIItemDTO();
                        item.Label = dto.Name;
                        item.Arguments = dto.Name;
                        item.Id = dto.ItemId;
                        itemList.Add(item);
                    }
                }
                return itemList;
            }
            finally
            {
                // Runs even when the client call throws, so the monitor is always closed; the
                // exception then reaches SetOperationValues as its error argument through the
                // runner.
                ProgressMonitorUtil.Done(monitor);
            }
        }

        /// <summary>
        /// Completion callback for FetchandShowcategory. A cancelled run returns quietly and a
        /// failed one only logs its message, so neither shows a dialog. Otherwise the fetched rows
        /// go to CategoryPickerDialog, and a confirmed choice is added and marks the widget
        /// modified and the tab dirty.
        /// </summary>
        private void SetOperationValues(ProjectAreaWorkingCopy projectAreaWorkingCopy,
                                        List<UIItemDTO> returnVal, bool isCanceled, Exception error)
        {

            if (isCanceled)
            {
                return;
            }

            if (error != null)
            {
                RTCTrace.Msg(TraceLevel.Warning, error.Message);
                return;
            }
            try
            {
                // The picker takes an array, so the list built by GetOperationValues is copied
                // into one here.
                UIItemDTO[] dto = returnVal.ToArray();
                CategoryPickerDialog dialog = new CategoryPickerDialog(this, dto);

                WPFUtil.ShowModalDialog(dialog);
                UIItemDTO selectedCategory = null;
                if (dialog.DialogResult.GetValueOrDefault() && dialog.DialogResult.HasValue)
                {
                    selectedCategory = dialog.SelectedCategory;
                }

                if (selectedCategory != null)
                {
                    // Replaces the category name that GetOperationValues stored in Arguments,
                    // matching the "new" tag used by every other add path.
                    selectedCategory.Arguments = "new";
                    AddToDataContext(selectedCategory);
                    this.IsModified = true;
                    this.EditorTab.SetPageDirty(new System.EventArgs());
                }

            }
            catch (Exception e)
            {
                // Errors from the dialog or the add are logged as warnings and not rethrown into
                // the runner.
                RTCTrace.Msg(TraceLevel.Warning, "EditorListAttributeWidget::SetOperationValues: errors " + e);
            }
        }

        /// <summary>
        /// Same non-blocking pattern as FetchandShowcategory, except that the worker returns the
        /// client's iteration rows directly as an array and SetIterationValues shows the iteration
        /// picker.
        /// </summary>
        private void RetrieveandShowIteration(ProjectAreaWorkingCopy projectAreaWorkingCopy)
        {
            IProgressViewer monitor = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(this,
                    WorkItemUILibraryResources.RETRIEVING_WORK_ITEM);

            OperationRunner<ProjectAreaWorkingCopy, UIItemDTO[]> runner =
                    new OperationRunner<ProjectAreaWorkingCopy, UIItemDTO[]>(monitor);

            runner.IsBlocking = false;
            runner.Run(
                    new OperationRunner<ProjectAreaWorkingCopy, UIItemDTO[]>.RunWithProgress(
                            GetIterationValues), projectAreaWorkingCopy,
                    new OperationRunner<ProjectAreaWorkingCopy, UIItemDTO[]>.RunCompleted(
                            SetIterationValues));
        }

        private UIItemDTO[] GetIterationValues(ProjectAreaWorkingCopy projectAreaWorkingCopy, IProgressMonitor monitor)
        {
            // Same split as the category fetch: two units go to the client call, three are marked
            // after it, five in all.
            monitor = ProgressMonitorUtil.BeginWork(monitor,
                    WorkItemUILibraryResources.WorkItem_FETCHING_WORKITEMS, 5);

            try
            {
                IWorkItemClient wiClient = WorkItemClient.DefaultInstance;
                UIItemDTO[] iterations = wiClient.getIterations(projectAreaWorkingCopy,
                        new SubProgressMonitor(monitor, 2));
                monitor.Worked(3);

                return iterations;
            }
            finally
            {
                ProgressMonitorUtil.Done(monitor);
            }
        }

        private void SetIterationValues(ProjectAreaWorkingCopy projectAreaWorkingCopy, UIItemDTO[] returnVal,
                                        bool isCanceled, Exception error)
        {           
            if (isCanceled)
            {
                return;
            }

            if (error != null)
            {
                RTCTrace.Msg(TraceLevel.Warning, error.Message);
                return;
            }

            try
            {
                // A null array from the client ends the flow without a dialog; an empty array
                // still opens the picker.
                if (returnVal == null)
                    return;                              

                IterationPickerDialog dialog = new IterationPickerDialog(this, returnVal);

                WPFUtil.ShowModalDialog(dialog);
                UIItemDTO selectedIteration = null;
                if (dialog.DialogResult.GetValueOrDefault() && dialog.DialogResult.HasValue)
                {
                    selectedIteration = dialog.SelectedIteration;
                }

                if (selectedIteration != null)
                {
                    // Tags the chosen iteration as "new" before it is listed, as the other add
                    // paths do.
                    selectedIteration.Arguments = "new";
                    AddToDataContext(selectedIteration);
                    this.IsModified = true;
                    this.EditorTab.SetPageDirty(new System.EventArgs()); 
                }

            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "EditorListAttributeWidget::SetIterationValues: errors " + e);
            }
        }

        #region IWorkItemEditorWidget
        /// <summary>
        /// This widget draws no icon next to its value.
        /// </summary>
        public bool HasIconDisplay()
        {
            return false;
        }
        /// <summary>
        /// Set the viewmode content on the widget
        /// </summary>
        /// <param name="context"> view data context </param>
        public virtual void SetWidgetDataContext(object context)
        {
            if (this.ControlAttribute != null &&
                    !string.IsNullOrEmpty(this.ControlAttribute.ItemType) &&
                    this.ControlAttribute.ItemType.Equals("com.ibm.team.scm.Component"))
            {
                this.AddButton.IsEnabled = false;
                this.RemoveButton.IsEnabled = false;
            }
            this.IsValueSet = true;
        }
        /// <summary>
        /// Set the modify mode content on the widget
        /// </summary>
        /// <param name="context"> modified view data using the actual value </param>
        public virtual void SetWidgetCurrentValue(object context)
        {
            widgetViewDataContext.Clear();
            this.IsModified = false;

            try
            {
                ListDTO listDTO = context as ListDTO;

                if (listDTO != null)
                {
                    object[] list = listDTO.Items;
                    if (list != null && list.Length > 0)
                    {
                        foreach (object item in list)
                        {
                            UIItemDTO dto = item as UIItemDTO;
                            if (dto != null)
                                AddToDataContext(dto);
                            else if (item is ContributorDTO)
                            {
                                // Contributor rows keep only the item id and name, with IsArchived
                                // set false.
                                ContributorDTO contributorDTO = item as ContributorDTO;
                                if (contributorDTO != null)
                                {
                                    UIItemDTO contributor = new UIItemDTO()
                                    {
                                        Id = contributorDTO.ItemId,
                                        Label = contributorDTO.Name,
                                        IsArchived = false
                                    };
                                    AddToDataContext(contributor);
                                }
                            }
                            else if (item is WorkItemDTO)
                            {
                                // A work item whose attribute array is null is skipped. Otherwise
                                // its label is built from two entries: "id", a UIItemDTO whose Id
                                // is the number shown, and "summary", a ContentDTO whose
                                // HTML-encoded text is decoded.
                                AttributeEntry[] wiEntry = ((WorkItemDTO)item).Attributes;
                                if (wiEntry != null)
                                {
                                    UIItemDTO workItem = new UIItemDTO();
                                    String summary = String.Empty;
                                    String wiId = String.Empty;

                                    // A continue inside the switch moves on to the next attribute
                                    // entry, so other keys and values of the wrong type are
                                    // ignored; a missing entry leaves its part of the label as the
                                    // empty string.
                                    foreach (AttributeEntry entry in wiEntry)
                                    {
                                        switch (entry.Key)
                                        {
                                            case "id":
                                                {
                                                    UIItemDTO wId = entry.Value as UIItemDTO;
                                                    if (wId == null)
                                                        continue;

                                                    wiId = wId.Id;
                                                }
                                                break;
                                            case "summary":
                                                {
                                                    ContentDTO val = entry.Value as ContentDTO;
                                                    if (val == null)
                                                        continue;

                                                    // Example: content "Fix &lt;b&gt; tag" becomes "Fix
                                                    // <b> tag". Null or empty content is kept unchanged,
                                                    // so a null Content leaves summary null.
                                                    summary = (!string.IsNullOrEmpty(val.Content)) ? HttpUtility.HtmlDecode(val.Content) : val.Content;
                                                }
                                                break;
                                            default:
                                                continue;
                                        }
                                    }
                                    // wiId and summary are passed as format arguments 0 and 1. The
                                    // row's Id is the work item's item id rather than the shown
                                    // number, so duplicate checks and the saved JSON use the item
                                    // id.
                                    workItem.Label = string.Format(WorkItemUILibraryResources.WI_HISTORY_ITEM_DISPLAY_FORMAT, wiId, summary);
                                    workItem.Id = ((WorkItemDTO)item).ItemId;
                                    AddToDataContext(workItem);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Rows added before a failure stay in the list; the error is only logged.
                RTCTrace.Msg(TraceLevel.Error, "Error while setting work item value "
                      + "EditorListAttributeWidget:SetWidgetCurrentValue" + e.Message);
            }
        }
        /// <summary>
        /// Set the modify mode content on the widget
        /// </summary>
        /// <param name="context"> modified view data using the modified value</param>
        public void SetWidgetModifiedValue(object context)
        {
            widgetViewDataContext.Clear();
            try
            {
                ListDTO listDTO = context as ListDTO;

                if (listDTO != null)
                {
                    object[] list = listDTO.Items;
                    if (list != null && list.Length > 0)
                    {
                        foreach (object item in list)
                        {
                            UIItemDTO dto = item as UIItemDTO;
                            if (dto != null)
                            {
                                // IsModified and the dirty flag are set even when AddToDataContext
                                // skips a duplicate Id.
                                AddToDataContext(dto);
                                this.IsModified = true;
                                this.EditorTab.SetPageDirty(new System.EventArgs());
                            }
                            else if (item is ContributorDTO)
                            {
                                ContributorDTO contributorDTO = item as ContributorDTO;
                                if (contributorDTO != null)
                                {
                                    UIItemDTO contributor = new UIItemDTO()
                                    {
                                        Id = contributorDTO.ItemId,
                                        Label = contributorDTO.Name,
                                        IsArchived = false
                                    };
                                    AddToDataContext(contributor);
                                    this.IsModified = true;
                                    this.EditorTab.SetPageDirty(new System.EventArgs());
                                }
                            }
                            else if (item is WorkItemDTO)
                            {
                                AttributeEntry[] wiEntry = ((WorkItemDTO)item).Attributes;
                                if (wiEntry != null)
                                {
                                    UIItemDTO workItem = new UIItemDTO();
                                    String summary = String.Empty;
                                    String wiId = String.Empty;

                                    foreach (AttributeEntry entry in wiEntry)
                                    {
                                        switch (entry.Key)
                                        {
                                            case "id":
                                                {
                                                    UIItemDTO wId = entry.Value as UIItemDTO;
                                                    if (wId == null)
                                                        continue;

                                                    wiId = wId.Id;
                                                }
                                                break;
                                            case "summary":
                                                {
                                                    ContentDTO val = entry.Value as ContentDTO;
                                                    if (val == null)
                                                        continue;

                                                    summary = (!string.IsNullOrEmpty(val.Content)) ? HttpUtility.HtmlDecode(val.Content) : val.Content;
                                                }
                                                break;
                                            default:
                                                continue;
                                        }
                                    }
                                    workItem.Label = string.Format(WorkItemUILibraryResources.WI_HISTORY_ITEM_DISPLAY_FORMAT, wiId, summary);
                                    workItem.Id = ((WorkItemDTO)item).ItemId;
                                    AddToDataContext(workItem);
                                    this.IsModified = true;
                                    this.EditorTab.SetPageDirty(new System.EventArgs());
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Error, "Error while setting work item value "
                      + "EditorListAttributeWidget:SetWidgetModifiedValue" + e.Message);
            }
        }

        /// <summary>
        /// Grab from the widget and persist in the Editor Tab
        /// </summary>
        public virtual void UpdateSaveDataInEditorTab()
        {
            if (this.IsModified)
            {
                try
                {
                    List<UIItemDTO> modList = widgetViewDataContext.ToList<UIItemDTO>();
                    JSONArray idArray = new JSONArray();
                    if (modList.Count > 0)
                    {
                        foreach (UIItemDTO item in modList)
                        {
                            idArray.Add(item.Id);
                        }
                    }
                    this.EditorTab.UpdateSaveAttributeData(this.AttributeIdentifier, idArray.ToString());
                }
                catch (Exception exp)
                {
                    RTCTrace.Msg(TraceLevel.Warning, exp.Message);
                }
                // Cleared whether or not the write threw, so a failed write is logged and a second
                // call sends nothing until another edit.
                this.IsModified = false;
            }
        }
        public IWorkItemEditorTab EditorTab { get; set; }
        public string AttributeIdentifier { get; set; }
        public string WidgetIdentifier { get; set; }
        public bool IsModified { get; set; }
        public bool IsValueSet { get; set; }
        public System.Windows.Controls.TextBlock LabelContainer { get; set; }
        public DetailsAttribute ControlAttribute { get; set; }
        public TextBlock MessageBoard { get; set; }
        /// <summary>
        /// True when at least one row is listed.
        /// </summary>
        public bool HasValidValue { get { return (widgetViewDataContext != null && widgetViewDataContext.Count > 0); } }
        public virtual bool IsLabelOrientationHorizontal() { return false; }
        public void CleanUp()
        {
        }
        #endregion IWorkItemEditorWidget

        #region widget events
        /// <summary>
        /// Offers seven item kinds, each carrying a string handle that the switch below dispatches
        /// on; the dialog gets no owner and a size of 300 by 300. Nothing happens unless the user
        /// confirms and the chosen item's handle is a string.
        /// </summary>
        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            List<SelectionListItem> workItemTypeList = new List<SelectionListItem>();
            workItemTypeList.Add(new SelectionListItem(WorkItemUILibraryResources.ListItem_Category, "category"));
            workItemTypeList.Add(new SelectionListItem(WorkItemUILibraryResources.ListItem_Contributor, "contributor"));
            workItemTypeList.Add(new SelectionListItem(WorkItemUILibraryResources.ListItem_Iteration, "iteration"));
            workItemTypeList.Add(new SelectionListItem(WorkItemUILibraryResources.ListItem_ProcessArea, "processarea"));
            workItemTypeList.Add(new SelectionListItem(WorkItemUILibraryResources.ListItem_ProjectArea, "projectarea"));
            workItemTypeList.Add(new SelectionListItem(WorkItemUILibraryResources.ListItem_TeamArea, "teamarea"));
            workItemTypeList.Add(new SelectionListItem(WorkItemUILibraryResources.ListItem_WorkItem, "workitem"));

            SimpleSelectionDialog WorkItemType = new SimpleSelectionDialog(null,
                    WorkItemUILibraryResources.Editor_Itemswidget_Title, workItemTypeList, 300, 300, true);

            WPFUtil.ShowModalDialog(WorkItemType);

            if (WorkItemType.DialogResult.GetValueOrDefault() && WorkItemType.DialogResult.HasValue)
            {
                SelectionListItem selectedItem = WorkItemType.GetSelectedItem();
                if (selectedItem != null)
                {
                    string selectedItemHandle = selectedItem.Handle as string;
                    if (selectedItemHandle != null)
                    {
                        // Category and iteration use the editor's project area and return before
                        // their picker appears. The three area handles share one handler, which
                        // receives the handle to decide what to add.
                        switch (selectedItemHandle)
                        {
                            case "category":
                                FetchandShowcategory(this.EditorTab.GetEditorData().ProjectArea);
                                break;
                            case "contributor":
                                HandleContributors();
                                break;
                            case "iteration":
                                RetrieveandShowIteration(this.EditorTab.GetEditorData().ProjectArea);
                                break;
                            case "processarea":
                            case "projectarea":
                            case "teamarea":
                                HandleProcessArea(selectedItemHandle);
                                break;
                            case "workitem":
                                HandleWorkItem();
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes the selected row if it is a UIItemDTO. The tab is marked dirty whenever anything
        /// is selected, while IsModified is set only after an actual removal; with nothing selected
        /// the click does nothing.
        /// </summary>
        private void RemoveButton_Click(object sender, RoutedEventArgs e)
        {
            Object selectedItem = this.WidgetListBox.SelectedItem;

            if (selectedItem != null)
            {
                UIItemDTO dto = selectedItem as UIItemDTO;
                if (dto != null)
                {
                    widgetViewDataContext.Remove(dto);
                    this.IsModified = true;
                }
                this.EditorTab.SetPageDirty(e);
            }
        }

        /// <summary>
        /// Opens a work item picker scoped to the editor's project area. Each chosen summary
        /// becomes a row keyed by item id, labelled with the summary and named with the numeric id
        /// as text.
        /// </summary>
        private void HandleWorkItem()
        {
            try
            {
                ProjectAreaWorkingCopy projArea = this.EditorTab.GetEditorData().ProjectArea;
                WorkItemSelectionDialog workItemSelectionDialog = new WorkItemSelectionDialog(this, projArea, true);

                WPFUtil.ShowModalDialog(workItemSelectionDialog);

                if (workItemSelectionDialog.DialogResult.GetValueOrDefault() && workItemSelectionDialog.DialogResult.HasValue)
                {
                    List<WorkItemSummary> workItemList = workItemSelectionDialog.GetResults();

                    if (workItemList != null)
                    {
                        foreach (WorkItemSummary workItem in workItemList)
                        {
                            UIItemDTO item = new UIItemDTO()
                            {
                                Id = workItem.ItemId,
                                Label = workItem.Summary,
                                Name = workItem.Id.ToString(),
                                Arguments = "new"
                            };

                            AddToDataContext(item);
                            this.IsModified = true;
                            this.EditorTab.SetPageDirty(new System.EventArgs());

                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure, including a missing tab or editor data, is logged here instead of
                // escaping the click handler.
                RTCTrace.Msg(TraceLevel.Error, "Error during add EditorListAttributeWidget:HandleWorkItem " + e.Message);
            }
        }

        /// <summary>
        /// Adds the project area and/or team area chosen in ProcessAreaPickerDialog.
        /// AddButton_Click passes "processarea", "projectarea" or "teamarea" as the handle.
        /// </summary>
        private void HandleProcessArea(string processarea)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "EditorListAttributeWidget : Entering HandleProcessArea");

            if (EditorTab == null || EditorTab.GetEditorData() == null)
                return;

            try
            {
                ProcessAreaPickerDialog dialog = null;

                // Any handle other than "projectAreaList" gets the repository-based picker; that
                // exact handle gets the constructor taking the project area title and message.
                if (!("projectAreaList".Equals(processarea)))
                {
                    dialog = new ProcessAreaPickerDialog(this, EditorTab.GetEditorData().Repository, true);
                }
                else
                {
                    dialog = new ProcessAreaPickerDialog(this, false, WorkItemUILibraryResources.SelectProjectArea, WorkItemUILibraryResources.SelectProjectAreaMessage);
                }
                WPFUtil.ShowModalDialog(dialog);

                if (dialog.DialogResult.GetValueOrDefault() && dialog.DialogResult.HasValue)
                {
                    ProjectAreaWorkingCopy projectArea = dialog.SelectedProjectArea;
                    TeamAreaWorkingCopy teamArea = dialog.SelectedTeamArea;

                    // The project area is added for every handle except "teamarea", and the team
                    // area whenever the dialog returns one. Example: handle "processarea" with a
                    // project and a team area selected adds two rows; handle "teamarea" adds only
                    // the team area.
                    if (projectArea != null && !processarea.Equals("teamarea"))
                    {
                        UIItemDTO item = new UIItemDTO()
                        {
                            Id = projectArea.DTO.ItemId,
                            Label = projectArea.DisplayName,
                            IsArchived = projectArea.DTO.Archived,
                            Arguments = "new"
                        };

                        AddToDataContext(item);
                        this.IsModified = true;
                        this.EditorTab.SetPageDirty(new System.EventArgs());
                    }
                    if (teamArea != null)
                    {
                        UIItemDTO item = new UIItemDTO()
                        {
                            Id = teamArea.ItemId,
                            Label = teamArea.Name,
                            IsArchived = false,
                            Arguments = "new"
                        };

                        AddToDataContext(item);
                        this.IsModified = true;
                        this.EditorTab.SetPageDirty(new System.EventArgs());
                    }
                }
                RTCTrace.Msg(TraceLevel.Verbose, "EditorListAttributeWidget : Exiting HandleProcessArea");
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Error, "Error during add EditorListAttributeWidget:HandleProcessArea " + e.Message);
            }
        }
        #endregion widget events

        #region Helper methods
        /// <summary>
        /// Keeps at most one row per Id: the rows are copied to a list, searched for one whose Id
        /// equals the new Id by ==, and the new row is dropped if one is found. The first row for
        /// an Id therefore wins, even if a later one has a different label, and two rows with null
        /// Ids count as the same.
        /// </summary>
        private void AddToDataContext(UIItemDTO dto)
        {
            List<UIItemDTO> list = widgetViewDataContext.ToList<UIItemDTO>();
            UIItemDTO listdto = list.Find(item => item.Id == dto.Id);
            if (listdto != null && listdto.Id == dto.Id)
                return;
            widgetViewDataContext.Add(dto);
        }
        #endregion Helper methods

        #region Private fields
        /// <summary>
        /// Shared by every method: it is the list box's data source and holds the current value
        /// until UpdateSaveDataInEditorTab serializes its Ids.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<UIItemDTO> widgetViewDataContext;
        #endregion Private fields
    }
}
