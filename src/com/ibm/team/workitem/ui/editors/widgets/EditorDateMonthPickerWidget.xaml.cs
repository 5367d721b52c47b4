using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.workitem.ui.editors.presentation;
using com.ibm.team.workitem.ui.editors.tabcontrols;
using com.ibm.team.workitem.ui.dialogs.datetimepicker;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.workitem.query.rest.dto;

namespace com.ibm.team.workitem.ui.editors.widgets
{
    /// <summary>
    /// Interaction logic for EditorDateMonthPickerWidget.xaml
    /// </summary>
    public partial class EditorDateMonthPickerWidget : UserControl, IWorkItemEditorWidget
    {
        #region Global variables

        /// <summary>
        /// The date the picker dialog opens on; it is reset to now when the field is cleared.
        /// </summary>
        private DateTime inputDateTime;
        /// <summary>
        /// True shows date and time; SetWidgetDataContext sets it to false when timestampMode is
        /// "datemode".
        /// </summary>
        private bool isShowTimeDataTrue;

        /// <summary>
        /// The date took as a start of Epoch for the Unix time
        /// </summary>
        private readonly DateTime date1970 = new DateTime(1970, 1, 1, 0, 0, 0, 0);

        #endregion

        public EditorDateMonthPickerWidget()
        {
            InitializeComponent();
            // Before any value is loaded, the picker opens at the current local time.
            inputDateTime = DateTime.Now;
            isShowTimeDataTrue = true;
        }

        #region eventHandler for the child controls
        private void DateMonthImageLinkClick(object sender, RoutedEventArgs e)
        {
            DateTimeWindow dt = new DateTimeWindow(inputDateTime, isShowTimeDataTrue);
            WPFUtil.ShowModalDialog(dt);

            // An empty display date is treated as the dialog being cancelled, and the field is
            // left unchanged.
            if (string.IsNullOrEmpty(dt.DisplayDate))
            {
                return;
            }

            this.MonthPickerItemTextBox.Text = dt.DisplayDate;
            inputDateTime = dt.SelectedDate;
            IsModified = true;
            EditorTab.SetPageDirty(e);
        }

        /// <summary>
        /// called when the selection in the text box changes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MonthPickerItemTextBoxSelectionChanged(object sender, RoutedEventArgs e)
        {
            string selectedValue = this.MonthPickerItemTextBox.Text;
            // Caret or selection moves in a non-empty box count as edits; an empty box does not
            // mark the page dirty.
            if (!string.IsNullOrEmpty(selectedValue))
            {
                IsModified = true;
                EditorTab.SetPageDirty(e);
            }
        }

        /// <summary>
        /// Build the display string according to the mode.
        /// </summary>
        /// <param name="dateObject"></param>
        /// <param name="timeObject"></param>
        /// <returns></returns>
        private String GetDateTimeDisplayString(DateTime dateObject, DateTime timeObject)
        {
            if (isShowTimeDataTrue)
            {
                // Uses current-culture short formats, which must stay parseable by
                // DateTime.TryParse in UpdateSaveDataInEditorTab.
                return string.Format(@"{0} {1}", dateObject.ToShortDateString(), timeObject.ToShortTimeString());
            }

            //We need to show the date only.
            return dateObject.ToShortDateString();
        }

        /// <summary>
        /// Handle the clearImage for the date picker.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClearImageLinkClick(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(this.MonthPickerItemTextBox.Text))
            {
                return;
            }
            this.MonthPickerItemTextBox.Text = string.Empty;
            IsModified = true;

            // Resets the picker's starting date so the next open does not show the cleared value.
            inputDateTime = DateTime.Now;
            EditorTab.SetPageDirty(e);
        }
        #endregion

        #region IWorkItemEditorWidget implementation
        /// <summary>
        /// Implementing the interface.
        /// </summary>
        public void SubscribeToEvents()
        {
            MonthPickerItemTextBox.SelectionChanged += MonthPickerItemTextBoxSelectionChanged;
        }

        /// <summary>
        /// Do the un-subscription work to the events in this place.
        /// </summary>
        public void UnSubscribeToEvents()
        {
            MonthPickerItemTextBox.SelectionChanged -= MonthPickerItemTextBoxSelectionChanged;
        }

        /// <summary>
        /// the editor tab.
        /// </summary>
        public IWorkItemEditorTab EditorTab
        {
            get;
            set;
        }

        /// <summary>
        /// The associated attribute identifier.
        /// </summary>
        public string AttributeIdentifier
        {
            get;
            set;
        }

        /// <summary>
        /// Identifier is the same as attribute for Editor widgets.
        /// </summary>
        public string WidgetIdentifier
        {
            get;
            set;
        }

        /// <summary>
        /// Indicates whether the editor widget has been modified
        /// </summary>
        public bool IsModified
        {
            get;
            set;
        }

        /// <summary>
        /// Indicates whether the editor widget has a valid value
        /// </summary>
        public bool IsValueSet
        {
            get;
            set;
        }

        /// <summary>
        /// The label container for this widget
        /// </summary>
        public TextBlock LabelContainer
        {
            get;
            set;
        }

        /// <summary>
        /// the details control attribute for this widget
        /// </summary>
        public DetailsAttribute ControlAttribute
        {
            get;
            set;
        }

        /// <summary>
        /// Message display board for this widget
        /// </summary>
        public TextBlock MessageBoard
        {
            get;
            set;
        }

        /// <summary>
        /// Indicates whether the editor widget has a valid value
        /// </summary>
        public bool HasValidValue
        {
            get
            {
                return (this.MonthPickerItemTextBox != null && !string.IsNullOrWhiteSpace(this.MonthPickerItemTextBox.Text));
            }
        }

        /// <summary>
        /// Indicates the widget orientation is horizontal or vertical.
        /// </summary>
        /// <returns>whether the label orientation is horizontal for this widget</returns>
        public bool IsLabelOrientationHorizontal()
        {
            //Default is Horizontal
            return true;
        }

        /// <summary>
        /// Whether this editor widget has icon display, eg. clear and picker button.
        /// The default value is false.
        /// </summary>
        public bool HasIconDisplay()
        {
            return false;
        }

        /// <summary>
        /// Set the data context for the widget.
        /// And the value source comes from the Query.
        /// </summary>
        /// <param name="context">the data context</param>
        public virtual void SetWidgetDataContext(object context)
        {
            // Only an explicit "datemode" setting, in any letter case, switches to date only; any
            // other value keeps the time.
            String timestampMode = this.ControlAttribute.GetProperty("timestampMode");
            if (!string.IsNullOrEmpty(timestampMode))
            {
                if (timestampMode.Equals("datemode", StringComparison.InvariantCultureIgnoreCase))
                {
                    isShowTimeDataTrue = false;
                }
            }
        }

        /// <summary>
        /// Set the current value from the attribute value.
        /// </summary>
        /// <param name="context"></param>
        public virtual void SetWidgetCurrentValue(object context)
        {
            UIItemDTO value = context as UIItemDTO;
            if (value == null)
                return;
            string changedValue = string.Empty;
            if (!string.IsNullOrEmpty(value.Id))
            {
                // A parsable Id is shown reformatted in local culture; otherwise the Label is
                // shown as is. TryParse also overwrites inputDateTime, with MinValue on failure.
                changedValue = DateTime.TryParse(value.Id, out inputDateTime)? GetDateTimeDisplayString(inputDateTime, inputDateTime): value.Label;
            }
            string originalString = this.MonthPickerItemTextBox.Text;
            UnSubscribeToEvents();
            //Need to update only if the value is different from the set one.
            if (!string.IsNullOrEmpty(changedValue) && !changedValue.Equals(originalString))
            {
                this.MonthPickerItemTextBox.Text = changedValue;
            }
            IsValueSet = true;

            //when attribute data is null?             
            if (WorkItemEditorPresentation.DefaultInstance.GetAttributeNullValue(AttributeIdentifier, EditorTab.GetEditorData().ProjectArea) is UIItemDTO && ((UIItemDTO)WorkItemEditorPresentation.DefaultInstance.GetAttributeNullValue(AttributeIdentifier, EditorTab.GetEditorData().ProjectArea)).Id == value.Id)
            {
                IsValueSet = false;
            }
            // A freshly loaded value is never pending save.
            IsModified = false;
            this.SubscribeToEvents();
        }

        /// <summary>
        /// Implementing the interface to set the widget value.
        /// Handling the modified value directly in the widget.
        /// </summary>
        /// <param name="context"></param>
        public void SetWidgetModifiedValue(object context)
        {

            UIItemDTO value = context as UIItemDTO;
            if (value == null)
                return;
            string changedValue = string.Empty;
            if (!string.IsNullOrEmpty(value.Id))
            {
                changedValue = DateTime.TryParse(value.Id, out inputDateTime) ? GetDateTimeDisplayString(inputDateTime, inputDateTime) : value.Label;
            }
            string originalString = this.MonthPickerItemTextBox.Text;
            UnSubscribeToEvents();
            // Any non-empty value is set and marked modified even if it equals the current text,
            // so it is saved.
            if (!string.IsNullOrEmpty(changedValue))
            {
                this.MonthPickerItemTextBox.Text = changedValue;
                IsModified = true;
                EditorTab.SetPageDirty(new System.EventArgs()); ;
            }
            IsValueSet = true;

            //when attribute data is null?             
            if (WorkItemEditorPresentation.DefaultInstance.GetAttributeNullValue(AttributeIdentifier, EditorTab.GetEditorData().ProjectArea) is UIItemDTO && ((UIItemDTO)WorkItemEditorPresentation.DefaultInstance.GetAttributeNullValue(AttributeIdentifier, EditorTab.GetEditorData().ProjectArea)).Id == value.Id)
            {
                IsValueSet = false;
            }
            this.SubscribeToEvents();
        }

        /// <summary>
        /// Implementing the interface to set the current value from the attribute value.
        /// </summary>
        public virtual void UpdateSaveDataInEditorTab()
        {
            if (EditorTab != null && IsModified)
            {
                string attributeValue = this.MonthPickerItemTextBox.Text;
                if (!String.IsNullOrEmpty(attributeValue))
                {
                    DateTime savedDateTime;
                    if (DateTime.TryParse(attributeValue, out savedDateTime))
                    {
                        //Save the value in UTC format to Attribute value as Unix time
                        //By default if the time is not showed, will use a high value to avoid befor one day issue.
                        DateTime actuallSaveTime = isShowTimeDataTrue ? new DateTime(savedDateTime.Year, savedDateTime.Month, savedDateTime.Day, savedDateTime.Hour, savedDateTime.Minute, savedDateTime.Second).ToUniversalTime() :
                                                                        new DateTime(savedDateTime.Year, savedDateTime.Month, savedDateTime.Day, 12, 0, 0).ToUniversalTime();
                        // Milliseconds since 1970-01-01 UTC. Example: 1970-01-02 00:00 UTC gives
                        // 86400000.
                        long savedValue = (long)((actuallSaveTime.Subtract(date1970)).TotalMilliseconds);
                        EditorTab.UpdateSaveAttributeData(AttributeIdentifier, (savedValue).ToString(CultureInfo.InvariantCulture));
                    }
                }
                else
                {
                    // An empty box saves an empty string. Text that does not parse saves nothing,
                    // yet IsModified is still reset below.
                    EditorTab.UpdateSaveAttributeData(AttributeIdentifier, string.Empty);
                }
                IsModified = false;
            }
        }


        /// <summary>
        /// Clean up the widget.
        /// </summary>
        public void CleanUp()
        {
            //Clean up the event registered.
            this.UnSubscribeToEvents();
        }
        #endregion


    }
}
