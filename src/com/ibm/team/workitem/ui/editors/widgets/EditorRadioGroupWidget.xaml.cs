/*
 * Shows one attribute of a work item as a column of radio buttons, one per value item, each
 * holding its UIItemDTO in Tag and sharing AttributeIdentifier as group name. SetWidgetDataContext
 * builds the buttons, and SetWidgetCurrentValue or SetWidgetModifiedValue checks the one whose Id
 * matches, with handlers detached so the check is not taken for a user edit. A user check marks
 * the page dirty, stores the Id as save data at once and announces the change on the tab's
 * mediator. The widget also listens on that mediator: when an attribute it depends on changes, it
 * either toggles its enabled state or fetches a new value list in the background and rebuilds the
 * buttons.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;


using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.workitem.ui.editors.tabcontrols;
using com.ibm.team.workitem.ui.resources;
using com.ibm.team.workitem.ui.workitemhistory.events;
using com.ibm.team.workitem.client;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.process.common;
using com.ibm.team.workitem.ui.editors.presentation;


namespace com.ibm.team.workitem.ui.editors.widgets
{
    public partial class EditorRadioGroupWidget : UserControl, IWorkItemEditorWidget
    {
        public EditorRadioGroupWidget()
        {
            InitializeComponent();
        }
      
        #region Subscription/Unsubscription

        /// <summary>
        /// Attaches the Checked handler to each RadioButton now in the grid and the dependency
        /// handler to the tab's mediator. EditorTab must be set first, as it is dereferenced here
        /// without a null check. Each call adds the handlers again, so calls must be paired with
        /// UnSubscribeToEvents to avoid duplicate callbacks.
        /// </summary>
        public void SubscribeToEvents()
        {
            if (Grid_RadioGroup.Children != null)
            {
                RadioButton childElem;
                foreach (object elem in Grid_RadioGroup.Children)
                {
                    childElem = elem as RadioButton;
                    if (childElem != null)
                    {
                        childElem.Checked += RadioButtonChecked;
                    }
                }
            }
            EditorTab.PropertyValueChangedEventMediator.OnEditorAttributePropertyValueChanged += EditorRadioGroupWidget_OnEditorAttributePropertyValueChanged;
        }

        /// <summary>
        /// Button handlers are removed even when EditorTab is null, the mediator handler only when
        /// a tab is set. The value setters and rebuild paths call this before touching IsChecked or
        /// the children, so programmatic changes do not reach RadioButtonChecked.
        /// </summary>
        public void UnSubscribeToEvents()
        {
            if (Grid_RadioGroup.Children != null)
            {
                RadioButton childElem;
                foreach (object elem in Grid_RadioGroup.Children)
                {
                    childElem = elem as RadioButton;
                    if (childElem != null)
                    {
                        childElem.Checked -= RadioButtonChecked;
                    }
                }
            }
            
            if (this.EditorTab != null)
            {
                EditorTab.PropertyValueChangedEventMediator.OnEditorAttributePropertyValueChanged -= EditorRadioGroupWidget_OnEditorAttributePropertyValueChanged;
            }
        }
       

        #endregion

        public IWorkItemEditorTab EditorTab { get; set; }

        public string AttributeIdentifier { get; set; }

        public string WidgetIdentifier { get; set; }

        /// <summary>
        /// Only the constraint-date case below writes this flag; a checked button stores save data
        /// directly instead.
        /// </summary>
        public bool IsModified { get; set; }

        /// <summary>
        /// True once a value is applied, unless that value's Id equals the attribute's configured
        /// null value.
        /// </summary>
        public bool IsValueSet { get; set; }

        public TextBlock LabelContainer { get; set; }

        public DetailsAttribute ControlAttribute { get; set; }

        public TextBlock MessageBoard { get; set; }

        #region IWorkItemEditorWidget Members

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
        /// A null context, any other type or an empty array leaves the grid empty. Handlers are
        /// detached and not reattached here, so the new buttons have no Checked handler until
        /// SubscribeToEvents runs, which SetWidgetCurrentValue does at its end. Button i goes to
        /// grid row i, so three items land in rows 0, 1 and 2 in array order.
        /// </summary>
        public virtual void SetWidgetDataContext(object context)
        {
            UIItemDTO[] comboDataObject = context as UIItemDTO[];
            
            UnSubscribeToEvents();
            Grid_RadioGroup.Children.Clear();

            if (comboDataObject != null && comboDataObject.Length > 0)
            {
                for (int i = 0; i < comboDataObject.Length; i++)
                {
                    UIItemDTO radioDataObject = comboDataObject[i];
                    // Tag keeps the whole DTO so the handlers and value setters can read its Id;
                    // the shared GroupName makes checking one button uncheck the others.
                    RadioButton radioButton = new RadioButton
                    {
                        Content = radioDataObject.Label,
                        Tag = radioDataObject,
                        Margin = new Thickness(2),
                        GroupName = AttributeIdentifier,
                        IsChecked = false
                    };

                    Grid_RadioGroup.RowDefinitions.Add(new RowDefinition());
                    Grid.SetRow(radioButton, i);
                    Grid_RadioGroup.Children.Add(radioButton);
                }
            }          
        }

        /// <summary>
        /// Runs only for user checks while subscribed. The page is marked dirty, the Id written to
        /// save data and the change raised with this work item's ItemId so dependent widgets on the
        /// same item can react. Buttons without a UIItemDTO tag are ignored.
        /// </summary>
        private void RadioButtonChecked(object sender, RoutedEventArgs e)
        {
            RadioButton selecedRadioButton = sender as RadioButton;
            if (selecedRadioButton != null)
            {
                UIItemDTO radioDataObject = selecedRadioButton.Tag as UIItemDTO;
                if (radioDataObject != null)
                {
                    EditorTab.SetPageDirty(e);
                    EditorTab.UpdateSaveAttributeData(AttributeIdentifier, radioDataObject.Id);
                    EditorTab.PropertyValueChangedEventMediator.RaiseOnEditorAttributePropertyValueChangedEvent(AttributeIdentifier, radioDataObject.Id, EditorTab.GetEditorData().ItemId);
                }
            }
        }
        
        #region widgetvalues
        /// <summary>
        /// A null or non-UIItemDTO context returns at once with subscriptions unchanged. The search
        /// stops at the first button whose Id matches; if none matches, no button is changed.
        /// </summary>
        public virtual void SetWidgetCurrentValue(object context)
        {
            UIItemDTO valueDataObject = context as UIItemDTO;
            if (valueDataObject == null)
            {
                return;
            }
           
            // Detached so setting IsChecked below does not run RadioButtonChecked and mark the
            // page dirty.
            UnSubscribeToEvents();
            RadioButton radioButton;
            UIItemDTO rbDataObject;
            foreach (object elem in Grid_RadioGroup.Children)
            {
                radioButton = elem as RadioButton;
                if (radioButton != null)
                {
                    rbDataObject = radioButton.Tag as UIItemDTO;
                    if (rbDataObject != null && rbDataObject.Id.Equals(valueDataObject.Id))
                    {
                        radioButton.IsChecked = true;
                        break;
                    }
                }
            }


            // IsValueSet turns false only when the project area's null value for this attribute
            // has a non-null Id equal to the applied Id; if both Ids are the same string, the
            // attribute counts as unset.
            IsValueSet = true;
            UIItemDTO nullValueDataObject = WorkItemEditorPresentation.DefaultInstance.GetAttributeNullValue(AttributeIdentifier, EditorTab.GetEditorData().ProjectArea) as UIItemDTO;
            if (nullValueDataObject != null && nullValueDataObject.Id != null && nullValueDataObject.Id == valueDataObject.Id)
            {
                IsValueSet = false;
            }
            SubscribeToEvents();
        }

        /// <summary>
        /// Like SetWidgetCurrentValue, but the value counts as a change: the matched Id is written
        /// to save data and the page marked dirty. Save data is written only on a match; the dirty
        /// mark and IsValueSet check happen either way.
        /// </summary>
        public void SetWidgetModifiedValue(object context)
        {
            UIItemDTO valueDataObject = context as UIItemDTO;
            if (valueDataObject == null)
            {
                return;
            }
            UnSubscribeToEvents();
            RadioButton radioButton;
            UIItemDTO rbDataObject;
            foreach (object elem in Grid_RadioGroup.Children)
            {
                radioButton = elem as RadioButton;
                if (radioButton != null)
                {
                    rbDataObject = radioButton.Tag as UIItemDTO;
                    if (rbDataObject != null && rbDataObject.Id.Equals(valueDataObject.Id))
                    {
                        radioButton.IsChecked = true;
                        EditorTab.UpdateSaveAttributeData(AttributeIdentifier, rbDataObject.Id);
                        break;
                    }
                }
            }
            IsValueSet = true;
            UIItemDTO nullValueDataObject = WorkItemEditorPresentation.DefaultInstance.GetAttributeNullValue(AttributeIdentifier, EditorTab.GetEditorData().ProjectArea) as UIItemDTO;
            if (nullValueDataObject != null && nullValueDataObject.Id != null && nullValueDataObject.Id == valueDataObject.Id)
            {
                IsValueSet = false;
            }
            EditorTab.SetPageDirty(new EventArgs());
            SubscribeToEvents();
        }

        /// <summary>
        /// Empty because RadioButtonChecked and SetWidgetModifiedValue write save data as soon as
        /// the value changes.
        /// </summary>
        public virtual void UpdateSaveDataInEditorTab()
        {
        }

        public void CleanUp()
        {
            UnSubscribeToEvents();
        }
        #endregion

        #endregion

        /// <summary>
        /// Receives every attribute change raised on the shared mediator, this widget's own
        /// included. It acts only when the change has a non-empty attribute id and value, belongs
        /// to the same work item, and the changed attribute is in this attribute's dependants list.
        /// </summary>
        private void EditorRadioGroupWidget_OnEditorAttributePropertyValueChanged(object sender, EventArgs e)
        {
            WorkItemAttributePropertyChangedEventArgs args = e as WorkItemAttributePropertyChangedEventArgs;

            if (args == null || string.IsNullOrEmpty(args.PropertyAttributeId) || string.IsNullOrEmpty(args.PropertyAttributeValue))
            {
                return;
            }
            if (args.WorkItemItemId.Equals(this.EditorTab.GetEditorData().ItemId))
            {
                List<string> dependants = this.ControlAttribute.GetDependantAttributes();
                if (dependants != null && dependants.Contains(args.PropertyAttributeId))
                {
                    // Special case for constrainttype
                    if (AttributeIdentifier.Equals("com.ibm.team.apt.attribute.constraintdate") && args.PropertyAttributeId.Equals("com.ibm.team.apt.attribute.constrainttype"))
                    {
                        if (string.IsNullOrEmpty(args.PropertyAttributeValue))
                        {
                            this.IsEnabled = false;
                            this.IsModified = false;
                            return;
                        }
                        // When the type equals the asap literal the date widget is disabled and
                        // IsModified cleared; any other type enables it. Either way the method
                        // returns, so this pair never fetches new values.
                        if (args.PropertyAttributeValue.Equals("constraintEnum.literal.asap"))
                        {
                            this.IsEnabled = false;
                            this.IsModified = false;

                            return;
                        }
                        else
                        {
                            this.IsEnabled = true;
                        }
                        return;
                    }

                    //If script providers are configured from server then skip value update
                    if (ControlAttribute.GetScriptvalueProviders() == null || ControlAttribute.GetScriptvalueProviders().Count < 1)
                    {
                        this.FetchandUpdateValues(args);
                    }

                }
            }
        }

        #region Dependancy Logic

        /// <summary>
        /// GetAttributeUpdatedValues fetches the values with progress shown in a status viewer,
        /// then SetUpdatedValues gets the result, cancel flag and any error.
        /// </summary>
        private void FetchandUpdateValues(WorkItemAttributePropertyChangedEventArgs args)
        {
            IProgressViewer viewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(this, WorkItemUILibraryResources.AttributeFactory_FETCHING_ATTRIBUTE_VALUES);
            OperationRunner<WorkItemAttributePropertyChangedEventArgs, UIItemDTO[]> dependancyValueModifier
                = new OperationRunner<WorkItemAttributePropertyChangedEventArgs, UIItemDTO[]>(viewer);
            dependancyValueModifier.Run(new OperationRunner<WorkItemAttributePropertyChangedEventArgs, UIItemDTO[]>.RunWithProgress(GetAttributeUpdatedValues),
                args, new OperationRunner<WorkItemAttributePropertyChangedEventArgs, UIItemDTO[]>.RunCompleted(SetUpdatedValues));
        }

        /// <summary>
        /// On cancel nothing changes; on error the user is told, the message traced and the
        /// existing buttons and subscriptions kept. Otherwise the buttons are rebuilt as in
        /// SetWidgetDataContext, all unchecked, so the previous selection is not restored.
        /// </summary>
        private void SetUpdatedValues(WorkItemAttributePropertyChangedEventArgs argument, UIItemDTO[] result, bool iscanceled, Exception error)
        {
            if (iscanceled)
            {
                return;
            }
            if (error != null)
            {
                ExceptionHandler.Handle(WorkItemUILibraryResources.ERROR_TITLE, String.Format(WorkItemUILibraryResources.ERROR_CHANGING_WORK_ITEM_ATTRIBUTE, ControlAttribute.Label), error);
                RTCTrace.Msg(TraceLevel.Warning, error.Message);
                return;
            }
            try
            {
                UnSubscribeToEvents();
                Grid_RadioGroup.Children.Clear();

                if (result != null && result.Length > 0)
                {
                    for (int i = 0; i < result.Length; i++)
                    {
                        UIItemDTO radioDataObject = result[i];
                        RadioButton radioButton = new RadioButton
                        {
                            Content = radioDataObject.Label,
                            Tag = radioDataObject,
                            Margin = new Thickness(2),
                            GroupName = AttributeIdentifier,
                            IsChecked = false
                        };

                        Grid_RadioGroup.RowDefinitions.Add(new RowDefinition());
                        Grid.SetRow(radioButton, i);
                        Grid_RadioGroup.Children.Add(radioButton);
                    }
                }
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Warning, "EditorRadioGroupWidget::SetUpdatedValues: errors " + ex);
            }
      
            // Also reached after a traced rebuild exception, so handlers attach to whatever
            // buttons were created.
            SubscribeToEvents();
        }

        /// <summary>
        /// Asks the work item client for this attribute's values given one dependency pair, the
        /// changed attribute id and its new value, in the editor's project area and type. The type
        /// is Type.Identifier when a Type is loaded, TypeId otherwise. The monitor starts with 5
        /// units and is closed in finally even if GetValues throws.
        /// </summary>
        private UIItemDTO[] GetAttributeUpdatedValues(WorkItemAttributePropertyChangedEventArgs argument, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.AttributeFactory_FETCHING_ATTRIBUTE_VALUES, 5);
            try
            {

                IWorkItemClient workitemClient = WorkItemClient.DefaultInstance;
                string workitemType = EditorTab.GetEditorData() != null && EditorTab.GetEditorData().Type != null ? EditorTab.GetEditorData().Type.Identifier : EditorTab.GetEditorData().TypeId;
                return workitemClient.GetValues(this.EditorTab.GetEditorData().ProjectArea, workitemType,
                      this.AttributeIdentifier, new string[] { argument.PropertyAttributeId }, new string[] { argument.PropertyAttributeValue }, monitor);
            }
            finally
            {
                ProgressMonitorUtil.Done(monitor);
            }
        }

        #endregion
    }
}
