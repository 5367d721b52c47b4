/*
 * A WPF binding converter that turns a long timestamp into a date label from DateLabelProvider,
 * for one-way display; ConvertBack always throws NotSupportedException.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.ui.labels;
using System.Diagnostics;
namespace com.ibm.team.foundation.ui.converters
{
    [ValueConversion(typeof(long), typeof(String))]
    public class Long2DateString : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // Unboxing needs exactly a boxed long. An int, null or unset value fails here and,
                // like any failure other than ArgumentOutOfRangeException, is traced as a warning
                // and shown as an empty string.
                long longValue = (long)value;
                return DateLabelProvider.GetDateLabelFromTimeStamp(longValue);
            }
            catch (ArgumentOutOfRangeException)
            {
                // Means the value wasn't set or bound successfully
                return String.Empty;
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, e);
                return String.Empty;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
