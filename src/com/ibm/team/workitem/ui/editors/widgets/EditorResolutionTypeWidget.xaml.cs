/*
 * Shows a work item's resolution as a combo box bound to an observable list of UIItemDTO values,
 * with an image control for the selected value's icon. The list comes from the editor data's
 * editable-properties map under internalResolution and depends on state: when an internalState
 * change for the same work item arrives on the tab's mediator, resolutions for that state or
 * action are fetched in the background, stored back in the map, and the list and selection
 * rebuilt. Selection changes mark the page dirty and announce state:resolution on the mediator,
 * but save data is written only by UpdateSaveDataInEditorTab while IsModified is set. New work
 * items keep the combo disabled.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;

using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.workitem.ui.editors.presentation;
using com.ibm.team.workitem.ui.editors.tabcontrols;
using com.ibm.team.workitem.ui.resources;
using com.ibm.team.workitem.ui.workitemhistory.events;
using com.ibm.team.workitem.ui.utils;
using com.ibm.team.workitem.client;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.process.common;
using com.ibm.team.workitem.ui.editors.openworkitem;
using System.Diagnostics.CodeAnalysis;

namespace com.ibm.team.workitem.ui.editors.widgets
{
    /// <summary>
    /// Interaction logic for EditorResolutionTypeWidget.xaml
    /// </summary>
    public partial class EditorResolutionTypeWidget : UserControl, IWorkItemEditorWidget
    {
        /// <summary>
        /// Last resolution matched in SetWidgetCurrentValue; it becomes the selection when the work
        /// item has no resolution value, as after a rebuild following a state change.
        /// </summary>
        private UIItemDTO lastResolutionSelected;
        /// <summary>
        /// State id from the latest handled internalState change, used as prefix in the raised
        /// value, as in S:R for state S and resolution R. Null until such a change is handled.
        /// </summary>
        private string currentStateId = null;
        /// <summary>
        /// Bound as the combo's DataContext in the constructor, so clearing or adding items changes
        /// the list shown.
        /// </summary>
        private ObservableCollection<UIItemDTO> ComboWidgetDataContext;
        /// <summary>
        /// Created in SetWidgetDataContext, so it is null for new work items and before the first
        /// data context.
        /// </summary>
        private ImageSetter editorImageSetter;

        public EditorResolutionTypeWidget()
        {
            InitializeComponent();
            ComboWidgetDataContext = new ObservableCollection<UIItemDTO>();
            this.EditorComboControl.DataContext = ComboWidgetDataContext;
        }

        #region Subscription/Unsubscription

        /// <summary>
        /// EditorTab must be set, as it is dereferenced without a null check. Each call adds the
        /// handlers again, so pair it with UnSubscribeToEvents.
        /// </summary>
        public void SubscribeToEvents()
        {
            EditorComboControl.SelectionChanged += EditorComboControl_SelectionChanged;
            EditorTab.PropertyValueChangedEventMediator.OnEditorAttributePropertyValueChanged += EditorResolutionTypeWidget_OnEditorAttributePropertyValueChanged;
        }

        /// <summary>
        /// The page is marked dirty even with no selected item; with one, the icon is updated,
        /// IsModified set for the next save, and the change raised with currentStateId as prefix.
        /// </summary>
        private void EditorComboControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (EditorTab != null)
            {
                EditorTab.SetPageDirty(e);
                UIItemDTO selectedResolution = EditorComboControl.SelectedItem as UIItemDTO;
                if (selectedResolution != null)
                {
                    editorImageSetter.SetImageSource(selectedResolution.IconUrl);
                    IsModified = true;
                    EditorTab.PropertyValueChangedEventMediator.RaiseOnEditorAttributePropertyValueChangedEvent("internalResolution", currentStateId + ":" + selectedResolution.Id, EditorTab.GetEditorData().ItemId);
                }
            }
        }

        public void UnSubscribeToEvents()
        {
            EditorComboControl.SelectionChanged -= EditorComboControl_SelectionChanged;
            
            if (EditorTab != null)
            {
                EditorTab.PropertyValueChangedEventMediator.OnEditorAttributePropertyValueChanged -= EditorResolutionTypeWidget_OnEditorAttributePropertyValueChanged;
            }
        }
        #endregion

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
        /// Ignores context and reloads the list from the editor data map. A new work item gets a
        /// disabled combo and an early return, before the image setter is created or handlers
        /// attached. Otherwise the combo is enabled only when the list has values and StateIndex is
        /// above zero; at StateIndex 0 values load but the combo stays disabled.
        /// </summary>
        public virtual void SetWidgetDataContext(object context)
        {
            if (EditorTab.GetEditorData().IsNewFlagOn)
            {
                this.EditorComboControl.IsEnabled = false;
                return;
            }
            editorImageSetter = new ImageSetter(EditorTab.GetEditorData().Repository, EditorImageControl);
            editorImageSetter.SetImageSource(null);

            // Detached so clearing and refilling the bound list does not run the selection
            // handler.
            UnSubscribeToEvents();
            ComboWidgetDataContext.Clear();

            UIItemDTO[] comboDataObject = this.EditorTab.GetEditorData().GetWorkItemEditablePropertiesMap("internalResolution");
            // Add values and enable the Editorcontrol once a state is set
            EditorComboControl.IsEnabled = false;

            if (comboDataObject != null && comboDataObject.Length > 0)
            {
                for (int i = 0; i < comboDataObject.Length; i++)
                {
                    ComboWidgetDataContext.Add(comboDataObject[i]);
                }
                if (EditorTab.GetEditorData().StateIndex > 0)
                {
                    EditorComboControl.IsEnabled = true;
                }
            }
            SubscribeToEvents();

        }

        /// <summary>
        /// Ignores context and reads the resolution from the work item. A missing value counts as a
        /// modification and falls back to the resolution last matched here, which is reselected if
        /// the rebuilt list still holds it by Id or Label.
        /// </summary>
        public virtual void SetWidgetCurrentValue(object context)
        {
            IsModified = false;
            if (EditorTab.GetEditorData().IsNewFlagOn)
            {
                this.EditorComboControl.IsEnabled = false;
                return;
            }
            UnSubscribeToEvents();
            
            context = EditorTab.GetEditorData().GetworkItemAttributeValue("internalResolution");
          
            UIItemDTO valueDataObject = context as UIItemDTO;
            #region cleandata
            if (valueDataObject == null)
            {
                IsModified = true;
                valueDataObject = this.lastResolutionSelected;
            }
            #endregion

            UIItemDTO editorSelectedItem=null;
            if (valueDataObject != null)
            {
                // The loop has no break, so with several matching entries the last one stays
                // selected and becomes lastResolutionSelected.
                for (int i = 0; i < ComboWidgetDataContext.Count; i++)
                {
                    // The id may be null in some cases while the label is defined
                    if (ComboWidgetDataContext[i].Id == valueDataObject.Id || ComboWidgetDataContext[i].Label == valueDataObject.Label)
                    {
                        this.EditorComboControl.SelectedIndex = i;
                        editorSelectedItem = ComboWidgetDataContext[i];
                        lastResolutionSelected = editorSelectedItem;
                    }
                }
            }
            // With no match, including no value and no fallback, the first entry is selected and
            // the icon cleared.
            if (editorSelectedItem != null)
            {
                editorImageSetter.SetImageSource(editorSelectedItem.IconUrl);
            }
            else
            {
                EditorComboControl.SelectedIndex = 0;
                editorImageSetter.SetImageSource(null);
            }

            // The null-value comparison runs only when a value or fallback exists, and clears
            // IsValueSet only for a non-empty Id equal to the null value's Id.
            IsValueSet = true;
            if (valueDataObject != null)
            {
                UIItemDTO nullValueDataObject = WorkItemEditorPresentation.DefaultInstance.GetAttributeNullValue(AttributeIdentifier, EditorTab.GetEditorData().ProjectArea) as UIItemDTO;
                if (nullValueDataObject != null && !string.IsNullOrEmpty(nullValueDataObject.Id) && nullValueDataObject.Id == valueDataObject.Id)
                {
                    IsValueSet = false;
                }
            }
            SubscribeToEvents();
        }

        /// <summary>
        /// The incoming context is ignored; UpdateSaveDataInEditorTab later stores whatever is
        /// selected.
        /// </summary>
        public void SetWidgetModifiedValue(object context)
        {
            IsModified = true;
        }

        /// <summary>
        /// Writes the selected Id only while IsModified is set, then clears it, so a second call
        /// without a new change writes nothing. With no selection the flag is still cleared.
        /// </summary>
        public virtual void UpdateSaveDataInEditorTab()
        {
            if (IsModified)
            {
                UIItemDTO selectedValue = this.EditorComboControl.SelectedItem as UIItemDTO;
                if (selectedValue != null)
                {
                    EditorTab.UpdateSaveAttributeData("internalResolution", selectedValue.Id);
                }
                IsModified = false;
            }
        }

        /// <summary>
        /// Reacts only to internalState changes for this work item, and only when no script value
        /// providers are configured; the new state id is then kept in currentStateId.
        /// </summary>
        private void EditorResolutionTypeWidget_OnEditorAttributePropertyValueChanged(object sender, EventArgs e)
        {
            WorkItemAttributePropertyChangedEventArgs args = e as WorkItemAttributePropertyChangedEventArgs;

            if (args == null || string.IsNullOrEmpty(args.PropertyAttributeId) || string.IsNullOrEmpty(args.PropertyAttributeValue))
            {
                return;
            }
            if (args.WorkItemItemId.Equals(this.EditorTab.GetEditorData().ItemId) && args.PropertyAttributeId.Equals("internalState"))
            {
                //If script providers are configured from server then skip dependancy handling.

                if (ControlAttribute.GetScriptvalueProviders() == null || ControlAttribute.GetScriptvalueProviders().Count < 1)
                {
                    UpdateResolution(args.PropertyAttributeValue);
                    currentStateId = args.PropertyAttributeValue;
                }
            }
        }



        #region Dependancy Update Methods

        /// <summary>
        /// Update resolution values.
        /// </summary>
        /// <param name="attributeId">State</param>
        private void UpdateResolution(string attributeId)
        {

            // Asynchronously get resolution values
            IProgressViewer viewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(this, WorkItemUILibraryResources.LightweightWorkItemEditor_COMPUTING_RESOLUTION);
            // The runner passes the state id to GetResolutionValues and again to
            // SetResolutionValues as attrId.
            OperationRunner<string, object> runner = new OperationRunner<string, object>(viewer);
            runner.Run(new OperationRunner<string, object>.RunWithProgress(GetResolutionValues), attributeId, new OperationRunner<string, object>.RunCompleted(SetResolutionValues));
 
        }

        /// <summary>
        /// Fetch resolution values.
        /// </summary>
        /// <param name="changeId">state or action id</param>
        /// <param name="monitor">progress monitor</param>
        /// <returns>editor data holding the resolution values</returns>
        private object GetResolutionValues(string changeId, IProgressMonitor monitor)
        {
            // The monitor has 5 units, 4 reported once resolutions are found; Done runs in
            // finally.
            monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.LightweightWorkItemEditor_COMPUTING_RESOLUTION, 5);
            try
            {
                OpenWorkItemEditorData editorData = this.EditorTab.GetEditorData();
                IWorkItemClient workitemClient = WorkItemClient.DefaultInstance;
                
                UIItemDTO[] resolutions = null;
                UIItemDTO[] stateActions = editorData.GetWorkItemEditablePropertiesMap("internalState");

                // The change id is first sought among state values and a hit fetches resolutions
                // for that state; otherwise it is sought among actionValues and a hit fetches for
                // that action. With no hit in either list, null is returned.
                bool flagState = true;
                foreach (UIItemDTO itemObject in stateActions)
                {
                    if (itemObject.Id.Equals(changeId))
                    {
                        resolutions = workitemClient.GetValues(editorData.ItemId, editorData.Repository, "internalResolution", null, null, itemObject.Id, null, monitor);
                        flagState = false;
                        break;
                    }
                }

                if (flagState)
                {
                    UIItemDTO[] resolutionActions = editorData.GetWorkItemEditablePropertiesMap("actionValues");
                    foreach (UIItemDTO itemObject in resolutionActions)
                    {
                        if (itemObject.Id.Equals(changeId))
                        {
                            resolutions = workitemClient.GetValues(editorData.ItemId, editorData.Repository, "internalResolution", null, null, null, itemObject.Id, monitor);
                            break;
                        }
                    }
                }
                if (resolutions == null)
                {
                    return null;
                }
                // The result is then stored in the shared map, which SetWidgetDataContext reads,
                // so the rebuild in SetResolutionValues depends on this store.
                monitor.Worked(4);

                // populate resolution
                editorData.AddToWorkItemEditablePropertiesMap("internalResolution", resolutions);
                return editorData;
            }
            finally
            {
                ProgressMonitorUtil.Done(monitor);
            }
        }

        /// <summary>
        /// Set resolution values.
        /// </summary>
        /// <param name="returnVal">resolution values</param>
        /// <param name="isCanceled">if computeation is cancelled</param>
        /// <param name="error">error</param>
        private void SetResolutionValues(string attrId, object returnVal, bool isCanceled, Exception error)
        {
            if (isCanceled)
            {
                return;
            }
            if (error != null)
            {
                ExceptionHandler.Handle(WorkItemUILibraryResources.LightweightWorkItemEditor_COMPUTE_RESOLUTION, WorkItemUILibraryResources.LightweightWorkItemEditor_ERROR_COMPUTING_RESOLUTION, error);
                RTCTrace.Msg(TraceLevel.Warning, WorkItemUILibraryResources.LightweightWorkItemEditor_ERROR_COMPUTING_RESOLUTION);
                RTCTrace.Msg(TraceLevel.Warning, error.Message);
                return;
            }
            try
            {
                OpenWorkItemEditorData retVal = returnVal as OpenWorkItemEditorData;
                // Null means neither list held the change id, so the current list and selection
                // stay.
                if (retVal == null)
                {
                    return;
                }
                // Rebuilds the list from the updated map and reselects the work item's resolution
                // or the fallback; both calls detach and reattach handlers, so this selection does
                // not reach the selection handler.
                SetWidgetDataContext(null);
                SetWidgetCurrentValue(null);

                // Raised here with the state id this fetch was for, since the programmatic
                // selection bypassed the handler; IsModified is set so the next save stores the
                // selection.
                UIItemDTO selectedResolution = this.EditorComboControl.SelectedItem as UIItemDTO;
                if (selectedResolution != null)
                {
                    editorImageSetter.SetImageSource(selectedResolution.IconUrl);
                    IsModified = true;
                    EditorTab.PropertyValueChangedEventMediator.RaiseOnEditorAttributePropertyValueChangedEvent("internalResolution", attrId + ":" + selectedResolution.Id, EditorTab.GetEditorData().ItemId);
                }
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Warning, "EditorResolutionTypeWidget::SetResolutionValues: errors " + ex);
            }

        }
        #endregion

        public void CleanUp()
        {
            UnSubscribeToEvents();
        }

        #endregion
    }
}
