/*
 * Converts a long timestamp into a date label that includes seconds. Negative values show a
 * not-available resource string, and failures show an empty string. Only unexpected exceptions are
 * traced as warnings, and no conversion back is provided.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using com.ibm.team.foundation.ui.labels;
using com.ibm.team.foundation.ui.resources;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;

namespace com.ibm.team.foundation.ui.converters
{
    [ValueConversion(typeof(long), typeof(string))]
    public class Long2DateString2 : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // Any negative value shows the NaString resource, while zero is still formatted as
                // a date.
                if ((Int64)(long)value < 0)
                    return UiUtilsResources.NaString;

                return DateLabelProvider.GetDateLabelWithSecondsFromTimeStamp((Int64)(long)value);
            }
            catch (ArgumentOutOfRangeException x)
            {
                // Out-of-range timestamps give an empty label without tracing.
                return string.Empty;
            }
            catch (Exception ex)
            {
                // Other failures, such as a value that is not a boxed long, are logged at Warning
                // level before an empty label is returned.
                RTCTrace.Msg(TraceLevel.Warning, ex);
                return string.Empty;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
