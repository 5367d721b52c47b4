/*
 * Edits a duration estimate that is held internally in milliseconds. A read-only DisplayTextBox
 * shows a formatted duration until it gets focus, and then swaps to EditGrid, which holds a number
 * text box and an hours/minutes/seconds combo. Current and modified values arrive as a UIItemDTO
 * whose Id holds milliseconds as text; PopulateEstimateTimeStrings picks a unit for the text box
 * and builds the display string. Typing sets estimateTextEdited and IsModified, and leaving both
 * edit controls or saving converts the text back to milliseconds using the selected unit, with the
 * save sending the value followed by " ms". Each set method detaches the text and combo handlers
 * while it writes to the controls, so its own changes do not mark the widget modified.
 * EstimateValidInput is the text box's data context and reports a message when Value is not
 * numeric.
 */
namespace com.ibm.team.workitem.ui.editors.widgets
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using com.ibm.team.foundation.ui.dialogs.validation;
    using com.ibm.team.workitem.query.rest.dto;
    using System.Windows.Controls;
    using com.ibm.team.workitem.ui.editors.presentation;
    using com.ibm.team.workitem.ui.editors.tabcontrols;
    using com.ibm.team.workitem.ui.editors.utils;
    using com.ibm.team.workitem.ui.resources;

    /// <summary>
    /// Interaction logic for EditorEstimateWidget.xaml
    /// </summary>
    public partial class EditorEstimateWidget : UserControl, IWorkItemEditorWidget
    {
        /// <summary>
        /// This variable always stores the estimate value in milliseconds.
        /// </summary>
        private double estimateValueinMilliseconds;

        /// <summary>
        /// True when the user has typed in the text box since the value was last set.
        /// </summary>
        private bool estimateTextEdited;

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the EditorEstimateWidget class.
        /// </summary>
        public EditorEstimateWidget()
        {
            this.InitializeComponent();
            // The unit conversions read these TimeUnitEnum tags from the combo items, so the tags
            // must be set before any value is shown.
            this.IntializeComboOptions();
            this.estimateValueinMilliseconds = 0;
        }
        #endregion

        #region Event Handlers Subscription

        /// <summary>
        /// Paired with UnSubscribeToEvents; every caller detaches first, so a handler is never
        /// attached twice.
        /// </summary>
        private void SubscribeToEvents()
        {
            this.EstimateTextBox.TextChanged += this.OnEstimateTextChanged;
            this.TimeUnitSelectorCombo.SelectionChanged += TimeUnitSelectorComboSelectionChanged;
        }

        private void UnSubscribeToEvents()
        {
            this.EstimateTextBox.TextChanged -= this.OnEstimateTextChanged;
            this.TimeUnitSelectorCombo.SelectionChanged -= TimeUnitSelectorComboSelectionChanged;
        }
          
        #endregion

        #region IWorkItemEditorWidget Members
        public IWorkItemEditorTab EditorTab
        {
            get;
            set;
        }

        public string AttributeIdentifier
        {
            get;
            set;
        }

        public string WidgetIdentifier { get; set; }

        public bool IsModified
        {
            get;
            set;
        }

        public bool IsValueSet
        {
            get;
            set;
        }

        public TextBlock LabelContainer
        {
            get;
            set;
        }

        public DetailsAttribute ControlAttribute
        {
            get;
            set;
        }

        public TextBlock MessageBoard { get; set; }

        public bool HasValidValue
        {
            get
            {
                // Checks only that the text is not blank, so non-numeric text such as "abc" still
                // counts here.
                return !string.IsNullOrWhiteSpace(this.EstimateTextBox.Text);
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

        public void SetWidgetDataContext(object context)
        {
            this.UnSubscribeToEvents();
            // Resets both boxes to zero with the handlers detached, so the reset does not mark the
            // widget modified.
            this.EstimateTextBox.DataContext = new EstimateValidInput("0");

            this.EstimateTextBox.Text = "0";
            this.DisplayTextBox.Text = "0";
            this.SubscribeToEvents();
        }

        public void SetWidgetCurrentValue(object context)
        {
            this.UnSubscribeToEvents();
            UIItemDTO value = context as UIItemDTO;
            // True for any context, including null or non-UIItemDTO, and cleared only when the
            // label equals the label of the attribute's configured null value.
            this.IsValueSet = true;
            if (value != null)
            {
                this.PopulateEstimateTimeStrings(value);
                var nullValue = WorkItemEditorPresentation.DefaultInstance.GetAttributeNullValue(
                                        this.AttributeIdentifier,
                                        this.EditorTab.GetEditorData().ProjectArea) as UIItemDTO;
                if (nullValue != null && !string.IsNullOrEmpty(nullValue.Label) && nullValue.Label == value.Label)
                {
                    this.IsValueSet = false;
                }               
            }

            // Starts in display mode; the edit grid reappears only when DisplayTextBox gets focus.
            this.EditGrid.Visibility = System.Windows.Visibility.Hidden;
            this.DisplayTextBox.Visibility = System.Windows.Visibility.Visible;

            this.IsModified = false;
            this.SubscribeToEvents();
        }

        public void SetWidgetModifiedValue(object context)
        {
            this.UnSubscribeToEvents();
            UIItemDTO value = context as UIItemDTO;
            this.IsValueSet = true;

            if (value != null)
            {
                this.PopulateEstimateTimeStrings(value);
                // Modified and dirty are set only for a UIItemDTO context, and the visible mode is
                // left as it was.
                this.IsModified = true;
                this.EditorTab.SetPageDirty(new EventArgs());

                var nullValue = WorkItemEditorPresentation.DefaultInstance.GetAttributeNullValue(
                                        this.AttributeIdentifier,
                                        this.EditorTab.GetEditorData().ProjectArea) as UIItemDTO;
                if (nullValue != null && !string.IsNullOrEmpty(nullValue.Label) && nullValue.Label == value.Label)
                {
                    this.IsValueSet = false;
                }
            }

            this.SubscribeToEvents();
        }

        public void UpdateSaveDataInEditorTab()
        {
            if (!this.IsModified)
            {
                return;
            }

            // Text is re-parsed only if it was typed since the last population; otherwise the
            // stored milliseconds are sent as they are, so 5400000 is saved as "5400000 ms", with
            // the number formatted in the current culture.
            if (this.estimateTextEdited)
            {
                this.UpdateEstimateinMilliSeconds();
            }
            this.EditorTab.UpdateSaveAttributeData(
                this.AttributeIdentifier,
                this.estimateValueinMilliseconds + " ms");

            this.IsModified = false;
        }

        public void CleanUp()
        {
            this.UnSubscribeToEvents();
        }
        #endregion

        #region Handling the editable and display elements of Estimate Control

        private void IntializeComboOptions()
        {
            this.HoursItem.Content = WorkItemUILibraryResources.EstimateDuration_Hours_String;
            this.HoursItem.Tag = DurationUtil.TimeUnitEnum.Hours;
            this.MinutesItem.Content = WorkItemUILibraryResources.EstimateDuration_Minutes_String;
            this.MinutesItem.Tag = DurationUtil.TimeUnitEnum.Minutes;
            this.SecondsItem.Content = WorkItemUILibraryResources.EstimateDuration_Seconds_String;
            this.SecondsItem.Tag = DurationUtil.TimeUnitEnum.Seconds;
        }

        private void PopulateEstimateTimeStrings(UIItemDTO context)
        {
            this.DisplayTextBox.Text = string.Empty;
            this.estimateTextEdited = false;
            // Hours is the default unit, and it is kept when the context is null.
            this.TimeUnitSelectorCombo.SelectedItem = this.HoursItem;
            if (context == null)
            {
                return;
            }

            Double timeinMilliseconds;
            // An empty Id or "-1" is read as zero; a negative or unparsable Id leaves the stored
            // value and text box unchanged and the display empty.
            string contextEstimate = string.IsNullOrEmpty(context.Id) || context.Id.Equals("-1") ? "0" : context.Id;
            if (Double.TryParse(contextEstimate, out timeinMilliseconds))
            {
                if (timeinMilliseconds >= 0)
                {
                    this.estimateValueinMilliseconds = timeinMilliseconds;
                    var diffTimeSpan = TimeSpan.FromMilliseconds(timeinMilliseconds);                                            
                    // For example, 5400000 ms becomes 1.5 hours, so the text box shows "1.5" with
                    // Hours selected.
                    this.SetEditableDurationValue(diffTimeSpan);
                    this.DisplayTextBox.Text = DurationUtil.ConstructDurationDisplayString(diffTimeSpan);
                }
            }
        }

        private void SetEditableDurationValue(TimeSpan timeSpan)
        {
            // Uses hours when the span is at least one hour, otherwise minutes when its minutes
            // component is positive, otherwise seconds for any positive span, each rounded to two
            // decimals: 90000 ms gives "1.5" minutes, 45000 ms gives "45" seconds, and zero gives
            // "0" with the unit left as the caller set it.
            if (timeSpan.TotalHours >= 1)
            {
                // Invariant culture writes a dot, which UpdateEstimateinMilliSeconds reads before
                // trying the current culture.
                this.EstimateTextBox.Text = Math.Round(timeSpan.TotalHours, 2, MidpointRounding.AwayFromZero).ToString(CultureInfo.InvariantCulture);
                this.TimeUnitSelectorCombo.SelectedItem = this.HoursItem;
            }
            else if (timeSpan.Minutes > 0)
            {
                this.EstimateTextBox.Text = Math.Round(timeSpan.TotalMinutes, 2, MidpointRounding.AwayFromZero).ToString(CultureInfo.InvariantCulture);
                this.TimeUnitSelectorCombo.SelectedItem = this.MinutesItem;
            }
            else if (timeSpan.Ticks > 0)
            {
                this.EstimateTextBox.Text = Math.Round(timeSpan.TotalSeconds, 2, MidpointRounding.AwayFromZero).ToString(CultureInfo.InvariantCulture);
                this.TimeUnitSelectorCombo.SelectedItem = this.SecondsItem;
            }
            else
            {
                this.EstimateTextBox.Text = "0";
            }
        }
       

        private void OnEstimateTextChanged(object sender, TextChangedEventArgs e)
        {
            // Handlers are detached during programmatic writes, so this runs only for user typing.
            this.estimateTextEdited = true;
            // Without an EditorTab only the edit flag is recorded, and the widget is not marked
            // modified.
            if (this.EditorTab != null)
            {
                this.IsModified = true;
                this.EditorTab.SetPageDirty(e);
            }
        }

        private void OnLostFocusOfEditableMode(object sender, System.Windows.RoutedEventArgs e)
        {
            // Focus can move between the text box and the combo without committing; only when
            // neither holds focus is the text converted and display mode restored.
            if (!this.EstimateTextBox.IsFocused && !this.TimeUnitSelectorCombo.IsKeyboardFocusWithin)
            {
                this.UpdateEstimateinMilliSeconds();
                this.RepaintDisplayString();
                this.EditGrid.Visibility = System.Windows.Visibility.Hidden;
                this.DisplayTextBox.Visibility = System.Windows.Visibility.Visible;

                if (this.IsModified)
                {
                    // Listeners get the milliseconds as an invariant-culture string; IsModified
                    // stays true until save, so every later commit raises this again.
                    this.EditorTab.PropertyValueChangedEventMediator.RaiseOnEditorAttributePropertyValueChangedEvent(
                        this.AttributeIdentifier,
                        this.estimateValueinMilliseconds.ToString(CultureInfo.InvariantCulture),
                        this.EditorTab.GetEditorData().ItemId);
                }
            }
        }


        private void OnLostFocusofTimeUnitSelectorCombo(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!this.EstimateTextBox.IsFocused && !this.TimeUnitSelectorCombo.IsKeyboardFocusWithin)
            {
                this.EstimateTextBox.Focus();
            }
        }


        private void TimeUnitSelectorComboSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Detached so rewriting the text here does not set estimateTextEdited or mark the
            // widget modified.
            this.UnSubscribeToEvents();
            var timeSpan = TimeSpan.FromMilliseconds(this.estimateValueinMilliseconds);
            // Before any edit, switching the unit rewrites the text from the stored milliseconds
            // in the new unit; after an edit, the typed number is kept and read in the new unit on
            // commit.
            if (this.TimeUnitSelectorCombo.SelectedItem != null && !this.IsModified)
            {
                // A missing combo item or a Tag that is not a TimeUnitEnum falls back to the
                // enum's default value.
                var timeUnitEnum = ((this.TimeUnitSelectorCombo.SelectedItem as ComboBoxItem).Tag is DurationUtil.TimeUnitEnum ? (DurationUtil.TimeUnitEnum)((this.TimeUnitSelectorCombo.SelectedItem as ComboBoxItem).Tag) : default(DurationUtil.TimeUnitEnum));
                this.EstimateTextBox.Text = DurationUtil.ConvertedDurationValuesByTimeUnits(timeSpan, timeUnitEnum);
            }

            this.SubscribeToEvents();
        }

        private void DisplayTextBox_OnGotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            this.DisplayTextBox.Visibility = System.Windows.Visibility.Hidden;
            this.EditGrid.Visibility = System.Windows.Visibility.Visible;
            // Moves focus into the text box; a later loss of focus by both edit controls switches
            // back to display mode.
            this.EstimateTextBox.Focus();
        }

        private void RepaintDisplayString()
        {
            // A negative estimate, which typed input such as "-2" can produce, leaves the previous
            // display text in place.
            if (this.estimateValueinMilliseconds >= 0)
            {
                this.DisplayTextBox.Text = DurationUtil.ConstructDurationDisplayString(
                    TimeSpan.FromMilliseconds(this.estimateValueinMilliseconds));
            }
        }

        private void UpdateEstimateinMilliSeconds()
        {
            var durationString = this.EstimateTextBox.Text;
            // Empty text means a zero estimate.
            if (string.IsNullOrEmpty(durationString))
            {
                this.estimateValueinMilliseconds = 0;
                return;
            }

            // Without a selected unit the stored value is left unchanged.
            if (this.TimeUnitSelectorCombo.SelectedItem == null)
            {
                return;
            }
        
            double durationValue;
            // Invariant culture is tried first so the dot-decimal text written by
            // SetEditableDurationValue parses in any culture, and the current culture is the
            // fallback for locale input such as "1,5"; "1.5" with Hours gives 5400000 ms, and
            // unparsable text leaves the stored value unchanged.
            if (double.TryParse(durationString, NumberStyles.Float, CultureInfo.InvariantCulture, out durationValue)
                || double.TryParse(durationString, out durationValue))
            {
                var timeUnitEnum = ((this.TimeUnitSelectorCombo.SelectedItem as ComboBoxItem).Tag is DurationUtil.TimeUnitEnum ? (DurationUtil.TimeUnitEnum)((this.TimeUnitSelectorCombo.SelectedItem as ComboBoxItem).Tag) : default(DurationUtil.TimeUnitEnum));
                switch (timeUnitEnum)
                {
                    case DurationUtil.TimeUnitEnum.Hours:
                        this.estimateValueinMilliseconds = TimeSpan.FromHours(durationValue).TotalMilliseconds;
                        break;
                    case DurationUtil.TimeUnitEnum.Minutes:
                        this.estimateValueinMilliseconds = TimeSpan.FromMinutes(durationValue).TotalMilliseconds;
                        break;
                    case DurationUtil.TimeUnitEnum.Seconds:
                        this.estimateValueinMilliseconds = TimeSpan.FromSeconds(durationValue).TotalMilliseconds;
                        break;
                }
            }
        }
      #endregion
    }

    /// <summary>
    /// This class is used to validate that the textbox input is a number.
    /// </summary>
    internal class EstimateValidInput : IValidateableInput, IDataErrorInfo
    {
        /// <summary>
        /// Column names used to give proper error messages in the status bar.
        /// </summary>
        private const string VALUE_COLUMN = "Value";

        /// <summary>
        /// Value holds the current value inside the Input.
        /// </summary>
        private string _value;

        /// <summary>
        /// Message holds the current status message.
        /// </summary>
        private string _message = WorkItemUILibraryResources.IntegerValidation_Tooltip;

        /// <summary>
        /// Initializes a new instance of the EstimateValidInput class.
        /// </summary>
        /// <param name="value">The input value</param>
        public EstimateValidInput(string value)
        {
            this._value = value;
        }

        /// <summary>
        /// Gets an error message indicating what is wrong with this object.
        /// </summary>
        /// <param name="columnName">The name of the property whose error messaage we want.</param>
        /// <returns>The value of the property.</returns>
        public string this[string columnName]
        {
            get
            {
                // Only the "Value" column is checked; any other name reports no error.
                string error = null;

                // Check the Value for numeric values. 
                if (columnName == VALUE_COLUMN)
                {
                    float number;
                    try
                    {
                        // Parses with the current culture; null or non-numeric text such as "abc"
                        // yields the tooltip message, while "1.5" passes.
                        if (!float.TryParse(this.Value, out number))
                        {
                            error = this._message;
                        }
                    }
                    catch (Exception)
                    {
                        error = this._message;
                    }
                }

                return error;
            }
        }

        /// <summary>
        /// Gets an error message indicating what is wrong with this object.
        /// </summary>
        public string Error
        {
            // No object-level error is reported, so only the per-property check above can flag
            // input.
            get { return null; }
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public string Value
        {
            get
            {
                return this._value;
            }

            set
            {
                this._value = value;
            }
        }
    }
}
