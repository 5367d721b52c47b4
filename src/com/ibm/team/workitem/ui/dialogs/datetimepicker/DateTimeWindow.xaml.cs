/*
 * Lets the user pick a date and, optionally, a time. It returns the choice as UTC milliseconds
 * since 1970, as a display string, or as a local DateTime. The date and time are held separately:
 * calendar events set selectedDate, the time picker sets selectedTime, and either event marks
 * isSelected. Value and DisplayDate return null until such an event occurs, and again after
 * Cancel. OK sets IsOkSelected and closes the window. When the time widget is hidden, Value fixes
 * the time at 12:00 local before converting to UTC.
 */
namespace com.ibm.team.workitem.ui.dialogs.datetimepicker
{
    using System;
    using System.Windows;

    using com.ibm.team.foundation.ui.wpf;
    using System.Windows.Media.Imaging;

    using Forms = System.Windows.Forms;
    using System.Globalization;
    using System.IO;
    using System.Resources;

    /// <summary>
    /// Interaction logic for DateTimeWindow.xaml
    /// </summary>
    public partial class DateTimeWindow : Window
    {
        /// <summary>
        /// Epoch reference with unspecified Kind; Subtract ignores Kind, so the difference counts
        /// from 1970-01-01 00:00 UTC.
        /// </summary>
        readonly DateTime date1970 = new DateTime(1970, 1, 1, 0, 0, 0, 0);

        private const string Pack = "Pack://application:,,,/";
        private const string AssemPath = "UiUtils";
        private const string ComponentResourcePath = ";component/";
        private const string RelativePath = "images/";

        private DateTime selectedDate;
        private DateTime selectedTime;
        private bool isSelected = false;
        private readonly bool isShowTimeDataTrue;
        /// <summary>Default constructor.</summary>
        public DateTimeWindow()
            : this(DateTime.Now, false)
        {
            
        }

        /// <summary>Single parameter constructor.</summary>
        /// <param name="dateObject">timestamp value.</param>
        public DateTimeWindow(DateTime dateObject)
            : this(dateObject, false)
        {
        }

        /// <summary>Constructor.</summary>
        /// <param name="dateObject">timestamp value.</param>
        /// <param name="showTimeWidget"> shows time widget if true, else time widget is not shown.</param>
        public DateTimeWindow(DateTime dateObject, bool showTimeWidget)
        {
            string relativeUri = string.Concat(Pack, AssemPath, ComponentResourcePath, RelativePath, "RTC_16.png");
            this.Icon = BitmapFrame.Create(new Uri(relativeUri));
            this.SetResourceReference(System.Windows.Controls.Control.BackgroundProperty, SystemColors.ControlBrushKey);

            WPFUtil.ParentToWin32Window(this);
            InitializeComponent();

            //Hide Today in the month view because it is misleading when timezones differ
            this.dateTimePicker.ShowToday = false;

            this.dateTimePicker.ShowWeekNumbers = false;
            this.dateTimePicker.ShowTodayCircle = false;
            
            // The controls show the passed value, but isSelected stays false, so a dialog the user
            // never touches still reports null even after OK.
            this.dateTimePicker.SetDate(dateObject);
            TimePicker.Value = dateObject;

            this.isShowTimeDataTrue = showTimeWidget;
            this.TimeDockPanel.Visibility = showTimeWidget ? Visibility.Visible : Visibility.Collapsed;

            //Initialize selectedDate with provided dateobject
            selectedDate = dateObject;
            // Seeding selectedTime means a pick of only the date keeps the initial time of day in
            // Value and SelectedDate.
            selectedTime = dateObject;
            
            //By default IsOkSelected is false.
            this.IsOkSelected = false;
        }

        /// <summary>Gets the selected timestamp.</summary>
        public string Value
        {
            get
            {
                if (!this.isSelected)
                {
                    return null;
                }

                // The new DateTime has unspecified Kind, so ToUniversalTime treats it as local
                // time. For a date-only pick at UTC+2, noon becomes 10:00 UTC on the same day.
                // Noon keeps the UTC date unchanged for any offset within 12 hours either way.
                DateTime utcDate = this.isShowTimeDataTrue
                                  ? new DateTime(selectedDate.Year, selectedDate.Month, selectedDate.Day, selectedTime.Hour, selectedTime.Minute, selectedTime.Second).ToUniversalTime()
                                  : new DateTime(selectedDate.Year, selectedDate.Month, selectedDate.Day, 12, 0, 0).ToUniversalTime();

                // For example, 00:00:01 UTC on the day after the epoch gives 86401000. The values
                // have whole seconds, so the cast drops no fraction.
                long dateUTCInMilliSeconds = (long)utcDate.Subtract(date1970).TotalMilliseconds;

                // Invariant culture keeps the number free of group separators or culture-specific
                // digits.
                return dateUTCInMilliSeconds.ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>Gets whether the selection was confirmed with OK.</summary>
        public bool IsOkSelected { get; private set; }

        /// <summary>Gets the display date.</summary>
        public string DisplayDate
        {
            get
            {
                if (!this.isSelected)
                {
                    return null;
                }
                
                // Both formats follow the current culture, and the time is appended only when the
                // time widget is shown.
                return !this.isShowTimeDataTrue 
                    ? this.selectedDate.ToShortDateString()
                    : string.Format("{0} {1}", this.selectedDate.ToShortDateString(), this.selectedTime.ToShortTimeString());
            }
        }

        /// <summary>Gets the selected date and time.</summary>
        public DateTime SelectedDate
        {
            get
            {
                // Not converted to UTC, and it combines the stored time even when the time widget
                // is hidden, in which case that is the initial time.
                return new DateTime(selectedDate.Year, selectedDate.Month, selectedDate.Day, selectedTime.Hour, selectedTime.Minute, selectedTime.Second);
            }
        }

        /// <summary>Sets the focus to the control.</summary>
        public void SetFocus()
        {
            this.dateTimePicker.Focus();
        }

        /// <summary>
        /// Either a selection or a double-click on the calendar counts as the user's pick.
        /// </summary>
        private void DateTimePickerDateSelected(object sender, Forms.DateRangeEventArgs e)
        {
            this.selectedDate = e.Start;
            this.isSelected = true;
        }

        private void DateTimePickerMouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            this.selectedDate = this.dateTimePicker.SelectionStart;
            this.isSelected = true;
        }

        private void OkHyperlinkClick(object sender, RoutedEventArgs e)
        {
            this.IsOkSelected = true;
            this.Close();
        }

        private void CancelHyperlinkClick(object sender, RoutedEventArgs e)
        {
            // Clearing isSelected makes Value and DisplayDate return null after Cancel.
            this.isSelected = false;
            this.IsOkSelected = false;
            this.Close();
        }

        private void OnTimePickerValueChanged(object sender, EventArgs e)
        {
            // Changing only the time also counts as a selection, and the date then stays at its
            // initial value.
            this.isSelected = true;
            this.selectedTime = this.TimePicker.Value;
        }
    }
}
