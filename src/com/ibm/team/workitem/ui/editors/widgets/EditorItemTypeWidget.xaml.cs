/*
 * Shows one item-valued work item attribute as a text label, with a button whose menu lets the
 * user pick a new item or clear the current one. The editor loads the stored value through
 * SetWidgetDataContext or SetWidgetCurrentValue and applies a changed one through
 * SetWidgetModifiedValue. UpdateSaveDataInEditorTab then pushes the pending choice back to the
 * editor tab. Each path that sets a value goes through AddToDataContext, which keeps the label and
 * currentValue in step. Category and iteration lists load through non-blocking OperationRunner
 * calls whose callbacks then show the picker, and user changes set IsModified together with the
 * tab's dirty flag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.common;
using com.ibm.team.process.ui.dialogs;
using com.ibm.team.process.ui.dialogs.processareapicker;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.workitem.client;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.workitem.ui.dialogs.categorypicker;
using com.ibm.team.workitem.ui.dialogs.iterationpicker;
using com.ibm.team.workitem.ui.dialogs.workitemselection;
using com.ibm.team.workitem.ui.editors.openworkitem;
using com.ibm.team.workitem.ui.editors.presentation;
using com.ibm.team.workitem.ui.editors.tabcontrols;
using com.ibm.team.workitem.ui.explorer.attributes;
using com.ibm.team.workitem.ui.resources;

namespace com.ibm.team.workitem.ui.editors.widgets
{
    /// <summary>
    /// Interaction logic for EditorItemTypeWidget.xaml
    /// </summary>
    public partial class EditorItemTypeWidget : UserControl, IWorkItemEditorWidget
    {
        /// <summary>
        /// The value the widget holds. Its Id is what UpdateSaveDataInEditorTab saves, and null
        /// means the value was cleared, which saves an empty string instead.
        /// </summary>
        private UIItemDTO currentValue = null;

        public EditorItemTypeWidget()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Subscribe and UnSubscribeToEvents are paired so a caller can detach and reattach the
        /// button handler without stacking duplicate subscriptions.
        /// </summary>
        public void SubscribeToEvents()
        {
            WidgetImageButton.PreviewMouseLeftButtonDown += WidgetImageButton_PreviewMouseLeftButtonDown;
        }
        public void UnSubscribeToEvents()
        {
            WidgetImageButton.PreviewMouseLeftButtonDown -= WidgetImageButton_PreviewMouseLeftButtonDown;
        }

        public IWorkItemEditorTab EditorTab { get; set; }
        public string AttributeIdentifier { get; set; }
        public string WidgetIdentifier { get; set; }
        public bool IsModified { get; set; }
        public bool IsValueSet { get; set; }
        public TextBlock LabelContainer { get; set; }
        public DetailsAttribute ControlAttribute { get; set; }
        public TextBlock MessageBoard { get; set; }

        /// <summary>
        /// True only when the label shows non-blank text. It reads the displayed text rather than
        /// currentValue, so a DTO with an empty Label counts as no value.
        /// </summary>
        public bool HasValidValue
        {
            get
            {
                return WidgetTextBlock != null && !string.IsNullOrWhiteSpace(WidgetTextBlock.Text);
            }
        }

        #region Widget specific behavior for horiontal and vertical widget labels
        public bool IsLabelOrientationHorizontal()
        {
            return true;
        }

        public bool HasIconDisplay()
        {
            return false;
        }
        #endregion
        /// <summary>
        /// Unsubscribes first and resubscribes last, so repeated calls leave exactly one handler on
        /// the button. A context that is not a UIItemDTO sets currentValue to null but leaves the
        /// label text unchanged.
        /// </summary>
        public virtual void SetWidgetDataContext(object context)
        {
            UnSubscribeToEvents();
            currentValue = context as UIItemDTO;
            if (currentValue != null)
            {
                WidgetTextBlock.Text = currentValue.Label;
            }
            // For the "com.ibm.team.scm.Component" item type the picker button is disabled, so the
            // user cannot change the value through this widget.
            if(ControlAttribute != null && !string.IsNullOrEmpty(ControlAttribute.ItemType) && ControlAttribute.ItemType.Equals("com.ibm.team.scm.Component"))
            {
                WidgetImageButton.IsEnabled = false;
            }
            SubscribeToEvents();
        }

        /// <summary>
        /// This Method takes in the WorkItem property and should set the editor widget with that value.
        /// </summary>
        /// <param name="item">Data Context that is WorkItem DTO</param>
        public virtual void SetWidgetCurrentValue(object item)
        {
           // Loads the stored attribute value and accepts three shapes: a UIItemDTO is used as is,
           // while a ContributorDTO or WorkItemDTO is converted to a UIItemDTO first. A null or
           // unrecognised item leaves the current display untouched. IsModified ends false even if
           // conversion throws, because loading a stored value is not a user edit.
           try
           {
                IsValueSet = true;
                if (item != null)
                {
                    UIItemDTO uidto = item as UIItemDTO;
                    if (uidto != null)
                    {
                        AddToDataContext(uidto);
                    }
                    else if (item is ContributorDTO)
                    {
                        ContributorDTO contributorDTO = item as ContributorDTO;
                        if (contributorDTO != null)
                        {
                            // Contributors map ItemId to Id and Name to Label. Unlike the picker
                            // path in HandleContributors, no Arguments or ItemType is set here.
                            uidto = new UIItemDTO { Id = contributorDTO.ItemId, Label = contributorDTO.Name, IsArchived = false };
                            AddToDataContext(uidto);
                        }
                    }
                    else if (item is WorkItemDTO)
                    {
                        // A WorkItemDTO carries its fields as key/value entries. Only "id" and
                        // "summary" are read here, and any other keys are ignored. If Attributes
                        // is null, nothing is applied.
                        AttributeEntry[] entries = ((WorkItemDTO)item).Attributes;
                        if (entries != null)
                        {
                            uidto = new UIItemDTO();
                            string summaryValue = string.Empty;

                            foreach (AttributeEntry attr in entries)
                            {
                                switch (attr.Key)
                                {
                                    case "id":
                                        // The "id" entry is held in uidto.Id only long enough to
                                        // build the label. It is replaced by the work item's
                                        // ItemId after the loop.
                                        UIItemDTO uidtoId = attr.Value as UIItemDTO;
                                        if (uidtoId != null)
                                        {
                                            uidto.Id = uidtoId.Id;
                                        }
                                        break;
                                    case "summary":
                                        ContentDTO conetentDTO = attr.Value as ContentDTO;
                                        if (conetentDTO != null)
                                        {
                                            // The summary is HTML-decoded, so "a &amp; b" becomes
                                            // "a & b". A null or empty Content is passed through
                                            // unchanged.
                                            summaryValue = !string.IsNullOrEmpty(conetentDTO.Content) ? HttpUtility.HtmlDecode(conetentDTO.Content) : conetentDTO.Content;
                                        }
                                        break;
                                }
                            }
                            // The label is built from the display id and decoded summary. For
                            // example, with id entry 42 and summary "a & b", the format receives
                            // 42 and "a & b". Then Id is overwritten with ItemId, so the saved
                            // value is the item's identifier, not the number shown.
                            uidto.Label = string.Format(WorkItemUILibraryResources.WI_HISTORY_ITEM_DISPLAY_FORMAT, uidto.Id, summaryValue);
                            uidto.Id = ((WorkItemDTO)item).ItemId;
                            AddToDataContext(uidto);
                        }
                    }

                }
                IsModified = false;
           }
            catch(Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Error, "Error while setting work item value EditorItemTypeWidget:SetWidgetCurrentValue" + ex.Message);
            }
            IsValueSet = true;
            IsModified = false;
        }

        /// <summary>
        /// This Method takes in the context which is the saved value of the attribute. The implementors should set the widget to
        /// show the selection to the user that the old value has been replaced by th put value. 
        /// </summary>
        /// <param name="context">context that is a saved value of the attribute.</param>
        public void SetWidgetModifiedValue(object context)
        {
            try
            {
                IsValueSet = true;
                if (context != null)
                {
                    UIItemDTO uidto = context as UIItemDTO;
                    if (uidto != null)
                    {
                        AddToDataContext(uidto);
                        IsModified = true;
                        // EditorTab must be set before this runs. A null tab throws here, and the
                        // catch below only logs it after the display has already changed.
                        EditorTab.SetPageDirty(new EventArgs());
                    }
                    else if (context is ContributorDTO)
                    {
                        ContributorDTO contributorDTO = context as ContributorDTO;
                        if (contributorDTO != null)
                        {
                            uidto = new UIItemDTO { Id = contributorDTO.ItemId, Label = contributorDTO.Name, IsArchived = false };
                            AddToDataContext(uidto);
                            IsModified = true;
                            EditorTab.SetPageDirty(new EventArgs());
                        }
                    }
                    else if (context is WorkItemDTO)
                    {
                        AttributeEntry[] entries = ((WorkItemDTO)context).Attributes;
                        if (entries != null)
                        {
                            uidto = new UIItemDTO();
                            string summaryValue = string.Empty;

                            foreach (AttributeEntry attr in entries)
                            {
                                switch (attr.Key)
                                {
                                    case "id":
                                        UIItemDTO uidtoId = attr.Value as UIItemDTO;
                                        if (uidtoId != null)
                                        {
                                            uidto.Id = uidtoId.Id;
                                        }
                                        break;
                                    case "summary":
                                        ContentDTO conetentDTO = attr.Value as ContentDTO;
                                        if (conetentDTO != null)
                                        {
                                            summaryValue = !string.IsNullOrEmpty(conetentDTO.Content) ? HttpUtility.HtmlDecode(conetentDTO.Content) : conetentDTO.Content;
                                        }
                                        break;
                                }
                            }
                            uidto.Label = string.Format(WorkItemUILibraryResources.WI_HISTORY_ITEM_DISPLAY_FORMAT, uidto.Id, summaryValue);
                            uidto.Id = ((WorkItemDTO)context).ItemId;
                            AddToDataContext(uidto);
                            IsModified = true;
                            EditorTab.SetPageDirty(new EventArgs());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Error, "Error while setting work item value EditorItemTypeWidget:SetWidgetModifiedValue" + ex.Message);
            }
            IsValueSet = true;
        }

        /// <summary>
        /// Writes the pending value only when IsModified is set. A cleared value (currentValue
        /// null) is saved as an empty string. IsModified is reset even if the save throws, so a
        /// failed save is logged and not retried by a later call.
        /// </summary>
        public virtual void UpdateSaveDataInEditorTab()
        {
            if (IsModified)
            {
                try
                {
                    if (currentValue != null)
                    {
                        EditorTab.UpdateSaveAttributeData(AttributeIdentifier, currentValue.Id);
                    }
                    else
                    {
                        EditorTab.UpdateSaveAttributeData(AttributeIdentifier, "");
                    }
                }
                catch (Exception ex)
                {
                    RTCTrace.Msg(TraceLevel.Warning, ex.Message);
                }
                IsModified = false;
            }
        }
        /// <summary>
        /// Detaching the button handler here lets the editor release the widget without the button
        /// keeping a reference to it.
        /// </summary>
        public void CleanUp()
        {
            UnSubscribeToEvents();
        }

        /// <summary>
        /// A left-button press builds a fresh two-entry menu (add and remove) and opens it at the
        /// mouse position. The menu is 10 times the button's actual width, so a 20-pixel button
        /// gives a 200-pixel menu.
        /// </summary>
        private void WidgetImageButton_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ContextMenu child = new ContextMenu();
            MenuItem item = new MenuItem
            {
                Header = WorkItemUILibraryResources.Editor_Command_Add
            };
            item.Click += new RoutedEventHandler(this.AddButtonClick);
            child.Items.Add(item);
            MenuItem item1 = new MenuItem
            {
                Header = WorkItemUILibraryResources.EditorLinksTab_RemoveLinks
            };
            item1.Header = WorkItemUILibraryResources.EditorLinksTab_RemoveLinks;
            item1.Click += new RoutedEventHandler(this.RemoveButtonClick);
            child.Items.Add(item1);
            this.WidgetImageButton.ContextMenu = child;
            this.WidgetImageButton.ContextMenu.Width = 10 * this.WidgetImageButton.ActualWidth;
            // The ContextMenuOpening handler cancels the service-driven opening, such as a
            // right-click. This makes the menu reachable only through the IsOpen assignment below.
            this.WidgetImageButton.ContextMenuOpening += new ContextMenuEventHandler(this.WidgetImageButton_ContextMenuOpening);
            this.WidgetImageButton.ContextMenu.PlacementTarget = this.WidgetImageButton;
            this.WidgetImageButton.ContextMenu.Placement = PlacementMode.MousePoint;
            ContextMenuService.SetPlacement(this.WidgetImageButton, PlacementMode.Left);
            this.WidgetImageButton.ContextMenu.IsOpen = true;
        }

        /// <summary>
        /// Clears both the display and currentValue and flags the change. The next
        /// UpdateSaveDataInEditorTab therefore saves an empty string for the attribute.
        /// </summary>
        private void RemoveButtonClick(object sender, RoutedEventArgs e)
        {          
           WidgetTextBlock.Text = null;
           currentValue = null;
           EditorTab.SetPageDirty(e);
           IsModified = true;
        }

        /// <summary>
        /// Asks the user which kind of item to pick, then dispatches on the chosen item's Handle
        /// string to the matching picker. Each picker applies its own selection. Cancelling the
        /// chooser or selecting nothing does nothing, and any exception is logged instead of
        /// reaching the UI.
        /// </summary>
        private void AddButtonClick(object sender, RoutedEventArgs e)
        {
            try
            {
                List<SelectionListItem> itemList = new List<SelectionListItem>();
                itemList.Add(new SelectionListItem(WorkItemUILibraryResources.ListItem_Category, "category"));
                itemList.Add(new SelectionListItem(WorkItemUILibraryResources.ListItem_Contributor, "contributor"));
                itemList.Add(new SelectionListItem(WorkItemUILibraryResources.ListItem_Iteration, "iteration"));
                itemList.Add(new SelectionListItem(WorkItemUILibraryResources.ListItem_ProcessArea, "processarea"));
                itemList.Add(new SelectionListItem(WorkItemUILibraryResources.ListItem_ProjectArea, "projectarea"));
                itemList.Add(new SelectionListItem(WorkItemUILibraryResources.ListItem_TeamArea, "teamarea"));
                itemList.Add(new SelectionListItem(WorkItemUILibraryResources.ListItem_WorkItem, "workitem"));

                SimpleSelectionDialog dialog = new SimpleSelectionDialog(null, WorkItemUILibraryResources.Editor_Itemswidget_Title, itemList, 300, 300, true);
                WPFUtil.ShowModalDialog(dialog);

                if (dialog.DialogResult.GetValueOrDefault(false))
                {
                    SelectionListItem selectedItem = dialog.GetSelectedItem();
                    if(selectedItem != null)
                    {
                        String itemtype = selectedItem.Handle as String;
                        // A Handle that matches none of the seven strings falls through the switch
                        // without action. The three area choices share HandleProcessArea and
                        // differ only in the string passed.
                        switch (itemtype)
                        {
                            case "category":
                                // Category and iteration start asynchronous loads, so this method
                                // returns before their pickers appear. Their results arrive in
                                // SetOperationValues and SetIterationValues.
                                FetchandShowcategory(EditorTab.GetEditorData().ProjectArea);
                                break;
                            case "contributor":
                                HandleContributors();  
                                break;
                            case "iteration":
                                RetrieveandShowIteration(EditorTab.GetEditorData().ProjectArea);
                                break;
                            case "processarea":
                                HandleProcessArea("processarea");
                                break;
                            case "projectarea":
                                HandleProcessArea("projectarea");
                                break;
                            case "teamarea":
                                HandleProcessArea("teamarea");
                                break;
                            case "workitem":
                                HandleWorkItem();
                                break;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                RTCTrace.Msg(TraceLevel.Error, "Error during add EditorItemTypeWidget:AddButtonClick " + exception.Message);
            }
        }

        /// <summary>
        /// Setting Handled and closing the menu stops the normal context-menu opening. The menu
        /// shows only when the left-button handler opens it.
        /// </summary>
        private void WidgetImageButton_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            WidgetImageButton.ContextMenu.IsOpen = false;
            e.Handled = true;
        }

        /// <summary>
        /// Lets the user pick one work item from the editor's project area's Parent. A null result
        /// means nothing was chosen and the value is kept. The label is the bare summary here,
        /// while the WorkItemDTO paths use the history display format.
        /// </summary>
        private void HandleWorkItem()
        {
            try
            {
                ProjectAreaWorkingCopy projectAreaWorkingCopy = EditorTab.GetEditorData().ProjectArea;
                WorkItemSelectionDialog dialog = new WorkItemSelectionDialog(this.Parent, projectAreaWorkingCopy.Parent, false);
                WorkItemSummary workItemSummary = dialog.GetSingleWorkItem();
                if (workItemSummary != null)
                {
                    UIItemDTO uidto = new UIItemDTO {
                        Id = workItemSummary.ItemId,
                        Label = workItemSummary.Summary,
                        Name = workItemSummary.Id.ToString(),
                        Arguments = "new"
                    };
                    AddToDataContext(uidto);
                    IsModified = true;
                    EditorTab.SetPageDirty(new EventArgs());
                }
            }
            catch (Exception exception)
            {
                RTCTrace.Msg(TraceLevel.Error, "Error during add EditorItemTypeWidget:HandleWorkItem " + exception.Message);
            }
        }

        /// <summary>
        /// Shows a project/team area picker and applies the selection. Without an editor tab or
        /// editor data it returns before any dialog opens.
        /// </summary>
        private void HandleProcessArea(string processarea)
        {

            RTCTrace.Msg(TraceLevel.Verbose, "EditorItemTypeWidget : Entering HandleProcessArea");
            if (EditorTab == null || EditorTab.GetEditorData() == null)
            {
                return;
            }

            try
            {
                // The repository-based picker is used whenever the argument differs from
                // "projectAreaList". Otherwise a titled project-area-only picker is shown.
                bool projectAreaPicker = !"projectAreaList".Equals(processarea);
                ProcessAreaPickerDialog dialog;
                if (projectAreaPicker)
                {
                    dialog = new ProcessAreaPickerDialog(this, EditorTab.GetEditorData().Repository, true);
                }
                else
                {
                    dialog = new ProcessAreaPickerDialog(this, false, WorkItemUILibraryResources.SelectProjectArea, WorkItemUILibraryResources.SelectProjectAreaMessage);
                }
                WPFUtil.ShowModalDialog(dialog);

                if (dialog.DialogResult.GetValueOrDefault(false))
                {
                    ProjectAreaWorkingCopy selectedProjectArea = dialog.SelectedProjectArea;
                    TeamAreaWorkingCopy selectedTeamArea = dialog.SelectedTeamArea;
                    // For "teamarea" any selected project area is ignored. For the other two kinds
                    // the project area is applied first, and a selected team area then replaces
                    // it, because each AddToDataContext overwrites the last. For example,
                    // "processarea" with both selected ends holding the team area.
                    if (selectedProjectArea != null && !processarea.Equals("teamarea"))
                    {
                        UIItemDTO pauiToDto = new UIItemDTO
                        {
                            Id = selectedProjectArea.DTO.ItemId,
                            Label = selectedProjectArea.DisplayName,
                            IsArchived = selectedProjectArea.DTO.Archived,
                            Arguments = "new"
                        };

                        AddToDataContext(pauiToDto);
                        IsModified = true;
                        EditorTab.SetPageDirty(new EventArgs());
                    }

                    if (selectedTeamArea != null)
                    {
                        UIItemDTO teamareauiToDto = new UIItemDTO
                        {
                            Id = selectedTeamArea.ItemId,
                            Label = selectedTeamArea.Name,
                            IsArchived = false,
                            Arguments = "new"

                        };
                        AddToDataContext(teamareauiToDto);
                        IsModified = true;
                        EditorTab.SetPageDirty(new EventArgs());
                    }
                }


                RTCTrace.Msg(TraceLevel.Verbose, "EditorItemTypeWidget : Exiting HandleProcessArea");

            }
            catch (Exception exception)
            {
                RTCTrace.Msg(TraceLevel.Error, "Error during add EditorItemTypeWidget:HandleProcessArea " + exception.Message);
            }
        }

        /// <summary>
        /// The single point where a value becomes current: the label shows dto.Label and
        /// currentValue keeps the same object. It does not touch IsModified or the dirty flag, so
        /// callers set those themselves.
        /// </summary>
        private void AddToDataContext(UIItemDTO dto)
        {
            WidgetTextBlock.Text = dto.Label;
            currentValue = dto;
        }

        /// <summary>
        /// Starts a non-blocking load of the project area's categories, with progress shown in a
        /// status viewer. GetOperationValues does the fetch, and SetOperationValues receives the
        /// list, the cancel flag and any error, then shows the picker.
        /// </summary>
        private void FetchandShowcategory(ProjectAreaWorkingCopy projectAreaWorkingCopy)
        {
            IProgressViewer viewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(this, WorkItemUILibraryResources.RETRIEVING_WORK_ITEM);
            OperationRunner<ProjectAreaWorkingCopy, List<UIItemDTO>> runner = new OperationRunner<ProjectAreaWorkingCopy, List<UIItemDTO>>(viewer);

            runner.IsBlocking = false;

            runner.Run(GetOperationValues, projectAreaWorkingCopy, SetOperationValues);

        }

        /// <summary>
        /// Reports 5 units of work: 2 go to a sub-monitor for the category fetch and 3 are marked
        /// after it returns. The finally block closes the monitor even when the fetch throws.
        /// </summary>
        private List<UIItemDTO> GetOperationValues(ProjectAreaWorkingCopy projectAreaWorkingCopy, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.RETRIEVING_WORK_ITEM, 5);
            try
            {
                EditorTab.GetEditorData();
                IWorkItemClient queryService = WorkItemClient.DefaultInstance;
                WorkItemCategoryDTO[] itemRepository = queryService.getWorkItemCategories(projectAreaWorkingCopy, new SubProgressMonitor(monitor, 2));
                monitor.Worked(3);
                List<UIItemDTO> itemList = new List<UIItemDTO>();
                // A null or empty category array yields an empty list rather than null, so
                // SetOperationValues can always call ToArray on it.
                if (itemRepository != null && itemRepository.Length > 0)
                {
                    foreach (WorkItemCategoryDTO dto in itemRepository)
                    {
                        UIItemDTO uidto = new UIItemDTO();
                        uidto.Label = dto.Name;
                        // Both Label and Arguments carry the category name. Arguments is replaced
                        // with "new" if the user picks this category.
                        uidto.Arguments = dto.Name;
                        uidto.Id = dto.ItemId;
                        itemList.Add(uidto);
                    }
                }
                return itemList;
            }
            finally
            {
                ProgressMonitorUtil.Done(monitor);
            }
        }

        /// <summary>
        /// Does nothing on cancel and only logs a load error. Otherwise it shows the category
        /// picker with the loaded list and applies the choice. A dialog closed without confirming
        /// leaves selectedDto null, so the value is unchanged.
        /// </summary>
        private void SetOperationValues(ProjectAreaWorkingCopy projectAreaWorkingCopy, List<UIItemDTO> returnVal, bool isCanceled, Exception error)
        {
            if (isCanceled == true)
            {
                return;
            }
            else if (error != null)
            {
                RTCTrace.Msg(TraceLevel.Warning, error.Message);
                return;
            }

            try
            {
                UIItemDTO[] workItemRepository = returnVal.ToArray();
                CategoryPickerDialog dialog = new CategoryPickerDialog(this, workItemRepository);
                WPFUtil.ShowModalDialog(dialog);
                UIItemDTO selectedDto = null;
                if (dialog.DialogResult.GetValueOrDefault(false))
                {
                    selectedDto = dialog.SelectedCategory;
                }

                if (selectedDto != null)
                {
                    // The picked DTO object from the loaded list is modified and stored directly
                    // as currentValue.
                    selectedDto.Arguments = "new";
                    AddToDataContext(selectedDto);
                    IsModified = true;
                    EditorTab.SetPageDirty(new EventArgs());
                }

            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "EditorItemTypeWidget::SetOperationValues: errors " + e);
            }
        }

        /// <summary>
        /// Works like FetchandShowcategory but for iterations. GetIterationValues fetches, and
        /// SetIterationValues shows the picker with the result.
        /// </summary>
        private void RetrieveandShowIteration(ProjectAreaWorkingCopy projectAreaWorkingCopy)
        {
            IProgressViewer viewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(this, WorkItemUILibraryResources.RETRIEVING_WORK_ITEM);
            OperationRunner<ProjectAreaWorkingCopy, UIItemDTO[]> runner = new OperationRunner<ProjectAreaWorkingCopy, UIItemDTO[]>(viewer);

            runner.IsBlocking = false;

            runner.Run(GetIterationValues, projectAreaWorkingCopy, SetIterationValues);

        }

        /// <summary>
        /// Uses the same 5-unit split as GetOperationValues: 2 for the fetch and 3 marked
        /// afterwards. The server's array is returned unchanged and may be null.
        /// </summary>
        private UIItemDTO[] GetIterationValues(ProjectAreaWorkingCopy projectAreaWorkingCopy, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.WorkItem_FETCHING_WORKITEMS, 5);
            try
            {
                IWorkItemClient queryService = WorkItemClient.DefaultInstance;
            
                UIItemDTO[] itemRepository = queryService.getIterations(projectAreaWorkingCopy, new SubProgressMonitor(monitor, 2));
                monitor.Worked(3);
                return itemRepository;
            }
            finally
            {
                ProgressMonitorUtil.Done(monitor);
            }
        }

        /// <summary>
        /// Skips on cancel, logs and skips on error, and also returns without showing a picker when
        /// no iteration array came back. A confirmed selection is tagged "new" and applied with the
        /// dirty flag set.
        /// </summary>
        private void SetIterationValues(ProjectAreaWorkingCopy projectAreaWorkingCopy, UIItemDTO[] returnVal, bool isCanceled, Exception error)
        {
            if (isCanceled == true)
            {
                return;
            }
            else if (error != null)
            {
                RTCTrace.Msg(TraceLevel.Warning, error.Message);
                return;
            }

            try
            {
                if (returnVal == null)
                {
                    return;
                }
                IterationPickerDialog dialog = new IterationPickerDialog(this, returnVal);
                WPFUtil.ShowModalDialog(dialog);
                UIItemDTO selectedDto = null;
                if (dialog.DialogResult.GetValueOrDefault(false))
                {
                    selectedDto = dialog.SelectedIteration;
                }

                if (selectedDto != null)
                {
                    selectedDto.Arguments = "new";
                    AddToDataContext(selectedDto);
                    IsModified = true;
                    EditorTab.SetPageDirty(new EventArgs());
                }

            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "EditorItemTypeWidget::SetIterationValues: errors " + e);
            }
        }

        /// <summary>
        /// Shows a single-selection contributor dialog for the editor's repository and applies the
        /// chosen contributor. The dialog is shown outside the try, so an exception while showing
        /// it reaches the catch in AddButtonClick instead of the one here.
        /// </summary>
        private void HandleContributors()
        {
            RTCTrace.Msg(TraceLevel.Verbose, "EditorItemTypeWidget : Entering HandleContributors");
            if (EditorTab == null || EditorTab.GetEditorData() == null)
            {
                return;
            }
            OpenWorkItemEditorData data = EditorTab.GetEditorData();
            ContributorSelectionDialog contributorDialog = new ContributorSelectionDialog(this, data.Repository, false,
                WorkItemUILibraryResources.ContributorSelectionDialog_TITLE,
                WorkItemUILibraryResources.Editor_Subscribers_AddSubscriberComment, "");
       
            WPFUtil.ShowModalDialog(contributorDialog);
            try
            {
                if (contributorDialog.DialogResult.GetValueOrDefault(false))
                {
                    ContributorWorkingCopy response = contributorDialog.GetSingleSelectedContributor();
                    if (response != null)
                    {
                        // Unlike the ContributorDTO conversion, this DTO also records the user id
                        // in Name and sets ItemType to "contributor".
                        UIItemDTO newContributor = new UIItemDTO {
                                                    Id = response.ItemId,
                                                    Label = response.Name,
                                                    Name = response.UserId,
                                                    ItemType = "contributor",
                                                    Arguments = "new"
                                                };
                        AddToDataContext(newContributor);
                        IsModified = true;
                        EditorTab.SetPageDirty(new EventArgs());
                    }
                }
            }
            catch (Exception exception)
            {
                RTCTrace.Msg(TraceLevel.Error, " Error in Adding new subscriber " + exception.Message);
            }
            RTCTrace.Msg(TraceLevel.Verbose, "EditorItemTypeWidget : Exiting HandleContributors");
        }
    }
}
