/*
 * Lets a user view and edit a work item's category attribute through a WPF combo box on an editor
 * tab. A caller loads the candidate items with SetWidgetDataContext and then selects a stored or
 * changed value with SetWidgetCurrentValue or SetWidgetModifiedValue. Each of these methods
 * detaches the event handlers first and attaches them again at the end, so selections made in code
 * do not run the save logic. GetAttributeValuesForComboboxDisplay rebuilds the visible list from
 * session MRU categories, the current category and the loaded items, capped at five, with the more
 * option always last. Picking the more option opens a picker dialog, and picking an ordinary item
 * writes its Id to the tab and raises a change event; a change to a dependant attribute on the
 * same work item triggers a refetch that reloads the list and restores the selection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.common;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.workitem.client;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.workitem.ui.dialogs.categorypicker;
using com.ibm.team.workitem.ui.editors.openworkitem;
using com.ibm.team.workitem.ui.editors.presentation;
using com.ibm.team.workitem.ui.editors.tabcontrols;
using com.ibm.team.workitem.ui.editors.utils;
using com.ibm.team.workitem.ui.resources;
using com.ibm.team.workitem.ui.workitemhistory.events;

namespace com.ibm.team.workitem.ui.editors.widgets
{
    public partial class EditorCategoryComboWidget : UserControl, IWorkItemEditorWidget
    {
        /// <summary>
        /// Caps the entries shown before the more option is appended, so the combo box shows at
        /// most six entries.
        /// </summary>
        private const int MaxDisplayedComboBox = 5;
        /// <summary>
        /// Bound to the combo box in the constructor; its contents are replaced only by clearing it
        /// and copying in the list built by GetAttributeValuesForComboboxDisplay.
        /// </summary>
        private ObservableCollection<UIItemDTO> ComboDataContextView;
        /// <summary>
        /// Working list that GetAttributeValuesForComboboxDisplay reads and then replaces with the
        /// trimmed display list, so after a rebuild it holds exactly the shown entries, including
        /// the more option.
        /// </summary>
        private List<UIItemDTO> categoryViewList;
        /// <summary>
        /// Holds every item loaded by SetWidgetDataContext plus categories added when a set value
        /// was not found; used to look up values by Id.
        /// </summary>
        private List<UIItemDTO> categoryCompleteList;
        /// <summary>
        /// Placed first in the display list on every rebuild.
        /// </summary>
        private UIItemDTO CurrentCategory;
        /// <summary>
        /// Attribute null value, fetched lazily by CheckIfValueIsFilled and kept once it is
        /// non-null.
        /// </summary>
        private UIItemDTO nullValue;
        /// <summary>
        /// Reentrancy guard: true lets the selection handler act, and it is false while that
        /// handler runs, so selection changes made inside it are ignored.
        /// </summary>
        private bool InSelectionProgress = true;

        public EditorCategoryComboWidget()
        {
            InitializeComponent();
            this.ComboDataContextView = new ObservableCollection<UIItemDTO>();
            // Binding the observable collection lets the combo box follow its Clear and Add calls
            // without reassigning ItemsSource.
            this.CategoryComboBox.DataContext = ComboDataContextView;
            this.categoryViewList = new List<UIItemDTO>();
            this.categoryCompleteList = new List<UIItemDTO>();
        }

        #region Events and Event Handlers

        /// <summary>
        /// Subscribe to events
        /// </summary>
        public void SubscribeToEvents()
        {
            // The set methods call UnSubscribeToEvents before this, which keeps one subscription
            // per handler when they are used in pairs.
            this.CategoryComboBox.SelectionChanged += new SelectionChangedEventHandler(CategoryComboBox_SelectionChanged);
            this.EditorTab.PropertyValueChangedEventMediator.OnEditorAttributePropertyValueChanged += new EventHandler(EditorCategoryComboWidget_OnEditorAttributePropertyValueChanged);
        }

        /// <summary>
        /// UnSubscribe to events
        /// </summary>
        public void UnSubscribeToEvents()
        {
            // A new delegate instance still removes the earlier one, because delegates compare
            // equal by target and method.
            this.CategoryComboBox.SelectionChanged -= new SelectionChangedEventHandler(CategoryComboBox_SelectionChanged);
            if (this.EditorTab != null)
            {
                this.EditorTab.PropertyValueChangedEventMediator.OnEditorAttributePropertyValueChanged -= new EventHandler(EditorCategoryComboWidget_OnEditorAttributePropertyValueChanged);
            }
        }

        #endregion

        #region Properties

        public IWorkItemEditorTab EditorTab { get; set; }

        public String AttributeIdentifier { get; set; }

        public String WidgetIdentifier { get; set; }

        public Boolean IsModified { get; set; }

        public bool IsValueSet { get; set; }

        /// <summary>
        /// For testing the label container
        /// </summary>
        public TextBlock LabelContainer { get; set; }

        public DetailsAttribute ControlAttribute { get; set; }

        public TextBlock MessageBoard { get; set; }

        #endregion

        #region IWorkItemEditorWidget implementation

        /// <summary>
        /// Borad orientation of widget
        /// </summary>
        public bool IsLabelOrientationHorizontal()
        {
            return true;
        }

        /// <summary>
        /// whether the value component has an icon
        /// </summary>
        public bool HasIconDisplay()
        {
            return false;
        }

        /// <summary>
        /// Computed by CheckIfValueIsFilled: true only when an item is selected and it is not the
        /// attribute's null value.
        /// </summary>
        public bool HasValidValue {  get; private set; }

        /// <summary>
        /// Widget Updated with New Data Context
        /// </summary>
        /// <param name="context"></param>
        public virtual void SetWidgetDataContext(object context)
        {
            // Detached so that clearing and refilling the items does not fire SelectionChanged
            // into the save logic.
            UnSubscribeToEvents();
            // A context that is not a UIItemDTO array leaves the lists untouched; only IsModified
            // and validity are reset.
            UIItemDTO[] updatedValues = context as UIItemDTO[];
            if (updatedValues != null)
            {
                ComboDataContextView.Clear();
                this.categoryCompleteList.Clear();
                this.categoryViewList.Clear();
                try
                {
                    // An empty array leaves all three collections empty and skips the rebuild, so
                    // not even the more option is shown.
                    if (updatedValues.Length > 0)
                    {
                        for (int count = 0; count < updatedValues.Length; count++)
                        {
                            UIItemDTO item = updatedValues[count];
                            // An item without Arguments gets its Label as Arguments before it is
                            // stored in both lists.
                            if (String.IsNullOrEmpty(item.Arguments))
                            {
                                item.Arguments = item.Label;
                            }
                            this.categoryCompleteList.Add(item);
                            this.categoryViewList.Add(item);
                        }
                        GetAttributeValuesForComboboxDisplay();
                    }
                }
                catch (Exception ex)
                {
                    // Errors are logged and swallowed, so the lists may end up partly filled.
                    RTCTrace.Msg(TraceLevel.Error, "Error while setting Data Context EditorCategoryComboWidget" + ex.Message);
                }
            }
            IsModified = false;
            CheckIfValueIsFilled();
            SubscribeToEvents();
        }

        /// <summary>
        /// Widget Value updated with Current Value
        /// </summary>
        /// <param name="context"></param>
        public virtual void SetWidgetCurrentValue(object context)
        {
            // Shows a stored value without marking the widget modified or writing save data.
            UnSubscribeToEvents();
            this.IsValueSet = false;
            UIItemDTO selectedValue;
            if (context is CategoryDTO)
            {
                // A CategoryDTO is matched by Id against the complete list, not the trimmed view
                // list.
                selectedValue = this.categoryCompleteList.Find(one => one.Id == ((CategoryDTO)context).Id);

                if (selectedValue == null)
                {
                    CategoryDTO contextValue = context as CategoryDTO;
                    // An unknown category with an Id is turned into a UIItemDTO copying Id, icon
                    // and label; Arguments is set from Label only when the DTO's own Arguments is
                    // empty.
                    if (contextValue.Id != null)
                    {
                        selectedValue = new UIItemDTO
                        {
                            Id = contextValue.Id,
                            IconUrl = contextValue.IconUrl,
                            Label = contextValue.Label
                        };
                        if (String.IsNullOrEmpty(contextValue.Arguments))
                        {
                            selectedValue.Arguments = contextValue.Label;
                        }
                        this.categoryCompleteList.Add(selectedValue);
                        this.categoryViewList.Add(selectedValue);
                        GetAttributeValuesForComboboxDisplay();
                    }
                }
            }
            else
            {
                // Any other context is cast, and a non-UIItemDTO gives null, which skips straight
                // to the validity check.
                selectedValue = context as UIItemDTO;
            }

            if (selectedValue != null)
            {
                this.IsValueSet = true;
                try
                {
                    // A value with an Id becomes CurrentCategory, so the rebuild puts it first and
                    // the following loop finds it in the view list.
                    if (selectedValue.Id != null)
                    {
                        this.CurrentCategory = selectedValue;
                        GetAttributeValuesForComboboxDisplay();
                        foreach (UIItemDTO iter in categoryViewList)
                        {
                            if (iter.Id == selectedValue.Id)
                            {
                                this.CategoryComboBox.SelectedItem = iter;
                                this.IsValueSet = true;
                                break;
                            }
                        }
                        // If the value equals the attribute's null value, IsValueSet goes back to
                        // false, so an unassigned category does not count as set.
                        CategoryDTO nullV = WorkItemEditorPresentation.DefaultInstance.GetAttributeNullValue(this.AttributeIdentifier, this.EditorTab.GetEditorData().ProjectArea) as CategoryDTO;
                        if (nullV != null && nullV.Id == selectedValue.Id)
                        {
                            this.IsValueSet = false;
                        }
                    }
                    else
                    {
                        // A value without an Id is matched by Label only, and IsValueSet stays
                        // true.
                        foreach (UIItemDTO iter in categoryViewList)
                        {
                            if (iter.Label == selectedValue.Label)
                            {
                                this.CategoryComboBox.SelectedItem = iter;
                                break;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    RTCTrace.Msg(TraceLevel.Error, "Error while setting Data Context EditorCategoryComboWidget" + ex.Message);
                }
            }

            CheckIfValueIsFilled();
            SubscribeToEvents();
        }

        /// <summary>
        /// Resolves the context exactly as SetWidgetCurrentValue does, but a match is also written
        /// to the tab's save data and marks the page dirty.
        /// </summary>
        public void SetWidgetModifiedValue(Object context)
        {
            UnSubscribeToEvents();
            this.IsValueSet = false;
            UIItemDTO selectedValue;
            if (context is CategoryDTO)
            {
                selectedValue = this.categoryCompleteList.Find(one => one.Id == ((CategoryDTO)context).Id);

                if (selectedValue == null)
                {
                    CategoryDTO contextValue = context as CategoryDTO;
                    if (contextValue.Id != null)
                    {
                        selectedValue = new UIItemDTO
                        {
                            Id = contextValue.Id,
                            IconUrl = contextValue.IconUrl,
                            Label = contextValue.Label
                        };
                        if (String.IsNullOrEmpty(contextValue.Arguments))
                        {
                            selectedValue.Arguments = contextValue.Label;
                        }
                        this.categoryCompleteList.Add(selectedValue);
                        this.categoryViewList.Add(selectedValue);
                        GetAttributeValuesForComboboxDisplay();
                    }
                }
            }
            else
            {
                selectedValue = context as UIItemDTO;
            }

            if (selectedValue != null)
            {
                this.IsValueSet = true;
                try
                {
                    if (selectedValue.Id != null)
                    {
                        this.CurrentCategory = selectedValue;
                        GetAttributeValuesForComboboxDisplay();
                        foreach (UIItemDTO iter in categoryViewList)
                        {
                            if (iter.Id == selectedValue.Id)
                            {
                                this.CategoryComboBox.SelectedItem = iter;
                                // Saves the Id of the list entry, not of the context object, so
                                // the stored value is always one the combo box holds.
                                EditorTab.UpdateSaveAttributeData(AttributeIdentifier, iter.Id);
                                this.IsModified = true;
                                CheckIfValueIsFilled();
                                EditorTab.SetPageDirty(new EventArgs());
                                this.IsValueSet = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        foreach (UIItemDTO iter in categoryViewList)
                        {
                            // Entries without an Id are skipped, so a label match can only save a
                            // real category Id.
                            if (iter.Label == selectedValue.Label && !String.IsNullOrEmpty(iter.Id))
                            {
                                this.CategoryComboBox.SelectedItem = iter;
                                EditorTab.UpdateSaveAttributeData(AttributeIdentifier, iter.Id);
                                this.IsModified = true;
                                CheckIfValueIsFilled();
                                EditorTab.SetPageDirty(new EventArgs());
                                break;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    RTCTrace.Msg(TraceLevel.Error, "Error while setting Data Context EditorCategoryComboWidget" + ex.Message);
                }
            }
            // No final validity check here; HasValidValue is refreshed only when a match was
            // saved.
            SubscribeToEvents();
        }

        /// <summary>
        /// Left empty because every selection path already pushes its value through
        /// UpdateSaveAttributeData.
        /// </summary>
        public virtual void UpdateSaveDataInEditorTab()
        {
        }

        /// <summary>
        /// Clean up the unchanged event pointers to avoid deep copy or widget resuse
        /// </summary>
        public void CleanUp()
        {
            UnSubscribeToEvents();
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Runs when the more option is chosen; previousSelection is restored if the dialog is
        /// cancelled.
        /// </summary>
        private void HandleMoreCategoryOption(UIItemDTO previousSelection)
        {
            OpenWorkItemEditorData editorData = this.EditorTab.GetEditorData();

            // The picker gets the full editable value set from the editor data rather than the
            // trimmed view list, with the more option moved to the end.
            UIItemDTO[] categoryItems = editorData.GetWorkItemEditablePropertiesMap(this.AttributeIdentifier);
            List<UIItemDTO> allCategories = categoryItems != null && categoryItems.Length > 0 ? new List<UIItemDTO>(categoryItems) : new List<UIItemDTO>();

            UIItemDTO moreOption = WorkItemUIConstants.MORE_OPTION;
            if (allCategories.Contains(moreOption))
            {
                allCategories.Remove(moreOption);
            }
            allCategories.Add(moreOption);

            WorkItemsSessionCache sessionCache = WorkItemsSessionCacheManager.DefaultInstance.GetSessionCache(editorData.ProjectArea);
            CategoryPickerDialog pd = new CategoryPickerDialog(this, allCategories.ToArray());

            WPFUtil.ShowModalDialog(pd);

            UIItemDTO newProp = null;
            // A null or false DialogResult counts as cancel.
            if (pd.DialogResult ?? false)
            {
                newProp = pd.SelectedCategory;
            }

            if (newProp is UIItemDTO)
            {
                // If the picked Id is already in the view list, that existing instance is used, so
                // SelectedItem is set to an object that is among the combo's items.
                UIItemDTO nullOrMatchingCategory = UpdateCategoryValues(newProp);
                if (nullOrMatchingCategory != null)
                {
                    newProp = nullOrMatchingCategory;
                }

                // Added to the session MRU cache so later rebuilds place it near the top.
                sessionCache.AddCategory(newProp);
                this.CurrentCategory = newProp;
                GetAttributeValuesForComboboxDisplay();
                // This runs while InSelectionProgress is false, so the nested SelectionChanged
                // does nothing; that is why the save and the change event are issued explicitly
                // below.
                CategoryComboBox.SelectedItem = newProp as UIItemDTO;
                EditorTab.UpdateSaveAttributeData(AttributeIdentifier, CurrentCategory.Id);
                EditorTab.PropertyValueChangedEventMediator.RaiseOnEditorAttributePropertyValueChangedEvent(AttributeIdentifier, CurrentCategory.Id, EditorTab.GetEditorData().ItemId);
            }
            else if (previousSelection != null)
            {
                // On cancel, the previous selection is restored, or the selection is cleared when
                // there was none.
                CategoryComboBox.SelectedItem = previousSelection;
            }
            else
            {
                CategoryComboBox.SelectedIndex = -1;
            }
            CheckIfValueIsFilled();
        }

        /// <summary>
        /// Copies the view list into a new list and appends category if no entry has the same Id.
        /// It returns the matching entry or null. Example: view [A, B, More] and picked C gives [A,
        /// B, More, C] and returns null; the next rebuild then moves More back to the end.
        /// </summary>
        private UIItemDTO UpdateCategoryValues(UIItemDTO category)
        {
            UIItemDTO nullOrMatchingCategory = null;
            if (category != null)
            {
                List<UIItemDTO> tempValues = new List<UIItemDTO>();
                bool valueFound = false;
                if (categoryViewList != null && categoryViewList.Count > 0)
                {
                    foreach (UIItemDTO tmpCategory in categoryViewList)
                    {
                        if (tmpCategory.Id.Equals(category.Id))
                        {
                            valueFound = true;
                            nullOrMatchingCategory = tmpCategory;
                        }
                        tempValues.Add(tmpCategory);
                    }
                }
                if (!valueFound)
                {
                    tempValues.Add(category);
                }
                categoryViewList = tempValues;
            }
            return nullOrMatchingCategory;
        }

        /// <summary>
        /// Rebuilds the shown items from a copy of categoryViewList: MRU categories go in at the
        /// front, then CurrentCategory at position 0, the result is trimmed to five, and the more
        /// option is appended. Example: 7 entries after the insertions are cut to the first 5, then
        /// More is added, for 6 shown.
        /// </summary>
        private void GetAttributeValuesForComboboxDisplay()
        {
            ComboDataContextView.Clear();
            List<UIItemDTO> categoryItems = this.categoryViewList;
            List<UIItemDTO> cleansedValues = categoryItems != null && categoryItems.Count > 0 ? new List<UIItemDTO>(categoryItems) : new List<UIItemDTO>();

            //fill in MRU and current selected target categoryUIItemDTO first
            WorkItemsSessionCache sessionCache = WorkItemsSessionCacheManager.DefaultInstance.GetSessionCache(this.EditorTab.GetEditorData().ProjectArea);
            int i = 0;
            foreach (UIItemDTO tmpCategory in sessionCache.MRUCategories)
            {
                // MRU categories go in at positions 0, 1, 2 and so on in cache order, and
                // CurrentCategory is inserted ahead of them afterwards.
                EditorWorkItemUtils.InsertUIItemToList(cleansedValues, i++, tmpCategory);
            }

            if (CurrentCategory != null) 
            {
                // The helper's return value replaces CurrentCategory, which keeps it tied to the
                // entry that is actually in the list.
                CurrentCategory = EditorWorkItemUtils.InsertUIItemToList(cleansedValues, 0, CurrentCategory);
            }

            // Entries beyond the cap are dropped here, before the more option is handled.
            if (cleansedValues.Count > MaxDisplayedComboBox)
            {
                cleansedValues.RemoveRange(MaxDisplayedComboBox, cleansedValues.Count - MaxDisplayedComboBox);                
            }

            {               
                UIItemDTO moreOption = WorkItemUIConstants.MORE_OPTION;
                // Removing and appending again makes the more option appear exactly once and
                // always last, even if it fell within the first five.
                if (cleansedValues.Contains(moreOption))
                {
                    cleansedValues.Remove(moreOption);
                }
                cleansedValues.Add(moreOption);

                // Because the trimmed list replaces categoryViewList, entries cut by the cap are
                // gone from later rebuilds; only categoryCompleteList still holds them.
                categoryViewList = cleansedValues;                    
                foreach (UIItemDTO item in cleansedValues)
                {
                    ComboDataContextView.Add(item);
                }
            }
        }

        #endregion

        #region Event/Event Handler

        private void CategoryComboBox_SelectionChanged(Object sender, SelectionChangedEventArgs e)
        {
            // Selection events raised before an editor tab is attached are ignored.
            if (EditorTab == null)
            {
                return;
            }

            if (InSelectionProgress)
            {
                InSelectionProgress = false;
                try
                {
                    Object item = CategoryComboBox.SelectedItem;
                    // The item being replaced is taken from RemovedItems so a cancelled picker can
                    // restore it.
                    Object formerItem = e.RemovedItems != null && e.RemovedItems.Count > 0 ? e.RemovedItems[0] : null;

                    // Validity is refreshed before any save, based on the new selection.
                    CheckIfValueIsFilled();

                    if (item is UIItemDTO)
                    {
                        // The page is marked dirty even for the more option, before the dialog
                        // outcome is known.
                        EditorTab.SetPageDirty(e);
                        if (item.Equals(WorkItemUIConstants.MORE_OPTION))
                        {
                            HandleMoreCategoryOption(formerItem as UIItemDTO);
                        }
                        else
                        {
                            // Saves the chosen Id and then raises the change event that dependant
                            // widgets listen for.
                            EditorTab.UpdateSaveAttributeData(AttributeIdentifier, ((UIItemDTO)item).Id);
                            EditorTab.PropertyValueChangedEventMediator.RaiseOnEditorAttributePropertyValueChangedEvent(AttributeIdentifier, ((UIItemDTO)item).Id, EditorTab.GetEditorData().ItemId);
                        }
                    }
                }
                catch (Exception ex)
                {
                    RTCTrace.Msg(TraceLevel.Error, "Error while setting Data Context EditorCategoryComboWidget" + ex.Message);
                }
                // Reset after the try/catch, so an exception never leaves the guard stuck at
                // false.
                InSelectionProgress = true;
            }
        }

        void EditorCategoryComboWidget_OnEditorAttributePropertyValueChanged(object sender, EventArgs e)
        {
            WorkItemAttributePropertyChangedEventArgs args = e as WorkItemAttributePropertyChangedEventArgs;
            // Events without attribute data, or with an empty attribute id or value, are ignored.
            if (args == null || String.IsNullOrEmpty(args.PropertyAttributeId) || String.IsNullOrEmpty(args.PropertyAttributeValue))
            {
                return;
            }

            // Only changes on the same work item count, since the mediator may carry events for
            // other items.
            if (args.WorkItemItemId.Equals(EditorTab.GetEditorData().ItemId))
            {
                List<String> dependantAttributes = this.ControlAttribute.GetDependantAttributes();
                if (dependantAttributes != null && dependantAttributes.Contains(args.PropertyAttributeId))
                {
                    // The value list is refetched only when the attribute has no script value
                    // providers.
                    if (this.ControlAttribute.GetScriptvalueProviders() == null || this.ControlAttribute.GetScriptvalueProviders().Count < 1)
                    {
                        FetchandUpdateValues(args);
                    }
                }
            }
        }

        private void FetchandUpdateValues(WorkItemAttributePropertyChangedEventArgs args)
        {
            // Progress is shown without a modal dialog in MessageBoard, while OperationRunner runs
            // the fetch and then calls SetUpdatedValues with the result.
            IProgressViewer progressViewer = ClientUIEnvironment.CurrentClientUIProvider.GetNonModalStatusViewer(this, WorkItemUILibraryResources.AttributeFactory_FETCHING_ATTRIBUTE_VALUES, this.MessageBoard);

            OperationRunner<WorkItemAttributePropertyChangedEventArgs, UIItemDTO[]> operationRunner = new OperationRunner<WorkItemAttributePropertyChangedEventArgs, UIItemDTO[]>(progressViewer);
            operationRunner.Run(GetAttributeUpdatedValues, args, SetUpdatedValues);
        }

        private void SetUpdatedValues(WorkItemAttributePropertyChangedEventArgs argument, UIItemDTO[] result, Boolean iscanceled, Exception error)
        {
            // A cancelled fetch leaves the current list and selection as they are.
            if (iscanceled)
                return;

            if (error != null)
            {
                // Fetch errors are shown to the user with the attribute label and also traced.
                ExceptionHandler.Handle(WorkItemUILibraryResources.ERROR_TITLE, string.Format(WorkItemUILibraryResources.ERROR_CHANGING_WORK_ITEM_ATTRIBUTE, this.ControlAttribute.Label), error);
                RTCTrace.Msg(TraceLevel.Warning, error.Message);
            }
            else
            {
                try
                {
                    // The selection is captured before SetWidgetDataContext clears the lists;
                    // SetWidgetCurrentValue then makes it CurrentCategory again, so the rebuild
                    // puts it first even if the fetched values lack it.
                    UIItemDTO selectedItem = this.CategoryComboBox.SelectedItem as UIItemDTO;
                    SetWidgetDataContext(result);
                    if (selectedItem != null)
                    {
                        SetWidgetCurrentValue(selectedItem);
                    }
                }
                catch (Exception ex)
                {
                    RTCTrace.Msg(TraceLevel.Warning,"EditorCategoryComboWidget::SetUpdatedValues: errors "+ex);
                }
            }
        }

        private UIItemDTO[] GetAttributeUpdatedValues(WorkItemAttributePropertyChangedEventArgs argument, IProgressMonitor monitor)
        {
            // Five work units are declared for the progress monitor.
            monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.AttributeFactory_FETCHING_ATTRIBUTE_VALUES, 5);
            try
            {
                IWorkItemClient workItemClient = WorkItemClient.DefaultInstance;
                // The type identifier from the editor data's Type is used when present, otherwise
                // TypeId.
                String workItemType = (this.EditorTab.GetEditorData() != null) && (this.EditorTab.GetEditorData().Type != null) ? this.EditorTab.GetEditorData().Type.Identifier : this.EditorTab.GetEditorData().TypeId;
                // Values are requested for this attribute with the one changed dependant attribute
                // and its new value as the only condition.
                return workItemClient.GetValues(this.EditorTab.GetEditorData().ProjectArea, workItemType, this.AttributeIdentifier, new String[] { argument.PropertyAttributeId }, new String[] { argument.PropertyAttributeValue }, monitor);
            }
            finally
            {
                // Done runs in finally, so the monitor is closed even when GetValues throws.
                ProgressMonitorUtil.Done(monitor);
            }
        }

        private void CheckIfValueIsFilled()
        {
            if (this.nullValue == null)
            {
                // Fetched once and cached; later calls reuse it.
                this.nullValue = LightWeightWorkItemEditorPresentation.DefaultInstance.GetAttributeNullValue(this.AttributeIdentifier, this.EditorTab.GetEditorData().ProjectArea) as UIItemDTO;
            }
            UIItemDTO selectedValue = this.CategoryComboBox.SelectedItem as UIItemDTO;
            if (selectedValue != null)
            {
                // Valid means the selected Id differs from the null value's Id, and any selection
                // counts as valid when no null value is known. Example: null Id "x" with selected
                // Id "x" gives false.
                this.HasValidValue = this.nullValue != null ? !selectedValue.Id.Equals(this.nullValue.Id) : true;
            }
            else
            {
                // Nothing selected, for example after a cancelled picker with no previous value,
                // counts as invalid.
                this.HasValidValue = false;
            }
        }

        #endregion
    }
}
