using System;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.workitem.client;
using com.ibm.team.workitem.ui.editors.presentation;
using com.ibm.team.workitem.query.rest.dto;
using System.Collections.ObjectModel;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.workitem.ui.workitemhistory.events;
using System.Collections.Generic;
using com.ibm.team.workitem.ui.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.workitem.ui.editors.openworkitem;
using com.ibm.team.workitem.ui.dialogs.iterationpicker;
using System.Linq;
using com.ibm.team.workitem.ui.editors.utils;
using com.ibm.team.workitem.ui.editors.tabcontrols;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui.wpf;
using System.Diagnostics;

namespace com.ibm.team.workitem.ui.editors.widgets
{
    public partial class EditorTargetComboWidget : UserControl, IWorkItemEditorWidget
    {

        /// <summary>
        /// The visible list keeps at most this many iteration entries; the "More..." entry is
        /// always appended after them, so up to 6 rows show. With 8 candidates, entries 6 to 8 are
        /// dropped before "More..." is added.
        /// </summary>
        private const int MaxDisplayedComboBox = 5;

        /// <summary>
        /// Boolean to track whether the selection has been completed (Avoid repeated selections)
        /// </summary>
        private bool InSelectionProgress = true;

        /// <summary>
        /// This is the combobox data context. All the view has to have is this and 
        /// the combobox(TargetComboBox) as the combobox items will be bound to this(ComboDataContextView).
        /// </summary>
        private ObservableCollection<IterationDTO> ComboDataContextView;

        /// <summary>
        /// Backing list for the combo in display order; after each rebuild its last element is
        /// MORE_ITERATION.
        /// </summary>
        private List<IterationDTO> targetList;
        /// <summary>
        /// Kept so that each rebuild puts the work item's own iteration at the top of the list,
        /// ahead of the recently used ones.
        /// </summary>
        private IterationDTO currentTarget;

        //Cache the value to avoid backend call
        private UIItemDTO nullValue;

        /// <summary>
        /// The combo binds to ComboDataContextView through its DataContext, so the list is changed
        /// only by clearing and refilling that same collection, never by replacing it.
        /// </summary>
        public EditorTargetComboWidget()
        {
            InitializeComponent();
            ComboDataContextView = new ObservableCollection<IterationDTO>();
            TargetComboBox.DataContext = ComboDataContextView;
            targetList = new List<IterationDTO>();
        }
        /// <summary>
        /// Handles the selection change of the target combobox
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TargetComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection changes that arrive before the widget is attached to an editor tab are
            // ignored, because every branch below needs the tab.
            if (null == EditorTab)
            {
                return;
            }
            if (InSelectionProgress)
            {
                InSelectionProgress = false;

                try
                {
                    /*
                    *  Apart from the actual target values, the list holds a special "More..." option that
                    *  brings up the SetIteration dialog if the user can not find the value in the drop down list.
                    */
                    EditorTab.SetPageDirty(e);

                    var value = TargetComboBox.SelectedItem;
                    // The removed item is the selection before this change. It is passed along so
                    // that cancelling the "More..." dialog can put it back.
                    var pervValue = e.RemovedItems != null && e.RemovedItems.Count > 0 ? e.RemovedItems[0] : null;
                    if (value is IterationDTO)
                    {
                        // Choosing "More..." does not store a value. It opens the picker, and only
                        // the iteration picked there is saved.
                        if (value.Equals(WorkItemUIConstants.MORE_ITERATION))
                        {
                            HandleMoreTargetOption(pervValue as IterationDTO);
                        }
                        else
                        {
                            // The new iteration is saved before the change event is raised, so
                            // listeners see saved data that already matches the event.
                            this.EditorTab.UpdateSaveAttributeData(AttributeIdentifier, ((IterationDTO)value).Id);
                            // raise event
                            this.EditorTab.PropertyValueChangedEventMediator.RaiseOnEditorAttributePropertyValueChangedEvent(AttributeIdentifier, ((IterationDTO)value).Id, this.EditorTab.GetEditorData().ItemId);
                        }
                    }
                }
                catch (Exception ex)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "Error in EditorTargetComboWidget:TargetComboBox_SelectionChanged" + ex.Message);
                }

                // Reset outside the try block so that an exception during handling cannot leave
                // further selections ignored for good.
                InSelectionProgress = true;
            }

        }

        /// <summary>
        /// Handles the value change of Other attributes lead to the attribute value change 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EditorTargetComboWidget_OnEditorAttributePropertyValueChanged(object sender, EventArgs e)
        {
            WorkItemAttributePropertyChangedEventArgs args = e as WorkItemAttributePropertyChangedEventArgs;

            // A change with no attribute id or an empty value cannot be used to filter values, so
            // no refetch is done.
            if (args == null || string.IsNullOrEmpty(args.PropertyAttributeId) || string.IsNullOrEmpty(args.PropertyAttributeValue))
            {
                return;
            }
            // The mediator can carry changes from other open work items; only changes to this item
            // matter here.
            if (args.WorkItemItemId.Equals(EditorTab.GetEditorData().ItemId))
            {
                List<String> deps = ControlAttribute.GetDependantAttributes();
                // The list is refetched only when the changed attribute is declared as a
                // dependency, and only when no script value provider is configured for this
                // attribute.
                if (deps != null && deps.Contains(args.PropertyAttributeId) && (ControlAttribute.GetScriptvalueProviders() == null || ControlAttribute.GetScriptvalueProviders().Count < 1))
                {
                    FetchandUpdateValues(args);
                }
            }


        }

        /// <summary>
        /// Fetches the Iteration values and updates the Iteration combo box.
        /// </summary>

        private void FetchandUpdateValues(WorkItemAttributePropertyChangedEventArgs args)
        {

            IProgressViewer statusViewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(this, WorkItemUILibraryResources.AttributeFactory_FETCHING_ATTRIBUTE_VALUES);
            OperationRunner<WorkItemAttributePropertyChangedEventArgs, UIItemDTO[]> opr = new OperationRunner<WorkItemAttributePropertyChangedEventArgs, UIItemDTO[]>(statusViewer);

            // GetAttributeUpdatedValues fetches with the progress monitor, and SetUpdatedValues
            // then gets the result, the cancel flag and any error.
            opr.Run(GetAttributeUpdatedValues,
                    args,
                    SetUpdatedValues);

        }

        /// <summary>
        /// Sets the values of the combobox once the values are fetched.
        /// </summary>

        private void SetUpdatedValues(WorkItemAttributePropertyChangedEventArgs argument, UIItemDTO[] result, bool iscanceled, Exception error)
        {
            // If the fetch was cancelled, the current list and selection stay as they are.
            if (iscanceled)
            {
                return;
            }
            if (null != error)
            {
                ExceptionHandler.Handle(WorkItemUILibraryResources.ERROR_TITLE, string.Format(WorkItemUILibraryResources.ERROR_CHANGING_WORK_ITEM_ATTRIBUTE, ControlAttribute.Label), error);
                RTCTrace.Msg(TraceLevel.Warning, error.Message);
                return;
            }
            try
            {
                //fix to avoid selectionchanged event handler causing issues with target control.
                var previousTarget = TargetComboBox.SelectedItem;
                // Rebuilding the list clears the combo's items, which drops the selection. The
                // earlier item is read first so it can be selected again after the rebuild.
                SetWidgetDataContext(result);
                if ((null != previousTarget) && previousTarget is IterationDTO)
                {
                    SetWidgetCurrentValue(previousTarget);
                }
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Warning, "EditorTargetComboWidget::SetUpdatedValues: errors " + ex);
            }

        }

        /// <summary>
        /// Fetches the values of the combobox
        /// </summary>

        private UIItemDTO[] GetAttributeUpdatedValues(WorkItemAttributePropertyChangedEventArgs argument, IProgressMonitor monitor)
        {

            // Work is reported in 5 units. Done in the finally block closes the monitor whether
            // GetValues returns or throws.
            monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.AttributeFactory_FETCHING_ATTRIBUTE_VALUES, 5);

            try
            {
                // The type identifier comes from the Type object when there is one; otherwise the
                // stored TypeId is used.
                String workItemTypeId = EditorTab.GetEditorData() != null && EditorTab.GetEditorData().Type != null ? EditorTab.GetEditorData().Type.Identifier : EditorTab.GetEditorData().TypeId;
                return WorkItemClient.DefaultInstance.GetValues(EditorTab.GetEditorData().ProjectArea, workItemTypeId, AttributeIdentifier, new string[] { argument.PropertyAttributeId }, new string[] { argument.PropertyAttributeValue }, monitor);
            }
            finally
            {
                ProgressMonitorUtil.Done(monitor);
            }

        }

        /// <summary>
        /// Makes an IterationDTO copy of a plain UIItemDTO so every combo entry is the same type.
        /// The copy is never marked as current, so it gets no arrow prefix. Null input gives null.
        /// </summary>
        private IterationDTO getIterationDTO(UIItemDTO dto)
        {
            if (null == dto)
            {
                return null;
            }
            return new IterationDTO()
            {
                Id = dto.Id,
                IconUrl = dto.IconUrl,
                Label = dto.Label,
                Name = dto.Name,
                Current = false,
                IsArchived = dto.IsArchived,
                IsNullValue = dto.IsNullValue
            };
        }

        #region IWorkItemEditorWidget Members

        /// <summary>
        /// Subscribing to events added.
        /// </summary>
        public void SubscribeToEvents()
        {
            TargetComboBox.SelectionChanged += new SelectionChangedEventHandler(TargetComboBox_SelectionChanged);
            if (EditorTab != null)
            {
                this.EditorTab.PropertyValueChangedEventMediator.OnEditorAttributePropertyValueChanged += new EventHandler(EditorTargetComboWidget_OnEditorAttributePropertyValueChanged);
            }
        }

        /// <summary>
        /// Unsubscribing to events of the control.
        /// </summary>
        public void UnSubscribeToEvents()
        {
            TargetComboBox.SelectionChanged -= new SelectionChangedEventHandler(TargetComboBox_SelectionChanged);
            if (EditorTab != null)
            {
                this.EditorTab.PropertyValueChangedEventMediator.OnEditorAttributePropertyValueChanged -= new EventHandler(EditorTargetComboWidget_OnEditorAttributePropertyValueChanged);
            }
        }

        /// <summary>
        /// Gets or sets the almost-parent host editor tab.
        /// </summary>
        public IWorkItemEditorTab EditorTab { get; set; }

        /// <summary>
        /// target attribute Identifier
        /// </summary>
        public string AttributeIdentifier { get; set; }

        /// <summary>
        /// Gets or sets the ID of the widget.
        /// </summary>
        public string WidgetIdentifier { get; set; }

        /// <summary>
        /// Specifies whether the value of the control is modified by the user interaction.        
        /// </summary>
        public bool IsModified { get; set; }

        /// <summary>
        /// Specifies whether the Target is filled with any value .        
        /// </summary>
        public bool IsValueSet { get; set; }

        /// <summary>
        /// Gets or sets the TextBlock that contains the label for the control.
        /// </summary>
        public TextBlock LabelContainer { get; set; }

        /// <summary>
        /// Gets or sets the presentation control attribute for the widget.
        /// </summary>
        public DetailsAttribute ControlAttribute { get; set; }

        /// <summary>
        /// Gets or sets the MessageBoard control if any for the widget.
        /// </summary>
        public TextBlock MessageBoard { get; set; }

        /// <summary>
        /// Specifies whether the control has a valid value for the target.
        /// </summary>
        public bool HasValidValue
        {
            get
            {
                return CheckIfValueIsFilled();
            }
        }

        /// <summary>
        /// Tells whether the label is horizontal or vertical
        /// </summary>
        public bool IsLabelOrientationHorizontal()
        {
            return true;
        }

        /// <summary>
        /// Always returns false for this control.
        /// </summary>
        /// <returns>False</returns>
        public bool HasIconDisplay()
        {
            return false;
        }

        /// <summary>
        /// Sets the data context of the widget.
        /// </summary>       
        public virtual void SetWidgetDataContext(object context)
        {
            // Events are unsubscribed while the list is rebuilt so that clearing and refilling it
            // does not raise SelectionChanged as if the user had chosen something.
            UnSubscribeToEvents();
            UIItemDTO[] tempList = context as UIItemDTO[];
            if (null != tempList)
            {
                //empty the data context.
                ComboDataContextView.Clear();
                targetList.Clear();
                foreach (UIItemDTO dto in tempList)
                {
                    if (dto is IterationDTO)
                    {
                        IterationDTO target = dto as IterationDTO;
                        if (target.Current)
                        {
                            // The current iteration gets an arrow prefix on its label. The label
                            // of the DTO passed in is changed directly.
                            target.Label = string.Format(" -> {0}", target.Label);
                        }
                        targetList.Add(target);
                    }
                    else
                    {
                        targetList.Add(getIterationDTO(dto));
                    }

                }
                GetAttributeValuesForComboboxDisplay();
            }
            SubscribeToEvents();
        }


        /// <summary>
        /// Sets the current value of the target
        /// </summary>
        public virtual void SetWidgetCurrentValue(object context)
        {
            this.UnSubscribeToEvents();

            IterationDTO target = null;

            if (context is IterationDTO)
            {
                target = context as IterationDTO;
            }
            else if (context is UIItemDTO)
            {
                target = getIterationDTO(context as UIItemDTO);
            }

            IsValueSet = true;

            if (null != target)
            {
                if (null != target.Id)
                {
                    currentTarget = target;
                    GetAttributeValuesForComboboxDisplay();
                    foreach (IterationDTO tar in ComboDataContextView)
                    {
                        if (tar.Id == target.Id)
                        {
                            TargetComboBox.SelectedItem = tar;
                            break;
                        }
                    }
                }
                else
                {
                    // A target without an id is matched by its label instead of its id.
                    foreach (IterationDTO tar in ComboDataContextView)
                    {
                        if (tar.Label == target.Label)
                        {
                            TargetComboBox.SelectedItem = tar;
                            break;
                        }
                    }
                }
                // The attribute's configured null value counts as having no value set, so
                // IsValueSet is cleared when the selection matches it.
                UIItemDTO nullValue = WorkItemEditorPresentation.DefaultInstance.GetAttributeNullValue(this.AttributeIdentifier, this.EditorTab.GetEditorData().ProjectArea) as UIItemDTO;
                if (null != nullValue)
                {
                    if (null != nullValue.Id && nullValue.Id == target.Id)
                    {
                        IsValueSet = false;
                    }
                }
            }
            this.SubscribeToEvents();
        }

        /// <summary>
        /// Sets the widget value as modified value.
        /// </summary>       
        public void SetWidgetModifiedValue(object context)
        {
            this.UnSubscribeToEvents();
            IterationDTO target = null;

            if (context is IterationDTO)
            {
                target = context as IterationDTO;
            }
            else if (context is UIItemDTO)
            {
                target = getIterationDTO(context as UIItemDTO);
            }

            IsValueSet = true;

            if (null != target)
            {
                if (null != target.Id)
                {
                    currentTarget = target;
                    GetAttributeValuesForComboboxDisplay();
                    foreach (IterationDTO tar in ComboDataContextView)
                    {
                        if (tar.Id == target.Id)
                        {
                            TargetComboBox.SelectedItem = tar;
                            // Unlike SetWidgetCurrentValue, this saves the value and marks the
                            // page dirty, because it stands for a changed value.
                            this.EditorTab.UpdateSaveAttributeData(AttributeIdentifier, tar.Id);
                            this.EditorTab.SetPageDirty(new EventArgs());
                            IsModified = true;
                            break;
                        }
                    }
                }

                UIItemDTO nullValue = WorkItemEditorPresentation.DefaultInstance.GetAttributeNullValue(this.AttributeIdentifier, this.EditorTab.GetEditorData().ProjectArea) as UIItemDTO;
                if (null != nullValue)
                {
                    if (null != nullValue.Id && nullValue.Id == target.Id)
                    {
                        IsValueSet = false;
                    }
                }
            }
            this.SubscribeToEvents();
        }

        /// <summary>
        /// Responsible to update the save data to the editor data on demand.
        /// </summary>
        public virtual void UpdateSaveDataInEditorTab()
        {
        }

        /// <summary>
        /// CleanUp any object or if everything is fine then leave the method empty.
        /// </summary>
        public void CleanUp()
        {
            UnSubscribeToEvents();
        }

        #endregion

        /// <summary>
        /// Determines if the user has selected anything in the combo box to indicate the value has been set
        /// </summary>
        /// <returns></returns>
        private Boolean CheckIfValueIsFilled()
        {
            if (null == nullValue)
            {
                nullValue = LightWeightWorkItemEditorPresentation.DefaultInstance.GetAttributeNullValue(AttributeIdentifier, EditorTab.GetEditorData().ProjectArea) as UIItemDTO;
            }
            IterationDTO tmp = TargetComboBox.SelectedItem as IterationDTO;
            if (null != tmp)
            {
                // Returns true when no null value is known or the selected id differs from the
                // null value's id.
                if (null == nullValue || !string.Equals(tmp.Id, nullValue.Id))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Open iteration picker UI
        /// </summary>
        /// <param name="previousSelection"></param>
        private void HandleMoreTargetOption(IterationDTO previousSelection)
        {
            OpenWorkItemEditorData editorData = EditorTab.GetEditorData();
            UIItemDTO[] wiIterations = editorData.GetWorkItemEditablePropertiesMap(AttributeIdentifier);
            List<IterationDTO> final = new List<IterationDTO>();
            if (null != wiIterations && wiIterations.Length > 0)
            {
                for (int i = 0; i < wiIterations.Length; i++)
                {
                    if (wiIterations[i] is IterationDTO)
                    {
                        final.Add(wiIterations[i] as IterationDTO);
                    }
                    else
                    {
                        final.Add(getIterationDTO(wiIterations[i]));
                    }
                }
            }

            IterationDTO moreIteration = WorkItemUIConstants.MORE_ITERATION;
            // The sentinel is moved to the end of the list given to the picker, so it appears only
            // once and always last.
            if (final.Contains(moreIteration))
            {
                final.Remove(moreIteration);
            }
            final.Add(moreIteration);
            UIItemDTO[] iterations = final.ToArray();

            IterationPickerDialog iterationPicker = new IterationPickerDialog(this, iterations);

            WPFUtil.ShowModalDialog(iterationPicker);

            UIItemDTO target = null;
            if (true == iterationPicker.DialogResult)
            {
                target = iterationPicker.SelectedIteration;
            }

            if (null != target)
            {
                // If the picked iteration is already in the list, that existing instance is used.
                // The combo selects items by reference, so a fresh copy would not match any entry.
                IterationDTO existing = UpdateTargetValues(target);

                if (null != existing)
                {
                    target = existing;
                }

                //save in work item session cache
                WorkItemsSessionCache sessionCache = WorkItemsSessionCacheManager.DefaultInstance.GetSessionCache(editorData.ProjectArea);
                // The pick is recorded in the project area's session cache, and the cached recent
                // targets are placed near the top on every rebuild.
                sessionCache.AddTarget(target);

                if (target is IterationDTO)
                {
                    this.currentTarget = target as IterationDTO;
                }
                else
                {
                    this.currentTarget = getIterationDTO(target);
                }

                GetAttributeValuesForComboboxDisplay();
                // target is set to the existing list instance when one is found, so this selection
                // matches an item in the rebuilt list.
                TargetComboBox.SelectedItem = target;
                this.EditorTab.UpdateSaveAttributeData(AttributeIdentifier, target.Id);
                this.EditorTab.PropertyValueChangedEventMediator.RaiseOnEditorAttributePropertyValueChangedEvent(AttributeIdentifier, target.Id, this.EditorTab.GetEditorData().ItemId);
            }
            else
            {
                if (null != previousSelection)
                {
                    TargetComboBox.SelectedItem = previousSelection;
                }
                else
                {
                    // With no earlier selection to restore after a cancel, the selection is
                    // cleared so "More..." does not stay selected.
                    TargetComboBox.SelectedIndex = -1;
                }
            }
        }

        /// <summary>
        /// update target dto value pool
        /// </summary>
        /// <param name="target"></param>
        /// <returns>Exist target DTO</returns>
        private IterationDTO UpdateTargetValues(UIItemDTO target)
        {
            IterationDTO targetDTO = null;
            if (null != target)
            {
                List<IterationDTO> temp = new List<IterationDTO>();
                bool found = false;
                if (null != targetList && targetList.Count > 0)
                {
                    foreach (IterationDTO dto in targetList)
                    {
                        // dto.Id is assumed non-null here; the MORE_ITERATION entry in targetList
                        // is compared like any other entry.
                        if (dto.Id.Equals(target.Id))
                        {
                            found = true;
                            targetDTO = dto;
                        }
                        temp.Add(dto);
                    }
                }
                if (!found)
                {
                    if (target is IterationDTO)
                    {
                        temp.Add(target as IterationDTO);
                    }
                    else
                    {
                        temp.Add(getIterationDTO(target));
                    }
                }
                // The list is replaced rather than changed in place; a picked iteration that was
                // not found is appended at the end.
                targetList = temp;
            }
            return targetDTO;
        }


        /// <summary>
        /// Gets the attribute values to display in the target picker combobox
        /// </summary>       
        private void GetAttributeValuesForComboboxDisplay()
        {
            //fist clear the existing values            
            ComboDataContextView.Clear();

            List<IterationDTO> allTargets = targetList;
            List<UIItemDTO> final = new List<UIItemDTO>();

            if (null != allTargets && allTargets.Count > 0)
            {
                final.AddRange(allTargets.Select(iterationDto => iterationDto));
            }

            //Sort and pull MRU items and add to same list
            WorkItemsSessionCache sessionCache = WorkItemsSessionCacheManager.DefaultInstance.GetSessionCache(EditorTab.GetEditorData().ProjectArea);
            int k = 0;
            // Recently used targets are inserted from index 0 upward, so they keep the cache's
            // order ahead of the remaining values.
            foreach (UIItemDTO dto in sessionCache.MRUTargets)
            {
                EditorWorkItemUtils.InsertUIItemToList(final, k++, dto);
            }

            if (null != currentTarget)
            {
                // The current target is inserted last at index 0, so it is always the first entry.
                // The entry already in the list, if one matched, is used from then on as the current target.
                UIItemDTO target = EditorWorkItemUtils.InsertUIItemToList(final, 0, this.currentTarget);
                if (target is IterationDTO)
                {
                    currentTarget = target as IterationDTO;
                }
                else
                {
                    currentTarget = getIterationDTO(target);
                }
            }

            //add more... option
            UIItemDTO targetMoreOption = WorkItemUIConstants.MORE_ITERATION;
            final.RemoveAll(item => targetMoreOption.Equals(item));
            //limit the items to show
            if (final.Count > MaxDisplayedComboBox)
            {
                final.RemoveRange(MaxDisplayedComboBox, final.Count - MaxDisplayedComboBox);
            }
            //reset sequence
            targetList.Clear();
            foreach (var target in final)
            {
                if (target is IterationDTO)
                {
                    targetList.Add(target as IterationDTO);
                }
                else
                {
                    targetList.Add(getIterationDTO(target));
                }
            }
            // The sentinel is appended after the cut, so it never counts toward the limit of five
            // entries and is always the last row.
            targetList.Add(WorkItemUIConstants.MORE_ITERATION);

            foreach (var target in targetList)
            {
                ComboDataContextView.Add(target);
            }
        }
    }
}
