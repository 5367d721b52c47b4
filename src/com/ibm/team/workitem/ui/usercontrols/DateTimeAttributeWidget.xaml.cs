/*
 * Edits a date-time attribute through a text box that a modal picker dialog fills. Value parses
 * the box text and returns the milliseconds since the 1970 epoch as an invariant-culture string,
 * or an empty string when the text is empty or unparseable. Each selection change in the box
 * re-reads Value to raise the valid or invalid event. The picker opens on the last date chosen in
 * it.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.workitem.ui.dialogs.datetimepicker;
using com.ibm.team.workitem.ui.explorer.attributes;
using com.ibm.team.workitem.ui.resources;
using Attribute = com.ibm.team.workitem.ui.explorer.attributes.Attribute;

namespace com.ibm.team.workitem.ui.usercontrols
{
    /// <summary>
    /// Interaction logic for DateTimeAttributeWidget.xaml
    /// </summary>
    public partial class DateTimeAttributeWidget : AttributeWidget
    {
        /// <summary>
        /// Reference point that Value subtracts from a UTC time to get its millisecond count.
        /// </summary>
        private readonly DateTime date1970 = new DateTime(1970, 1, 1, 0, 0, 0, 0);
        /// <summary>
        /// Date the picker dialog opens on; it starts at the local current time and changes only
        /// when the user actually picks a date.
        /// </summary>
        private DateTime currentSelectedDate = DateTime.Now;

        public DateTimeAttributeWidget(Attribute attribute)
            : base(attribute)
        {
            InitializeComponent();
            MonthPickerItemTextBox.SelectionChanged += MonthPickerItemTextBoxSelectionChanged;
        }

        public override string Value
        {
            get
            {
                String dateStr = MonthPickerItemTextBox.Text;
                DateTime dateInBox;
                if (!string.IsNullOrEmpty(dateStr) && DateTime.TryParse(dateStr, out dateInBox))
                {
                    // Rebuilding from parts drops fractional seconds and yields an Unspecified
                    // kind, which ToUniversalTime treats as local time.
                    DateTime handleYearBeforeYearNine = new DateTime(dateInBox.Year, dateInBox.Month, dateInBox.Day,
                                                                     dateInBox.Hour, dateInBox.Minute,
                                                                     dateInBox.Second);
                    // The cast truncates toward zero; example: in a UTC zone, text one day after
                    // the epoch gives 86400000, and times before the epoch give negative values.
                    long ms = (long) (handleYearBeforeYearNine.ToUniversalTime()
                                                              .Subtract(date1970).TotalMilliseconds);
                    return ms.ToString(CultureInfo.InvariantCulture);
                }
                return string.Empty;
            }
        }

        public override void SetFocus()
        {
            MonthPickerDateSelection_Image.Focus();
        }

        /// <summary>
        /// Text counts as valid here only when Value parses it to a non-empty result.
        /// </summary>
        private void MonthPickerItemTextBoxSelectionChanged(object sender, RoutedEventArgs e)
        {
            // Value re-parses the text each time, so a cleared or unparseable box raises the
            // invalid event.
            if (!string.IsNullOrEmpty(Value))
            {
                RaiseValidValueEnteredEvent();
            }
            else
            {
                RaiseInvalidValueEnteredEvent();
            }
        }

        private void DateMonthImageLinkClick(object sender, RoutedEventArgs e)
        {
            var dateTimeWindow = new DateTimeWindow(currentSelectedDate, true);
            WPFUtil.ShowModalDialog(dateTimeWindow);
            
            // Only change value if the user has selected a date.
            if (string.IsNullOrEmpty(dateTimeWindow.DisplayDate))
            {
                return;
            }
            // The box receives the dialog's display text, which Value later parses with the
            // current culture, so that text must satisfy DateTime.TryParse for the widget to count
            // as valid.
            currentSelectedDate = dateTimeWindow.SelectedDate;
            MonthPickerItemTextBox.Text = dateTimeWindow.DisplayDate;
        }
    }
}
