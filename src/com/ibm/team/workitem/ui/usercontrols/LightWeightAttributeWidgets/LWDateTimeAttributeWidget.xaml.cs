/*
 * Edits a required date-time attribute: a modal picker fills a text box, each text-box selection
 * change is reported valid when the text is non-empty, and Value turns the text into milliseconds
 * since the Unix epoch in UTC.
 */
using System;
using System.Windows;

using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.workitem.ui.dialogs.datetimepicker;
using Attribute = com.ibm.team.workitem.ui.explorer.attributes.Attribute;

namespace com.ibm.team.workitem.ui.usercontrols.LightWeightAttributeWidgets
{
	/// <summary>
	/// Interaction logic for LWDateTimeAttributeWidget.xaml
	/// </summary>
	public partial class LWDateTimeAttributeWidget : AttributeWidget
	{

		private readonly DateTime date1970 = new DateTime(1970, 1, 1, 0, 0, 0, 0);
		/// <summary>
		/// Seeds the picker each time it opens, and is updated only when the picker returns a
		/// display text.
		/// </summary>
		private DateTime currentSelectedDate = DateTime.Now;

		public LWDateTimeAttributeWidget(Attribute attribute)
			: base(attribute)
		{
			this.InitializeComponent();
			this.stringName.Content = attribute.Label + " * ";

			this.MonthPickerItemTextBox.SelectionChanged += MonthPickerItemTextBoxSelectionChanged;

		}

		public override string Value
		{
			get
			{
				string textContent = this.MonthPickerItemTextBox.Text;
				DateTime result;
				if (!string.IsNullOrEmpty(textContent) && DateTime.TryParse(textContent, out result))
				{
					// Rebuilding the value drops milliseconds and leaves Kind unspecified, so
					// ToUniversalTime treats the parsed time as local; for example, 02:00:00 on
					// the epoch day at UTC+2 becomes 00:00 UTC and yields "0".
					DateTime correctedTime = new DateTime(result.Year, result.Month, result.Day, result.Hour, result.Minute, result.Second).ToUniversalTime();
					long milliseconds = (long)correctedTime.Subtract(date1970).TotalMilliseconds;
					return milliseconds.ToString(System.Globalization.CultureInfo.InvariantCulture);
				}
				// Empty or unparseable text yields an empty string rather than an exception.
				return string.Empty;
			}
		}

		public override void SetFocus()
		{
			this.MonthPickerDateSelection_Image.Focus();
		}

		public string DisplayDateString
		{
			get
			{
				return MonthPickerItemTextBox.Text;
			}
		}

		private void MonthPickerItemTextBoxSelectionChanged(object sender, RoutedEventArgs e)
		{

			string textContent = this.MonthPickerItemTextBox.Text;
			if (!string.IsNullOrEmpty(textContent))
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
			DateTimeWindow dtw = new DateTimeWindow(currentSelectedDate, true);
			WPFUtil.ShowModalDialog(dtw);
			// An empty display text leaves both the text box and the stored date unchanged.
			if (string.IsNullOrEmpty(dtw.DisplayDate))
			{
				return;
			}
			currentSelectedDate = dtw.SelectedDate;
			this.MonthPickerItemTextBox.Text = dtw.DisplayDate;
		}
	}
}
