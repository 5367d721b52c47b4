/*
 * Shows a combo box of allowed values for one work item attribute and loads the list through an
 * OperationRunner, filtered by the current values of the attributes this one depends on.
 * SetWidgetCurrentValue and SetWidgetModifiedValue record the stored value, gather the non-empty
 * values of the dependent attributes and start a fetch. GetAttributeUpdatedValues queries the
 * value set, and SetUpdatedValues rebuilds the bound collection with the unassigned entry first
 * and reselects the stored value. Event handlers are attached only after a fetch result has been
 * applied. After that, user selections are broadcast through the tab's mediator, and broadcasts
 * from other widgets about a dependent attribute start a new fetch.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.core.data;
using com.ibm.team.foundation.core.events;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.workitem.ui.editors.presentation;
using com.ibm.team.workitem.ui.editors.tabcontrols;
using com.ibm.team.workitem.ui.workitemhistory.events;
using com.ibm.team.workitem.ui.resources;
using com.ibm.team.foundation.ui;
using com.ibm.team.workitem.valueset.rest.dto;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.workitem.client;
using System.Windows.Markup;
using com.ibm.team.workitem.ui.editors;
using com.ibm.team.workitem.ui.editors.openworkitem;

namespace com.ibm.team.workitem.ui.editors.widgets
{
    public partial class EditorValuesetComboWidget : UserControl, IWorkItemEditorWidget
    {
        /// <summary>
        /// Stored value, with both Id and Label set to the stored content. It is reselected after
        /// each fetch if an option has the same Id, and it is cleared when a dependent attribute
        /// changes so the list falls back to unassigned.
        /// </summary>
        UIItemDTO currentValue = null;
        /// <summary>
        /// Bound once as the combo box's DataContext, so Clear and Add in SetUpdatedValues change
        /// the shown items without rebinding.
        /// </summary>
        ObservableCollection<UIItemDTO> comboWidgetDataContext = null;

        /// <summary>
        /// Maps each dependent attribute id to its current content. It is rebuilt by
        /// SetWidgetCurrentValue and SetWidgetModifiedValue and patched by the mediator handler,
        /// which then sends the whole map as the fetch filter.
        /// </summary>
        private Dictionary<string, string> dependantCurrentValue = null;

        public EditorValuesetComboWidget()
        {
            this.InitializeComponent();

            comboWidgetDataContext = new ObservableCollection<UIItemDTO>();
            this.EditorComboBox.DataContext = comboWidgetDataContext;
        }

        /// <summary>
        /// Called only from SetUpdatedValues after the list is rebuilt. Before the first fetch
        /// result, selections are therefore not tracked and dependent changes are not heard.
        /// </summary>
        private void SubscribeToEvents()
        {
            EditorComboBox.SelectionChanged += EditorComboBox_SelectionChanged;
            EditorTab.PropertyValueChangedEventMediator.OnEditorAttributePropertyValueChanged += PropertyValueChangedEventMediator_OnEditorAttributePropertyValueChanged;
        }

        private void UnSubscribeToEvents()
        {
            EditorComboBox.SelectionChanged -= EditorComboBox_SelectionChanged;
            EditorTab.PropertyValueChangedEventMediator.OnEditorAttributePropertyValueChanged -= PropertyValueChangedEventMediator_OnEditorAttributePropertyValueChanged;
        }

        #region IWorkItemEditorWidget Members

        public IWorkItemEditorTab EditorTab { get; set; }

        public string AttributeIdentifier { get; set; }

        public string WidgetIdentifier { get; set; }

        public bool IsModified { get; set; }

        public bool IsValueSet { get; set; }

        public TextBlock LabelContainer { get; set; }

        public DetailsAttribute ControlAttribute { get; set; }

        public TextBlock MessageBoard { get; set; }

        public bool HasValidValue
        {
            get
            {
                // No validation is done, so this widget never blocks a save.
                return true;
            }
        }

        public bool IsLabelOrientationHorizontal()
        {
            return true;
        }

        public bool HasIconDisplay()
        {
            return false;
        }

        /// <summary>
        /// The context is ignored. Only the remembered value is reset, so a later fetch result
        /// selects unassigned unless a new current value is set.
        /// </summary>
        public void SetWidgetDataContext(object context)
        {
            this.currentValue = null;
            this.IsValueSet = true;
        }

        /// <summary>
        /// Empty or missing content leaves currentValue unchanged. Dependents with empty content
        /// are left out of the filter. For example, dependents a and b with a = "x" and b empty
        /// give {a: "x"}. If ControlAttribute is null, nothing is fetched and the combo stays
        /// empty.
        /// </summary>
        public void SetWidgetCurrentValue(object context)
        {
            ContentDTO value = context as ContentDTO;

            if (value != null && !string.IsNullOrEmpty(value.Content))
            {
                this.currentValue = new UIItemDTO { Id = value.Content, Label = value.Content };
            }

            IsModified = false;

            //get dependant values
            dependantCurrentValue = new Dictionary<string, string>();
            if (ControlAttribute != null)
            {
                List<string> dependantAttributes = ControlAttribute.GetDependantAttributes();
                if (dependantAttributes != null && dependantAttributes.Count > 0)
                {
                    foreach (string dependantAttribute in dependantAttributes)
                    {
                        object data = EditorTab.GetEditorData().GetworkItemAttributeValue(dependantAttribute);
                        ContentDTO valueContainer = data as ContentDTO;
                        if (valueContainer != null && !string.IsNullOrEmpty(valueContainer.Content))
                        {
                            // Drops an earlier entry so that a dependent id listed twice does not
                            // make Dictionary.Add throw.
                            if (dependantCurrentValue.ContainsKey(dependantAttribute))
                            {
                                dependantCurrentValue.Remove(dependantAttribute);
                            }
                            dependantCurrentValue.Add(dependantAttribute, valueContainer.Content);
                        }
                    }
                    // If every dependent was empty the map is empty. GetAttributeUpdatedValues
                    // then returns null, and the list shows only unassigned plus the stored value.
                    FetchandUpdateValues(dependantCurrentValue);
                    return;
                }
                // No dependents means a null argument, which asks for the unfiltered value set.
                FetchandUpdateValues(null);
            }
        }

        /// <summary>
        /// Same steps as SetWidgetCurrentValue, including clearing IsModified, so an incoming
        /// modified value is not itself marked for saving.
        /// </summary>
        public void SetWidgetModifiedValue(object context)
        {
            ContentDTO value = context as ContentDTO;

            if (value != null && !string.IsNullOrEmpty(value.Content))
            {
                this.currentValue = new UIItemDTO { Id = value.Content, Label = value.Content };
            }

            IsModified = false;

            //get dependant values
            dependantCurrentValue = new Dictionary<string, string>();
            if (ControlAttribute != null)
            {
                List<string> dependantAttributes = ControlAttribute.GetDependantAttributes();
                if (dependantAttributes != null && dependantAttributes.Count > 0)
                {
                    foreach (string dependantAttribute in dependantAttributes)
                    {
                        object data = EditorTab.GetEditorData().GetworkItemAttributeValue(dependantAttribute);
                        ContentDTO valueContainer = data as ContentDTO;
                        if (valueContainer != null && !string.IsNullOrEmpty(valueContainer.Content))
                        {
                            if (dependantCurrentValue.ContainsKey(dependantAttribute))
                            {
                                dependantCurrentValue.Remove(dependantAttribute);
                            }
                            dependantCurrentValue.Add(dependantAttribute, valueContainer.Content);
                        }
                    }
                    FetchandUpdateValues(dependantCurrentValue);
                    return;
                }
                FetchandUpdateValues(null);
            }
        }

        /// <summary>
        /// The unassigned entry is saved as an empty string, and any other entry as its Id.
        /// IsModified is cleared even when nothing is selected.
        /// </summary>
        public void UpdateSaveDataInEditorTab()
        {
            if (IsModified)
            {
                UIItemDTO selectedItem = EditorComboBox.SelectedItem as UIItemDTO;
                if (selectedItem != null)
                {
                    EditorTab.UpdateSaveAttributeData(AttributeIdentifier, WorkItemUIConstants.UNASSIGNED_OPTION.Id.Equals(selectedItem.Id) ? string.Empty : selectedItem.Id);
                }
                IsModified = false;
            }
        }

        public void CleanUp()
        {
            UnSubscribeToEvents();
        }

        #endregion

        /// <summary>
        /// Runs GetAttributeUpdatedValues with changedValues and hands the argument, result, cancel
        /// flag and error to SetUpdatedValues. A status viewer shows progress.
        /// </summary>
        private void FetchandUpdateValues(Dictionary<string, string> changedValues)
        {
            IProgressViewer viewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(this, WorkItemUILibraryResources.AttributeFactory_FETCHING_ATTRIBUTE_VALUES);
            OperationRunner<Dictionary<string, string>, ValueSetDTO> operationRunner = new OperationRunner<Dictionary<string, string>, ValueSetDTO>(viewer);
            operationRunner.Run(this.GetAttributeUpdatedValues, changedValues, this.SetUpdatedValues);
        }

        /// <summary>
        /// A cancelled or failed fetch leaves the current list and selection untouched. A failure
        /// is reported with the attribute label and traced as a warning.
        /// </summary>
        private void SetUpdatedValues(Dictionary<string, string> argument, ValueSetDTO result, bool iscanceled, Exception error)
        {
            if (iscanceled)
            {
                return;
            }

            if (error != null)
            {
                ExceptionHandler.Handle(WorkItemUILibraryResources.ERROR_TITLE, string.Format(WorkItemUILibraryResources.ERROR_CHANGING_WORK_ITEM_ATTRIBUTE, ControlAttribute.Label), error);
                RTCTrace.Msg(TraceLevel.Warning, error.Message);
                return;
            }

            try
            {
                // Handlers are detached so that Clear, Add and setting SelectedItem do not run
                // EditorComboBox_SelectionChanged. That handler would dirty the page, mark the
                // widget modified and rebroadcast a value the user never picked.
                this.UnSubscribeToEvents();
                comboWidgetDataContext.Clear();
                // Unassigned is always the first option and is preselected, so it stays selected
                // when no fetched option matches currentValue.
                comboWidgetDataContext.Add(WorkItemUIConstants.UNASSIGNED_OPTION);
                EditorComboBox.SelectedItem = WorkItemUIConstants.UNASSIGNED_OPTION;
                // A status with positive severity and a message is forwarded as an info advice,
                // with details joined one per line as the reason. The list is still filled
                // afterwards.
                if (result != null && result.Status != null && result.Status.Severity > 0 && !string.IsNullOrEmpty(result.Status.Message))
                {
                    GenericOperation operation = new GenericOperation(string.Empty, Severity.INFO, ControlAttribute.Label);
                    SubOperationData subOperationData = new SubOperationData(string.Empty)
                    {
                        Problem = result.Status.Message,
                        Message = string.Empty,
                    };
                    if (result.Status.Details != null && result.Status.Details.Length > 0)
                    {
                        StringBuilder builder = new StringBuilder();
                        foreach (string detail in result.Status.Details)
                        {
                            builder.AppendLine(detail);
                        }
                        subOperationData.Reason = builder.ToString();
                    }
                    operation.AddAdvise(subOperationData);
                    CoreEventsMediator.DefaultInstance.OnNewOperationAdvise(new OperationData[] { operation });
                }
                if (result != null && result.ValueSet != null)
                {
                    foreach (UIItemDTO optionItem in result.ValueSet)
                    {
                        this.comboWidgetDataContext.Add(optionItem);
                        // Options are matched on Id only. If several share the stored Id, the last
                        // one added stays selected.
                        if (currentValue != null && currentValue.Id != null && currentValue.Id == optionItem.Id)
                        {
                            EditorComboBox.SelectedItem = optionItem;
                        }
                    }
                }
                else if (currentValue != null && currentValue.Id != null)
                {
                    this.comboWidgetDataContext.Add(currentValue);
                    EditorComboBox.SelectedItem = currentValue;
                }
                SubscribeToEvents();
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "EditorValuesetComboWidget::SetUpdatedValues: errors " + e);
            }
        }

        /// <summary>
        /// Reports progress as five units and always calls Done in the finally block. A new work
        /// item passes a null item id. A null argument fetches without a filter. A non-empty map
        /// whose values do not include the unassigned Id is sent as parallel key and value arrays,
        /// so {a: "x"} becomes ["a"] and ["x"]. Any other map yields null without a server call.
        /// </summary>
        private ValueSetDTO GetAttributeUpdatedValues(Dictionary<string, string> argument, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.AttributeFactory_FETCHING_ATTRIBUTE_VALUES, 5);
            try
            {
                IWorkItemClient client = WorkItemClient.DefaultInstance;
                // The type identifier object is used when present; otherwise the plain TypeId is
                // used.
                String typeId = EditorTab.GetEditorData() != null && EditorTab.GetEditorData().Type != null ? EditorTab.GetEditorData().Type.Identifier : EditorTab.GetEditorData().TypeId;
                OpenWorkItemEditorData workitemEditorTab = EditorTab.GetEditorData();
                if (argument == null)
                {
                    return client.getValueSet(AttributeIdentifier, (workitemEditorTab.IsNewFlagOn) ? null : workitemEditorTab.ItemId, typeId, null, null, EditorTab.GetEditorData().ProjectArea, monitor);
                }
                else if (argument.Count > 0 && !argument.Values.Contains(WorkItemUIConstants.UNASSIGNED_OPTION.Id))
                {
                    return client.getValueSet(AttributeIdentifier, (workitemEditorTab.IsNewFlagOn) ? null : workitemEditorTab.ItemId, typeId, argument.Keys.ToArray(), argument.Values.ToArray(), EditorTab.GetEditorData().ProjectArea, monitor);
                }
                return null;
            }
            finally
            {
                ProgressMonitorUtil.Done(monitor);
            }
        }

        /// <summary>
        /// Marks the page dirty and broadcasts the new Id with this work item's id so that
        /// dependent widgets can refetch. IsModified is set even when the selection is null.
        /// </summary>
        void EditorComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (EditorTab == null) { return; }

            EditorTab.SetPageDirty(e);

            UIItemDTO selectedItem = EditorComboBox.SelectedItem as UIItemDTO;
            if (selectedItem != null)
            {
                EditorTab.PropertyValueChangedEventMediator.RaiseOnEditorAttributePropertyValueChangedEvent(AttributeIdentifier, selectedItem.Id, EditorTab.GetEditorData().ItemId);
            }
            this.IsModified = true;
        }

        /// <summary>
        /// Reacts only to non-empty values for this work item's dependent attributes. Attributes
        /// with at least one script value provider are skipped.
        /// </summary>
        private void PropertyValueChangedEventMediator_OnEditorAttributePropertyValueChanged(object sender, EventArgs e)
        {
            WorkItemAttributePropertyChangedEventArgs eventArgs = e as WorkItemAttributePropertyChangedEventArgs;
            if (eventArgs == null || string.IsNullOrEmpty(eventArgs.PropertyAttributeId) || string.IsNullOrEmpty(eventArgs.PropertyAttributeValue))
            {
                return;
            }

            //not the current work item
            if (!eventArgs.WorkItemItemId.Equals(EditorTab.GetEditorData().ItemId))
            {
                return;
            }

            //can't find the attribute in the list
            List<string> dependantAttributes = ControlAttribute.GetDependantAttributes();
            if (dependantAttributes == null || !dependantAttributes.Contains(eventArgs.PropertyAttributeId))
            {
                return;
            }

            //It is not a dependant List value
            if (ControlAttribute.GetScriptvalueProviders() != null && ControlAttribute.GetScriptvalueProviders().Count >= 1)
            {
                return;
            }

            // The changed value replaces the old entry rather than being added alongside it.
            if (dependantCurrentValue.ContainsKey(eventArgs.PropertyAttributeId))
            {
                dependantCurrentValue.Remove(eventArgs.PropertyAttributeId);
            }
            dependantCurrentValue.Add(eventArgs.PropertyAttributeId, eventArgs.PropertyAttributeValue);

            this.IsModified = true;
            // With currentValue cleared, the refetched list selects unassigned. Because IsModified
            // is set, UpdateSaveDataInEditorTab then saves an empty string for this attribute.
            this.currentValue = null;//to enforce the values refresh
            FetchandUpdateValues(dependantCurrentValue);
        }
    }
}
