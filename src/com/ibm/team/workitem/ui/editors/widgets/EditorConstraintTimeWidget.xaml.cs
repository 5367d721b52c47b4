using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.workitem.ui.dialogs.datetimepicker;
using com.ibm.team.workitem.ui.editors.presentation;
using com.ibm.team.workitem.ui.editors.tabcontrols;
using com.ibm.team.workitem.ui.workitemhistory.events;


namespace com.ibm.team.workitem.ui.editors.widgets
{
    /// <summary>
    /// Interaction logic for EditorConstraintTimeWidget.xaml
    /// </summary>
    public partial class EditorConstraintTimeWidget : UserControl, IWorkItemEditorWidget
    {
        /// <summary>
        /// Reference point for Epoch time
        /// </summary>
        private readonly DateTime date1970 = new DateTime(1970, 1, 1, 0, 0, 0, 0);

        /// <summary>
        /// Editor Combo Box Widget for Constraint time
        /// </summary>
        public EditorConstraintTimeWidget()
        {
            InitializeComponent();
        }

        #region IWorkItemEditorWidget Members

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
        /// HasValidValue - whether the editor has a valid value, false if the field is empty
        /// </summary>
        public bool HasValidValue
        {
            // Whitespace-only text counts as empty, so a cleared date makes the editor invalid.
            get { return MonthPickerItemTextBox != null && !string.IsNullOrWhiteSpace(MonthPickerItemTextBox.Text); }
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
        public bool HasIconDisplay()
        {
            return false;
        }
        #endregion


        #region listeners and handlers

        /// <summary>
        /// Raise an event when the imagelink in the date pick widget is clicked to show the calendar date picker 
        /// </summary>
        private void DateMonthImageLink_Click(object sender, RoutedEventArgs e)
        {
            // The picker does not open while the widget is disabled, for example under the asap
            // constraint type.
            if (IsEnabled)
            {
                DateTimeWindow dateTimeWindow = new DateTimeWindow();
                WPFUtil.ShowModalDialog(dateTimeWindow); // Show dialog
                // An empty DisplayDate keeps the current text and leaves IsModified unchanged.
                if (String.IsNullOrEmpty(dateTimeWindow.DisplayDate))
                    return;
                this.MonthPickerItemTextBox.Text = dateTimeWindow.DisplayDate;
                IsModified = true;
            }
        }

        /// <summary>
        /// Raise an event when the datepick text box is changed
        /// </summary>
        private void MonthPickerItemTextBox_SelectionChanged(object sender, RoutedEventArgs e)
        {
            // This is bound to SelectionChanged, so it also runs on caret moves. The page is
            // marked dirty only when the text is non-empty and parses as a date.
            string PropertyValue = MonthPickerItemTextBox.Text;
            DateTime datetimeValue;
            if (!String.IsNullOrEmpty(PropertyValue) && EditorTab != null)
            {
                if (PropertyValue != null && !String.IsNullOrEmpty(PropertyValue) && DateTime.TryParse(PropertyValue, out datetimeValue))
                {
                    IsModified = true;
                    EditorTab.SetPageDirty(e);
                }
            }
        }

        /// <summary>
        /// Event raised when the dependant editor has change so as to change the available values of this widget
        /// </summary>
        private void EditorComboBoxWidget_OnEditorAttributePropertyValueChanged(object sender, EventArgs e)
        {
            WorkItemAttributePropertyChangedEventArgs args = e as WorkItemAttributePropertyChangedEventArgs;

            if (args == null ||
                string.IsNullOrEmpty(args.PropertyAttributeId) ||
                string.IsNullOrEmpty(args.PropertyAttributeValue))
            {
                return;
            }
            // Changes for other work items on the shared mediator are ignored.
            if (!args.WorkItemItemId.Equals(EditorTab.GetEditorData().ItemId))
                return;

            // Any constraint type change discards the typed date. Setting IsModified makes
            // UpdateSaveDataInEditorTab write an empty value. The picker stays enabled only for a
            // type other than the asap literal.
            if (AttributeIdentifier.Equals("com.ibm.team.apt.attribute.constraintdate") && args.PropertyAttributeId.Equals("com.ibm.team.apt.attribute.constrainttype"))
            {
                MonthPickerItemTextBox.Text = "";
                IsModified = true;
                this.IsEnabled = !String.IsNullOrEmpty(args.PropertyAttributeValue) && !args.PropertyAttributeValue.Equals("constraintEnum.literal.asap");
            }
        }


        #endregion

        #region public methods

        /// <summary>
        /// Subscribe to all the events
        /// </summary>
        public void SubscribeToEvents()
        {
            MonthPickerItemTextBox.SelectionChanged += MonthPickerItemTextBox_SelectionChanged;
            EditorTab.PropertyValueChangedEventMediator.OnEditorAttributePropertyValueChanged += EditorComboBoxWidget_OnEditorAttributePropertyValueChanged;
        }

        /// <summary>
        /// UnSubscribe from the all the events
        /// </summary>
        public void UnSubscribeToEvents()
        {
            MonthPickerItemTextBox.SelectionChanged -= MonthPickerItemTextBox_SelectionChanged;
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
            // A null context returns before any handler is touched.
            UIItemDTO UIItem = context as UIItemDTO;
            if (UIItem == null) return;
            UnSubscribeToEvents();
            DateTime convertedDate;
            // Labels that parse as dates are shown in the current culture's short date form.
            // Anything else is shown as it is.
            string convertValue = DateTime.TryParse(UIItem.Label, out convertedDate) ? convertedDate.ToShortDateString() : UIItem.Label;
            string dateTimeTextField = MonthPickerItemTextBox.Text;
            UnSubscribeToEvents();
            // An empty value never clears the box, and an equal value is not assigned again.
            if (!string.IsNullOrEmpty(convertValue) && !convertValue.Equals(dateTimeTextField))
            {
                MonthPickerItemTextBox.Text = convertValue;
            }
            SubscribeToEvents();
        }

        /// <summary>
        /// SetWidgetCurrentValue - to set the selected item on the time constraint text box 
        /// </summary>
        /// <param name="context"></param>
        public virtual void SetWidgetCurrentValue(object context)
        {
            UIItemDTO UIItem = context as UIItemDTO;
            // The widget starts disabled and is enabled below only when the work item's constraint
            // type is known and is not the asap literal. A null context only clears the text.
            this.IsEnabled = false;
            if (UIItem == null)
            {
                MonthPickerItemTextBox.Text = string.Empty;
                return;
            }
            DateTime convertedDate;
            string convertValue = DateTime.TryParse(UIItem.Label, out convertedDate) ? convertedDate.ToShortDateString() : UIItem.Label;
            string dateTimeTextField = MonthPickerItemTextBox.Text;

            // Handlers are detached before Text is set, so loading a value does not mark the page
            // dirty.
            UnSubscribeToEvents();
            if (!string.IsNullOrEmpty(convertValue) && !convertValue.Equals(dateTimeTextField))
            {
                MonthPickerItemTextBox.Text = convertValue;
            }
            IsValueSet = true;
            try
            {
                UIItemDTO typeAttribute = EditorTab.GetEditorData().GetworkItemAttributeValue("com.ibm.team.apt.attribute.constrainttype") as UIItemDTO;
                if (typeAttribute != null)
                {
                    
                        this.IsEnabled = (typeAttribute.Id != "constraintEnum.literal.asap") ? true : false;
                }
                // The attribute's null value counts as not set, even when it is shown.
                UIItemDTO nullValue = WorkItemEditorPresentation.DefaultInstance.GetAttributeNullValue(this.AttributeIdentifier, EditorTab.GetEditorData().ProjectArea) as UIItemDTO;
                if (nullValue != null && nullValue.Id == UIItem.Id)
                {
                    this.IsValueSet = false;
                }
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Error, ex.Message);
            }
            // A loaded value is not a user edit, so nothing is saved until the user changes it.
            this.IsModified = false;
            SubscribeToEvents();
        }

        /// <summary>
        /// SetWidgetModifiedValue - to set the selected item on the constraint time text box after a value is selected 
        /// by the user or process
        /// </summary>
        /// <param name="context"></param>
        public void SetWidgetModifiedValue(object context)
        {
            UIItemDTO UIItem = context as UIItemDTO;
            if (UIItem == null)
            {
                MonthPickerItemTextBox.Text = string.Empty;
                this.IsModified = true;
                EditorTab.SetPageDirty(new System.EventArgs());
                return;
            }
            this.IsEnabled = false;
            DateTime convertedDate;
            string convertValue = DateTime.TryParse(UIItem.Label, out convertedDate) ? convertedDate.ToShortDateString() : UIItem.Label;
            string dateTimeTextField = MonthPickerItemTextBox.Text;
            UnSubscribeToEvents();
            // Only a real change of the shown text counts as a modification and dirties the page.
            if (!string.IsNullOrEmpty(convertValue) && !convertValue.Equals(dateTimeTextField))
            {
                MonthPickerItemTextBox.Text = convertValue;
                this.IsModified = true;
                EditorTab.SetPageDirty(new System.EventArgs());
            }
            IsValueSet = true;
            try
            {
                UIItemDTO typeAttribute = EditorTab.GetEditorData().GetworkItemAttributeValue("com.ibm.team.apt.attribute.constrainttype") as UIItemDTO;
                if (typeAttribute != null)
                {
                    
                    if (typeAttribute.Id == "constraintEnum.literal.asap")
                    {
                        this.IsEnabled = false;
                    }
                    else
                    {
                        this.IsEnabled = true;
                    }
                   
                }
                UIItemDTO nullValue = WorkItemEditorPresentation.DefaultInstance.GetAttributeNullValue(this.AttributeIdentifier, EditorTab.GetEditorData().ProjectArea) as UIItemDTO;
                if (nullValue != null && nullValue.Id == UIItem.Id)
                {
                    this.IsValueSet = false;
                }
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Error, ex.Message);
            }
            SubscribeToEvents();
        }

        /// <summary>
        /// UpdateSaveDataInEditorTab - the edited data for this editor is inserted into the Save Data Model of the
        /// Editor where the value is saved
        /// </summary>
        public virtual void UpdateSaveDataInEditorTab()
        {
            string DateTimeValue = MonthPickerItemTextBox.Text;

            //Checking that if the value has changed
            if (DateTimeValue != null && IsModified)
            {
                if (EditorTab != null)
                {
                    if (!String.IsNullOrEmpty(DateTimeValue))
                    {
                        DateTime timeInDate;
                        if (DateTime.TryParse(DateTimeValue, out timeInDate))
                        {
                            // The date is pinned to local noon before conversion, so the UTC value
                            // stays on the same calendar day for any offset within twelve hours.
                            // Example: noon at UTC+2 becomes 10:00 UTC on the same day.
                            DateTime timeInDateUTC = new DateTime(timeInDate.Year, timeInDate.Month, timeInDate.Day, 12, 0, 0).ToUniversalTime();

                            // Subtract ignores DateTimeKind, so this gives UTC milliseconds since
                            // the reference point. Example: noon UTC one day after it gives
                            // 86,400,000 + 43,200,000 = 129,600,000, saved as that decimal string.
                            long timeInLong = (long)timeInDateUTC.Subtract(date1970).TotalMilliseconds;
                            EditorTab.UpdateSaveAttributeData(AttributeIdentifier, timeInLong.ToString());
                        }
                    }
                    else
                    {
                        // Empty text saves an empty string, which clears the stored date.
                        EditorTab.UpdateSaveAttributeData(AttributeIdentifier, string.Empty);
                    }
                }
                this.IsModified = false;
            }
        }

        /// <summary>
        /// Clean Up before control is disposed
        /// </summary>
        public void CleanUp()
        {
            UnSubscribeToEvents();
        }

        #endregion
        #region PropertyChanged notification
        /// <summary>
        /// PropertyChanged - property changed event
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// NotifyPropertyChanged -  notify the property changed
        /// </summary>
        /// <param name="propertyName"></param>
        private void NotifyPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
