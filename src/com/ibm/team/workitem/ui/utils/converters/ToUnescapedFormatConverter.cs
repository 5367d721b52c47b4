/*
 * Decodes HTML entities in the value's string form, so "&lt;b&gt;" displays as "<b>". Null stays
 * null. ConvertBack returns the edited value without re-encoding it.
 */
using System;
using System.Windows.Data;
using System.Web;

namespace com.ibm.team.workitem.ui.utils.converters
{
    public class ToUnescapedFormatConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if(value != null)
            {
                return HttpUtility.HtmlDecode(value.ToString());
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }
}
