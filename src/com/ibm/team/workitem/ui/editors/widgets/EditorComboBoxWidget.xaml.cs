using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.workitem.ui.editors.presentation;
using com.ibm.team.workitem.ui.editors.tabcontrols;
using com.ibm.team.workitem.query.rest.dto;
using System.Collections.ObjectModel;
using com.ibm.team.workitem.client;
using com.ibm.team.workitem.ui.workitemhistory.events;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui.wpf;
using System.Diagnostics;
using com.ibm.team.workitem.ui.dialogs.editorinputs;
using com.ibm.team.workitem.ui.resources;

namespace com.ibm.team.workitem.ui.editors.widgets
{
    /// <summary>
    /// Interaction logic for EditorComboBoxWidget.xaml
    /// </summary>
    public partial class EditorComboBoxWidget : System.Windows.Controls.UserControl, IWorkItemEditorWidget
    {
        /// <summary>
        /// Items bound to EditorComboBox. They are changed in place with Clear, Add and Insert and
        /// never reassigned, so the binding set in the constructor stays valid.
        /// </summary>
        private ObservableCollection<UIItemDTO> ComboWidgerDataContext;
        /// <summary>
        /// Re-entrancy guard for EditorComboBox_SelectionChanged, true while no selection is being
        /// handled. The handler clears it before it may set SelectedItem itself, so the nested
        /// SelectionChanged raised by that assignment is ignored.
        /// </summary>
        private bool InSelectionProgress = true;
        private ImageSetter EditorImageSetter;

        /// <summary>
        /// Constructor for the Editor Combo Widget
        /// </summary>
        public EditorComboBoxWidget()
        {
            this.InitializeComponent();
            this.ComboWidgerDataContext = new ObservableCollection<UIItemDTO>();
            this.EditorComboBox.DataContext = this.ComboWidgerDataContext;
        }
     

        #region IWorkItemEditorWidget implementation
        /// <summary>
        /// IWorkItemEditorTab - member for the editor tab this editor belongs to
        /// </summary>
        public IWorkItemEditorTab EditorTab { get; set; }

        /// <summary>
        /// AttributeIdentifier - member for the attribute identifier which holds the value of this editor
        /// </summary>
        public string AttributeIdentifier { get; set; }

        /// <summary>
        /// WidgetIdentifier - identifier to identify the widget
        /// </summary>
        public string WidgetIdentifier { get; set; }

        /// <summary>
        /// IsModified - member to determine whether this editor has modified the Save Data Model of Editor Tab
        /// </summary>
        public bool IsModified { get; set; }

        /// <summary>
        /// IsValueSet - member to determine whether this editor has a predefined set value and not default values
        /// </summary>
        public bool IsValueSet { get; set; }

        /// <summary>
        /// LabelContainer - label for this editor
        /// </summary>
        public TextBlock LabelContainer { get; set; }

        /// <summary>
        /// ControlAttribute - the attribute object from the editor presentation model
        /// </summary>
        public DetailsAttribute ControlAttribute { get; set; }

        /// <summary>
        /// MessageBoard - message board to print any error during working of this editor on ui
        /// </summary>
        public TextBlock MessageBoard { get; set; }

        /// <summary>
        /// HasValidValue - whether the editor has a valid value, true by default
        /// </summary>
        public bool HasValidValue
        {
            // An empty list counts as valid. The editor is invalid only when choices exist and
            // none is selected.
            get { return EditorComboBox == null || !EditorComboBox.HasItems || EditorComboBox.SelectedItem != null; }
        }

        /// <summary>
        /// Whether this editor has a horizontal label
        /// </summary>
        /// <returns></returns>
        public bool IsLabelOrientationHorizontal()
        {
            return true;
        }
        /// <summary>
        /// Whether this editor has an icon display section on the side
        /// </summary>
        /// <returns></returns>
        public virtual bool HasIconDisplay()
        {
            return true;
        }
        /// <summary>
        /// Clean Up before control is disposed 
        /// </summary>
        public void CleanUp()
        {
            UnSubscribeToEvents();
        }

        #endregion

        #region Listeners and handlers

        /// <summary>
        /// Function to set the editor combo box selection changed listener
        /// </summary>
        private void EditorComboBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Events raised before the widget is attached to a tab are dropped, because every
            // branch below writes to the tab.
            if (EditorTab == null)
                return;
            //Preventing the selection changed event when the user is selecting another item follwing the first selection
            if (this.InSelectionProgress)
            {
                this.InSelectionProgress = false;
                UIItemDTO UIItem = this.EditorComboBox.SelectedItem as UIItemDTO;
                //Ignore when the selected item is null or invalid or if the item hasnt been modified or in case there is a null dto
                if (UIItem != null)
                {
                    try
                    {
                        // The allow-any-value entry is a placeholder, not a value. Choosing it
                        // opens the input dialog instead of saving its Id.
                        if (UIItem.Id == WorkItemUIConstants.ALLOWANYVALUE_OPTION.Id)
                        {
                            //Show the modal dialog for input for Allow any value option
                            if (HandleAllowAnyValueOption())
                            {
                                // HandleAllowAnyValueOption has already saved the custom text and
                                // selected it. A free value has no icon, so the image is cleared.
                                EditorTab.SetPageDirty(e);
                                EditorImageSetter.SetImageSource(string.Empty);
                            }
                            else
                            {
                                //Cancel the Allow Any value option and go back to the previous option
                                if (e.RemovedItems != null && e.RemovedItems.Count > 0)
                                {
                                    // On cancel or empty input the previous item is restored. This
                                    // assignment raises SelectionChanged again, which the cleared
                                    // InSelectionProgress flag ignores. With no previous item the
                                    // placeholder stays selected.
                                    this.EditorComboBox.SelectedItem = e.RemovedItems[0];
                                    UIItemDTO previousItem = e.RemovedItems[0] as UIItemDTO;
                                    if (previousItem != null)
                                    {
                                        EditorImageSetter.SetImageSource(previousItem.IconUrl);
                                    }
                                }

                            }
                        }
                        else
                        {
                            // The value is saved first, then dependent widgets are notified
                            // through the mediator so they refetch against it, then the page is
                            // marked dirty.
                            this.EditorTab.UpdateSaveAttributeData(this.AttributeIdentifier, UIItem.Id);
                            this.EditorTab.PropertyValueChangedEventMediator.RaiseOnEditorAttributePropertyValueChangedEvent(AttributeIdentifier, UIItem.Id, this.EditorTab.GetEditorData().ItemId);
                            this.EditorTab.SetPageDirty(e);
                            EditorImageSetter.SetImageSource(UIItem.IconUrl);
                        }
                    }
                    catch (System.Exception ex)
                    {
                        // Failures are only traced. IsModified is still set and the guard is still
                        // reset below.
                        RTCTrace.Msg(TraceLevel.Warning, ex.Message);
                    }
                    this.IsModified = true;
                }
                // The guard is reset on every path, including after a caught exception. Otherwise
                // every later user selection would be ignored.
                this.InSelectionProgress = true;
            }
        }

        /// <summary>
        /// Get the string input from the string editor input and put that value to the save model and 
        /// combo box selected item
        /// </summary>
        private bool HandleAllowAnyValueOption()
        {
            // Returns true only when the dialog is confirmed with non-empty text. That text
            // becomes both the Id and the Label of a new item.
            StringInput inputDialog = new StringInput(WorkItemUILibraryResources.AddLiteral_Title,
                    WorkItemUILibraryResources.AddLiteral_Input_Message);
            WPFUtil.ShowModalDialog(inputDialog); // Show dialog
            //Return true if dialog shown is not canceled
            if (inputDialog.DialogResult == true)
            {
                string input = inputDialog.input;
                if (!string.IsNullOrEmpty(input))
                {
                    this.EditorTab.UpdateSaveAttributeData(this.AttributeIdentifier, input);
                    // No existing item matches a new custom value, so SetWidgetCurrentValue
                    // inserts it at index 0 and selects it. That method detaches the selection
                    // handler meanwhile, so this call does not re-enter.
                    SetWidgetCurrentValue(new UIItemDTO() { Id = input, Label = input });
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Event raised when the dependant editor has change so as to change the available values of this widget
        /// </summary>
        private void EditorComboBoxWidget_OnEditorAttributePropertyValueChanged(object sender, EventArgs e)
        {
            WorkItemAttributePropertyChangedEventArgs args = e as WorkItemAttributePropertyChangedEventArgs;

            // An empty dependency value is ignored here, so any constraint type change that
            // reaches the checks below carries a value.
            if (args == null ||
                string.IsNullOrEmpty(args.PropertyAttributeId) ||
                string.IsNullOrEmpty(args.PropertyAttributeValue))
            {
                return;
            }

            // The mediator may carry changes from other work items, and only changes to this tab's
            // item matter here.
            if (args.WorkItemItemId.Equals(EditorTab.GetEditorData().ItemId))
            {
                List<String> AttributeList = ControlAttribute.GetDependantAttributes();
                if (AttributeList != null && AttributeList.Contains(args.PropertyAttributeId))
                {
                    //While changing the constraint type to something else and since date was not set before, set that value to null instead of a value because 
                    //of the controller
                    if (AttributeIdentifier.Equals("com.ibm.team.apt.attribute.constraintdate") && args.PropertyAttributeId.Equals("com.ibm.team.apt.attribute.constrainttype"))
                    {
                        if(string.IsNullOrEmpty(args.PropertyAttributeValue))
                        {
                            this.IsEnabled = false;
                            this.IsModified = false;
                            return;
                        }
                        if (args.PropertyAttributeValue.Equals("constraintEnum.literal.asap")) 
                        {
                            this.IsEnabled = false;
                            this.IsModified = false;
                            return;
                        }
                        this.IsEnabled = true;
                    }
                    else if (ControlAttribute.GetScriptvalueProviders() == null || ControlAttribute.GetScriptvalueProviders().Count < 1)
                    {
                        FetchandUpdateValues(args);
                    }
                }
            }
        }

        /// <summary>
        /// Fetch and Update the Values
        /// </summary>
        private void FetchandUpdateValues(WorkItemAttributePropertyChangedEventArgs args)
        {
            // Progress is shown in MessageBoard. GetAttributeUpdatedValues does the fetch, and
            // SetUpdatedValues receives its result, the cancel flag and any error.
            IProgressViewer progressViewer = ClientUIEnvironment.CurrentClientUIProvider.GetNonModalStatusViewer(this, WorkItemUILibraryResources.AttributeFactory_FETCHING_ATTRIBUTE_VALUES, MessageBoard);
            OperationRunner<WorkItemAttributePropertyChangedEventArgs, UIItemDTO[]> opRunner = new OperationRunner<WorkItemAttributePropertyChangedEventArgs, UIItemDTO[]>(progressViewer);
            opRunner.Run(new OperationRunner<WorkItemAttributePropertyChangedEventArgs, UIItemDTO[]>.RunWithProgress(GetAttributeUpdatedValues), args, new OperationRunner<WorkItemAttributePropertyChangedEventArgs, UIItemDTO[]>.RunCompleted(SetUpdatedValues));
        }

        /// <summary>
        /// Set the values on the combo box
        /// </summary>
        /// <param name="result"></param>
        private void SetUpdatedValues(WorkItemAttributePropertyChangedEventArgs argument, UIItemDTO[] result, bool iscanceled, Exception error)
        {
            // A cancelled fetch leaves the current choices untouched.
            if (iscanceled)
            {
                return;
            }
            if (error != null)
            {
                // A failed fetch is reported and the old choices are kept.
                ExceptionHandler.Handle(WorkItemUILibraryResources.ERROR_TITLE,
                              string.Format(WorkItemUILibraryResources.ERROR_CHANGING_WORK_ITEM_ATTRIBUTE, ControlAttribute.Label), error);
                RTCTrace.Msg(TraceLevel.Warning, error.Message);
                return;
            }

            try
            {
                // Handlers are detached while the list is rebuilt. Clear drops the selection, and
                // the reselect below would otherwise run the selection handler and write to the
                // save model.
                UnSubscribeToEvents();
                UIItemDTO selectedItem = this.EditorComboBox.SelectedItem as UIItemDTO;

                // A null result keeps the old list and selection.
                if (result == null)
                {
                    SubscribeToEvents();
                    return;
                }
                this.ComboWidgerDataContext.Clear();
                // Despite its name, this stays true only when the previous selection is missing
                // from the new values.
                bool onlyoneitem = true;
                foreach (UIItemDTO UIDatum in result)
                {
                    this.ComboWidgerDataContext.Add(UIDatum);
                    if (selectedItem != null && selectedItem.Id == UIDatum.Id)
                    {
                        onlyoneitem = false;
                        this.EditorComboBox.SelectedItem = UIDatum;
                    }
                }

                // The previous value is appended at the end and kept selected, so a refetch never
                // changes the shown value. Example: old selection Id X with new values A and B
                // gives the list A, B, X with X selected.
                if (onlyoneitem && selectedItem != null)
                {
                    this.ComboWidgerDataContext.Add(selectedItem);
                    this.EditorComboBox.SelectedItem = selectedItem;
                }
                SubscribeToEvents();
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "EditorComboBoxWidget::SetUpdatedValues: errors " + e);
            }
        }

        /// <summary>
        /// Get and Update the values on the combo box
        /// </summary>
        /// <param name="monitor"></param>
        /// <returns></returns>
        private UIItemDTO[] GetAttributeUpdatedValues(WorkItemAttributePropertyChangedEventArgs argument, IProgressMonitor monitor)
        {
            // Five work units are reserved. Done in the finally block closes the monitor even when
            // GetValues throws.
            monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.AttributeFactory_FETCHING_ATTRIBUTE_VALUES, 5);
            try
            {
                IWorkItemClient productionClient = com.ibm.team.workitem.client.internalimpl.WorkItemClient.DefaultInstance;
                // Falls back to TypeId when the editor data has no resolved Type.
                string type = EditorTab.GetEditorData() != null && EditorTab.GetEditorData().Type != null ? EditorTab.GetEditorData().Type.Identifier : EditorTab.GetEditorData().TypeId;
                // Only the single changed attribute and its new value are passed as the dependency
                // filter.
                return productionClient.GetValues(EditorTab.GetEditorData().ProjectArea, type, AttributeIdentifier, new string[] { argument.PropertyAttributeId }, new string[] { argument.PropertyAttributeValue }, monitor);
            }
            finally
            {
                ProgressMonitorUtil.Done(monitor);
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Subscribe all the event listeners
        /// </summary>
        public void SubscribeToEvents()
        {
            // Each call should follow UnSubscribeToEvents. += does not check for an existing
            // subscription, so subscribing twice would run each handler twice.
            this.EditorComboBox.SelectionChanged += EditorComboBox_SelectionChanged;
            EditorTab.PropertyValueChangedEventMediator.OnEditorAttributePropertyValueChanged += EditorComboBoxWidget_OnEditorAttributePropertyValueChanged;
        }

        /// <summary>
        /// UnSubscribe all the event listeners
        /// </summary>
        public void UnSubscribeToEvents()
        {
            // Removing a handler that is not attached has no effect, so this may be called
            // repeatedly. EditorTab may still be null before the widget is attached.
            this.EditorComboBox.SelectionChanged -= EditorComboBox_SelectionChanged;
            if (EditorTab != null)
                EditorTab.PropertyValueChangedEventMediator.OnEditorAttributePropertyValueChanged -= EditorComboBoxWidget_OnEditorAttributePropertyValueChanged;

        }

        #endregion
        #region IworkItemEditorWidget
        /// <summary>
        /// SetWidgetDataContext - to set the widget context
        /// available combo box values are set in this context
        /// </summary>
        /// <param name="context"></param>
        public virtual void SetWidgetDataContext(object context)
        {
            UnSubscribeToEvents();
            // A new ImageSetter is made for each data context, bound to the current repository.
            // The image stays blank until a value is set.
            EditorImageSetter = new ImageSetter(EditorTab.GetEditorData().Repository, ImageControl);
            EditorImageSetter.SetImageSource(null);
            UIItemDTO[] UIItems = context as UIItemDTO[];
            // A context that is not an item array leaves the current choices in place.
            if (UIItems == null)
            {
                SubscribeToEvents();
                return;
            }
            this.ComboWidgerDataContext.Clear();
            foreach (UIItemDTO UIItem in UIItems)
            {
                this.ComboWidgerDataContext.Add(UIItem);
            }
            // The allow-any-value placeholder is always the last choice.
            if (ControlAttribute.AllowAnyValue)
                this.ComboWidgerDataContext.Add(WorkItemUIConstants.ALLOWANYVALUE_OPTION);
            // Loading choices is not a user edit.
            this.IsModified = false;
            SubscribeToEvents();
        }

        /// <summary>
        /// SetWidgetCurrentValue - to set the selected item on the combo box 
        /// an exact match for value will result in that value being set as selected 
        /// if no match is found, the whole control for option is selected and inserted into the combo box
        /// </summary>
        /// <param name="context"></param>
        public virtual void SetWidgetCurrentValue(object context)
        {
            UnSubscribeToEvents();
            bool foundItem = false;

            // IsValueSet stays true unless the value equals the attribute's null value.
            IsValueSet = true;
            UIItemDTO setValue = context as UIItemDTO;
            //Checking with the id of the context
            if (setValue != null)
            {
                // Matching goes by Id first, then by Label, and otherwise the value is inserted at
                // the top. Nothing is written to the save model here.
                foreach (UIItemDTO UIItem in this.ComboWidgerDataContext)
                {
                    if (UIItem.Id == setValue.Id)
                    {
                        this.EditorComboBox.SelectedItem = UIItem;
                        foundItem = true;
                        IsValueSet = true;
                        break;
                    }
                }

                //If still not found, check with the label - for widget setting to fix the Defect# 89213
                if (!foundItem)
                {
                    foreach (UIItemDTO UIItem in this.ComboWidgerDataContext)
                    {
                        if (UIItem.Label == setValue.Label)
                        {
                            this.EditorComboBox.SelectedItem = UIItem;
                            foundItem = true;
                            break;
                        }
                    }

                }

                if (!foundItem)
                {
                    // An unknown value is shown as a new first entry, so the current value is
                    // never hidden behind another choice.
                    ComboWidgerDataContext.Insert(0, setValue);
                    if (EditorComboBox.Items.Count > 0)
                    {
                        this.EditorComboBox.SelectedIndex = 0;
                    }

                }

                // The attribute's null value counts as not set, even when it is selected.
                UIItemDTO nullValue = WorkItemEditorPresentation.DefaultInstance.GetAttributeNullValue(this.AttributeIdentifier, EditorTab.GetEditorData().ProjectArea) as UIItemDTO;
                if (nullValue != null && nullValue.Id == setValue.Id)
                {
                    this.IsValueSet = false;
                }
            }
            {
            // The icon is refreshed from whatever ended up selected. EditorImageSetter is null
            // until SetWidgetDataContext has run.
            UIItemDTO UIItemValue = EditorComboBox.SelectedItem as UIItemDTO;
            if (UIItemValue != null && EditorImageSetter != null)
                EditorImageSetter.SetImageSource(UIItemValue.IconUrl);
            SubscribeToEvents();
        }
        }

        /// <summary>
        /// SetWidgetModifiedValue - this is to set the selected item on the combo box after a value is selected 
        /// by the user or process
        /// </summary>
        /// <param name="context"></param>
        public void SetWidgetModifiedValue(object context)
        {
            // Matching is the same as in SetWidgetCurrentValue. Here the resulting selection is
            // also written to the save model and dirties the page, because the change came from
            // the user or a process.
            UnSubscribeToEvents();
            bool foundItem = false;

            IsValueSet = true;
            UIItemDTO setValue = context as UIItemDTO;
            //Checking with the id of the context
            if (setValue != null)
            {
                foreach (UIItemDTO UIItem in this.ComboWidgerDataContext)
                {
                    if (UIItem.Id == setValue.Id)
                    {
                        this.EditorComboBox.SelectedItem = UIItem;
                        foundItem = true;
                        IsValueSet = true;
                        break;
                    }
                }

                //If still not found, check with the label - for widget setting to fix the Defect# 89213
                if (!foundItem)
                {
                    foreach (UIItemDTO UIItem in this.ComboWidgerDataContext)
                    {
                        if (UIItem.Label == setValue.Label)
                        {
                            this.EditorComboBox.SelectedItem = UIItem;
                            foundItem = true;
                            break;
                        }
                    }

                }

                if (!foundItem)
                {
                    ComboWidgerDataContext.Insert(0, setValue);
                    if (EditorComboBox.Items.Count > 0)
                    {
                        this.EditorComboBox.SelectedIndex = 0;
                    }

                }

                UIItemDTO nullValue = WorkItemEditorPresentation.DefaultInstance.GetAttributeNullValue(this.AttributeIdentifier, EditorTab.GetEditorData().ProjectArea) as UIItemDTO;
                if (nullValue != null && nullValue.Id == setValue.Id)
                {
                    this.IsValueSet = false;
                }
            }
            {
            UIItemDTO UIItemValue = EditorComboBox.SelectedItem as UIItemDTO;
            if (UIItemValue != null && EditorImageSetter != null)
            {
                // The value is written only when an item is selected and EditorImageSetter exists,
                // so nothing is saved before SetWidgetDataContext has run.
                EditorTab.UpdateSaveAttributeData(this.AttributeIdentifier, UIItemValue.Id);
                EditorTab.SetPageDirty(new System.EventArgs());
                EditorImageSetter.SetImageSource(UIItemValue.IconUrl);
            }
            SubscribeToEvents();
        }
        }

        /// <summary>
        /// The combo box selection changed listener will automatically update the value on the workitem editor tab 
        /// </summary>
        public virtual void UpdateSaveDataInEditorTab() { }

        /// <summary>
        /// ExecuteOnScriptValue - script provider change event
        /// </summary>
        /// <param name="attrId"></param>
        /// <param name="attrValue"></param>
        public void ExecuteOnScriptValue(string attrId, string attrValue)
        {
            // A script value only selects an existing item by Id, and no match leaves the
            // selection unchanged. With handlers detached, nothing is written to the save model
            // here.
            UnSubscribeToEvents();
            foreach (UIItemDTO UIItem in this.ComboWidgerDataContext)
            {
                if (UIItem.Id == attrValue)
                {
                    this.EditorComboBox.SelectedItem = UIItem;
                    break;
                }
            }
            SubscribeToEvents();
        }

        /// <summary>
        /// ExecuteOnDependentChange - dependent change on this widget
        /// </summary>
        /// <param name="attrId"></param>
        /// <param name="attrValue"></param>
        public void ExecuteOnDependentChange(string attrId, string attrValue) { }
        #endregion


    }
}
