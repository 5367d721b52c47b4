using System;
using System.Globalization;
using System.Windows.Data;

namespace com.ibm.team.foundation.ui.wpf
{
    /// <summary>
    /// Shows any bound value as its text: null becomes the empty string.
    /// </summary>
    public class StringConverter : IValueConverter
    {
        /// <summary>
        /// The shared instance the pages name with x:Static.
        /// </summary>
        public static readonly StringConverter Default = new StringConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value == null ? string.Empty : System.Convert.ToString(value, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
