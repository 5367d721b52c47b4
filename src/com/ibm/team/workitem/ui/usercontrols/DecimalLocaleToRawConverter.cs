/*
 * Value converter used only in the back direction: Convert leaves the target untouched with
 * Binding.DoNothing, while ConvertBack turns locale-formatted text into its raw form through
 * DecimalUtilsLocale and ignores the validity flag it reports.
 */
using System;
using System.Globalization;
using com.ibm.team.workitem.ui.explorer.attributes;
using System.Windows.Data;

namespace com.ibm.team.workitem.ui.usercontrols
{
    public class DecimalLocaleToRawConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing; // This converter exists merely to extract a 'raw' value from the text box
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string localeText = (string) value;
            bool validNumber;
            return DecimalUtilsLocale.ConvertToRaw(localeText, out validNumber);
        }
    }
}
